/// <summary>
/// Guide tip markers numbered 0 to 4, with None as the default.
/// </summary>
public enum GuideTipCirle
{
	None,
	Attack,
	DaoJv,
	SkillAttack,
	RemoteControl
}
