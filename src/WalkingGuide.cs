/*
 * Battle guide step that teaches moving the tank. Begining shows the hand animation, the walk
 * target and the progress text, and it locks tank movement.
 */
using System.Collections;
using UnityEngine;

public class WalkingGuide : INewbieGuide
{
    public NewbieGuideBattleController BattleController;

    #region 实现INewbieGuide的接口...

    public void Begining()
    {
        walkingTip();
    }

    /// <summary>
    /// End logs the step, unless battle teaching is open, and unlocks movement. It sets progress to
    /// 0.32, then after 0.7s removes this step from the queue and begins the next one.
    /// </summary>
    public void End()
    {
        if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching == false)
        {
            SendLog();
        }
        BattleController.TankCannotMove(false);
        BattleController.SetProgressValue(0.32f);

        BattleController.StartCoroutine(wait());
    }

    #endregion

    public void SendLog()
    {
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.MoveTank);
    }

    #region wait

    private IEnumerator wait()
    {
        yield return new WaitForSeconds(0.7f);

        // As in UseSkillGuide, a following step must be queued, since Peek throws on an empty
        // queue.
        BattleController.NewbieGuideStepList.Dequeue();

        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();

        BattleController.CurrentGuideStep.Begining();
    }

    #endregion

    #region 开始引导

    private void walkingTip()
    {
        BattleController.Hand.gameObject.SetActive(true);
        BattleController.Hand.Find("Animation").GetComponent<Animation>().CrossFade("AnimHandUp");
        BattleController.SetPrograssDes("Newbie_ProgressBar2".Translate());
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowWaikTarget(NewbieGuideWalkStep.One);
        // The tank stays locked until End calls TankCannotMove(false).
        BattleController.TankCannotMove(true);

        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.MoveTank);
    }

    #endregion
}
