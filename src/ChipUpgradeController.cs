/*
 * Runs the chip upgrade screen. It shows the selected main chip and the material slots chosen for
 * it, projects the experience, level and attribute those materials would give along with the coin
 * cost, and sends the upgrade request. The selection lives in the shared PlayerChipInfo, in
 * MainChip and ChipLevelUpFrameArr, and this class reads, redraws and clears that state. Clicking
 * the main chip or a slot only opens the chip store screen with an operation type set. Init must
 * run first, through OnInitMenu, because it caches every widget and sets isInit, and OnNavigatedTo
 * and CleanChipFrame skip their refresh until then. Each change of materials recomputes the labels
 * through GetGiveExpTotle, SpendCoin, GetLevelLevelUped and ChipAttribute.
 */
using UnityEngine;
using System;

public class ChipUpgradeController : LobbyMenuBase
{   
	//芯片相关
    private UISprite _spMainChipFrame;
    private UISprite _spMainChip;
    private GameObject _MainChipTX;
    private GameObject _biankuangchuxian;

    private UILabel _mainChipName;
    private UILabel _LblLevel;//主芯片等级
    private UILabel _LblNextLevel;
    private UISprite _levelArrow;
    
    private UILabel _LblAttributeOneDescription;//主芯片属性描述
    private UISprite _AttributeOneArrow;
    private UILabel _AttributeOneLblNextLevel;
    private UILabel _LblAttributeTwoDescription;//主芯片属性描述
    private UISprite _AttributeTwoArrow;
    private UILabel _AttributeTwoLblNextLevel;

    private UILabel _LblInfoTipe;//主芯片满级提示

    private UILabel _LblNextLevelNeedExp;
    private UILabel _NextLevelLblNum;
    private UILabel _LblMaxLevelNeedExp;
    private UILabel _MaxLevelNeedExpLblNum;
    private UILabel _LblMaterialContainsExp;
    private UILabel _MaterialContLblNum;//材料芯片经验值

    private UIButton _BtnAutoAddMaterial;

    private UIButton _BtnUpgrade;
    private UIButton _BtnBack;
    private UIGrid _ChipMaterialGrid;

    private UILabel _coinLabel;

    /// <summary>
    /// Shared chip state, taken once in Init and reused by every other method; its MainChip and
    /// ChipLevelUpFrameArr drive all the calculations on this screen.
    /// </summary>
    private PlayerChipInfo chipInfo;

    /// <summary>
    /// Children of the material grid, one per material slot, fetched again by each initMaterialList
    /// call.
    /// </summary>
    private BetterList<Transform> childarr;

    /// <summary>
    /// Becomes true partway through Init, once the widgets are cached and the buttons are wired;
    /// OnNavigatedTo and CleanChipFrame do nothing before then.
    /// </summary>
    public bool isInit = false;
    /// <summary>
    /// Slot GameObjects in grid order; a slot's position here is used as its index into
    /// ChipLevelUpFrameArr.
    /// </summary>
    public System.Collections.Generic.List<GameObject> _chipMaterialList;
    /// <summary>
    /// Index of the last clicked material slot; IndexOf leaves it at -1 if the clicked item's
    /// parent is not in the list.
    /// </summary>
    public int _curentIndexMaterialList = 0;

