/// <summary>
/// Guide steps spaced by ten, from EnterNickName 10 to Tech 100, with None 0 meaning unset.
/// </summary>
public enum GuideOrder
{
	None,
	GuideOrder_EnterNickName = 10,
	GuideOrder_BattleTeaching = 20,
	GuideOrder_TankPart = 30,
	GuideOrder_Skill = 40,
	GuideOrder_Prop = 50,
	GuideOrder_ChipBuy = 60,
	GuideOrder_ChipSystem = 70,
	GuideOrder_MatchMode = 80,
	GuideOrder_Team = 90,
	GuideOrder_Tech = 100,
}
