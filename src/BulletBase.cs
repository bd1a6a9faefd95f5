/*
 * Base class for projectiles. It records who fired a shot, under which shot ID, and whether that
 * shot may report damage. Awake registers the bullet in the battle controller's bullet list and
 * OnDestroy removes it. Subclasses call its helpers once they find a hit. The helpers skip the
 * firer's own armour, report scene-item hits to the network only for the firer's client, start a
 * rocket tech follow-up after an enemy hit, and play hit sounds only near the local player.
 */
using UnityEngine;
using Net.Model;
using System.Collections.Generic;
using System;
using System.Linq;

public class BulletBase : MonoBehaviour
{
    public long FireUserID
    {
        get { return _fireUserID; }
        set { _fireUserID = value; }
    }
    private long _fireUserID;

    public float FireDistance
    {
        get { return _fireDistance; }
        set { _fireDistance = value; }
    }
    private float _fireDistance;

    /// <summary>
    /// Compares the firer with the local player's UID; subclasses send hit reports only when this
    /// is true, so copies of other players' shots play their effects without reporting.
    /// </summary>
    public bool IsCurrentUserFire
    {
        get
        {
            return FireUserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        }
    }
     
    /// <summary>
    /// Read by CommonAttackBullet.IgnoreItem, which lets a monster's shot pass attack parts while
    /// GetPlayer still finds this ID.
    /// </summary>
    public long LTargetID;

    public bool IsIgnoreObjectButTarget;

    public virtual void Awake()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.BattleBulletList.Add(this);
    }

    public virtual void OnDestroy()
    {
        // The controller is tested first so the list is not touched when the battle controller is
        // null or destroyed; Contains keeps Remove from running for a bullet not in the list.
        if (GameSystem.Instance.CurGameLevelInfo.BattleController
            && GameSystem.Instance.CurGameLevelInfo.BattleController.BattleBulletList.Contains(this))
        {
            GameSystem.Instance.CurGameLevelInfo.BattleController.BattleBulletList.Remove(this);
        }
    }

    /// <summary>
    /// Empty hook that receives a dying user's ID; LaserAttackBullet overrides it.
    /// </summary>
    public virtual void OnUserDeath(long userID)
    {

    }

    /// <summary>
    /// Hands the GameObject back to the object pool and then destroys only this component, not the
    /// object, so the pooled object no longer carries the bullet script.
    /// </summary>
    public virtual void DestroySelf()
    {
        GameSystem.Instance.ObjectPoolManager.GiveBackObj(gameObject);
        Destroy(this);
    }

    private bool _isCommonSkillFire;
    public bool IsCommonSkillFire
    {
        get
        {
            return _isCommonSkillFire;
        }
        set
        {
            _isCommonSkillFire = value;
        }
    }

    private string _shotID;
    public string ShotID
    {
        get
        {
            return _shotID;
        }
        set
        {
            _shotID = value;
        }
    }

    private bool _isAttackValid;
    public bool IsAttackValid 
    {
        get
        {
            return _isAttackValid;
        }
        set
        {
            _isAttackValid = value;
        }
    }

    /// <summary>
    /// Colliders on layer 13 that carry an AttackPartInfo owned by the firer count as the firer's
    /// own armour, which the raycast loops skip so a shot cannot stop on its own tank.
    /// </summary>
    public bool IsSelfArmor(Collider c)
    {
        bool isSelfArmor = false;

        if (c.gameObject.layer == 13)
        {
            AttackPartInfo partInfo = c.GetComponent<AttackPartInfo>();
            if (partInfo && partInfo.UserBattleBaseInfo.UserID == FireUserID)
            {
                isSelfArmor = true;
            }
        }

        return isSelfArmor;
    }

    public virtual void CheckHitSceneElement(RaycastHit hit)
    {
        SceneItemBase sceneItemBase = hit.collider.GetComponent<SceneItemBase>();
        if (sceneItemBase != null)
        {
            // Only the firing client stamps the item with this shot ID and sends SendHitItem;
            // every client still calls OnBulletHit.
            if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UserID == FireUserID)
            {
                sceneItemBase.ShootID = ShotID;
                GameSystem.Instance.NetworkProxy.SendHitItem(sceneItemBase.ShootID, sceneItemBase.ItemID);
            }
            sceneItemBase.OnBulletHit();
        }
    }

    public virtual void CheckTechFire(List<PlayerAttackResultItemInfo> attackResultItemList)
    {
        // Runs only for common-skill shots. It finds the firer's Rocket technology and the tech
        // skill whose SkillID matches that tech's skin template. It then asks the tech, through a
        // callback, whether firing is allowed. If so, it calls UpdateShootRocketNum and
        // BeginTechFire against the first hit actor with the template's fire_delay. An empty
        // result list or any missing lookup ends the check without firing.
        if (IsCommonSkillFire)
        {
            UserBattleBaseInfo userBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(FireUserID);
            if (userBattleBaseInfo != null)
            {
                TechnologyBaseInfo techBaseInfo = userBattleBaseInfo.TechnologyList.Find(p => p.TechnologyType == TechItemType.Rocket);
                if (techBaseInfo is RocketTechnical)
                {
                    RocketTechnical rocketTech = techBaseInfo as RocketTechnical;
                    if (attackResultItemList.Count > 0)
                    {
                        PlayerAttackResultItemInfo attackUser = attackResultItemList[0];
                        t_skin_templete skinTemp = rocketTech.GetTechTemplate();
                        ISkill skill = userBattleBaseInfo.UserSkillList.Find(p => p.IsTechSkill
                            && skinTemp.skin_skill == p.SkillID);
                        if (skill != null)
                        {
                            if (skill is ITechSkill)
                            {
                                Logger.Log("科技系统开始开火：" + techBaseInfo.TechID);
                                t_tank_skill_templete temp = skill.GetSkillTemplate();

                                int rocketFireDelay = skinTemp.fire_delay;

                                rocketTech.CheckRocketTechEnableFire(delegate(bool enableFire)
                                {
                                    if (enableFire)
                                    {
                                        rocketTech.UpdateShootRocketNum();
                                        rocketTech.BeginTechFire(rocketFireDelay, attackUser.ActorID);
                                    }
                                }
                                );
                            }
                        }
                    }
                }
            }
        }
    }

    public virtual void PlayFireSound(SoundManager.SoundMode sound,Vector3 hitPostion)
    {
        // The sound plays only if the hit lies within the SoundEffMonitorDisance game parameter of
        // the local player's container: a hit 30 units away with the parameter at 25 stays silent.
        float distance = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, hitPostion);
        int monitorDistance = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");
        if (distance <= monitorDistance)
        {
            GameSystem.Instance.SoundManager.Play(sound, null, hitPostion);
        }
    }
}
