/*
 * Drives an AI-controlled tank through RobotAIManager. This class forwards Update, FixedUpdate,
 * death, fire and speed queries to the manager and supplies the geometry helpers the AI steers
 * with. Turret, hull and position are written directly on transforms rather than moved by physics;
 * the rigidbody is made kinematic and frozen once base data is built. Step sizes are
 * TurretRotateSpeed, or MoveSpeedTo divided by 100, times Time.fixedDeltaTime. The aim checks use
 * one unscaled turret step as their tolerance, while CheckIsMovedTo and the stepping methods
 * multiply their step by 10 while IsDraging is set.
 */
using UnityEngine;

/// <summary>
/// 机器人角色
/// </summary>
public class RobotPlayerBattleController : OtherPlayerBattleController
{
    /// <summary>
    /// Backing field for IsDraging, whose setter also switches kinematic physics.
    /// </summary>
    private bool _isDraging;

    public enum RobotAction
    {
        None,
        Aim, // 瞄准中
        Move // 移动中
    }

    public RobotAIManager RobotAIManager = new RobotAIManager();


    public override void OnPlayerBuildBaseDataComplate()
    {
        base.OnPlayerBuildBaseDataComplate();
        // 关闭机器人角色因为与其他物理（比如怪物）互动的物理行为，将机器人加入冻结坦克对象，以控制啥时候开启、关闭物理行为
        RobotAIManager.RobotPlayerBattleController.UserRigidbody.isKinematic = true; // 让坦克对象变为脚本控制动画生效
        RobotAIManager.RobotPlayerBattleController.UserRigidbody.constraints = RigidbodyConstraints.FreezeAll; // 冻结
        RobotAIManager.RobotPlayerBattleController.FreezeTankRigidbodyController.SetMoveState(false); // 让机器人坦克对象移动失效，不然在update中会根据摇杆参数强制把机器人移动
    }

    #region  Protocal Event
    /// <summary>
    /// The AI step runs before the base fixed update on every physics step.
    /// </summary>
    public override void FixedUpdate()
    {
        RobotAIManager.FixedUpdate();
        base.FixedUpdate();
    }

    /// <summary>
    /// Move and turret speeds come from the AI manager instead of the base calculation.
    /// </summary>
    public override float GetTankCurrentMoveSpeed()
    {
        return RobotAIManager.GetTankCurrentMoveSpeed();
    }

    public override float GetTankCurrentTurretRotateSpeed()
    {
        return RobotAIManager.GetTankCurrentTurretRotateSpeed();
    }
    /// <summary>
    /// 炮塔是否瞄准 当前角度对决，决定最小角度
    /// </summary>
    /// <param name="remainAngle"></param>
    /// <returns></returns>
    public bool IsTurretAimedTo(float remainAngle)
    {
        bool isAimedTo = false;

        // For example, TurretRotateSpeed 90 with a 0.02 s fixed step gives 1.8 degrees, so 1.5
        // degrees remaining counts as aimed. IsDraging does not widen this tolerance.
        float rotateDis = TankMoveController.TurretRotateSpeed * Time.fixedDeltaTime;     // 最小角度为当前转动一帧时间旋转角度

        if (remainAngle < rotateDis) // 如果相距角度比较小，说明满足最小转动角度
        {
            isAimedTo = true;
        }

        return isAimedTo;
    }

    /// <summary>
    /// 获得上部分瞄准剩余角度
    /// </summary>
    /// <param name="aimedPos">瞄准目标位置</param>
    /// <returns></returns>
    public float GetTurretAimRemainAngle(Vector3 aimedPos)
    {
        // 如果目标位置和自己位置为相等，返回0
        if (aimedPos == this.PlayerContainer.position)
        {
            return 0;
        }

        // The direction is flattened by zeroing Y. The result is the 0 to 180 degree angle between
        // turret forward and that direction.
        Vector3 meToTarget = (aimedPos - PlayerContainer.position).normalized;
        meToTarget.y = 0;

        float remainAngle = Vector3.Angle(TankTurretContainer.forward.normalized, meToTarget);
        return remainAngle;
    }

    /// <summary>
    /// 底盘瞄准是否瞄准 当前角度对决，决定最小角度
    /// </summary>
    /// <param name="remainAngle"></param>
    /// <returns></returns>
    public bool IsTankBottomAimedTo(float remainAngle)
    {
        bool isAimedTo = false;

        float rotateDis = TankMoveController.TurretRotateSpeed * Time.fixedDeltaTime;
        // The hull counts as aimed when it is within one step of either facing. With a 1.8 degree
        // step, both 1 and 179 degrees pass.
        if (remainAngle < rotateDis || (180 - remainAngle) < rotateDis) // 底盘由于特效可以后退转动，最好搞的是机器人前进搞到炮口一样
        {
            isAimedTo = true;
        }

        return isAimedTo;
    }

