/// <summary>
/// Rank entry contract initialized from a RankDataItem.
/// </summary>
public interface ISelfRankItem
{
	void Init(RankDataItem rankDataItem);
}
