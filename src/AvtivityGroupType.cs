/// <summary>
/// Values are not contiguous. Numbers such as 15 to 17 have no member.
/// </summary>
public enum AvtivityGroupType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 每日领奖(11)
    /// </summary>
    DailyOil = 11,
     /// <summary>
    /// 首冲(12)
    /// </summary>
    FirstRecharge = 12,
    /// <summary>
    /// 天梯赛(13)
    /// </summary>
    TianTiActity = 13,
    /// <summary>
    /// 多倍收益(14)
    /// </summary>
    MultifoldProfit = 14,
    /// <summary>
    /// 夺旗活动(18)
    /// </summary>
    GetFlagActity=18,
    /// <summary>
    /// 戈壁沙漠活动(19)
    /// </summary>
    ShaLuActity = 19,
}
