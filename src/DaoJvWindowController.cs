/*
 * Runs the lobby prop window. It builds three lists from the player's owned props and the item
 * template table: the equipped slots, the warehouse of unequipped or surplus props, and the
 * quartermaster shop. It rebuilds these lists when the server replies to a buy, sell, equip or
 * box-open request. Init creates the sale, buy and skill-equip sub-windows, OnInitMenu caches UI
 * nodes and tags each equip slot with its index, and OnNavigatedTo subscribes the list refreshes
 * and fills the lists. The four _pre*Num fields hold per-slot counts that isPlayAnimation compares
 * with new counts, so only increases are animated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 军需管窗口类
/// </summary>
public class DaoJvWindowController : LobbyMenuBase
{
    /// <summary>
    /// One-shot hooks: the first runs at the end of OnNavigatedTo, the second after a successful
    /// equip reply, the third after OnNavigatedFrom. Each is set to null after it runs, so it fires
    /// at most once per assignment.
    /// </summary>
    public System.Action BeginGuideOnOpenPropWindow;
    public System.Action BeginGuideOnEquipSucceed;
    public System.Action EndGuideOnBtnGoBack;

    /// <summary>
    /// 返回按钮
    /// </summary>
    private UIButton _btnClose;

    /// <summary>
    /// 装备道具容器
    /// </summary>
    private UIGrid _equippedPropGrid;
    /// <summary>
    /// 仓库道具容器
    /// </summary>
    private UIGrid _cangKuGrid;
    /// <summary>
    /// 军需官道具容器
    /// </summary>
    private UIGrid _junXuGuanGrid;
    /// <summary>
    /// 军需官窗口滚动
    /// </summary>
    private UICenterOnChild _centerOnJunXuGuan;

    /// <summary>
    /// 当前坦克炸弹道具
    /// </summary>
    private Transform curSkillTrans;

    /// <summary>
    /// Root of the box-opening preview. OnInitMenu moves it to the origin, OnReceiveOpenProp
    /// activates it, and showBoxAward deactivates it again after three seconds.
    /// </summary>
    private Transform transBoxContainer;

    private UISprite _skillPropIcon;
    private UILabel _labelNoList;
    private UILabel _lblFreeSkillPropNum;
    private UILabel _lblEquippedSkillPropNum;

    private UIScrollView _junXuGuanScrollView;
    private UIScrollView _cangkuScrollView;

    /// <summary>
    /// Preview camera under the open-box window. Opened box models are parented to it and posed in
    /// its local space.
    /// </summary>
    private Camera _camPropPrev;

    /// <summary>
    /// 标识军需官窗口，是正常显示所有道具，还是只显示技能道具。
    /// </summary>
    public JunXuGuanPropShowType ShowType = JunXuGuanPropShowType.CommonShow;

    /// <summary>
    /// 装备容器里面的道具Obj。
    /// </summary>
    private List<UIPropDragDropItem> _daoJvDragList;


    /// <summary>
    /// Created on first access. updateEquippedPropList clears it and adds one drag item per filled
    /// slot, and playPropNumAnimation searches it by PropID to find the label it animates.
    /// </summary>
    public List<UIPropDragDropItem> DaoJvDragList
    {
        get
        {
            if (_daoJvDragList == null)
            {
                _daoJvDragList = new List<UIPropDragDropItem>();
            }
            return _daoJvDragList;
        }
    }

    /// <summary>
    /// 出售道具窗口
    /// </summary>
    private DaoJvSaleWindowController _daoJvSaleWindowController;
    /// <summary>
    /// These three properties stay null until Init has added and initialised the matching
    /// sub-window components.
    /// </summary>
    public DaoJvSaleWindowController DaoJvSaleWindowController
    {
        get { return _daoJvSaleWindowController; }
    }

    /// <summary>
    /// 购买道具窗口
    /// </summary>
    private DaoJvBuyWindowController _daoJvBuyWindowController;
    public DaoJvBuyWindowController DaoJvBuyWindowController
    {
        get { return _daoJvBuyWindowController; }
    }

    /// <summary>
    /// 技能炸弹道具装备界面。
    /// </summary>
    private SkillPropEquipTipsController _skillPropEquipTipsController;
    public SkillPropEquipTipsController SkillPropEquipTipsController
    {
        get { return _skillPropEquipTipsController; }
    }

    /// <summary>
    /// Must run before any code reads the three sub-window properties. Each AddComponent call
    /// attaches a fresh controller to the named child and calls its Init, so a second call would
    /// stack duplicate components.
    /// </summary>
    public void Init()
    {
        _lblFreeSkillPropNum = transform.FindChild("PropContainer/SpriteSkillSlot/LabelUpNum").GetComponent<UILabel>();
        _lblEquippedSkillPropNum = transform.FindChild("PropContainer/SpriteSkillSlot/LabelDownNum").GetComponent<UILabel>();
        // playPropNumChangeAnimation fetches this TweenScale with GetComponent when it animates
        // the equipped skill count. Without it that coroutine would have no tween to drive on this
        // label.
        _lblEquippedSkillPropNum.gameObject.AddComponent<TweenScale>();
        _skillPropIcon = transform.FindChild("PropContainer/SpriteSkillSlot").GetComponent<UISprite>();
        _daoJvSaleWindowController = transform.FindChild("Sale").gameObject.AddComponent<DaoJvSaleWindowController>();
        _daoJvSaleWindowController.Init();

        _daoJvBuyWindowController = transform.FindChild("Buy").gameObject.AddComponent<DaoJvBuyWindowController>();
        _daoJvBuyWindowController.Init();

        _skillPropEquipTipsController = transform.FindChild("SkillPropEquipTipWindow").gameObject.AddComponent<SkillPropEquipTipsController>();
        SkillPropEquipTipsController.Init();
    }
    /// <summary>
    /// Caches the grids, scroll views and labels by hierarchy path, attaches the drag-and-drop
    /// behaviours, and numbers the equip slots. The list-building methods depend on every field set
    /// here.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _btnClose = transform.FindChild("Window/Close").GetComponent<UIButton>();
        _equippedPropGrid = transform.FindChild("PropContainer/EquipmentGrid").GetComponent<UIGrid>();
        _cangKuGrid = transform.FindChild("Window/CangKu/Scrollview/CangKuGrid").GetComponent<UIGrid>();
        _junXuGuanGrid = transform.FindChild("Window/JunXuGuan/Scrollview/JunXuGuanGrid").GetComponent<UIGrid>();
        _centerOnJunXuGuan = _junXuGuanGrid.GetComponent<UICenterOnChild>();
        _labelNoList = transform.FindChild("Window/CangKu/LabelNoList").GetComponent<UILabel>();

        _junXuGuanScrollView = transform.FindChild("Window/JunXuGuan/Scrollview").GetComponent<UIScrollView>();
        _cangkuScrollView = transform.FindChild("Window/CangKu/Scrollview").GetComponent<UIScrollView>();


        // Dragged icons are parented under this node. clearDragRootContainer destroys whatever is
        // left here when the window is left.
        _drayRootContainer = transform.Find("Window/DragRoot");
        #region 挂载脚本

        // The warehouse grid, warehouse background, shop grid and skill slot each receive their
        // behaviour component once, here.
        transform.Find("Window/CangKu/Scrollview/CangKuGrid").gameObject.AddComponent<CangKuGridObj>();
        transform.Find("Window/CangKu/CangKuBG").gameObject.AddComponent<CangKuBGObj>();
        transform.Find("Window/JunXuGuan/Scrollview/JunXuGuanGrid").gameObject.AddComponent<JunXuGuanObj>();

        transform.Find("PropContainer/SkillSlotGrid/SkillSlotItem").gameObject.AddComponent<PropSkillEquipContaninerObj>();
        #endregion


        transBoxContainer = transform.Find("OpenBoxWindow");
        // Centres the box preview window so the fixed model pose used in OnReceiveOpenProp is
        // measured from a known origin.
        transBoxContainer.localPosition = new Vector3(0f, 0f, 0f);
        _camPropPrev = transBoxContainer.Find("Camera").GetComponent<Camera>();
        _camPropPrev.cullingMask = 131072;


        // Each child of the equipment grid is tagged with its sibling order as EquipIndex, so the
        // hierarchy order decides slot numbers. For example, the third child gets index 2.
        // updateEquippedPropList and GetEquipIndex read these indexes back.
        for (int i = 0; i < _equippedPropGrid.transform.childCount; i++)
        {
            PropEquipContainerObj content = _equippedPropGrid.transform.GetChild(i).gameObject.AddComponent<PropEquipContainerObj>();
            content.EquipIndex = (byte)i;
        }

        // The close button calls onCloseWindow, which asks the main menu to go back instead of
        // hiding this object directly.
        EventDelegate.Add(_btnClose.onClick, onCloseWindow);
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }
    /// <summary>
    /// Counts are snapshotted first, so later purchase animations start from the values the window
    /// opened with. The lists are then filled at once, because the change event only fires on later
    /// changes.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        initCurIndexPrePropNum();
        // These handlers are added on every opening. OnNavigatedFrom assigns null to the event,
        // which removes these handlers together with any others on it.
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnChangePlayerOwnedPropComplete += updateCangKuPropList;
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnChangePlayerOwnedPropComplete += updateEquippedPropList;
        updateEquippedPropList();
        updateCangKuPropList();
        updatePropShopList();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);

        // The guide hook runs after the lists exist, so any guide step it starts can refer to the
        // built rows.
        if (BeginGuideOnOpenPropWindow != null)
        {
            BeginGuideOnOpenPropWindow.Execute();
            BeginGuideOnOpenPropWindow = null;
        }
    }

    /// <summary>
    /// Leaving the window destroys the warehouse and shop rows, which are rebuilt on the next
    /// opening, and clears the drag root. The equip slots are not cleared here;
    /// updateEquippedPropList clears them when it next rebuilds.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnChangePlayerOwnedPropComplete = null;
        _cangKuGrid.ClearChilddren();
        _junXuGuanGrid.ClearChilddren();
        clearDragRootContainer();
        base.OnNavigatedFrom(navigateToArgs);

        if (EndGuideOnBtnGoBack != null)
        {
            EndGuideOnBtnGoBack.Execute();
            EndGuideOnBtnGoBack = null;
        }
    }
    /// <summary>
    /// 初始化当前装备装备栏道具数量。防止数据会服务器数据不一致。增强用户体验。
    /// </summary>
    public void initCurIndexPrePropNum()
    {
        // All four counts are reset to zero first, so a slot with nothing equipped keeps zero
        // instead of a stale value.
        _preBuffProp0Num = 0;
        _preBuffProp1Num = 0;
        _preBuffProp2Num = 0;
        _preSkillPropNum = 0;

        // Stores the raw PropCount of each equipped prop by its slot: indexes 0 to 2 are buff
        // slots, and 4 counts only the current tank's skill prop. Other indexes are ignored. If
        // two equipped props share an index, the later one in the list wins.
        foreach (IProp propInfo in GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Where(p => p.IsEquipped == true).ToList())
        {
            switch (propInfo.EquipIndex)
            {
                case 0:
                    _preBuffProp0Num = propInfo.PropCount;
                    break;
                case 1:
                    _preBuffProp1Num = propInfo.PropCount;
                    break;
                case 2:
                    _preBuffProp2Num = propInfo.PropCount;
                    break;
                case 4:
                    // A skill prop for another tank can also sit at index 4. It is skipped so the
                    // snapshot matches the count shown in the skill slot.
                    if (propInfo is PropSkillItem && ((propInfo as PropSkillItem).isCurTankSkillProp()))
                    {
                        _preSkillPropNum = propInfo.PropCount;
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 关闭窗口。
    /// </summary>
    private void onCloseWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    #region 更新道具纲目

    /// <summary>
    /// 更新仓库道具列表。
    /// </summary>
    private void updateCangKuPropList()
    {
        // The "no list" label appears only when isCangKuPropExist finds nothing to list. For
        // example, an empty prop list hides every row and shows the label.
        _labelNoList.gameObject.SetActive(!isCangKuPropExist());

        _cangKuGrid.ClearChilddren();
        // The grid component is switched off and each row is placed by hand. Row n goes to y =
        // -cellHeight * n; with a cellHeight of 100, the third listed row sits at y = -200.
        _cangKuGrid.enabled = false;
        List<IProp> playerOwnedPropList = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList;      //玩家拥有的所有道具
        int num = 0;
        GameObject propInfoItem = _cangKuGrid.GetGameParam("PropListItem") as GameObject;
        for (int i = 0; i < playerOwnedPropList.Count; i++)
        {
            IProp propInfo = playerOwnedPropList[i];
            // A prop is listed when it is not equipped, or when it is equipped but holds more than
            // MaxEquipNum. For example, a count of 7 with a max of 5 appears both in a slot and
            // here.
            if (!propInfo.IsEquipped || propInfo.PropCount > propInfo.MaxEquipNum)
            {
                GameObject _obj = GameObject.Instantiate(propInfoItem) as GameObject;
                _obj.transform.parent = _cangKuGrid.transform;
                _obj.transform.localPosition = new Vector3(0, -1f * _cangKuGrid.cellHeight * num, 0);
                _obj.transform.localScale = Vector3.one;
                _obj.transform.localRotation = Quaternion.identity;
                UICangKuPropItemInfo uiDaoJvInfo = _obj.gameObject.AddComponent<UICangKuPropItemInfo>();
                uiDaoJvInfo.PropInfo = propInfo;
                // PropInfo must be assigned before Init so the row can read the prop it displays.
                uiDaoJvInfo.Init();

                num++;
            }
        }
        // Resets the scroll view after rebuilding so the list starts at its top.
        _cangkuScrollView.ResetPosition();
    }

    /// <summary>
    /// Uses the same condition as the loop in updateCangKuPropList and stops at the first prop that
    /// would be listed. An empty list returns false.
    /// </summary>
    private bool isCangKuPropExist()
    {
        bool isShow = false;
        List<IProp> propList = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList;

        foreach (IProp prop in propList)
        {
            if (prop.IsEquipped)
            {
                if (prop.PropCount > prop.MaxEquipNum)
                {
                    isShow = true;
                    break;
                }
            }
            else
            {
                isShow = true;
                break;
            }

        }
        return isShow;
    }

    /// <summary>
    /// 更新装备道具列表
    /// </summary>
    private void updateEquippedPropList()
    {
        //先清空装备容器里面的道具。
        foreach (Transform propEquipItem in _equippedPropGrid.transform)
        {
            // GameObject.Destroy takes effect at the end of the frame, so the old icons still
            // exist while the new ones are added below.
            foreach (Transform propIconItem in propEquipItem)
            {
                GameObject.Destroy(propIconItem.gameObject);
            }
        }

        // Cleared together with the icons, so the list only ever refers to icons built in this
        // pass.
        DaoJvDragList.Clear();

        List<IProp> equippedPropList = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Where(p => p.IsEquipped == true).ToList();       //玩家己装备的道具。
        GameObject propInfoItem = _equippedPropGrid.GetGameParam("DaoJvIcon") as GameObject;
        for (int i = 0; i < _equippedPropGrid.transform.childCount; i++)
        {
            Transform propEquipItem = _equippedPropGrid.GetChild(i);
            byte equipIndex = propEquipItem.GetComponent<PropEquipContainerObj>().EquipIndex;

            // Takes the first equipped prop carrying this slot's index. A slot with no match stays
            // empty.
            IProp propInfo = equippedPropList.Find(p => p.EquipIndex == equipIndex); //查找当前装备栏索引是否已装备道具。

            if (propInfo != null)       //表示此装备索引格已经装备道具
            {
                GameObject _obj = GameObject.Instantiate(propInfoItem) as GameObject;
                _obj.transform.parent = propEquipItem;
                _obj.transform.localPosition = Vector3.zero;
                _obj.transform.localScale = Vector3.one;
                _obj.transform.localRotation = Quaternion.identity;
                UIPropDragDropItem uiDaoJvDragItem = _obj.AddComponent<UIPropDragDropItem>();
                _obj.AddComponent<PropIconObj>();
                DaoJvDragList.Add(uiDaoJvDragItem);
                uiDaoJvDragItem.PropID = propInfo.PropID;
                // PropID is set before initData so the icon can load that prop's data.
                uiDaoJvDragItem.initData();
            }
        }
        // The skill slot's labels are refreshed on every rebuild of the equipped list.
        initEquipSkillPropInfo();
    }
    /// <summary>
    /// 获得当前可装备的装备格的索引
    /// </summary>
    public void GetEquipIndex(int propID, System.Action<bool, int> onComplete)
    {
        // Reports synchronously through onComplete. An already equipped prop yields (false, -1).
        // Otherwise the slots are walked in hierarchy order, and the first index that no owned
        // prop carries is returned as (true, index). For example, props at indexes 0 and 2 give
        // (true, 1), and all slots taken give (false, -1).
        IProp findProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == propID && p.IsEquipped);

        if (findProp == null)
        {
            for (int i = 0; i < _equippedPropGrid.transform.childCount; i++)
            {
                Transform propEquipItem = _equippedPropGrid.GetChild(i);
                byte equipIndex = propEquipItem.GetComponent<PropEquipContainerObj>().EquipIndex;
                // This search does not filter on IsEquipped, so any owned prop whose EquipIndex
                // matches counts as filling the slot.
                IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.EquipIndex == equipIndex);

                if (prop == null)
                {
                    onComplete.Invoke(true, equipIndex);
                    return;
                }
            }
        }
        onComplete.Invoke(false, -1);
    }
    /// <summary>
    /// 初始化技能道具信息。
    /// </summary>
    private void initEquipSkillPropInfo()
    {
        // The upper label shows skill_ues_times from the current tank's skill template. The icon
        // comes from the resource skill template whose id equals that template's skill_res.
        _lblFreeSkillPropNum.text = GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillTemplete().skill_ues_times.ToString();
        _skillPropIcon.spriteName = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillTemplete().skill_res).skill_icon;
        int skillPropNum = 0;
        // Of the skill props equipped at index 4, only the one belonging to the current tank is
        // counted.
        List<IProp> playerSkillProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Where(p => p.IsEquipped && p.EquipIndex == 4).ToList();   //玩家己装备的超级技能道具。
        for (int i = 0; i < playerSkillProp.Count; i++)
        {
            IProp prop = playerSkillProp[i];
            if ((prop as PropSkillItem).isCurTankSkillProp())
            {
                // Clamped to the slot limit. For example, 8 owned with a MaxEquipNum of 5 shows 5.
                skillPropNum = Mathf.Clamp(prop.PropCount, 0, prop.MaxEquipNum);
                break;
            }
        }
        // Zero leaves the label empty instead of showing "0".
        _lblEquippedSkillPropNum.text = skillPropNum == 0 ? string.Empty : skillPropNum.ToString();
    }
    /// <summary>
    /// 播放道具数量增加动画。
    /// </summary>
    public void playPropNumAnimation(IProp propInfo)
    {
        // Only equipped props animate. The count is clamped to MaxEquipNum before isPlayAnimation
        // compares it with the snapshot. A buff prop animates the LabelNum child of its slot icon
        // as "n/max"; the skill prop animates the skill count label without a limit, signalled by
        // -1.
        if (propInfo != null && propInfo.IsEquipped == true)
        {
            int playerPropCount = Mathf.Clamp(propInfo.PropCount, 0, propInfo.MaxEquipNum);
            isPlayAnimation(playerPropCount, propInfo.EquipIndex, (isPlay, startValue, endValue) =>
            {
                if (isPlay)
                {
                    if (propInfo.isSkillProp() == false)
                    {
                        UIPropDragDropItem uiPropDragDropItem = DaoJvDragList.Find(p => p.PropID == propInfo.PropID);
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartCoroutine(playPropNumChangeAnimation(uiPropDragDropItem.transform.Find("LabelNum").transform, startValue, endValue, uiPropDragDropItem.propInfo.MaxEquipNum));
                    }
                    else if (propInfo.isSkillProp())
                    {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartCoroutine(playPropNumChangeAnimation(_lblEquippedSkillPropNum.transform, startValue, endValue, -1));
                    }
                    // Takes a new snapshot after starting the animation, so the next purchase
                    // counts up from the new total, not the old one.
                    initCurIndexPrePropNum();
                }
            });
        }
    }
    /// <summary>
    /// 执行购买成功后变更数量动画。
    /// </summary>
    /// <param name="transPlay">特效播放窗口</param>
    /// <param name="startValue">开始数量</param>
    /// <param name="endValue">结束数量</param>
    /// <param name="maxUseLimit">最大使用上限</param>
    private System.Collections.IEnumerator playPropNumChangeAnimation(Transform transPlay, int startValue, int endValue, int maxUseLimit)
    {
        // Scales the label from 1 to 2 over one second and turns off the parent's collider. It
        // then counts up by one every 0.1 seconds, reverses the scale and turns the collider back
        // on. For example, start 3, end 6 and limit 10 show "4/10", "5/10" and "6/10". If the end
        // value is not above the start, no text changes.
        if (transPlay)
        {
            UILabel lblContent = transPlay.transform.GetComponent<UILabel>();
            TweenScale tweenScale = transPlay.transform.GetComponent<TweenScale>();
            tweenScale.from = new Vector3(1, 1, 1);
            tweenScale.to = new Vector3(2, 2, 2);
            tweenScale.duration = 1f;
            tweenScale.PlayForward();

            // Turning off the parent's collider blocks taps on the slot while the count is still
            // climbing.
            if (transPlay.parent.gameObject.collider)
            {
                transPlay.parent.gameObject.collider.enabled = false;
            }
            while (endValue > startValue)
            {
                startValue = startValue + 1;
                if (lblContent)
                {
                    if (maxUseLimit != -1)
                    {
                        lblContent.text = string.Format("{0}/{1}", startValue.ToString(), maxUseLimit.ToString());
                    }
                    else
                    {
                        lblContent.text = startValue.ToString();
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            if (tweenScale)
            {
                tweenScale.PlayReverse();
            }
            // transPlay is tested again because its object may have been destroyed during the
            // waits.
            if (transPlay && transPlay.parent.gameObject.collider)
            {
                transPlay.parent.gameObject.collider.enabled = true;
            }
        }
    }
    /// <summary>
    /// 道具商店的道具
    /// </summary>
    private void updatePropShopList()
    {
        // Every template with sell_or_not equal to 1 becomes a prop with count 0. Templates that
        // CreateProp returns null for are dropped.
        List<IProp> propList = new List<IProp>();
        List<Net.Model.t_item_templete> tankItemPropList = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Where(p => p.sell_or_not == 1).ToList(); //可供出售的道具。
        for (int i = 0; i < tankItemPropList.Count; i++)
        {
            Net.Model.t_item_templete t = tankItemPropList[i];
            IProp propInfo = PropBase.CreateProp(t.id, 0);
            if (propInfo != null)
            {
                propList.Add(propInfo);
            }
        }

        List<IProp> propPriorityList = new List<IProp>();       //对军需官列表排序

        // The three AddRange calls order the shop: non-skill props first, then the current tank's
        // skill props, then other tanks' skill props. Each group keeps the template table's order.
        propPriorityList.AddRange(propList.Where(p => !p.isSkillProp()));
        propPriorityList.AddRange(propList.Where(p => p.isSkillProp() && (p as PropSkillItem).isCurTankSkillProp()));
        propPriorityList.AddRange(propList.Where(p => p.isSkillProp() && !((p as PropSkillItem).isCurTankSkillProp())));

        // Rows are added without clearing the grid first; OnNavigatedFrom clears _junXuGuanGrid,
        // and the shown code calls this method only from OnNavigatedTo.
        curSkillTrans = null;
        GameObject localPropInfoItem = _junXuGuanGrid.GetGameParam("PropListItem") as GameObject;
        for (int i = 0; i < propPriorityList.Count; i++)
        {
            IProp propInfo = propPriorityList[i];
            GameObject _obj = GameObject.Instantiate(localPropInfoItem) as GameObject;
            _obj.transform.parent = _junXuGuanGrid.transform;
            _obj.transform.localPosition = new Vector3(0, -1f * _junXuGuanGrid.cellHeight * i, 0);
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localRotation = Quaternion.identity;
            JunXuGuanPropItemInfo junXuGuanPropInfoItem = _obj.AddComponent<JunXuGuanPropItemInfo>();
            junXuGuanPropInfoItem.PropInfo = propInfo;
            junXuGuanPropInfoItem.Init();
            if (propInfo is PropSkillItem && (propInfo as PropSkillItem).isCurTankSkillProp())
            {
                // Remembers the row of the current tank's skill prop. If several qualify, the last
                // one placed is kept.
                curSkillTrans = _obj.transform;
            }
        }
        _junXuGuanScrollView.ResetPosition();
        
        // The row's y value is negated so the list scrolls up to it. For example, a row at index 5
        // with a cellHeight of 100 sits at y = -500, which gives a move of (0, 500, 0). With no
        // such row, the move is zero.
        Vector3 pos = curSkillTrans != null ? new Vector3(0f,-1f*curSkillTrans.transform.localPosition.y,0f) : Vector3.zero;
        if (ShowType == JunXuGuanPropShowType.SkillShow)
        {
            _junXuGuanScrollView.MoveRelative(pos);
        }
    }

    #endregion

    #region 回调返回
    /// <summary>
    /// Ends the loading wait first. On success, an equip runs the guide hook once, and an unequip
    /// runs onPropUnLoadComplete and clears it. In the lobby, the lists are rebuilt and the skill
    /// tip's completion hook runs once. On failure, ResultCode is shown as a dialog word id.
    /// </summary>
    public void OnReceiveDaoJvEquipment(ScDaoJvEquipmentInfo scDaoJvEquipmentInfo)
    {
        WaitLoadingTask.EndLoading();
        if (scDaoJvEquipmentInfo.IsSuccess)
        {
            if (scDaoJvEquipmentInfo.IsEquipment)
            {
                if (BeginGuideOnEquipSucceed != null)
                {
                    BeginGuideOnEquipSucceed.Execute();
                    BeginGuideOnEquipSucceed = null;
                }
            }
            else
            {
                onPropUnLoadComplete.Execute();
                onPropUnLoadComplete = null;
            }

            if (GameSystem.Instance.CurrentGameState == GameState.Lobby)
            {
                updateCangKuPropList();
                updateEquippedPropList();
                // A new snapshot is taken after the rebuild, so moving props between slots is not
                // later mistaken for a purchase increase.
                initCurIndexPrePropNum();
                if (SkillPropEquipTipsController.OnReceiveSkillEquipedComplete != null)
                {
                    SkillPropEquipTipsController.OnReceiveSkillEquipedComplete.Execute();
                    SkillPropEquipTipsController.OnReceiveSkillEquipedComplete = null;
                }
            }

        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(scDaoJvEquipmentInfo.ResultCode, DialogButtons.OK);
        }
    }

    /// <summary>
    /// Slot counts taken by initCurIndexPrePropNum: the skill slot (index 4) and the three buff
    /// slots (indexes 0 to 2).
    /// </summary>
    private int _preSkillPropNum = 0;       //前装备技能道具数量。
    private int _preBuffProp0Num = 0;		//前装备辅助道具0数量。
    private int _preBuffProp1Num = 0;		//前装备辅助道具1数量。
    private int _preBuffProp2Num = 0;		//前装备辅助道具2数量。

    /// <summary>
    /// 判定是否可以执行道具的增加动画。
    /// </summary>
    private void isPlayAnimation(int playerPropCount, int equipIndex, System.Action<bool, int, int> onComplete)
    {
        // Invokes onComplete once, synchronously, with the chosen slot's snapshot as the start
        // value. isPlay is true only on a strict increase. For example, snapshot 2 and count 5
        // give (true, 2, 5). Any other index gives (false, 0, count).
        bool isPlay = false;
        int startValue = 0;
        switch (equipIndex)
        {
            case 0:
                startValue = _preBuffProp0Num;
                isPlay = startValue < playerPropCount;
                break;
            case 1:
                startValue = _preBuffProp1Num;
                isPlay = startValue < playerPropCount;
                break;
            case 2:
                startValue = _preBuffProp2Num;
                isPlay = startValue < playerPropCount;
                break;
            case 4:
                startValue = _preSkillPropNum;
                isPlay = startValue < playerPropCount;
                break;
            default:
                break;
        }
        onComplete.Invoke(isPlay, startValue, playerPropCount);
    }

    /// <summary>
    /// One-shot hooks read by the reply handlers. OnBuyPropCompleteEquip replaces the skill-equip
    /// tip after a buy in the open window. onPropUnLoadComplete runs on a successful unequip.
    /// onTimeJumpBuySucceed runs on every successful buy.
    /// </summary>
    public System.Action OnBuyPropCompleteEquip;
    public System.Action<IProp> OnBuyCompletePlayAnimation;
    public System.Action onPropUnLoadComplete;
    public System.Action onTimeJumpBuySucceed;

    /// <summary>
    /// 服务器购买更多道具成功。
    /// </summary>
    public void OnReceivecDaoJvBuy(ScDaoJvBuyInfo scDaoJvBuyInfo)
    {
        // IsSuccess is an integer flag, and 1 means success. Any other value only ends the loading
        // wait.
        WaitLoadingTask.EndLoading();
        if (scDaoJvBuyInfo.IsSuccess == 1)
        {
            IProp propInfo = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == scDaoJvBuyInfo.DaoJvTempleteID);
            if (propInfo != null)
            {
                // DaoJvCount is stored as the new total, not added to the old count.
                propInfo.PropCount = scDaoJvBuyInfo.DaoJvCount;
            }
            else
            {
                PropBase prop = PropBase.CreateProp(scDaoJvBuyInfo.DaoJvTempleteID, scDaoJvBuyInfo.DaoJvCount);
                if (prop != null)
                {
                    // The list receives a second CreateProp result; the first one only tests that
                    // the template id yields a prop.
                    GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Add(PropBase.CreateProp(scDaoJvBuyInfo.DaoJvTempleteID, scDaoJvBuyInfo.DaoJvCount));   //直接添加道具信息。
                }
            }

            if (onTimeJumpBuySucceed != null)
            {
                onTimeJumpBuySucceed.Execute();
                onTimeJumpBuySucceed = null;
            }

            // The UI is refreshed only while the lobby is the current state and this window is
            // active. The stored counts above are updated either way.
            if (GameSystem.Instance.CurrentGameState == GameState.Lobby && GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.gameObject.IsActive())
            {
                updateCangKuPropList();
                updateEquippedPropList();
                // propInfo is the prop found before the purchase. For a newly created prop it is
                // null, and playPropNumAnimation then does nothing.
                playPropNumAnimation(propInfo);
                if (OnBuyPropCompleteEquip != null)
                {
                    OnBuyPropCompleteEquip();
                    OnBuyPropCompleteEquip = null;
                }
                else
                {
                    IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == scDaoJvBuyInfo.DaoJvTempleteID);
                    // The prop is looked up again so a newly added prop is also found. The tip
                    // opens only for the current tank's skill prop when it is not yet equipped.
                    isShowEquipSkillPropTip(prop, (isShowEquipTip, prop_) =>
                    {
                        if (isShowEquipTip)
                        {
                            SkillPropEquipTipsController.showEquipSkillPropTip(prop_);
                        }
                    });
                }
            }
            // Analytics are sent for every successful buy, whether or not the window is showing.
            SendPropBuyCount(scDaoJvBuyInfo);
        }
    }

    private void SendPropBuyCount(ScDaoJvBuyInfo daojvInfo)
    {
        // An item_type of 3 is reported under the skill events, and every other type under the
        // prop events. The diamond cost is DaoJvCount times the template's diamond price; for
        // example, 3 × 20 gives 60. This reads the same DaoJvCount field that OnReceivecDaoJvBuy
        // stores as the owned count.
        Net.Model.t_item_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == daojvInfo.DaoJvTempleteID);
        if (temp != null)
        {
            if (temp.item_type == 3)
            {
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Buy_Skill_Count, TalkDataEventOperation.Skill_Type, ((TalkDataEventOperation)temp.id).ToString(), ((TalkDataEventOperation)temp.id).ToString(), daojvInfo.DaoJvCount);
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Buy_Skill_CostDiamonds, ((TalkDataEventOperation)temp.id).ToString(), daojvInfo.DaoJvCount * temp.diamond);
            }
            else
            {
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Buy_Daojv_Count, TalkDataEventOperation.Daojv_Type, ((TalkDataEventOperation)temp.id).ToString(), ((TalkDataEventOperation)temp.id).ToString(), daojvInfo.DaoJvCount);
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Buy_Daojv_CostDiamonds, ((TalkDataEventOperation)temp.id).ToString(), daojvInfo.DaoJvCount * temp.diamond);
            }
        }
    }
    /// <summary>
    /// 收到服务器道具出售反馈。
    /// </summary>
    public void OnReceiveDaoJvSale(ScDaoJvSaleInfo info)
    {
        // DaoJvCount is the count left after the sale. Zero removes the prop from the owned list,
        // and any other value overwrites its count. Only the warehouse list is rebuilt.
        if (info.isSuccess == 1)
        {
            IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == info.DaoJvTempleteID);
            if (info.DaoJvCount == 0)
            {
                GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Remove(prop);
            }
            else
            {
                prop.PropCount = info.DaoJvCount;
            }
            updateCangKuPropList();
        }
        else
        {
            Logger.Log("出售道具失败！");
        }
    }

    /// <summary>
    /// 判定是否弹出装备技能道具提示。
    /// </summary>
    private void isShowEquipSkillPropTip(IProp propInfo, System.Action<bool, IProp> isShowEquipTip)
    {
        // The callback gets true only for the current tank's skill prop when it is not equipped,
        // and false for other skill props. For a non-skill prop the callback is never invoked.
        if (propInfo is PropSkillItem)
        {
            //判定是否为当前坦克技能道具。
            if ((propInfo as PropSkillItem).isCurTankSkillProp())
            {
                //判定此时技能道具是否账号已经装备的道具。
                if (propInfo.IsEquipped == false)
                {
                    isShowEquipTip(true, propInfo);
                }
                else
                {
                    isShowEquipTip(false, propInfo);
                }
            }
            else
            {
                isShowEquipTip(false, propInfo);
            }
        }
    }
    #endregion

    #region 拖拽到指定容器内

    private Transform _drayRootContainer;
    private void clearDragRootContainer()
    {
        // The children are destroyed at the end of the frame, so they still exist during the rest
        // of this frame.
        if (_drayRootContainer.childCount > 0)
        {
            foreach (Transform child in _drayRootContainer.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
    #endregion

    /// <summary>
    ///收取开箱子后的奖励。
    /// </summary>
    public void OnReceiveOpenProp(bool _isSucceed, int openPropID, List<AwardsInfo> awardInfoList)
    {
        // Ends the loading wait. On success, the box model is loaded asynchronously from the
        // template's mod_res. When it arrives, it is shown in the preview at a fixed pose and the
        // award coroutine starts. Analytics are sent in the same callback even if the load fails.
        WaitLoadingTask.EndLoading();

        if (_isSucceed)
        {
            loadBoxModel(openPropID, (isSucceed, propObj) =>
            {
                if (isSucceed)
                {
                    transBoxContainer.gameObject.SetActive(true);
                    GameObject _obj = GameObject.Instantiate(propObj) as GameObject;
                    _obj.transform.parent = _camPropPrev.transform;
                    _obj.transform.localPosition = new Vector3(-4f, 164.70f, 2477f);
                    _obj.transform.localEulerAngles = new Vector3(25f, -143f, 16f);
                    LocalScaleManager localScaleManager = _obj.AddComponent<LocalScaleManager>();
                    localScaleManager.UpdateLocalScale();
                    // The model is moved onto layer 17 and its effect is set to play at once and
                    // destroy itself when finished.
                    NGUITools.SetLayer(_obj.gameObject, 17);
                    EffectController effect = _obj.GetComponent<EffectController>();
                    if (effect != null)
                    {
                        effect.IsPlayOnStart = true;
                        effect.IsAutoDestroy = true;
                        effect.Play();
                    }

                    // Started on this component, so the award window opens three seconds after the
                    // model appears.
                    StartCoroutine(showBoxAward(awardInfoList));

                }
                SendOpenBoxMessage(openPropID, awardInfoList);
            });
        }
    }
    private void SendOpenBoxMessage(int openPropID, List<AwardsInfo> awardInfoList)
    {
        // Sends the open event first. The event type defaults to the gold box and switches to the
        // silver box only for the silver drop id.
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.OpenBox, TalkDataEventOperation.OpenBoxType, ((TalkDataEventOperation)openPropID).ToString());
        TalkingDataEvent td = TalkingDataEvent.OpenGoldBox;
        switch ((TalkDataEventOperation)openPropID)
        {
            case TalkDataEventOperation.BattleDrop_GoldBox:
                td = TalkingDataEvent.OpenGoldBox;
                break;
            case TalkDataEventOperation.BattleDrop_SliverBox:
                td = TalkingDataEvent.OpenSliverBox;
                break;
        }
        // The awards the code treats as gold (TypeID 10) and diamonds (TypeID 11) are each
        // reported, with 0 when absent, so both events are always sent.
        AwardsInfo goldInfo = awardInfoList.Find(p => p.AwardType == AwardType.Property && p.TypeID == 10);
        int goldNum = goldInfo == null ? 0 : goldInfo.Number;
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(td, TalkDataEventOperation.PropType_Coins, goldNum);

        AwardsInfo diamodInfo = awardInfoList.Find(p => p.AwardType == AwardType.Property && p.TypeID == 11);
        int diamodNum = diamodInfo == null ? 0 : diamodInfo.Number;
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(td, TalkDataEventOperation.PropType_Diamods, diamodNum);


        // Prop and chip rewards send one event per unit. For example, a Number of 3 sends three
        // events for that TypeID.
        List<AwardsInfo> daojvInfo = awardInfoList.Where(p => p.AwardType == AwardType.DaoJv).ToList();
        for (int i = 0; i < daojvInfo.Count; i++)
        {
            for (int j = 0; j < daojvInfo[i].Number; j++)
            {
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(td, TalkDataEventOperation.PropType_DaoJv, daojvInfo[i].TypeID.ToString());
            }
        }

        List<AwardsInfo> chipInfo = awardInfoList.Where(p => p.AwardType == AwardType.Chip).ToList();
        for (int i = 0; i < chipInfo.Count; i++)
        {
            for (int j = 0; j < chipInfo[i].Number; j++)
            {
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(td, TalkDataEventOperation.PropType_Chip, chipInfo[i].TypeID.ToString());
            }
        }
    }
    private void loadBoxModel(int propID, System.Action<bool, UnityEngine.Object> onComplete)
    {
        // If no template matches propID, onComplete is never called, so neither the model nor the
        // analytics follow.
        Net.Model.t_item_templete propTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == propID);
        if (propTemplete != null)
        {
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(propTemplete.mod_res, null, (isSucceed, obj) =>
            {
                onComplete.Invoke(isSucceed, obj);
            }, true);
        }
    }
    private System.Collections.IEnumerator showBoxAward(List<AwardsInfo> awardList)
    {
        // Because this coroutine runs on this component, deactivating the window during the wait
        // stops it, and the award window is not shown.
        yield return new WaitForSeconds(3f);    //显示3秒钟礼品箱。
        transBoxContainer.gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(awardList, Extensions.Translate("get_reward"));     //显示奖励窗口。
    }
}
