/// <summary>
/// The battle level's holder for the tank tech add-ons (GameLevelInfo.TechnologyManager). Every
/// add-on is driven by its own tank (UserBattleBaseInfo.TechnologyList), so the level keeps no
/// state of its own here.
/// </summary>
public class TechnologySystemManager
{
}