    /// <summary>
    /// 获得底盘剩余角度
    /// </summary>
    /// <param name="aimedPos"></param>
    public float GetBottomAimRemainAngle(Vector3 aimedPos)
    {
        // Angle between hull and turret, folded into 0 to 90. For example, 150 degrees becomes 30,
        // so a hull facing opposite the turret counts as nearly aligned.
        float remainAngle = Quaternion.Angle(PlayerContainer.rotation, TankTurretContainer.rotation);
        if (remainAngle > 90) remainAngle = 180 - remainAngle; // 由于底盘行驶有特效，当当前朝向与目标体标朝向更接近 底盘的反面时，底盘可以后退体现特殊性

        return remainAngle;
    }

    /// <summary>
    /// 机器人坦克移动是否已经移动到
    /// </summary>
    /// <param name="moveTargetPos"></param>
    /// <returns></returns>
    public bool CheckIsMovedTo(Vector3 moveTargetPos)
    {
        bool isMoved = false;
        // For example, MoveSpeedTo 500 gives 5 units per second, which is 0.1 per 0.02 s step, or
        // 1.0 while dragging. Within that distance the rigidbody is snapped onto the target and
        // true is returned.
        float tankAccessSpeed = FighterStatus.CurrentTankStatusInfo.MoveSpeedTo / 100f;

        float tankMoveDis = tankAccessSpeed * Time.fixedDeltaTime;

        if (IsDraging) tankMoveDis *= 10; // 如果坦克按下，则位移参数扩大10倍, 以保持一定的连贯性

        var remainDis = Vector3.Distance(PlayerContainer.position, moveTargetPos);

        if (remainDis < tankMoveDis)
        {
            isMoved = true;
            if (isMoved)
            {
                UserRigidbody.position = moveTargetPos; // 这里设置为目标坐标，不然有位移误差
            }
        }

        return isMoved;
    }

    /// <summary>
    /// 更新机器人体瞄准
    /// </summary>
    public void FixedUpdateUserTurretAim(Vector3 aimTarget)
    {
        // Within one step the turret snaps to the target's yaw with pitch and roll zeroed.
        // Otherwise it turns at most angleDis toward the flattened direction.
        float angleDis = TankMoveController.TurretRotateSpeed * Time.fixedDeltaTime; // 帧间转动的角度
        if (IsDraging) angleDis *= 10; // 如果机器人坦克按下，则希望机器人更快的转动到瞄准角度

        Vector3 meToTarget = (aimTarget - PlayerContainer.position).normalized;
        meToTarget.y = 0;

        var remainAngle = Vector3.Angle(TankTurretContainer.forward, meToTarget);

        if (remainAngle < angleDis) // 剩余角度少于 帧间目标转动创建时，直接视为重合瞄准目标
        {
            Vector3 turretForword = Quaternion.LookRotation(meToTarget).eulerAngles;
            turretForword.x = 0;
            turretForword.z = 0;
            TankTurretContainer.eulerAngles = turretForword;
        }
        else
        {
            var turretForword = Quaternion.RotateTowards(TankTurretContainer.rotation, Quaternion.LookRotation(meToTarget), angleDis); // 线性转动

            TankTurretContainer.Rotate(0.0f, angleDis, 0.0f);
            TankTurretContainer.rotation = turretForword;
        }
    }


    /// <summary>
    /// 与当前玩家更新坦克身体和炮塔一样的方向，一般用于坦克复活和其他角色显示坦克
    /// </summary>
    public override bool SyncTankBottomEulerToTurret()
    {
        // If the turret points more than 90 degrees away from the hull, the target is flipped 180
        // degrees so the hull can line up with either end.
        var isComplate = false;
        var turretNomalizeForword = TankTurretContainer.forward.normalized;
        var bodyNomalizeForword = PlayerContainer.forward.normalized;
        var dot = Vector3.Dot(bodyNomalizeForword, turretNomalizeForword);

        Quaternion turretRotate = TankTurretContainer.rotation;
        // 如果反向还是向后转动，如果向前一样直接转动
        if (dot < 0)
        {
            turretRotate *= Quaternion.Euler(0, 180, 0);
        }

        Quaternion curTnakBottomRotate = PlayerContainer.rotation;

        var remainAngle = Quaternion.Angle(curTnakBottomRotate, turretRotate);

        float angleDis = TankMoveController.TurretRotateSpeed * Time.fixedDeltaTime; // 帧间转动的角度
        if (IsDraging) angleDis *= 10; // 如果机器人坦克按下，则希望机器人更快的转动到瞄准角度

        if (remainAngle > angleDis)
        {
            turretRotate = Quaternion.RotateTowards(curTnakBottomRotate, turretRotate, angleDis);
        }
        // For example, with a 1.8 degree step, 10 degrees remaining turns the hull 1.8 degrees and
        // returns false, while 1 degree remaining sets it directly and returns true.
        isComplate = remainAngle <= angleDis;

        // The turret is a child of the hull, so its world rotation is saved and put back after the
        // hull turns. This method returns true once the hull is aligned.
        var tempForword = TankTurretContainer.rotation;
        PlayerContainer.rotation = turretRotate;
        TankTurretContainer.rotation = tempForword;

        return isComplate;
    }

