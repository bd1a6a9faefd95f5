/*
 * Fires a volley of ordinary bullets, one per entry in the shot's MissileFireParamInfoList. Fire
 * stores the parameters through the base class, resets the user's rocket technology count and
 * starts a coroutine for entry 0. Each step waits the per-shot interval, loads the bullet and
 * effect assets in sequence, spawns one pooled bullet and then starts a fresh coroutine for the
 * next entry, so the volley advances only as the asset callbacks arrive. Every step first checks
 * IsCanFire, so death, leaving battle or a newer Fire ends the shots that remain.
 */
using Net.Model;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 多炮弹
/// </summary>
public class SkillMultipleBulletAttack : SkillBase
{
    /// <summary>
    /// 发射技能
    /// </summary>
    public override void Fire(FireParamInfo fireParamInfo)
    {
        base.Fire(fireParamInfo);

        //重置发射火箭科技数量
        ResetRocketTechShootNum();

        // The coroutine runs on the game's base controller, since this skill is a plain object;
        // the chain ends once the list is exhausted.
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    /// <summary>
    /// 开始射击
    /// </summary>
    /// <param name="fireParamInfo"></param>
    /// <param name="fireIndex"></param>
    private IEnumerator beginFire(FireParamInfo fireParamInfo, byte fireIndex)
    {
        // Without a firing user, the whole volley ends silently.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (fireUser == null)
        {
            yield break;
        }

        if (IsCanFire(fireParamInfo))
        {
            Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();
            //射击指针
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                //填充弹夹后要冷却一段时间
                if (skillTemplate.skill_shootCD_single > 0 && fireIndex != 0)
                {
                    // The interval is in milliseconds and applies only between shots. For example,
                    // 150 gives a 0.15 s pause before every shot after the first, and 0 fires them
                    // back to back.
                    yield return new WaitForSeconds(skillTemplate.skill_shootCD_single / 1000f);
                }

                Net.Model.t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();

                // The four loads are nested, so the spawn runs only after all four answer; their
                // success flags and returned objects are not used, and the bullet and effects are
                // later taken from the object pool by ID.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, UnityEngine.Object bulletObj) =>
                {
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, UnityEngine.Object fireEffectObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, UnityEngine.Object exploteEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, UnityEngine.Object exploteOnTankEffectObj) =>
                            {
                                // fireIndex is captured by the lambdas and is incremented only
                                // after this entry has been used.
                                MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];

                                //如果是robot，并且需要设置转动，则将炮座转到目标方向
                                if (fireIndex == 0 && fireUser is RobotPlayerBattleController && missileParamInfo.IsAimedUser)
                                {
                                    // Only a robot's first aimed shot turns the turret straight at
                                    // its tracked target; if the target is missing, the return
                                    // below ends the volley, because the next step is never
                                    // started.
                                    UserBattleBaseInfo targetUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);

                                    if (targetUser != null)
                                    {
                                        Vector3 relativeDir = targetUser.PlayerContainer.position - fireUser.PlayerContainer.position;
                                        relativeDir.y = 0;
                                        fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(relativeDir);
                                    }
                                    else
                                    {
                                        Logger.Log("没找到要瞄准的robot:" + missileParamInfo.TrackedUserID);
                                        return;
                                    }
                                }

                                // FireBarrelIndex is a percentage mapped to a 1-based muzzle, e.g.
                                // 50 with 4 muzzles gives 2; a value of 0 maps to the first muzzle.
                                int fireIndex2 = Mathf.Max(1, Mathf.CeilToInt(missileParamInfo.FireBarrelIndex / 100f * fireUser.TransformFirePositionList.Count));

                                //播放射击动画
                                fireUser.PlayFireAnimation(fireIndex2);

                                // fireIndex2 is 1-based, hence the - 1 when picking the muzzle
                                // transform.
                                Transform transFirePos = fireUser.TransformFirePositionList[fireIndex2 - 1];

                                //射击者的坐标
                                Vector3 firePos = transFirePos.position;

                                #region 计算炮弹的方向

                                float attackDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;
                                // The default target is attackDistance units ahead along the
                                // muzzle's forward axis, dropped to y 0.
                                Vector3 defaultToPos = transFirePos.TransformPoint(0, 0, attackDistance);
                                defaultToPos.y = 0;
                                Vector3 toPos = defaultToPos;
                                //主玩家根据瞄准系统判断
                                if (fireUser.FighterStatus.IsCurrentPlayer)
                                {
                                    // The local player fires at the aim controller's world point
                                    // only when it reports a valid attack, otherwise at the
                                    // default point.
                                    if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack)
                                    {
                                        toPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
                                    }
                                    else
                                    {
                                        toPos = defaultToPos;
                                    }
                                }
                                //上行敌方用户或robot
                                else
                                {
                                    //非robot的首发用记录的坐标发射
                                    if (fireIndex == 0 && !(fireUser is RobotPlayerBattleController))
                                    {
                                        // The first shot of another human player replays the
                                        // positions recorded in the shot parameters; later shots
                                        // and every robot shot use the muzzle and the default
                                        // point.
                                        firePos = fireParamInfo.FirePos;
                                        toPos = fireParamInfo.FireTargetPos;
                                    }
                                }
                                // Velocity is the unit direction from muzzle to target scaled by
                                // skill_bullet_speed, and the bullet is turned to face it.
                                Vector3 fireSpeed = (toPos - firePos).normalized * skillTemplate.skill_bullet_speed;
                                #endregion

                                //创建炮弹
                                GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID, delegate(GameObject bullet)
                                {
                                    // The bullet stays inactive while it is parented, placed and
                                    // rotated, and is enabled only afterwards.
                                    bullet.SetActive(false);
                                    bullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                    bullet.transform.position = firePos;
                                    bullet.transform.localScale = Vector3.one;

                                    bullet.transform.rotation = Quaternion.LookRotation(fireSpeed);
                                    bullet.SetActive(true);

                                    // Each borrow adds a CommonAttackBullet whose validity flag
                                    // comes from CheckIsAttackValid, which is true only for the
                                    // local user.
                                    CommonAttackBullet linearMissileController = bullet.AddComponent<CommonAttackBullet>();

                                    linearMissileController.IsAttackValid = CheckIsAttackValid();
                                    linearMissileController.IsCommonSkillFire = IsCommonSkill;
                                    linearMissileController.FireUserID = UserID;
                                    linearMissileController.FireSpeed = fireSpeed;
                                    linearMissileController.ShotID = fireParamInfo.ShotID;
                                    linearMissileController.FirePosition = firePos;


                                    EffectController ec = bullet.GetComponent<EffectController>();
                                    if (ec)
                                    {
                                        ec.IsAutoDestroy = false;
                                        ec.Play();
                                    }
                                    linearMissileController.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                    linearMissileController.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                    //炮弹发射特效(检查是否播放)
                                    bool isPlayFireEff = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);

                                    //单发炮弹只有当前炮弹的枪口能播放发射特效
                                    if (isPlayFireEff && skillTemplate.skill_shootCD_single == 0)
                                    {
                                        // In a simultaneous volley (interval 0), only the first
                                        // entry that uses a given barrel index plays the muzzle
                                        // effect, because Find returns the earliest match.
                                        MissileFireParamInfo m = fireParamInfo.MissileFireParamInfoList.Find(para => para.FireBarrelIndex == missileParamInfo.FireBarrelIndex);
                                        isPlayFireEff = (m == missileParamInfo);
                                    }

                                    //大炮模式下只有主坦克发射时才播射击粒子特效
                                    if (isPlayFireEff && fireUser.FighterStatus.IsCurrentPlayer)
                                    {
                                        // For the local player, the effect is further limited to
                                        // normal aim mode.
                                        isPlayFireEff = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.NormalAim;
                                    }

                                    if (isPlayFireEff)
                                    {
                                        GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, delegate(GameObject fireEffect)
                                        {
                                            if (fireEffect)
                                            {
                                                fireEffect.transform.parent = transFirePos;
                                                fireEffect.transform.localPosition = Vector3.zero;
                                                fireEffect.transform.localRotation = Quaternion.identity;
                                                fireEffect.transform.localScale = Vector3.one;
                                                // The effect sits at the muzzle but is turned toward
                                                // a point 1000 units ahead of the turret.
                                                fireEffect.transform.LookAt(fireUser.TankTurretContainer.TransformPoint(Vector3.forward * 1000));
                                                fireEffect.gameObject.SetActive(true);
                                                EffectController ec2 = fireEffect.GetComponent<EffectController>();
                                                if (ec2)
                                                {
                                                    ec2.IsAutoDestroy = false;
                                                    ec2.AutoGiveBackPool();
                                                    ec2.Play();
                                                }
                                            }
                                        });
                                    }

                                });

                                // The sound and the next step follow right after the borrow
                                // request rather than inside its callback.
                                PlaySkillSound(firePos);

                                //设置下一次射击开始射击
                                fireIndex++;

                                // The next entry runs in a new coroutine, so this step's final
                                // wait does not hold it back.
                                GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                            }, true);
                        }, true);
                    }, true);
                }, true);


            }

            // The step ends after one fixed update; the following shot is driven by the coroutine
            // started in the load callback.
            yield return new WaitForFixedUpdate();

        }
    }
}
