/// <summary>
/// Seven grades numbered 0 to 6; chipHexin takes zero, and the colors follow from white.
/// </summary>
public enum Pingji
{
	chipHexin,
	white,
	green,
	blue,
	purple,
	organge,
	red
}
