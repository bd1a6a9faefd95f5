/// <summary>
/// Rank lists: None to GlobalRank at 0 to 2, then HonorRank to LevelRank at 5 to 7.
/// </summary>
public enum RankMode
{
	None,
	LegionRank,
	GlobalRank,
	HonorRank = 5,
	LadderRank,
	LevelRank
}
