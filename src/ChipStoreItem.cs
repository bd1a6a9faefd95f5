/*
 * Drives one selectable chip entry in the chip store list. Start resolves the child widgets and
 * the owning ChipStoreController, then routes clicks and toggle changes by the store's current
 * operation type. In MainChip mode a click highlights this entry and leaves its toggle as the only
 * one set. In Materials mode the toggle picks several consume chips, and the handler rejects picks
 * that break the rules and repaints the highlights. The helper methods read the controller's item
 * lists to test for duplicate value types and to hand this entry's ids to the controller.
 */
using System;
using UnityEngine;


public class ChipStoreItem : MonoBehaviour
{
    #region Chip Ele

    private UISprite spChipFlame;
    private UISprite spLock;
    private UISprite bg;
    private UILabel LblChipLevel;
    private UILabel LblChipName;
    private UILabel LblChipDescription;
    private UILabel LblChipState;

    /// <summary>
    /// Selection checkbox; its onChange runs ChipLibraryToggle_onChange, so every value change,
    /// including ones set in code here, goes back through that handler.
    /// </summary>
    private UIToggle Toggle;
    #endregion
   

    /// <summary>
    /// One-shot guide hook: the next click invokes it once and then clears it.
    /// </summary>
    public System.Action BeginGuideOnSelectChipComplete;

    private PlayerChipInfo chipInfo;

    public chipStoreModel chipLibraryItemData;          //每一项芯片

    /// <summary>
    /// Set in InitChipContainer from the fourth ancestor's ChipStoreController, which replaces any
    /// value assigned beforehand.
    /// </summary>
    public ChipStoreController chipLibraryController;   //芯片库切换控制器

    private void Start()
    {
        // Widgets and the controller must be resolved before the click handler can use them, so
        // this runs first.
        InitChipContainer();
        chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;
        UIEventListener.Get(this.gameObject).onClick = this.ChipStoreItem_Click;
    }

    /// <summary>
    /// Every path is relative to this entry's own transform, so the prefab must keep the ChipItem,
    /// ChipsInfo, bg and Toggle children and sit exactly four levels below the ChipStoreController.
    /// </summary>
    private void InitChipContainer()
    {
        #region Chip Ele

        spChipFlame = this.transform.Find("ChipItem/spChipFlame").GetComponent<UISprite>();

        spLock = this.transform.Find("ChipItem/spLock").GetComponent<UISprite>();

        bg = this.transform.Find("bg").GetComponent<UISprite>();

        LblChipLevel = this.transform.Find("ChipsInfo/LblChipLevel").GetComponent<UILabel>();

        LblChipName = this.transform.Find("ChipsInfo/LblChipName").GetComponent<UILabel>();

        LblChipDescription = this.transform.Find("ChipsInfo/LblChipDescription").GetComponent<UILabel>();

        LblChipState = this.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>();

        this.chipLibraryController = this.transform.parent.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<ChipStoreController>();
        Toggle = this.transform.Find("Toggle").GetComponent<UIToggle>();
        EventDelegate.Set(Toggle.onChange, ChipLibraryToggle_onChange);
        #endregion
    }

    /// <summary>
    /// Records this chip as the controller's current choice and refreshes the lock/unlock button
    /// text before any mode-specific handling, so the button reflects the clicked chip even in
    /// Materials mode.
    /// </summary>
    public void ChipStoreItem_Click(GameObject go) 
    {
        chipLibraryController._curentChooseChip = chipLibraryItemData;
        chipLibraryController.RerefshUnlock_LockBtntext();

        if (BeginGuideOnSelectChipComplete != null)
        {
            BeginGuideOnSelectChipComplete();
            BeginGuideOnSelectChipComplete = null;
        }

        // Materials mode does nothing here because selection in that mode goes through the toggle
        // and its onChange handler.
        switch (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType)
        {
            case OperationType.MainChip:
                SelectHeightlight();
                // Clears every main-chip toggle before setting this one, so at most one entry
                // stays checked as the main chip.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.CleanToggleMainChip();
                this.Toggle.value = true;
                break;
            case OperationType.Materials:
                break;
            default:
                SelectHeightlight();
                break;
        }
    }

