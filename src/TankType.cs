/// <summary>
/// Tank classes: light, medium, heavy and missile, after a zero-valued None.
/// </summary>
public enum TankType
{
	None,
	LightTank,
	MediumSizedTank,
	HeavyTank,
	MissileTank
}
