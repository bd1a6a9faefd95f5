/// <summary>
/// Legion right codes numbered 0 to 6, with None as the default.
/// </summary>
public enum LegionRight
{
	None,
	设置为普通成员,
	设置为高阶成员,
	设置为参谋长,
	设置为副团长,
	设置为军团长,
	踢出军团
}
