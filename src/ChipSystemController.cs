/*
 * Runs the chip system main menu, which has eight chip slots. On init it attaches a ChipTrenchItem
 * to each slot object with its index and wires the help, store and upgrade buttons.
 * InitChipContainer sets each slot's state and visuals from PlayerChipInfo: loaded chips show
 * their level, name, quality frame, icon and lock, empty open slots show an add icon, and closed
 * slots show their unlock level. Navigating here refocuses the tank view, rebuilds the slots and
 * fires one-shot guide hooks. Navigating away restores the default focus, hides the tips panel and
 * returns to MailMenuController.
 */
using System;
using UnityEngine;


public class ChipSystemController : LobbyMenuBase
{

    #region 控件

    private UIButton _btnChipStore;
    private UIButton _btnChipsUpgrade;
    private UIButton _btnHelp;
    /// <summary>
    /// Slot objects indexed 0 to 7. InitChipContainer indexes them by position in LoadedChip, so
    /// LoadedChip can have at most eight entries.
    /// </summary>
    public GameObject[] _chipTrenchArr;
    private GameObject ChipInfoTips;
    private GameObject _ChipSystemHelpTips;
    private GameObject _Mask;

    /// <summary>
    /// One-shot guide hooks: OnNavigatedTo invokes each when set and then clears it, so each fires
    /// once per assignment.
    /// </summary>
    public Action BeginGuideOnOpenChipSystemWindow;
    public Action EndGuideOnReNavigateChipSystem;
    public ChipInfoTipsController ChipInfoTipsController
    {
        get { return chipInfoTipsController; }
    }

    private ChipInfoTipsController chipInfoTipsController;

    #endregion

    public Action OnBtnClickChipSlot;
    private PlayerChipInfo chipInfo;
    /// <summary>
    /// Set at the end of slot setup in OnInitMenu. OnNavigatedTo rebuilds the slots only when it is
    /// set, so the slot array exists first.
    /// </summary>
    private bool initflag;

    public override void OnInitMenu()
    {
        this.chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;
        // initData runs on the shared player chip data before any slot reads it.
        this.chipInfo.initData();
        this._chipTrenchArr = new GameObject[8];
        for (int i = 0; i < this._chipTrenchArr.Length; i++)
        {
            // Slot objects are named from 1 while TrenchItemId starts at 0, so ChipTrenchPos1 gets
            // id 0.
            GameObject chipTrenchItem = transform.Find("ChipMainMenu/ChipTrenchList/ChipTrenchPos" + (i + 1).ToString()).gameObject;
            chipTrenchItem.AddComponent<ChipTrenchItem>();
            chipTrenchItem.GetComponent<ChipTrenchItem>().TrenchItemId = i;
            _chipTrenchArr[i] = chipTrenchItem;
        }
        this.InitChipContainer();

        chipInfoTipsController = transform.Find("ChipMainMenu/ChipInfoTips").gameObject.AddComponent<ChipInfoTipsController>();
        // The tips panel starts hidden, and ChipTrenchItem shows it when a loaded slot is clicked.
        transform.Find("ChipMainMenu/ChipInfoTips").gameObject.SetActive(false);
        this._btnHelp = this.transform.Find("ChipMainMenu/ChipHelp/Button").GetComponent<UIButton>();
        this._ChipSystemHelpTips = this.transform.Find("ChipMainMenu/ChipHelp/ChipSystemHelpTips").gameObject;
        this._ChipSystemHelpTips.AddComponent<ChipSystemHelpController>();
        EventDelegate.Set(this._btnHelp.onClick, btnHelp_Click);
        this._btnHelp.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
  
        this.initflag = true;


        this._btnChipStore = this.transform.Find("ChipMainMenu/Buttons/BtnChipsLibrary").GetComponent<UIButton>();
        this._btnChipsUpgrade = this.transform.Find("ChipMainMenu/Buttons/BtnChipsUpgrade").GetComponent<UIButton>();
        EventDelegate.Set(this._btnChipStore.onClick, _btnChipStore_Click);
        EventDelegate.Set(this._btnChipsUpgrade.onClick, _btnChipsUpgrade_Click);
        this._btnChipStore.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        this._btnChipsUpgrade.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.PointRightFocusTank);
        if (this.initflag)
        {
            // Rebuilds on every return to this menu so chips loaded or changed in the store or
            // upgrade screens appear.
            this.InitChipContainer();
        }

        if (BeginGuideOnOpenChipSystemWindow != null)
        {
            BeginGuideOnOpenChipSystemWindow();
            BeginGuideOnOpenChipSystemWindow = null;
        }

        if (EndGuideOnReNavigateChipSystem != null)
        {
            EndGuideOnReNavigateChipSystem();
            EndGuideOnReNavigateChipSystem = null;
        }


        // leftTolls and TopBar are turned back on here because clicking an open slot hides them
        // before navigating to the store.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(true);

