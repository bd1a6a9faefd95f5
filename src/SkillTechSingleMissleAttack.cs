/*
 * Fires a salvo of homing missiles from the fire positions of the rocket technology that the
 * player's tech skin links to this skill, stepping through the positions in turn. Fire(long) runs
 * for the controlling user and builds a FireParamInfo with one MissileFireParamInfo per
 * skill_attack_num. Each entry stores its fire position as a percentage of the position list, and
 * the field _curFirePosIndex advances after every missile and carries over to the next salvo.
 * Fire(FireParamInfo) starts beginFire at index 0. Each run waits for four nested resource loads,
 * turns the percentage back into a position, sets up a MissileAttackBullet and starts the
 * coroutine for the next index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

///<summary>
///飞机大炮(单发),依次从飞机上的各个发射位置发射导弹
///</summary>

public class SkillTechSingleMissleAttack : SkillBase
{
    public SkillTechSingleMissleAttack()
    {

    }

    /// <summary>
    /// Index of the fire position the next missile uses, wrapping from count - 1 back to 0. It is a
    /// float so that the percentage formula in Fire(long) divides without integer truncation.
    /// </summary>
    private float _curFirePosIndex = 0;

    /// <summary>
    /// Unlike the self-launching skill, this one does not notify the rocket technology before
    /// firing.
    /// </summary>
    public override void Fire(FireParamInfo fireParamInfo)
    {
        base.Fire(fireParamInfo);
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    //fireParamInfo.MissileFireParamInfoList:表示每次开火，要开几颗炮弹
    //这里的开火系列函数，都是直接通过回调来实现
    //所以这里要根据回调的情况，来源源不断的开几颗炮

	private IEnumerator beginFire(FireParamInfo fireParamInfo,byte fireIndex)
    {
        // Each run fires at most the missile at fireIndex and starts the next run from its
        // innermost load callback. The chain stops when the firing user or target is missing, when
        // IsCanFire returns false, or when the index reaches the list count.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);//发射子弹的用户
        if (fireUser == null)
        {
            yield break;
        }

        if (IsCanFire(fireParamInfo))
        {
            t_tank_skill_templete skillTemplate = GetSkillTemplate();
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                // Only missiles after the first wait skill_shootCD_single milliseconds. For
                // example, 250 becomes 0.25 seconds.
                if (skillTemplate.skill_shootCD_single > 0 && fireIndex != 0)
                {
                    yield return new WaitForSeconds((float)skillTemplate.skill_shootCD_single / 1000.0f);
                }
                
                t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();

                // The missile is spawned only inside the last of the four nested load callbacks:
                // bullet, gunpoint effect, wall-hit effect and tank-hit effect.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, UnityEngine.Object bulletObj) =>
                {
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, UnityEngine.Object fireEffectObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, UnityEngine.Object exploteEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, UnityEngine.Object exploteOnTankEffectObj) =>
                            {

                            RocketTechnical rocketTech = getRocketTech();
                            // fireIndex is captured and incremented later in this callback, so the
                            // entry must be read before that.
                            MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[(int)fireIndex];

                            UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
                            // Returning here also skips starting the next coroutine, which ends
                            // the salvo.
                            if (aimedUser == null)//可能没找到瞄准的坦克
                            {
                                Logger.Log("没找到要瞄准的robot:" + missileParamInfo.TrackedUserID);
                                return;
                            }
                            
                            // Turns the stored percentage back into a position index with ceil(p /
                            // 100 × count) - 1. With 4 positions, 50 gives ceil(2.0) - 1 = 1, and
                            // 100 gives 3. With 3 positions, 33 gives ceil(0.99) - 1 = 0.
                            int firePosIndex = Mathf.CeilToInt(missileParamInfo.FireBarrelIndex / 100.0f * rocketTech.TransformFirePositionList.Count);
                            Vector3 firePos = rocketTech.TransformFirePositionList[firePosIndex - 1].position;
                            GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                            {

                                bullet.SetActive(false);
                                bullet.transform.position = firePos;
                                bullet.transform.localScale = Vector3.one;
                                // The bullet takes the turret's rotation, not the rotation of the
                                // fire position.
                                bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
                                bullet.SetActive(true);
                                    MissileAttackBullet missileAttackBullet = bullet.AddComponent<MissileAttackBullet>();
                                missileAttackBullet.IsAttackValid = CheckIsAttackValid();
                                missileAttackBullet.IsCommonSkillFire = IsCommonSkill;
                                missileAttackBullet.FireUserID = UserID;
                                missileAttackBullet.FireSpeed = skillTemplate.skill_bullet_speed;
                                missileAttackBullet.ShotID = fireParamInfo.ShotID;
                                // The recorded start point is the chosen fire position.
                                missileAttackBullet.FirePosition = bullet.transform.position;

                                missileAttackBullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;

                                EffectController effect = bullet.GetComponent<EffectController>();
                                if (effect)
                                {
                                    effect.IsAutoDestroy = false;
                                    effect.Play();

                                }

                                // The trail data comes from the object stored under
                                // "MissileBulletTrailInfo" on the bullet.
                                GameObject missileBulletTrailObj = bullet.transform.GetGameParam("MissileBulletTrailInfo") as GameObject;
                                MissileTrailInfo missileBulletTrailInfo = missileBulletTrailObj.GetComponent<MissileTrailInfo>();

                                int missileVTrailIndex = 0;
                                if (missileBulletTrailInfo.MissileVTrails.Count > 0)
                                {
                                    // Maps MissileParam1 from 1..100 onto a zero-based trail
                                    // index. With 5 trails, 50 gives ceil(2.5) - 1 = 2.
                                    missileVTrailIndex = Mathf.CeilToInt(missileParamInfo.MissileParam1 / 100.0f * missileBulletTrailInfo.MissileVTrails.Count);
                                    missileAttackBullet.MissileVTrail = missileBulletTrailInfo.MissileVTrails[missileVTrailIndex - 1];
                                }

                                int missileHTrailIndex = 0;
                                if (missileBulletTrailInfo.MissileHTrails.Count > 0)
                                {
                                    // The horizontal trail uses the same mapping with
                                    // MissileParam2.
                                    missileHTrailIndex = Mathf.CeilToInt(missileParamInfo.MissileParam2 / 100.0f * missileBulletTrailInfo.MissileHTrails.Count);
                                    missileAttackBullet.MissileHTrail = missileBulletTrailInfo.MissileHTrails[missileHTrailIndex - 1];
                                }

                                missileAttackBullet.IsAimedUser = missileParamInfo.IsAimedUser;
                                missileAttackBullet.AimedUser = aimedUser;
                                missileAttackBullet.AimedPos = missileParamInfo.AimedPos;

                                missileAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                // Resource IDs the bullet uses for its hit effects on walls and on
                                // tanks.
                                missileAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                    // The muzzle effect is borrowed from the pool, faces along the
                                    // turret and is given back by AutoGiveBackPool.
                                    GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, (GameObject fireEffect) =>
                                    {
                                        if (fireEffect)
                                        {
                                            fireEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                            fireEffect.transform.position = firePos;
                                            fireEffect.transform.localRotation = Quaternion.identity;
                                            fireEffect.transform.localScale = Vector3.one;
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

                                    });
                                    // The sound is played right after the muzzle effect is
                                    // requested, without waiting for the pool to deliver it.
                                    PlaySkillSound(firePos);
                            });

                            // The next missile is started right after the bullet is requested,
                            // outside the pool callback. The spacing therefore depends only on the
                            // delay and the loads, not on when the bullet object arrives.
                            fireIndex++;
                            GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));

                        }, true);
                        }, true);
                    }, true);
                }, true);

            }
            // One fixed-update wait before this coroutine ends.
            yield return new WaitForFixedUpdate();
        }

    }

    //通过皮肤技能得到上面挂的jet
    private RocketTechnical getRocketTech()
    {
        // Returns the first technology whose template skin_skill equals this skill's ID, but only
        // if it is a RocketTechnical. Otherwise it returns null.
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
    public override void Fire(long aimedUser)
    {
        //确保当前是发射技能的用户
        if (IsCurrentUser)
        {
            RocketTechnical currentTechnology = getRocketTech();
            if (currentTechnology != null)//当前科技皮肤 等于当前技能的科技皮肤
            {
                t_tank_skill_templete skillTemplate = GetSkillTemplate();
                FireParamInfo fireParamInfo = new FireParamInfo();//发射信息集合类
                fireParamInfo.ShotID = System.Guid.NewGuid().ToString();
                fireParamInfo.FireSkill = this.SkillID;

                // The salvo's FirePos and FireTargetPos come from the position current before the
                // loop, even though each missile then moves on to a later position.
                Transform firePos = currentTechnology.TransformFirePositionList[(int)_curFirePosIndex];//当前被选中要发射的飞机外挂的位置对象

                fireParamInfo.FirePos = firePos.position;//确定开炮的家炮的位置
                // The target point is worked out by GetFireTargetPostion from the chosen
                // position's point and its forward direction.
                fireParamInfo.FireTargetPos = GetFireTargetPostion(firePos.position, firePos.forward); //确定开炮的目标点的位置	

                fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();


                //根据skill_attack_num。开几发子弹
                for (int i = 0; i < skillTemplate.skill_attack_num; i++)
                {
                    MissileFireParamInfo missileParamInfo = new MissileFireParamInfo();
                    missileParamInfo.IsAimedUser = true;//是否是普通瞄准直线技能类型
                    missileParamInfo.TrackedUserID = aimedUser;//瞄准的目标坦克		
                    // Encodes the position as a percentage. With 4 positions, index 1 gives (2 /
                    // 4) × 100 = 50, which beginFire decodes back to index 1. With 3 positions,
                    // index 0 gives 33.3, stored as 33.
                    missileParamInfo.FireBarrelIndex = (byte)(((_curFirePosIndex + 1) / currentTechnology.TransformFirePositionList.Count) * 100);	//开火的炮口 百分比
                    //随机落点
                    missileParamInfo.MissileParam1 = (byte)UnityEngine.Random.Range(1, 101);
                    //随机落点
                    missileParamInfo.MissileParam2 = (byte)UnityEngine.Random.Range(1, 101);

                    fireParamInfo.MissileFireParamInfoList.Add(missileParamInfo);
                    // Steps to the next position for each missile. With 3 positions, 4 missiles
                    // and a start at 0, the missiles use 0, 1, 2, 0 and the next salvo starts at
                    // 1.
                    _curFirePosIndex = getNextFirePosIndex(_curFirePosIndex, currentTechnology);


                }

                Fire(fireParamInfo);

            }

            base.Fire(aimedUser);
        }


    }

    private float getNextFirePosIndex(float curFirePosIndex,RocketTechnical rocketTechnical)
    {
        // Adds one and wraps to 0 once it reaches the list count. For example, 2 with 3 positions
        // becomes 0.
        float index = curFirePosIndex;
        index++;
        if (index >= rocketTechnical.TransformFirePositionList.Count)
        {
            index = 0;
        }
        return index;
    }
}
