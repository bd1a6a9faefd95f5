/*
 * Fills in the fire parameters for a multi-missile skill. The origin is the turret's medium aim
 * point and the target is 1000 units ahead of the turret. The users ahead are looked up once,
 * within a 60-wide area and the attack distance. When skill_lock is 1 and targets exist, missiles
 * track them in order and then at random; otherwise each missile gets a random point in a ±30° arc
 * at a fixed range. Each missile also gets two random parameters from 1 to 100.
 */
using UnityEngine;




using System.Collections.Generic;
using System.Linq;
using System;

public class UISkillMultipleMissileController : UISkillBaseController
{
    
    public override void OnFire(FireParamInfo fireParamInfo)
    {

        Transform firePosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformMediumAimPostion;

        fireParamInfo.FirePos = firePosition.position;
        fireParamInfo.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, 1000);

        float attackDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
        float attackWidth = 60;
        //使用跟踪飞弹，找到锁定用户列表
        List<UserBattleBaseInfo> mergedTargetInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetCurPlayerForwardUserList(attackWidth, attackDistance);



        // Starts at -1 so that the first increment gives target 0.
        int index = -1;

        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        Net.Model.t_tank_skill_templete curSkill = Skill.GetSkillTemplate();
        for (int i = 0; i < curSkill.skill_attack_num; i++)
        {
            MissileFireParamInfo mfp = new MissileFireParamInfo();
            if (mergedTargetInfo.Count > 0 && curSkill.skill_lock == 1)
            {

                mfp.IsAimedUser = true;

                index++;
                int _index = index;
                // Once every target has one missile, the rest pick a target at random; with 2
                // targets and 4 missiles, the picks are 0, 1, then two random ones.
                if (index >= mergedTargetInfo.Count)
                {
                    _index = UnityEngine.Random.Range(0, mergedTargetInfo.Count);
                }
                long _userID = mergedTargetInfo[_index].UserID;
                mfp.TrackedUserID = _userID;
            }
            else
            {

                //随机角度攻击
                float randX = UnityEngine.Random.Range(-attackWidth / 2, attackWidth / 2);
                Quaternion randQ = Quaternion.LookRotation(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.forward) * Quaternion.Euler(0, randX, 0);

                // Untracked missiles land at a fixed range just beyond attack distance, unlike the
                // random range used by the magnetic skill.
                float attackRange = attackDistance + 1;

                Vector3 randPos = fireParamInfo.FirePos + randQ * Vector3.forward * attackRange;
                randPos.y = 0;
                mfp.IsAimedUser = false;
                mfp.AimedPos = randPos;
            }

            int curFvalue = i;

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


            // Random.Range with ints excludes the upper bound, so each value lies from 1 to 100.
            mfp.MissileParam1 = (byte)UnityEngine.Random.Range(1, 101);
            mfp.MissileParam2 = (byte)UnityEngine.Random.Range(1, 101);

            fireParamInfo.MissileFireParamInfoList.Add(mfp);
        }


        base.OnFire(fireParamInfo);
    }
}