    /// <summary>
    /// Caches every widget by a fixed child path, so a renamed or moved child makes Find return
    /// null and the chained GetComponent call throw.
    /// </summary>
    private void Init()
    {
        _spMainChipFrame = this.transform.Find("MainChipsChoose/MainChipsPos/spMainChipFrame").GetComponent<UISprite>();
        _spMainChip = this.transform.Find("MainChipsChoose/MainChipsPos/spMainChipFrame/spMainChip").GetComponent<UISprite>();
        _MainChipTX = this.transform.Find("MainChipsChoose/MainChipsPos/MainChipTX").gameObject;
        _biankuangchuxian = this.transform.Find("MainChipsChoose/MainChipsPos/spMainChipFrame/spMainChip/biankuangchuxian").gameObject;

        _LblLevel = this.transform.Find("MainChipsChoose/CurChipInfo/Level/LblLevel").GetComponent<UILabel>();
        _LblNextLevel = this.transform.Find("MainChipsChoose/CurChipInfo/Level/LblNextLevel").GetComponent<UILabel>();
        _levelArrow = this.transform.Find("MainChipsChoose/CurChipInfo/Level/Arrow").GetComponent<UISprite>();
        // The three arrow sprites are set once here and never changed elsewhere in this class.
        _levelArrow.spriteName = "ChipUpgrade_Arrow";
        _LblAttributeOneDescription = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeOne/LblAttributeDescription").GetComponent<UILabel>();
        _AttributeOneArrow = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeOne/Arrow").GetComponent<UISprite>();
        _AttributeOneArrow.spriteName = "ChipUpgrade_Arrow";
        _AttributeOneLblNextLevel = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeOne/LblNextLevel").GetComponent<UILabel>();
        _LblAttributeTwoDescription = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeTwo/LblAttributeDescription").GetComponent<UILabel>();
        _AttributeTwoArrow = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeTwo/Arrow").GetComponent<UISprite>();
        _AttributeTwoArrow.spriteName = "ChipUpgrade_Arrow";
        _AttributeTwoLblNextLevel = this.transform.Find("MainChipsChoose/CurChipInfo/AttributeTwo/LblNextLevel").GetComponent<UILabel>();


        _LblInfoTipe = this.transform.Find("MainChipsChoose/CurChipInfo/LblInfoTipe").GetComponent<UILabel>();

        _LblInfoTipe = this.transform.Find("MainChipsChoose/CurChipInfo/LblInfoTipe").GetComponent<UILabel>();
        _mainChipName = this.transform.Find("MainChipsChoose/CurChipInfo/ChipName").GetComponent<UILabel>();

        _LblNextLevelNeedExp = this.transform.Find("MainChipsChoose/NextLevelInfo/LevelUpNeedExp/LblNextLevelNeedExp").GetComponent<UILabel>();
        _NextLevelLblNum = this.transform.Find("MainChipsChoose/NextLevelInfo/LevelUpNeedExp/LblNum").GetComponent<UILabel>();
        _LblMaxLevelNeedExp = this.transform.Find("MainChipsChoose/NextLevelInfo/LevelMaxUpNeedExp/LblMaxLevelNeedExp").GetComponent<UILabel>();
        _MaxLevelNeedExpLblNum = this.transform.Find("MainChipsChoose/NextLevelInfo/LevelMaxUpNeedExp/LblNum").GetComponent<UILabel>();
        _LblMaterialContainsExp = this.transform.Find("MainChipsChoose/NextLevelInfo/MaterialContainsExp/LblMaterialContainsExp").GetComponent<UILabel>();
        _MaterialContLblNum = this.transform.Find("MainChipsChoose/NextLevelInfo/MaterialContainsExp/LblNum").GetComponent<UILabel>();
		_MaterialContLblNum.color=new Color(0,255,0,255);
        _BtnAutoAddMaterial = this.transform.Find("MainChipsMaterialsChoose/BtnAutoAddMaterial").GetComponent<UIButton>();

        _BtnUpgrade = this.transform.Find("BottomBar/BtnUpgrade").GetComponent<UIButton>();
        _BtnBack = this.transform.Find("BtnBack").GetComponent<UIButton>();
        _coinLabel =this.transform.Find("BottomBar/NeedCostCoins/GameObject").GetComponent<UILabel>();
        _coinLabel.text = "0";
        _ChipMaterialGrid = this.transform.Find("MainChipsMaterialsChoose/ChipMaterialGrid").GetComponent<UIGrid>();
        chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;

        // The static captions are translated once; only the number labels next to them change
        // later.
        _LblNextLevelNeedExp.text = Extensions.Translate("CHIP_LEVELUP_NEED_EXP");
        _LblMaxLevelNeedExp.text = Extensions.Translate("CHIP_CAN_UPTO_MAXLEVEL_NEED_EXP");
        _LblMaterialContainsExp.text = Extensions.Translate("CHIP_MERTIARIAL_GIVE_EXP");

        // EventDelegate.Set replaces any existing handlers on the button instead of adding to
        // them.
        EventDelegate.Set(_BtnAutoAddMaterial.onClick, BtnAutoAddMaterial_Click);
        EventDelegate.Set(_BtnUpgrade.onClick, BtnUpgrade_Click);
        EventDelegate.Set(_BtnBack.onClick, BtnBack_Click);
        // Clicking the main chip icon goes to MainChip_Click, which opens the chip store to pick a
        // main chip.
        UIEventListener.Get(_spMainChip.gameObject).onClick = this.MainChip_Click;
        
        isInit = true;

        _BtnAutoAddMaterial.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _BtnUpgrade.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        chipInfo.UpdateAddMaterialState();
        
		// The list must exist before initMaterialList runs, because that method appends to it and
		// indexes into it.
		_chipMaterialList = new System.Collections.Generic.List<GameObject>();
		initMainChip();
		initMaterialList();
		childarr = _ChipMaterialGrid.GetChildList();
		// Enables the auto-add path in BtnAutoAddMaterial_Click; ChipLevel sets it again after
		// each upgrade attempt.
		chipInfo.ChipAutoAddFlag = true;
		_MainChipTX.gameObject.SetActive(false);
		// Hooks the ChipItem child of each slot, while initMaterialList hooks the ChipFrame child,
		// so clicks on either open material selection; IndexOf finds the first matching entry, so
		// the slot index stays correct.
		for (int i = 0; i < childarr.size; i++)
		{
			_chipMaterialList.Add(childarr[i].gameObject);
			UIEventListener.Get(_chipMaterialList[i].transform.Find("ChipItem").gameObject).onClick = this.MaterialChip_Click;
		}
    }

