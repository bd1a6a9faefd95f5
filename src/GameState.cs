/// <summary>
/// Top-level game phases from None 0 through Matching 5, in declaration order.
/// </summary>
public enum GameState
{
	None,
	Login,
	Loading,
	Lobby,
	Battle,
	Matching
}
