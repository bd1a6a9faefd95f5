/// <summary>
/// Login outcome: None 0, LoginSuccess 1, LoginFaild 2.
/// </summary>
public enum LoginResult
{
	None,
	LoginSuccess = 1,
	LoginFaild
}
