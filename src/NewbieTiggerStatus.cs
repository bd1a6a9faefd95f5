/// <summary>
/// Trigger codes from 100 to 150 in steps of ten, with no zero member.
/// </summary>
public enum NewbieTiggerStatus
{
	PVEMatchModelIntroduction = 100,
	CommponentUpgrade = 110,
	PropsAssembly = 120,
	GuideTechnology = 130,
	PVPMatchModeIntroduction = 140,
	TeamAssembly = 150
}
