
/// <summary>
/// Decodes the result of a daily-task reward claim and passes the command to the player's task
/// info.
/// </summary>
public class ScDailyTasksRewardReturn : NetMessageCommand
{
    public bool IsSuccess;

    public int RewardId;

    public int TaskId;

    public int CurrentValue;

    public byte TaskState;
    public override void ReadData()
    {
        base.ReadData();

        this.IsSuccess = this.ReadInt() == 1;
        // On success only RewardId is read; the other fields keep their defaults.
        if (this.IsSuccess)
        {
            this.RewardId = this.ReadInt();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.OnReceiveDailyTasksRewardReturn(this);
        return true;
    }
}
