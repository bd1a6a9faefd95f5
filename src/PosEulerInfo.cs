/// <summary>
/// Holds one user's identity, tank template identifiers and position on a plane as mutable fields.
/// Each field sits behind a plain get/set property that stores and returns its value unchanged. The
/// position and the two forward values are each kept as separate X and Z floats with no Y
/// component, so any height must come from elsewhere. Nothing is validated or computed, and a new
/// instance starts with zero in every field. Derived classes add movement and combat fields on top,
/// so one object can carry all of that state.
/// </summary>
public class PosEulerInfo
{
    private long _userID;
    public long UserID
    {
        get
        {
            return this._userID;
        }
        set
        {
            this._userID = value;
        }
    }

    private int _tankTemplateID;
    public int TankTemplateID
    {
        get
        {
            return this._tankTemplateID;
        }
        set
        {
            this._tankTemplateID = value;
        }
    }

    private int _tankResTemplateID;
    public int TankResTemplateID
    {
        get
        {
            return this._tankResTemplateID;
        }
        set
        {
            this._tankResTemplateID = value;
        }
    }

    private float _posX;
    public float PosX
    {
        get
        {
            return this._posX;
        }
        set
        {
            this._posX = value;
        }
    }

    private float _posZ;
    public float PosZ
    {
        get
        {
            return this._posZ;
        }
        set
        {
            this._posZ = value;
        }
    }

    /// <summary>
    /// The bottom and turret forward pairs are set independently, and neither is derived from the
    /// other or from PosX/PosZ.
    /// </summary>
    private float _bottomForwardPosX;
    public float BottomForwardPosX
    {
        get
        {
            return this._bottomForwardPosX;
        }
        set
        {
            this._bottomForwardPosX = value;
        }
    }

    private float _bottomForwardPosZ;
    public float BottomForwardPosZ
    {
        get
        {
            return this._bottomForwardPosZ;
        }
        set
        {
            this._bottomForwardPosZ = value;
        }
    }

    private float _turretForwardPosX;
    public float TurretForwardPosX
    {
        get
        {
            return this._turretForwardPosX;
        }
        set
        {
            this._turretForwardPosX = value;
        }
    }

    private float _turretForwardPosZ;
    public float TurretForwardPosZ
    {
        get
        {
            return this._turretForwardPosZ;
        }
        set
        {
            this._turretForwardPosZ = value;
        }
    }
}
