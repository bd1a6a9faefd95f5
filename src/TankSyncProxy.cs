/*
 * Throttles the local tank's network sync messages and forwards its fire and hit events.
 * UpdateTankPosRotInfo sends position and rotation only when enough time has passed and the tank
 * has moved, the chassis has turned or the turret has swung far enough. It also sends when forced,
 * or after a longer heartbeat interval with no change. UpdateTankActionMode sends at once on a
 * mode change or a large change in speed magnitude, and otherwise rate-limits on Time.time. Both
 * methods compare against the last values they actually sent, kept in the _lastSync fields. During
 * the newbie guide, hits are simulated locally by guideUserHit, which changes dummy HP, advances
 * guide steps and reports the hit to the battle controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class TankSyncProxy
{
    /// <summary>
    /// World-space distance from the last sent position at or above which a position message goes
    /// out, once the minimum interval has passed.
    /// </summary>
    public const float TankSyncMinDis = 2.0f;
    /// <summary>
    /// Angle threshold in degrees, shared by the chassis-rotation check and the turret-direction
    /// check.
    /// </summary>
    public const float SyncPosEulerMinEuler = 20.0f;

    /// <summary>
    /// Position sync window: nothing is sent less than 2 seconds after the last send unless forced,
    /// and a send is forced once 5 seconds have passed, even with no change.
    /// </summary>
    private const float SyncPosEulerMinInterval = 2.0f;
    private const float SyncPosEulerMaxInterval = 5.0f;

    /// <summary>
    /// Action sync window in seconds, measured with Time.time; it applies only when neither the
    /// mode nor the speed magnitude has changed enough.
    /// </summary>
    private const float SyncActionMinInterval = 0.1f;
    private const float SyncActionMaxInterval = 1.0f;

    /// <summary>
    /// Compared with the difference of absolute move speeds and must be strictly exceeded. For
    /// example, going from 0.2 to -0.9 gives |0.2 - 0.9| = 0.7, so no trigger, and a reversal at
    /// the same magnitude never triggers here.
    /// </summary>
    private const float SyncActionMaxMoveSpeedLerp = 1.0f;

    //玩家坦克位置旋转
    private int hurt = 100;
    /// <summary>
    /// Set only when a position message is sent; it starts at 0, so calls with timeNow below 2
    /// return without sending.
    /// </summary>
    private float _lastSyncPosEulerTime;
    public float LastSyncPosEulerTime
    {
        get
        {
            return _lastSyncPosEulerTime;
        }

    }

    //玩家坦克行为
    private TankActionMode _lastSyncTankActionMode;
    public TankActionMode LastSyncTankActionMode
    {
        get
        {
            return _lastSyncTankActionMode;
        }
    }

    private TurretActionMode _lastSyncTurretActionMode;
    public TurretActionMode LastSyncTurretActionMode
    {
        get
        {
            return _lastSyncTurretActionMode;
        }
    }

    private float _lastSyncTankMoveSpeed;
    public float LastSyncTankMoveSpeed
    {
        get
        {
            return _lastSyncTankMoveSpeed;
        }
    }

    private float _lastSyncTurretRotateSpeed;
    public float LastSyncTurretRotateSpeed
    {
        get
        {
            return _lastSyncTurretRotateSpeed;
        }
    }

    private float _lastSyncTankRotateSpeed;
    public float LastSyncTankRotateSpeed
    {
        get
        {
            return _lastSyncTankRotateSpeed;
        }
    }

    /// <summary>
    /// Last sent position; until the first send it holds Vector3's default value.
    /// </summary>
    private Vector3 _lastSyncTankPos;
    public Vector3 LastSyncTankPos
    {
        get
        {
            return _lastSyncTankPos;
        }

    }

    private Quaternion _lastSyncTankRotation;
    public Quaternion LastSyncTankRotation
    {
        get
        {
            return _lastSyncTankRotation;
        }
    }

    /// <summary>
    /// Last turret point as sent, in the same scaled-by-1000 form that callers pass in.
    /// </summary>
    private Vector3 _lastSyncTankTurrentWorldForward;
    public Vector3 LastSyncTankTurrentWorldForward
    {
        get
        {
            return _lastSyncTankTurrentWorldForward;
        }
    }


    /// <summary>
    /// 更新坦克位置/旋转消息
    /// </summary>
    /// <param name="pos">当前坦克位置</param>
    /// <param name="transformTankBottom">当前坦克底盘的位置/旋转</param>
    /// <param name="turretWorldForward1000">炮台的近未来坐标(世界坐标)[位置乘以1000]</param>
    public void UpdateTankPosRotInfo(Vector3 pos, Transform transformTankBottom, Vector3 turretWorldForward1000, float timeNow, bool isImmediately)
    {


        bool isRiseTriggerSyncAction = false;

        // A forced call skips the time window and every change check, so it always sends.
        isRiseTriggerSyncAction = isImmediately;
        if (isRiseTriggerSyncAction == false)
        {
            //检查最小时间间隔
            if (timeNow - LastSyncPosEulerTime < SyncPosEulerMinInterval)
            {
                isRiseTriggerSyncAction = false;
                return;
            }
            else
            {
                // Between 2 and 5 seconds the change checks below decide; at 5 seconds or more the
                // message goes out as a heartbeat.
                if (timeNow - LastSyncPosEulerTime >= SyncPosEulerMaxInterval)
                {
                    isRiseTriggerSyncAction = true;
                }
            }
        }


        if (isRiseTriggerSyncAction == false)
        {
            float tankPositionDistance = Vector3.Distance(pos, _lastSyncTankPos);
            isRiseTriggerSyncAction = (tankPositionDistance >= TankSyncMinDis);
        }


        if (isRiseTriggerSyncAction == false)
        {
            float tankRepositionEulerAngle = Quaternion.Angle(transformTankBottom.rotation, _lastSyncTankRotation);
            isRiseTriggerSyncAction = (tankRepositionEulerAngle >= SyncPosEulerMinEuler);
        }

        if (isRiseTriggerSyncAction == false)
        {
            float turretRepositionEulerAngle = Vector3.Angle(turretWorldForward1000, _lastSyncTankTurrentWorldForward);

            isRiseTriggerSyncAction = (turretRepositionEulerAngle >= SyncPosEulerMinEuler);
        }


        if (isRiseTriggerSyncAction)
        {


            // The second argument is a point 1000 units ahead along the chassis's local z axis,
            // which gives the receiver the chassis facing in world space.
            GameSystem.Instance.NetworkProxy.SyncTankPosEuler(pos, transformTankBottom.TransformPoint(0, 0, 1000), turretWorldForward1000);

            // Saved only when a message goes out, so later distance and angle checks measure drift
            // from the last sent state, not from the previous frame.
            _lastSyncTankPos = pos;
            _lastSyncTankRotation = transformTankBottom.rotation;
            _lastSyncTankTurrentWorldForward = turretWorldForward1000;
            _lastSyncPosEulerTime = timeNow;
        }
    }



    /// <summary>
    /// 用户开火
    /// </summary>
    /// <param name="fireParamInfo">开火参数</param>
    public void Fire(FireParamInfo fireParamInfo)
    {
        // Fire events are forwarded on every call with no throttling.
        GameSystem.Instance.NetworkProxy.Fire(fireParamInfo);

    }




    /// <summary>
    /// Time.time of the last sent action message; set only after a successful send.
    /// </summary>
    private float _lastSyncActionTime;
    public float LastSyncActionTime
    {
        get
        {
            return _lastSyncActionTime;
        }
    }

    private float _lastSyncActionMoveSpeed;
    public float LastSyncActionMoveSpeed
    {
        get
        {
            return _lastSyncActionMoveSpeed;
        }
    }




    /// <summary>
    /// 更新坦克行为事件
    /// </summary>
    /// <param name="moveSpeed">如果是speedFactor相关的[-1,1],如果actualSpeed则为[-maxMove,MaxMove]</param>
    public void UpdateTankActionMode(TankActionMode tankActionMode, float moveSpeed, float rotateSpeed, Vector3 fromPos, Vector3 fromBottomForward1000, float turretRotateSpeed, Vector3 fromTurretForward1000)
    {
        bool isRiseTriggerSyncAction = false;


        if (isRiseTriggerSyncAction == false)
        {
            if (_lastSyncTankActionMode != tankActionMode)
            {
                isRiseTriggerSyncAction = true;
            }
        }

        if (isRiseTriggerSyncAction == false)
        {
            if (Mathf.Abs((Mathf.Abs(_lastSyncActionMoveSpeed) - Mathf.Abs(moveSpeed))) > SyncActionMaxMoveSpeedLerp)
            {
                isRiseTriggerSyncAction = true;
            }
        }


        //时间消息发送频率检测
        float timeNow = Time.time;
        if (isRiseTriggerSyncAction == false)
        {
            //检查最小时间间隔
            if (timeNow - LastSyncActionTime < SyncActionMinInterval)
            {
                isRiseTriggerSyncAction = false;
                return;
            }
            else
            {
                if (timeNow - LastSyncActionTime >= SyncActionMaxInterval)
                {
                    isRiseTriggerSyncAction = true;
                }
            }
        }


        //向后台发送消息
        if (isRiseTriggerSyncAction)
        {
            // Sends only during a running battle that has not ended. When skipped, the last-sent
            // fields stay unchanged, so the next call still sees the change and tries again.
            if (GameSystem.Instance.CurrentGameState == GameState.Battle && !GameSystem.Instance.CurGameLevelInfo.IsBattleEnd)
            {
                GameSystem.Instance.NetworkProxy.SyncTankAction(tankActionMode, moveSpeed, rotateSpeed, fromPos, fromBottomForward1000, turretRotateSpeed, fromTurretForward1000);
                // Rotation and turret speeds are sent but not recorded, so their changes never
                // trigger a send by themselves.
                _lastSyncActionTime = timeNow;
                _lastSyncTankActionMode = tankActionMode;
                _lastSyncActionMoveSpeed = moveSpeed;
            }
        }
    }


    /// <summary>
    /// 当前用户被击中
    /// </summary>
    public void CurrentUserHit(string shotID, int bulletIndex, Vector3 explotePos, List<PlayerAttackResultItemInfo> attackList)
    {

        // Outside the newbie guide and battle teaching, the hit goes to the server with the local
        // player's UID. Inside either one, it is simulated locally.
        if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            GameSystem.Instance.NetworkProxy.CurrentUserHit(shotID, bulletIndex, explotePos, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID, attackList);
        }
        else
        {
            guideUserHit(attackList);
        }


    }
    /// <summary>
    /// Reads only attackList[0] and branches on which guide dummy was hit. It builds one hit
    /// result, changes that dummy's HP on the client and, when HP reaches certain values, advances
    /// the current guide step. Finally it reports the result to the battle controller.
    /// </summary>
    private void guideUserHit(List<PlayerAttackResultItemInfo> attackList)
    {
        List<UserHitResultItemInfo> uh = new List<UserHitResultItemInfo>();
        UserHitResultItemInfo hit = new UserHitResultItemInfo();
        UserBattleBaseInfo tempUBBIOther;
        hit.UserID = attackList[0].ActorID;
        tempUBBIOther = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(attackList[0].ActorID);
        // First dummy. Trace: at 900 HP hurt becomes 300, leaving 600, and the current step ends.
        // At 600 HP hurt becomes 600, leaving 0, and UseSkillRecieve runs. If HP were 1000 with
        // hurt still 100, it would drop to 900 and forntalAttackAfter would run.
        if (attackList[0].ActorID == GameSystem.Instance.NewbieGuideManager.OneOtherID)
        {
            if (tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP == 900)
            {

                hurt = 300;
            }
            else if (tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP == 600)
            {
                hurt = 600;
            }
            tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP -= hurt;
            // Only the reported value is clamped at 0; CurrentHP itself may go below zero.
            int hp = (tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP <= 0 ? 0 : tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP);
            if (hp == 900)
            {
                (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as AttackGuide).forntalAttackAfter();
            }
            else if (hp == 600)
            {
                GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep.End();
            }
            hit.HP = hp;
            hit.Hurt = hurt;
            if (hp == 0)
            {
                (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as UseSkillGuide).UseSkillRecieve();
            }
        }
        else if (attackList[0].ActorID == GameSystem.Instance.NewbieGuideManager.ThreeOtherID)
        {
            // Third dummy: each hit removes 100 HP, but the reported HP is always 0 and the
            // reported hurt always 100, whatever HP remains.
            tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP -= 100;
            hit.HP = 0;
            hit.Hurt = 100;
            if (tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP <= 0)//伤血不为零时不管 为零时表示被击随后进入侧面教学的引导，侧面教学的引导是没有按钮的所以需要击晕假人掉血这个NPC
            {

                // Find returns null when no controller has that UserID; the death effect is then
                // skipped but the guide still moves on to the fourth dummy.
                OtherPlayerBattleController temp = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Find(p => p.UserID == GameSystem.Instance.NewbieGuideManager.ThreeOtherID);
                if (temp != null)
                {
                    temp.PlayDeadEffect();
                }
                (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as ModeOperationGuide).GuideAttackTank(Extensions.Translate("NewbieGuide_ModeOperation_AttackRightTank"), GameSystem.Instance.NewbieGuideManager.FourOtherID, "right");

            }
        }
        else if (attackList[0].ActorID == GameSystem.Instance.NewbieGuideManager.FourOtherID)
        {
            tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP -= 100;
            hit.HP = 0;
            hit.Hurt = 100;
            if (tempUBBIOther.FighterStatus.UserPropsInfo.CurrentHP <= 0)
            {
                // At zero HP the guide advances only if the current step is ModeOperationGuide;
                // otherwise HP drops and nothing else happens.
                if (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep is ModeOperationGuide)//如果到了射击军用吉普车的引导布什的下面，那么直接进入下一步
                {
                    OtherPlayerBattleController temp = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Find(p => p.UserID == GameSystem.Instance.NewbieGuideManager.FourOtherID);
                    if (temp != null)
                    {
                        temp.PlayDeadEffect();
                    }
                    (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as ModeOperationGuide).AttackRightTankOver();

                }
            }
        }
        // Every simulated hit uses HurtType 1. A hit on an actor not matched above keeps the
        // default HP and Hurt values and is still reported.
        hit.HurtType = 1;
        uh.Add(hit);
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserHit(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID, uh);
    }

}
