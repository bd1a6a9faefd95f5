/// <summary>
/// Tank part and view kinds numbered 0 (None) through 11 (TankPreview).
/// </summary>
public enum TankPartType
{
	None,
	TankAttack,
	TankArmor,
	TankAim,
	TankReloading,
	TankEngine,
	TankStartDefault,
	TankLeftShow,
	PointRightFocusTank,
	TankFeiDan,
	TankFix,
	TankPreview
}
