/*
 * Drives a lobby menu that lists the player's chips from the shared PlayerchipInfo and lets the
 * player lock, install, unload, replace or upgrade a chip, pick a main chip or upgrade materials,
 * and browse a catalogue filtered by quality colour. Init runs once from OnInitMenu: it finds the
 * NGUI widgets by path, wires each button and toggle, and builds the first list. OnNavigatedTo
 * rebuilds the list on every later visit. The public _operationType, which this class never
 * reassigns, decides which chips CreateLibraryItem lists, which bottom bar displayChipLibrary
 * shows and what BtnAddMatrial_Click commits. The public _curentChooseChip and _curentTrenchIndex
 * carry the chosen chip and slot into the network requests, and row GameObjects stay in
 * _chipLibrarylist or _AllChipBrowseList until DestorylistItem destroys them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Net.Model;
using System.Linq;

public class ChipStoreController : LobbyMenuBase {
    /// <summary>
    /// One-shot guide callback: OnNavigatedTo runs it after the base navigation and then sets it to
    /// null, so it fires on the next visit only.
    /// </summary>
    public Action BeginGuideToSelectChip;
    /// <summary>
    /// Not called here; each library row created by RefreshChipLibraryByChipStoreData receives this
    /// delegate as its BeginGuideOnSelectChipComplete.
    /// </summary>
    public Action BeginGuideOnSelecteChipComplete;
    #region 组件
    //UI按钮  
    private UIButton _BtnUnlock;
    /// <summary>
    /// Its label switches between equip and install text in RerefshUnlock_LockBtntext, and its
    /// click either sends a load or replace request or unloads the chosen chip.
    /// </summary>
    private UIButton _BtnInstall;
    private UIButton _BtnChipUpgrade;
    private UIButton _BtnGetChips;
    /// <summary>
    /// Opens the AddLimitWindow panel; it is shown only in the library tab and hidden by the
    /// catalogue tab.
    /// </summary>
    private UIButton _BtnExpand;
    private UIButton _BtnTagChipBook;
    private UIButton _BtnTagChipLibrary;
    private UIButton _BtnAddMatrial;
    private UIButton _BtnBack;


    //UILabel 标签
    private UILabel _LblAddMaterialTips;
    /// <summary>
    /// Shows "owned/maximum", for example 12 chips out of 50 shows "12/50"; ReflushStoreMax
    /// rewrites it once Init has run.
    /// </summary>
    private UILabel _LblPackageNum;
    //面板
    private GameObject _LibraryButtonGrid;
    private GameObject _BookToggle;

    /// <summary>
    /// The red and orange toggles are found and wired in Init but hidden straight away, so only
    /// all, white, green, blue and violet are visible.
    /// </summary>
    private UIToggle _ToggleWhite, _ToggleRed, _ToggleOrange, _ToggleGreen, _ToggleViolet, _ToggleBlue, _ToggleAll;
    /// <summary>
    /// Ordered All, White, Green, Blue, Violet, Orange, Red; SettingToggleArr indexes it by the
    /// integer value of a Pingji, so that value must match the toggle's position here.
    /// </summary>
    private UIToggle[] ToggleArr;

    private UILabel _Label_All;
    private UILabel _Label_Red, _Label_Violet, _Label_Bule, _Label_Green, _Label_White, _Label_Orange;

    /// <summary>
    /// A tab background using sprite "_1" marks the active tab and "_2" the inactive one, as the
    /// two tag click handlers set them.
    /// </summary>
    private UISprite _BtnTagChipBookBg, _BtnTagChipLibraryBg;
    /// <summary>
    /// Created disabled in Init, with a ChipExtendController component added at runtime.
    /// </summary>
    private GameObject _chipExpandPanel;
    private GameObject _ChooseChipsMaterial;
    #endregion

    #region 数据
    private UIGrid chipgrid;//芯片扩充
    //芯片库
    PlayerChipInfo chipInfo;
    /// <summary>
    /// Chip already in slot _curentTrenchIndex; in Replace mode BtnInstall_Click sends a replace
    /// request only when this is not null.
    /// </summary>
    public chipStoreModel _replacedChipModel = null;
    //芯片列表
    public List<GameObject> _chipLibrarylist;
    /// <summary>
    /// Rows of the catalogue tab built by InitChipsBrowse; they carry a ChipStoreItem without data
    /// and their toggles are hidden.
    /// </summary>
    public List<GameObject> _AllChipBrowseList;
    //显示的芯片
    public chipStoreModel _curentChooseChip = null;
    //当前卡槽
    public int _curentTrenchIndex = 0;
    //当前锁状态
    public int lockState = -1;
    //选择的芯片id
    public int ChoiceChipSeverId = -1;
    /// <summary>
    /// Set only at the end of Init's field setup; OnNavigatedTo and ReflushStoreMax check it so
    /// that they never touch widgets that are still null.
    /// </summary>
    public bool isInit = false;

    public int ChoiceChipId = -1;

    /// <summary>
    /// Chooses the list filter, the bottom bar and the commit action; it starts as Load, and
    /// displayChipLibrary shows the library buttons for it.
    /// </summary>
    public OperationType _operationType = OperationType.Load;
    #endregion
    #region Methods

    /// <summary>
    /// Copies each row's toggle state into its chip's AddMaterial flag, setting it to true or
    /// false, so later filters see exactly the current ticks.
    /// </summary>
    public void UpdateAddState()
    {
        for (int i = 0; i < _chipLibrarylist.Count; i++)
        {
            if(_chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value == true)
            {
                _chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.AddMaterial = true;
            }
            else
            {
                _chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.AddMaterial = false;
            }
        }
    }

    //清楚所有主芯片选择
    public void CleanToggleMainChip()
    {
        // Clears the tick on every library row; it does not reset the AddMaterial flags of the
        // chips.
        for (int i = 0; i < _chipLibrarylist.Count; i++)
        {
            _chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value = false;
        }
    }


    //添加配糧芯片
    public void AddMaterialChip()
    {
        // Collects the data of every ticked row in list order.
        List<chipStoreModel> AddMaterialList = new List<chipStoreModel>();
        for (int i = 0; i < _chipLibrarylist.Count; i++)
        {
            if (_chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value == true)
            {
                AddMaterialList.Add(_chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData);
            }
        }
        // Only the first five ticked chips go into ChipLevelUpFrameArr: chip j goes to slot j, is
        // skipped if the array already contains it, and is flagged as material. With seven ticked,
        // the sixth and seventh are ignored.
        for (int j = 0; j < AddMaterialList.Count; j++) 
        {
            if (j < 5)
            {
                if(!GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLevelUpFrameArr.Contains(AddMaterialList[j]))
                {
                    GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLevelUpFrameArr[j] = AddMaterialList[j];
                    GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLevelUpFrameArr[j].AddMaterial = true;
                }
                
            }
        }
    }

    /// <summary>
    /// Widgets and handlers must exist before the base class initialisation runs, so Init comes
    /// first.
    /// </summary>
    public override void OnInitMenu() {
        Init();
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs) {
        // The main menu's side tools and top bar are hidden while this menu is open;
        // OnNavigatingFrom shows them again.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(false);
        // On the first visit Init has already built the list; after that the list is rebuilt from
        // current store data, the count label is refreshed and the materials tip is recounted.
        if (isInit == true)
        {
            displayChipLibrary();
            CreateLibraryItem();
            ReflushStoreMax();
            GetSelectChipCount();
        }

        base.OnNavigatedTo(navigateFromArgs);
        if (BeginGuideToSelectChip != null)
        {
            // Cleared right after it runs so the guide step happens once per assignment.
            BeginGuideToSelectChip.Execute();
            BeginGuideToSelectChip = null;
        }
    }

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete) {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(true);
        base.OnNavigatingFrom(onComplete);
    }
    #endregion
    #region script methods
    /// <summary>
    /// Caches the shared chip info and finds every widget by a fixed hierarchy path; a renamed
    /// child makes Find return null and the GetComponent call throw.
    /// </summary>
    private void Init() {
        chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;
        _BtnUnlock = base.transform.Find("BottomBar/LibraryButtonGrid/BtnUnlock").GetComponent<UIButton>();
        _BtnInstall = base.transform.Find("BottomBar/LibraryButtonGrid/BtnInstall").GetComponent<UIButton>();
        _BtnChipUpgrade = base.transform.Find("BottomBar/LibraryButtonGrid/BtnChipUpgrade").GetComponent<UIButton>();
        _BtnGetChips = base.transform.Find("BottomBar/LibraryButtonGrid/BtnGetChips").GetComponent<UIButton>();
        _BtnExpand = base.transform.Find("TopRightBar/BtnExpand").GetComponent<UIButton>();
        _BtnTagChipBook = base.transform.Find("TagContianer/BtnTagChipBook").GetComponent<UIButton>();
        _BtnTagChipLibrary = base.transform.Find("TagContianer/BtnTagChipLibrary").GetComponent<UIButton>();
        _BtnTagChipBookBg = base.transform.Find("TagContianer/BtnTagChipBook/Background").GetComponent<UISprite>();
        _BtnTagChipLibraryBg = base.transform.Find("TagContianer/BtnTagChipLibrary/Background").GetComponent<UISprite>();
        // Starts with the catalogue tab shown as inactive, since the library list is what Init
        // builds.
        _BtnTagChipBookBg.spriteName = "Chip_ChipLibrary_Tag_2";
        _BtnAddMatrial = base.transform.Find("BottomBar/ChooseChipsMaterial/BtnAddMatrial").GetComponent<UIButton>();
        _BtnBack = base.transform.Find("BtnBack").GetComponent<UIButton>();
        _LblAddMaterialTips = base.transform.Find("BottomBar/ChooseChipsMaterial/LblAddMaterialTips").GetComponent<UILabel>();
        _LblPackageNum = base.transform.Find("TopRightBar/LblPackageNum").GetComponent<UILabel>();
        _LibraryButtonGrid = base.transform.Find("BottomBar/LibraryButtonGrid").gameObject;
        _BookToggle = base.transform.Find("BottomBar/BookToggle").gameObject;
        _ChooseChipsMaterial = base.transform.Find("BottomBar/ChooseChipsMaterial").gameObject;
        // First fill of the "owned/maximum" label, for example "12/50".
        _LblPackageNum.text = chipInfo.ChipStore.Count.ToString() + "/" + chipInfo.ChipStoreMax.ToString();
        _ToggleWhite = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleWhite").GetComponent<UIToggle>();
        _ToggleAll = base.transform.Find("BottomBar/BookToggle/ToggleAll").GetComponent<UIToggle>();
        _ToggleRed = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleRed").GetComponent<UIToggle>();
        // Hidden at once, so the red filter cannot be clicked although its handler is wired.
        _ToggleRed.gameObject.SetActive(false);
        _ToggleOrange = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleOrange").GetComponent<UIToggle>();
        _ToggleOrange.gameObject.SetActive(false);
        _ToggleGreen = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleGreen").GetComponent<UIToggle>();
        _ToggleViolet = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleViolet").GetComponent<UIToggle>();
        _ToggleBlue = base.transform.Find("BottomBar/BookToggle/ToggleType/ToggleBlue").GetComponent<UIToggle>();
        // Order matters: SettingToggleArr indexes this array with a Pingji cast to int.
        ToggleArr = new UIToggle[] { _ToggleAll, _ToggleWhite, _ToggleGreen, _ToggleBlue, _ToggleViolet, _ToggleOrange, _ToggleRed };
        _chipExpandPanel = base.transform.Find("AddLimitWindow").gameObject;
        _chipExpandPanel.AddComponent<ChipExtendController>();
        _chipExpandPanel.SetActive(false);

        // EventDelegate.Set replaces any existing handlers rather than adding another one, so
        // running Init again would not double the click handlers.
        EventDelegate.Set(_BtnUnlock.onClick, BtnUnlock_Click);
        EventDelegate.Set(_BtnInstall.onClick, BtnInstall_Click);
        EventDelegate.Set(_BtnChipUpgrade.onClick, BtnChipUpgrade_Click);
        EventDelegate.Set(_BtnGetChips.onClick, BtnGetChips_Click);
        EventDelegate.Set(_BtnExpand.onClick, BtnExpand_Click);
        EventDelegate.Set(_BtnTagChipBook.onClick, BtnTagChipBook_Click);
        EventDelegate.Set(_BtnTagChipLibrary.onClick, BtnTagChipLibrary_Click);
        EventDelegate.Set(_BtnAddMatrial.onClick, BtnAddMatrial_Click);
        EventDelegate.Set(_BtnBack.onClick, BtnBack_Click);
        EventDelegate.Set(_ToggleAll.onChange, ToggleAll_Click);
        EventDelegate.Set(_ToggleWhite.onChange, ToggleWhite_Click);
        EventDelegate.Set(_ToggleRed.onChange, ToggleRed_Click);
        EventDelegate.Set(_ToggleOrange.onChange, ToggleOrange_Click);
        EventDelegate.Set(_ToggleGreen.onChange, ToggleGreen_Click);
        EventDelegate.Set(_ToggleViolet.onChange, ToggleViolet_Click);
        EventDelegate.Set(_ToggleBlue.onChange, ToggleBlue_Click);

        // Click sounds are added to eight buttons; BtnBack gets none here.
        _BtnUnlock.AddTankUIPlaySound();
        _BtnInstall.AddTankUIPlaySound();
        _BtnChipUpgrade.AddTankUIPlaySound();
        _BtnGetChips.AddTankUIPlaySound();
        _BtnExpand.AddTankUIPlaySound();
        _BtnTagChipBook.AddTankUIPlaySound();
        _BtnTagChipLibrary.AddTankUIPlaySound();
        _BtnAddMatrial.AddTankUIPlaySound();

        // The lists are created here, which is why DestorylistItem checks them for null; isInit is
        // raised before the first build below.
        _chipLibrarylist = new List<GameObject>();
        _AllChipBrowseList = new List<GameObject>();
        ChoiceChipSeverId = -1;
        ChoiceChipId = -1;
        lockState = -1;
        isInit = true;

        displayChipLibrary();
        CreateLibraryItem();
    }

    /// <summary>
    /// 创建芯片库列表
    /// </summary>
    public void CreateLibraryItem() {
        // Destroys the rows of both tabs first, so switching tabs or modes never leaves stale rows
        // under the grid.
        DestorylistItem();

        List<chipStoreModel> chipStoreList;
        // Materials mode drops chips whose isload or islock is 2, and also drops the current main
        // chip so it cannot be fed to itself.
        if (_operationType == OperationType.Materials)
        {

            if(chipInfo.MainChip != null)
            {
                chipStoreList = chipInfo.ChipStore.Where(chip => chip.isload != 2 && chip.islock != 2 && chip.SeverID != chipInfo.MainChip.SeverID).ToList();
            }
            else
            {
                chipStoreList = chipInfo.ChipStore.Where(chip => chip.isload != 2 && chip.islock != 2).ToList();
            }
        }
        else if(_operationType == OperationType.MainChip)
        {
            // MainChip mode drops chip cores (Value_type "-1") and chips already marked as
            // material, so a material can't become the main chip.
            chipStoreList = chipInfo.ChipStore.Where(chip => chip.Value_type != (-1).ToString() && chip.AddMaterial == false).ToList();
        }
        else if(_operationType == OperationType.Replace)
        {
            // Replace and every other mode list the whole store unfiltered.
            chipStoreList = chipInfo.ChipStore.Select(chip => chip).ToList();
        }
        else
        {
            chipStoreList = chipInfo.ChipStore.Select(chip => chip).ToList();
        }
        for (int i = 0; i < chipStoreList.Count; i++) {
            GameObject go = RefreshChipLibraryByChipStoreData(chipStoreList[i]);
            _chipLibrarylist.Add(go);
        }
        // Grid layout and scroll reset are deferred to the end of the frame, once the newly added
        // rows are under the grid.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(
            () => {
                base.transform.Find("ChipContainer/Scroll View/gdChipBag").GetComponent<UIGrid>().Reposition();
            });
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(
            ()=> {
                base.transform.Find("ChipContainer/Scroll View").GetComponent<UIScrollView>().ResetPosition();
            });
    }

    /// <summary>
    /// 刷新锁Item
    /// </summary>
    public void RefreshLockItem() {
        // Updates only the row whose SeverID matches the chosen chip; islock of 1 hides the lock
        // icon and any other value shows it, as when the row was built.
        if (_curentChooseChip != null) {
            for (int i = 0; i < _chipLibrarylist.Count; i++) {
                if (_chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.SeverID == _curentChooseChip.SeverID) {
                    if (_curentChooseChip.islock == 1) {
                        _chipLibrarylist[i].transform.Find("ChipItem/spLock").gameObject.SetActive(false);

                    } else {

                        _chipLibrarylist[i].transform.Find("ChipItem/spLock").gameObject.SetActive(true);
                    }

                }
            }
        }

        // Runs even when no chip is chosen, though that method then does nothing.
        RerefshUnlock_LockBtntext();
    }

    /// <summary>
    /// Counts ticked rows and writes the remaining allowance of five into the tip, for example two
    /// ticked gives 5 - 2 = 3; six ticked would give -1.
    /// </summary>
    public int GetSelectChipCount()
    {
        int _count = 0;
        for (int i = 0; i < _chipLibrarylist.Count; i++)
        {
            if (_chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value)
            {
                _count++;
            }
        }
        _LblAddMaterialTips.text = string.Format("还可以添加{0}个芯片", 5 - _count);
        return _count;
    }

    /// <summary>
    /// Uses DestroyImmediate so the rows leave the grid before a rebuild in the same frame
    /// repositions it; the null checks cover calls made before Init creates the lists.
    /// </summary>
    public void DestorylistItem()
    {
        if (_AllChipBrowseList != null)
        {
            for (int i = 0; i < _AllChipBrowseList.Count; i++)
            {
                GameObject.DestroyImmediate(_AllChipBrowseList[i]);
            }
            _AllChipBrowseList.Clear();
        }
        if (_chipLibrarylist != null)
        {
            for (int j = 0; j < _chipLibrarylist.Count; j++)
            {
                GameObject.DestroyImmediate(_chipLibrarylist[j]);
            }
            _chipLibrarylist.Clear();
        }
    }

    /// <summary>
    /// Builds catalogue rows from chip templates rather than owned chips; with isAll true the color
    /// filter is expected to return every template, as ToggleAll_Click and the catalogue tab use
    /// it.
    /// </summary>
    public void InitChipsBrowse(Pingji color, bool isAll)
    {
        DestorylistItem();

        List<t_chip_templete> chipPiechipList = GameSystem.Instance.PlayerInfo.PlayerchipInfo.FilterChipByColor(color, isAll);
        // The row prefab is read from a game parameter stored on ChipContainer, the same source
        // the library rows use.
        UnityEngine.Object chipLibrarylist = base.transform.Find("ChipContainer").GetGameParam("ChipLibraryItem");
        for (int i = 0; i < chipPiechipList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(chipLibrarylist) as GameObject;
            // Assigning transform.parent keeps the world transform, so the local scale is reset to
            // 1 right after to keep the prefab's size inside the grid.
            go.transform.parent = base.transform.Find("ChipContainer/Scroll View/gdChipBag");
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.AddComponent<ChipStoreItem>();
            // Unlike library rows, the frame colour comes from the template's color and the
            // description is formatted with the value for the template's own type and level.
            go.transform.Find("ChipItem/spChipFlame").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji((Pingji)chipPiechipList[i].color);
            go.transform.Find("ChipsInfo/LblChipLevel").GetComponent<UILabel>().text = "L v " + chipPiechipList[i].level;
            go.transform.Find("ChipsInfo/LblChipName").GetComponent<UILabel>().text = chipPiechipList[i].name.Translate();
            go.transform.Find("ChipsInfo/LblChipDescription").GetComponent<UILabel>().text = string.Format(chipPiechipList[i].dis.Translate(), chipInfo.GetValuebyValueType(chipPiechipList[i].chip_type, chipPiechipList[i].level));
            go.transform.Find("ChipItem/spChipItem").GetComponent<UISprite>().spriteName = chipPiechipList[i].icon;
            // Catalogue rows are not owned chips, so the lock icon, state text and material toggle
            // are all hidden.
            go.transform.Find("ChipItem/spLock").gameObject.SetActive(false);
            go.transform.Find("ChipsInfo/LblChipState").gameObject.SetActive(false);
            go.transform.Find("Toggle").gameObject.SetActive(false);
            _AllChipBrowseList.Add(go);
        }

        // Unlike CreateLibraryItem, the layout here runs at once instead of at the end of the
        // frame.
        base.transform.Find("ChipContainer/Scroll View/gdChipBag").GetComponent<UIGrid>().Reposition();//repaint  
        base.transform.Find("ChipContainer/Scroll View").GetComponent<UIScrollView>().ResetPosition();

    }


    /// <summary>
    /// 根据数据刷新芯片库
    /// </summary>
    public GameObject RefreshChipLibraryByChipStoreData(chipStoreModel chip)
    {
        // Builds one library row for a store chip, sets it up to match its data and the current
        // mode, and returns it; CreateLibraryItem adds it to _chipLibrarylist.
        UnityEngine.Object chipLibrarylist = base.transform.Find("ChipContainer").GetGameParam("ChipLibraryItem");
        GameObject go = GameObject.Instantiate(chipLibrarylist) as GameObject;
        go.transform.parent = base.transform.Find("ChipContainer/Scroll View/gdChipBag");
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.AddComponent<ChipStoreItem>();
        // The row keeps the same chipStoreModel reference, so UpdateAddState's writes through the
        // row change the store entry itself.
        go.GetComponent<ChipStoreItem>().chipLibraryItemData = chip;
        go.GetComponent<ChipStoreItem>().BeginGuideOnSelectChipComplete = BeginGuideOnSelecteChipComplete;
        go.transform.Find("ChipItem/spChipFlame").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji((Pingji)chip.Color);
        // islock of 1 hides the lock icon; any other value shows it.
        if (chip.islock == 1) {
            go.transform.Find("ChipItem/spLock").gameObject.SetActive(false);
        } else {
            go.transform.Find("ChipItem/spLock").gameObject.SetActive(true);
        }

        go.transform.Find("ChipsInfo/LblChipLevel").GetComponent<UILabel>().text = "Lv " + chip.Level;
        go.transform.Find("ChipsInfo/LblChipName").GetComponent<UILabel>().text = chip.Name.Translate();
        go.transform.Find("ChipItem/spChipItem").GetComponent<UISprite>().spriteName = chip.Icon;
        go.transform.Find("ChipsInfo/LblChipDescription").GetComponent<UILabel>().text = string.Format(chip.Dis.Translate(), chipInfo.GetValuebyValueType(chip.Chip_type, chip.Level));
        // isload of 1 shows either the experience a chip core gives, or "not equipped" in yellow
        // for other chips; any other isload shows "equipped" in green. int.Parse throws if
        // Value_type is not numeric after trimming.
        if (chip.isload == 1) {
            if (int.Parse(chip.Value_type.Trim()) == -1) {
                go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().text = "提供经验：" + chip.Give_exp.ToString();
                go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().color = new Color(255, 255, 255, 255);
            } else {
                go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().text = "chip_not_equip".Translate();
                go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().color = new Color(255, 229, 0, 255);
            }
        } else {

            go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().text = "chip_is_equip".Translate();
            go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().color = new Color(0, 255, 0, 255);
        }

        // In Materials mode the toggle is shown with the chip's AddMaterial state, and the state
        // text is replaced by the total experience, Give_exp plus CurentLevelExp; for example 30
        // and 12 show "经验：42".
        if(_operationType == OperationType.Materials )
        {
            go.transform.Find("Toggle").gameObject.SetActive(true);
            if (chip.AddMaterial == true)
            {
                go.transform.Find("Toggle").GetComponent<UIToggle>().value = true;
            }
            else
            {
                go.transform.Find("Toggle").GetComponent<UIToggle>().value = false;
            }

            go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().text = "经验：" + (chip.Give_exp + chip.CurentLevelExp).ToString();
            go.transform.Find("ChipsInfo/LblChipState").GetComponent<UILabel>().color = new Color(255, 255, 255, 255);
        }
        else if (_operationType != OperationType.MainChip)
        {
            go.transform.Find("Toggle").gameObject.SetActive(false);
        }

        return go;
    }

    /// <summary>
    /// Shows the bottom bar for the current mode: MainChip and Materials show the material bar
    /// (with the count tip only in Materials), while Load, Replace and ChipLibrary show the library
    /// buttons. Only ChipLibrary also shows the expand button and the count label again after the
    /// catalogue tab hid them.
    /// </summary>
    public void displayChipLibrary()
    {
        if (_operationType == OperationType.MainChip)
        {
            _ChooseChipsMaterial.SetActive(true);
            _BookToggle.SetActive(false);
            _LibraryButtonGrid.SetActive(false);
            _LblAddMaterialTips.gameObject.SetActive(false);
        }
        else if (_operationType == OperationType.Load)
        {
            _ChooseChipsMaterial.SetActive(false);
            _LibraryButtonGrid.SetActive(true);
            _BookToggle.SetActive(false);
        }
        else if (_operationType == OperationType.Materials)
        {
            _LibraryButtonGrid.SetActive(false);
            _BookToggle.SetActive(false);
            _ChooseChipsMaterial.SetActive(true);
            _LblAddMaterialTips.gameObject.SetActive(true);
            // Recounts the material tip through the menu controller's ChipStoreControler reference
            // rather than through this instance.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.GetSelectChipCount();
        }
        else if (_operationType == OperationType.Replace)
        {
            _LibraryButtonGrid.SetActive(true);
            _BookToggle.SetActive(false);
            _ChooseChipsMaterial.SetActive(false);
        }
        else if (_operationType == OperationType.ChipLibrary)
        {
            _LibraryButtonGrid.SetActive(true);
            _BookToggle.SetActive(false);
            _ChooseChipsMaterial.SetActive(false);
            _BtnExpand.gameObject.SetActive(true);
            _LblPackageNum.gameObject.SetActive(true);
        }

        
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void BtnBack_Click() {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    /// <summary>
    /// 添加添料
    /// </summary>
    public void BtnAddMatrial_Click()
    {
        // MainChip mode makes the chosen chip the upgrade's main chip, refreshes the upgrade menu
        // and goes back.
        if (_operationType == OperationType.MainChip)
        {
            GameSystem.Instance.PlayerInfo.PlayerchipInfo.MainChip = this._curentChooseChip;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.initMainChip();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        }
        else if (_operationType == OperationType.Materials)
        {
            // Materials mode warns first if a ticked chip is purple; otherwise it commits the
            // ticks as flags, fills the upgrade frame and goes back.
            chipInfo.UpdateAddMaterialState();

            if (CheckIsHaveImportantChip())
            {
                ShowImportantChipTitps();
            }
            else
            {
                UpdateAddState();
                AddMaterialChip();
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
            }
        }
    }

    /// <summary>
    /// True when any ticked row holds a purple chip; the loop goes on after a match, but the result
    /// stays the same.
    /// </summary>
    public bool CheckIsHaveImportantChip()
    {
        bool CheckIsHaveImportantChipBool = false;

        for (int i = 0; i < _chipLibrarylist.Count; i++)
        {
            if(_chipLibrarylist[i].transform.Find("Toggle").GetComponent<UIToggle>().value == true
                && _chipLibrarylist[i].GetComponent<ChipStoreItem>().chipLibraryItemData.Color == (int)Pingji.purple)
            {
                CheckIsHaveImportantChipBool = true;
            }
        }

        return CheckIsHaveImportantChipBool;
    }

    public void ShowImportantChipTitps()
    {
        // When the upgrade menu allows the Yes/No prompt, the purple warning is shown and the
        // commit runs only on Yes; otherwise the commit runs at once with the same four steps.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CheckIsShowYesNoToggleWindow() == true)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CHIP_PURPLE_WARN".Translate(), "TiShi".Translate(), DialogButtons.YesNoToggle,
            (DialogResult dlgResult) => {
                if (dlgResult == DialogResult.Yes)
                {
                    chipInfo.UpdateAddMaterialState();
                    UpdateAddState();
                    AddMaterialChip();
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
                }
            }, true);
        }
        else
        {
            chipInfo.UpdateAddMaterialState();
            UpdateAddState();
            AddMaterialChip();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        }

        
    }
    /// <summary>
    /// 锁定
    /// </summary>
    public void BtnUnlock_Click() {
        // Sends a network request only; islock of 1 asks to lock, any other value to unlock. The
        // local row is not changed here, and RefreshLockItem redraws it.
        if (_curentChooseChip != null) {
            if (_curentChooseChip.islock == 1) {
                GameSystem.Instance.NetworkProxy.LockChip(_curentChooseChip.chipId, _curentChooseChip.SeverID);
            } else {
                GameSystem.Instance.NetworkProxy.UnLockChip(_curentChooseChip.chipId, _curentChooseChip.SeverID);
            }
        }
    }

    /// <summary>
    /// 刷新解锁锁定按钮
    /// </summary>
    public void RerefshUnlock_LockBtntext() {
        // Label choice follows the same flags: islock of 1 gives the locked text, isload of 1
        // gives the equip text, else install text; nothing changes when no chip is chosen.
        if (_curentChooseChip != null) {
            if (_curentChooseChip.islock == 1) {
                _BtnUnlock.gameObject.transform.Find("Label").GetComponent<UILabel>().text = "chip_locked".Translate();
            } else {
                _BtnUnlock.gameObject.transform.Find("Label").GetComponent<UILabel>().text = "chip_unlocked".Translate();
            }
            if (_curentChooseChip.isload == 1) {
                _BtnInstall.gameObject.transform.Find("Label").GetComponent<UILabel>().text = "equip_chip".Translate();
            } else {
                _BtnInstall.gameObject.transform.Find("Label").GetComponent<UILabel>().text = "install_equip".Translate();
            }
        }
    }



    /// <summary>
    /// Returns true and shows a message when the chosen chip cannot be installed: a chip with the
    /// same Value_type is already loaded, or the chip is a core. The dialog callbacks take no
    /// further action, so true simply blocks the install.
    /// </summary>
    public bool CheckChip()
    {
        bool isHave = false;
        if (loadChipIsExits(_curentChooseChip)) {
            isHave = true;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CHIP_EQUIP_NO_SAME_CHIPTYPE".Translate(), DialogButtons.OKCancel, (dlgResult) => {
                if (dlgResult != DialogResult.OK) { return; }

            }, true);
        } else if (IsExpChip(_curentChooseChip)) {
            isHave = true;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CHIP_CHIPCORE_NO_SUPPORT".Translate(), DialogButtons.OKCancel, (dlgResult) => {
                if (dlgResult != DialogResult.OK) { return; }

            }, true);
        }

       
        return isHave;

    }
    
    /// <summary>
    /// For replacement only chip cores are rejected; the same-type test of CheckChip is not
    /// applied.
    /// </summary>
    public bool ReplaceCheck()
    {
        bool isHave = false;
         if (IsExpChip(_curentChooseChip)) {
            isHave = true;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CHIP_CHIPCORE_NO_SUPPORT".Translate(), DialogButtons.OKCancel, (dlgResult) => {
                if (dlgResult != DialogResult.OK) { return; }

            }, true);
        }
        return isHave;

    }

    /// <summary>
    /// 安装或替换
    /// </summary>
    public void BtnInstall_Click() {
        // isload of 1 takes the install or replace path; any other value unloads the chip from its
        // recorded ChipIndex.
        if (_curentChooseChip != null) {
            if (_curentChooseChip.isload == 1) {
                if(_operationType == OperationType.Replace)
                {
                    if(_replacedChipModel != null)
                    {
                        // Replace sends the old chip, the slot index and the new chip in one
                        // request, and only when a replaced chip is set and the new one is not a
                        // core.
                        if (!ReplaceCheck())
                        {
                            GameSystem.Instance.NetworkProxy.ReplaceChip(_replacedChipModel.chipId, _replacedChipModel.SeverID, _curentTrenchIndex, _curentChooseChip.chipId, _curentChooseChip.SeverID);
                        }
                    }

                }
                else
                {
                    if (!CheckChip()) {
                        // A load needs a free slot count above zero: the chosen slot is used if
                        // empty, otherwise the first free slot; when InstallIndexChipFrame returns
                        // -1 no request is sent.
                        if (chipInfo.GetCanChipInstalCount() > 0) {
                            if (chipInfo.LoadedChip[_curentTrenchIndex] == null) {
                                GameSystem.Instance.NetworkProxy.LoadChip(_curentChooseChip.chipId, _curentTrenchIndex, _curentChooseChip.SeverID);
                            } else if (InstallIndexChipFrame() != -1) {
                                GameSystem.Instance.NetworkProxy.LoadChip(_curentChooseChip.chipId, InstallIndexChipFrame(), _curentChooseChip.SeverID);
                            }
                        } else {
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("芯片槽已满".Translate(), DialogButtons.OK);
                        }
                    }
                }
                

            } else {
                GameSystem.Instance.NetworkProxy.UnloadChip(_curentChooseChip.chipId, _curentChooseChip.ChipIndex, _curentChooseChip.SeverID);
            }
        }
        // Navigates to the chip system menu after every click, even when no chip was chosen or a
        // check blocked the request.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.NavigateTo();
    }

    /// <summary>
    /// 获取安装位置
    /// </summary>
    /// <returns></returns>
    public int InstallIndexChipFrame() {
        // Returns the lowest empty slot index from 0 through ChipFrameOpenCount inclusive, or -1
        // if none. For example, slots [A, null, null, B] with ChipFrameOpenCount 2 give 1.
        int result = -1;
        int min = 8;
        for (int i = 0; i < chipInfo.LoadedChip.Length; i++) {
            if (i <= (chipInfo.ChipFrameOpenCount) && chipInfo.LoadedChip[i] == null) {
                if (min > i)
                    min = i;
                result = min;
            }
        }
        return result;
    }

    /// <summary>
    /// 芯片是否已在卡槽内 通过相同type判断
    /// </summary>
    /// <param name="chip"></param>
    /// <returns></returns>
    public bool loadChipIsExits(chipStoreModel chip) {
        // Compares Value_type strings across all non-null loaded slots; any match returns true.
        bool iResult = false;
        for (int i = 0; i < chipInfo.LoadedChip.Length; i++) {
            if (chipInfo.LoadedChip[i] != null) {
                if (chipInfo.LoadedChip[i].Value_type == chip.Value_type) {
                    iResult = true;
                }
            }
        }
        return iResult;
    }

    /// <summary>
    /// 是否是芯片核心（核心不可安装）
    /// </summary>
    public bool IsExpChip(chipStoreModel chip) {
        // A Value_type of -1 marks a chip core; int.Parse throws on a non-numeric value.
        bool iResult = false;
        if (int.Parse(chip.Value_type) == -1) {
            iResult = true;
        }
        return iResult;
    }

    /// <summary>
    /// 升级
    /// </summary>
    public void BtnChipUpgrade_Click() {
        // Hides the main menu's side tools and top bar before either branch, the same as
        // OnNavigatedTo does.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(false);
        if (_curentChooseChip != null) {
            // MainChip is assigned before the core test, so it holds the chosen chip in both
            // branches.
            chipInfo.MainChip = _curentChooseChip;
            if (_curentChooseChip.Value_type != "-1") {
                chipInfo.MainChip = _curentChooseChip;
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.NavigateTo();
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CleanChipFrame();
                chipInfo.UpdateAddMaterialState();
            } else {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("芯片核心不能设置为主芯片", DialogButtons.OK);
            }
        } else {
            // With no chip chosen the upgrade menu opens with whatever MainChip already holds.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.NavigateTo();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CleanChipFrame();
            chipInfo.UpdateAddMaterialState();
        }
    }
    /// <summary>
    /// 去挑选
    /// </summary>
    public void BtnGetChips_Click() {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.NavigateTo();
    }
    /// <summary>
    /// 扩充芯片
    /// </summary>
    public void BtnExpand_Click() {
        _chipExpandPanel.SetActive(true);
    }
    /// <summary>
    /// 刷新最大芯片数量
    /// </summary>
    public void ReflushStoreMax() {
        // Skipped before Init, when the label has not been found yet.
        if (isInit) {
            _LblPackageNum.text = chipInfo.ChipStore.Count.ToString() + "/" + chipInfo.ChipStoreMax.ToString();
        }

    }
    /// <summary>
    /// 图鉴tag按钮
    /// </summary>
    public void BtnTagChipBook_Click() {
        // Switches to the catalogue tab: marks it active, hides the library and material bars, the
        // expand button and the count, and lists every template.
        _BtnTagChipBookBg.spriteName = "Chip_ChipLibrary_Tag_1";
        _BtnTagChipLibraryBg.spriteName = "Chip_ChipLibrary_Tag_2";
        _LibraryButtonGrid.SetActive(false);
        _BookToggle.SetActive(true);
        InitChipsBrowse(Pingji.chipHexin, true);
        _ChooseChipsMaterial.SetActive(false);
        _BtnExpand.gameObject.SetActive(false);
        _LblPackageNum.gameObject.SetActive(false);
    }

    /// <summary>
    /// 芯片库tag按钮
    /// </summary>
    public void BtnTagChipLibrary_Click() {
        // Restores the bar for the current mode first, then rebuilds the owned list and shows the
        // expand button and count that the catalogue tab hid.
        displayChipLibrary();
        _BtnTagChipBookBg.spriteName = "Chip_ChipLibrary_Tag_2";
        _BtnTagChipLibraryBg.spriteName = "Chip_ChipLibrary_Tag_1";
        CreateLibraryItem();
        _BtnExpand.gameObject.SetActive(true);
        _LblPackageNum.gameObject.SetActive(true);
    }

    public void SettingToggleArr(Pingji color)
    {
        // Clears every filter toggle, then ticks the one at the colour's integer position, so only
        // one filter shows as selected.
        for (int i = 0; i < ToggleArr.Length; i++)
        {
            ToggleArr[i].value = false;
        }
        ToggleArr[(int)color].value = true;
    }

    /// <summary>
    /// 全部
    /// </summary>
    public void ToggleAll_Click()
    {
        // The All filter uses the chipHexin value with isAll true, so it must sit at index 0 of
        // ToggleArr.
        SettingToggleArr(Pingji.chipHexin);
        InitChipsBrowse(Pingji.chipHexin, true);
    }
    /// <summary>
    /// 白色
    /// </summary>
    public void ToggleWhite_Click()
    {
        // Each colour filter ticks its own toggle and rebuilds the catalogue for that colour only.
        SettingToggleArr(Pingji.white);
        InitChipsBrowse(Pingji.white, false);
    }

    /// <summary>
    /// 红色
    /// </summary>
    public void ToggleRed_Click()
    {
        SettingToggleArr(Pingji.red);
        InitChipsBrowse(Pingji.red, false);
    }

    /// <summary>
    /// 橙色
    /// </summary>
    public void ToggleOrange_Click()
    {

        SettingToggleArr(Pingji.organge);
        InitChipsBrowse(Pingji.organge, false);
    }

    /// <summary>
    /// 绿色
    /// </summary>
    public void ToggleGreen_Click()
    {

        SettingToggleArr(Pingji.green);
        InitChipsBrowse(Pingji.green, false);
    }
    /// <summary>
    /// 紫色
    /// </summary>
    public void ToggleViolet_Click()
    {

        SettingToggleArr(Pingji.purple);
        InitChipsBrowse(Pingji.purple, false);
    }

    /// <summary>
    /// 蓝色
    /// </summary>
    public void ToggleBlue_Click()
    {

        SettingToggleArr(Pingji.blue);
        InitChipsBrowse(Pingji.blue, false);
    }
    #endregion




}
