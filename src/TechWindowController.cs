/*
 * Drives the tank tech window: four tech-type cells, a scroll list of the selected type's tech
 * items, and a detail panel with unlock or equip actions. Opening the window hides the panels,
 * refreshes the cells and toggles the type whose template has the lowest order_num. Toggling
 * rebuilds the item list and, after the grid repositions, centers the equipped or first item; each
 * finished centering fills the detail panel and previews that tech on the tank model. Unlock and
 * equip clicks send network requests behind a waiting UI, and the matching On...Complate callbacks
 * hide it, update TechDataInfo and refresh the UI.
 */
using System;
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

/// <summary>
/// 科技武器窗口控制器
/// </summary>
public class TechWindowController : LobbyMenuBase
{

    /// <summary>
    /// 在显示科技窗口开始引导回调事件,为英雄王城研究引导使用
    /// </summary>
    public Action BeginGuideOnOpenTechWindow;

    /// <summary>
    /// 装备科技成功结束引导回调事件,为英雄王城研究引导使用
    /// </summary>
    public Action EndGuideOnTechEquipSucceed;
    #region 科技UI声明
    /// <summary>
    /// 科技项滚动条
    /// </summary>
    private UIScrollView _scrollViewTechItems;

    /// <summary>
    /// 科技项的网格 因为科技项各种类型集合一起，所以需要UIGrid，方便在设置CenterOnChild时统一获取子项
    /// </summary>
    private UIGrid _gridTechItems;

    /// <summary>
    /// Centers one item of _gridTechItems; its centeredObject is read as the current selection by
    /// changeEquipState and OnChangeTechEquipStateComplate, and its onFinished event drives the
    /// detail panel.
    /// </summary>
    private UICenterOnChild _centerOnChild;

    /// <summary>
    /// 科技类型的网格
    /// </summary>
    private UIGrid _gridTechTypes;

    /// <summary>
    /// 加速 道具Cell
    /// </summary>
    private TechCellItemInfo _accelerateTechCell;

    /// <summary>
    /// 护盾 道具Cell
    /// </summary>
    private TechCellItemInfo _shieldTechCell;

    /// <summary>
    /// 导弹 道具Cell
    /// </summary>
    private TechCellItemInfo _rocketTechCell;

    /// <summary>
    /// 维修 道具Cell
    /// </summary>
    private TechCellItemInfo _fixTechCell;

    /// <summary>
    /// 坦克名称Label
    /// </summary>
    private UILabel _lblTankName;

    /// <summary>
    /// 科技项的详细属性信息的Transform
    /// </summary>
    private Transform _transTechItemInfo;

    /// <summary>
    /// 科技为未解锁状态的Transform
    /// </summary>
    private Transform _transTechStateNotUnlock;

    /// <summary>
    /// 科技为解锁状态的Transform
    /// </summary>
    private Transform _transTechStateUnlock;

    /// <summary>
    /// 解锁科技的类型按钮
    /// </summary>
    private UIButton _btnUnlockTechState;

    /// <summary>
    /// 详细科技项属性信息UI类型
    /// </summary>
    private TechItemDetailAttributeInfo _techItemDetailAttributeInfo;

    /// <summary>
    /// 更改装备科技类型的Transform
    /// </summary>
    private Transform _transChangeEquipState;

    /// <summary>
    /// 更改科技的状态为装备或者卸下
    /// </summary>
    private UIButton _btnChangeEquipState;

    public bool IsGuideing
    {
        get { return _isGuideing; }
        set { _isGuideing = value; }
    }

    private UILabel _lblEquipState;
    #endregion

    private bool _isGuideing = false;

    /// <summary>
    /// 科技装备时引导类实例
    /// </summary>
    public GuideBaseMar GuideController;

    /// <summary>
    ///  科技装备成功时回调事件,引导用
    /// </summary>
    public Action GuideTeahEquimentSuccess;
    /// <summary>
    /// 当前选中的科技类型
    /// </summary>
    private TechCellItemInfo _curToggledTechCellItem;

    /// <summary>
    ///  科技项列表
    /// </summary>
    private List<TechGridListItemInfo> _techGridItemList = new List<TechGridListItemInfo>();

