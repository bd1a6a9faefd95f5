/// <summary>
/// Module switch: None 0, Open 1, Close 2.
/// </summary>
public enum ModuleState
{
	None,
	Open = 1,
	Close
}
