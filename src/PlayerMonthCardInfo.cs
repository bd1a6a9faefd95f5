/*
 * Holds the player's month card state and remaining days; OnReciveMonthCardInfo overwrites both
 * from the server message, converting its state through int into the local MonthCardState enum.
 */
using Net.Model;
using System;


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
        this._monthCardState = (MonthCardState)((int)monthCardData.MonthCardState);
        this._monthCardRemainDay = monthCardData.RemainDayNum;
    }
}
