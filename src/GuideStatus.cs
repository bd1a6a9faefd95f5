/// <summary>
/// Guide codes with uneven gaps from 10 to 150, and no zero member.
/// </summary>
public enum GuideStatus
{
	Guide_EnterNickName = 10,
	Guide_BattleTeaching = 40,
	Guide_Skill = 60,
	Guide_ChipBuy = 70,
	Guide_ChipSystem = 80,
	Guide_MatchMode = 100,
	Guide_TankPart = 110,
	Guide_Prop = 120,
	Guide_Tech = 130,
	Guide_Team = 150
}
