/// <summary>
/// Byte-sized friend presence codes: None 0, Offline 1, OnLine 2, Battle 3.
/// </summary>
public enum FriendState : byte
{
	None,
	Offline,
	OnLine,
	Battle
}
