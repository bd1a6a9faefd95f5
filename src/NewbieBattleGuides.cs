/*
 * Holds the battle tutorial's step objects. Each one implements INewbieGuide and works through its
 * BattleController field, a NewbieGuideBattleController that keeps a queue of steps and the
 * current step. A step's Begining shows the shared tips window and binds its Next button. Other
 * code then calls the step's public methods, such as AimTank, FlankAttack or AttackRightTankOver,
 * to move it along. Most End methods set the progress bar, send the step log unless battle
 * teaching is open, dequeue the step and start the new queue head. FreeBattleGuide and
 * ModeOperationGuide instead clear the queue and leave the battle for the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 攻击距离引导
/// </summary>
public class AttackDistanceGuide : INewbieGuide
{
    /// <summary>
    /// 战场控制器
    /// </summary>
    public NewbieGuideBattleController BattleController;
    /// <summary>
    /// 第一次机器人自动贴近机器人，模拟攻击
    /// </summary>
    private bool isAim = true;
    /// <summary>
    /// Third step in the queue built by NewbieGuideBattleController.Init; starting it sets the bar
    /// to 32% and opens the too-close tip.
    /// </summary>
    public void Begining()
    {
        BattleController.SetProgressValue(0.32f);
        DistanceTip();
    }
    public void End()
    {
        // The step log goes out only when battle teaching is not open; FreeBattleGuide and
        // ModeOperationGuide clear that flag at the end of a teaching run.
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching == false)
        {
            SendLog();
        }
        BattleController.SetProgressValue(0.5f);
        // Unlike AttackGuide.End, the hand-over is deferred: Wait starts the next step 0.6 s
        // later.
        BattleController.StartCoroutine(Wait());
    }
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.6f);
        // Dequeue removes this step, which must still be the queue head. Peek reads the next step
        // without removing it, so that step stays at the head for its own End to dequeue. Peek
        // throws on an empty queue, so this step must not be the last one queued.
        BattleController.NewbieGuideStepList.Dequeue();
        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();
        BattleController.CurrentGuideStep.Begining();
    }



   /// <summary>
   /// 攻击机器人距离过近
   /// </summary>
    private void DistanceTip()
    {
        // - - - - 根据目标UserID获得当前坦克
        BattleController.ShowOrHideOtherTank(GameSystem.Instance.NewbieGuideManager.OneOtherID);
        // Looks up the robot whose UserID equals OneOtherID among the other players. It must
        // already be in that list, because a failed Find returns null and the .transform read
        // would then throw.
        Transform tank = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Find(p => p.UserID == GameSystem.Instance.NewbieGuideManager.OneOtherID).transform;


        // Turns the robot's first child 15 degrees about the vertical axis.
        tank.GetChild(0).Rotate(0, 15, 0);
        // Clears the bar caption so the previous step's instruction does not show while the tips
        // window is up.
        BattleController.ProgressBarDes.text = string.Empty;
        #region <<靠近机器人怪物攻击距离过近>>
        BattleController.TipsWindow.gameObject.SetActive(true);
        BattleController.TipWindowDes.text = "Newbie_TipsWindow13".Translate();
      
        // EventDelegate.Set replaces whatever handler the shared Next button had, so the next
        // click runs only this step's action.
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {  
        // Passing false stores false in IsAllawMove and stops the tank; see TankCannotMove in
        // NewbieGuideBattleController.
        BattleController.TankCannotMove(false);
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.SetPrograssDes("Newbie_ProgressBar3".Translate());// 点击前进按钮，到达标记点
            // 此处贴近机器人
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(NewbieGuideAimPoint.AttackDistance);
           
           

        });
        // Starts the analytics mission for this step; End sends the matching AttackDistance log
        // through SendLog.
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.AttackDistance);
        #endregion

    }
    /// <summary>
    /// 玩家到达了克敌制胜的攻击距离，两个机器人杀第一个，
    /// 玩家是机器人序号为3（第3步）的坦克目标点位置附近触发事件的接口
    /// </summary>
    public void AimTank()
    {
        // The delay comes from the game parameter NewbieGuide_AimDistanceTips_DelayTime. The isAim
        // test sits inside the callback, so repeated calls each schedule a callback, but only the
        // first one to run acts.
        GameSystem.Instance.GameBaseController.WaitCallBack(GameSystem.Instance.ResourseManager.GetGameParamFloatValue("NewbieGuide_AimDistanceTips_DelayTime"), () =>
        {
            if (isAim)
            {
                // Cleared first, so this tip appears at most once for this step instance.
                isAim = false;
                // 40%, between the 32% set at start and the 50% set on arrival at the target
                // point.
                BattleController.SetProgressValue(0.4f);
                BattleController.TipsWindow.gameObject.SetActive(true);
                BattleController.TipWindowDes.text = "Newbie_TipsWindow14".Translate();
                // Empties the caption so the instruction text does not cover the robot's
                // explosion.
                BattleController.ProgressBarDes.text = string.Empty;// 解决操作说明覆盖机器人 爆炸的情况


                // 点击下一步 - -  显示走Ai攻击下个目标点
                EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
                {
                    BattleController.TipsWindow.gameObject.SetActive(false);
                    BattleController.SetPrograssDes("SheChengNoEnough".Translate());// 射程不足
                    // 此处用于飙车- --    到达攻击目标
                    GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowWaikTarget(NewbieGuideWalkStep.AimTankTarget);
                    // Passing true allows driving again so the player can reach the AimTankTarget
                    // walk point; ArriveAttackTankTargetPoint then stops the tank.
                    BattleController.TankCannotMove(true);
                });

            }

        });
    }
    /// <summary>
    /// 到达克敌制胜的攻击距离的目标点（在两个机器人杀死第一个机器人之后，行走的目标点）
    /// </summary>
    public void ArriveAttackTankTargetPoint()
    {
        // Sets the bar to 50% on arrival; End later sets the same value.
        BattleController.SetProgressValue(0.5f);
        // Stops the tank at the point; the caption and aim point follow 0.6 s later in aimTank.
        BattleController.TankCannotMove(false);
        BattleController.StartCoroutine(aimTank());
       
    }
    IEnumerator aimTank()
    {
        yield return new WaitForSeconds(0.6f);
        // Swaps the caption through the cross-fade in SetPrograssDes before the shooting aim point
        // replaces the walk marker.
        BattleController.SetPrograssDes("Newbie_ProgressBar8".Translate());//       到达射程，开始攻击
        // 取消目标点，显示射击目标点
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(NewbieGuideAimPoint.AttackDistanceArrive);
      
      
    }
    /// <summary>
    /// 发送距离过近说明日志
    /// </summary>
    public void SendLog()
    {
        // Sends the same AttackDistance id that DistanceTip passed to MissionBegin.
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.AttackDistance);
    }
}

public class AttackGuide : INewbieGuide
{
    /// <summary>
    /// 战场控制器
    /// </summary>
    public NewbieGuideBattleController BattleController;
    /// <summary>
    /// Fourth step in the queue. It sets no bar value on start, so the bar keeps the 50% from
    /// AttackDistanceGuide.End.
    /// </summary>
    public void Begining()
    {
        this.ForntalAttack();
    }

    public void End()
    {
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching==false)
        {
            SendLog();
        }
        // Sets 60% and hands over at once, with no delay coroutine.
        BattleController.SetProgressValue(0.6f);
        BattleController.NewbieGuideStepList.Dequeue();
        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();
        BattleController.CurrentGuideStep.Begining();
    }
    /// <summary>
    /// 新手引导让正前方---》 杀死红色坦克
    /// 操作介绍：
    /// 引导内容：引导正前方、侧前方进攻
    /// </summary>
    private void ForntalAttack()
    {
        // Clears the caption before the front-attack tip opens.
        BattleController.ProgressBarDes.text = string.Empty;


        #region <<引导正前方、侧前方进攻>>
        BattleController.TipsWindow.gameObject.SetActive(true);
        BattleController.TipWindowDes.text = "Newbie_TipsWindow8".Translate();


        // Driving is blocked while the attack is being explained.
        BattleController.TankCannotMove(false);
        //  下一步 - - - 提示瞄准机器人
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            // ShowGuideTipCirle hides the other tip circles before showing the attack circle.
            BattleController.ShowGuideTipCirle(GuideTipCirle.Attack);//显示 - - 瞄准机器人的图标圆圈   包括瞄准内测和侧测
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.SetPrograssDes("Newbie_ProgressBar4".Translate());//显示进攻按钮
            // 切换成攻击控制器
            BattleController.AttackControllerUI.gameObject.SetActive(true);
            // Switches the panel to attack mode: the item container is hidden and only the normal
            // attack button is shown.
            BattleController.DaoJvContainer.gameObject.SetActive(false);
            BattleController.BtnAttack.gameObject.SetActive(true);
            BattleController.BtnSkillAttack.gameObject.SetActive(false);        
        });
        // Starts the Attack analytics mission; End sends the matching log through SendLog.
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.Attack);
        #endregion

    }
    /// <summary>
    /// 正前方进攻完成之后引导玩家进攻侧面的机器人
    /// </summary>
    public void forntalAttackAfter()
    {
        // Passing None hides every tip circle once the frontal attack is done.
        BattleController.ShowGuideTipCirle(GuideTipCirle.None);
        // The attack button's collider stays off until the delayed callback turns it back on, so
        // the player cannot fire during the wait.
        BattleController.BtnAttack.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        // 延时
        GameSystem.Instance.GameBaseController.WaitCallBack(GameSystem.Instance.ResourseManager.GetGameParamFloatValue("NewbieGuide_AimDistanceTips_DelayTime"), () =>
         {
             // Sets the bar to 60%, the same value End sets.
             BattleController.SetProgressValue(0.6f);
             BattleController.ProgressBarDes.text = string.Empty;
             BattleController.TipsWindow.gameObject.SetActive(true);
             BattleController.TipWindowDes.text = "Newbie_TipsWindow9".Translate();
            // Shows the front and side explanation panel together with the tip text.
            BattleController.TfZhengMianCeMian.gameObject.SetActive(true);
             BattleController.BtnAttack.gameObject.GetComponent<BoxCollider2D>().enabled = true;
         });
        BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = false;
        // The handler is bound at once, but the tips window only opens inside the delayed
        // callback, so it can only be clicked after the delay.
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            BattleController.TfZhengMianCeMian.gameObject.SetActive(false);
            // Firing is turned off again for the drive to the flank point.
            BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = false;
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.SetPrograssDes("Newbie_ProgressBar5".Translate());// 点击“前进”-飙车到目标点
            // Passing true allows driving to the FlankAttackTarget walk point.
            BattleController.TankCannotMove(true);
            // 显示 - - 侧后方堡垒区
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowWaikTarget(NewbieGuideWalkStep.FlankAttackTarget);
        });
    }
    /// <summary>
    /// On arrival at the flank point, changes the caption and stops the tank; firing stays off
    /// until FlankAttack runs.
    /// </summary>
    public void FlankAim()
    {// 到达了侧翼进攻的目标点，取消侧翼进攻等待瞄准目标
        BattleController.SetPrograssDes("Newbie_ProgressBar8".Translate());// 到达射程，开始攻击
        BattleController.TankCannotMove(false);
    }
    public void FlankAttack()
    { // 侧翼进攻
        BattleController.SetPrograssDes("Newbie_ProgressBar9".Translate());// 到达射程，开始进攻
        // Re-enables the attack button's collider, which forntalAttackAfter turned off.
        BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = true;// 取消不可攻击
        // Passing None removes the walk target marker.
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowWaikTarget(NewbieGuideWalkStep.None);
    }
    /// <summary>
    /// 发送攻击说明日志
    /// </summary>
    public void SendLog()
    {
        // Sends the same Attack id used for MissionBegin in ForntalAttack.
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.Attack);
    }
}

/// <summary>
/// 自由战斗
/// </summary>
public class FreeBattleGuide : INewbieGuide
{
    /// <summary>
    /// 战场控制器
    /// </summary>
    public NewbieGuideBattleController BattleController;
    /// <summary>
    /// Lets ZhanDouJieShu run its end sequence only once.
    /// </summary>
    bool isNewbie = true;

    public void Begining()
    {
        // 86% of the bar.
        BattleController.SetProgressValue(0.86f);
        FreeBattleTip();
       
    }
    public void End()
    {
        // Emptying the queue leaves no step to start before the battle is destroyed and the game
        // returns to the lobby.
        BattleController.NewbieGuideStepList.Clear();
        GameSystem.Instance.CurGameLevelInfo.DestroyBattleAndGotoLobby();
    } 
    /// <summary>
    /// 玩家获得了战斗胜利；继续杀死机器人
    /// </summary>
    private void FreeBattleTip()
    {
        BattleController.ProgressBarDes.text = string.Empty;
        #region <<当玩家杀死了两个目标之后，引导玩家继续杀死机器人>>
        BattleController.TipsWindow.gameObject.SetActive(true);
        BattleController.TipWindowDes.text = "Newbie_TipsWindow12".Translate();

        // 下一步 - - - -  继续战场
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.SetPrograssDes("Newbie_ProgressBar12".Translate());//    杀死战场附近的敌方坦克
            // 第7个机器人
            BattleController.ShowOrHideOtherTank(GameSystem.Instance.NewbieGuideManager.TwoOtherID);
            // Starts the repeating move, aim and fire loop of RoboatMoveOrAimUser; it ends only
            // after ZhanDouJieShu sets IsMoveOrAimUser to false.
            BattleController.StartCoroutine(BattleController.RoboatMoveOrAimUser(GameSystem.Instance.NewbieGuideManager.TwoOtherID));
        });
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.KillTank);
        #endregion
    }

    public void ZhanDouJieShu()
    {
        // isNewbie is cleared right away, so later calls do nothing.
        if (isNewbie)
        {
            isNewbie = false;
            // Swaps the BattleComplete banner for BattleGameOver.
            BattleController.BattleComplete.gameObject.SetActive(false);


            BattleController.BattleGameOver.gameObject.SetActive(true);

           
            // RoboatMoveOrAimUser checks this flag only at the top of each cycle, so a cycle
            // already running still finishes its waits and shot.
            BattleController.IsMoveOrAimUser = false; //  禁止移动或者瞄准
            BattleController.SetProgressValue(1f);// 这里显示 100 %
            // BattleGameOver hides the banner after 0.5 s and then calls End.
            BattleController.StartCoroutine(BattleGameOver());
             // Sets the player's tank control mode to JiaShiMode.
             GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.SetTankControllMode(TankControlMode.JiaShiMode);
        }
    }

    /// <summary>
    /// 战场结束 6
    /// </summary>
    /// <returns></returns>
    IEnumerator BattleGameOver()
    {
        yield return new WaitForSeconds(0.5f);
        BattleController.BattleGameOver.gameObject.SetActive(false);

        // 出战场
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = false;
        }
        else
        {
           SendLog();
        }
        End();
    }

    /// <summary>
    /// 发送杀死坦克说明日志
    /// </summary>
    public void SendLog()
    {
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.KillTank);
    }

}
/// <summary>
/// 操作说明
/// </summary>
public class ModeOperationGuide:INewbieGuide
{
    /// <summary>
    /// 战场控制器
    /// </summary>
    public NewbieGuideBattleController BattleController;

    /// <summary>
    /// Lets ZhanDouJieShu run its end sequence only once.
    /// </summary>
    bool isNewbie = true;

    /// <summary>
    /// Last step in Init's queue; it starts with the control-mode operation tip.
    /// </summary>
    public void Begining()
    {
        ModeOperationTip();
    }
    public void End()
    {
        // Fills the bar and leaves through ModeOperationEnd after 0.6 s. It does not dequeue,
        // because the queue is cleared there.
        BattleController.SetProgressValue(1f);
        BattleController.StartCoroutine(ModeOperationEnd());
    }
    /// <summary>
    /// Same end sequence as FreeBattleGuide.ZhanDouJieShu; AttackRightTankOver calls it after the
    /// last target.
    /// </summary>
    public void ZhanDouJieShu()
    {
        if (isNewbie)
        {
            isNewbie = false;
            BattleController.BattleComplete.gameObject.SetActive(false);


            BattleController.BattleGameOver.gameObject.SetActive(true);


            BattleController.IsMoveOrAimUser = false; //  禁止移动或者瞄准
            BattleController.SetProgressValue(1f);// 这里显示 100 %
            BattleController.StartCoroutine(BattleGameOver());
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.SetTankControllMode(TankControlMode.JiaShiMode);
        }
    }

    /// <summary>
    /// 战场结束 6
    /// </summary>
    /// <returns></returns>
    IEnumerator BattleGameOver()
    {
        yield return new WaitForSeconds(0.5f);
        BattleController.BattleGameOver.gameObject.SetActive(false);

        // 出战场
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = false;
        }
        else
        {
            // Sends the OperationMode log only when battle teaching was not open.
            SendLog();
        }
        End();
    }

    #region<<【操作说明】>>

    /// <summary>
    /// 让用户观察画面，提示开火
    /// </summary>
    private void ModeOperationTip()
    {
        // Passes -500 to HideOrShowOtherPlayerTank as given; AttackRightTankOver passes the same
        // value through showFourTank.
        BattleController.ShowOrHideOtherTank(-500);
    #region<<引导开火操作说明>>
        // 显示提示框
        BattleController.TipsWindow.gameObject.SetActive(true);

        // 打开开火控制按钮
        BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = true;

        // Shows the fire-button instruction; the attack collider was just turned on for this step.
        BattleController.TipWindowDes.text = "NewbieGuide_ModeOperation_Tip".Translate();//点击开火按钮，依次瞄准不同方向的目标进行攻击射击

        // Next puts up the mask and control-mode circle, disables the other buttons and hides the
        // move control's collider, so only the control-mode targets respond.
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            BattleController.TipsWindow.gameObject.SetActive(false);
            BattleController.SetPrograssDes("NewbieGuide_ModeOperation_BarTip".Translate());//点击开火
            // UI     远程遥控界面打开   开火按钮等   置灰
            BattleController.transform.Find("ControlModelMask").gameObject.SetActive(true);


            // Shows the ControlMode panel and its circle.
            BattleController.ShowGuideTipCirle(GuideTipCirle.RemoteControl);
            //**    绿色 坦克不能动

            otherBtnIsInteraction(false);
            // The move control stops taking touches until AttackRightTankOver turns this Collider
            // back on.
            BattleController.TfTankMove.Find("Collider").gameObject.SetActive(false);
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowOrHideControlModel(true);
        });
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.OperationMode);
    #endregion
    }

    /// <summary>
    /// 除了四个目标点外，其他按钮禁用
    /// </summary>
    private void otherBtnIsInteraction(bool b)
    {
        // Applies b to the attack and skill buttons and to every DaoJvContainer child that has a
        // BoxCollider2D. Children without one are skipped through Unity's null test on the
        // component.
        BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = b;
        BattleController.BtnSkillAttack.GetComponent<BoxCollider2D>().enabled = b;
        foreach (Transform item in BattleController.DaoJvContainer)
        {
            BoxCollider2D bc = item.GetComponent<BoxCollider2D>();
            if (bc)
            {
                bc.enabled = b;
            }
        }
    }
    /// <summary>
    ///指引玩家打红色的怪物
    /// </summary>
    /// <param name="tips"></param>
    /// <param name="tankId"></param>
    /// <param name="direction"></param>
    public void GuideAttackTank(string tips, long tankId, string direction)
    {
        // Runs for each target: hides the control-model box, re-enables the buttons, sets 93%,
        // shows the tips caption and, 0.5 s later, the given tank and its direction pointer.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ControlModelBoxVisble(false);
        otherBtnIsInteraction(true);
        BattleController.SetProgressValue(0.93f);
        // Zeroes the speed target so the tank halts while the target tank appears.
        GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.MoveSpeedTo = 0;
        BattleController.SetPrograssDes(tips);// 用户可以沿着 * 方向攻击 * 坦克
        // 查找当前怪物打开怪物坦克
        BattleController.StartCoroutine(showFourTank(tankId, direction));
    }
    /// <summary>
    /// ShowModeOperation reacts only to "left" or "right", in any letter case.
    /// </summary>
    IEnumerator showFourTank(long tankId, string direction)
    {
        // Waits 0.5 s before showing the tank and the direction pointer.
        yield return new WaitForSeconds(0.5f);
        BattleController.ShowOrHideOtherTank(tankId);// 显示第四个目标的机器人
        BattleController.ShowModeOperation(direction);
    }

    /// <summary>
    /// 最后一个目标点
    /// </summary>
    public void AttackRightTankOver()
    {
        // Passes -500 and an empty direction. The empty string matches no case in
        // ShowModeOperation, so both pointers end up hidden.
        BattleController.StartCoroutine(showFourTank(-500, string.Empty));
        BattleController.StartCoroutine(GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowWancheng());
        // Undoes ModeOperationTip: the move control takes touches again and the mask is removed.
        BattleController.TfTankMove.Find("Collider").gameObject.SetActive(true);
        BattleController.transform.Find("ControlModelMask").gameObject.SetActive(false);
        // Runs the single-shot end sequence, which leads to End and then ModeOperationEnd.
        ZhanDouJieShu();
    }


    IEnumerator ModeOperationEnd()
    {
        yield return new WaitForSeconds(0.6f);
        BattleController.NewbieGuideStepList.Clear();
        // When the running guide controller is GuideBattleTeaching, the teaching flag is also
        // cleared here before leaving the battle.
        if (GameSystem.Instance.NewbieGuideManager.CurGuidingController is NewbieGuide.GuideBattleTeaching)
        {
            GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = false;
        }
        GameSystem.Instance.CurGameLevelInfo.DestroyBattleAndGotoLobby();
    }
    #endregion
    /// <summary>
    /// 发送完成操作说明
    /// </summary>
    public void SendLog()
    {
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.OperationMode);
    }
}

/// <summary>
/// First step in Init's queue; it introduces turret rotation and the right-side aim point.
/// </summary>
public class RotatingTurretGuide : INewbieGuide
{
    public NewbieGuideBattleController BattleController;
    /// <summary>
    /// The GuideTips child, kept so that OnBtnContinue can hide it.
    /// </summary>
    private Transform transTips;

    public void Begining()
    {
        beginGuideTip();
    }
    public void End()
    {
        // 15%, the first value after OnBtnContinue resets the bar to 0.
        BattleController.SetProgressValue(0.15f);
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching==false)
        {
            SendLog();
        }
        // Same hand-over as AttackGuide: dequeue this step, then start the new head at once.
        BattleController.NewbieGuideStepList.Dequeue();
        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();
        BattleController.CurrentGuideStep.Begining();
    }

    /// <summary>
    /// 发送介绍坦克开火准心和坦克旋转ui的日志
    /// </summary>
    public void SendLog()
    {
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.RotateTurren);
    }
    private void beginGuideTip()
    {
        // When the current guiding controller is GuideBattleTeaching, its OnPassGuide runs as soon
        // as this step begins.
        if (GameSystem.Instance.NewbieGuideManager.CurGuidingController is NewbieGuide.GuideBattleTeaching)
        {
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        }
        transTips = BattleController.transform.Find("GuideTips");
        transTips.gameObject.SetActive(true);
        // Assigning onClick replaces any earlier listener, so a click on Mask runs only
        // OnBtnContinue.
        UIEventListener.Get(transTips.Find("Mask").gameObject).onClick = OnBtnContinue;   
    }
    private void OnBtnContinue(GameObject go)
    {
        transTips.gameObject.SetActive(false);
      
        //开始介绍
        BattleController.TipsWindow.gameObject.SetActive(true);
        BattleController.TipWindowDes.text = GameSystem.Instance.ResourseManager.GetGameWordValue("Newbie_TipsWindow6");

        // Resets the bar to 0 and resets both caption tweens and texts, so the tutorial starts
        // with an empty bar.
        BattleController.SetProgressValue(0);
        BattleController.TpProgressBarDes.ResetToBeginning();
        BattleController.TaProgressBarDes.ResetToBeginning();
        BattleController.ProgressBarDes.text = string.Empty;
        BattleController.ProgressBarDes2.text = string.Empty;

        // Starts the RotateTurren analytics mission; End sends the matching log.
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.RotateTurren);

        // After 0.5 s, guideRightPoint changes the text in the same open window and rebinds Next.
        EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            BattleController.StartCoroutine(guideRightPoint());

        });
    }
    IEnumerator guideRightPoint()
    {
        yield return new WaitForSeconds(0.5f);
        BattleController.TipWindowDes.text = "Newbie_TipsWindow7".Translate();


       EventDelegate.Set(BattleController.TipsWindowNextStep.onClick, () =>
        {
            // The second click goes to rightAimPoint, which closes the window.
            rightAimPoint();

        });
    }
    /// <summary>
    /// 指引移动 右边准心指引
    /// </summary>
    void rightAimPoint()
    {
        BattleController.Hand.gameObject.SetActive(true);
        // Plays the AnimHandRight clip on the hand's Animation child.
        BattleController.Hand.Find("Animation").GetComponent<Animation>().CrossFade("AnimHandRight");
        BattleController.ProgressBarDes.gameObject.SetActive(true);
        BattleController.TpProgressBarDes.ResetToBeginning();
        BattleController.TaProgressBarDes.ResetToBeginning();
        BattleController.SetPrograssDes("Newbie_ProgressBar1".Translate());// 点击旋转按钮，摄像机移动十字瞄准靶，查看战场态势
        // 显示右边的目标点
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(NewbieGuideAimPoint.Right);
        // Closes the tips window while the right aim point stays on the map.
        BattleController.TipsWindow.gameObject.SetActive(false);
        // Driving stays blocked while the player only rotates the turret.
        BattleController.TankCannotMove(false);
    }


}
/// <summary>
/// 控制面板操作说明
/// </summary>
public class UseDaoJvGuide : INewbieGuide
{
    /// <summary>
    /// 战场控制器
    /// </summary>
    public NewbieGuideBattleController BattleController;

    /// <summary>
    /// Fifth step in the queue; sets the bar to 66%.
    /// </summary>
    public void Begining()
    {
        BattleController.SetProgressValue(0.66f);
        attackPlayer();
    }
    public void End()
    {
        // Sets 76%; the next step starts 1.5 s later in delay.
        BattleController.SetProgressValue(0.76f);
        BattleController.StartCoroutine(delay());
    }
    IEnumerator delay()
    {
        yield return new WaitForSeconds(1.5f);
        BattleController.NewbieGuideStepList.Dequeue();
        BattleController.CurrentGuideStep = BattleController.NewbieGuideStepList.Peek();
        BattleController.CurrentGuideStep.Begining();
    }
    /// <summary>
    /// 道具功能的使用
    /// </summary>
    private void attackPlayer()
    {
        // Clears the caption and disables the attack button. RoboaAimUser then has the OneOtherID
        // robot aim at and fire on the player, and shows the item tip.
        BattleController.ProgressBarDes.text = string.Empty;
        // 进攻按钮不可以触碰
        BattleController.BtnAttack.GetComponent<BoxCollider2D>().enabled = false;

        // 自动瞄准对方
        BattleController.StartCoroutine(BattleController.RoboaAimUser(GameSystem.Instance.NewbieGuideManager.OneOtherID));
    }

    /// <summary>
    /// 道具功能的初次使用学习
    /// </summary>
    public void SendLog()
    {
      
    }

}
