/// <summary>
/// Byte presence codes 0 to 3, with the same names and values as FriendState.
/// </summary>
public enum OnlineState : byte
{
	None,
	Offline,
	OnLine,
	Battle
}
