/*
 * Fills fire parameters for a single-laser skill the same way the single-bullet skill does, except
 * that range always comes from the player's fighter props. Each missile entry also records whether
 * a target was aimed and the shared target position. Barrels rotate per entry through the
 * inherited GetNextFirePosIndex, and then the base controller fires the skill.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单个激光技能
/// </summary>
public class UISkillSingleLaserController : UITankSkillItemController
{
    /// <summary>
    /// Barrel index for the next laser entry. It persists between shots, so consecutive lasers
    /// alternate barrels.
    /// </summary>
    private byte _curFirePosIndex;

    /// <summary>
    /// 开火
    /// </summary>
    public override void OnFire(FireParamInfo fireParamInfo)
    {
        var firePostionTransform = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[_curFirePosIndex];
        fireParamInfo.FirePos = firePostionTransform.position;

        //如果瞄准到敌人，则朝目标位置开火
        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack)
        {
            fireParamInfo.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
        }
        else
        {
            //命中战场玩家和障碍物
            var attackDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
            // Point attackDistance ahead along the turret's local Z axis, converted to world
            // space.
            var tempFireForwardPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, attackDistance);
            tempFireForwardPos.y = 0;
            //发射点前方障碍物的位置
            fireParamInfo.FireTargetPos = GetFireTargetPostion(firePostionTransform.position, tempFireForwardPos - firePostionTransform.position);
        }

        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        var skillTemplete = Skill.GetSkillTemplate();

        for (var i = 0; i < skillTemplete.skill_attack_num; i++)
        {
            var firePosIndex = _curFirePosIndex;

            var missileFireParamInfo = new MissileFireParamInfo();
            // Every entry gets the same aim flag and the same AimedPos (the FireTargetPos chosen
            // above), so all lasers of one shot head to one point.
            missileFireParamInfo.IsAimedUser = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack;
            // Barrel as (index + 1) / barrel count * 100. For example, index 1 of 2 barrels gives
            // 100 and index 0 gives 50.
            missileFireParamInfo.FireBarrelIndex = (byte) ((firePosIndex + 1.0f)/
                                                           GameSystem.Instance.CurGameLevelInfo.BattleController
                                                               .CurrentPlayerBattleController.
                                                               TransformFirePositionList.Count*100);
            missileFireParamInfo.AimedPos = fireParamInfo.FireTargetPos;

            fireParamInfo.MissileFireParamInfoList.Add(missileFireParamInfo);

            _curFirePosIndex = GetNextFirePosIndex(_curFirePosIndex);
        }

        base.OnFire(fireParamInfo);
    }
}