        base.OnNavigatedTo(navigateFromArgs);
    }

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.TankStartDefault);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(true);
        this.chipInfoTipsController.gameObject.SetActive(false);
        base.OnNavigatingFrom(onComplete);
        // GoBackTo runs after the base navigation handler, so leaving this menu always lands on
        // MailMenuController.
        GoBackTo(GameSystem.Instance.UIController.LobbyController.MainMenuController.MailMenuController, null);
    }
    /// <summary>
    /// Caches the open-slot count from GetOpenCount, then classifies each slot index against it.
    /// Indices up to and including the count are open, so a count of 2 opens slots 0, 1 and 2.
    /// </summary>
    public void InitChipContainer()
    {
        this.chipInfo.ChipFrameOpenCount = this.chipInfo.GetOpenCount();
        for (int i = 0; i < chipInfo.LoadedChip.Length; i++)
        {
            // An open slot with no loaded chip is marked Opened and shows the add icon and a white
            // frame. A slot with a chip is marked Loaded and holds the chipStoreModel that the
            // tips panel will read.
            if (i <= chipInfo.ChipFrameOpenCount)
            {

                if (this.chipInfo.LoadedChip[i] == null)
                {

                    this._chipTrenchArr[i].GetComponent<ChipTrenchItem>()._trenchState = ChipTrenchState.Opened;
                    this._chipTrenchArr[i].transform.Find("ChipItem/spChip").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipItem/spChip").GetComponent<UISprite>().spriteName = "Chip_Add";
                    this._chipTrenchArr[i].transform.Find("spNeMessage").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblChipLevel").gameObject.SetActive(false);
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblName").gameObject.SetActive(false);
                    this._chipTrenchArr[i].transform.Find("spNeMessage").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipItem/spLock").gameObject.SetActive(false);
                    this._chipTrenchArr[i].transform.Find("ChipItem/TrenchLock").gameObject.SetActive(false);
                    this._chipTrenchArr[i].transform.Find("ChipItem/bg").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji(Pingji.white);

                }
                else
                {
                     
                    this._chipTrenchArr[i].GetComponent<ChipTrenchItem>()._trenchState = ChipTrenchState.Loaded;
                    this._chipTrenchArr[i].GetComponent<ChipTrenchItem>().chipModel =chipInfo.LoadedChip[i];
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblChipLevel").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblChipLevel").GetComponent<UILabel>().text = ("Lv " + chipInfo.LoadedChip[i].Level.ToString());
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblName").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipLine/LblName").GetComponent<UILabel>().text = this.chipInfo.LoadedChip[i].Name.Translate();
                    this._chipTrenchArr[i].transform.Find("ChipItem/bg").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji((Pingji)chipInfo.LoadedChip[i].Color);
                    this._chipTrenchArr[i].transform.Find("ChipItem/spChip").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("ChipItem/spChip").GetComponent<UISprite>().spriteName = chipInfo.LoadedChip[i].Icon;
                    this._chipTrenchArr[i].transform.Find("ChipItem/TrenchLock").gameObject.SetActive(false);

                    // islock 1 hides the lock icon, as in RefreshChipByChipData.
                    if (this.chipInfo.LoadedChip[i].islock == 1)
                    {
                        this._chipTrenchArr[i].transform.Find("ChipItem/spLock").gameObject.SetActive(false);
                    }
                    else
                        this._chipTrenchArr[i].transform.Find("ChipItem/spLock").gameObject.SetActive(true);
                    this._chipTrenchArr[i].transform.Find("spNeMessage").gameObject.SetActive(false);
                }
            }
            else if (i > chipInfo.ChipFrameOpenCount)
            {
                this._chipTrenchArr[i].GetComponent<ChipTrenchItem>()._trenchState = ChipTrenchState.Closed;
                this._chipTrenchArr[i].transform.Find("ChipItem/spChip").gameObject.SetActive(false);
                this._chipTrenchArr[i].transform.Find("ChipItem/TrenchLock").gameObject.SetActive(true);
                this._chipTrenchArr[i].transform.Find("ChipLine/LblChipLevel").GetComponent<UILabel>().text = (i * 5).ToString() + "级开启";
                this._chipTrenchArr[i].transform.Find("ChipLine/LblName").gameObject.SetActive(false);
                this._chipTrenchArr[i].transform.Find("spNeMessage").gameObject.SetActive(false);
                this._chipTrenchArr[i].transform.Find("ChipItem/spLock").gameObject.SetActive(false);

            }


        }
    }

    /// <summary>
    /// Updates one slot's level text, quality frame and icon from a chip model without changing its
    /// state. The lock icon is shown unless islock is 1, the same rule InitChipContainer uses.
    /// </summary>
    public void RefreshChipByChipData(GameObject ChipTrench, chipStoreModel _chipdata)
    {
        ChipTrench.transform.Find("ChipLine/LblChipLevel").gameObject.GetComponent<UILabel>().text = ("Lv " + _chipdata.Level.ToString());
        ChipTrench.transform.Find("ChipItem/bg").gameObject.GetComponent<UISprite>().spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)_chipdata.Color);
        ChipTrench.transform.Find("ChipItem/spChip").gameObject.GetComponent<UISprite>().spriteName = _chipdata.Icon;

        if (_chipdata.islock != 1)
        {
            ChipTrench.transform.Find("ChipItem/spLock").gameObject.SetActive(true);
        }
        else
            ChipTrench.transform.Find("ChipItem/spLock").gameObject.SetActive(false);
    }

    #region Chip Slot事件

    public void btnHelp_Click() 
    {
        _ChipSystemHelpTips.SetActive(true);
    }

    /// <summary>
    /// Sets the store's operation type before navigating, since the store reads it to decide how
    /// clicks and toggles behave.
    /// </summary>
    private void _btnChipStore_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.ChipLibrary;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
    }
    private void _btnChipsUpgrade_Click()
    {
        // Clears the main chip first so the upgrade screen opens with no main chip selected. The
        // chip frame is then cleaned and the material state refreshed after navigation.
        this.chipInfo.MainChip = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.NavigateTo();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CleanChipFrame();
        chipInfo.UpdateAddMaterialState();
    }
    #endregion
}