    /// <summary>
    /// 机器人炮台立刻朝向小目标
    /// </summary>
    /// <param name="aimTarget"></param>
    public void TurretAimPosImmediat(Vector3 aimTarget)
    {
        // Sets the turret's yaw straight to the target, ignoring turn speed, with pitch and roll
        // zeroed.
        Vector3 meToTarget = (aimTarget - PlayerContainer.position).normalized;
        Vector3 turretForword = Quaternion.LookRotation(meToTarget).eulerAngles;
        turretForword.x = 0;
        turretForword.z = 0;
        TankTurretContainer.eulerAngles = turretForword;
    }

    /// <summary>
    ///  机器人坦克底部立刻朝向小位置
    /// </summary>
    /// <param name="aimTarget"></param>
    public void BottomAimPosImmediat(Vector3 aimTarget)
    {
        // Same as TurretAimPosImmediat, but turns the hull container instead.
        Vector3 meToTarget = (aimTarget - PlayerContainer.position).normalized;
        Vector3 bottomForword = Quaternion.LookRotation(meToTarget).eulerAngles;
        bottomForword.x = 0;
        bottomForword.z = 0;
        PlayerContainer.eulerAngles = bottomForword;
    }

    public bool IsDraging
    {
        get
        {
            return _isDraging;
        }
        set
        {
            // The rigidbody's isKinematic follows the flag, so clearing IsDraging makes it
            // non-kinematic; the constraints set at build time stay in place.
            _isDraging = value;
            UserRigidbody.isKinematic = value; // 上来以后将显示坦克冻结，然后根据情况逐渐放开
        }
    }



    /// <summary>
    /// 更新机器人移动(必须用于瞄准结束后，不然会引起碰撞体的碰撞事件矛盾)
    /// </summary>
    /// <param name="moveTarget"></param>
    public void FixedUpdateUserMoving(Vector3 moveTarget)
    {
        //更新当前玩家位置,取出操作对象，进行时间差计算
        float tankAccessSpeed = FighterStatus.CurrentTankStatusInfo.MoveSpeedTo / (float)100;

        // Moves the transform toward moveTarget by at most one step without overshooting, because
        // MoveTowards clamps at the target. Physics is bypassed.
        float tankMoveDis = tankAccessSpeed * Time.fixedDeltaTime;

        if (IsDraging) tankMoveDis *= 10; // 如果坦克按下，则位移参数扩大10倍, 以保持一定的连贯性

        Vector3 temp = Vector3.MoveTowards(UserRigidbody.transform.position, moveTarget, tankMoveDis);
        UserRigidbody.transform.position = temp;
    }

    /// <summary>
    /// 强行控制机器人坦克朝向小位移，忽略所有可能碰撞生硬
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="moveStepDis"></param>
    /// <returns></returns>
    public override bool MovePostion(Vector3 pos, Vector3 moveStepDis)
    {
        // Jumps straight to pos and returns true if pos is at most 0.2 above the current position;
        // any drop is allowed. A target 0.3 higher is refused and returns false.
        bool isTargetMoved = false;
        // 目标点比当前位置高出不超过0.2时才移动
        if (pos.y - PlayerContainer.position.y <= 0.2f)
        {
            isTargetMoved = true;
            UserRigidbody.transform.position = pos;
        }

        return isTargetMoved;
    }

    /// <summary>
    /// 众多移动方式的其中一种
    /// </summary>
    public override void FixedUpdateUserMoving()
    {
    }

    protected override void Update()
    {
        // The AI update runs before the base update.
        RobotAIManager.Update();
        base.Update();


    }

    public override void OnDead()
    {
        // The AI is notified first. The inherited death handling then hides the blood bar and the
        // tank.
        RobotAIManager.OnDead();
        base.OnDead();
    }

    public override void OnUserFire(FireParamInfo fireParamInfo, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
        RobotAIManager.StopAimUser();  // 当机器人开火后，停止本次瞄准
        base.OnUserFire(fireParamInfo, _remainSkillFreeNum, _remainSkillPayNum);
    }
    #endregion
}
