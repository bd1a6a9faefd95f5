/// <summary>
/// Three legion info kinds numbered 1 to 3, with no zero member.
/// </summary>
public enum LegionInfoType
{
	LegionSelfInfo = 1,
	LegionUserInfo,
	LegionManageInfo
}
