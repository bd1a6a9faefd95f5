/// <summary>
/// Adds hit points and attack distance to the action fields; nothing here keeps CurrentHP between
/// zero and UserMaxHP, so callers must enforce any such range.
/// </summary>
public class UserFighterInfo:UserActionInfo
{
    private int _userMaxHP;
    public int UserMaxHP
    {
        get
        {
            return this._userMaxHP;
        }
        set
        {
            this._userMaxHP = value;
        }
    }

    private int _currentHP;
    public int CurrentHP
    {
        get
        {
            return this._currentHP;
        }
        set
        {
            this._currentHP = value;
        }
    }

    /// <summary>
    /// Attack distance is a whole number, unlike the float position fields.
    /// </summary>
    private int _attackDistance;
    public int AttackDistance
    {
        get
        {
            return this._attackDistance;
        }
        set
        {
            this._attackDistance = value;
        }
    }
}
