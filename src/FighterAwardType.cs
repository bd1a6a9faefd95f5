using Net.Model;

/// <summary>
/// 奖励类型
/// </summary>
public enum FighterAwardType : int
{
    /// <summary>
    /// 属性
    /// </summary>
    Props = 1,

    /// <summary>
    /// 物品
    /// </summary>
    Item = 2
}

/// <summary>
/// 物品类型
/// </summary>
public enum FighterItemType : int
{
    /// <summary>
    /// 金宝箱
    /// </summary>
    GoldBox = 1,

    /// <summary>
    /// 银宝箱
    /// </summary>
    SliverBox = 2
}
