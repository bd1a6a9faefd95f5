/// <summary>
/// Broadcast to the remaining members: who was kicked and the member count left.
/// </summary>
public class ScKickLegionUserToOtherUsers : NetMessageCommand
{
    public long KickedUserID;
    public short LegionUsersCount;

    public override void ReadData()
    {
        base.ReadData();
        KickedUserID = ReadLong();
        LegionUsersCount = (short)ReadShort();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUserKicked(KickedUserID, LegionUsersCount);
        return true;
    }
}
