/*
 * Fires a volley of missiles one at a time. Fire starts a coroutine that handles missile fireIndex
 * and, once its resources are loaded, starts a new coroutine for the next index, so the volley is
 * a chain of coroutines rather than a loop. Each step reads its settings from
 * fireParamInfo.MissileFireParamInfoList, picks a barrel and two trail prefabs from percentages,
 * borrows a pooled bullet, fits it with a MissileAttackBullet and sets its target. Timing comes
 * from the skill template and art from the resource template, and every missile carries the same
 * ShotID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;


/// <summary>
/// 连续多发射出：导弹
/// </summary>
public class SkillMultipleMissleAttack : SkillBase {
    public SkillMultipleMissleAttack() {
    }

    /// <summary>
    /// 发射
    /// </summary>
    /// <param name="fireParamInfo">发射参数</param>
    public override void Fire(FireParamInfo fireParamInfo) {
        base.Fire(fireParamInfo);
        ResetRocketTechShootNum();
        // The coroutine is hosted by GameBaseController. Fire returns at once, and the missiles
        // come out over later frames.
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    /// <summary>
    /// The fireIndex here is an int, unlike the byte used in the other volley skills.
    /// </summary>
    private IEnumerator beginFire(FireParamInfo fireParamInfo, int fireIndex) {
        // The firing user is looked up again on every step, so if they are gone mid-volley the
        // remaining missiles are dropped without error.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (fireUser == null)
        {
            yield break;
        }

        // Checked again for every missile, so a volley can stop part way. When the check fails,
        // the step only waits one fixed update and ends, and no further step is started.
        if (IsCanFire(fireParamInfo))
        {
            // The volley size is the count of MissileFireParamInfoList; an empty list fires
            // nothing.
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                t_tank_skill_templete skillTemplate = GetSkillTemplate();
                // Only the first missile skips the skill_shootCD_single ms delay; e.g. 100 spaces
                // the missiles 0.1 s apart.
                if (skillTemplate.skill_shootCD_single > 0)
                {
                    // The empty branch lets missile 0 go at once. With 100 ms and five missiles,
                    // the last one starts loading about 0.4 s after the first; a value of zero or
                    // less means no missile waits.
                    if (fireIndex == 0)
                    {
                    }
                    else
                    {
                        // WaitForSeconds follows Time.timeScale, so a paused or slowed game also
                        // holds or slows the volley.
                        yield return new WaitForSeconds(skillTemplate.skill_shootCD_single / 1000.0f);
                    }
                }

                //加载资源
                Net.Model.t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();
                // The four loads run in a nested chain, and the missile is built only after the
                // hit_tank_effect callback.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, Object bulletObj) =>
                {
                    // None of the four callbacks reads its success flag or loaded object. The
                    // bullet and muzzle effect used below are taken from the object pool by
                    // resource id.
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, Object fireEffectObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, Object exploteEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, Object exploteOnTankEffectObj) =>
                            {
                                // The entry is copied to a local now. fireIndex is a captured
                                // variable that is incremented further down, so reading it later
                                // inside BorrowObj's callback could give the next index.
                                MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];
                                // FireBarrelIndex is a percentage of the barrel count, e.g. 75
                                // with 4 barrels gives ceil(3.0) = 3, which is list element 2.
                                int curFireBarrelIndex = Mathf.Max(1, Mathf.CeilToInt(missileParamInfo.FireBarrelIndex / 100.0f * fireUser.TransformFirePositionList.Count));
                                // The barrel number is 1-based: PlayFireAnimation gets it as is,
                                // and the position list is indexed one lower. Max keeps a
                                // FireBarrelIndex of 0 on the first barrel, since ceil(0) = 0 is
                                // raised to 1.
                                fireUser.PlayFireAnimation(curFireBarrelIndex);
                                Vector3 firePos = fireUser.TransformFirePositionList[curFireBarrelIndex - 1].position;

                                // Setup happens in the pool callback, which uses values captured
                                // now, such as firePos and missileParamInfo, even if it runs
                                // later.
                                GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                                    {
                                        // The bullet is deactivated while it is re-parented and
                                        // placed, then turned back on, so it never shows at a
                                        // stale pose.
                                        bullet.SetActive(false);
                                        bullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                        bullet.transform.position = firePos;
                                        bullet.transform.localScale = Vector3.one;
                                        // The starting heading is the turret's rotation at borrow
                                        // time, not a direction toward the target.
                                        bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
                                        bullet.SetActive(true);
                                        MissileAttackBullet missileBullet = bullet.AddComponent<MissileAttackBullet>();
                                        // The result of the attack check is stored on the bullet
                                        // when it launches.
                                        missileBullet.IsAttackValid = CheckIsAttackValid();
                                        missileBullet.IsCommonSkillFire = IsCommonSkill;
                                        missileBullet.FireUserID = UserID;
                                        missileBullet.FireSpeed = skillTemplate.skill_bullet_speed;
                                        missileBullet.ShotID = fireParamInfo.ShotID;
                                        // FirePosition is read back from the transform after it is
                                        // placed under BulletContainer, so it reflects the final
                                        // world position.
                                        missileBullet.FirePosition = bullet.transform.position;

                                        EffectController effectController = bullet.GetComponent<EffectController>();
                                        if (effectController)
                                        {
                                            // Auto destroy is turned off so the effect stays with
                                            // the bullet; unlike the muzzle effect below, it is
                                            // not set to return itself to the pool.
                                            effectController.IsAutoDestroy = false;
                                            effectController.Play();
                                        }

                                        //设置导弹的两个拖尾
                                        MissileTrailInfo missileTrailInfo = (bullet.transform.GetGameParam("MissileBulletTrailInfo") as GameObject).GetComponent<MissileTrailInfo>();
                                        // The two trail indices turn a percentage into a 1-based
                                        // slot, just as the barrel index does. For example,
                                        // MissileParam1 = 50 with 4 vertical trails gives
                                        // ceil(2.0) = 2, which is list element 1.
                                        int missileVIndex = 0;
                                        // When a trail list is empty, no trail of that kind is
                                        // assigned.
                                        if (missileTrailInfo.MissileVTrails.Count > 0)
                                        {
                                            missileVIndex = Mathf.CeilToInt(missileParamInfo.MissileParam1 / 100.0f * missileTrailInfo.MissileVTrails.Count);
                                            missileBullet.MissileVTrail = missileTrailInfo.MissileVTrails[missileVIndex - 1];
                                        }
                                        int missileHIndex = 0;
                                        if (missileTrailInfo.MissileHTrails.Count > 0)
                                        {
                                            missileHIndex = Mathf.CeilToInt(missileParamInfo.MissileParam2 / 100.0f * missileTrailInfo.MissileHTrails.Count);
                                            missileBullet.MissileHTrail = missileTrailInfo.MissileHTrails[missileHIndex - 1];
                                        }

                                        // The tracked user is looked up even for untracked
                                        // missiles, and in that case may be null.
                                        UserBattleBaseInfo aimedUserInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
                                        // There are three cases: a live tracked target is chased,
                                        // a dead one becomes a fixed point to fly to, and an
                                        // untracked missile flies to the AimedPos sent with it.
                                        if (missileParamInfo.IsAimedUser)
                                        {
                                            if (aimedUserInfo == null)
                                            {
                                                Logger.Log("没找到要瞄准的robot:" + missileParamInfo.TrackedUserID);
                                                // Leaving here skips only the rest of this missile's
                                                // setup; it is already active and the chain still
                                                // advances.
                                                return;
                                            }

                                            if (aimedUserInfo.FighterStatus.IsLive)
                                            {
                                                // Copied from the params, where it is true on this
                                                // branch.
                                                missileBullet.IsAimedUser = missileParamInfo.IsAimedUser;
                                                missileBullet.AimedUser = aimedUserInfo;
                                            }
                                            else
                                            {//目标死了。导弹往死者位置飞过去，飞到死者位置的时候再往前继续飞
                                                // A dead target is not chased. The missile flies to
                                                // where the body lay, at height -1, and goes on from
                                                // there.
                                                missileBullet.IsAimedUser = false;
                                                missileBullet.AimedUser = aimedUserInfo;
                                                Vector3 aimPos = aimedUserInfo.PlayerContainer.position;
                                                aimPos.y = -1;
                                                missileBullet.AimedPos = aimPos;
                                            }
                                        }
                                        else
                                        {
                                            missileBullet.IsAimedUser = missileParamInfo.IsAimedUser;
                                            missileBullet.AimedUser = aimedUserInfo;
                                            // AimedPos is taken from the params only here; the
                                            // live-target branch does not assign it.
                                            missileBullet.AimedPos = missileParamInfo.AimedPos;
                                        }
                                        // These are the same hit_wall and hit_tank ids whose loads
                                        // the chain above waited on.
                                        missileBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                        missileBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                        // The muzzle flash is shown only when the quality check
                                        // for Fast passes. For the local player it also requires
                                        // normal aim mode, while other players' flashes depend on
                                        // quality alone.
                                        bool needShowFire = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
                                        if (needShowFire && fireUser.FighterStatus.IsCurrentPlayer)
                                        {
                                            needShowFire = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.NormalAim;
                                        }

                                        if (needShowFire)
                                        {
                                            // This is a separate pooled object, placed at the same
                                            // barrel position as the bullet.
                                            GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, (GameObject fireEffect) =>
                                            {
                                                // If the pool hands back nothing, no flash is shown
                                                // and the rest of the setup is unaffected.
                                                if (fireEffect)
                                                {
                                                    fireEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                                    fireEffect.transform.position = firePos;
                                                    // Local rotation is cleared first and then replaced
                                                    // by the LookAt below.
                                                    fireEffect.transform.localRotation = Quaternion.identity;
                                                    fireEffect.transform.localScale = Vector3.one;
                                                    // The muzzle effect points along the turret's
                                                    // forward direction, at a point 1000 units ahead.
                                                    fireEffect.transform.LookAt(fireUser.TankTurretContainer.TransformPoint(Vector3.forward * 1000));
                                                    fireEffect.gameObject.SetActive(true);

                                                    EffectController effectController = fireEffect.GetComponent<EffectController>();
                                                    if (effectController)
                                                    {
                                                        effectController.IsAutoDestroy = false;
                                                        // Unlike the bullet's effect, this one is set to
                                                        // give itself back to the pool.
                                                        effectController.AutoGiveBackPool();
                                                        effectController.Play();
                                                    }
                                                }
                                            });
                                        }

                                        //播放技能音效
                                        PlaySkillSound(firePos);
                                    });

                                // The next missile is scheduled straight after the loads, without
                                // waiting for the BorrowObj callback.
                                fireIndex++;
                                // A new coroutine is started for each missile, so each step
                                // repeats the fire-user lookup and the IsCanFire check. The chain
                                // ends once fireIndex reaches the list count.
                                GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                            }, true);
                        }, true);
                    }, true);
                }, true);
            }
            // Runs on every step that passed IsCanFire, even after the last missile, and only ends
            // this coroutine one fixed update later. The load callbacks that drive the chain may
            // still be pending at this point.
            yield return new WaitForFixedUpdate();
        }
    }
}
