/// <summary>
/// Operation kinds numbered 0 (None) through 5 (ChipLibrary).
/// </summary>
public enum OperationType
{
	None,
	Load,
	Materials,
	Replace,
	MainChip,
	ChipLibrary
}
