/// <summary>
/// Push to the members: a new member joined, with the member count now.
/// </summary>
public class ScNewUserJoinLegion : NetMessageCommand
{
    public LegionUserItemInfoModel LegionUserItem;
    public short LegionUsersCount;

    /// <summary>
    /// The member in the layout of ScGetLegionUserList (platform name, online state byte, user id,
    /// level, nickname, job type byte, honor long, tank id), then the member count (short).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        LegionUserItem = new LegionUserItemInfoModel();
        LegionUserItem.PlatformName = ReadString();
        LegionUserItem.OnlineState = (OnlineState)ReadByte();
        LegionUserItem.UserID = ReadLong();
        LegionUserItem.UserLevel = ReadInt();
        LegionUserItem.UserNickName = ReadString();
        LegionUserItem.LegionJobType = (LegionJobType)ReadByte();
        LegionUserItem.UserHonor = ReadLong();
        LegionUserItem.CurTankID = ReadInt();
        LegionUsersCount = (short)ReadShort();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnNewUserJoinLegion(LegionUserItem, LegionUsersCount);
        return true;
    }
}
