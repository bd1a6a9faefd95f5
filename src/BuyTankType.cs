/// <summary>
/// 购车类型
/// </summary>
public enum BuyTankType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 解锁前购车(1)
    /// </summary>
    PreUnlockBuy = 1,

    /// <summary>
    /// 解锁后购车(2)
    /// </summary>
    LaterUnlockBuy = 2
}
