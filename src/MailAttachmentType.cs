/// <summary>
/// Mail attachment kinds numbered 0 (None) through 8 (Exp).
/// </summary>
public enum MailAttachmentType
{
	None,
	Diamond,
	Money,
	Props,
	Oil,
	Tank,
	VipExp,
	Chip,
	Exp
}
