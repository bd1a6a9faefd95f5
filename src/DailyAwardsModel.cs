/// <summary>
/// 登录奖励model
/// </summary>
public class DailyAwardsModel
{
    /// <summary>
    /// ScDailyAwardsList and ScReceiveDailyAwards read these fields in different orders.
    /// </summary>
    public int WhichDay;
    public int AwardsType;
    public int AwardsCount;
    public EnumAwardState AwardsStats;
}
