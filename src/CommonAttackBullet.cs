/*
 * Flies a straight projectile in fixed steps and raycasts along each step so a fast shot cannot
 * skip through a collider. FixedUpdate moves the bullet by FireSpeed until onHit sets isHit. On a
 * separate track, it returns the bullet to the pool after ten seconds alive. The nearest collider
 * that counts stops the bullet there. onHit then reports an enemy hit, may start the rocket tech,
 * borrows an explosion effect, plays the sound and hands the bullet back to the pool, and
 * CheckHitSceneElement handles scene items.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CommonAttackBullet : BulletBase
{
    /// <summary>
    /// 发射点位置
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

    public Vector3 FireSpeed
    {
        get
        {
            return _fireSpeed;
        }
        set
        {
            _fireSpeed = value;
        }
    }
    private Vector3 _fireSpeed;

    private bool isHit;

    private float _currentExistTime;
    /// <summary>
    /// Lifetime cap in seconds for a bullet that never hits anything.
    /// </summary>
    private float _destroyMaxTime = 10f;

    void FixedUpdate()
    {
        if (!isHit)
        {
            updateBullet();
        }

        // Time accumulates whether or not the bullet has hit; with a 0.02 s fixed step the 10 s
        // cap is reached after 500 steps.
        _currentExistTime += Time.fixedDeltaTime;
        if (_currentExistTime >= _destroyMaxTime)
        {
            DestroySelf();
        }
    }

    private void updateBullet()
    {
        // The ray covers exactly one step: FireSpeed (0, 0, 100) with a 0.02 s step checks 2 units
        // ahead of the current position.
        Vector3 nextPos = transform.position + FireSpeed * Time.fixedDeltaTime;

        RaycastHit[] hits = Physics.RaycastAll(transform.position, FireSpeed, Vector3.Distance(transform.position, nextPos));

        // Hits are sorted nearest first so the loop can stop at the first collider that counts.
        foreach (RaycastHit hit in hits.SortByCustom(
                        (x, y) => x.distance.CompareTo(y.distance)
                    )
            )
        {
            if (IsSelfArmor(hit.collider))
            {
                continue;
            }

            int collLayer = hit.collider.gameObject.layer;
            // Tank movement colliders, air walls and trigger colliders never stop the bullet.
            if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(collLayer)
                || GameSystem.Instance.CommonService.IsAirWallLayer(collLayer)
                || hit.collider.isTrigger)
            {
                continue;
            }

            if (IgnoreItem(collLayer, hit))
            {
                continue;
            }

            // Snap to the contact point and stop scanning; the normal full-step advance below is
            // skipped for this step.
            transform.position = hit.point;
            onHit(hit);
            CheckHitSceneElement(hit);
            return;
        }

        // Nothing counted along the step, so the bullet moves the whole step.
        transform.position = nextPos;

        return;
    }

    /// <summary>
    /// Only monster shooters ignore anything here: any collider with an AttackPartInfo is passed
    /// through while GetPlayer still finds LTargetID. For all other shooters this returns false.
    /// </summary>
    private bool IgnoreItem(int colliderLayer, RaycastHit item)
    {
        UserBattleBaseInfo firteUserBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(FireUserID);
        if (firteUserBattleBaseInfo != null
            && firteUserBattleBaseInfo.PlayerType == PlayerType.Monster
            )
        {
            AttackPartInfo attackPartInfo = item.collider.gameObject.GetComponent<AttackPartInfo>();
            UserBattleBaseInfo lTargetItemInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(LTargetID);
            if (attackPartInfo != null && lTargetItemInfo != null)
            {
                return true;
            }
        }
        return false;
    }

    private void onHit(RaycastHit hit)
    {
        // isHit guards against a second report and also stops FixedUpdate from moving the bullet
        // further.
        if (!isHit)
        {
            isHit = true;

            List<PlayerAttackResultItemInfo> attackResultItemList = new List<PlayerAttackResultItemInfo>();
            AttackPartInfo attackPartInfo = null;
            Vector3 hitPostion = hit.point;
            attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
            // Only an attack part owned by an OtherPlayerBattleController on another team adds an
            // entry, so the list holds at most one target.
            if (attackPartInfo != null
                && (attackPartInfo.UserBattleBaseInfo as OtherPlayerBattleController) != null
            )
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

            if (attackResultItemList.Count > 0)
            {
                // Only the firer's client with IsAttackValid sends CurrentUserHit; CheckTechFire
                // runs on every client and is gated there by IsCommonSkillFire.
                if (IsCurrentUserFire && IsAttackValid)
                {
                    GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.CurrentUserHit(ShotID, 1, hitPostion, attackResultItemList);
                }
                CheckTechFire(attackResultItemList);
            }

            Quaternion explosionRation = Quaternion.identity;
            string effectResID = string.Empty;
            // Any attack part, friendly or not, selects the on-tank effect; every other surface
            // uses the plain explosion effect.
            if (attackPartInfo != null)
            {
                effectResID = ExploteOnTankEffectResID;
            }
            else
            {
                effectResID = ExploteEffectResID;
            }
            // The bullet is handed back to the pool inside this callback, so the sound and the
            // release run even when no effect object is returned.
            GameSystem.Instance.ObjectPoolManager.BorrowObj(effectResID,
                    delegate(GameObject exploteEffect)
                    {
                        if (exploteEffect)
                        {
                            exploteEffect.transform.parent = transform.parent;
                            exploteEffect.transform.position = hitPostion;
                            exploteEffect.transform.rotation = explosionRation;
                            exploteEffect.gameObject.SetActive(true);

                            EffectController eff = exploteEffect.GetComponent<EffectController>();
                            if (eff)
                            {
                                eff.IsAutoDestroy = false;
                                eff.AutoGiveBackPool();
                                eff.Play();
                            }
                        }

                        PlayFireSound(SoundManager.SoundMode.Explosion1, hitPostion);

                        DestroySelf();
                    }
                );
        }
    }
}
