/// <summary>
/// Push telling whether the player has new mail.
/// </summary>
public class ScNewMailRemaind : NetMessageCommand
{
    public bool HaveNewMail;

    public override void ReadData()
    {
        base.ReadData();
        HaveNewMail = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.OnRecieveNewMailRemaind(this);
        return true;
    }
}
