/// <summary>
/// 每日奖励类型
/// </summary>
public enum DailyAwardType:int
{
    /// <summary>
    /// 未定义
    /// </summary>
    None=0,
    /// <summary>
    /// 金币
    /// </summary>
    Coin=1,

    /// <summary>
    /// 钻石
    /// </summary>
    Diamond=2
}
