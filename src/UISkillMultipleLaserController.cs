/*
 * Fills in the fire parameters for a multi-laser skill. The origin is the first barrel, and the
 * target is the aimed point or, failing that, a ground point straight ahead of the turret at
 * attack distance. It then adds one entry per skill_attack_num, all aimed at that same point, and
 * passes them to the base OnFire.
 */
using UnityEngine;



using System;

using System.Collections.Generic;
using System.Linq;


public class UISkillMultipleLaserController : UISkillBaseController
{

    public override void OnFire(FireParamInfo fireParamInfo)
    {
        Transform firePosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[0];

        fireParamInfo.FirePos = firePosition.position;



        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack)
        {
            fireParamInfo.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimedWorldPos;
        }
        else
        {
            float targetPosDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
            Vector3 targetPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, targetPosDistance);
            targetPos.y = 0;
            fireParamInfo.FireTargetPos = GetFireTargetPostion(firePosition.position, targetPos - firePosition.position);
        }


        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();

        Net.Model.t_tank_skill_templete curSkill = Skill.GetSkillTemplate();
        for (int i = 0; i < curSkill.skill_attack_num; i++)
        {
            MissileFireParamInfo mfp = new MissileFireParamInfo();
            // Each laser is marked as aimed at a user only when the aim controller reports that an
            // attack is possible.
            mfp.IsAimedUser = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.IsCanAttack;
            int curFvalue = i;

            // The first shots use barrels in order and any extra shots pick a barrel at random;
            // Random.Range with ints excludes the maximum. With 2 barrels and 3 shots, the barrels
            // are 0, 1, then 0 or 1.
            if (i < GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.Count)
            {
                curFvalue = (byte)i;
            }
            else
            {
                curFvalue = (byte)UnityEngine.Random.Range(0, GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.Count);
            }
            //炮管索引
            mfp.FireBarrelIndex = (byte)(((float)(curFvalue + 1) / (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.Count)) * 100);

            //以敌方实物为目标点
            mfp.AimedPos = fireParamInfo.FireTargetPos;


            fireParamInfo.MissileFireParamInfoList.Add(mfp);
        }

        base.OnFire(fireParamInfo);
    }


}
