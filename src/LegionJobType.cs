/// <summary>
/// Ranks rise with value from None = 0 to 5, so ordered comparisons follow rank.
/// </summary>
public enum LegionJobType
{
	None,
	普通成员,
	高阶成员,
	参谋长,
	副团长,
	军团长,
	// Lowest job that may invite players into the legion.
	LuBan = 普通成员
}
