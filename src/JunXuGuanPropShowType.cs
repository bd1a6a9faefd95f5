/// <summary>
/// Two prop display kinds starting at 1, so zero has no name.
/// </summary>
public enum JunXuGuanPropShowType
{
	CommonShow = 1,
	SkillShow
}
