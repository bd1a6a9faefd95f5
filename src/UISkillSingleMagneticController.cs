/*
 * Fills fire parameters for a single magnetic-bomb skill. The shot starts at the current barrel
 * and aims at the aimed world position or, with no attackable target, at a raycast result along
 * the turret's flattened forward line. Unlike the laser, entries never carry an aimed user or
 * AimedPos; only the shot-level FireTargetPos and each entry's barrel percentage are set before
 * the base controller fires.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单颗磁场炸弹技能
/// </summary>
public class UISkillSingleMagneticController : UITankSkillItemController
{
    /// <summary>
    /// Barrel index carried over between shots; it wraps to 0 after the last barrel.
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
            var tempFireForwardPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, attackDistance);
            tempFireForwardPos.y = 0;
            //发射点前方障碍物的位置
            fireParamInfo.FireTargetPos = GetFireTargetPostion(firePostionTransform.position,
                tempFireForwardPos - firePostionTransform.position);
        }

        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        var skillTemplete = Skill.GetSkillTemplate();

        for (int i = 0; i < skillTemplete.skill_attack_num; i++)
        {
            var missileFireParamInfo = new MissileFireParamInfo();
            // Entries are never aimed at a user, even when the aim controller has a target.
            missileFireParamInfo.IsAimedUser = false;

            var firePosIndex = _curFirePosIndex;

            // With 3 barrels, indices 0, 1 and 2 give 33, 66 and 100 once the float result is
            // truncated to a byte.
            missileFireParamInfo.FireBarrelIndex = (byte)((firePosIndex + 1.0f)
                                                           /
                                                           GameSystem.Instance.CurGameLevelInfo.BattleController
                                                               .CurrentPlayerBattleController.
                                                               TransformFirePositionList.Count * 100);

            fireParamInfo.MissileFireParamInfoList.Add(missileFireParamInfo);

            _curFirePosIndex = GetNextFirePosIndex(_curFirePosIndex);
        }

        base.OnFire(fireParamInfo);
    }
}
