/// <summary>
/// Skin states: None, not put on, already put on, or overdue (0–3).
/// </summary>
public enum TankSkinState
{
	None,
	NotPutOn,
	AlreadyPutOn,
	Overdue
}
