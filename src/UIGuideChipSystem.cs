/*
 * Walks the player through the chip system as a chain of steps. Each step stores the next one as a
 * callback hook on chipSystemController, ChipStoreControler or a ChipStoreItem. It then shows a
 * tip, points the cursor, highlights a widget and locks input to the control to press. The chain
 * opens the chip system window, clicks the first chip slot, selects the first chip in the bag and
 * presses install. It ends with an OK tip when chipSystemController fires its renavigate hook, and
 * choosing Skip at the first tip ends the guide at once.
 */
using UnityEngine;

/// <summary>
/// Newbie guide in chip system.
/// </summary>
public class UIGuideChipSystem : UIGuideBase
{
    public override void InitUI()
    {
        base.InitUI();
    }

    /// <summary>
    /// Guide Entrance.
    /// </summary>
    public override void BeginGuide()
    {
        base.BeginGuide();

        showTipsToOpenChipSystemWindow();
    }

    public override void OnEndGuide()
    {
        // The hooks are nulled before base.OnEndGuide, so later use of these windows no longer
        // re-enters the guide steps.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.BeginGuideOnOpenChipSystemWindow = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.BeginGuideToSelectChip = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.BeginGuideOnSelecteChipComplete = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.EndGuideOnReNavigateChipSystem = null;

        base.OnEndGuide();
    }

    private void showTipsToOpenChipSystemWindow()
    {
        // This hook is registered before the tip is shown, and the next step runs only when
        // chipSystemController invokes it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.BeginGuideOnOpenChipSystemWindow = beginGuideOnOpenChipSystemWindow;

        string content = "GuideOpenChipSystem".Translate();
        ShowYesNoTipWindow(content, () =>
        {
            ShowNoButtonTipWindow(content);

            UISprite spriteChipSystem = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("LeftMenu/Grid/BtnChipSystem").GetComponent<UISprite>();

            // Input is locked entirely here and narrowed to the chip system button only inside the
            // callback handed to MoveCursor.
            LockAllInput();
            MoveCursor(spriteChipSystem, () =>
            {
                LockInput(spriteChipSystem.gameObject);
            }, true);
            LockTargetForHighLight(spriteChipSystem);
            // Logs step code 140 through NetworkProxy and records the Continue mission as begun
            // and completed together. The skip path and the later steps log 145, 150, 155, 160 and
            // 165 the same way.
            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(140);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemContinue);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemContinue);
        }, () =>
        {
            // Skip calls OnPassGuide before EndGuide, the same pair of calls the last step makes.
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

            GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(145);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemSkip);
            GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemSkip);
        });

        // Until the player chooses, only Continue and Skip accept input, with the cursor on
        // Continue and no highlight target.
        LockInput(new GameObject[] { GetTipWindowBtnContinue().gameObject, GetTipWindowBtnSkip().gameObject });
        MoveCursor(GetTipWindowBtnContinue().transform.position);
        LockTargetForHighLight(null);
    }

    private void beginGuideOnOpenChipSystemWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.BeginGuideToSelectChip = beginGuideToSelectChip;

        string content = "GuideOnOpenChipSystem".Translate();
        ShowNoButtonTipWindow(content);

        UIWidget sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.transform.Find("ChipMainMenu/ChipTrenchList/ChipTrenchPos1").GetComponent<UIWidget>();

        // The cursor, highlight and input lock for the first chip slot wait for the
        // WaitForEndOfFame callback, while the tip shows at once.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            MoveCursor(sprite, null, false);

            LockTargetForHighLight(sprite);
            LockInput(sprite.gameObject);
        });
        // The ChipTrenchPos1 path must exist, because Find returns null for a missing child and
        // GetComponent on that null throws. The slot's click handler only logs step 155 and does
        // not advance the chain.
        ChipTrenchItem chipItem = GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.transform.Find("ChipMainMenu/ChipTrenchList/ChipTrenchPos1").GetComponent<ChipTrenchItem>();
        if (chipItem != null)
        {
            chipItem.OnBtnClickChipTrench = () =>
            {
                GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(155);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemClickChipSlot);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemClickChipSlot);
            };
        }

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(150);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemEnter);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemEnter);
    }

    private void beginGuideToSelectChip()
    {
        string content = "GuideToSelectChip".Translate();
        ShowYesTipWindow(content, () =>
        {
            OnBtnContinueToSelectChip();
        });
        MoveCursor(GetTipWindowBtnContinueOnly().transform.position);
        LockTargetForHighLight(null);
        // Only Continue is unlocked, so the select step can start only through it.
        LockInput(new GameObject[] { GetTipWindowBtnContinueOnly().gameObject });
    }

    private void OnBtnContinueToSelectChip()
    {
        // Both lookups take child 0 of gdChipBag. GetChild throws when the bag is empty, so at
        // least one chip must be there when Continue is pressed.
        UISprite sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.transform.Find("ChipContainer/Scroll View/gdChipBag").transform.GetChild(0).Find("bg").GetComponent<UISprite>();
        ChipStoreItem chipItem = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.transform.Find("ChipContainer/Scroll View/gdChipBag").transform.GetChild(0).GetComponent<ChipStoreItem>();
        if (chipItem != null)
        {
            // The handler is set on this one item, so selecting the first chip is what leads to
            // the equip step.
            chipItem.BeginGuideOnSelectChipComplete = () =>
            {
                beginGuideToEquipChip();
            };
        }

        // The tip window is hidden for this step. Input opens on the item root, the parent of bg,
        // while the cursor and highlight target bg.
        SetTipsWindowActive(false);

        MoveCursor(sprite, null, false);
        LockTargetForHighLight(sprite);
        LockInput(new GameObject[] { sprite.transform.parent.gameObject });
    }

    private void beginGuideToEquipChip()
    {
        // The guide ends only through this hook on chipSystemController.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.EndGuideOnReNavigateChipSystem = () =>
        {
            endGuideOnReNavigateChipSystem();
        };

        string content = "GuideEquipChip".Translate();
        ShowNoButtonTipWindow(content);

        UISprite sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.transform.Find("BottomBar/LibraryButtonGrid/BtnInstall/Background").GetComponent<UISprite>();
        MoveCursor(sprite, null, false);

        LockTargetForHighLight(sprite);
        LockInput(new GameObject[] { sprite.transform.parent.gameObject });
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(160);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemSelectChip);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemSelectChip);
    }

    private void endGuideOnReNavigateChipSystem()
    {
        // OnPassGuide runs before the OK tip, so the pass call is made even if OK is never
        // pressed, while EndGuide waits for OK.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        string content = "GuideEndChipSystem".Translate();
        ShowOkTipWindow(content, () =>
        {
            GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
        });

        MoveCursor(GetTipWindowBtnOk().transform.position);
        LockTargetForHighLight(null);
        LockInput(new GameObject[] { GetTipWindowBtnOk().gameObject });
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(165);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideChipSystemClickEquip);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideChipSystemClickEquip);
    }
}
