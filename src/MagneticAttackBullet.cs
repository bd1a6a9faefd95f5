/*
 * Fires an instant beam. Start casts one ray from FirePosition toward the target, handles the
 * nearest valid hit and plays this object's EffectController toward the impact point. If that hit
 * lands on a user's collider, onHit stores the point in that user's local space, and Update keeps
 * the beam aimed at it and stretched to it every frame. OnUserDeath freezes the end point when the
 * struck user dies, and removes the bullet when its firer dies.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

public class MagneticAttackBullet : BulletBase
{
    private Vector3 _firePosition;
    public Vector3 FirePosition
    {
        get { return _firePosition; }
        set { _firePosition = value; }
    }
    private Vector3 _fireTargetPosition;
    public Vector3 FireTargetPosition
    {
        get { return _fireTargetPosition; }
        set { _fireTargetPosition = value; }
    }

    private UserBattleBaseInfo _aimedUser;
    public UserBattleBaseInfo AimedUser
    {
        get { return _aimedUser; }
        set { _aimedUser = value; }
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

    void Start()
    {
        // 设置目标位置
        if (AimedUser != null)
        {
            // Only the aimed user's horizontal position is followed; the aim height is forced to
            // 1.
            Vector3 tmpPos = AimedUser.PlayerContainer.position;
            tmpPos.y = 1f;
            FireTargetPosition = tmpPos;
        }
        Vector3 dirNormal = FireTargetPosition - FirePosition;

        //子弹射线
        List<PlayerAttackResultItemInfo> playerAttackResultItemInfoList = new List<PlayerAttackResultItemInfo>();
        // The ray reaches 5 units past FireDistance. RaycastAll does not order its hits, so they
        // are sorted nearest first.
        RaycastHit[] hitList = Physics.RaycastAll(FirePosition, dirNormal, FireDistance + 5f);
        hitList = hitList.SortByCustom((x, y) => x.distance.CompareTo(y.distance));

        // If nothing valid is hit, the effect still ends at FireTargetPosition.
        Vector3 resetTargetPos = FireTargetPosition;
        for (int i = 0; i < hitList.Length; i++)
        {
            RaycastHit rData = hitList[i];

            // Own armor, tank-movement layers, air walls and triggers are passed over. The first
            // other collider stops the beam, and any farther hits are ignored.
            if (IsSelfArmor(rData.collider))
            {
                continue;
            }

            int layer = rData.collider.gameObject.layer;
            if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(layer) || GameSystem.Instance.CommonService.IsAirWallLayer(layer) || rData.collider.isTrigger)
            {
                continue;
            }

            onHit(rData);
            CheckHitSceneElement(rData);

            resetTargetPos = rData.point;

            break;
        }

        // Needs an EffectController on this GameObject; it is told to destroy itself when done.
        EffectController ec = transform.GetComponent<EffectController>();
        ec.EffectTargetPos = resetTargetPos;
        ec.IsAutoDestroy = true;
        ec.Play();
    }

    /// <summary>
    /// Tracking state written by onHit and OnUserDeath and read by Update: the struck user, the
    /// impact point in that user's PlayerContainer space, the frozen end point, the death flag, and
    /// the length and scale at impact.
    /// </summary>
    private UserBattleBaseInfo _hitedUser;
    private Vector3 _hitedUserTankLocalPos;
    private Vector3 _lastUserTankPos;
    private bool _isHitedUserDead;
    private float _defaultHitedDis;
    private Vector3 _defaltScale;
    void Update() 
    {
        if (_hitedUser)
        {
            if (!_isHitedUserDead)
            {
                // Converting the stored local point back to world space each frame makes the beam
                // follow the tank as it moves and turns.
                _lastUserTankPos = _hitedUser.PlayerContainer.TransformPoint(_hitedUserTankLocalPos);
                transform.rotation = Quaternion.LookRotation(_lastUserTankPos - transform.position);
                float curr = Vector3.Distance(_lastUserTankPos, this.transform.position);
                // Only z scales, by current length over impact length. A hit at 20 units on a tank
                // now 30 units away gives 1.5 times the impact-time z scale.
                float percent = curr / _defaultHitedDis;
                Vector3 localScale = _defaltScale;
                localScale.z *= percent;
                this.transform.localScale = localScale;
            }
            else
            {
                // After death only the rotation changes; the scale keeps its last value.
                transform.rotation = Quaternion.LookRotation(_lastUserTankPos - transform.position);
            }
        }
        else
        {
            transform.rotation = Quaternion.LookRotation(FireTargetPosition - transform.position);
        }
    }

    public override void DestroySelf()
    {
        Destroy(this.gameObject);
    }

    public override void OnUserDeath(long userID)
    {
        // The end point freezes at the dead tank's position at height 0. Update runs at once so
        // the beam turns to it this frame.
        if (_hitedUser && _hitedUser.UserID == userID)
        {
            _isHitedUserDead = true;
            //坦克死了 磁暴变成空地位置
            _lastUserTankPos = _hitedUser.PlayerContainer.position;
            _lastUserTankPos.y = 0f;
            Update();
        }

        // Unity defers Destroy to the end of the frame, so base.OnUserDeath below still runs.
        if (this.FireUserID == userID)//发射者死亡 子弹消失
        {
            DestroySelf();
        }
        base.OnUserDeath(userID);
    }

    private void onHit(RaycastHit hit)
    {
        List<PlayerAttackResultItemInfo> playerAttackResultItemInfoList = new List<PlayerAttackResultItemInfo>();
        AttackPartInfo attackPartInfo = null;
        Vector3 hitPostion = hit.point;

        //距离相关
        _defaultHitedDis = Vector3.Distance(hitPostion, FirePosition);
        _defaltScale = transform.localScale;
        attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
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

            // The beam attaches to any AttackPartInfo owner, teammates included, while only
            // enemies produce a result entry.
            _hitedUser = attackPartInfo.UserBattleBaseInfo;
            _hitedUserTankLocalPos = _hitedUser.PlayerContainer.InverseTransformPoint(hitPostion);
            if (playerAttackResultItemInfoList.Count > 0)
            {
                // Only the local player's own valid shots are sent to the sync proxy;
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

        // The explosion is parented to the struck user's BulletContainer so it moves with that
        // tank, or to the battle's BulletContainer otherwise. The sound plays even when no effect
        // comes back.
        GameSystem.Instance.ObjectPoolManager.BorrowObj(explodeResID, (exploteEffect) =>
        {
            if (exploteEffect)
            {
                //拿到爆炸特效预设 先挂在其他坦克身上
                if(_hitedUser)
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

                EffectController ec = exploteEffect.GetComponent<EffectController>();
                if (ec)
                {
                    ec.IsAutoDestroy = false;
                    ec.AutoGiveBackPool();
                    ec.Play();
                }
            }

            PlayFireSound(SoundManager.SoundMode.Explosion3, hitPostion);

        });
    }


}
