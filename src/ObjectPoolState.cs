/// <summary>
/// Object-pool states numbered 0 to 3, with None as the default.
/// </summary>
public enum ObjectPoolState
{
	None,
	已出生,
	已借出,
	已送出
}
