/// <summary>
/// Server status: None 0, Maintenance 1, Running 2.
/// </summary>
public enum ServerState
{
	None,
	Maintenance,
	Running
}
