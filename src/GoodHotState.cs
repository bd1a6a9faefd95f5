/// <summary>
/// Hot flag with an explicit NoHot 2, separate from the None default 0.
/// </summary>
public enum GoodHotState
{
	None,
	Hot,
	NoHot
}
