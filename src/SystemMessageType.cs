/// <summary>
/// Window styles at 1 to 5, then BattleMessage1 to BattleMessage4 at 6 to 9.
/// </summary>
public enum SystemMessageType
{
	None,
	CloseWindow = 1,
	OKCancelWindow,
	OKWindow,
	YesNoWindow,
	YesWindow,
	BattleMessage1,
	BattleMessage2,
	BattleMessage3,
	BattleMessage4
}
