/// <summary>
/// Reply to KickLegionUser: success flag, the kicked member and the member count left.
/// </summary>
public class ScKickLegionUser : NetMessageCommand
{
    public bool IsSucceed;
    public long KickedUserID;
    public short LegionUsersCount;

    public override void ReadData()
    {
        base.ReadData();
        IsSucceed = ReadBool();
        KickedUserID = ReadLong();
        LegionUsersCount = (short)ReadShort();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnKickUserComplate(IsSucceed, KickedUserID, LegionUsersCount);
        return true;
    }
}
