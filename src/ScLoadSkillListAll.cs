using System.Collections.Generic;

/// <summary>
/// Reply to the full skill list request (508): the skill states of every owned tank.
/// </summary>
public class ScLoadSkillListAll : NetMessageCommand
{
    public List<SkillStateItemInfo> SkillStateList = new List<SkillStateItemInfo>();

    /// <summary>
    /// An int count, then per skill: tank template id, skill id (ints), upgrade state (byte) and
    /// the time the upgrade can be collected (long, ms).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            SkillStateItemInfo skillState = new SkillStateItemInfo();
            skillState.TankTemplateID = ReadInt();
            skillState.SkillID = ReadInt();
            skillState.SkillUpgradeState = (SkillUpgradeState)ReadByte();
            skillState.ReceiveableTime = ReadLong().MillisecondsToDateTime();
            SkillStateList.Add(skillState);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveTankSkillAll(SkillStateList);
        return true;
    }
}
