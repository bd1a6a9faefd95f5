/*
 * Guides the player through upgrading a tank part as a chain of steps, each handing the next to
 * TankPartMenuController as a delegate so it runs only when that controller invokes it. InitUI
 * caches the quick-start, part-menu and part-buy sprites, and the later steps reuse those fields,
 * so InitUI must run before BeginGuide. The chain goes from the prompt to the part-menu button,
 * the buy button and an equipped confirmation, then to the back button, where going back ends the
 * guide. BeginGuideToQickStart is a separate public entry that sets hooks on the quick-start click
 * and on quick-start completion.
 */
using UnityEngine;

public class UIGuideTankPart : UIGuideBase
{
    /// <summary>
    /// These three sprites are filled by InitUI from StartMenuController and TankPartMenuController
    /// and stay null until it has run.
    /// </summary>
    UISprite _spriteQuickStart;
    UISprite _spriteTankPart;
    UISprite _spriteBtnUpgrade;

    public override void InitUI()
    {
        _spriteQuickStart = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("bottemRightBar/MatchMenu/BtnQuickStart").GetComponent<UISprite>();
        _spriteTankPart = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("LeftMenu/Grid/BtnPartUpgrade").GetComponent<UISprite>();
        _spriteBtnUpgrade = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.transform.Find("TankZhuangbei/BTNZhuangbeiBuy").GetComponent<UISprite>();

        base.InitUI();
    }
    public override void BeginGuide()
    {
        base.BeginGuide();
        showTipsToOpenTankPartWindow();
    }

    /// <summary>
    /// The tip, highlight and input for the quick-start button are set up here. The two hooks below
    /// do not advance any chain: the click hook sends id 21, and the completion hook passes an
    /// empty array to LockInput and sends id 22.
    /// </summary>
    public void BeginGuideToQickStart()
    {
        ShowNoButtonTipWindow(Extensions.Translate("GuideQuickStart"));
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            LockTargetForHighLight(_spriteQuickStart);
            MoveCursor(_spriteQuickStart.transform.position);
            LockInput(new GameObject[] { _spriteQuickStart.gameObject });
        });

        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.OnBtnClickQuickStart = () =>
            {
                GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(21);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.QuickStartClick);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.QuickStartClick);
            };

        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnQuickStartComplete = () =>
            {
                LockInput(new GameObject[] {  });

                GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(22);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.QuickStartEnterBattle);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.QuickStartEnterBattle);
            };

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(20);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.QuickStartBegin);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.QuickStartBegin);
    }

    void showTipsToOpenTankPartWindow()
    {
        string strTips = Extensions.Translate("NewbieGuide_TankUpgrade_1");
        // Continue registers ShowTipsOnOpenTankPartWindow and repeats the same text without
        // buttons. It then moves the cursor to the part-menu button, widening input to that button
        // only in MoveCursor's callback after LockAllInput.
        ShowYesNoTipWindow(strTips, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.BeginGuideOnOpenTankPartWindow = ShowTipsOnOpenTankPartWindow;

            ShowNoButtonTipWindow(strTips);
            

            LockTargetForHighLight(_spriteTankPart);
            LockAllInput();
            MoveCursor(_spriteTankPart, () =>
                {
                    LockInput(new GameObject[] { _spriteTankPart.gameObject });
                },true);

            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(32);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.ContinueCompontent);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.ContinueCompontent);

        }, () =>
        {
            // Skip sends CsNewbieGuideTigger with a fixed pair and ends the guide without calling
            // OnPassGuide, unlike the skip paths of the skill and tech guides, then goes to the
            // game notice.
            GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] {110,60});


            GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.IsNavigateToGameNotice();

            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(31);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.SkipCompontent);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.SkipCompontent);
        });

        // These run immediately rather than at end of frame, so the continue button's position is
        // read in the same call that showed the window. Skip and continue both stay in the allowed
        // list.
        LockTargetForHighLight(null);
        MoveCursor(GetTipWindowBtnContinue().transform.position);
        LockInput(new GameObject[] {GetTipWindowBtnSkip().gameObject, GetTipWindowBtnContinue().gameObject  });

    }

    void ShowTipsOnOpenTankPartWindow()
    {
        // Invoked through BeginGuideOnOpenTankPartWindow. It registers the buy step first, then
        // defers highlight, cursor and input for the buy button to the end of the frame.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.BeginGuideQuickUpgrade = ShowTipsToQuickUpgrade;
        string strTips = Extensions.Translate("NewbieGuide_TankUpgrade_2");
        ShowNoButtonTipWindow(strTips);

        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            LockTargetForHighLight(_spriteBtnUpgrade);
            MoveCursor(_spriteBtnUpgrade);
            LockInput(new GameObject[] { _spriteBtnUpgrade.gameObject });
        });

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(30);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.ClickCompontent);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.ClickCompontent);
    }

    /// <summary>
    /// Invoked through BeginGuideQuickUpgrade. It only logs and registers the equipped step, with
    /// no tip window, highlight or LockInput call of its own.
    /// </summary>
    void ShowTipsToQuickUpgrade()
    {
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(34);

        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GoldBuy);

        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GoldBuy);

        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.BeginGuideOnTankPartEquipped = ShowTipsOnTankPartEquipped;
    }

    void ShowTipsOnTankPartEquipped()
    {


        // The guide is counted as passed once a part is equipped, before the player confirms or
        // goes back.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();

        string strTips = Extensions.Translate("NewBieTankUpgrade");
        // A single-button window whose button is the cursor and input target. Pressing it moves on
        // to the back-button step.
        ShowYesTipWindow(strTips , () =>
        {
            ShowTipsOnGuideEnd();
        });
        MoveCursor(GetTipWindowBtnContinueOnly().transform.position);
        LockInput(new GameObject[] { GetTipWindowBtnContinueOnly().gameObject });
    }

    void ShowTipsOnGuideEnd()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.EndGuideOnTankPartWindowGoBack = endGuideOnTankPartWindowGoBack;
        ShowNoButtonTipWindow(Extensions.Translate("GuideEndTankPart"));
        // The back button is searched under MainMenuController itself, not under
        // TankPartMenuController, and is opened up only in MoveCursor's callback after
        // LockAllInput.
        UISprite btnBack = GameSystem.Instance.UIController.LobbyController.MainMenuController.transform.Find("TopBar/BtnBack").GetComponent<UISprite>();
        LockTargetForHighLight(btnBack);
        LockAllInput();
        MoveCursor(btnBack, () => 
            {
                LockInput(new GameObject[] { btnBack.gameObject });
            },true);
    }

    /// <summary>
    /// Invoked through EndGuideOnTankPartWindowGoBack. It only ends the guide, because OnPassGuide
    /// ran at the equipped step.
    /// </summary>
    void endGuideOnTankPartWindowGoBack()
    {
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
    }
}
