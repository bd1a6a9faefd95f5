/*
 * Tank-skill guide, enabled when tank skills unlock. It is passed either by recorded index 60 or
 * by the player already having any upgraded skill. Its screen is fetched lazily and initialised
 * once, and both start and end go through that property, so the screen exists whichever of them
 * runs first.
 */
using Net.Model;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 坦克技能教学
/// </summary>
public class GuideSkill : GuideBaseMar
{
    UIGuideSkill _uiGuideSkill;

    /// <summary>
    /// Fetches the skill screen on first read and calls InitUI only then; later reads return the
    /// cached instance.
    /// </summary>
    public UIGuideSkill UIGuideSkill
    {
        get
        {
            if (_uiGuideSkill == null)
            {
                _uiGuideSkill = GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_Skill) as UIGuideSkill;
                _uiGuideSkill.InitUI();
            }

            return _uiGuideSkill;
        }
    }

    public override int Order
    {
        get { return 40; }
    }

    public override bool IsEnableGuide()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.ModuleUnLockController.IsUnLockTankSkill();
    }

    public override bool IsPassGuide()
    {
        //跳过或者已经购买此技能
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(60) || isCurrentUserHasUpgradeSkill();
    }

    public override void BeginGuide()
    {
        if (!IsEnableGuide())
        {
            return;
        }

        UIGuideSkill.BeginGuide();
        base.BeginGuide();
    }

    public override void EndGuide()
    {
        // Ends the screen before the base end, the reverse of the order the other guides here use.
        UIGuideSkill.OnEndGuide();
        base.EndGuide();
    }

    public override void OnPassGuide()
    {
        base.OnPassGuide();
        GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] { 60 });

    }

    /// <summary>
    /// Ends the guide first and then marks it passed, which also reports index 60.
    /// </summary>
    void OnBtnSkip()
    {
        EndGuide();
        OnPassGuide();
    }
    /// <summary>
    /// Walks every tank the player owns and each of its skill states, and finds each skill's
    /// template by SkillID. A skill counts when its template level is above 0 or its upgrade state
    /// is Waiting or Receiveable; states with no matching template are ignored. For example, a tank
    /// whose only skill has a level-0 template but state Waiting makes this true.
    /// </summary>
    public bool isCurrentUserHasUpgradeSkill()
    {
        bool bHasSkill = false;
        List<t_player_tank_templete> playerTankList = GameSystem.Instance.PlayerInfo.TankList;
        for (int i = 0; i < playerTankList.Count; i++)
        {
            t_player_tank_templete playerTank = playerTankList[i];
            List<SkillStateItemInfo> skiilList = GameSystem.Instance.PlayerInfo.GetTankSkillList(playerTank.id);
            for (int j = 0; j < skiilList.Count; j++)
            {
                SkillStateItemInfo skillItem = skiilList[j];

                t_tank_skill_templete mySkill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find((t_tank_skill_templete p) => { return p.id == skillItem.SkillID; });
                if (mySkill != null)
                {
                    if (mySkill.skill_level > 0 || skillItem.SkillUpgradeState == SkillUpgradeState.Waiting || skillItem.SkillUpgradeState == SkillUpgradeState.Receiveable)
                    {
                        bHasSkill = true;
                        // Leaves only the inner loop; the outer loop keeps going, but the result
                        // can no longer turn false.
                        break;
                    }
                }
            }
        }
        return bHasSkill;
    }

}
