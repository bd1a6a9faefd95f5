/// <summary>
/// Reply to ViewMail: the mail is now read (and its attachment, if any, was given out).
/// </summary>
public class ScSeeMail : NetMessageCommand
{
    public long ID;
    public bool IsRead;

    public override void ReadData()
    {
        base.ReadData();
        ID = ReadLong();
        IsRead = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.OnRecieveSeeMail(this);
        return true;
    }
}
