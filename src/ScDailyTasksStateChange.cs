
/// <summary>
/// Decodes one daily task's progress update together with the new completed-task count. It then
/// passes the command to the player's task info through ReceiveDailyTasksStateChange.
/// </summary>
public class ScDailyTasksStateChange : NetMessageCommand
{
    public bool IsSuccess;
    //已完成任务的数量
    public int CurrentCompletedTaskNum;

    public int TaskId;

    public int CurrentValue;

    public byte TaskState;
    public override void ReadData()
    {
        base.ReadData();

        this.IsSuccess = this.ReadInt() == 1;
        // On a result other than 1 nothing else is read, and every field keeps 0.
        if (this.IsSuccess)
        {
            this.CurrentCompletedTaskNum = this.ReadInt();
            this.TaskId = this.ReadInt();
            this.CurrentValue = this.ReadInt();
            this.TaskState = this.ReadByte();
        }
    }

    public override bool Execut()
    {
            GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveDailyTasksStateChange(this);
            return true;
        
    }
}
