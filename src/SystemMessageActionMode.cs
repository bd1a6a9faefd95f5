/// <summary>
/// Message action codes numbered 0 (None) through 4 (CreateRoom).
/// </summary>
public enum SystemMessageActionMode
{
	None,
	BuyOil,
	BuyCoin,
	BuyDiamond,
	CreateRoom
}
