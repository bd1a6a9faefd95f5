/// <summary>
/// Values start at 1. There is no member for 0.
/// </summary>
public enum AchievementState : int
{
    /// <summary>
    /// 未完成(1)
    /// </summary>
    Unfinished = 1,

    /// <summary>
    /// 未领取(2)
    /// </summary>
    NoReceive = 2,

    /// <summary>
    /// 已领取(3)
    /// </summary>
    Receive = 3,

}
