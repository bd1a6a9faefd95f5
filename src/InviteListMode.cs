/// <summary>
/// Byte-sized invite list sources numbered 0 to 4, with None as the default.
/// </summary>
public enum InviteListMode : byte
{
	None,
	Referrer,
	Friend,
	Juntuan,
	Recruitment
}
