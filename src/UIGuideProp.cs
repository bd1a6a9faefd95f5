/*
 * Guides the player through equipping a prop. The first tip offers Continue or Skip, and Continue
 * points at the prop button and relies on a hook on DaoJvWindowController that runs once the prop
 * window opens. A Continue tip then leads to an equip step with the PropWindow2 overlay shown. A
 * successful equip hides the overlay and points at Close, and pressing go back ends the guide.
 * Each step registers the next one as a hook on DaoJvWindowController.
 */
using UnityEngine;

/// <summary>
/// Newbie guide in prop window.
/// </summary>
public class UIGuideProp : UIGuideBase
{
    private Transform _transPropWindow2;

    public override void InitUI()
    {
        _transPropWindow2 = transform.Find("PropWindow2");

        base.InitUI();
    }

    public override void BeginGuide()
    {
        base.BeginGuide();

        showTipsToOpenPropWindow();
    }

    /// <summary>
    /// Clears the open-window hook, so opening the prop window after the guide ends does not
    /// restart its steps.
    /// </summary>
    public override void OnEndGuide()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.BeginGuideOnOpenPropWindow = null;

        base.OnEndGuide();
    }

    private void showTipsToOpenPropWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.BeginGuideOnOpenPropWindow = BeginGuideOnOpenPropWindow;
        ShowYesNoTipWindow("GuideOpenPropWindow".Translate(), () =>
        {
            ShowNoButtonTipWindow("GuideOpenPropWindow".Translate());
            UISprite spritePropContainerBtn = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("PropContainerBTN/Grid/SpriteProp0/BG").GetComponent<UISprite>();

            // All input is locked first, then narrowed inside the callback passed to MoveCursor to
            // the whole PropContainerBTN container, not only the highlighted BG sprite.
            LockAllInput();
            MoveCursor(spritePropContainerBtn, () =>
            {
                LockInput(GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("PropContainerBTN").gameObject);
            }, true);
            LockTargetForHighLight(spritePropContainerBtn);
            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(52);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.ContinueDaoJv);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.ContinueDaoJv);
        }, () =>
        {
            // Skip calls OnPassGuide and then EndGuide at once.
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(51);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.SkipDaoJv);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.SkipDaoJv);
        });
        LockInput(new GameObject[] { GetTipWindowBtnContinue().gameObject, GetTipWindowBtnSkip().gameObject });
        MoveCursor(GetTipWindowBtnContinue().transform.position);
        LockTargetForHighLight(null);
    }

    private void BeginGuideOnOpenPropWindow()
    {
        string content = "NewbieGuide_PropsAssembly_3".Translate();
        // Only the Continue button is unlocked, so the equip step starts only through it.
        ShowYesTipWindow(content, () =>
        {
            BeginGuideToEquipProp();
        });
        MoveCursor(GetTipWindowBtnContinueOnly().transform.position);
        LockTargetForHighLight(null);
        LockInput(new GameObject[] { GetTipWindowBtnContinueOnly().gameObject });
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(50);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.ClickDaoJv);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.ClickDaoJv);
    }

    private void BeginGuideToEquipProp()
    {
        UIWidget spriteEquipProp = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("PropContainer/EquipmentGrid/GridPropContainer0").GetComponent<UIWidget>();
        // Takes child 0 of CangKuGrid. GetChild throws if the grid is empty, so it must hold at
        // least one entry at this step.
        UISprite spriteOK = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("Window/CangKu/Scrollview/CangKuGrid").transform.GetChild(0).Find("SpritePropIcon").GetComponent<UISprite>();

        // Both the equipment slot and the first entry's icon accept input, with no highlight,
        // while the tips window is hidden and the PropWindow2 overlay is shown.
        LockInput(new GameObject[] { spriteEquipProp.gameObject, spriteOK.gameObject });
        LockTargetForHighLight(null);
        // The cast picks the UIWidget overload of MoveCursor for a null target.
        MoveCursor((UIWidget)null, null, false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.SetTipsWindowActive(false);
        // The equip-success hook is registered before the overlay is shown, and the next step runs
        // when DaoJvWindowController invokes it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.BeginGuideOnEquipSucceed = BeginGuideGoBackOnEquipSucceed;
        _transPropWindow2.gameObject.SetActive(true);
    }

    private void BeginGuideGoBackOnEquipSucceed()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.EndGuideOnBtnGoBack = endGuideOnBtnClickGoBack;

        _transPropWindow2.gameObject.SetActive(false);
        // OnPassGuide is called here, before the close step, so the pass call is made even if the
        // player never presses Close. EndGuide waits for the go-back hook.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        string content = "NewbieGuide_PropsAssembly_5".Translate();
        ShowNoButtonTipWindow(content);

        UISprite spriteClose = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("Window/Close").GetComponent<UISprite>();
        // The cursor, highlight and input on Close are applied in the WaitForEndOfFame callback.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            MoveCursor(spriteClose, null, false);
            LockTargetForHighLight(spriteClose);
            LockInput(new GameObject[] { spriteClose.gameObject });
        });
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(54);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.EquipmentDaoJv);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.EquipmentDaoJv);
    }

    private void endGuideOnBtnClickGoBack()
    {
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
    }
}