    /// <summary>
    /// Single-selection highlight: resets the background of every entry in both the library list
    /// and the browse list to the normal sprite, then marks only this entry.
    /// </summary>
    public void SelectHeightlight()
    {
        for (int i = 0; i < GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist.Count; i++)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist[i].transform.Find("bg").GetComponent<UISprite>().spriteName = "IfBg7";
        }
        for (int i = 0; i < GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._AllChipBrowseList.Count; i++)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._AllChipBrowseList[i].transform.Find("bg").GetComponent<UISprite>().spriteName = "IfBg7";
        }
        this.bg.spriteName = "IfBg7_highlight";
    }

    /// <summary>
    /// Multi-selection highlight for Materials mode: resets the library list backgrounds, then
    /// highlights each entry whose toggle is on, so three checked entries show three highlights.
    /// </summary>
    public void SelectToggleHeightlight() 
    {
        for (int i = 0; i < GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist.Count; i++)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist[i].transform.Find("bg").GetComponent<UISprite>().spriteName = "IfBg7";
        }
        for (int i = 0; i < GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist.Count; i++)
        {
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._chipLibrarylist[i].transform.Find("bg").GetComponent<UISprite>().spriteName = "IfBg7_highlight";
            }
        }
    }

    public void ChipLibraryToggle_onChange()
    {
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType == OperationType.Materials)
        {
            // The selection count is compared with 5 (see the existing note), and above that the
            // branch unchecks this entry and shows the limit dialog.
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.GetSelectChipCount() <= 5)  //  < 6
            {
                // A chip with isload or islock equal to 2 cannot be consumed. This check and the
                // main-chip check below run one after the other, so one chip can raise both
                // dialogs.
                if (chipLibraryItemData.isload == 2 || chipLibraryItemData.islock == 2)//loaded
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("CHIP_UPGRADE_INVALID_CONSUME_CHIP".Translate(), DialogButtons.OK, null, true);
                    this.Toggle.value = false;
                }

                if (chipInfo.MainChip != null)
                {
                    // Chips are matched by server id, so the chosen main chip cannot also be used
                    // as material.
                    if (chipLibraryItemData.SeverID == chipInfo.MainChip.SeverID)
                    {
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("该芯片被设置成为主芯片", DialogButtons.OK, null, true);
                        this.Toggle.value = false;
                    }
                }
            }
            else
            {
                this.Toggle.value = false;
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("已经达到芯片添加上限", DialogButtons.OK, null, true);
            }
            // Repaints after any rejection above so the highlights match the toggles that remain
            // checked.
            SelectToggleHeightlight();

            int count = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.GetSelectChipCount();
        }

        // MainChip mode repeats the click path: record the choice, refresh the button, highlight,
        // and keep only this toggle checked.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType == OperationType.MainChip)
        {
            chipLibraryController._curentChooseChip = chipLibraryItemData;
            chipLibraryController.RerefshUnlock_LockBtntext();

            SelectHeightlight();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.CleanToggleMainChip();
            this.Toggle.value = true;
        }
    }

    /// <summary>
    /// Returns true when any non-null loaded chip has the same Value_type as the given chip. On a
    /// match it also unchecks this entry's toggle.
    /// </summary>
    public bool isExistChip(chipStoreModel chip) 
    {
        bool result = false;

        for (int i = 0; i < chipInfo.LoadedChip.Length; i++)
        {
            if (chipInfo.LoadedChip[i] != null && chip.Value_type == chipInfo.LoadedChip[i].Value_type)
            {
                this.Toggle.value = false;
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when some other entry in the library list, one with a different chipId, has the
    /// same Value_type and is checked. The given chip's own entry never counts.
    /// </summary>
    public bool isExistChipInChoicelist(chipStoreModel chip)
    {
        bool result = false;

        for (int i = 0; i < chipLibraryController._chipLibrarylist.Count; i++)
        {
            if ((chip.chipId != chipLibraryController._chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.chipId)
              && (chip.Value_type == chipLibraryController._chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.Value_type)
              && chipLibraryController._chipLibrarylist[i].transform.FindChild("Toggle").gameObject.GetComponent<UIToggle>().value)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Copies this chip's server id and chip id to the controller. lockState becomes 1 only when
    /// islock is 1, and every other islock value gives 2.
    /// </summary>
    public void ChoiceChipItem()
    {
        chipLibraryController.ChoiceChipSeverId = chipLibraryItemData.SeverID;
        chipLibraryController.ChoiceChipId = chipLibraryItemData.chipId;
        if (chipLibraryItemData.islock == 1)
            chipLibraryController.lockState = 1;
        else
            chipLibraryController.lockState = 2;
    }
}
