/// <summary>
/// Life states: None 0, Live 1, Dead 2, PreBuild 3.
/// </summary>
public enum LiveMode
{
	None,
	Live,
	Dead,
	PreBuild
}
