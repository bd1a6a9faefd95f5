/// <summary>
/// Byte upgrade claim states: None, Waiting, Receiveable and Received, numbered 0 to 3.
/// </summary>
public enum SkillUpgradeState : byte
{
	None,
	Waiting,
	Receiveable,
	Received
}
