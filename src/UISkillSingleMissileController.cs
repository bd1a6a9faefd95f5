/*
 * Builds fire parameters for a single homing-missile skill. The shot-level target is a raycast
 * straight ahead of the current barrel, but each missile entry chooses its own guidance. It tracks
 * a user when one is aimed or found ahead and the template has skill_lock == 1; otherwise it flies
 * to a ground point just beyond attack range. Entries also carry two random bytes and the barrel
 * percentage, and the barrel index advances per entry before the base controller fires.
 */
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 单颗追尾导弹技能
/// </summary>
public class UISkillSingleMissileController : UITankSkillItemController
{
    /// <summary>
    /// Barrel for the next missile. It persists across shots and wraps through GetNextFirePosIndex.
    /// </summary>
    private byte _curFirePosIndex;

    /// <summary>
    /// 开火
    /// </summary>
    public override void OnFire(FireParamInfo fireParamInfo)
    {
        var firePostionTransform = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[_curFirePosIndex];
        fireParamInfo.FirePos = firePostionTransform.position;

        // Uses the barrel's own forward direction, not the aim point, for the shot-level target.
        fireParamInfo.FireTargetPos = GetFireTargetPostion(firePostionTransform.position, firePostionTransform.forward);

        //正前方命中的用户
        UserBattleBaseInfo hitableUser = null;
        Vector3 hitablePos = Vector3.zero;
        bool isHitUser = false;

        //如果瞄准到敌人，则锁定敌人
        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack
            && GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedBattleItem is UserBattleBaseInfo
            )
        {
            isHitUser = true;
            hitableUser = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedBattleItem as UserBattleBaseInfo;
            hitablePos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
        }
        else
        {
            // Without an aimed user, asks the battle controller for a user ahead within attack
            // distance. The callback stores the user and hit point, and the returned bool decides
            // whether the lock branch below is taken.
            isHitUser =
                GameSystem.Instance.CurGameLevelInfo.BattleController.TryGetCurPlayerForwardHitableUser(
                    GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance,
                    (user,pos) =>
                    {
                        hitableUser = user;
                        hitablePos = pos;
                    });
        }
        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        var skillTemplete = Skill.GetSkillTemplate();

        for (int i = 0; i < skillTemplete.skill_attack_num; i++)
        {
            var missileFireParamInfo = new MissileFireParamInfo();

            //击中了敌人，并且需要锁定
            if (isHitUser && skillTemplete.skill_lock == 1)
            {
                // A reported hit with no user object falls back to flying at the hit position
                // instead of tracking anyone.
                if (hitableUser != null)
                {
                    missileFireParamInfo.IsAimedUser = true;

                    var trackedUserID = hitableUser.UserID;
                    missileFireParamInfo.TrackedUserID = trackedUserID;
                }
                else
                {
                    missileFireParamInfo.IsAimedUser = false;
                    missileFireParamInfo.AimedPos = hitablePos;
                }
            }
            //没有击中敌人，或者不需要锁定
            else
            {
                //发射点之前的距离
                var attackDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance + 1;
                //发射点前方攻击距离加1米处,y轴为0
                var tempFireForwardPos = firePostionTransform.position + firePostionTransform.rotation*Vector3.forward*attackDistance;
                tempFireForwardPos.y = 0;

                missileFireParamInfo.IsAimedUser = false;
                missileFireParamInfo.AimedPos = tempFireForwardPos;
            }

            var firePosIndex = _curFirePosIndex;
            // One-based barrel percentage: index 2 of 4 barrels gives (3/4)*100 = 75.
            missileFireParamInfo.FireBarrelIndex = (byte)((firePosIndex + 1.0f)
                                                           /
                                                           (GameSystem.Instance.CurGameLevelInfo.BattleController
                                                                .CurrentPlayerBattleController.
                                                                TransformFirePositionList.Count) * 100);

            // Random.Range with int arguments excludes the upper bound, so both params fall in
            // 1..100 and fit in a byte.
            missileFireParamInfo.MissileParam1 = (byte) Random.Range(1, 101);
            missileFireParamInfo.MissileParam2 = (byte) Random.Range(1, 101);

            fireParamInfo.MissileFireParamInfoList.Add(missileFireParamInfo);
            _curFirePosIndex = GetNextFirePosIndex(_curFirePosIndex);
        }

        base.OnFire(fireParamInfo);
    }
}
