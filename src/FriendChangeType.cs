/// <summary>
/// 好友信息改变类型
/// </summary>
public enum FriendChangeType : int
{
    /// <summary>
    /// 等级变化(1)
    /// </summary>
    Level = 1,

    /// <summary>
    /// 名称变化(2)
    /// </summary>
    Name = 2,

    /// <summary>
    /// 军团名称变化(3)
    /// </summary>
    LegionName = 3,
    /// <summary>
    /// 当前战车变化(4)
    /// </summary>
    CurrentTank=4,

    /// <summary>
    /// 在线状态变化(5)
    /// </summary>
    State=5

}
