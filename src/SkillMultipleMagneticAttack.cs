/*
 * Fires a volley of magnetic shots by chaining one coroutine per shot. Fire starts beginFire at
 * index 0. Each call waits the per-shot cooldown, loads the bullet and three effect resources in
 * nested callbacks, then spawns a pooled bullet carrying a MagneticAttackBullet and starts the
 * next beginFire. An aimed shot is given the tracked player as AimedUser; any other shot gets the
 * server-given aimed position. A shot not aimed at a player is skipped, with the index still
 * advancing, whenever the forward player search finds anyone. The chain ends when the shooter is
 * gone, IsCanFire fails, or the index reaches the parameter list's count.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// 连续磁爆发射：磁暴弹
/// </summary>
public class SkillMultipleMagneticAttack : SkillBase {
    public SkillMultipleMagneticAttack() {
    }

    /// <summary>
    /// Fire returns right away; the shots are spread over later frames as coroutines hosted on
    /// GameBaseController.
    /// </summary>
    public override void Fire(FireParamInfo fireParamInfo) {
        base.Fire(fireParamInfo);
        ResetRocketTechShootNum();
        GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, 0));
    }

    private IEnumerator beginFire(FireParamInfo fireParamInfo, byte fireIndex) {
        // Each call handles the single shot at fireIndex; looking the shooter up per shot ends the
        // volley once it has left.
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (fireUser == null)
        {
            yield break;
        }

        // IsCanFire is checked anew for every shot, so the volley can stop partway.
        if (IsCanFire(fireParamInfo))
        {
            Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();
            // The parameter list sets the shot count and supplies each shot's aim.
            if (fireIndex < fireParamInfo.MissileFireParamInfoList.Count)
            {
                if (skillTemplate.skill_shootCD_single > 0)
                {
                    if (fireIndex == 0)
                    {
                    }
                    else
                    {
                        // The cooldown is in milliseconds and precedes every shot but the first,
                        // e.g. 400 gives 0.4 seconds; zero or less fires the shots without delay.
                        yield return new WaitForSeconds(skillTemplate.skill_shootCD_single / 1000.0f);
                    }
                }

                //加载资源
                Net.Model.t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();
                // The four resources load one after another, each inside the previous callback,
                // and their success flags are not checked; the shot is built only after the last
                // load returns.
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
                                    float attackDistance = curFireUser.FighterStatus.UserPropsInfo.AttackDistance;
                                    float searchRange = 60;
                                    // The search takes a range of 60 and the shooter's attack
                                    // distance; its result is used only to decide whether this
                                    // shot fires.
                                    System.Collections.Generic.List<UserBattleBaseInfo> userList = GameSystem.Instance.CurGameLevelInfo.BattleController.GetCurPlayerForwardUserList(searchRange, attackDistance);
                                    MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];
                                    // A shot fires if it is aimed at a player or if the search
                                    // found nobody; otherwise no bullet is spawned, yet the index
                                    // still advances below.
                                    if (missileParamInfo.IsAimedUser || userList.Count == 0)
                                    {
                                        // The 1-based barrel number drives both the animation and
                                        // the fire position, hence the minus one.
                                        byte curFireBarrelIndex = GetFireBarrelIndex(fireIndex);
                                        fireUser.PlayFireAnimation(curFireBarrelIndex);
                                        Transform firePosTrans = fireUser.TransformFirePositionList[curFireBarrelIndex - 1];
                                        Vector3 firePos = firePosTrans.position;

                                        GameSystem.Instance.ObjectPoolManager.TakeObj(skillResTemplate.bullet_ID, (GameObject bullet) =>
                                            {
                                                bullet.transform.position = firePos;
                                                bullet.transform.localScale = Vector3.one;
                                                // The bullet copies the turret's current rotation
                                                // rather than a direction computed from the target.
                                                bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
                                                bullet.gameObject.SetActive(true);
                                                MagneticAttackBullet magneticBullet = bullet.AddComponent<MagneticAttackBullet>();
                                                magneticBullet.IsAttackValid = CheckIsAttackValid();
                                                magneticBullet.IsCommonSkillFire = IsCommonSkill;
                                                magneticBullet.FireUserID = UserID;
                                                magneticBullet.ShotID = fireParamInfo.ShotID;
                                                magneticBullet.FirePosition = firePos;
                                                magneticBullet.FireDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID).FighterStatus.UserPropsInfo.AttackDistance;
                                                // The aimed position is the default target and also
                                                // sets the muzzle flash direction.
                                                Vector3 fireTargetPos = missileParamInfo.AimedPos;
                                                if (missileParamInfo.IsAimedUser)
                                                {
                                                    UserBattleBaseInfo aimedUserInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
                                                    if (aimedUserInfo == null)
                                                    {
                                                        Logger.Log("没找到要瞄准的player:" + missileParamInfo.TrackedUserID);
                                                        // Returning here leaves only this pool callback: the
                                                        // bullet is already active with its component but
                                                        // gets no parent, effect IDs, muzzle flash or sound,
                                                        // and the next shot is still scheduled below.
                                                        return;
                                                    }
                                                    // An aimed shot is given the tracked player instead
                                                    // of a FireTargetPosition, and the flash points at
                                                    // that player's current position.
                                                    magneticBullet.AimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
                                                    fireTargetPos = magneticBullet.AimedUser.PlayerContainer.position; ;
                                                }
                                                else
                                                {
                                                    magneticBullet.FireTargetPosition = missileParamInfo.AimedPos;
                                                }
                                                // Parenting after setting the world position keeps
                                                // the bullet where it was placed and makes it move
                                                // with the barrel.
                                                bullet.transform.parent = firePosTrans;
                                                magneticBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
                                                magneticBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

                                                // The muzzle flash requires at least the Fast
                                                // quality level, and for the current player also
                                                // normal aim mode.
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
                                    }

                                    // The next shot is started right after the pool request,
                                    // without waiting for its callback, and also after a skipped
                                    // shot.
                                    fireIndex++;
                                    GameSystem.Instance.GameBaseController.StartCoroutine(beginFire(fireParamInfo, fireIndex));
                                }, true);
                            }, true);
                        }, true);
                    }, true);
            }
            // This coroutine ends after one fixed update; the chain continues only through the
            // load callback above.
            yield return new WaitForFixedUpdate();
        }
    }
}
