/*
 * Fires a volley of laser shots, one for each entry in the fire parameter list, by chaining
 * coroutines. Fire starts beginFire at index 0. Each beginFire waits the per-shot cooldown, loads
 * the bullet and three effect resources in nested callbacks, spawns a pooled bullet carrying a
 * LaserAttackBullet, and then starts a new beginFire for the next index. The volley stops when the
 * shooter can no longer be found, IsCanFire fails, the index reaches the list count, or a robot's
 * tracked player is missing. Non-robot shooters take fire position and target from the
 * server-supplied parameters, while robots aim at the tracked player.
 */
using System.Collections;
using UnityEngine;
using Net.Model;


/// <summary>
/// 连续激光发射：激光弹
/// </summary>
public class SkillMultipleLaserAttack : SkillBase {
    public SkillMultipleLaserAttack() {
    }

    /// <summary>
    /// 发射
    /// </summary>
    /// <param name="fireParamInfo">发射参数</param>
    public override void Fire(FireParamInfo fireParamInfo) {
        base.Fire(fireParamInfo);
        ResetRocketTechShootNum();
        // Fire returns at once; the shots follow over later frames as coroutines hosted on
        // GameBaseController, starting at index 0.
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    //递归进行多管发射 激光弹
    IEnumerator beginFire(FireParamInfo fireParamInfo, byte fireIndex)
	{
        // Each call handles exactly one shot, fireIndex, and hands the rest of the volley to a
        // fresh coroutine; because the shooter is looked up on every shot, a shooter removed
        // mid-volley ends it here.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (fireUser == null)
        {
            yield break;
        }

        // IsCanFire is rechecked for each shot, so a volley can stop partway once it fails.
        if (IsCanFire(fireParamInfo))
        {
            // The number of shots comes from the server parameter list; reaching its count ends
            // the chain.
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                t_tank_skill_templete skillTemplate = GetSkillTemplate();
                if (skillTemplate.skill_shootCD_single > 0)
                {
                    if (fireIndex == 0)
                    {//第一发不等待
                    }
                    else
                    {
                        // The cooldown is in milliseconds and is waited before every shot but the
                        // first, e.g. 250 gives 0.25 seconds between shots; a zero or negative
                        // value fires them back to back.
                        yield return new WaitForSeconds(skillTemplate.skill_shootCD_single / 1000.0f);
                    }
                }

                Vector3 fireTargetPos = Vector3.zero;
                Vector3 firePos = Vector3.zero;
                float attackDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;
                // GetFireBarrelIndex yields a 1-based barrel number, hence the minus one when
                // indexing the fire positions.
                byte curFireBarrelIndex = GetFireBarrelIndex(fireIndex);
                Transform firePosTrans = fireUser.TransformFirePositionList[curFireBarrelIndex - 1];
                Vector3 localPos = new Vector3(0, 0, attackDistance);

                // The default target is the point attackDistance units along the barrel's local
                // forward axis, flattened to ground height y = 0.
                Vector3 fireTargetPos_temp = firePosTrans.TransformPoint(localPos);//将相对坐标转换为世界坐标;
                fireTargetPos_temp.y = 0;
                firePos = firePosTrans.position;
                fireTargetPos = fireTargetPos_temp;

                //加载资源
                t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();                
                // The bullet, muzzle flash, wall-hit and tank-hit resources load one after
                // another, each load starting in the previous one's callback; the success flags
                // are not checked, and the shot itself is built only in the innermost callback.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID, null, (bool success, Object bulletObj) =>
                {
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect, null, (bool suc, Object fireEffectObj) =>
                    {
                        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect, null, (bool suc3, Object exploteEffectObj) =>
                        {
                            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect, null, (bool suc4, Object exploteOnTankEffectObj) =>
                            {
                                MissileFireParamInfo missileFireParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];
                                if (fireUser is RobotPlayerBattleController && missileFireParamInfo.IsAimedUser)
                                {
                                    UserBattleBaseInfo aimedUserInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileFireParamInfo.TrackedUserID);
                                    if (aimedUserInfo != null)
                                    {
                                        Vector3 aimedDir = aimedUserInfo.PlayerContainer.position - fireUser.PlayerContainer.position;
                                        // Setting y to 2 replaces the height difference between
                                        // the two tanks with a fixed value before the turret
                                        // rotation is built from this direction.
                                        aimedDir.y = 2;//调整射线高度
                                        if (fireIndex == 0)
                                        {//第一发设置瞄准角度
                                            // Only the first shot turns the turret; later shots
                                            // keep that rotation, which each bullet copies below.
                                            fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(aimedDir);
                                        }
                                        fireTargetPos = aimedUserInfo.PlayerContainer.position;
                                        fireTargetPos.y = 2;//调整射线高度
                                    }
                                    else
                                    {
                                        Logger.Log("没找到要瞄准的robot:" + missileFireParamInfo.TrackedUserID);
                                        // Returning here skips the scheduling at the end of this
                                        // callback, so a missing tracked player ends the whole
                                        // volley.
                                        return;
                                    }
                                }
                                // FireBarrelIndex is scaled as a share of 100 across the barrel
                                // count and rounded up, e.g. 30 with 4 barrels gives ceil(1.2) =
                                // 2; this number drives only the animation, while the bullet's
                                // position comes from curFireBarrelIndex.
                                int animBarrelIndex = Mathf.CeilToInt(missileFireParamInfo.FireBarrelIndex / 100.0f * fireUser.TransformFirePositionList.Count);
                                fireUser.PlayFireAnimation(animBarrelIndex);

                                if (!(fireUser is RobotPlayerBattleController))
                                {//当前玩家服务端先于本地发射，发射位置和目标从服务端拿
                                    // These server values replace both the barrel position and any
                                    // computed target, for every shot of a non-robot volley.
                                    firePos = fireParamInfo.FirePos;
                                    fireTargetPos = fireParamInfo.FireTargetPos;
                                }

                                GameSystem.Instance.ObjectPoolManager.TakeObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                                {
                                    bullet.transform.position = firePos;
                                    bullet.transform.localScale = Vector3.one;
                                    bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
                                    bullet.gameObject.SetActive(true);
                                    LaserAttackBullet laserBullet = bullet.AddComponent<LaserAttackBullet>();
                                    laserBullet.IsAttackValid = CheckIsAttackValid();
                                    laserBullet.IsCommonSkillFire = IsCommonSkill;
                                    laserBullet.FireUserID = UserID;
                                    laserBullet.ShotID = fireParamInfo.ShotID;
                                    laserBullet.FirePosition = firePos;
                                    laserBullet.FireDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;
                                    laserBullet.FireTargetPosition = fireTargetPos;

                                    // Assigning the parent after setting the world position keeps
                                    // the bullet where it was placed and then makes it move with
                                    // the barrel.
                                    bullet.transform.parent = firePosTrans;

                                    laserBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                    laserBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;
                                    // The muzzle flash needs at least the Fast quality level; for
                                    // the current player it is also hidden outside normal aim
                                    // mode.
                                    bool needShowFire = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
                                    if (needShowFire && fireUser.FighterStatus.IsCurrentPlayer)
                                    {
                                        needShowFire = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.NormalAim;
                                    }

                                    if (needShowFire)
                                    {
                                        GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect, (GameObject fireEffect) =>
                                        {
                                            if (fireEffect)
                                            {
                                                fireEffect.transform.parent = firePosTrans;
                                                fireEffect.transform.position = firePos;
                                                fireEffect.transform.localRotation = Quaternion.identity;
                                                fireEffect.transform.localScale = Vector3.one;
                                                // The flash is parented to the barrel first and then
                                                // turned toward the target in world space.
                                                fireEffect.transform.LookAt(fireTargetPos);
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

                                    //播放技能音效
                                    PlaySkillSound(firePos);
                                });
								
								// The next shot is scheduled as soon as the loads finish, without
								// waiting for the pooled bullet callback; its cooldown wait
								// happens at the start of that new coroutine.
								fireIndex ++;
                                GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                            }, true);
                        }, true);
                    }, true);
                }, true);
            }
            // This coroutine then ends after one fixed update; it is reached even when no shot
            // fired, and the chain never continues from here.
            yield return new WaitForFixedUpdate();
        }
    }
}
