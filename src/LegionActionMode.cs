/// <summary>
/// Legion action codes with explicit values: None 0, 军团申请 1, and the rest 4 through 15.
/// </summary>
public enum LegionActionMode
{
	None = 0,
	军团申请 = 1,
	退出军团 = 4,
	踢出军团 = 5,
	升职 = 6,
	降职 = 7,
	修改公告 = 8,
	修改军团标志 = 9,
	修改军团加入模式 = 10,
	修改军团名 = 11,
	批准申请 = 12,
	拒绝申请 = 13,
	加入军团 = 14,
	邀请进入军团 = 15
}
