/// <summary>
/// Which member attribute changed, numbered 0 (None) to 5 (TankID).
/// </summary>
public enum LegionMemberAttributeChangeType
{
	None,
	Status,
	Level,
	NickName,
	Honer,
	TankID
}
