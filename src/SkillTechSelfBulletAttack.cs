/*
 * Fires a salvo of homing missiles from the position of the rocket technology that the player's
 * tech skin links to this skill. On the firing client, Fire(long) builds one FireParamInfo for the
 * salvo. It holds a new shot ID and one MissileFireParamInfo per skill_attack_num, each with two
 * random percentages, and it then calls Fire(FireParamInfo). That overload starts beginFire at
 * index 0. Each beginFire run waits for four resource loads in nested callbacks, borrows a pooled
 * bullet, sets up a TechMissileAttackBullet on it, and then starts a new coroutine for the next
 * index. The missiles therefore go out one after another, spaced by skill_shootCD_single
 * milliseconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

///<summary>
///科技技能圆圈特殊攻击,自己发射导弹,攻击瞄准的目标
///</summary>
/// skill_attack_num 发射导弹的数量
/// skill_shootCD_single 发射每发子弹的间隔
/// skill_bullet_speed 导弹射击速度

public class SkillTechSelfBulletAttack : SkillBase
{
    public SkillTechSelfBulletAttack()
    {

    }

    /// <summary>
    /// Notifies the rocket technology before calling the base class, then starts the missile chain
    /// at index 0.
    /// </summary>
    public override void Fire(FireParamInfo fireParamInfo)
    {
        RocketTechnical rocketTech = getRocketTech();
        rocketTech.OnAfterFire();
        base.Fire(fireParamInfo);
        // The coroutine is hosted on GameBaseController. Index 0 is the first missile, which
        // beginFire fires without the per-shot delay.
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    //fireParamInfo.MissileFireParamInfoList:表示每次开火，要开几颗炮弹
    //这里的开火系列函数，都是直接通过回调来实现
    //所以这里要根据回调的情况，来源源不断的开几颗炮

	private IEnumerator beginFire(FireParamInfo fireParamInfo,byte fireIndex)
    {
        // Each run fires at most the missile at fireIndex, and its innermost callback starts a
        // fresh coroutine with fireIndex + 1. The list is worked through as a chain of coroutines,
        // not a loop. The chain ends when the firing user is gone, when IsCanFire returns false,
        // when the target can't be found, or when the index reaches the list count.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);//发射子弹的用户
        if (fireUser == null)
        {
            // Without the firing user there is nothing to fire from, so the whole chain stops
            // here.
            yield break;
        }

        if (IsCanFire(fireParamInfo))
        {
            t_tank_skill_templete skillTemplate = GetSkillTemplate();
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                // The first missile goes out at once. Later ones wait skill_shootCD_single, given
                // in milliseconds, so 300 becomes 0.3 seconds.
                if (skillTemplate.skill_shootCD_single > 0 && fireIndex != 0)
                {
                    yield return new WaitForSeconds((float)skillTemplate.skill_shootCD_single / 1000.0f);
                }
                
                t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();

                // The bullet, gunpoint, wall-hit and tank-hit resources are loaded in nested
                // callbacks, and the missile is only spawned inside the fourth callback. The
                // success flags are not read.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, UnityEngine.Object bulletObj) =>
                {
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, UnityEngine.Object fireEffectObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, UnityEngine.Object exploteEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, UnityEngine.Object exploteOnTankEffectObj) =>
                            {
                            // The rocket technology is looked up again at callback time, so the
                            // launch point is where it stands once loading ends, not where it
                            // stood when the shot began.
                            RocketTechnical rocketTech = getRocketTech();
                            // fireIndex is a captured variable that the code below increments, so
                            // the entry must be read here, before the increment.
                            MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[(int)fireIndex];

                            UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
                            // Returning here also skips starting the next coroutine, so no further
                            // missiles of this salvo are fired.
                            if (aimedUser == null)//可能没找到瞄准的坦克
                            {
                                Logger.Log("没找到要瞄准的robot:" + missileParamInfo.TrackedUserID);
                                return;
                            }

                            // Every missile of this skill starts at the rocket technology's own
                            // transform position. No fire-position list is used.
                            Vector3 firePos = rocketTech.transform.position;
                            GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                            {

                                // The object is disabled while its pose is set, so it is enabled
                                // again already at the launch point with the rocket's rotation.
                                bullet.SetActive(false);
                                bullet.transform.position = firePos;
                                bullet.transform.localScale = Vector3.one;
                                bullet.transform.rotation = rocketTech.transform.rotation;
                                bullet.SetActive(true);
                                TechMissileAttackBullet missileAttackBullet = bullet.AddComponent<TechMissileAttackBullet>();
                                missileAttackBullet.IsAttackValid = CheckIsAttackValid();
                                missileAttackBullet.IsCommonSkillFire = IsCommonSkill;
                                missileAttackBullet.FireUserID = UserID;
                                missileAttackBullet.FireSpeed = skillTemplate.skill_bullet_speed;
                                missileAttackBullet.ShotID = fireParamInfo.ShotID;
                                // FirePosition is read back after the move, so it equals firePos.
                                missileAttackBullet.FirePosition = bullet.transform.position;

                                // Bullets live under the battle's BulletContainer rather than
                                // under the tank.
                                missileAttackBullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;

                                EffectController effect = bullet.GetComponent<EffectController>();
                                if (effect)
                                {
                                    // Auto-destroy is turned off because the bullet came from the
                                    // pool and its lifetime is handled by the bullet component.
                                    effect.IsAutoDestroy = false;
                                    effect.Play();

                                }

                                // The trail data sits on an object found through GetGameParam
                                // under the key "MissileBulletTrailInfo".
                                GameObject missileBulletTrailObj = bullet.transform.GetGameParam("MissileBulletTrailInfo") as GameObject;
                                MissileTrailInfo missileBulletTrailInfo = missileBulletTrailObj.GetComponent<MissileTrailInfo>();

                                int missileVTrailIndex = 0;
                                if (missileBulletTrailInfo.MissileVTrails.Count > 0)
                                {
                                    // MissileParam1 is a percentage from 1 to 100, and ceil(p /
                                    // 100 × count) maps it onto 1..count, and the -1 makes it
                                    // zero-based. With 4 trails, p = 37 gives ceil(1.48) = 2,
                                    // which is index 1. p = 1 gives index 0 and p = 100 gives
                                    // index 3.
                                    missileVTrailIndex = Mathf.CeilToInt(missileParamInfo.MissileParam1 / 100.0f * missileBulletTrailInfo.MissileVTrails.Count);
                                    missileAttackBullet.MissileVTrail = missileBulletTrailInfo.MissileVTrails[missileVTrailIndex - 1];
                                }

                                int missileHTrailIndex = 0;
                                if (missileBulletTrailInfo.MissileHTrails.Count > 0)
                                {
                                    // The horizontal trail is chosen the same way, from
                                    // MissileParam2.
                                    missileHTrailIndex = Mathf.CeilToInt(missileParamInfo.MissileParam2 / 100.0f * missileBulletTrailInfo.MissileHTrails.Count);
                                    missileAttackBullet.MissileHTrail = missileBulletTrailInfo.MissileHTrails[missileHTrailIndex - 1];
                                }

                                // The bullet gets the tracked player and the aimed position from
                                // this missile's parameters.
                                missileAttackBullet.IsAimedUser = missileParamInfo.IsAimedUser;
                                missileAttackBullet.AimedUser = aimedUser;
                                missileAttackBullet.AimedPos = missileParamInfo.AimedPos;

                                // The bullet spawns these resource IDs when it hits a wall or a
                                // tank. They are the same IDs preloaded above.
                                missileAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                missileAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                // The muzzle effect is borrowed separately and given back to the
                                // pool by AutoGiveBackPool. The sound call sits outside the null
                                // check, so it plays even when no effect object arrives.
                                GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, (GameObject fireEffect) =>
                                {
                                    if (fireEffect)
                                    {
                                        fireEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                        fireEffect.transform.position = firePos;
                                        fireEffect.transform.localRotation = Quaternion.identity;
                                        fireEffect.transform.localScale = Vector3.one;
                                        // Aims the effect at a point 1000 units ahead of the
                                        // firing user's turret, which makes it face along the
                                        // turret.
                                        fireEffect.transform.LookAt(fireUser.TankTurretContainer.TransformPoint(Vector3.forward * 1000));
                                        fireEffect.gameObject.SetActive(true);

                                        EffectController ecffectController = fireEffect.GetComponent<EffectController>();
                                        if (ecffectController)
                                        {
                                            ecffectController.IsAutoDestroy = false;
                                            ecffectController.AutoGiveBackPool();
                                            ecffectController.Play();
                                        }
                                    }

                                    PlaySkillSound(firePos);
                                });

                                // The next missile is started only after this bullet has been
                                // delivered by the pool and set up.
                                fireIndex++;
                                GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                            });

                        }, true);
                        }, true);
                    }, true);
                }, true);

            }
            // One fixed-update wait before this coroutine finishes. Later missiles run in the
            // coroutines started above.
            yield return new WaitForFixedUpdate();
        }
    }

    //通过皮肤技能得到上面挂的jet
    private RocketTechnical getRocketTech()
    {
        // Finds the first technology in the user's list whose template skin_skill equals this
        // skill's ID. It returns that technology only if it is a RocketTechnical, and null if none
        // matches or it is another kind.
        RocketTechnical rocketTech = null;
        UserBattleBaseInfo currentUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        TechnologyBaseInfo currentTechInfo = currentUser.TechnologyList.Find((TechnologyBaseInfo p) => { return p.GetTechTemplate().skin_skill == SkillID; });
        if (currentTechInfo is RocketTechnical)
        {
            rocketTech = currentTechInfo as RocketTechnical;
        }
        return rocketTech;
    }

    /// <summary>
    /// Only the controlling user builds a salvo. Without a matching rocket technology no missiles
    /// are fired, but base.Fire is still called.
    /// </summary>
    public override void Fire(long aimedUserID)
    {
        //确保当前是发射技能的用户
        if (IsCurrentUser)
        {
            RocketTechnical currentTechnology = getRocketTech();
            if (currentTechnology != null)//当前科技皮肤 等于当前技能的科技皮肤
            {
                t_tank_skill_templete skillTemplate = GetSkillTemplate();
                FireParamInfo fireParamInfo = new FireParamInfo();//发射信息集合类
                // One GUID is shared by every missile of the salvo, and each bullet gets it as its
                // ShotID.
                fireParamInfo.ShotID = System.Guid.NewGuid().ToString();
                fireParamInfo.FireSkill = this.SkillID;

                fireParamInfo.FirePos = currentTechnology.transform.position;//确定开炮的家炮的位置

                //根据aimedUserID找到目标点
                UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(aimedUserID);
                if (aimedUser == null)//可能没找到瞄准的坦克
                {
                    Logger.Log("没找到要瞄准的坦克:" + aimedUserID);
                    // A missing target returns before base.Fire as well.
                    return;
                }

                // Records where the target's tank is at the moment of firing.
                fireParamInfo.FireTargetPos = aimedUser.PlayerContainer.position; //确定开炮的目标点的位置	//攻击目标发射该技能时坦克位置	
                fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();

                //根据skill_attack_num。开几发子弹
                for (int i = 0; i < skillTemplate.skill_attack_num; i++)
                {
                    // One entry per skill_attack_num. If that number is 0 or less, the list stays
                    // empty and beginFire stops at once because 0 < 0 is false.
                    MissileFireParamInfo missileParamInfo = new MissileFireParamInfo();
                    missileParamInfo.IsAimedUser = true;//是否是普通瞄准直线技能类型
                    missileParamInfo.TrackedUserID = aimedUserID;//瞄准的目标坦克		
                    // Barrel index 0 is a placeholder, since beginFire in this skill always
                    // launches from the rocket's transform.
                    missileParamInfo.FireBarrelIndex = 0;	//开火的炮口
                    //随机落点
                    missileParamInfo.MissileParam1 = (byte)UnityEngine.Random.Range(1, 101);
                    //随机落点
                    missileParamInfo.MissileParam2 = (byte)UnityEngine.Random.Range(1, 101);

                    // Random.Range with int bounds excludes the upper bound, so both percentages
                    // lie in 1..100. This keeps the trail index in beginFire at least 1 before the
                    // -1.
                    fireParamInfo.MissileFireParamInfoList.Add(missileParamInfo);


                }

                // Launches the salvo locally through the FireParamInfo overload.
                Fire(fireParamInfo);

            }

            // The base class is called after the missiles have been queued.
            base.Fire(aimedUserID);
        }


    }
}
