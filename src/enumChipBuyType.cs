/// <summary>
/// Chip purchase modes: free is zero, single purchase one, multiple purchase two.
/// </summary>
public enum enumChipBuyType
{
	BuyFree,
	BuyOnce,
	BuyMore
}
