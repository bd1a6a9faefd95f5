/*
 * Builds the fire parameters for a single-bullet skill and hands them to the base item controller,
 * which fires the skill and logs it. The shot starts at the current barrel. It aims at the aimed
 * world position when the aim controller can attack; otherwise the target comes from a raycast
 * along the turret's forward line out to the attack distance. One missile entry is added per
 * skill_attack_num, each tagged with its barrel, and the barrel index advances after each entry.
 */
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

/// <summary>
/// 单颗子弹技能
/// </summary>
public class UISkillSingleBulletController : UITankSkillItemController
{
    /// <summary>
    /// Barrel the next bullet leaves from. It is kept across shots, so successive entries rotate
    /// through TransformFirePositionList via GetNextFirePosIndex.
    /// </summary>
    private byte _curFirePosIndex;

    /// <summary>
    /// 开火
    /// </summary>
    public override void OnFire(FireParamInfo fireParamInfo)
    {
        var skillTemplete = Skill.GetSkillTemplate();
        var firePostionTransform = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[_curFirePosIndex];
        fireParamInfo.FirePos = firePostionTransform.position;

        //如果瞄准到敌人，则朝目标位置开火
        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack)
        {
            fireParamInfo.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
        }
        else
        {
            var attackDistance = 0f;
            //新手引导和教学没有学习侧边栏，使用炮塔距离
            if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
            {
                // In the newbie guide or battle teaching, the range comes from the equipped tank
                // template's p_distance3 instead of the player's fighter props.
                attackDistance = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(j =>
                            j.id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).p_distance3;
            }
            else
            {
                attackDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
            }
            //命中战场玩家和障碍物
            var tempFireForwardPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, attackDistance);
            // Flattens the forward point to ground height before the direction from the barrel is
            // taken.
            tempFireForwardPos.y = 0;
            //发射点前方障碍物的位置
            fireParamInfo.FireTargetPos = GetFireTargetPostion(firePostionTransform.position, tempFireForwardPos - firePostionTransform.position);
        }

        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        for (var i = 0; i < skillTemplete.skill_attack_num; i++)
        {
            var firePosIndex = _curFirePosIndex;
            var missileFireParamInfo = new MissileFireParamInfo();

            // Stores the barrel as a one-based percentage of the barrel count. With 4 barrels,
            // index 0 gives (1/4)*100 = 25 and index 3 gives 100; the index is read before it
            // advances.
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
