/*
 * Fires skill_attack_num straight bullets in sequence, one coroutine per shot. Fire starts
 * beginFire at index 0. Each call waits the per-shot cooldown, loads the bullet and three effect
 * resources in nested callbacks, computes a velocity from fire point to target, spawns a pooled
 * bullet with a CommonAttackBullet, and then starts the next beginFire. The server parameter list
 * supplies each shot's barrel and, for robots, the first shot's aim. Only the first shot of a
 * non-robot shooter uses the server's fire and target positions; later shots fire straight ahead
 * from the chosen barrel. The muzzle flash shows only for the first listed shot of each barrel.
 */
using System.Collections;
using UnityEngine;



/// <summary>
/// 单发直线炮弹发射,升级（SkillMultipleBulletAttack）用来修改发射数目
/// </summary>
public class SkillSingleBulletAttack : SkillBase {
    public SkillSingleBulletAttack() {
    }

    /// <summary>
    /// 发射
    /// </summary>
    /// <param name="fireParamInfo">发射参数</param>
    public override void Fire(FireParamInfo fireParamInfo) {
        base.Fire(fireParamInfo);
        ResetRocketTechShootNum();
        // Fire returns immediately; the shots follow over later frames as coroutines hosted on
        // GameBaseController.
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    IEnumerator beginFire(FireParamInfo fireParamInfo, byte fireIndex) {
        // Each call fires the single shot at fireIndex; a shooter that cannot be found stops the
        // chain before any wait.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (fireUser == null)
        {
            yield break;
        }

        // IsCanFire is rechecked before every shot, so the volley can stop partway.
        if (IsCanFire(fireParamInfo))
        {
            Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();
            // The count comes from the skill template, yet fireIndex also indexes
            // MissileFireParamInfoList below, so that list needs at least skill_attack_num
            // entries.
            if (fireIndex < skillTemplate.skill_attack_num)
            {
                if (skillTemplate.skill_shootCD_single > 0)
                {
                    if (fireIndex == 0)
                    {
                    }
                    else
                    {
                        // The cooldown is converted from milliseconds to seconds and waited before
                        // each shot but the first, e.g. 200 gives 0.2 seconds; zero or less fires
                        // the shots without delay.
                        yield return new WaitForSeconds(skillTemplate.skill_shootCD_single / 1000.0f);
                    }
                }

                //加载资源
                Net.Model.t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();
                // The four loads run one after another inside each other's callbacks, with the
                // success flags unchecked; the shot is built once the last one returns.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, Object bulletObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, Object fireEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, Object exploteEffectObj) =>
                            {
                                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, Object exploteOnTankEffectObj) =>
                                {
                                    // The player is looked up again here; if it has left by the
                                    // time the loads finish, the volley ends.
                                    UserBattleBaseInfo curFireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
                                    if (curFireUser == null)
                                    {
                                        return;
                                    }
                                    MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];
                                    if (fireIndex == 0)
                                    {
                                        if (fireUser is RobotPlayerBattleController && missileParamInfo.IsAimedUser)
                                        {
                                            // A robot aimed at a player turns its turret only on
                                            // the first shot; the later shots keep that rotation.
                                            SetTankTurretRotation(missileParamInfo);
                                        }
                                    }

                                    // FireBarrelIndex is scaled as a share of 100 across the
                                    // barrel count, rounded up and clamped to at least 1, e.g. 50
                                    // with 3 barrels gives ceil(1.5) = 2 and 0 gives 1; the same
                                    // 1-based number picks the animation and the fire point.
                                    int curFireBarrelIndex = Mathf.Max(1, Mathf.CeilToInt(missileParamInfo.FireBarrelIndex / 100.0f * fireUser.TransformFirePositionList.Count));
                                    fireUser.PlayFireAnimation(curFireBarrelIndex);
                                    Transform firePosTrans = fireUser.TransformFirePositionList[curFireBarrelIndex - 1];
                                    Vector3 firePos = firePosTrans.position;

                                    //瞄准指定地点--射击位置和射击方向
                                    float attackDistance = curFireUser.FighterStatus.UserPropsInfo.AttackDistance;
                                    Vector3 localPos = new Vector3(0, 0, attackDistance);
                                    // The default target lies attackDistance units along the
                                    // barrel's local forward axis, flattened to ground height y =
                                    // 0.
                                    Vector3 fireTargetPos_temp = firePosTrans.TransformPoint(localPos);//将相对坐标转换为世界坐标;
                                    fireTargetPos_temp.y = 0;

                                    Vector3 fireTargetPos = fireTargetPos_temp;

                                    if (fireIndex == 0)
                                    {
                                        // Only the first shot of a non-robot shooter swaps in the
                                        // server's fire and target positions; later shots use the
                                        // barrel and the point ahead of it.
                                        if (!(fireUser is RobotPlayerBattleController))
                                        {//当前玩家服务端先于本地发射，发射位置和目标从服务端拿
                                            firePos = fireParamInfo.FirePos;
                                            fireTargetPos = fireParamInfo.FireTargetPos;
                                        }
                                    }

                                    // The velocity points from fire point to target with length
                                    // skill_bullet_speed, e.g. a target 10 units along +x with
                                    // speed 30 gives (30, 0, 0); the bullet is then turned to face
                                    // along it.
                                    Vector3 fireSpeed = (fireTargetPos - firePos).normalized * skillTemplate.skill_bullet_speed;

                                    GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                                        {
                                            // The pooled bullet is deactivated while it is
                                            // reparented and placed, then reactivated.
                                            bullet.SetActive(false);
                                            // Parenting to the shared BulletContainer rather than
                                            // the barrel lets the bullet travel on its own once
                                            // fired.
                                            bullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                            bullet.transform.position = firePos;
                                            bullet.transform.localScale = Vector3.one;
                                            bullet.transform.rotation = Quaternion.LookRotation(fireSpeed);

                                            bullet.SetActive(true);
                                            CommonAttackBullet commonBullet = bullet.AddComponent<CommonAttackBullet>();
                                            commonBullet.IsAttackValid = CheckIsAttackValid();
                                            commonBullet.IsCommonSkillFire = IsCommonSkill;
                                            commonBullet.FireUserID = UserID;
                                            commonBullet.FireSpeed = fireSpeed;
                                            commonBullet.ShotID = fireParamInfo.ShotID;
                                            commonBullet.FirePosition = firePos;

                                            // The bullet's own effect plays with auto-destroy off;
                                            // unlike the muzzle flash, AutoGiveBackPool is not
                                            // called on it here.
                                            EffectController effectController = bullet.GetComponent<EffectController>();
                                            if (effectController)
                                            {
                                                effectController.IsAutoDestroy = false;
                                                effectController.Play();
                                            }

                                            commonBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                            commonBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                            bool needShowFire = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
                                            if (needShowFire && fireUser.FighterStatus.IsCurrentPlayer)
                                            {
                                                needShowFire = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.NormalAim;
                                            }

                                            if (needShowFire)
                                            {
                                                // Find returns the first entry with this barrel
                                                // index, so the flash shows only when that entry is
                                                // this shot's, e.g. barrel indexes 50, 50, 100 flash
                                                // on shots 0 and 2 but not on shot 1.
                                                MissileFireParamInfo missileParamInfoTemp = fireParamInfo.MissileFireParamInfoList.Find((MissileFireParamInfo parm) =>
                                                {
                                                    return parm.FireBarrelIndex == missileParamInfo.FireBarrelIndex;
                                                });
                                                needShowFire = missileParamInfoTemp == missileParamInfo;

                                                if (needShowFire)
                                                {
                                                    GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, (GameObject fireEffect) =>
                                                    {
                                                        if (fireEffect)
                                                        {
                                                            // The flash also goes under BulletContainer and
                                                            // copies the turret's Euler angles, so it stays
                                                            // where it was placed instead of following the
                                                            // barrel.
                                                            fireEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                                            fireEffect.transform.position = firePos;
                                                            fireEffect.transform.localScale = Vector3.one;
                                                            fireEffect.transform.eulerAngles = fireUser.TankTurretContainer.eulerAngles;
                                                            fireEffect.gameObject.SetActive(true);

                                                            EffectController effectController = fireEffect.GetComponent<EffectController>();
                                                            if (effectController)
                                                            {
                                                                effectController.IsAutoDestroy = false;
                                                                effectController.AutoGiveBackPool();
                                                                effectController.Play();
                                                            }
                                                        }
                                                    });
                                                }
                                            }

                                            //播放技能音效
                                            PlaySkillSound(firePos);
                                        });

                                    // The next shot starts right after the pool request, without
                                    // waiting for its callback.
                                    fireIndex++;
                                    GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                                }, true);
                            }, true);
                        }, true);
                    }, true);
            }
            // This coroutine ends after one fixed update; the chain continues only from the load
            // callback above.
            yield return new WaitForFixedUpdate();
        }
    }
}
