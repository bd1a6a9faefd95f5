/*
 * Flies a missile in fixed steps on a curved path to a point or to a tracked user. getNextPos
 * moves a hidden point along the straight line to the target, offsets it by two AnimationCurves
 * sampled at flight progress, and returns one fixed-length step toward that point. updateBullet
 * raycasts along the step and calls onHit at the nearest valid collider; onHit reports enemy hits,
 * borrows an explosion and destroys the missile. FixedUpdate also destroys it after 10 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Model;

public class MissileAttackBullet : BulletBase
{
    /// <summary>
    /// When true, every step re-reads the target from AimedUser, which must then be set.
    /// </summary>
    private bool _isAimedUser;
    public bool IsAimedUser
    {
        get { return _isAimedUser; }
        set { _isAimedUser = value; }
    }

    private Vector3 _aimedPos;
    public Vector3 AimedPos
    {
        get { return _aimedPos; }
        set { _aimedPos = value; }
    }

    private UserBattleBaseInfo _aimedUser;
    public UserBattleBaseInfo AimedUser
    {
        get { return _aimedUser; }
        set { _aimedUser = value; }
    }

    /// <summary>
    /// Sampled with progress from 0 to 1 and scaled by at most 30 units up and 10 units sideways; a
    /// null curve adds nothing.
    /// </summary>
    private AnimationCurve _missileVTrail;
    public AnimationCurve MissileVTrail
    {
        get { return _missileVTrail; }
        set { _missileVTrail = value; }
    }

    private AnimationCurve _missileHTrail;
    public AnimationCurve MissileHTrail
    {
        get { return _missileHTrail; }
        set { _missileHTrail = value; }
    }

    private Vector3 _firePosition;
    public Vector3 FirePosition
    {
        get { return _firePosition; }
        // Also restarts the straight-line tracker at the launch point.
        set { _firePosition = value; _curMovedLinePos = value; }
    }
    
    private string _exploteEffectResID;
    public string ExploteEffectResID
    {
        get { return _exploteEffectResID; }
        set { _exploteEffectResID = value; }
    }

    private string _exploteOnTankEffectResID;
    public string ExploteOnTankEffectResID
    {
        get { return _exploteOnTankEffectResID; }
        set { _exploteOnTankEffectResID = value; }
    }

    private float _fireSpeed;
    public float FireSpeed
    {
        get { return _fireSpeed; }
        set { _fireSpeed = value; }
    }

    /// <summary>
    /// Set once the explosion is borrowed; it stops movement and any further onHit work.
    /// </summary>
    private bool isHit;

    private float _destroyMaxTime = 10f;
    private float _currentExistTime = 0f;

    private float _totalDis;


    void Start() 
    {
        // Fixed at the launch distance; later it only caps the curve offsets.
        _totalDis = Vector3.Distance(FirePosition, getTargetPos());
    }

    void FixedUpdate() 
    {
        if (!isHit)
        {
            updateBullet();
        }

        // Counts up whether or not the missile has hit, so a miss ends after _destroyMaxTime
        // seconds.
        _currentExistTime += UnityEngine.Time.fixedDeltaTime;
        if (_currentExistTime >= _destroyMaxTime)
        {
            DestroySelf();
        }
    }

    private void updateBullet()
    {
        getNextPos((nextPos, isArrive) =>
        {
            transform.LookAt(nextPos);
            //做碰撞盒子检测
            RaycastHit[] hitList = Physics.RaycastAll(transform.position, nextPos - transform.position, Vector3.Distance(transform.position, nextPos));
            foreach (RaycastHit rData in hitList.SortByCustom((x, y) => x.distance.CompareTo(y.distance)))
            {
                if (IsSelfArmor(rData.collider))
                {
                    continue;
                }

                int layer = rData.collider.gameObject.layer;
                if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(layer) || GameSystem.Instance.CommonService.IsAirWallLayer(layer) || rData.collider.isTrigger)
                {
                    continue;
                }

                // The missile stops at the impact point, and the return skips the normal move.
                transform.position = rData.point;
                onHit(rData);
                CheckHitSceneElement(rData);
                return;
            }

            transform.position = nextPos;
        });
    }

    Vector3 getTargetPos()
    {
        if (IsAimedUser)
        {
            Vector3 tmppos = AimedUser.PlayerContainer.position;
            AimedPos = tmppos;
        }
        return AimedPos;
    }

    public override void OnUserDeath(long userID)
    {
        // AimedUser is read before tracking stops. From then on getTargetPos returns this fixed
        // point, with y set to -1.
        if (IsAimedUser && AimedUser.UserID == userID)
        {
            IsAimedUser = false;
            //坦克死了 导弹变为命中指定地点
            Vector3 tmppos = AimedUser.PlayerContainer.position;
            tmppos.y = -1f;
            AimedPos = tmppos;
        }
        base.OnUserDeath(userID);
    }

    /// <summary>
    /// _curMovedLinePos is the point on the straight fire-to-target line, without offsets. percent
    /// is progress along that line and is kept between calls.
    /// </summary>
    private Vector3 _curMovedLinePos;
    float percent;
    void getNextPos(Action<Vector3, bool> onComplate)
    {
        Vector3 v_currentPos = transform.position;
        bool isArrive = false;
        Vector3 targetPos = getTargetPos();

        Vector3 movedLinePos = (targetPos - _curMovedLinePos).normalized * FireSpeed * UnityEngine.Time.fixedDeltaTime;
        Vector3 mlpos = _curMovedLinePos + movedLinePos;
        float currentDis = Vector3.Distance(v_currentPos, targetPos);

        // Arrival is tested from the real position, not the tracker. Once within one step, the
        // tracker snaps onto the target.
        if (currentDis <= movedLinePos.magnitude)
        {
            _curMovedLinePos = targetPos;
            isArrive = true;
        }
        else
        {
            _curMovedLinePos = mlpos;
        }

        float totalDis = Vector3.Distance(targetPos, FirePosition);
        Vector3 clampVector = _curMovedLinePos - targetPos;
        Vector3 FireForward = FirePosition - targetPos;
        float realAngle = Vector3.Angle(clampVector, FireForward);
        // clampDis is the tracker's offset from the target, projected on the target-to-launch
        // line. With totalDis 100 and clampDis 25, linePercent is 0.75.
        float clampDis = Mathf.Cos(realAngle / 180 * UnityEngine.Mathf.PI) * Vector3.Distance(_curMovedLinePos, targetPos);
        float linePercent = 1 - (clampDis / totalDis);
        // Using the old percent as the minimum stops progress from going backwards when the target
        // moves away, and the clamp caps it at 1.
        percent = Mathf.Clamp(linePercent, percent, 1);

        float v_trail = 0f;
        float h_trail = 0f;

        // At progress 1 both offsets are zero, so the last approach is straight.
        if (percent != 1f)
        {
            if (MissileVTrail != null)
                v_trail = MissileVTrail.Evaluate(percent);
            if (MissileHTrail != null)
                h_trail = MissileHTrail.Evaluate(percent);
        }

        float v_maxDis = 30f;
        float h_maxDis = 10f;
        // Each cap is at most a quarter of the launch distance. At 40 units both become 10; at 200
        // units they stay 30 and 10.
        v_maxDis = UnityEngine.Mathf.Clamp(v_maxDis, 0, _totalDis / 4f);
        h_maxDis = UnityEngine.Mathf.Clamp(h_maxDis, 0, _totalDis / 4f);

        Vector3 nextPos = _curMovedLinePos;
        nextPos += new Vector3(0, v_trail, 0) * v_maxDis;
        Vector3 dir0 = targetPos - _curMovedLinePos;
        // LookRotation needs a nonzero direction, so the sideways offset is skipped when the
        // tracker sits on the target.
        if (dir0 != Vector3.zero)
        {
            nextPos += Quaternion.LookRotation(dir0) * new Vector3(h_trail, 0, 0) * h_maxDis;
        }
        // Only the direction to the offset point is kept, so each move is FireSpeed *
        // fixedDeltaTime long, for example 40 * 0.02 = 0.8 units.
        nextPos = (nextPos - transform.position).normalized * FireSpeed * UnityEngine.Time.fixedDeltaTime + transform.position;
        onComplate(nextPos, isArrive);
    }

    private void onHit(RaycastHit hit)
    {
        if (!isHit)
        {
            List<PlayerAttackResultItemInfo> playerAttackResultItemInfoList = new List<PlayerAttackResultItemInfo>();
            AttackPartInfo attackPartInfo = null;
            Vector3 hitPostion = hit.point;
            attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
            // Only enemy OtherPlayerBattleController owners give a result entry, but any
            // AttackPartInfo selects the on-tank effect.
            if (attackPartInfo != null)
            {
                if (attackPartInfo.UserBattleBaseInfo is OtherPlayerBattleController)
                {
                    var opbc = attackPartInfo.UserBattleBaseInfo as OtherPlayerBattleController;
                    if (!opbc.FighterStatus.IsSameTeam())
                    {
                        PlayerAttackResultItemInfo playerAttackResultItemInfo = new PlayerAttackResultItemInfo();
                        playerAttackResultItemInfo.ActorID = opbc.UserID;
                        playerAttackResultItemInfo.AttackPartMode = attackPartInfo.AttackPartMode;
                        playerAttackResultItemInfo.AttackDistance = 0;
                        playerAttackResultItemInfoList.Add(playerAttackResultItemInfo);
                    }
                }

                if (playerAttackResultItemInfoList.Count > 0)
                {
                    // Sent to the sync proxy only for the local player's valid shots;
                    // CheckTechFire runs for any enemy hit.
                    if (this.IsCurrentUserFire && this.IsAttackValid)
                    {
                        GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.CurrentUserHit(this.ShotID, 1, hitPostion, playerAttackResultItemInfoList);
                    }
                    CheckTechFire(playerAttackResultItemInfoList);
                }
            }

            Quaternion explosionRation = Quaternion.identity;
            string explodeResID = string.Empty;

            if (attackPartInfo != null)
            {
                explodeResID = ExploteOnTankEffectResID;
            }
            else
            {
                explodeResID = ExploteEffectResID;
            }

            GameSystem.Instance.ObjectPoolManager.BorrowObj(explodeResID, (exploteEffect) =>
            {
                if (exploteEffect)
                {
                    //拿到爆炸特效预设
                    exploteEffect.transform.parent = this.transform.parent;
                    exploteEffect.transform.position = hitPostion;
                    exploteEffect.transform.rotation = explosionRation;
                    exploteEffect.transform.localScale = Vector3.one;
                    exploteEffect.gameObject.SetActive(true);
                    isHit = true;

                    EffectController ec = exploteEffect.GetComponent<EffectController>();
                    if (ec)
                    {
                        ec.IsAutoDestroy = false;
                        ec.AutoGiveBackPool();
                        ec.Play();
                    }
                }

                // The sound and DestroySelf run even when no effect comes back, though isHit then
                // stays false.
                PlayFireSound(SoundManager.SoundMode.Explosion4, hitPostion);

                DestroySelf();
            });
        }
    }
}
