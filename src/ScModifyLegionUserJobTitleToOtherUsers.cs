/// <summary>
/// Broadcast of a member's new job to the other members.
/// </summary>
public class ScModifyLegionUserJobTitleToOtherUsers : NetMessageCommand
{
    public long LegionUserID;
    public LegionJobType LegionJobType;

    public override void ReadData()
    {
        base.ReadData();
        LegionUserID = ReadLong();
        LegionJobType = (LegionJobType)ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.onModifyLegionUserJobComplateToAll(LegionUserID, LegionJobType);
        return true;
    }
}
