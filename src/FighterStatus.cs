/*
 * Per-player battle state: identity, team, score, HP and tank motion. Several getters look values
 * up through GameSystem on first use and cache them in fields. The motion methods use
 * Time.fixedDeltaTime and need CurrentTankStatusInfo to be set: the move-speed methods spring the
 * speed toward MoveSpeedTo. The turret methods compute a turn rate and pass it through
 * calcAimSpeed, which slows turning when the battle controller's forward dot value for this user
 * lies within AdsorbAngle; that value is cached for 0.2 s.
 */
using UnityEngine;

public class FighterStatus
{
    private long _userID;
    private int _tankTemplateID;
    private bool _isShowPlatformName;
    private string _platformName;
    private int _tankResTemplateID;
    /// <summary>
    /// The empty start marks the value as not yet looked up for the lazy getters.
    /// </summary>
    private string _tankResID = string.Empty;
    private string _tankName;
    private string _userNickName = string.Empty;
    /// <summary>
    /// None means not yet looked up from the matched-user list.
    /// </summary>
    private PlayerType _playerType;
    private string _legionName;
    private int _teamID;
    private int _fkDiamond;
    private UserBattleBaseInfo _lastKiller;
    private int _killCount;
    private int _deathCount;
    private int _score;
    private int _scoreRankNo;
    private LiveMode _liveMode;
    private TankStatusInfo _currentTankStatusInfo;
    private UserPropsInfo _userPropsInfo;
    private float _tankCurrentMoveSpeed;
    /// <summary>
    /// Rewritten on every GetNextMoveSpeed2 call.
    /// </summary>
    public bool IsBackwardOnControlMode2 = false;
    private float _tankCurrentTurretRotateSpeed;
    public static float TurretRotateStopFactor = 10f;//炮塔回正加速因子
    public static float TurretRotateDecSpeedFactor = 4f;//减速因子
    public static float TurretRotateAccSpeedFactorStart = 1f;//加速起始因子
    public static float TurretRotateAccSpeedFactorEnd = 2f;//加速结束因子
    /// <summary>
    /// The adsorb factor starts at this base, grows with the closest distance up to
    /// AdsorbSpeedFactorMaxDis, and is capped at base times AdsorbSpeedFactorMaxMul (0.15).
    /// </summary>
    public static float AdsorbSpeedFactorBase = 0.05f;//吸附速度因子
    public static float AdsorbSpeedFactorMaxDis = 150f;//吸附速度因子加速最远距离
    public static float AdsorbSpeedFactorMaxMul = 3f;//吸附速度因子加速最大倍数
    public static float AdsorbAngle = 10f;//吸附角度
    /// <summary>
    /// These four fields cache the dot value and distance so the battle controller is queried at
    /// most once per interval.
    /// </summary>
    private float _lastClosestDis;
    private float _lastPlayerForwardClosestDotValue;
    private float _lastCalcClosetUserTime;
    private float _calcClosestDotValueInterval = 0.2f;

    public FighterStatus()
    {

    }

    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    public int TankTemplateID
    {
        get { return _tankTemplateID; }
        set { _tankTemplateID = value; }
    }

    public bool IsShowPlatformName
    {
        get { return _isShowPlatformName; }
        set { _isShowPlatformName = value; }
    }

    public string PlatformName
    {
        get { return _platformName; }
        set { _platformName = value; }
    }

    public int TankResTemplateID
    {
        get { return _tankResTemplateID; }
        set { _tankResTemplateID = value; }
    }

