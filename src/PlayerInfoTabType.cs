/// <summary>
/// Info tabs: None 0, Player 1, Ladder 2.
/// </summary>
public enum PlayerInfoTabType
{
	None,
	Player,
	Ladder
}
