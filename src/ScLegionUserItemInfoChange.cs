/// <summary>
/// Push to the members: one attribute of a member changed (see
/// LegionMemberAttributeChangeType); for honor changes the legion's total honor comes along.
/// </summary>
public class ScLegionUserItemInfoChange : NetMessageCommand
{
    public byte ChangeType;
    public LegionUserItemInfoModel LegionUserItem;
    public LegionInfoModel LegionInfo;

    /// <summary>
    /// Change type (byte), the whole member in the layout of ScGetLegionUserList, then the
    /// legion's total honor (long).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ChangeType = ReadByte();
        LegionUserItem = new LegionUserItemInfoModel();
        LegionUserItem.PlatformName = ReadString();
        LegionUserItem.OnlineState = (OnlineState)ReadByte();
        LegionUserItem.UserID = ReadLong();
        LegionUserItem.UserLevel = ReadInt();
        LegionUserItem.UserNickName = ReadString();
        LegionUserItem.LegionJobType = (LegionJobType)ReadByte();
        LegionUserItem.UserHonor = ReadLong();
        LegionUserItem.CurTankID = ReadInt();
        LegionInfo = new LegionInfoModel();
        LegionInfo.LegionTotalHonor = ReadLong();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserAttributeChanged(ChangeType, LegionUserItem, LegionInfo);
        return true;
    }
}