	public override void OnInitMenu()
    {
        // Widgets are cached before base.OnInitMenu runs.
        Init();
        base.OnInitMenu();
    }
    /// <summary>
    /// Hides the main menu's leftTolls and TopBar while this screen is shown; OnNavigatingFrom
    /// shows them again.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
		GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(false);
		GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(false);
        base.OnNavigatedTo(navigateFromArgs);
        // Coming back from the chip store, the main chip and slots are redrawn first, and then the
        // projected level, attribute, material experience and coin labels overwrite the plain
        // values that initMainChip wrote.
        if (isInit)
        {
            initMainChip();
            initMaterialList();
            _coinLabel.text =SpendCoin().ToString();
            if (chipInfo.MainChip != null)
            {
                _LblNextLevel.text =GetLevelLevelUped(chipInfo.MainChip.chipId)+"/"+ GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
                _AttributeOneLblNextLevel.text = ChipAttribute();
            }
            _MaterialContLblNum.text = GetGiveExpTotle().ToString();
            _MainChipTX.gameObject.SetActive(false);
        }
    }
    public override void OnNavigatingFrom(System.Action<NavigationCancelEventArgs> onComplete)
    {
		GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(true);
		GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(true);
        base.OnNavigatingFrom(onComplete);
        // The return to the chip system screen is queued for the end of the frame instead of run
        // inline.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() => 
        { 
            GoBackTo(GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController, null); 
        });
    }

	// 选择主芯片
    public void MainChip_Click(GameObject go)
    {
        // With an empty chip store a dialog is shown and the screen does not change.
        if (chipInfo.ChipStore.Count > 0)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.MainChip;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("CHIP_UPGRADE_NO_CHIP_CONSUME"), DialogButtons.OK, null);
        }
    }

	// 选择材料
    public void MaterialChip_Click(GameObject go)
    {
		// Materials can only be chosen once a main chip is set.
		if (chipInfo.MainChip != null)
		{
			GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.Materials;
			// go is the ChipItem or ChipFrame child, so its parent is the slot, whose index is
			// recorded before navigating.
			_curentIndexMaterialList = _chipMaterialList.IndexOf(go.transform.parent.transform.gameObject);

			GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
		}
		else
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("请选择主芯片", DialogButtons.OK, null);
		}
    }

    public void initMainChip()
    {
        // Without a main chip the frame shows the white grade with the "Chip_Add" placeholder
        // icon, and every info label is blanked.
        if (chipInfo.MainChip != null)
        {
            _spMainChipFrame.spriteName = chipInfo.GetNameByPingji((Pingji)chipInfo.MainChip.Color);
            _spMainChip.spriteName =chipInfo.MainChip.Icon;

            _mainChipName.text = Extensions.Translate(chipInfo.MainChip.Name);

			_LblLevel.text ="等级："+ chipInfo.MainChip.Level + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
            // Before any materials are counted, the next-level label equals the current level.
            _LblNextLevel.text = chipInfo.MainChip.Level + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
			_LblAttributeOneDescription.text = string.Format(Extensions.Translate(chipInfo.MainChip.Dis),chipInfo.GetValuebyValueType(chipInfo.MainChip.Chip_type,chipInfo.MainChip.Level));
            _AttributeOneLblNextLevel.text = chipInfo.GetValuebyValueType(chipInfo.MainChip.Chip_type, chipInfo.MainChip.Level);
            // Shows the progress within the current level as held experience over the experience
            // the level needs.
            _NextLevelLblNum.text =chipInfo.MainChip.CurentLevelExp + "/" + chipInfo.MainChip.Need_exp;
            // Reset to "0" here; callers that count materials overwrite it afterwards.
            _MaterialContLblNum.text = "0";
            _MaxLevelNeedExpLblNum.text = TakeExpTotle(chipInfo.MainChip).ToString();
        }
        else
        {
            _spMainChipFrame.spriteName = chipInfo.GetNameByPingji(Pingji.white);
            _spMainChip.spriteName = "Chip_Add";
            _mainChipName.text =string.Empty;
            _LblLevel.text = string.Empty;
            _LblNextLevel.text = string.Empty;
            _LblAttributeOneDescription.text = string.Empty;
            _AttributeOneLblNextLevel.text = string.Empty;
            _LblAttributeTwoDescription.text = string.Empty;
            _AttributeTwoLblNextLevel.text = string.Empty;
            _NextLevelLblNum.text = string.Empty;
            _MaxLevelNeedExpLblNum.text = string.Empty;
            _MaterialContLblNum.text =string.Empty;
        }
    }
    //计算总共多少经验
    public int GetGiveExpTotle()
    {
        // Sums over the non-null slots only, so empty slots add nothing and no materials gives 0.
        // For example, one material with Give_exp 50 and 10 held plus one with Give_exp 30 and 0
        // held gives 60 + 30 = 90.
        int expTotle = 0;
        for (int i = 0; i < chipInfo.ChipLevelUpFrameArr.Length; i++)
        {
            if (chipInfo.ChipLevelUpFrameArr[i] != null)
            {
                expTotle += ChipProvideExp(chipInfo.ChipLevelUpFrameArr[i]);
            }
        }
        return expTotle;
    }
    //计算提供的经验值
    public int ChipProvideExp(chipStoreModel chip)
    {
        int expTotle = 0;
            // A material gives its base Give_exp plus the progress it had earned toward its own
            // next level.
            expTotle += (chip.Give_exp + chip.CurentLevelExp);
        return expTotle;
    }
    public void PlayMainChipEffect()
    {
        // Plays the border effect and shows _MainChipTX; visiableeffect hides _MainChipTX again.
        EffectController effectController = _biankuangchuxian.GetComponent<EffectController>();
        effectController.IsPlayOnStart = true;
        effectController.Play();
        _MainChipTX.gameObject.SetActive(true);
    }
    //通过计算每个经验花费的金币换算后计算金币
    public int SpendCoin()
    {
        // Returns 0 when no main chip is set.
        int totalCoin = 0;

        if (chipInfo.MainChip != null)
        {
            //获取添加的经验为多少
            int totalExp = 0;
            // Experience beyond what the chip can absorb up to the player's level is not charged.
            // For example, with 200 still needed and 350 in materials, only 200 is priced.
            if (TakeExpTotle(chipInfo.MainChip) < GetGiveExpTotle())
            {
                totalExp = TakeExpTotle(chipInfo.MainChip);
            }
            else
            {
                totalExp = GetGiveExpTotle();
            }

            int needExp = chipInfo.MainChip.Need_exp - chipInfo.MainChip.CurentLevelExp; // 当前等级还需要的经验 
            int level = 0; // 实际能升的芯片等级

            // The template row for the chip's current level and type supplies the coin rate for
            // the first level charged.
            Net.Model.t_chip_templete chipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => { return p.level == chipInfo.MainChip.Level && p.chip_type == chipInfo.MainChip.Chip_type; });

            // Experience is spent level by level, charging each level's coin rate only for the
            // part that level absorbs. For example, Need_exp 100 with 40 already held gives
            // needExp 60. With 150 experience available, the first pass charges coin×60 and leaves
            // 90. The next level's need of 100 absorbs the remaining 90, charging coin×90, and the
            // loop ends at -10. The loop stops when no template row remains for the next level.
            while (totalExp > 0)
            {
                level ++;
                int addExp = (totalExp > needExp) ? needExp : totalExp;

                totalCoin += chipTemplete.coin * addExp;

                totalExp -= needExp;

                // Each pass looks up the template row one level further up, which gives the next
                // coin rate and experience need.
                chipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find (p => { return p.level == chipInfo.MainChip.Level + level && p.chip_type == chipInfo.MainChip.Chip_type; });
                if (chipTemplete == null)
                {
                    break;
                }

                needExp = chipTemplete.need_exp;
            }
        }
        

        return totalCoin;
    }
    //计算主芯片升到满级，还缺多少经验
    public int TakeExpTotle(chipStoreModel mainChip)
    {
        // Adds need_exp for every level from the chip's level up to and including the player's
        // level, skipping levels with no template row, then subtracts the experience already held.
        // For example, chip level 3, player level 5, needs of 100, 120 and 140, and 40 held gives
        // 360 - 40 = 320.
        int expTotle = 0;

        if(mainChip != null)
        {
            for (int i = 0; i <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level - mainChip.Level; i++)
            {
                var need_exp = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => { return p.chip_type == mainChip.Chip_type && p.level == mainChip.Level + i; });
                if (need_exp != null)
                {
                    expTotle += need_exp.need_exp;
                }
            }
        }
       
        return (expTotle - mainChip.CurentLevelExp);
    }
    //芯片经验升级计算算法：经验值先升当前级芯片经验值，符合条件后再升下一个级别芯片经验值
    public int GetLevelLevelUped(int curentMainChipId)
    {
        int initLeveUped = 0;
        // Projects from the experience already held plus everything the materials give.
        int expTotle = GetGiveExpTotle() + chipInfo.MainChip.CurentLevelExp;
        // The starting row is found by template id, using the chip id passed in, while the
        // following rows are found by chip type and level + 1.
        Net.Model.t_chip_templete chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => { return p.id == curentMainChipId; });
        int addExp = 0;
        // The comparison is strict, as the server's, so experience exactly equal to a level's need
        // fills that level without passing it; the loop stops when no template row remains. For
        // example, 150 from materials plus 40 held makes 190. After level 1 takes 100, 90 remains,
        // which is not greater than 120, so addExp is 1.
        while (chip != null && expTotle > chip.need_exp)
        {
            expTotle -= chip.need_exp;
            addExp++;
            chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => { return p.chip_type == chip.chip_type && p.level == chip.level + 1; });
        }
        //判断芯片等级是否大于玩家当前等级
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level <= chipInfo.MainChip.MaxLevel)
        {
            if (chipInfo.MainChip.Level + addExp > GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level)
            {
                initLeveUped = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
            }
            else
            {
                initLeveUped = chipInfo.MainChip.Level + addExp;
            }
        }
        else
        {
            if (chipInfo.MainChip.Level + addExp > chipInfo.MainChip.MaxLevel)
            {
                initLeveUped = chipInfo.MainChip.MaxLevel;
            }
            else
            {
                initLeveUped = chipInfo.MainChip.Level + addExp;
            }
        }
        return initLeveUped;
    }
    public void initMaterialList()
    {
        // Every slot is first reset to the empty look (white frame, "选择材料" label, no item or
        // level), and then the occupied slots are filled in.
        childarr = _ChipMaterialGrid.GetChildList();
        for (int i = 0; i < childarr.size; i++)
        {
            childarr[i].transform.Find("ChipFrame").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji(Pingji.white);
            childarr[i].transform.Find("ChipItem").gameObject.SetActive(false);
            childarr[i].transform.Find("lblChooseMaterial").GetComponent<UILabel>().text = "选择材料";
            childarr[i].transform.Find("lblChooseMaterial").gameObject.SetActive(true);
            childarr[i].transform.Find("lblLevel").gameObject.SetActive(false);
            _chipMaterialList.Add(childarr[i].gameObject);
            // Assigning onClick replaces the slot frame's previous handler rather than adding
            // another.
            UIEventListener.Get(_chipMaterialList[i].transform.Find("ChipFrame").gameObject).onClick= this.MaterialChip_Click;
        }
        // Array index i maps to slot i, so _chipMaterialList must hold at least as many entries as
        // ChipLevelUpFrameArr.
        for (int i = 0; i <chipInfo.ChipLevelUpFrameArr.Length; i++)
        {
            if (chipInfo.ChipLevelUpFrameArr[i] != null)
            {
                var chipinfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLevelUpFrameArr[i];
                _chipMaterialList[i].transform.Find("ChipFrame").GetComponent<UISprite>().spriteName = chipInfo.GetNameByPingji((Pingji)chipinfo.Color);
                _chipMaterialList[i].transform.Find("ChipItem").gameObject.SetActive(true);
                _chipMaterialList[i].transform.Find("ChipItem").GetComponent<UISprite>().spriteName = chipinfo.Icon;
                _chipMaterialList[i].transform.Find("lblChooseMaterial").gameObject.SetActive(false);
                _chipMaterialList[i].transform.Find("lblLevel").gameObject.SetActive(true);
                // The level label is shown as "LV" followed by the material chip's level.
                _chipMaterialList[i].transform.Find("lblLevel").GetComponent<UILabel>().text ="LV"+chipinfo.Level;
            }
        }
    }
    //点击自动添加材料点击事件
    public void BtnAutoAddMaterial_Click()
    {
            if (chipInfo.MainChip != null)
            {
                // When the flag is false, only a dialog saying the chips are already added is
                // shown.
                if (chipInfo.ChipAutoAddFlag)
                {
                    chipInfo.AutoAddChip();
                    // When any filled slot holds a Color 4 chip, the redraw is left to
                    // ShowImportantChipTitpsAuto so the player can be asked first.
                    if (CheckIsHavePurple())
                    {
                        ShowImportantChipTitpsAuto();
                    }
                    else
                    {
                        initMaterialList();
                        _coinLabel.text = SpendCoin().ToString();
                        _LblNextLevel.text = GetLevelLevelUped(chipInfo.MainChip.chipId) + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
                        _MaterialContLblNum.text = GetGiveExpTotle().ToString();
                        _AttributeOneLblNextLevel.text = ChipAttribute();
                    }
                }
                else
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("芯片已经添加", DialogButtons.OK, null);
                }
            }
            else
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("请选择主芯片", DialogButtons.OK, null);
            }
            
    }
    //判断是否显示重要芯片的提示面板
    public void ShowImportantChipTitpsAuto()
    {
        // The stored date check decides whether to ask; when it returns false, the else branch
        // below runs.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CheckIsShowYesNoToggleWindow())
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("CHIP_PURPLE_WARN"), Extensions.Translate("TiShi"), DialogButtons.YesNoToggle,
               delegate(DialogResult dlgResult)
               {
                   // Any answer other than Yes removes every Color 4 material, clearing its
                   // AddMaterial flag and emptying its slot.
                   if (dlgResult != DialogResult.Yes)
                   {
                       for (int i = 0; i < chipInfo.ChipLevelUpFrameArr.Length; i++)
                       {
                           if (chipInfo.ChipLevelUpFrameArr[i] != null && chipInfo.ChipLevelUpFrameArr[i].Color == 4)
                           {
                               chipInfo.ChipLevelUpFrameArr[i].AddMaterial = false;
                               chipInfo.ChipLevelUpFrameArr[i] = null;
                           }
                       }
                   }
                   {
                       // This redraw runs after either answer, from whatever slots remain.
                       initMaterialList();
                       _coinLabel.text = SpendCoin().ToString();
                       _LblNextLevel.text = GetLevelLevelUped(chipInfo.MainChip.chipId) + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
                       _MaterialContLblNum.text = GetGiveExpTotle().ToString();
                       _AttributeOneLblNextLevel.text = ChipAttribute();
                   }
               });
        } 
        else
        {
            initMaterialList();
            _coinLabel.text = SpendCoin().ToString();
            _LblNextLevel.text = GetLevelLevelUped(chipInfo.MainChip.chipId) + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
            _MaterialContLblNum.text = GetGiveExpTotle().ToString();
            _AttributeOneLblNextLevel.text = ChipAttribute();
            // This branch refreshes the labels right away, without asking.
        }
    }
    //芯片升级按钮
    public void BtnUpgrade_Click()
    {
        if (chipInfo.MainChip != null)
        {
            // When GetNullLeveUp returns 5, the upgrade stops with a prompt to choose materials.
            if (chipInfo.GetNullLeveUp() != 5)
            {
                //判断升级经验是否会溢出
                if (TakeExpTotle(chipInfo.MainChip) < GetGiveExpTotle())
                {
                    // When the held experience already equals the level's need, the upgrade is
                    // refused with a dialog saying the chip level cannot exceed the player level.
                    if (chipInfo.MainChip.Need_exp == chipInfo.MainChip.CurentLevelExp)
                    {
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("芯片等级不可超过玩家等级", DialogButtons.OK, null);
                    }
                    else
                    {
                        // The player must confirm that the overflow is lost; only OK continues to
                        // ChipLevel.
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("此次升级，经验会溢出，多余经验不会返还", DialogButtons.OKCancel, delegate(DialogResult dlgResult)
                        {
                            if (dlgResult == DialogResult.OK)
                            {
                                ChipLevel();
                            }
                        });
                    }
                }
                else
                {
                    ChipLevel();
                }
                   
            }
            else
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("请选择要添加的芯片", DialogButtons.OK, null);

            }
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("请选择主芯片", DialogButtons.OK, null);
        }
    }
    //关闭按钮
    public void BtnBack_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    // 判断弹出重要芯片界面的条件
    #region 判断弹出重要芯片界面的条件
    public bool CheckIsShowYesNoToggleWindow()
    {
        // Today's server date at midnight is compared with the stored date. It returns false while
        // today is still earlier than the stored date, and true from that day on. For example, a
        // stored date of tomorrow means no prompt today.
        DateTime dt = GameSystem.Instance.UserSettingManager.UserSettingInfo.ImportantChipEverydayTime;

        DateTime dtNow = new DateTime(GameSystem.Instance.SyncTimeManager.ServerTimeNow.Year, GameSystem.Instance.SyncTimeManager.ServerTimeNow.Month, GameSystem.Instance.SyncTimeManager.ServerTimeNow.Day);
        
        if (dtNow < dt)
        {
            return false;
        }
        return true;
    }
    public bool CheckIsHavePurple()
    {
        bool flag = false;
        // Scans every slot without stopping early; the result is true if any filled slot has Color
        // 4.
        for (int i = 0; i < chipInfo.ChipLevelUpFrameArr.Length; i++)
        {
            if (chipInfo.ChipLevelUpFrameArr[i] != null && chipInfo.ChipLevelUpFrameArr[i].Color == 4)
            {
                flag = true;
            }
        }
        return flag;
    }
    #endregion
    //芯片升级,进行金额的判断以及发网络请求
    public void ChipLevel()
    {
        // The price is recomputed from the current slots at click time rather than read from the
        // coin label.
        int spendcoin = SpendCoin(); //需要的金额
       
        if (GameSystem.Instance.PlayerInfo.Coin >= spendcoin)
        {
            // Materials are gathered in slot order, skipping empty slots, and sent by SeverID
            // together with the main chip's SeverID and the count.
            var selectedMaterialInfo = new System.Collections.Generic.List<chipStoreModel>();
            for (int i = 0; i < chipInfo.ChipLevelUpFrameArr.Length; i++)
            {
                if(chipInfo.ChipLevelUpFrameArr[i]!=null)
                {
                    selectedMaterialInfo.Add(chipInfo.ChipLevelUpFrameArr[i]);
                }
            }
            int[] materialsIdArr = new int[selectedMaterialInfo.Count];
            for(int i=0;i<materialsIdArr.Length;i++)
            {
                materialsIdArr[i] = selectedMaterialInfo[i].SeverID;
            }
            GameSystem.Instance.NetworkProxy.ChipUpgrade(chipInfo.MainChip.SeverID, materialsIdArr.Length, materialsIdArr);
        }
        else
        {
            // When coins are short, OK opens the coin exchange screen and nothing is sent.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("COIN_NOT_ENOUGH"), DialogButtons.OKCancel, delegate(DialogResult dlgResult) {
                if (dlgResult == DialogResult.OK)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.ExchangeCoinController.NavigateTo();
                }
            });
        }
        // Both branches re-enable auto-add.
        chipInfo.ChipAutoAddFlag = true;
        // Invoke finds visiableeffect by its name string, so renaming that method would stop
        // _MainChipTX from being hidden after 0.5 seconds.
        this.Invoke("visiableeffect", 0.5f);
    }
    public void visiableeffect()
    {
        _MainChipTX.gameObject.SetActive(false);
    }
    public void LevelUpSecceed()
    {
        // The slots are cleared before the redraw so initMaterialList shows them empty and
        // initMainChip reads the updated MainChip; the cost and material experience labels are
        // then zeroed.
        CleanChipLevelFrameArr();
        initMaterialList();
        initMainChip();
        _coinLabel.text = 0.ToString();
        _MaterialContLblNum.text =0.ToString();
        _MaxLevelNeedExpLblNum.text = TakeExpTotle(chipInfo.MainChip).ToString();
    }
    public void CleanChipFrame()
    {
        // Does nothing before Init. Otherwise it empties the slots and sets the projected level
        // and attribute back to what no materials would give.
        if (isInit)
        {
            CleanChipLevelFrameArr();
            initMaterialList();
            _MaterialContLblNum.text = "0";
            if (chipInfo.MainChip!= null)
            {
                _LblNextLevel.text = GetLevelLevelUped(chipInfo.MainChip.chipId) + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
                // With no materials, the next-level attribute shows the value at the current
                // level.
                _AttributeOneLblNextLevel.text = chipInfo.GetValuebyValueType(chipInfo.MainChip.Chip_type,chipInfo.MainChip.Level);
            }
            
        }
    }
    public void CleanChipLevelFrameArr()
    {
        // Clears the first five entries, so ChipLevelUpFrameArr must hold at least five.
        for (int i = 0; i < 5; i++)
        {
            GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipLevelUpFrameArr[i]=null;
        }
    }
    public string ChipAttribute()
    {
        string attribute = string.Empty;
        if (chipInfo.MainChip != null)
        {
            // The level gain is the projected level minus the current level, and the attribute is
            // looked up at the projected level; without a main chip an empty string is returned.
            int addexp = GetLevelLevelUped(chipInfo.MainChip.chipId)-chipInfo.MainChip.Level;
            attribute = chipInfo.GetValuebyValueType(chipInfo.MainChip.Chip_type, chipInfo.MainChip.Level+addexp);
        }
        return attribute;
    }
}
