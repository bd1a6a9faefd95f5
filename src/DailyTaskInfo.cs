/// <summary>
/// Plain holder for one daily task entry: its ID, progress value and state.
/// ScDailyTasksInfo.ReadData creates one per task record and sets all three from the stream, in
/// that order.
/// </summary>
public class DailyTaskInfo
{
    #region 数据成员
    private int _dailyTaskID;
    private int _currentValue;
    private DailyTaskState _dailyTaskState;
    #endregion

    #region 属性成员
    public int DailyTaskID
    {
        get
        {
            return this._dailyTaskID;
        }
        set
        {
            this._dailyTaskID = value;
        }
    }

    public int CurrentValue
    {
        get
        {
            return this._currentValue;
        }
        set
        {
            this._currentValue = value;
        }
    }

    /// <summary>
    /// The state comes from a single byte cast to DailyTaskState.
    /// </summary>
    public DailyTaskState DailyTaskState
    {
        get
        {
            return this._dailyTaskState;
        }
        set
        {
            this._dailyTaskState = value;
        }
    }
    #endregion
}
