/// <summary>
/// Broadcast to the remaining members: who left and the member count left.
/// </summary>
public class ScApplyExitLegionToOtherUsers : NetMessageCommand
{
    public long ExitUserID;
    public short LegionUsersCount;

    /// <summary>
    /// The user id is a long like every other user id on the wire; the handler takes an int.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ExitUserID = ReadLong();
        LegionUsersCount = (short)ReadShort();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUserExitLegion((int)ExitUserID, LegionUsersCount);
        return true;
    }
}
