/*
 * Drives the lobby window where the player views and upgrades the skills of the currently equipped
 * tank. Opening the window builds the skill list and picks a selected entry; selecting an entry
 * fills the description panel and sets which upgrade button is shown, based on the skill's upgrade
 * state. A coin upgrade is sent through the network proxy and starts a timed wait. While waiting,
 * a coroutine counts down and offers a diamond quick upgrade; after the wait, a receive button
 * claims the result. Server replies come back through the two OnReceiveSkillUpgrade overloads,
 * which redraw the list, fire one-shot guide callbacks and end the loading overlay that each
 * request started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Net.Model;
using UnityEngine;

public class SkillUpgradeController : LobbyMenuBase
{
    /// <summary>
    /// One-shot tutorial hooks: each is run once at its trigger point and then set to null, so it
    /// fires only once per assignment.
    /// </summary>
    public Action BeginGuideOnOpenSkillWindow;
    //新手引导，点击快速升级按钮
    public Action BeginGuideToQuickUpgrade;

    public Action BeginGuideOnSkillUpgradeComplete;
    public Action EndGuideOnCloseSkillUpgrade;


    //------------------------------
    private UIGrid _gridSkillList;
    private UICenterOnChild _centerOnChild;

    private UILabel _lblTankName;
    private UIButton _btnClose;
    private UIGrid _gridTankLevel;

    private UITable _tableSkillDescription;
    private UILabel _lblSkillDescription1;
    private UILabel _lblSkillDescription2Title;
    private UILabel _lblSkillDescription2Content;
    private UILabel _lblSkillDescription3Title;
    private UILabel _lblSkillDescription3Content;
    private UIButton _btnSkillUpgrade;
    private UISprite _spriteUpgradeCostIcon;
    private UISprite _spriteQuickUpgradeCostIcon;

    private UILabel _lblUpgradePrice;
    private UILabel _lblQuickUpgradePrice;
    private UILabel _lblSkillUpgradeDescription;
    private UILabel _lblUnlockCondition;
    private UILabel _lblUnlockTitle;
    private UILabel _lblReceive;
    private UIButton _btnReceive;
    private UIButton _btnUpgrading;
    private UIProgressBar _upgradeProgress;


    private Transform _transUpgrade;
    private Transform _trankLockInfo;
    private Transform _transMaxLevel;

    /// <summary>
    /// Skill ID shown in the detail panel, which the upgrade, receive and quick-upgrade buttons act
    /// on. Set by ShowSkillDetailInfo and reset to 0 when leaving the window.
    /// </summary>
    private int _curSelectedSkillID;
    /// <summary>
    /// Position in listItem of the highlighted entry; it matches UISkillListItem.skillIndex, which
    /// is assigned in list order.
    /// </summary>
    private int _selectedSkillIndex;

    /// <summary>
    /// Item components built by ShowSkillInfoList, in the same order as the tank's skill list;
    /// replaced on every rebuild.
    /// </summary>
    private List<UISkillListItem> listItem;
    private int _remainTime;

    //---------------------------------------------------

    public override void OnInitMenu()
    {
        // Every widget is looked up by a fixed hierarchy path, so renaming or moving a child in
        // the prefab breaks initialisation here.
        _gridSkillList = transform.FindChild("Window/SkillList/Grid").GetComponent<UIGrid>();

        _lblTankName = transform.Find("Window/TankName/LabelTankName").GetComponent<UILabel>();
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _gridTankLevel = transform.Find("Window/TankName/GridTankLevel").GetComponent<UIGrid>();

        _tableSkillDescription = transform.Find("Window/SkillContent/Table").GetComponent<UITable>();
        _lblSkillDescription1 = transform.Find("Window/SkillContent/Table/LabelSkillDescription").GetComponent<UILabel>();
        _lblSkillDescription2Title = transform.Find("Window/SkillContent/Table/LabelCDTime").GetComponent<UILabel>();
        _lblSkillDescription2Content = transform.Find("Window/SkillContent/Table/LabelCDTimeDescription").GetComponent<UILabel>();
        _lblSkillDescription3Title = transform.Find("Window/SkillContent/Table/LabelUsedNum").GetComponent<UILabel>();
        _lblSkillDescription3Content =
            transform.Find("Window/SkillContent/Table/LabelUsedNumDescription").GetComponent<UILabel>();
        
        _btnSkillUpgrade =
            transform.Find("Window/Condition/Upgrade/BtnSkillUpgrade").GetComponent<UIButton>();
        _spriteUpgradeCostIcon =
            transform.Find("Window/Condition/Upgrade/BtnSkillUpgrade/IconMoney").GetComponent<UISprite>();
        _lblUpgradePrice =
            transform.Find("Window/Condition/Upgrade/BtnSkillUpgrade/LabelMoney").GetComponent<UILabel>();

        _lblReceive = transform.Find("Window/Condition/Upgrade/BtnReceive/Label").GetComponent<UILabel>();
        _btnReceive = transform.Find("Window/Condition/Upgrade/BtnReceive").GetComponent<UIButton>();
        _lblSkillUpgradeDescription = transform.Find("Window/Condition/Upgrade/Description").GetComponent<UILabel>();
        _upgradeProgress = transform.Find("Window/Condition/Upgrade/BtnSkillUpgradeing/ProgressBar").GetComponent<UIProgressBar>();
        _transMaxLevel = transform.Find("Window/Condition/Upgrade/Max");

        _lblUnlockCondition = transform.Find("Window/Condition/LockInfo/LabelLockContent").GetComponent<UILabel>();
        _lblUnlockTitle = transform.Find("Window/Condition/LockInfo/Description").GetComponent<UILabel>();
        
        _btnUpgrading = transform.Find("Window/Condition/Upgrade/BtnSkillUpgradeing").GetComponent<UIButton>();
        _lblQuickUpgradePrice = _btnUpgrading.transform.Find("LabelMoney").GetComponent<UILabel>();
        _spriteQuickUpgradeCostIcon = _btnUpgrading.transform.Find("IconMoney").GetComponent<UISprite>();


        _transUpgrade = transform.Find("Window/Condition/Upgrade");
        _trankLockInfo = transform.Find("Window/Condition/LockInfo");

        EventDelegate.Set(_btnClose.onClick, goBackToStartMenu);
        // The upgrade and receive buttons share one handler, which decides what to send from the
        // skill's current upgrade state.
        EventDelegate.Set(_btnSkillUpgrade.onClick, onUpgradeSkill);
        EventDelegate.Set(_btnReceive.onClick, onUpgradeSkill);
        EventDelegate.Set(_btnUpgrading.onClick, onBtnQuickUpgrade);


        // Only the close and upgrade buttons get a click sound; the receive and quick-upgrade
        // buttons are left without one.
        Extensions.AddTankUIPlaySound(_btnClose, TankUIPlaySound.PlayTrigger.OnClick);
        Extensions.AddTankUIPlaySound(_btnSkillUpgrade, TankUIPlaySound.PlayTrigger.OnClick);
        base.OnInitMenu();


    }

    //点击快速升级
    private void onBtnQuickUpgrade()
    {
        // Quick upgrade only acts while the wait is still running (ReceiveableTime in the future);
        // after that the click does nothing and the receive button is expected to take over.
        SkillStateItemInfo skillStateInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList().Find(p => p.SkillID == _curSelectedSkillID);
        if (skillStateInfo != null && skillStateInfo.ReceiveableTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
        {
            //检查钻石是否足够
            int diamondCost = getImmediateUpgradeCostDiamond(_curSelectedSkillID);
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, diamondCost))
            {
                // Shows the loading overlay until a reply reaches
                // OnReceiveSkillUpgrade(ScReceiveSkillUpgrade), which ends it on both success and
                // failure.
                WaitLoadingTask.BeginLoading(true);
                //立即升级
                GameSystem.Instance.NetworkProxy.ReceiveSkillUpgrade(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, skillStateInfo.SkillID, true);
                // Operation code 2 marks a quick upgrade in the analytics log.
                SendSkillUpgradeLog(2, GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, skillStateInfo.SkillID, diamondCost);
            }
            else
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, null);
            }
        }

    }
    //点击升级技能
    private void onUpgradeSkill()
    {
        SkillStateItemInfo skillStateInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList().Find(p => p.SkillID == _curSelectedSkillID);
        if (skillStateInfo != null)
        {
            // The part-level check runs first; only when all required parts are high enough does
            // the state switch below send a request.
            CheckIsEnableUpgradeForSkill(_curSelectedSkillID, (isCanUpgrade, skillUpgradeInfoList) =>
            {
                if (isCanUpgrade)
                {
                    // None and Waiting send nothing, because a running wait is handled by the
                    // quick-upgrade button.
                    switch (skillStateInfo.SkillUpgradeState)
                    {
                        case SkillUpgradeState.None:
                            break;
                        case SkillUpgradeState.Waiting:
                            break;
                        case SkillUpgradeState.Receiveable:
                            WaitLoadingTask.BeginLoading(true);
                            //点击获得升级
                            GameSystem.Instance.NetworkProxy.ReceiveSkillUpgrade(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, skillStateInfo.SkillID,false);
                            break;
                        case SkillUpgradeState.Received:
                            // The cost is always checked against coins here, even when
                            // getUpgradeCostInfo reports a diamond price.
                            int costValue = getUpgradeCostInfo(_curSelectedSkillID).CostValue;
                            if (
                              GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Coin,
                              costValue))
                            {
                                WaitLoadingTask.BeginLoading(true);
                                //升级
                                GameSystem.Instance.NetworkProxy.ApplySkillUpgrade( GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, skillStateInfo.SkillID);
                                SendSkillUpgradeLog(1, GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, skillStateInfo.SkillID, costValue);
                            }
                            else
                            {
                                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Coin, null);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    //弹窗提示
                    string tips = string.Empty;
                    // Builds one line per unmet part requirement, naming the part and its required
                    // level, joined by CRLF with no trailing newline.
                    for (int i = 0; i < skillUpgradeInfoList.Count; i++)
                    {
                        var skillUpgrade = skillUpgradeInfoList[i];
                        string tip = string.Empty;
                        // Looks up the part's display name by matching detail_type_id against the
                        // TankPartID parsed from the skill's requirement string.
                        var tankPart = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(
                            p => p.detail_type_id == skillUpgrade.TankPartID);
                        tip = String.Format(Extensions.Translate("skillUpgradeTips"), Extensions.Translate(tankPart.name), skillUpgrade.TankPartLevel);
                        if (i == skillUpgradeInfoList.Count - 1)
                        {
                            tips += tip;
                        }
                        else
                        {
                            tips += tip + "\r\n";

                        }
                    }
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK, null, true);

                }

            });
        }

    }
    /// <summary>
    /// 检查是否满足升级条件
    /// </summary>
    public void CheckIsEnableUpgradeForSkill(int selectedSkillID, Action<bool, List<SkillUpgradeInfo>> onCheckComplete)
    {
        // Reads the skill's requirement string as comma-separated "partType:level" pairs and
        // compares each with the equipped tank's part of that type. For example "3:5,7:2" with
        // part 3 at level 4 and part 7 at level 2 fails and reports only part 3 at level 5.
        List<SkillUpgradeInfo> skillUpgrade = new List<SkillUpgradeInfo>();
        bool isCanUpgrade = true;
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == selectedSkillID);
        //冒号左边是零件ID，右边是需求等级
        string[] rawArray = skillTemplate.tank_part.Split(',');
        for (var i = 0; i < rawArray.Length; i++)
        {
            var part = rawArray[i];
            // Both halves are parsed with int.Parse, so a pair without a colon or with non-numeric
            // text throws instead of being skipped.
            string tankPartID = part.Split(':')[0];
            string tankPartLevel = part.Split(':')[1];
            // Finds the equipped tank's part whose template type matches the requirement and reads
            // that template's level as the current part level.
            var curTankPartLevel = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Find(p => p.PartTemplate.tank_part_type_id == int.Parse(tankPartID)).PartTemplate.level; //当前坦克零件等级
            //检查升级条件
            if (curTankPartLevel < int.Parse(tankPartLevel))
            {
                isCanUpgrade = false;
                skillUpgrade.Add(
                new SkillUpgradeInfo
                {
                    TankPartID = int.Parse(tankPartID),
                    TankPartLevel = int.Parse(tankPartLevel)
                });
            }

        }
        // The callback runs synchronously before this method returns; it is not deferred to a
        // later frame.
        onCheckComplete(isCanUpgrade, skillUpgrade);

    }
    //------------------------
    private void goBackToStartMenu()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// Sets the title and star row first, then builds the list, and runs the open-window guide last
    /// so it sees a filled window.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        var curTankTemplate = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
        string tankName = GameSystem.Instance.ResourseManager.GetGameWordValue(curTankTemplate.GetTankNameKey());

        //设置界面标题
        _lblTankName.text = tankName;

        // Hides the shared back button while this window is shown; the window's own close button
        // calls GoBack instead.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar(curTankTemplate, _gridTankLevel);
        // The tank-name table is repositioned after the stars are added so the name and stars are
        // laid out together.
        _lblTankName.transform.parent.GetComponent<UITable>().BeginReposition();

        ShowSkillInfoList();

        if (BeginGuideOnOpenSkillWindow != null)
        {
            BeginGuideOnOpenSkillWindow.Execute();
            BeginGuideOnOpenSkillWindow = null;
        }

    }

    /// <summary>
    /// Rebuilds the whole list from the player's current skill states. It runs on opening, after
    /// each successful server reply, and when a countdown ends, so the items always show fresh
    /// state objects.
    /// </summary>
    public void ShowSkillInfoList()
    {
        List<SkillStateItemInfo> skillStateInfoList = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList();
        // Existing items are cleared before new ones are created, so entries from an earlier build
        // do not stay in the grid.
        _gridSkillList.ClearChilddren();
        listItem = new List<UISkillListItem>();
        var prefab = _gridSkillList.transform.GetGameParam("SkillListItem");
        // Each item is parented to the grid and its local transform is reset so it matches the
        // grid's scale before BeginReposition lays the items out.
        for (int i = 0; i < skillStateInfoList.Count; i++)
        {
            var curItem = Instantiate(prefab) as GameObject;
            curItem.transform.parent = _gridSkillList.transform;
            curItem.transform.localScale = Vector3.one;
            curItem.transform.localRotation = Quaternion.identity;
            curItem.transform.localPosition = Vector3.zero;
            var skillItemBtn = curItem.gameObject.AddComponent<UISkillListItem>();
            skillItemBtn.SkillStateItemInfo = skillStateInfoList[i];
            skillItemBtn.skillIndex = i;
            skillItemBtn.OnSkllItemClick = onSkillItemClick;
            listItem.Add(skillItemBtn);
        }

        _gridSkillList.BeginReposition(null);

        //找到要显示的可升级技能
        foreach (var item in listItem)
        {
            if (item.SkillStateItemInfo.SkillUpgradeState == SkillUpgradeState.Receiveable)
            {
                _selectedSkillIndex = item.skillIndex;
                break;
            }
        }

        // Highlights the chosen item and fills the detail panel from it. With an empty skill list
        // nothing is selected and the panel keeps its earlier text.
        foreach (var item in listItem)
        {
            if (item.skillIndex == _selectedSkillIndex)
            {
                item.transform.Find("Shadow").gameObject.SetActive(true);
                //右边技能文字信息显示
                ShowSkillDetailInfo(item.SkillStateItemInfo.SkillID);
            }
            else
            {
                item.transform.Find("Shadow").gameObject.SetActive(false);
            }
        }

        _tableSkillDescription.Reposition();
    }

    /// <summary>
    /// The close-window guide runs after the base navigation has finished and is then cleared so it
    /// does not fire again.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        if (EndGuideOnCloseSkillUpgrade != null)
        {
            EndGuideOnCloseSkillUpgrade.Execute();
            EndGuideOnCloseSkillUpgrade = null;
        }
    }

    /// <summary>
    /// Clears the selection before leaving, so the next opening starts at the first item unless a
    /// receivable skill is found.
    /// </summary>
    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        _curSelectedSkillID = 0;
        _selectedSkillIndex = 0;
        base.OnNavigatingFrom(onComplete);
    }

    /// <summary>
    /// Shares its highlighting logic with the end of ShowSkillInfoList; the Shadow child marks the
    /// selected item.
    /// </summary>
    private void onSkillItemClick(UISkillListItem skillItem)
    {
        _selectedSkillIndex = skillItem.skillIndex;
        //左边技能图标的选中样式
        foreach (var item in listItem)
        {
            if (item.skillIndex == _selectedSkillIndex)
            {
                item.transform.Find("Shadow").gameObject.SetActive(true);
                //右边技能文字信息显示
                ShowSkillDetailInfo(item.SkillStateItemInfo.SkillID);
            }
            else
            {
                item.transform.Find("Shadow").gameObject.SetActive(false);
            }
        }
    }

    //右边文字显示
    public void ShowSkillDetailInfo(int skillID)
    {
        // Stores the ID first because the button handlers read it, then redraws the buttons before
        // the text.
        _curSelectedSkillID = skillID;
        updateSkillUIButtonState(skillID);
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);
        if (skillTemplate != null)
        {
            // Active and passive skills use different labels for the second and third description
            // rows. For the None type the labels keep whatever text they showed before.
            switch ((SkillZhuDongType)skillTemplate.zhudong_beidong)
            {
                case SkillZhuDongType.None:
                    break;
                case SkillZhuDongType.ZhuDong:
                    _lblSkillDescription2Title.text = Extensions.Translate("Message43");
                    _lblSkillDescription3Title.text = Extensions.Translate("Lable_UserCounts");
                    break;
                case SkillZhuDongType.BeiDong:
                    _lblSkillDescription2Title.text = Extensions.Translate("Message44");
                    _lblSkillDescription3Title.text = Extensions.Translate("Message45");
                    break;
                default:
                    break;
            }

            // Each text template is translated and then passed through the shared formatter
            // together with the skill template.
            _lblSkillDescription2Content.text = GameSystem.Instance.CommonService.getRightDescriptionText(Extensions.Translate(skillTemplate.skill_discription_a), skillTemplate);

            _lblSkillDescription3Content.text = GameSystem.Instance.CommonService.getRightDescriptionText(Extensions.Translate(skillTemplate.skill_discription_b), skillTemplate);

            string tempString = GameSystem.Instance.ResourseManager.GetGameWordValue(skillTemplate.skill_discription);
            string realString = GameSystem.Instance.CommonService.getRightDescriptionText(tempString, skillTemplate);
            _lblSkillDescription1.text = realString;

            // The table is repositioned after all three labels change, so rows of different height
            // do not overlap.
            _tableSkillDescription.Reposition();
        }


    }

    /// <summary>
    /// Resets the condition area, then chooses between three layouts: max level, a wait in progress
    /// or ready to receive, and ready to pay for the next upgrade. Any countdown for the previously
    /// shown skill is stopped first.
    /// </summary>
    private void updateSkillUIButtonState(int skillID)
    {
        _btnUpgrading.gameObject.SetActive(false);
        //停止技能升级等待协程
        stopWaitSkillUpgrade();
        //定位到的技能模版
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);
        //该技能模版的下一个模版
        var skillNextTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(
            p => p.skill_group == skillTemplate.skill_group && p.skill_level == (skillTemplate.skill_level + 1));

        _trankLockInfo.gameObject.SetActive(false);
        _transUpgrade.gameObject.SetActive(false);
        _btnSkillUpgrade.gameObject.SetActive(true);

        if (skillNextTemplate == null)
        {
            _transMaxLevel.gameObject.SetActive(true);
            _btnReceive.gameObject.SetActive(false);
            _btnSkillUpgrade.gameObject.SetActive(false);
            _transUpgrade.gameObject.SetActive(true);
            //已满级，不用显示升级描述
            _lblSkillUpgradeDescription.gameObject.SetActive(false);
        }
        else //还没到最高等级就显示升级需求条件
        {
            _transMaxLevel.gameObject.SetActive(false);
            _transUpgrade.gameObject.SetActive(true);
            _lblSkillUpgradeDescription.gameObject.SetActive(true);
            // The state lookup has no null check, so every skill shown must be in the equipped
            // tank's skill list.
            SkillStateItemInfo skillStateInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList().Find(p => p.SkillID == skillID);
            switch (skillStateInfo.SkillUpgradeState)
            {
                case SkillUpgradeState.None:

                    break;
                case SkillUpgradeState.Waiting:
                    Logger.Log("Waiting");
                    _btnReceive.gameObject.SetActive(false);
                    _btnSkillUpgrade.gameObject.SetActive(false);
                    _btnUpgrading.gameObject.SetActive(true);
                    // While the wait has time left, the quick-upgrade button shows a diamond icon
                    // and the countdown coroutine updates it. Once the time has passed, the layout
                    // falls through to the receive button even if the stored state still says
                    // Waiting.
                    if (skillStateInfo.ReceiveableTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
                    {
                        _spriteQuickUpgradeCostIcon.gameObject.SetActive(true);
                        _spriteQuickUpgradeCostIcon.spriteName = "IconDrill";
                        waitSkillUpgrade(skillID);
                    }
                    else
                    {
                        goto case SkillUpgradeState.Receiveable;
                    }
                    break;
                case SkillUpgradeState.Receiveable:
                    Logger.Log("Receiveable");
                    // The receive label is set from a translated key; the upgrade description is
                    // hidden because there is nothing to pay for.
                    _lblReceive.text = string.Empty;
                    _lblReceive.text = Extensions.Translate("Label-LingQu");
                    _btnReceive.gameObject.SetActive(true);
                    _btnReceive.isEnabled = true;
                    _btnSkillUpgrade.gameObject.SetActive(false);
                    _btnUpgrading.gameObject.SetActive(false);
                    _lblSkillUpgradeDescription.gameObject.SetActive(false);
                    break;
                case SkillUpgradeState.Received:
                    Logger.Log("Received");
                    _lblSkillUpgradeDescription.text = Extensions.Translate("Message46");
                    _spriteUpgradeCostIcon.gameObject.SetActive(true);
                    _btnReceive.gameObject.SetActive(false);
                    _btnSkillUpgrade.gameObject.SetActive(true);
                    _btnUpgrading.gameObject.SetActive(false);
                    // Price and icon follow the cost type: gold for coin, diamond icon for
                    // diamond, and a zero gold price for None.
                    CostInfo costInfo = getUpgradeCostInfo(skillID);
                    switch (costInfo.CostType)
                    {
                        case CostType.None:
                            _spriteUpgradeCostIcon.spriteName = "IconGold";
                            _lblUpgradePrice.text = "0";
                            break;
                        case CostType.Coin:
                            _lblUpgradePrice.text = costInfo.CostValue.ToString();
                            _spriteUpgradeCostIcon.spriteName = "IconGold";
                            break;
                        case CostType.Diamond:
                            _lblUpgradePrice.text = costInfo.CostValue.ToString();
                            _spriteUpgradeCostIcon.spriteName = "IconDrill";
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }


        }
    }
    private void getBuyWaiting()
    {
        //更新进度条
        float value = Mathf.InverseLerp(0, _remainTime, Mathf.Clamp(0, 0, _remainTime));
        _upgradeProgress.value = value;
    }

    //获取快速升级技能钻石消耗
    private int getImmediateUpgradeCostDiamond(int skillID)
    {
        // Returns 0 unless the skill is in the Waiting state; otherwise the resource manager
        // prices the time left until ReceiveableTime.
        int costDiamond = 0;
        SkillStateItemInfo skillStateInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList().Find(p => p.SkillID == skillID);

        if (skillStateInfo != null && skillStateInfo.SkillUpgradeState == SkillUpgradeState.Waiting)
        {


            costDiamond = GameSystem.Instance.ResourseManager.GetCostDiamondToEndTime(skillStateInfo.ReceiveableTime);
        }

        return costDiamond;
    }

    //获取技能升级消耗的类型和具体的金币或钻石数值   
    private CostInfo getUpgradeCostInfo(int skillID)
    {
        // Coin is chosen whenever cy_coin is nonzero; otherwise the diamond price is used, even
        // when it is also 0.
        CostInfo costInfo = new CostInfo();
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == skillID);
        if (skillTemplate.cy_coin != 0)
        {
            costInfo.CostType = CostType.Coin;
            costInfo.CostValue = skillTemplate.cy_coin;
        }
        else
        {
            costInfo.CostType = CostType.Diamond;
            costInfo.CostValue = skillTemplate.cy_diamond;
        }
        return costInfo;
    }

    /// <summary>
    /// Stops any running countdown before starting a new one, so only one coroutine writes the
    /// progress bar and labels.
    /// </summary>
    private void waitSkillUpgrade(int skillID)
    {
        StopAllCoroutines();

        StartCoroutine(beginWaitSkillUpgrade(skillID));
    }

    /// <summary>
    /// Polls every 0.02 s while the wait lasts and refreshes the remaining-time text, the
    /// quick-upgrade price and the progress bar. The state object is read on each pass, so a change
    /// to ReceiveableTime takes effect on the next poll.
    /// </summary>
    private IEnumerator beginWaitSkillUpgrade(int skillID)
    {
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == skillID);
        SkillStateItemInfo skillStateInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList().Find(p => p.SkillID == skillID);
        if (skillStateInfo != null && skillStateInfo.SkillUpgradeState == SkillUpgradeState.Waiting)
        {
            _btnUpgrading.gameObject.SetActive(true);
            // Progress is the elapsed share of the full wait. With levelup_time 60 the total is
            // 60000 ms; with 15000 ms left the bar shows 1 - 15000/60000 = 0.75.
            int totalMillis = skillTemplate.levelup_time * 1000;
            while (skillStateInfo.ReceiveableTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                //定时刷新技能升级时间
                yield return new WaitForSeconds(0.02f);
                var remainTime = skillStateInfo.ReceiveableTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                string remainTimeString = GameSystem.Instance.CommonService.GetRemainTimeString(remainTime);
                //显示剩余时间
                int immediateUpgradeCost = getImmediateUpgradeCostDiamond(skillID);
                _lblQuickUpgradePrice.text = immediateUpgradeCost.ToString();
                _lblSkillUpgradeDescription.text = remainTimeString;

                _upgradeProgress.value = 1.0f - (float)((remainTime.TotalMilliseconds) / totalMillis);
            }
            _btnUpgrading.gameObject.SetActive(false);
        }

        // When the deadline has passed, the detail panel and the list are rebuilt so the receive
        // button and any new receivable selection appear.
        if (skillStateInfo.ReceiveableTime <= GameSystem.Instance.SyncTimeManager.ServerTimeNow)
        {
            ShowSkillDetailInfo(skillID);
            ShowSkillInfoList();
        }
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Stops every coroutine on this component, including a countdown started for another skill.
    /// </summary>
    private void stopWaitSkillUpgrade()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Reply to a coin upgrade request. On success the list is rebuilt and the quick-upgrade guide
    /// runs once; on failure the error code picks between the diamond shop and a plain message.
    /// </summary>
    public void OnReceiveSkillUpgrade(ScApplySkillUpgrade scApplySkillUpgrade)
    {
        if (scApplySkillUpgrade.IsSuccess)
        {
            //更新界面显示
            ShowSkillInfoList();
            //播放下一个动画引导
            if (BeginGuideToQuickUpgrade != null)
            {
                BeginGuideToQuickUpgrade.Execute();
                BeginGuideToQuickUpgrade = null;
            }
        }
        else
        {
            // The error code's word ID is translated, and the result is compared with the literal
            // "DIAMOND_NOT_ENOUGH" to decide whether to open the shop.
            var errorDataString = Extensions.Translate(GameSystem.Instance.ResourseManager.BaseData.t_error_code_templete_List.Find(p => p.id == scApplySkillUpgrade.ResultCode).word_id);
            if (errorDataString == "DIAMOND_NOT_ENOUGH")
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, null);
            }
            else
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(scApplySkillUpgrade.ResultCode, DialogButtons.OK, null, true);
            }
        }

        // Ends the loading overlay whether or not the request succeeded.
        WaitLoadingTask.EndLoading();
    }

    /// <summary>
    /// Reply to a receive or quick-upgrade request; the same flow as the other overload, but it
    /// triggers the upgrade-complete guide.
    /// </summary>
    public void OnReceiveSkillUpgrade(ScReceiveSkillUpgrade scReceiveSkillUpgrade)
    {
        if (scReceiveSkillUpgrade.IsSuccess)
        {
            //更新界面显示
            ShowSkillInfoList();
            //播放下一个动画引导
            if (BeginGuideOnSkillUpgradeComplete != null)
            {
                BeginGuideOnSkillUpgradeComplete.Execute();
                BeginGuideOnSkillUpgradeComplete = null;
            }
        }
        else
        {
            var errorDataString = Extensions.Translate(GameSystem.Instance.ResourseManager.BaseData.t_error_code_templete_List.Find(p => p.id == scReceiveSkillUpgrade.ResultCode).word_id);

            if (errorDataString == "DIAMOND_NOT_ENOUGH")
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, null);
            }
            else
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(scReceiveSkillUpgrade.ResultCode, DialogButtons.OK, null, true);
            }
        }
        WaitLoadingTask.EndLoading();
    }

    /// <summary>
    /// 发送升级技能日志
    /// </summary>
    /// <param name="upgradeOperation">1：升级，2：快速升级</param>
    private void SendSkillUpgradeLog(int upgradeOperation, int tankID, int SkillId, int costNum)
    {
        string skillType;
        TalkingDataEvent _upgradeEvent;
        TalkingDataEvent _upgradeEventByType;


        var tank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankID);
        var skill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == SkillId);
        if (upgradeOperation == 1)
        {
            _upgradeEvent = TalkingDataEvent.SkillUpgrade;
            _upgradeEventByType = TalkingDataEvent.SkillUpgradeByType;
        }
        else
        {
            _upgradeEvent = TalkingDataEvent.SkillQuickUpgrade;
            _upgradeEventByType = TalkingDataEvent.SkillQuickUpgradeByType;
        }

        if (skill != null)
        {
            skillType = skill.skill_group.ToString();
            // Sends two events: one with skill type, cost and tank name, and one per type with
            // only skill type and cost.
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(_upgradeEvent, TalkDataEventOperation.SkillUpgrade_SkillType, skillType, TalkDataEventOperation.SkillUpgrade_CostNum, costNum, TalkDataEventOperation.TankType, tank.name);
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(_upgradeEventByType, skillType, costNum);
        }
    }
}

/// <summary>
/// One unmet requirement reported by CheckIsEnableUpgradeForSkill: the part type and the level it
/// must reach.
/// </summary>
public class SkillUpgradeInfo
{
    private int _tankPartID;
    private int _tankPartLevel;

    public int TankPartID
    {
        get { return _tankPartID; }
        set { _tankPartID = value; }
    }

    public int TankPartLevel
    {
        get { return _tankPartLevel; }
        set { _tankPartLevel = value; }
    }
}

/// <summary>
/// Currency and amount for an upgrade, filled by getUpgradeCostInfo.
/// </summary>
public class CostInfo
{
    public CostType CostType;
    public int CostValue;
}
