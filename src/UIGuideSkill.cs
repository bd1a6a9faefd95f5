/*
 * Walks the player through the skill screen as a chain of steps. Each step shows a tip, highlights
 * one button, moves the cursor to it and limits input to it. It then hands the next step to
 * SkillUpgradeController or StartMenuController as a delegate, so the chain advances only when
 * that controller invokes it. The order runs from the continue-or-skip prompt to the skill menu
 * button, the upgrade button, the quick-upgrade button and the close button. Each step also sends
 * a CsNewbieGuideLog id and a matching TalkingData MissionBegin/MissionCompleted pair.
 */
using UnityEngine;

public class UIGuideSkill : UIGuideBase
{
    public override void InitUI()
    {
        base.InitUI();
    }

    public override void BeginGuide()
    {
        base.BeginGuide();

        showTipsToOenSkillWindow();
    }
    void showTipsToOenSkillWindow()
    {

        // The first callback is the continue path. The second is skip: it marks the guide passed,
        // ends it at once and goes to the game notice, so none of the later steps are ever
        // registered.
        ShowYesNoTipWindow(Extensions.Translate("GuideOpenSkillWindow"),
            ()=>
            {
               OnBtnContinue();
            },
            ()=>
                {
                    //pass
                    GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
                    //end
                    GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

                    GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.IsNavigateToGameNotice();

                    GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(43);
                    GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideSkillSkip);
                    GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideSkillSkip);
                });

        // Cursor placement is deferred through WaitForEndOfFame, so the continue button's position
        // is read when that callback runs rather than straight after the window is shown. The null
        // argument clears any highlight target.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(()=>
                {
                    MoveCursor(GetTipWindowBtnContinue().transform.position);
                    LockTargetForHighLight(null);
                });
        // This runs immediately, ahead of the deferred cursor move, and leaves only the two prompt
        // buttons in the allowed list.
        LockInput(new GameObject[] { GetTipWindowBtnContinue().gameObject,GetTipWindowBtnSkip().gameObject});
    }

    void OnBtnContinue()
    {
        // The next step is registered before anything is unlocked, so it is in place by the time
        // the skill button can be pressed.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.BeginGuideOnOpenSkillWindow = BeginGuideOnOpenSkillWindow;

        ShowNoButtonTipWindow(Extensions.Translate("GuideOpenSkillWindow"));

        UISprite spriteSkill = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("LeftMenu/Grid/BtnSkillUpgrade").GetComponent<UISprite>();

        // Input is locked wholesale here and is narrowed to the skill button only inside
        // MoveCursor's callback, so allowing that button waits on the callback.
        LockAllInput();
        LockTargetForHighLight(spriteSkill);
        MoveCursor(spriteSkill, () =>
        {
            LockInput(new GameObject[] { spriteSkill.gameObject });
        },true);

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(42);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideSkillContinue);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideSkillContinue);

    }

    void BeginGuideOnOpenSkillWindow()
    {
        // Runs when SkillUpgradeController invokes BeginGuideOnOpenSkillWindow. It registers the
        // quick-upgrade step and, unlike the previous step, limits input to the upgrade button
        // directly, with no LockAllInput or callback.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.BeginGuideToQuickUpgrade = showTipsToQickSkillUpgrade;

        ShowNoButtonTipWindow(Extensions.Translate("GuideSkillUpgrade"));

        UISprite spriteUpgradeButton = GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.transform.Find("Window/Condition/Upgrade/BtnSkillUpgrade").GetComponent<UISprite>();

        LockTargetForHighLight(spriteUpgradeButton);
        MoveCursor(spriteUpgradeButton);
        LockInput(new GameObject[] { spriteUpgradeButton.gameObject });

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(44);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideSkillEnter);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideSkillEnter);
    }

    void showTipsToQickSkillUpgrade()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.BeginGuideOnSkillUpgradeComplete = BeginGuideToCloseSkillWindow;

        // The guide is marked passed here, in the middle of the chain, before the quick upgrade or
        // the closing of the window.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();

        string strTips = Extensions.Translate("GuideSkillQuickUpgrade");
        ShowNoButtonTipWindow(strTips);

        UISprite btnSpriteQuickLevelUp = GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.transform.Find("Window/Condition/Upgrade/BtnSkillUpgradeing").GetComponent<UISprite>();

        UISprite btnSpriteRecieveLevelUpSucceed = GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.transform.Find("Window/Condition/Upgrade/BtnReceive").GetComponent<UISprite>();

        LockTargetForHighLight(btnSpriteQuickLevelUp);
        MoveCursor(btnSpriteQuickLevelUp);
        // Two targets stay open: the highlighted quick-upgrade button and the receive button,
        // which gets no highlight or cursor.
        LockInput(new GameObject[] { btnSpriteQuickLevelUp.gameObject,btnSpriteRecieveLevelUpSucceed.gameObject});


        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(45);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideSkillGoldUpgrade);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideSkillGoldUpgrade);
    }

    void BeginGuideToCloseSkillWindow()
    {
        // Two final hooks are registered. Closing the skill window ends the guide, and
        // StartMenuController receives navateToGmaeNotice through
        // NavateToGameNotceOnEndGuideSkill.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.EndGuideOnCloseSkillUpgrade = endGuideOnCloseSkillWindow;

        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.NavateToGameNotceOnEndGuideSkill = navateToGmaeNotice;

        string strTips = Extensions.Translate("GuideEndSkill");
        ShowNoButtonTipWindow(strTips);

        UISprite spriteClose = GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.transform.Find("Window"+"/BtnClose").GetComponent<UISprite>();

        // Highlight, cursor and input are all deferred together, so this method changes no lock
        // until the end-of-frame callback runs.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(()=>
            {
                LockTargetForHighLight(spriteClose);
                MoveCursor(spriteClose.transform.position);
                LockInput(new GameObject[] { spriteClose.gameObject});
            });

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(46);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideSkillDiamondUpgrade);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideSkillDiamondUpgrade);
    }

    /// <summary>
    /// Invoked through EndGuideOnCloseSkillUpgrade. It calls only EndGuide, because OnPassGuide
    /// already ran in the quick-upgrade step.
    /// </summary>
    void endGuideOnCloseSkillWindow()
    {
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
    }

    void navateToGmaeNotice()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.IsNavigateToGameNotice();
    }
}
