/// <summary>
/// Byte-sized join policies: None, All, Forbidden and NeedVerify, numbered 0 to 3.
/// </summary>
public enum LegionJoinMode : byte
{
	None,
	All,
	Forbidden,
	NeedVerify
}
