/// <summary>
/// 日常任务状态
/// </summary>
public enum DailyTaskState : int
{
    /// <summary>
    /// 没有
    /// </summary>
    Nono= 0,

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
