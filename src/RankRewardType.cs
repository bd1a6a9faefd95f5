/// <summary>
/// Rank reward kinds: None 0, Diamond 1, Coin 2.
/// </summary>
public enum RankRewardType
{
	None,
	Diamond,
	Coin
}
