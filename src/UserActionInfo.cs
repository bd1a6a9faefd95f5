
/// <summary>
/// Adds an action mode and three speeds to the placement fields, storing and returning each value
/// as given with no range checks, so a zero or negative speed is kept as is. Because it derives
/// from PosEulerInfo, an instance also carries that class's user, template and position fields.
/// </summary>
public class UserActionInfo:PosEulerInfo
{
    private TankActionMode _tankActionMode;
    public TankActionMode TankActionMode
    {
        get
        {
            return this._tankActionMode;
        }
        set
        {
            this._tankActionMode = value;
        }

    }

    private float _moveSpeed;
    public float MoveSpeed
    {
        get
        {
            return this._moveSpeed;
        }
        set
        {
            this._moveSpeed = value;
        }
    }

    private float _bottomRotateSpeed;
    public float BottomRotateSpeed
    {
        get
        {
            return this._bottomRotateSpeed;
        }
        set
        {
            this._bottomRotateSpeed = value;
        }
    }

    private float _turretYRotateSpeedTo;
    public float TurretYRotateSpeedTo
    {
        get
        {
            return this._turretYRotateSpeedTo;
        }
        set
        {
            this._turretYRotateSpeedTo = value;
        }
    }
}
