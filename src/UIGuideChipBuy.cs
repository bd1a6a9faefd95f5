/*
 * Runs the chip-store guide as a chain of steps linked through callbacks on the main menu's
 * ChipCoreBuyController. The steps are a continue-or-skip tip, the cursor on the chip-buy button,
 * a tip once the buy window opens, the cursor on the buy button, and after a successful buy the
 * cursor on the result window's OK button. Each step registers the next one on the controller
 * before it steers the cursor. Skip ends the guide at the first tip, a buy marks it passed, and
 * closing the result window ends it and goes back.
 */
using UnityEngine;

public class UIGuideChipBuy : UIGuideBase
{
    public override void InitUI()
    {
        base.InitUI();
    }

    public override void BeginGuide()
    {
        base.BeginGuide();
        BeginGuideToOpenChipBuyWindow();
    }

    public override void OnEndGuide()
    {
        base.OnEndGuide();
    }

    //******************引导步骤**********************
    //引导去芯片购买界面
    private void BeginGuideToOpenChipBuyWindow()
    {
        string content = Extensions.Translate("GuideOpenChipBuy");

        ShowYesNoTipWindow(content, () =>
        {
            // Continue swaps the tip for a button-less one with the same text, so the text stays
            // up while the player is steered to the chip-buy button.
            ShowNoButtonTipWindow(content);

            onBtnContinue();
        }, () =>
        {
            // Skip reports both 70 and 80, the indices that GuideChipBuy and GuideChipSystem
            // check, so it also marks the chip-system guide as passed.
            GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(new int[] { 70,80});
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(61);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipStoreSkip);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipStoreSkip);
        });

        // Runs after the window is shown: the cursor goes to the continue button, and only the
        // continue and skip buttons are passed to LockInput.
        MoveCursor(GetTipWindowBtnContinue().transform.position);
        LockTargetForHighLight();
        LockInput(GetTipWindowBtnContinue().gameObject, GetTipWindowBtnSkip().gameObject);
    }

    private void onBtnContinue()
    {
        // Registers the next step on the controller before pointing at the button, so the buy
        // window's controller can call it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideOnOpenChipBuyWindow = BeginGuideOnOpenChipBuyWindow;
        UISprite spriteChipBuy = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("HuoDongMenu/GridUp/BtnChipBuy").GetComponent<UISprite>();
        // Locks everything while the cursor moves, then passes only the chip-buy button to
        // LockInput once the cursor arrives.
        LockAllInput();
        MoveCursor(spriteChipBuy, () =>
         {
             LockInput(spriteChipBuy.gameObject);
         }, true);
        LockTargetForHighLight(spriteChipBuy);
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(60);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipStoreContinue);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipStoreContinue);
    }

    //指引开启芯片购买界面
    private void BeginGuideOnOpenChipBuyWindow()
    {
        string tip = Extensions.Translate("GuideChipBuy");
        ShowYesTipWindow(tip, () => { onBtnContinueToBuyChip(); });

        MoveCursor(GetTipWindowBtnContinueOnly().transform.position);
        LockTargetForHighLight();
        LockInput(GetTipWindowBtnContinueOnly().gameObject);
        // The steps log 60 on continue, 61 on skip, 62 here and 63 after a buy; each is also
        // recorded as a begun and completed mission through TalkingDataInteraction.
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(62);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipStoreEnter);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipStoreEnter);
    }

    private void onBtnContinueToBuyChip()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideOnChipBuySucceed = beginGuideOnBuyChipSucceed;
        UISprite spriteBtnBuy = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.transform.Find("Window/TransChipBuy/ChipBUyOnce/BtnBuy").GetComponent<UISprite>();
        // Hides the tips window before the cursor moves to the buy button.
        SetTipsWindowActive(false);
        LockAllInput();
        MoveCursor(spriteBtnBuy, () =>
         {
             LockInput(spriteBtnBuy.gameObject);
         }, true);
        LockTargetForHighLight(spriteBtnBuy);
    }

    //引导购买芯片成功，并关闭购买结果界面
    private void beginGuideOnBuyChipSucceed()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideToCloseWindow = endGuideOnCloseWindow;
        // The guide is passed at the buy itself; the close callback registered above only ends it.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CloseTipsWindow();
        // The OK-button tip is delayed through WaitCallBack with 3, and the cursor jumps there
        // without animation.
        GameSystem.Instance.GameBaseController.WaitCallBack(3, () =>
        {
            string tip = Extensions.Translate("GuideOnGetChip");
            UISprite spriteBtnOk = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.transform.Find("ChipBuyResultWindow/Mask/BtnOk").GetComponent<UISprite>();
            ShowNoButtonTipWindow(tip);
            MoveCursor(spriteBtnOk, null, false);
            LockTargetForHighLight(spriteBtnOk);
            LockInput(spriteBtnOk.gameObject);
        });
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(63);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipStoreBuyOnce);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipStoreBuyOnce);
    }

    //关闭购买结果界面之后，引导结束
    private void endGuideOnCloseWindow()
    {
        // Last step: ends the current guiding controller and returns the main menu through GoBack.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    //******************引导步骤**********************
}
