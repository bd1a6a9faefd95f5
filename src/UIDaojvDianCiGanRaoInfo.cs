/*
 * Replaces the caller's target list with every living enemy within the skill template's
 * skill_radius of the current player, then passes it to the base OnUseDaojv. Nothing happens while
 * the level is not controllable.
 */
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

public class UIDaojvDianCiGanRaoInfo : UIDaojvItemInfo
{
    public override void OnUseDaojv(List<long> userIDList)
    {
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            userIDList = new List<long>();
            t_tank_skill_templete tempSkill = GetSkillTemplate();
            foreach (OtherPlayerBattleController tmpOpc in GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList)
            {
                if (tmpOpc.FighterStatus.IsLive && !tmpOpc.FighterStatus.IsSameTeam())
                {
                    float distance = Vector3.Distance(tmpOpc.PlayerContainer.position, GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position);
                    // Distance is measured between PlayerContainer positions: with radius 15, an
                    // enemy 12 units away is included and one 20 units away is not.
                    if (distance <= tempSkill.skill_radius)
                    {
                        userIDList.Add(tmpOpc.UserID);
                    }
                }
            }
            base.OnUseDaojv(userIDList);
        }
    }
}
