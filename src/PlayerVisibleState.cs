/// <summary>
/// Visibility: None 0, Visible 1, Hidden 2, Translucent 3.
/// </summary>
public enum PlayerVisibleState
{
	None,
	Visible,
	Hidden,
	Translucent
}
