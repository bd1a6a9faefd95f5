/// <summary>
/// Lobby notice kinds: None 0, Friends 1, Mails 2, Legion 3.
/// </summary>
public enum LobbyNewMessageNotice
{
	None,
	Friends = 1,
	Mails,
	Legion
}
