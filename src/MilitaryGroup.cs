/// <summary>
/// Five tiers numbered 1 to 5, QingTong at the lowest value, with no zero member.
/// </summary>
public enum MilitaryGroup
{
	QingTong = 1,
	BaiYin,
	HuangJin,
	BaiJin,
	ZuanShi
}
