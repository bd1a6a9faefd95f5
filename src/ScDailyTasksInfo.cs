/*
 * Decodes the completed-task count and each task's ID, progress and state, then passes the command
 * to the player's task info through ReceiveDailyTaskInfo.
 */
using System.Collections.Generic;

public class ScDailyTasksInfo : NetMessageCommand
{
    public bool IsSuccess;
    //已完成任务的数量
    public int CompleteNumber;
    //接下来有的任务个数
    public int TasksCount;

    /// <summary>
    /// Created with the object, so the list is empty rather than null when the reply is not a
    /// success.
    /// </summary>
    public  List<DailyTaskInfo> ListDailyTaskInfo = new List<DailyTaskInfo>();

    public override void ReadData()
    {
        base.ReadData();

        this.IsSuccess = this.ReadInt() == 1;
        if (this.IsSuccess)
        {
            this.CompleteNumber = this.ReadInt();
            this.TasksCount = this.ReadInt();
            DailyTaskInfo dailyTaskInfo = null;
            // A TasksCount of 0 or less reads no records.
            for (int i = 0; i < this.TasksCount; i++)
            {
                dailyTaskInfo = new DailyTaskInfo();
                dailyTaskInfo.DailyTaskID = this.ReadInt();
                dailyTaskInfo.CurrentValue= this.ReadInt();
                dailyTaskInfo.DailyTaskState = (DailyTaskState)this.ReadByte();
                this.ListDailyTaskInfo.Add(dailyTaskInfo);
            }
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveDailyTaskInfo(this);
        return true;
    }
}
