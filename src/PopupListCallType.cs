/// <summary>
/// Popup list callers, with Chat at zero as the default.
/// </summary>
public enum PopupListCallType
{
	Chat,
	Friend,
	Ladder
}
