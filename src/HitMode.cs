/// <summary>
/// Hit result grades: None 0, Normal 1, Crit 2, FatalCrit 3.
/// </summary>
public enum HitMode
{
	None,
	Normal,
	Crit,
	FatalCrit
}
