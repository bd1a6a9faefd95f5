/// <summary>
/// Promotion states 0 to 3, then the results PromotionSuccess 5 and PromotionFaield 6.
/// </summary>
public enum PromotionMode
{
	None,
	UnActive,
	CanActive,
	Actived,
	PromotionSuccess = 5,
	PromotionFaield
}
