/*
 * Reads the achievement list message and hands the whole command object to
 * PlayerTaskInfo.ReceiveAchievementInfo.
 */
using System.Collections.Generic;


/// <summary>
/// 获取任务列表
/// </summary>
public class ScAchievementInfo : NetMessageCommand
{
    public bool IsSucess;

    public int AchievementInfoCount;

    /// <summary>
    /// Created at construction, so a failed message still passes an empty list rather than null.
    /// </summary>
    public List<AchievementInfo> AchiecementInfoList = new List<AchievementInfo>();

    public override void ReadData()
    {
        base.ReadData();

        // Success means the int equals exactly 1; any other value skips the count and the entries.
        this.IsSucess = ReadInt() == 1;
        if (this.IsSucess)
        {
            this.AchievementInfoCount = ReadInt();

            AchievementInfo info = null;
            for (var i = 0; i < this.AchievementInfoCount; i++)
            {
                info = new AchievementInfo();
                info.AchievementTemplateID = ReadInt();
                info.CurrentValue = ReadInt();
                info.State = (AchievementState)ReadByte();
                this.AchiecementInfoList.Add(info);
            }

        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveAchievementInfo(this);
        return true;
    }
}
