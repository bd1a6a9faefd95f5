/*
 * Fills in the fire parameters for a multi-bullet skill and then passes them to the base OnFire.
 * In the guide, each fire uses up one guide skill attack. The origin is the first barrel and the
 * target is the aimed point, or else a ground point straight ahead of the turret at attack range.
 * One entry is added per skill_attack_num, with barrels chosen in turn by GetNextFirePosIndex.
 */
using System.Linq;

using UnityEngine;



using System;

using System.Collections.Generic;


public class UISkillMultipleBulletController : UISkillBaseController
{
    public override void OnFire(FireParamInfo fireParamInfo)
    {

        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
        {
            // The guide counter and its button label drop on each fire; at 0 or below,
            // SetSkillAttack is called.
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount--;
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.BtnSkillAttackCount.text = GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount.ToString();
            if (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount <= 0)
            {
                GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetSkillAttack();
            }
        }


        Net.Model.t_tank_skill_templete curSkill = Skill.GetSkillTemplate();
        Transform firePosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[0];

        fireParamInfo.FirePos = firePosition.position;



        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack)
        {
            fireParamInfo.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
        }
        else
        {
            float targetPosDistance = 0f;
            if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
            {

                // In the guide or in battle teaching, range comes from the equipped tank's
                // template field p_distance3 instead of the player's attack distance.
                targetPosDistance = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(j => j.id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).p_distance3;
            }
            else
            {
                targetPosDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
            }
            // Takes the point at that range along the turret's local z axis and flattens it to y
            // 0. The direction from the barrel to this point is then passed to
            // GetFireTargetPostion.
            Vector3 targetPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, targetPosDistance);
            targetPos.y = 0;
            fireParamInfo.FireTargetPos = GetFireTargetPostion(firePosition.position, targetPos - firePosition.position);
        }


        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        //炮筒发射次序

        byte nextFirePosIndex = 0;
        for (int i = 0; i < curSkill.skill_attack_num; i++)
        {




            byte curFvalue = nextFirePosIndex;
            MissileFireParamInfo mfp = new MissileFireParamInfo();
            //炮管索引
            mfp.FireBarrelIndex = (byte)(((float)(curFvalue + 1) / (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.Count)) * 100);

           
            fireParamInfo.MissileFireParamInfoList.Add(mfp);

            // The barrel for the next bullet comes from GetNextFirePosIndex, not from the loop
            // counter.
            nextFirePosIndex = GetNextFirePosIndex(nextFirePosIndex);
        }


        base.OnFire(fireParamInfo);
    }

}
