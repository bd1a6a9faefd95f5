/// <summary>
/// VirtualNewMatch = 100 stays apart from the 1..7 match range.
/// </summary>
public enum MatchMode
{
	None,
	TeamRandomMatch = 1,
	GetFlagMatch,
	HunZhanMatch,
	ZaoYuMatch,
	TianTiMatch,
	GuardGlory,
	ShanDianMatch,
	VirtualNewMatch = 100
}
