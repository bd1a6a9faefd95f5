/// <summary>
/// Byte-sized occupy progress: None, BeginOccupy, PauseOccupy and OccupySuccess, numbered 0 to 3.
/// </summary>
public enum OccupyState : byte
{
	None,
	BeginOccupy,
	PauseOccupy,
	OccupySuccess
}
