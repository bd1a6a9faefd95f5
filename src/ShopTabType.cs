/// <summary>
/// Shop tabs: None 0, Diamond 2, MonthCard 3; 1 has no member.
/// </summary>
public enum ShopTabType
{
	None,
	Diamond = 2,
	MonthCard
}
