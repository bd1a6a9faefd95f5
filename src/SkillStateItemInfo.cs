/*
 * Holds one tank skill's upgrade state and the server time from which it becomes receivable.
 */
using System;
public class SkillStateItemInfo
{
    int _tankTemplateID;
    int _skillID;
    SkillUpgradeState _skillUpgradeState;
    DateTime _receiveableTime;

    public Int32 TankTemplateID
    {
        get
        {
            return _tankTemplateID;
        }
        set
        {
            _tankTemplateID = value;
        }
    }

    public Int32 SkillID
    {
        get
        {
            return _skillID;
        }
        set
        {
            _skillID = value;
        }
    }
    public SkillUpgradeState SkillUpgradeState
    {
        get
        {
            // Reading the state can change it: a Waiting entry turns Receiveable once server time
            // reaches ReceiveableTime (0 ms left already counts) and stays that way.
            if (_skillUpgradeState == SkillUpgradeState.Waiting)
            {
                if ((ReceiveableTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalMilliseconds <= 0)
                {
                    _skillUpgradeState = SkillUpgradeState.Receiveable;
                }
            }
            return _skillUpgradeState;
        }
        set { _skillUpgradeState = value; }
    }

    public DateTime ReceiveableTime
    {
        get { return _receiveableTime; }
        set { _receiveableTime = value; }
    }
}
