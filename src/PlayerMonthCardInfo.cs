using Net.Model;
using System;

public enum MonthCardState
{
    /// <summary>
    ///  该角色没有购买过月卡
    /// </summary>
    NoHistory,
    /// <summary>
    /// 该角色有购买过月卡,但是未到奖励日期
    /// </summary>
    NotReach,
    /// <summary>
    /// 该角色有购买过月卡,且奖励日期到达,但是礼包尚未领取
    /// </summary>
    ToBeOpen,
    /// <summary>
    /// 该角色有购买过月卡,礼包已领取
    /// </summary>
    Opened,
    /// <summary>
    /// 月卡已过期，但是领取了30天页找不出订单，则当做白嫖号算
    /// </summary>
    NotValid
}

/// <summary>
/// Holds the month-card status and days left as last pushed by the server.
/// </summary>
public class PlayerMonthCardInfo
{
    public Action OnReceiveLoginRewardMessageBack;

    private MonthCardState _monthCardState;

    private int _monthCardRemainDay;

    public MonthCardState MonthCardState
    {
        get
        {
            return _monthCardState;
        }
        set
        {
            this._monthCardState = value;
        }
    }

    public int MonthCardRemainDay
    {
        get
        {
            return _monthCardRemainDay;
        }
        set
        {
            this._monthCardRemainDay = value;
        }
    }

    public void OnReciveMonthCardInfo(ScPlayerMonthCardInfo monthCardData)
    {
        // Converts via the integer value, so the server's state codes must follow the
        // MonthCardState declaration order.
        this._monthCardState = (MonthCardState)((int)monthCardData.MonthCardState);
        this._monthCardRemainDay = monthCardData.RemainDayNum;
    }
}
