/// <summary>
/// Match modes 1 to 11 in sequence after None 0, with VirtualNewMatch set apart at 100.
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
	None1,
	None2,
	None3,
	PersonalMatch,
	VirtualNewMatch = 100
}
