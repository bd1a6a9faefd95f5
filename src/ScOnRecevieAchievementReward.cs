/// <summary>
/// 接收任务奖励返回
/// </summary>
public class ScOnRecevieAchievementReward : NetMessageCommand
{
    public bool IsSucess;

    /// <summary>
    /// 成就ID
    /// </summary>
    public int ReceiveID;

    public AchievementInfo AchiecementInfo = new AchievementInfo();

    public override void ReadData()
    {
        base.ReadData();

        // Only an int of exactly 1 counts as success.
        this.IsSucess = ReadInt() == 1;
        if (this.IsSucess)
        {
            // On success the reward ID comes before the updated achievement's template ID, value
            // and state byte; on failure ReceiveID stays 0.
            this.ReceiveID = ReadInt();
            this.AchiecementInfo.AchievementTemplateID = ReadInt();
            this.AchiecementInfo.CurrentValue = ReadInt();
            this.AchiecementInfo.State = (AchievementState)ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveAchievementReward(this);
        return true;
    }
}
