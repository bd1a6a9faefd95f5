/*
 * Holds a tank's target motion values and its synced pose. SyncPosEuler copies the hull
 * orientation, the turret direction and sometimes the position from a UserSyncPosItemInfo, raising
 * the matching IsNeedSync flags. The flags stay raised until ResetTankSync clears them.
 */
using UnityEngine;

public class TankStatusInfo
{
    public float MaxAimAngle = 5;           //最大瞄准角度
    public float MinAimAngle = -15;         //最小瞄准角度
    public float AimAngleSpeed = 45;
    public float CancelAimAngleSpeed = 90;  //瞄准状态被取消的回正速度
    public float BulletSpeed = 400;         //子弹速度 

    private Vector3 _postion;
    private Vector3 _bottomEuler;
    private float _moveSpeedTo;
    private float _bottomRotateSpeed;
    private float _turretYRotateSpeedTo;
    /// <summary>
    /// Starts as Mode1_Stop, so until a mode is set, non-immediate syncs take the stopped branch.
    /// </summary>
    private TankActionMode _tankActionMode = TankActionMode.Mode1_Stop;
    private Vector3 _turretWorldForwardDirection;
    private bool _isNeedSyncPos;
    private bool _isNeedSyncEuler;
    private bool _isNeedSyncTurretEuler;

    #region Properties

    public Vector3 Postion
    {
        get { return _postion; }
        set { _postion = value; }
    }
    public Vector3 BottomEuler
    {
        get { return _bottomEuler; }
        set { _bottomEuler = value; }
    }
    public float MoveSpeedTo
    {
        get { return _moveSpeedTo; }
        set { _moveSpeedTo = value; }
    }
    public float BottomRotateSpeed
    {
        get { return _bottomRotateSpeed; }
        set { _bottomRotateSpeed = value; }
    }
    public TankActionMode TankActionMode
    {
        get { return _tankActionMode; }
        set { _tankActionMode = value; }
    }

    public float TurretYRotateSpeedTo
    {
        get { return _turretYRotateSpeedTo; }
        set { _turretYRotateSpeedTo = value; }
    }

    public Vector3 TurretWorldForwardDirection
    {
        get { return _turretWorldForwardDirection; }
        set { _turretWorldForwardDirection = value; }
    }

    public bool IsNeedSyncPos
    {
        get { return _isNeedSyncPos; }
    }

    public bool IsNeedSyncEuler
    {
        get { return _isNeedSyncEuler; }
    }

    public bool IsNeedSyncTurretEuler
    {
        get { return _isNeedSyncTurretEuler; }
    }

    #endregion

    /// <summary>
    /// Orientation is always taken; position only when the gap exceeds twice tankCurrentMoveSpeed.
    /// With speed 3, a 7-unit gap is replaced and a 5-unit gap is kept.
    /// </summary>
    public void SyncPosEuler(UserSyncPosItemInfo syncPosInfo, float tankCurrentMoveSpeed, bool isImmediately)
    {
        var tankBodyEuler = Quaternion.LookRotation(syncPosInfo.BottomForwardDirection);
        if (isImmediately)
        {
            BottomEuler = tankBodyEuler.eulerAngles;
            TurretWorldForwardDirection = syncPosInfo.TurretForwardDirection;
            _isNeedSyncEuler = true;
            _isNeedSyncTurretEuler = true;
            var dis = Vector3.Distance(syncPosInfo.BottomPos, Postion);
            // Immediate syncs also need a gap of more than 1 unit, so a standing tank is not
            // nudged by tiny differences.
            if (dis > tankCurrentMoveSpeed * 2 && dis > 1)
            {
                Postion = syncPosInfo.BottomPos;
                _isNeedSyncPos = true;
            }
        }
        else
        {
            // A stopped tank takes only the orientation; its position is never overwritten here.
            if (TankActionMode == TankActionMode.Mode1_Stop)
            {
                BottomEuler = tankBodyEuler.eulerAngles;
                _isNeedSyncEuler = true;
                TurretWorldForwardDirection = syncPosInfo.TurretForwardDirection;
                _isNeedSyncTurretEuler = true;
            }
            else
            {
                var dis = Vector3.Distance(syncPosInfo.BottomPos, Postion);
                // No 1-unit floor here: at speed 0, any nonzero gap snaps the position.
                if (dis > tankCurrentMoveSpeed * 2 )
                {
                    Postion = syncPosInfo.BottomPos;
                    _isNeedSyncPos = true;
                }
                BottomEuler = tankBodyEuler.eulerAngles;
                _isNeedSyncEuler = true;
                TurretWorldForwardDirection = syncPosInfo.TurretForwardDirection;
                _isNeedSyncTurretEuler = true;
            }
        }
    }

    /// <summary>
    /// Clears only the flags; the synced values are kept.
    /// </summary>
    public void ResetTankSync()
    {
        _isNeedSyncPos = false;
        _isNeedSyncEuler = false;
        _isNeedSyncTurretEuler = false;
    }
}