    public string GetTankResID()
    {
        // The first call looks up the template by TankResTemplateID and caches its res_id; an
        // empty result is looked up again next time.
        if (string.IsNullOrEmpty(_tankResID))
        {
            var tankBaseTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == TankResTemplateID);
            _tankResID = tankBaseTemplate.res_id;
        }
        return _tankResID;
    }

    /// <summary>
    /// 坦克名字
    /// </summary>
    public string TankName
    {
        get
        {
            if (string.IsNullOrEmpty(_tankName))
            {
                var tankBaseTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == TankResTemplateID);
                // When no template matches, the name stays null and the lookup repeats on the next
                // get.
                if (tankBaseTemplate != null)
                    _tankName = GameSystem.Instance.ResourseManager.GetGameWordValue(tankBaseTemplate.name);
            }

            return _tankName;
        }
    }

    /// <summary>
    /// 类型
    /// </summary>
    public PlayerType PlayerType
    {
        get
        {
            // Copied from the matched-user entry with the same UserID; if that entry is also None,
            // the lookup repeats on every get.
            if (_playerType == PlayerType.None)
            {
                var teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == UserID);
                _playerType = teamMatchedUserItem.PlayerType;    
            }
            return _playerType;
        }
    }

    /// <summary>
    /// 军团名称
    /// </summary>
    public string LegionName
    {
        get { return _legionName; }
        set { _legionName = value; }
    }

    /// <summary>
    /// 是否加入军团
    /// </summary>
    /// <returns></returns>
    public bool IsJoinLeigon()
    {
        return !string.IsNullOrEmpty(_legionName);
    }

    /// <summary>
    /// 战队id
    /// </summary>
    public int TeamID
    {
        get { return _teamID; }
        set { _teamID = value; }
    }

    /// <summary>
    /// 是否是同一战队
    /// </summary>
    /// <returns></returns>
    public bool IsSameTeam()
    {
        // Compared with the current player's TeamID, so it is also true for the current player.
        return TeamID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.TeamID;
    }

    /// <summary>
    /// 钻石，用于炮塔显示vip图标
    /// </summary>
    public int FkDiamond
    {
        get { return _fkDiamond; }
        set { _fkDiamond = value; }
    }

    public string GetUserNickName()
    {
        if (string.IsNullOrEmpty(_userNickName))
        {
            var teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == UserID);
            // The nickname is translated once and the cached result is reused.
            _userNickName = teamMatchedUserItem.UserNickName.Translate();
        }

        return _userNickName;
    }

    /// <summary>
    /// 最后杀死我的人
    /// </summary>
    public UserBattleBaseInfo LastKiller
    {
        get { return _lastKiller; }
        set { _lastKiller = value; }
    }

    /// <summary>
    /// 击杀数
    /// </summary>
    public int KillCount
    {
        get { return _killCount; }
        set { _killCount = value; }
    }

    /// <summary>
    /// 死亡数
    /// </summary>
    public int DeathCount
    {
        get { return _deathCount; }
        set { _deathCount = value; }
    }

    /// <summary>
    /// 分数
    /// </summary>
    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    /// <summary>
    /// 分数排名
    /// </summary>
    public int ScoreRankNo
    {
        get { return _scoreRankNo; }
        set { _scoreRankNo = value; }
    }

    public float HPCurrentPercent
    {
        get 
        {
            // Returns 0 instead of dividing by zero; 750 of 1000 HP gives 0.75.
            if (UserPropsInfo == null || UserPropsInfo.HPMax == 0) 
            {
                return 0;
            }
            return (float)UserPropsInfo.CurrentHP / (float)UserPropsInfo.HPMax;
        }
    }

    public LiveMode LiveMode
    {
        get { return _liveMode; }
        set { _liveMode = value; }
    }

    public TankStatusInfo CurrentTankStatusInfo
    {
        get { return _currentTankStatusInfo; }
        set { _currentTankStatusInfo = value; }
    }

    public UserPropsInfo UserPropsInfo
    {
        get { return _userPropsInfo; }
        set { _userPropsInfo = value; }
    }

    #region Tank properties

    public float TankCurrentMoveSpeed
    {
        get { return _tankCurrentMoveSpeed; }
    }

    public float GetNextMoveSpeed()
    {
        // Springs the speed toward MoveSpeedTo with strength 15 over one fixed step, then stores
        // and returns it.
        _tankCurrentMoveSpeed = NGUIMath.SpringLerp(_tankCurrentMoveSpeed, CurrentTankStatusInfo.MoveSpeedTo, 15f, Time.fixedDeltaTime);
        return _tankCurrentMoveSpeed;
    }

    public float GetNextMoveSpeed2(Transform turretTrans, Transform tankContainerTrans)
    {
        Quaternion curMoveDirRot = tankContainerTrans.rotation;

        // Mode2 actions set the wanted direction as the turret rotation plus a yaw offset in
        // 45-degree steps; None, Mode2_Stop and any other mode keep the hull rotation.
        switch (CurrentTankStatusInfo.TankActionMode)
        {
            case TankActionMode.None:
                break;
            case TankActionMode.Mode2_Forward:
                curMoveDirRot = turretTrans.rotation;
                break;
            case TankActionMode.Mode2_ForwardAndRight:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, 45, 0);
                break;
            case TankActionMode.Mode2_Right:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, 90, 0);
                break;
            case TankActionMode.Mode2_BackAndRight:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, 135, 0);
                break;
            case TankActionMode.Mode2_Back:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, 180, 0);
                break;
            case TankActionMode.Mode2_BackAndLeft:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, -135, 0);
                break;
            case TankActionMode.Mode2_Left:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, -90, 0);
                break;
            case TankActionMode.Mode2_ForwardAndLeft:
                curMoveDirRot = turretTrans.rotation * Quaternion.Euler(0, -45, 0);
                break;
            case TankActionMode.Mode2_Stop:
                break;
            default:
                break;
        }
        var moveSpeedTo = CurrentTankStatusInfo.MoveSpeedTo;
        // A wanted direction facing away from the hull makes the target speed negative, so the
        // tank reverses instead of turning round. Example: Mode2_Back with the turret aligned to
        // the hull gives dot -1.
        if (Vector3.Dot(tankContainerTrans.forward, curMoveDirRot * Vector3.forward) < 0)
        {
            moveSpeedTo = -Mathf.Abs(moveSpeedTo);
            IsBackwardOnControlMode2 = true;
        }
        else
        {
            IsBackwardOnControlMode2 = false;
        }
        _tankCurrentMoveSpeed = NGUIMath.SpringLerp(_tankCurrentMoveSpeed, moveSpeedTo, 15f, Time.fixedDeltaTime);
        return _tankCurrentMoveSpeed;
    }

    public float TankCurrentTurretRotateSpeed
    {
        get { return _tankCurrentTurretRotateSpeed; }
    }

    public float GetNextTurretRotateSpeed()
    {
        float nextTurretRotateSpeed = _tankCurrentTurretRotateSpeed;
        float tankCurrentTurretRotAbsSpeed = Mathf.Abs(_tankCurrentTurretRotateSpeed);
        float nextTurretRotAbsSpeed = Mathf.Abs(CurrentTankStatusInfo.TurretYRotateSpeedTo);

        // Spring strength depends on the case: 10 when the target is zero, 4 when slowing, and 1
        // when speeding up below 40% of TankMoveController.TurretRotateSpeed, else 2. Equal
        // magnitudes leave the speed unchanged before aiming, even with opposite signs.
        if (tankCurrentTurretRotAbsSpeed != 0 && nextTurretRotAbsSpeed == 0)
        {
            nextTurretRotateSpeed = NGUIMath.SpringLerp(_tankCurrentTurretRotateSpeed, CurrentTankStatusInfo.TurretYRotateSpeedTo, TurretRotateStopFactor, Time.fixedDeltaTime);
        }
        else if (tankCurrentTurretRotAbsSpeed > nextTurretRotAbsSpeed)
        {
            nextTurretRotateSpeed = NGUIMath.SpringLerp(_tankCurrentTurretRotateSpeed, CurrentTankStatusInfo.TurretYRotateSpeedTo, TurretRotateDecSpeedFactor, Time.fixedDeltaTime);
        }
        else if (tankCurrentTurretRotAbsSpeed < nextTurretRotAbsSpeed)
        {
            if (tankCurrentTurretRotAbsSpeed / TankMoveController.TurretRotateSpeed < 0.4f)
            {
                nextTurretRotateSpeed = NGUIMath.SpringLerp(_tankCurrentTurretRotateSpeed, CurrentTankStatusInfo.TurretYRotateSpeedTo, TurretRotateAccSpeedFactorStart, Time.fixedDeltaTime);
            }
            else
            {
                nextTurretRotateSpeed = NGUIMath.SpringLerp(_tankCurrentTurretRotateSpeed, CurrentTankStatusInfo.TurretYRotateSpeedTo, TurretRotateAccSpeedFactorEnd, Time.fixedDeltaTime);
            }
        }

        nextTurretRotateSpeed = calcAimSpeed(nextTurretRotateSpeed);

        _tankCurrentTurretRotateSpeed = nextTurretRotateSpeed;
        return nextTurretRotateSpeed;
    }

    /// <summary>
    /// Treats TurretYRotateSpeedTo as a target yaw angle and rotates toward it. The rate is scaled
    /// by the gap: full speed from half of DragMaxAngle upward, and 0.6 at or below 30% of it.
    /// </summary>
    public Quaternion GetNextTurretRotateSpeed2(Quaternion curTurretRot)
    {
        Quaternion targetRot = Quaternion.Euler(0, CurrentTankStatusInfo.TurretYRotateSpeedTo, 0);
        float angle = Quaternion.Angle(targetRot, curTurretRot);
        float angleScale = angle * 2 / TankMoveController.DragMaxAngle;
        angleScale = Mathf.Clamp(angleScale, 0.6f, 1f);
        float turretRotateSpeed = TankMoveController.TurretRotateSpeed * angleScale * GameSystem.Instance.UserSettingManager.TurretRotateSpeed2Scale;
        turretRotateSpeed = calcAimSpeed(turretRotateSpeed);
        return Quaternion.RotateTowards(curTurretRot, targetRot, turretRotateSpeed * Time.fixedDeltaTime);
    }

    private float calcAimSpeed(float curTurretRotateSpeed)
    {
        float closestDis;
        float dotValue = getPlayerForwardClosestDotValue(out closestDis);
        // A dot of 1 gives 0 degrees; the cached start value of 0 gives 90 degrees, outside
        // AdsorbAngle.
        float angle = Mathf.Acos(dotValue) * Mathf.Rad2Deg;

        if (angle <= AdsorbAngle)
        {
            float adsorbSpeedFactor = AdsorbSpeedFactorBase;
            if (closestDis != 0)
            {
                // The factor grows with distance: 75 units gives 0.05 × 1.5 = 0.075, capped at
                // 0.15.
                adsorbSpeedFactor *= 1 + closestDis / AdsorbSpeedFactorMaxDis;
                adsorbSpeedFactor = Mathf.Clamp(adsorbSpeedFactor, adsorbSpeedFactor, AdsorbSpeedFactorBase * AdsorbSpeedFactorMaxMul);
            }

            float factor = angle / AdsorbAngle;
            // Equals speed × (1 − f × (1 − angle/AdsorbAngle)), so aiming straight on cuts the
            // speed by f and 10 degrees leaves it unchanged. Example: f 0.05 at 5 degrees gives
            // speed × 0.975.
            curTurretRotateSpeed = curTurretRotateSpeed * (1 - adsorbSpeedFactor) + curTurretRotateSpeed * (adsorbSpeedFactor * factor);
        }
        return curTurretRotateSpeed;
    }

    private float getPlayerForwardClosestDotValue(out float closestDis)
    {
        float closestValue = _lastPlayerForwardClosestDotValue;
        closestDis = _lastClosestDis;

        // Refreshes once more than 0.2 s of Time.time has passed; in between, the cached dot value
        // and distance are returned.
        if (Time.time - _lastCalcClosetUserTime > _calcClosestDotValueInterval)
        {
            var curClosestDotValue = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayerForwardClosestDotValue(UserID, out closestDis);
            _lastPlayerForwardClosestDotValue = curClosestDotValue;
            _lastClosestDis = closestDis;

            closestValue = curClosestDotValue;
            _lastCalcClosetUserTime = Time.time;
        }

        return closestValue;
    }

    /// <summary>
    /// Zeroing the current speed makes the next spring step start from rest.
    /// </summary>
    public void StopMove()
    {
        _tankCurrentMoveSpeed = 0;
    }

    public void StopTurretRotate()
    {
        _tankCurrentTurretRotateSpeed = 0;
    }

    #endregion

    public bool IsLive
    {
        get { return LiveMode == LiveMode.Live; }
    }

    public bool IsCurrentPlayer
    {
        // Compares this UserID with the local player's UID.
        get { return UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID; }
    }

    public int MilitrayTemplateID { get; set; }
}
