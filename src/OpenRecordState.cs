/// <summary>
/// Record-opening context: None 0, Battle 1, Death 2, Awards 3.
/// </summary>
public enum OpenRecordState
{
	None,
	Battle,
	Death,
	Awards
}
