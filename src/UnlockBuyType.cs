/// <summary>
/// Whether an unlock may be bought: None, allowed (1), unallowed (2).
/// </summary>
public enum UnlockBuyType
{
	None,
	AllowBuy,
	UnallowedBuy
}
