/// <summary>
/// Mutable record of one team member's identity, level, team slot, leader flag, equipped tank and
/// team state. Every property simply reads and writes its own backing field with no checks, and an
/// empty list of these is passed when the tutorial battle load starts.
/// </summary>
public class TeamUserItem
{
    private long _userID;
    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    private string _userNickName;
    public string UserNickName
    {
        get { return _userNickName; }
        set { _userNickName = value; }
    }

    private int _teamIndex;
    public int TeamIndex
    {
        get { return _teamIndex; }
        set { _teamIndex = value; }
    }

    private bool _isTeamLeader;
    public bool IsTeamLeader
    {
        get { return _isTeamLeader; }
        set { _isTeamLeader = value; }
    }

    private int _userLevel;
    public int UserLevel
    {
        get { return _userLevel; }
        set { _userLevel = value; }
    }

    private int _equippedTankID;
    public int EquippedTankID
    {
        get { return _equippedTankID; }
        set { _equippedTankID = value; }
    }

    private UserTeamState _State;
    public UserTeamState State
    {
        get { return _State; }
        set { _State = value; }
    }
	
}
