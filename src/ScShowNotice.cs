/// <summary>
/// Push of the current notice version and whether the notice window should open.
/// </summary>
public class ScShowNotice : NetMessageCommand
{
    public int VersionID;
    public bool IsShow;

    public override void ReadData()
    {
        base.ReadData();
        VersionID = ReadInt();
        IsShow = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UserSettingManager.GameNoticeInfo.OnReceiveShowNoticeID(VersionID, IsShow);
        return true;
    }
}
