/*
 * Fires a beam that resolves its hit once, in Start, and then keeps the beam model aimed and
 * stretched every frame. Start aims at AimedUser, or at FireTargetPosition when there is none, and
 * raycasts 10 units past the target. The nearest collider that counts goes to onHit, which reports
 * an enemy hit, remembers the struck player and the hit point in that player's local space, and
 * places a pooled explosion. LateUpdate turns the beam toward that point as the tank moves and
 * stretches its z scale to match. OnUserDeath freezes the point when the struck player dies and
 * destroys the beam when the firer dies.
 */
using UnityEngine;
using Net.Model;
using System.Collections.Generic;
using System;

/// <summary>
/// 激光子弹
/// </summary>
public class LaserAttackBullet : BulletBase
{

    /// <summary>
    /// 激光发射点
    /// </summary>
    public Vector3 FirePosition
    {
        get
        {
            return _firePosition;
        }
        set
        {
            _firePosition = value;
        }
    }
    private Vector3 _firePosition;

    /// <summary>
    /// 目标方向
    /// </summary>
    public Vector3 FireTargetPosition
    {
        get
        {
            return _fireTargetPosition;
        }
        set
        {
            _fireTargetPosition = value;
        }
    }
    private Vector3 _fireTargetPosition;

    public UserBattleBaseInfo AimedUser
    {
        get
        {
            return _aimedUser;
        }
        set
        {
            _aimedUser = value;
        }
    }
    private UserBattleBaseInfo _aimedUser;

    public string ExploteEffectResID
    {
        get
        {
            return _exploteEffectResID;
        }
        set
        {
            _exploteEffectResID = value;
        }
    }
    private string _exploteEffectResID;

    public string ExploteOnTankEffectResID
    {
        get
        {
            return _exploteOnTankEffectResID;
        }
        set
        {
            _exploteOnTankEffectResID = value;
        }
    }
    private string _exploteOnTankEffectResID;

    /// <summary>
    /// The hit point is stored in the struck player's container space, so it follows the tank as
    /// the tank moves and turns.
    /// </summary>
    private UserBattleBaseInfo _hitedUser;
    private Vector3 _hitedUserTankLocalPos;
    /// <summary>
    /// Last world point the beam aimed at; once the struck player is dead it stays fixed.
    /// </summary>
    private Vector3 _lastUserTankPos;
    private bool _isHitedUserDead;
    //激光第一次打中玩家身体的距离
    private float _defaultHitedDis;
    //子弹模型的初始大小
    private Vector3 _defaltScale;

    void Start()
    {
        if (AimedUser != null)
        {
            FireTargetPosition = AimedUser.PlayerContainer.position;
            // Aims 2 units above the aimed player's container position rather than at its base.
            FireTargetPosition = new Vector3(FireTargetPosition.x, FireTargetPosition.y + 2f, FireTargetPosition.z);
        }

        Vector3 dir = FireTargetPosition - FirePosition;
        List<PlayerAttackResultItemInfo> attackResultItemList = new List<PlayerAttackResultItemInfo>();
        // The ray reaches 10 units past the target so a collider just behind the aim point is
        // still found: a target 40 units away gives a 50-unit ray.
        RaycastHit[] hits = Physics.RaycastAll(FirePosition, dir, Vector3.Distance(FireTargetPosition, FirePosition) + 10);

        hits = hits.SortByCustom(
                              (x, y) => x.distance.CompareTo(y.distance)
                          );
        // If no collider counts, the end effect goes to the target point.
        Vector3 hitPoint = FireTargetPosition;
        for (int i = 0; i < hits.Length; ++i)
        {
            RaycastHit hit = hits[i];
            if (IsSelfArmor(hit.collider))
            {
                continue;
            }

            int collLayer = hit.collider.gameObject.layer;
            if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(collLayer)
                || GameSystem.Instance.CommonService.IsAirWallLayer(collLayer)
                || hit.collider.isTrigger)
            {
                continue;
            }

            // There is no IgnoreItem check here; the first remaining collider is the only hit and
            // the rest are not scanned.
            onHit(hit);
            CheckHitSceneElement(hit);
            hitPoint = hit.point;
            break;
        }

