/// <summary>
/// Levels One through Five map to 1 to 5, with no zero member.
/// </summary>
public enum MilitaryLevel
{
	One = 1,
	Two,
	There,
	Four,
	Five
}
