/// <summary>
/// Mutable container for a player's combat, currency, progress, health, movement and firing stats,
/// each a field behind a plain get/set property.
/// </summary>
public class UserPropsInfo
{
    private float _attack;
    private float _armor;
    private float _critRate;
    private float _attackDistance;

    private int _oilCount;
    private int _coin;
    private int _diamond;
    private int _score;
    private int _experience;

    private int _HPMax;
    private int _currentHP;

    private float _movementSpeedMax;
    private float _fireCDTimeSecconds;
    //射速
    private float _fireRPM;

    /// <summary>
    /// The constructor sets nothing, so every stat starts at zero.
    /// </summary>
    public UserPropsInfo()
    {
    }

    public float Attack
    {
        set { _attack = value; }
        get { return _attack; }
    }

    public float Armor
    {
        set { _armor = value; }
        get { return _armor; }
    }

    public float CritRate
    {
        set { _critRate = value; }
        get { return _critRate; }
    }

    public float AttackDistance
    {
        set { _attackDistance = value; }
        get { return _attackDistance; }
    }

    public int OilCount
    {
        set { _oilCount = value; }
        get { return _oilCount; }
    }

    public int Coin
    {
        set { _coin = value; }
        get { return _coin; }
    }

    public int Diamond
    {
        set { _diamond = value; }
        get { return _diamond; }
    }

    public int Score
    {
        set { _score = value; }
        get { return _score; }
    }

    public int Experience
    {
        set { _experience = value; }
        get { return _experience; }
    }

    public int HPMax { get { return _HPMax; } set { _HPMax = value; } }
    /// <summary>
    /// The setters store any value as given, so keeping CurrentHP between zero and HPMax is up to
    /// the callers.
    /// </summary>
    public int CurrentHP { get { return _currentHP; } set { _currentHP = value; } }

    public float MovementSpeedMax
    {
        set
        {
            _movementSpeedMax = value;
        }
        get
        {
            return _movementSpeedMax;
        }
    }

    /// <summary>
    /// FireCDTimeSecconds and FireRPM are stored separately, and setting one leaves the other
    /// unchanged.
    /// </summary>
    public float FireCDTimeSecconds { set { _fireCDTimeSecconds = value; } get { return _fireCDTimeSecconds; } }
    public float FireRPM { set { _fireRPM = value; } get { return _fireRPM; } }
}
