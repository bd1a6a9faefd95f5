/// <summary>
/// Tip kinds with no None member; ZengFu takes the default zero.
/// </summary>
public enum TipsType
{
	ZengFu,
	Skill,
	Prop,
	Tech,
	Chip
}
