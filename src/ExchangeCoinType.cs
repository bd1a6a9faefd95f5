/// <summary>
/// 兑换金币类型
/// </summary>
public enum ExchangeCoinType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 免费兑换
    /// </summary>
    Free = 1,

    /// <summary>
    /// 付费
    /// </summary>
    Diamond = 2
}
