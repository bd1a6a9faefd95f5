/// <summary>
/// Signed-byte kinds: None 0, ZhuDong 1, BeiDong 2.
/// </summary>
public enum SkillZhuDongType : sbyte
{
	None,
	ZhuDong,
	BeiDong
}
