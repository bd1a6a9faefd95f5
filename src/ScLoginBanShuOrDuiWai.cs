/// <summary>
/// Reply to the login variant request (110): whether this login is the restricted (BanShu) build.
/// </summary>
public class ScLoginBanShuOrDuiWai : NetMessageCommand
{
    public bool IsBanShu;

    public override void ReadData()
    {
        base.ReadData();
        IsBanShu = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UserSettingManager.IsBanShu = IsBanShu;
        return true;
    }
}
