/// <summary>
/// Reply to ModifyLegionNotice: success flag and the stored notice.
/// </summary>
public class ScModifyLegionNotice : NetMessageCommand
{
    public bool IsSucceed;
    public string LegionNotice;

    public override void ReadData()
    {
        base.ReadData();
        IsSucceed = ReadBool();
        LegionNotice = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnModifyLegionNoticeComplate(IsSucceed, LegionNotice);
        return true;
    }
}
