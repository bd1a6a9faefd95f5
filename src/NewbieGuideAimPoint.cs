/// <summary>
/// Guide aim points numbered 0 to 9; the explicit AttackDistance 4 continues the sequence.
/// </summary>
public enum NewbieGuideAimPoint
{
	None,
	Right,
	Left,
	UP,
	AttackDistance = 4,
	AttackDistanceArrive,
	Flank,
	ModeOperationLeft,
	ModeOperationRight,
	UseSkill
}
