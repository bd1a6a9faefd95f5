/// <summary>
/// Byte-backed team member states: none, ready, not ready, or in game.
/// </summary>
public enum UserTeamState : byte
{
	None,
	GetReady,
	NotReady,
	Gaming
}
