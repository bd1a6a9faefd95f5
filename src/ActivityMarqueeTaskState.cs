/// <summary>
/// 活动宝箱任务状态
/// </summary>
public enum ActivityMarqueeTaskState : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 等待
    /// </summary>
    Wait = 1,

    /// <summary>
    /// 完成
    /// </summary>
    Finished = 2,
}
