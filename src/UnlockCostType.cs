/// <summary>
/// Unlock currencies: None is 0, Coin is explicitly 10, Diamond follows as 11.
/// </summary>
public enum UnlockCostType
{
	None,
	Coin = 10,
	Diamond
}
