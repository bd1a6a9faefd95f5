/// <summary>
/// 任务完成通知
/// </summary>
public class ScAchievementState : NetMessageCommand
{
    public bool IsSucess;

    /// <summary>
    /// Created up front, so the handler gets an object with default fields when IsSucess is false.
    /// </summary>
    public AchievementInfo AchiecementInfo = new AchievementInfo();

    public override void ReadData()
    {
        base.ReadData();

        // Only an int of exactly 1 leads to reading the template ID, value and state byte.
        this.IsSucess = ReadInt() == 1;
        if (this.IsSucess)
        {
            this.AchiecementInfo.AchievementTemplateID = ReadInt();
            this.AchiecementInfo.CurrentValue = ReadInt();
            this.AchiecementInfo.State = (AchievementState)ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveAchievementStateChange(this);
        return true;
    }
}