    /// <summary>
    /// 初始页面类型
    /// </summary>
    public override void OnInitMenu()
    {

        _lblTankName = transform.Find("TankName/LabelTankName").GetComponent<UILabel>();
        _transTechItemInfo = transform.Find("TankInfo");
        // The detail panel component is added at runtime and initialized here, before any
        // centering can call updateDetailTechItemInfo on it.
        _techItemDetailAttributeInfo = _transTechItemInfo.gameObject.AddComponent<TechItemDetailAttributeInfo>();
        _techItemDetailAttributeInfo.InitUI();

        _transTechStateNotUnlock = transform.Find("TechnicalEquip/notAvailable");
        _transTechStateUnlock = transform.Find("TechnicalEquip/Activation");
        _btnUnlockTechState = _transTechStateUnlock.Find("Fg").GetComponent<UIButton>();
        _btnUnlockTechState.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Add(_btnUnlockTechState.onClick, checkUnlockTechCell);
        // Both state panels start hidden; updateDetailTechItemInfo later shows at most one of
        // them.
        _transTechStateNotUnlock.gameObject.SetActive(false);
        _transTechStateUnlock.gameObject.SetActive(false);
        _scrollViewTechItems = transform.Find("TechnicalList/Scroll View").GetComponent<UIScrollView>();
        _gridTechItems = _scrollViewTechItems.transform.Find("Grid").GetComponent<UIGrid>();
        _centerOnChild = _gridTechItems.transform.GetComponent<UICenterOnChild>();

        _gridTechTypes = transform.Find("TechnicalEquip/Grid").GetComponent<UIGrid>();

        _accelerateTechCell = _gridTechTypes.transform.Find("BtnAccelerate").gameObject.AddComponent<TechCellItemInfo>();
        // TechItemType is set before InitUI, so the type is in place when the cell initializes;
        // the same order is used for all four cells.
        _accelerateTechCell.TechItemType = TechItemType.Accelerate;
        _accelerateTechCell.InitUI();

        _shieldTechCell = _gridTechTypes.transform.Find("BtnShield").gameObject.AddComponent<TechCellItemInfo>();
        _shieldTechCell.TechItemType = TechItemType.Shield;
        _shieldTechCell.InitUI();

        _rocketTechCell = _gridTechTypes.transform.Find("BtnRocket").gameObject.AddComponent<TechCellItemInfo>();
        _rocketTechCell.TechItemType = TechItemType.Rocket;
        _rocketTechCell.InitUI();

        _fixTechCell = _gridTechTypes.transform.Find("BtnFix").gameObject.AddComponent<TechCellItemInfo>();
        _fixTechCell.TechItemType = TechItemType.Fix;
        _fixTechCell.InitUI();

        _transChangeEquipState = transform.Find("TechnicalEquip/BtnEquip");
        _btnChangeEquipState = _transChangeEquipState.Find("Fg").GetComponent<UIButton>();
        _lblEquipState = _transChangeEquipState.transform.Find("LabelZhuangbei").GetComponent<UILabel>();
        _btnChangeEquipState.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChangeEquipState.gameObject.AddComponent<UIEventFilterGroup>();

        // Set replaces any earlier onClick delegates, so changeEquipState is the only handler for
        // this button, whereas the unlock button above uses Add and appends.
        EventDelegate.Set(_btnChangeEquipState.onClick, changeEquipState);

        // Every completed centering, whether from a drag or from updateTechItemsUI, refreshes the
        // detail panel through this handler.
        _centerOnChild.onFinished = onGridCenterOnChildFinished;

        // The type cells are ordered by the order_num of their templates, through
        // onCustomSortGridTechCells, rather than by the grid's default ordering.
        _gridTechTypes.sorting = UIGrid.Sorting.Custom;
        _gridTechTypes.onCustomSort = onCustomSortGridTechCells;

        base.OnInitMenu();
    }

