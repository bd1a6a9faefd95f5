/// <summary>
/// Property change kinds: None 0 and BuffZengFu 1.
/// </summary>
public enum PropertyStateChange
{
	None,
	BuffZengFu
}
