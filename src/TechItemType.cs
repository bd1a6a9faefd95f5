/// <summary>
/// Tech item kinds: shield, accelerate, rocket and fix, after zero-valued None.
/// </summary>
public enum TechItemType
{
	None,
	Shield,
	Accelerate,
	Rocket,
	Fix
}