    /// <summary>
    /// 更改科技装备状态
    /// </summary>
    private void changeEquipState()
    {
        // No request is sent while nothing is centered.
        if (_centerOnChild.centeredObject != null)
        {
            TechGridListItemInfo techGridItemInfo = _centerOnChild.centeredObject.GetComponent<TechGridListItemInfo>();

            t_skin_templete techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techGridItemInfo.TechID);

            // The centered item's TechID is looked up in the template table to get its type and
            // period; a locked item sends nothing.
            bool isLockState = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemLock((TechItemType)techTemplate.skin_type, techTemplate.skin_period);
            int curEquipedTechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechID((TechItemType)techTemplate.skin_type);

            if (!isLockState)
            {
                TechEquipState newTechEquipState = TechEquipState.None;

                // Acts as a toggle: the equipped tech sends NotEquiped and any other unlocked tech
                // sends Equiped; e.g. with tech 12 equipped, clicking on 12 unequips it and
                // clicking on 15 equips 15.
                if (curEquipedTechID == techGridItemInfo.TechID)
                {
                    newTechEquipState = TechEquipState.NotEquiped;
                }
                else
                {
                    newTechEquipState = TechEquipState.Equiped;
                }
                // The reply arrives in OnChangeTechEquipStateComplate, which ends the waiting UI
                // begun on the next line.
                GameSystem.Instance.NetworkProxy.UpdateTechItemEquipState(techGridItemInfo.TechID, newTechEquipState);

                //显示等待中UI
                WaitLoadingTask.BeginLoading(true);
            }
        }
    }

    /// <summary>
    /// Grid格子中间对象定位完成
    /// </summary>
    private void onGridCenterOnChildFinished()
    {
        // The detail panel is hidden by OnNavigatedTo and only reappears once the first centering
        // has finished.
        if (!_transTechItemInfo.gameObject.activeSelf)
        {
            _transTechItemInfo.gameObject.SetActive(true);
        }

        if (_centerOnChild.centeredObject != null)
        {
            TechGridListItemInfo techGridItemInfo = _centerOnChild.centeredObject.GetComponent<TechGridListItemInfo>();

            // Passing true makes the tank model preview follow the centered item; the completion
            // callbacks pass false and leave the preview as it is.
            updateDetailTechItemInfo(techGridItemInfo.TechID, true);
        }
    }
    #region 切换科技UI

    /// <summary>
    /// 中间显示某科技列表内的科技项
    /// </summary>
    public void CenterOnTechGridListItemInfo(TechGridListItemInfo techGridItem)
    {
        // A missing or destroyed item is skipped through Unity's implicit bool check.
        if (techGridItem)
        {
            _centerOnChild.CenterOn(techGridItem.transform);
        }
    }

    /// <summary>
    /// 切换科技Cell对象，note:(只有toggle状态的Cell，才能显示CenterOnChild事件处理)
    /// </summary>
    /// <param name="techCellItem">科技Cell</param>
    /// <param name="isChangeToggleState">是否改变Toggle状态</param>
    public void ToggleTechCell(TechCellItemInfo techCellItem, bool isChangeToggleState)
    {
        // Stored before rebuilding so checkUnlockTechCell and OnUnlockTechCellComplate know which
        // type is selected.
        _curToggledTechCellItem = techCellItem;
        if (isChangeToggleState)
        {
            techCellItem.SetIsToggle();
        }
        updateTechItemsUI(techCellItem.TechItemType);
    }

    #endregion

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        // Forces a full garbage collection before the base navigation continues.
        System.GC.Collect();
        base.OnNavigatingFrom(onComplete);
    }

    /// <summary>
    /// 从当前窗口返回到其它窗口时
    /// </summary>
    /// <param name="navigateToArgs"></param>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        // The camera orbit is restored only when returning to the start menu; clearing the
        // preview, turning the Y-angle offset off and turning auto-rotate on happen for every
        // destination, undoing what OnNavigatedTo set.
        if (navigateToArgs.UILobbyMenu == GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController)
        {
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.RestoreOrbitPos();
        }

        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ClearPreviewTech();
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState(false);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankAutoRotateState(true);
    }

    /// <summary>
    /// 从其它窗口导航到当前窗口时
    /// </summary>
    /// <param name="navigateFromArgs"></param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        // All detail and action panels start hidden so none shows stale data before a tech item is
        // centered.
        _transTechItemInfo.gameObject.SetActive(false);
        _transTechStateNotUnlock.gameObject.SetActive(false);
        _transTechStateUnlock.gameObject.SetActive(false);
        _transChangeEquipState.gameObject.SetActive(false);

        // The orbit position is backed up here so OnNavigatedFrom can restore it.
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.BackupOrbitPos();
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState(true);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.PointRightFocusTank);

        updateTechCellsUI();

        // The comparer puts the smaller order_num first, so element 0 is the template with the
        // lowest order_num; its skin_type picks the cell toggled on open, matching the order
        // onCustomSortGridTechCells gives the cells. This needs at least one template in the
        // table.
        t_skin_templete test = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.SortByCustom(new Func<t_skin_templete, t_skin_templete, int>((x, y) =>
        {
            return x.order_num.CompareTo(y.order_num);
        }))[0];

        TechItemType firstOpenTechWindowWithTechType = (TechItemType)test.skin_type;

        switch (firstOpenTechWindowWithTechType)
        {
            // A None type or any unmatched value toggles no cell, so no item list is built on
            // open.
            case TechItemType.None:

                break;
            case TechItemType.Shield:
                ToggleTechCell(_shieldTechCell, true);
                break;
            case TechItemType.Accelerate:
                ToggleTechCell(_accelerateTechCell, true);
                break;
            case TechItemType.Rocket:
                ToggleTechCell(_rocketTechCell, true);
                break;
            case TechItemType.Fix:
                ToggleTechCell(_fixTechCell, true);
                break;
            default:
                break;
        }


        t_player_tank_templete tankTemplate = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
        // The tank name comes from the template of the tank the player currently has equipped.
        _lblTankName.text = tankTemplate.GetTankNameKey().Translate();

        //进入科技引导.
        if (BeginGuideOnOpenTechWindow != null)
        {
            // The guide start callback runs once and is then cleared, so later openings don't
            // start it again.
            BeginGuideOnOpenTechWindow.Execute();
            BeginGuideOnOpenTechWindow = null;
        }
    }


    #region UI显示交互
    /// <summary>
    /// 排序科技类型UIGrid内部各个科技Cell
    /// </summary>
    /// <param name="transLeft"></param>
    /// <param name="transRight"></param>
    /// <returns></returns>
    private int onCustomSortGridTechCells(Transform transLeft, Transform transRight)
    {
        // When either transform is missing the pair is treated as equal.
        int sortResult = 0;

        if (transLeft && transRight)
        {
            TechCellItemInfo techLeftCellLeftInfo = transLeft.GetComponent<TechCellItemInfo>();
            TechCellItemInfo techRightCellLeftInfo = transRight.GetComponent<TechCellItemInfo>();

            // Each cell is ranked by the first template of its type in the table; e.g. if that
            // template has order_num 3 for Rocket and 1 for Fix, Fix sorts before Rocket.
            t_skin_templete leftSkin = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == (int)techLeftCellLeftInfo.TechItemType);
            t_skin_templete rightSkin = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == (int)techRightCellLeftInfo.TechItemType);

            sortResult = leftSkin.order_num.CompareTo(rightSkin.order_num);
        }
        return sortResult;
    }

    /// <summary>
    /// 更新四种科技Cell项UI
    /// </summary>
    private void updateTechCellsUI()
    {
        _accelerateTechCell.UpdateTechCellInfo();
        _shieldTechCell.UpdateTechCellInfo();
        _rocketTechCell.UpdateTechCellInfo();
        _fixTechCell.UpdateTechCellInfo();
        // Reposition reapplies the custom sort after the cells have refreshed.
        _gridTechTypes.Reposition();
    }

    /// <summary>
    /// 更新相应科技类型的科技项UI
    /// </summary>
    private void updateTechItemsUI(TechItemType techItemType)
    {
        // Drag-if-fits is off and the scroll view hidden while the items are rebuilt; both are
        // restored once the grid has repositioned.
        _scrollViewTechItems.disableDragIfFits = false;
        _scrollViewTechItems.gameObject.SetActive(false);
        _gridTechItems.ClearChilddren();

        //加载各个科技项的Grid节点

        List<int> listTechPeriods = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechTemplatePeriods(techItemType);

        UnityEngine.Object obj = this.transform.GetGameParam("TechnicalItem");

        // A new list replaces the old one, so lookups by TechID or TechPeriod only see items of
        // the current type.
        _techGridItemList = new List<TechGridListItemInfo>();

        for (int i = 0; i < listTechPeriods.Count; i++)
        {
            int techPeriod = listTechPeriods[i];

            // One prefab instance per period, parented under the grid with an identity local
            // transform so the grid lays it out.
            GameObject tempItem = UnityEngine.Object.Instantiate(obj) as GameObject;
            tempItem.transform.parent = _gridTechItems.transform;
            tempItem.transform.localPosition = Vector3.zero;
            tempItem.transform.localRotation = Quaternion.identity;
            tempItem.transform.localScale = Vector3.one;

            TechGridListItemInfo techGridItemInfo = tempItem.AddComponent<TechGridListItemInfo>();
            techGridItemInfo.Init(techItemType, techPeriod);
            _techGridItemList.Add(techGridItemInfo);
        }
        _scrollViewTechItems.gameObject.SetActive(true);


        //排序Grid后，需要将当前装备的科技CenterOnChild开， 我想到的只能用下面方法了
        _gridTechItems.BeginReposition(() =>
        {
            // Runs only after the grid has laid out the new items, which centering needs; the view
            // is reset to its start position before centering.
            _scrollViewTechItems.ResetPosition();
            _scrollViewTechItems.disableDragIfFits = true;

            TechGridListItemInfo centerTechGridListItemInfo = null;

            int curEquipedTechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechID(techItemType);

            // An ID of 0 means no tech of this type is equipped, so the first item is centered
            // instead; if the equipped ID has no item in the list, Find returns null and nothing
            // is centered.
            if (curEquipedTechID != 0)
            {
                centerTechGridListItemInfo = _techGridItemList.Find(p => p.TechID == curEquipedTechID);
            }
            else
            {
                if (_techGridItemList.Count > 0)
                {
                    centerTechGridListItemInfo = _techGridItemList[0];
                }
            }
            if (centerTechGridListItemInfo != null)
            {
                // CenterOn ends in onGridCenterOnChildFinished, which fills the detail panel for
                // this item.
                _centerOnChild.CenterOn(centerTechGridListItemInfo.transform);

            }
        });
    }

    /// <summary>
    /// 更新详细科技项属性面板信息
    /// </summary>
    private void updateDetailTechItemInfo(int techID, bool isUpdatePreviewTech)
    {

        // The template for techID gives the type and period that the lock and equip checks below
        // are based on.
        t_skin_templete techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        TechItemType techItemType = (TechItemType)techTemplate.skin_type;

        //当前科技项，是否是未解锁
        bool isLockState = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemLock((TechItemType)techTemplate.skin_type, techTemplate.skin_period);
        //当前科技类型，是否是未解锁
        bool isLockTechCell = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechCellLock(techItemType);
        //当前玩家所装备的科技类型ID
        int curEquipedTechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechID((TechItemType)techTemplate.skin_type);

        //更新预览科技
        if (isUpdatePreviewTech)
        {
            // Shield and Accelerate use PreviewTech; Rocket and Fix use PreviewAdditionalTech and
            // also move the camera focus to their tank part.
            switch (techItemType)
            {
                case TechItemType.None:

                    break;
                case TechItemType.Shield:
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.PreviewTech(techID);
                    break;
                case TechItemType.Accelerate:
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.PreviewTech(techID);
                    break;
                case TechItemType.Rocket:
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.PreviewAdditionalTech(techID);
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.TankFeiDan);
                    break;
                case TechItemType.Fix:
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.PreviewAdditionalTech(techID);
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.TankFix);
                    break;

                default:
                    break;
            }
        }

        // 重新计算详细属性信息
        _techItemDetailAttributeInfo.TechID = techID;
        // The attribute panel is recalculated from the TechID assigned just above.
        _techItemDetailAttributeInfo.UpdateTechItemInfo();

        // All three panels are hidden first so exactly one is shown below.
        _transTechStateNotUnlock.gameObject.SetActive(false);
        _transTechStateUnlock.gameObject.SetActive(false);
        _transChangeEquipState.gameObject.SetActive(false);

        // A locked type shows _transTechStateUnlock, the panel holding the unlock-type button,
        // before the item's own lock is checked; a locked item in an unlocked type shows
        // _transTechStateNotUnlock; otherwise the equip button is shown, labeled to unequip when
        // techID is the equipped one.
        if (isLockTechCell)
        {
            //如果科技类型未解锁，则显示解锁科技类型
            _transTechStateUnlock.gameObject.SetActive(true);

        }
        else if (isLockState)
        {
            //如果科技类型已解锁，当前科技为未解锁，则显示科技未解锁状态
            _transTechStateNotUnlock.gameObject.SetActive(true);

        }
        else
        {
            //如果科技类型已解锁，当前科技为已解锁，则显示更改科技是否可装备按钮
            if (curEquipedTechID == techID)
            {
                _lblEquipState.text = "Label_XieXia".Translate();
            }
            else
            {
                _lblEquipState.text = "Label_ZhuangBeiKeJi".Translate();
            }
            _transChangeEquipState.gameObject.SetActive(true);


        }

    }

    /// <summary>
    /// 检查是否能解锁科技类型
    /// </summary>
    private void checkUnlockTechCell()
    {
        // Does nothing when no type cell has been toggled.
        if (_curToggledTechCellItem)
        {

            List<TechItemType> unlockTechItemCells = GameSystem.Instance.PlayerInfo.TechDataInfo.GetUnlockTechCellsPrecondition(_curToggledTechCellItem.TechItemType);


            // An empty precondition list means only the selected type needs unlocking and the
            // price dialog follows; a non-empty list only shows a tip dialog whose OK does
            // nothing.
            if (unlockTechItemCells.Count == 0)
            {

                List<TechItemType> techList = new List<TechItemType>();
                techList.Add(_curToggledTechCellItem.TechItemType);
                unlockTechCell(techList);
            }
            else if (unlockTechItemCells.Count > 0)
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("UnlockToManyFieldTips".Translate(),
                    DialogButtons.OK, dlgResult =>
                    {

                    }, true);
            }




        }



    }

    /// <summary>
    /// 解锁未解锁科技
    /// </summary>
    /// <param name="unlockTechItemCells"></param>
    private void unlockTechCell(List<TechItemType> unlockTechItemCells)
    {

        // Builds a comma-separated list of translated type names, each wrapped in NGUI color
        // markup; TrimEnd removes the trailing comma left by the last entry.
        string unlockTechTypes = string.Empty;

        for (int i = 0; i < unlockTechItemCells.Count; i++)
        {

            string techCellName = GameSystem.Instance.CommonService.GetTechCellName(unlockTechItemCells[i]);

            unlockTechTypes = unlockTechTypes + "[FF0000]" + techCellName + "[-],";
        }

        unlockTechTypes = unlockTechTypes.TrimEnd(',');

        // The cost is the sum of each type's unlock price, e.g. prices 100 and 50 give 150, passed
        // to the message as {0} with the names as {1}.
        int totalPrice = 0;
        // 计算所有类型解锁科技花费
        for (int i = 0; i < unlockTechItemCells.Count; i++)
        {
            int price = GameSystem.Instance.PlayerInfo.TechDataInfo.GetUnlockTechCellPrice(unlockTechItemCells[i]);
            totalPrice = totalPrice + price;
        }


        string confirmMsg = string.Format("UnlockTechCostDiamond".Translate(), totalPrice, unlockTechTypes);

        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(confirmMsg,
                DialogButtons.OKCancel, dlgResult =>
                {


                    //发送更改请求
                    if (dlgResult == DialogResult.OK)
                    {
                        // Only OK sends the request; the reply arrives in
                        // OnUnlockTechCellComplate, which ends the waiting UI.
                        GameSystem.Instance.NetworkProxy.UnlockTechCell(unlockTechItemCells);
                        //显示等待中UI
                        WaitLoadingTask.BeginLoading(true);
                    }
                }, true);
    }

    /// <summary>
    /// 发送解锁科技类型日志
    /// </summary>
    /// <param name="unlockItemList"></param>
    private void SendUnlockTechLog(List<TechCellUnlockResult> unlockItemList)
    {
        // Two events per unlocked type: one with the type name and its unlock price, and one keyed
        // by a per-type operation with the same price.
        for (int i = 0; i < unlockItemList.Count; i++)
        {
            TechItemType techType = unlockItemList[i].TechItemType;
            //个数
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Unlock_NewTech,
                TalkDataEventOperation.UnlockTechType, techType.ToString(), TalkDataEventOperation.Num,
                GameSystem.Instance.PlayerInfo.TechDataInfo.GetUnlockTechCellPrice(techType));
            //类型
            TalkDataEventOperation operation = TalkDataEventOperation.Unlock_NewTech_Accelerate;
            // operation starts as the Accelerate value, so a type outside the switch is logged
            // under it.
            switch (techType)
            {
                case TechItemType.Accelerate:
                    operation = TalkDataEventOperation.Unlock_NewTech_Accelerate;
                    break;
                case TechItemType.Fix:
                    operation = TalkDataEventOperation.Unlock_NewTech_Fix;
                    break;
                case TechItemType.Rocket:
                    operation = TalkDataEventOperation.Unlock_NewTech_Rocket;
                    break;
                case TechItemType.Shield:
                    operation = TalkDataEventOperation.Unlock_NewTech_Shield;
                    break;
                case TechItemType.None:
                    operation = TalkDataEventOperation.Unlock_NewTech_None;
                    break;
                default:
                    break;
            }
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Unlock_NewTechByType,
                operation, GameSystem.Instance.PlayerInfo.TechDataInfo.GetUnlockTechCellPrice(techType));
        }
    }

    /// <summary>
    /// 升级科技完成
    /// </summary>
    /// <param name="resultCode"></param>
    /// <param name="upgradeTechID"></param>
    /// <param name="upgradeToTechID"></param>
    /// <param name="isUnlockNextPeriodTech"></param>
    /// <param name="unlockNextPeriodTechID"></param>
    public void OnUpgradeTechItemComplate(int resultCode, int upgradeTechID, int upgradeToTechID, bool isUnlockNextPeriodTech, int unlockNextPeriodTechID)
    {
        //隐藏等待中UI
        WaitLoadingTask.EndLoading();

        // A resultCode of 1 means success; any other code only hides the waiting UI.
        if (resultCode == 1)
        {
            //更新数据
            GameSystem.Instance.PlayerInfo.TechDataInfo.OnUpgradeTechItemComplate(upgradeTechID, upgradeToTechID, isUnlockNextPeriodTech, unlockNextPeriodTechID);

            // The grid item still carries the old ID, so it is found by upgradeTechID and then
            // given upgradeToTechID.
            TechGridListItemInfo techGridItem = _techGridItemList.Find(p => p.TechID == upgradeTechID);

            //升级科技项
            if (techGridItem)
            {
                techGridItem.TechID = upgradeToTechID;
                techGridItem.UpdateTechGridItemInfo();
                updateDetailTechItemInfo(techGridItem.TechID, false);

                if (isUnlockNextPeriodTech)
                {
                    // The next-period item is the one whose TechPeriod is one higher, e.g. an
                    // upgrade in period 2 refreshes the item of period 3; an award window then
                    // announces unlockNextPeriodTechID.
                    TechGridListItemInfo nextPeriodTechGridItem = _techGridItemList.Find(p => p.TechPeriod == techGridItem.TechPeriod + 1);

                    //解锁下期科技项
                    if (nextPeriodTechGridItem)
                    {
                        nextPeriodTechGridItem.UpdateTechGridItemInfo();

                        List<AwardsInfo> aawardsInfos = new List<AwardsInfo>();
                        aawardsInfos.Add(new AwardsInfo() { AwardType = AwardType.UnlockTechItem, TypeID = unlockNextPeriodTechID });
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(aawardsInfos, "UnlockTech".Translate(), null);
                    }

                }

                SendUpgradeTechItemLog(upgradeTechID);
            }

            #region 坦克升级效果
            // The upgrade effect plays on every successful result, even when no grid item matched
            // upgradeTechID.
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowUpgradeSuccessEffect();
            #endregion

        }
    }

    /// <summary>
    /// 上传升级科技项日志
    /// </summary>
    private void SendUpgradeTechItemLog(int upgradeTechID)
    {
        // Reads the next-level template of upgradeTechID after TechDataInfo has already applied
        // the upgrade; a null template sends nothing.
        t_skin_templete nextTemplate = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechItemNextLevelTemplate(upgradeTechID);
        if (nextTemplate != null)
        {
            TalkingDataEvent talkingDataEvent = TalkingDataEvent.Unlock_NewTech_None;
            // The event is chosen by the template's type; a type outside the switch keeps
            // Unlock_NewTech_None.
            switch ((TechItemType)nextTemplate.skin_type)
            {
                case TechItemType.Accelerate:
                    talkingDataEvent = TalkingDataEvent.Unlock_NewTech_Accelerate;
                    break;
                case TechItemType.Shield:
                    talkingDataEvent = TalkingDataEvent.Unlock_NewTech_Shield;
                    break;
                case TechItemType.Rocket:
                    talkingDataEvent = TalkingDataEvent.Unlock_NewTech_Rocket;
                    break;
                case TechItemType.Fix:
                    talkingDataEvent = TalkingDataEvent.Unlock_NewTech_Fix;
                    break;
                case TechItemType.None:
                    talkingDataEvent = TalkingDataEvent.Unlock_NewTech_None;
                    break;

            }
            // Only Diamond and Coin costs are logged; other cost types send no event.
            switch ((PlayerAttributeType)nextTemplate.cost_type)
            {
                case PlayerAttributeType.Diamond:
                    GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(talkingDataEvent, TalkDataEventOperation.Unlock_NewTech_Cost_Diamonds, nextTemplate.skin_price);
                    break;
                case PlayerAttributeType.Coin:
                    GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(talkingDataEvent, TalkDataEventOperation.Unlock_NewTech_Cost_Coins, nextTemplate.skin_price);
                    break;
            }
        }
    }

    /// <summary>
    /// 改变装备科技状态完成
    /// </summary>
    /// <param name="resultCode">1 为成功</param>
    /// <param name="techItemEquipInfoList">当前已经成功改变装备状态的科技列表</param>
    public void OnChangeTechEquipStateComplate(int resultCode, List<TechItemEquipInfo> techItemEquipInfoList)
    {
        //隐藏等待中UI
        WaitLoadingTask.EndLoading();

        if (resultCode == 1)
        {
            //更新数据
            GameSystem.Instance.PlayerInfo.TechDataInfo.UpdateTechEquipState(techItemEquipInfoList);

            // The detail panel and type cells are refreshed only when an item is centered, passing
            // false so the tank preview stays as it is.
            if (_centerOnChild.centeredObject != null)
            {
                TechGridListItemInfo techGridItemInfo = _centerOnChild.centeredObject.GetComponent<TechGridListItemInfo>();

                updateDetailTechItemInfo(techGridItemInfo.TechID, false);

                updateTechCellsUI();

                // The effect plays when at least one returned entry is Equiped, not when every
                // entry is an unequip.
                bool hasEquipTechState = techItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped) != null;
                if (hasEquipTechState)
                {
                    #region 坦克升级效果
                    GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowUpgradeSuccessEffect();
                    #endregion
                }

            }

            //结束引导动作.
            if (EndGuideOnTechEquipSucceed != null)
            {
                // Like the begin callback, this runs once after a successful equip change and is
                // then cleared.
                EndGuideOnTechEquipSucceed.Execute();
                EndGuideOnTechEquipSucceed = null;

            }

        }
    }

    /// <summary>
    /// 解锁科技类型成功
    /// </summary>
    /// <param name="techCellUnlockResultList">解锁结果</param>
    public void OnUnlockTechCellComplate(int resultCode, List<TechCellUnlockResult> techCellUnlockResultList)
    {
        //隐藏等待中UI
        WaitLoadingTask.EndLoading();

        if (resultCode == 1)
        {

            //更新数据
            GameSystem.Instance.PlayerInfo.TechDataInfo.OnUnlockTechCell(techCellUnlockResultList);

            //上传科技日志
            SendUnlockTechLog(techCellUnlockResultList);

            // Rebuilding the item list for the toggled type re-centers an item and so refreshes
            // the detail panel with the new lock state; this needs a toggled cell to be set.
            updateTechCellsUI();
            updateTechItemsUI(_curToggledTechCellItem.TechItemType);

        }
    }
    #endregion
}
