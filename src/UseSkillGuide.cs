/*
 * Battle guide step that teaches using a skill. Begining disables the prop buttons and shows a
 * tip. Clicking next shows the UseSkill aim point. OnAimPoint then freezes the tank and reveals
 * the skill button. The first UseSkillRecieve plays the kill, restores controls and schedules End.
 * End sets progress to 0.84, then removes this step from BattleController's queue and starts the
 * next one.
 */
using System.Collections;
using UnityEngine;


public class UseSkillGuide : INewbieGuide
{

    public NewbieGuideBattleController BattleController;


    /// <summary>
    /// Guards UseSkillRecieve so its effects run only once per instance.
    /// </summary>
    private bool isUserSkill = true;

    #region 实现INewbieGuide的接口...

    public void Begining()
    {
        UseSkilTip();
    }

    public void End()
    {
        // The step log is sent only when battle teaching was not opened from the lobby tips
        // window.
        if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching == false)
        {
            SendLog();
        }
        BattleController.SetProgressValue(0.84f);

        BattleController.StartCoroutine(skillGuideEnd());
    }
    #endregion

    #region 开始引导

    public void UseSkilTip()
    {
        // Each prop collider under the container is disabled so only the guided action is possible
        // until UseSkillRecieve enables them again.
        BattleController.ProgressBarDes.text = string.Empty;

        for (int i = 0; i < BattleController.DaoJvContainer.transform.childCount; i++)
        {
            BattleController.DaoJvContainer.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
        }
        string content = "Newbie_TipsWindow11".Translate();


        BattleController.TipWindowDes.text = content;
        BattleController.TipsWindow.gameObject.SetActive(true);
        BattleController.ShowGuideTipCirle(GuideTipCirle.None);
        // EventDelegate.Set replaces any earlier handler, so one click only closes the tip,
        // disables the attack button and shows the aim point.
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, delegate()
        {
            BattleController.SetPrograssDes("Newbie_ProgressBar8".Translate());
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = false;
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(
                NewbieGuideAimPoint.UseSkill);
        });
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.UsePropAndSkill);
    }

    public void OnAimPoint()
    {
        // Movement is turned off before AnalyzUserInput runs, so the tank stops at the aim point
        // while the skill button appears.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.IsAllowedTankAction = false;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.AnalyzUserInput();
        BattleController.SetPrograssDes("Newbie_ProgressBar7".Translate());
        BattleController.ShowGuideTipCirle(GuideTipCirle.SkillAttack);
        BattleController.BtnSkillAttack.gameObject.SetActive(true);
    }

    #endregion

    public void UseSkillRecieve()
    {
        if (isUserSkill)
        {
            isUserSkill = false;

            // The argument is passed as it stands, and the matching other player, if found, plays
            // its death effect.
            BattleController.ShowOrHideOtherTank(-1000);

            OtherPlayerBattleController p =
                GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Find(
                    other => other.UserID == GameSystem.Instance.NewbieGuideManager.OneOtherID);
            if (p != null)
                p.PlayDeadEffect();
            BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = true;
            BattleController.ShowGuideTipCirle(GuideTipCirle.None);
            for (int i = 0; i < BattleController.DaoJvContainer.transform.childCount; i++)
            {
                BattleController.DaoJvContainer.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }
            // Controls return here, but End runs only after waitEnd's delays: 1s until the popup
            // shows, 0.5s more until End, then 0.5s until it hides.
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.IsAllowedTankAction = true;
            BattleController.StartCoroutine(waitEnd());
            
        }
    }


    private IEnumerator waitEnd()
    {
        yield return new WaitForSeconds(1f);
        BattleController.SetDadePiaoliangVisible(true);
        yield return new WaitForSeconds(0.5f);
        End();
        yield return new WaitForSeconds(0.5f);
        BattleController.SetDadePiaoliangVisible(false);
    } 

    private IEnumerator skillGuideEnd()
    {
        yield return new WaitForSeconds(0.6f);
         
        // This assumes the current step is at the head of the queue, and another step must remain,
        // because Queue.Peek throws when the queue is empty.
        BattleController.NewbieGuideStepList.Dequeue();

        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();

        BattleController.CurrentGuideStep.Begining();

    }

    /// <summary>
    /// The count drops by one and the label is refreshed. For example, a count of 1 becomes 0 and
    /// shows "0", and because it is at or below 0, SetSkillAttack is called.
    /// </summary>
    public void SetSkillCount()
    {
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount--;
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.BtnSkillAttackCount.text = GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount.ToString();
        if (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SkillAttackCount <= 0)
        {
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetSkillAttack();
        }
    }

    public void SendLog()
    {
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.UsePropAndSkill);
    }
}
