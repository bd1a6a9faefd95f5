/// <summary>
/// Guide walk steps numbered 0 (None) through 7 (FixedRun).
/// </summary>
public enum NewbieGuideWalkStep
{
	None,
	One,
	Two,
	There,
	AimTankTarget,
	FlankAttackTarget,
	AnviableRun,
	FixedRun
}
