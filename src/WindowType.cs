/// <summary>
/// Window ids start at 1; 4 is skipped, then PVEZaoYu_Match through PVEGuardGlory_Room run 5–13.
/// </summary>
public enum WindowType
{
	PVPZaoYu_Match = 1,
	PVPShaLu_Match,
	PVPGetFlag_Match,
	PVEZaoYu_Match = 5,
	PVPTianTi_Match,
	SelectModeWindow,
	ExchangeCoinsWindow,
	TankZuJianWindow,
	SkillUpgradeWindow,
	DaliyOilWindow,
	XLC_Match,
	PVEGuardGlory_Room
}
