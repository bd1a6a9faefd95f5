/// <summary>
/// Failure causes numbered 0 to 2, with GoBackToLobby as the default zero.
/// </summary>
public enum TalkDataMissionFailedCause
{
	GoBackToLobby,
	SelectSkip,
	ForceQuit
}
