/// <summary>
/// Availability of a good: None 0, Online 1, Offline 2.
/// </summary>
public enum GoodState
{
	None,
	Online,
	Offline
}
