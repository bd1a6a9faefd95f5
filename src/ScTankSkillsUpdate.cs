using System.Collections.Generic;

/// <summary>
/// Push of one tank's skill states; they replace that tank's skills in the player data.
/// </summary>
public class ScTankSkillsUpdate : NetMessageCommand
{
    public int TankTemplateID;
    public List<SkillStateItemInfo> SkillStateList = new List<SkillStateItemInfo>();

    /// <summary>
    /// Tank template id, an int count, then per skill: skill id (int), upgrade state (byte) and
    /// the time the upgrade can be collected (long, ms).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        TankTemplateID = ReadInt();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            SkillStateItemInfo skillState = new SkillStateItemInfo();
            skillState.TankTemplateID = TankTemplateID;
            skillState.SkillID = ReadInt();
            skillState.SkillUpgradeState = (SkillUpgradeState)ReadByte();
            skillState.ReceiveableTime = ReadLong().MillisecondsToDateTime();
            SkillStateList.Add(skillState);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnTankSkillUpdate(TankTemplateID, SkillStateList);
        return true;
    }
}