        //在第一次射线检测结束时，同步结尾特效的目标位置
        EffectController tempViewEff = transform.GetComponent<EffectController>();
        tempViewEff.EffectTargetPos = hitPoint;
        tempViewEff.IsAutoDestroy = true;
        tempViewEff.Play();
    }

    void LateUpdate()
    {
        // _hitedUser is set only when onHit struck an attack part; otherwise the beam keeps
        // pointing at FireTargetPosition.
        if (_hitedUser)
        {
            if(!_isHitedUserDead){
                _lastUserTankPos = _hitedUser.PlayerContainer.TransformPoint(_hitedUserTankLocalPos);
                transform.rotation = Quaternion.LookRotation(_lastUserTankPos- transform.position);
                //计算激光打中玩家身体的位置和起点位置，算出距离
                float dis = Vector3.Distance(_lastUserTankPos, transform.position);
                //根据距离，改变激光的模型z轴大小
                float f = dis / _defaultHitedDis;
                // A first hit 20 units away with a default z scale of 1 gives a z scale of 1.5
                // once the point is 30 units away.
                Vector3 s = _defaltScale;
                s.z = s.z * f;
                transform.localScale = s;
            }
            else
            {
                // After death the beam only turns toward the frozen point and keeps its last
                // length.
                transform.rotation = Quaternion.LookRotation(_lastUserTankPos - transform.position);
            }
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(FireTargetPosition - transform.position);
        }
    }

    public override void OnUserDeath(long userID)
    {
        // The struck player's death freezes the point at that player's container position with its
        // height set to 0 and re-aims at once. The firer's death destroys the beam, and one ID can
        // trigger both.
        if (_hitedUser && _hitedUser.UserID == userID)
        {
            _isHitedUserDead = true;
            _lastUserTankPos = _hitedUser.PlayerContainer.position;
            _lastUserTankPos.y = 0f;
            LateUpdate();
        }

        if (FireUserID == userID)
        {
            DestroySelf();
        }

        base.OnUserDeath(userID);
    }

    /// <summary>
    /// Destroys the whole beam object instead of handing it to the pool as the base class does.
    /// </summary>
    public override void DestroySelf()
    {
        Destroy(gameObject);
    }

    private void onHit(RaycastHit hit)
    {
        List<PlayerAttackResultItemInfo> attackResultItemList = new List<PlayerAttackResultItemInfo>();
        AttackPartInfo attackPartInfo = null;
        Vector3 hitPostion = hit.point;

        // The first hit distance and the current scale become the baseline for LateUpdate's
        // stretch ratio; they are recorded for every hit, tank or not.
        _defaultHitedDis = Vector3.Distance(hitPostion, FirePosition);
        _defaltScale = transform.localScale; 
        attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
        if (attackPartInfo != null)
        {
            if ((attackPartInfo.UserBattleBaseInfo as OtherPlayerBattleController) != null)
            {
                OtherPlayerBattleController player = attackPartInfo.UserBattleBaseInfo as OtherPlayerBattleController;
                if (!player.FighterStatus.IsSameTeam())
                {
                    PlayerAttackResultItemInfo attack = new PlayerAttackResultItemInfo();
                    attack.ActorID = player.UserID;
                    attack.AttackPartMode = attackPartInfo.AttackPartMode;
                    attack.AttackDistance = 0f;
                    attackResultItemList.Add(attack);

                }
            }
            // Any attack part sets _hitedUser, a teammate's included, so the beam follows
            // teammates too, while only enemies get an attack entry.
            _hitedUser = attackPartInfo.UserBattleBaseInfo;
            _hitedUserTankLocalPos = _hitedUser.PlayerContainer.InverseTransformPoint(hitPostion);

            if (attackResultItemList.Count > 0)
            {
                if (IsCurrentUserFire && IsAttackValid)
                {
                    GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.CurrentUserHit(ShotID, 1, hitPostion, attackResultItemList);
                }
                CheckTechFire(attackResultItemList);
            }
        }

        Quaternion explosionRation = Quaternion.identity;
        string effectResID = string.Empty;
        if (attackPartInfo != null)
        {
            effectResID = ExploteOnTankEffectResID;
        }
        else
        {
            effectResID = ExploteEffectResID;
        }

        GameSystem.Instance.ObjectPoolManager.BorrowObj(effectResID,
                delegate(GameObject exploteEffect)
                {
                    if (exploteEffect)
                    {
                        // With a struck player the effect goes under that player's BulletContainer
                        // so it moves with the tank; otherwise it goes under the battle's
                        // container. Unlike CommonAttackBullet, the callback does not release the
                        // beam.
                        if (_hitedUser)
                        {
                            exploteEffect.transform.parent = _hitedUser.BulletContainer;
                        }
                        else
                        {
                            exploteEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                        }
                        exploteEffect.transform.position = hitPostion;
                        exploteEffect.transform.rotation = explosionRation;
                        exploteEffect.transform.localScale = Vector3.one;
                        exploteEffect.gameObject.SetActive(true);

                        EffectController eff = exploteEffect.GetComponent<EffectController>();
                        if (eff)
                        {
                            eff.IsAutoDestroy = false;
                            eff.AutoGiveBackPool();
                            eff.Play();
                        }
                    }

                    PlayFireSound(SoundManager.SoundMode.Explosion2, hitPostion);
                }
            );
    }
}
