/// <summary>
/// Plain data holder for one user's hit result: user ID, HP, hurt amount and a byte-sized hurt
/// type, each behind an unchecked get/set property.
/// </summary>
public class UserHitResultItemInfo
{
    private long _userID;

    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }
    private int _HP;
    public int HP
    {
        get { return _HP; }
        set { _HP = value; }
    }
    private int _hurt;
    public int Hurt
    {
        get { return _hurt; }
        set { _hurt = value; }
    }

    private byte _hurtType;
    public byte HurtType
    {
        get { return _hurtType; }
        set { _hurtType = value; }
    }
}
