/*
 * Decodes the login reply. A leading bool says whether the account already has a role. If it does,
 * the full role record follows; if not, only the uid follows, and a server-area int trails in both
 * cases. Execut passes the reply to the login controller only while the player is UnLogin and
 * ignores it in every other state. ScLoginFaield carries only an error code, which it always
 * passes to OnLoginFaield.
 */
using NetWork;

public class ScLogin : NetMessageCommand
{
    public bool HasRole;//是否已经具有角色
    public long Uid;
    public string Name;
    public int Level;
    public int Exp;
    public int Coin;
    public int CurrentTankId;
    public int ServerArea;
    public int CountryID;

    public override void ReadData()
    {
        HasRole = ReadBool();//是否已经具有角色
        if (HasRole)
        {
            Uid = ReadLong();
            Name = ReadString();
            Level = ReadInt();
            Exp = ReadInt();
            Coin = ReadInt();
            CurrentTankId = ReadInt();
            // In this reply the country ID comes after the tank ID and comes last within the role
            // record.
            CountryID = ReadInt();
        }
        else
        {
            Uid = ReadLong();
        }
        // The server area trails both branches, so it must stay outside the if/else to be read in
        // either case.
        ServerArea = ReadInt();
    }

    public override bool Execut()
    {
        switch (GameSystem.Instance.PlayerInfo.PlayerState)
        {
            case PlayerState.None:
                break;
            case PlayerState.UnLogin:
                GameSystem.Instance.UIController.LoginController.OnLoginComplete(this);
                break;
            case PlayerState.LoginSuccess:
                break;
            case PlayerState.Offline:
                break;
            default:
                break;
        }
        return true;
    }
}
public class ScLoginFaield : NetMessageCommand
{
    private int _errorCode;

    public override void ReadData()
    {
        _errorCode = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LoginController.OnLoginFaield(_errorCode);
        return true;
    }
}
