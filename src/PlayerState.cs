/// <summary>
/// Player session states: None 0, UnLogin 1, LoginSuccess 2, Offline 3.
/// </summary>
public enum PlayerState
{
	None,
	UnLogin,
	LoginSuccess,
	Offline
}
