/// <summary>
/// 被攻击部位类型
/// </summary>
public enum AttackPartMode : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 前部
    /// </summary>
    Front = 1,

    /// <summary>
    /// 侧部
    /// </summary>
    Side = 2,

    /// <summary>
    /// 后部
    /// </summary>
    Back = 3,
}
