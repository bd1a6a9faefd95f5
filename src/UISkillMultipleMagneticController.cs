/*
 * Fills in the fire parameters for a multi-shot magnetic skill. The fire target is found along the
 * first barrel's forward direction. For each shot, the users ahead within a 60-wide area and the
 * attack distance are looked up. Depending on skill_attacknum_destination, each shot tracks its
 * own target or cycles through them. With no targets, each shot gets a random ground point in a
 * ±30° arc. Barrel indices follow the same percentage encoding as the other multi-shot skills.
 */
using System.Linq;
using UnityEngine;


using System;
using System.Collections.Generic;

public class UISkillMultipleMagneticController : UISkillBaseController
{
    public override void OnFire(FireParamInfo fireParamInfo)
    {
        MissileFireParamInfo mfp = null;
        fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();

        Transform firePosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList[0];

        fireParamInfo.FirePos = firePosition.position;
        fireParamInfo.FireTargetPos = GetFireTargetPostion(firePosition.position, firePosition.forward);


        // The same width is passed to GetCurPlayerForwardUserList and used as the ±30° spread for
        // random shots.
        float attackWidth = 60;
        Net.Model.t_tank_skill_templete curSkill = Skill.GetSkillTemplate();
        for (int i = 0; i < curSkill.skill_attack_num; i++)
        {
            mfp = new MissileFireParamInfo();

            float attackDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(Skill.UserID).FighterStatus.UserPropsInfo.AttackDistance;
            // The target list is fetched again for every shot, inside the loop.
            List<UserBattleBaseInfo> mergedTargetInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetCurPlayerForwardUserList(attackWidth, attackDistance);

            if (mergedTargetInfo.Count > 0)
            {
                switch (curSkill.skill_attacknum_destination)
                {
                    // One target per shot: shots beyond the number of targets are left untracked.
                    case 1://一次攻击多辆坦克
                        if (i < mergedTargetInfo.Count)
                        {
                            mfp.IsAimedUser = true;
                            long _userID = mergedTargetInfo[i].UserID;
                            mfp.TrackedUserID = _userID;
                        }
                        else
                        {
                            mfp.IsAimedUser = false;
                        }
                        break;

                    // Cycles through the targets; 3 targets and 5 shots give indices 0, 1, 2, 0,
                    // 1. Any other skill_attacknum_destination value leaves the entry at its
                    // defaults.
                    case 2://一次攻击一辆坦克
                        {
                            mfp.IsAimedUser = true;
                            int _index = i % mergedTargetInfo.Count;
                            mfp.TrackedUserID = mergedTargetInfo[_index].UserID;
                        }
                        break;
                }

            }
            else
            {
                //随机角度攻击
                float randX = UnityEngine.Random.Range(-attackWidth / 2, attackWidth / 2);
                Quaternion randQ = Quaternion.LookRotation(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.forward) * Quaternion.Euler(0, randX, 0);

                // The random range runs from a third of the maximum up to the maximum; an attack
                // distance of 30 gives a maximum of 31 and a range from about 10.33 to 31.
                float attackRangeMax = attackDistance + 1;
                float attackRange = UnityEngine.Random.Range(attackRangeMax / 3, attackRangeMax);

                // The point is taken from the fire position along the turret's forward direction,
                // rotated by the random angle, and then flattened to y 0.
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

            fireParamInfo.MissileFireParamInfoList.Add(mfp);
        }
        base.OnFire(fireParamInfo);
    }

}
