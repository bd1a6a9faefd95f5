/// <summary>
/// 活动状态枚举
/// </summary>
public enum ActivityState : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 完成
    /// </summary>
    Complete = 1,

    /// <summary>
    /// 没有达到条件
    /// </summary>
    TiaoJianNoReach = 2,

    /// <summary>
    /// 达到条件
    /// </summary>
    TiaoJianReach = 3,
}
