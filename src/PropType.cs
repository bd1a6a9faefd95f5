/// <summary>
/// Prop kinds numbered 1 to 5, with no zero member.
/// </summary>
public enum PropType
{
	PickUpProp = 1,
	BuffProp,
	SkillProp,
	PropBox,
	TimeJumpProp
}
