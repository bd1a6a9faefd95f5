/// <summary>
/// 消耗类型
/// </summary>
public enum CostType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,
    /// <summary>
    /// 金币
    /// </summary>
    Coin = 1,

    /// <summary>
    /// 钻石
    /// </summary>
    Diamond = 2
}
