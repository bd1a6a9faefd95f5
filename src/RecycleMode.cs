/// <summary>
/// Byte-sized recycle grades: None, Normal, Advance and Perfect, numbered 0 to 3.
/// </summary>
public enum RecycleMode : byte
{
	None,
	Normal,
	Advance,
	Perfect
}
