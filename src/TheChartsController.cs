/*
 * Drives a lobby rankings screen with five tabs (ladder, honor, legion, global and level), each
 * tied to a RankMode value in CurrentRankMode. Clicking a tab clears the previous tab's grid,
 * switches the visible panels, fills the season header, and then either redraws from cached
 * PlayerRankingInfo lists or asks the server for fresh data. The server reply comes back through
 * OnReceiveRankingList, which is set to fillData only while the screen is navigated to. fillData
 * builds one row per cached entry through fillGridData and fills the player's own footer row. A
 * coroutine builds the ladder tier description popup once per visit, and Update refreshes the
 * season countdown every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TheChartsController : LobbyMenuBase 
{
	/// <summary>
	/// Cooldown in seconds used by isDuringTheTimeInterval: a tab whose list was fetched less than
	/// this long ago is redrawn from the cache instead of being requested again.
	/// </summary>
	private int timeInterval = 10;

    private UILabel _lblMilitrayRankBuff;

    // 排行榜规则说明弹窗相关
    private Transform _tfRuleWindow;

    private UIButton _btnRuleOk;

    private UILabel _lblRuleContent;

    #region 左侧菜单

    /// <summary>
    /// Tab buttons; each one's click handler is bound in OnInitMenu to the matching view…Rank
    /// method.
    /// </summary>
    private UIButton _btnLadder;

    private UIButton _btnHonor;

    private UIButton _btnLeigon;

    private UIButton _btnQuanQu;

    private UIButton _btnLevel;

    private UIButton _btnRuleDescription;

	private UIButton _btnClose;
	
	#endregion

    #region  天梯段位

    /// <summary>
    /// Root panel for the ladder tab. setTabState shows it only in LadderRank mode and hides
    /// _tfOtherRank at the same time.
    /// </summary>
    private Transform _tfLadderStandings;

    // 当前段位相关
    /// <summary>
    /// 天梯大组图标
    /// </summary>
    private UITexture _spLadderGroupIcon;

    /// <summary>
    /// 天梯段位级别图标
    /// </summary>
    private UITexture _spLadderLevelIcon;

    private UILabel _lblDuanWeiLevel;

    private UILabel _lblLadderSeasonCycle;

    // 军功条
    private UILabel _lblLadderProgress;

    private UIProgressBar _pbLadderProgress;

    // 天梯赛段位奖励
    private UISprite _spLadderAwardIcon;

    private UILabel _lblLadderAwardNum;

    // 天梯段位排行榜
    private UIScrollView _svLadderArea;

    private UIGrid _gbLadderArea;

    // 我	
    private Transform _tfOwnLadderInfo;

    private UILabel _lblOwnLadderRank;

    private UILabel _lblOwnLadderLevel;

    private UILabel _lblOwnLadderName;

    private UILabel _lblOwnLadderDuanWei;

    private UILabel _lblOwnLadderJunGong;

    // 天梯段位说明
    private Transform _tfTianTiDescription;

    private UIGrid _gdTianTiDescription;

    private UIButton _btnTianTiDescription;

    #endregion 

    #region 军衔／军团／全球／等级排行榜
    /// <summary>
    /// Shared root panel for the honor, legion, global and level tabs; each of these tabs shows its
    /// own title/foot child under it.
    /// </summary>
    private Transform _tfOtherRank;

    // 当前段位相关
    /// <summary>
    /// 军衔大组图标
    /// </summary>
    private UISprite _spGroupIcon;

    private UISprite _spLevelIcon;

    // 军衔段位弹窗
    private Transform _tfGropIntroduction;

    private UIButton _btnIntroductionClose;

    // 赛季结束倒计时
    private UILabel _lblOtherSeasonCountdoun;

    // 军功条
    private UILabel _lblHonorProgress;

    private Transform _transProgress;

    private UIProgressBar _pbHonorProgress;

    // 增益系数
    private UILabel _lblBuffDes;

    private Transform _tfOtherAward;

    // 赛季奖励相关
    private UISprite _spOtherSeasonAwardIcon;

    private UILabel _lblOtherSeasonAwardNum;

    private Transform _tfHonorTitleAndFoot;

    private Transform _tfLegionTitleAndFoot;

    private Transform _tfQuanQuTitleAndFoot;

    private Transform _tfLevelTitleAndFoot;

    // 军团排行榜集体部分
    private UILabel _lblSelfNoLegion;

    private Transform _transSelfLegionInfo;

    // 军功，军团，全球排行榜公用

    private UIScrollView _scrollViewOther;

    private UIGrid _gridOther;

    /// <summary>
    /// Created on first access, so readers of the property never get null.
    /// </summary>
    private List<TankInfo> _viewTankInfoList;
    public List<TankInfo> ViewTankInfoList
    {
        get
        {
            if (_viewTankInfoList == null)
            {
                _viewTankInfoList = new List<TankInfo>();
            }

            return _viewTankInfoList;
        }
    }

    /// <summary>
    /// Lazily created on first access, in the same way as ViewTankInfoList.
    /// </summary>
    private List<ViewTankInfo> _tankViewList;
    public List<ViewTankInfo> TankViewList
    {
        get
        {
            if (_tankViewList == null)
            {
                _tankViewList = new List<ViewTankInfo>();
            }

            return _tankViewList;
        }
    }

   
    #endregion

    // 排行榜目标类型
    public RankMode CurrentRankMode = RankMode.LadderRank;

    #region UI ELEMENT

    /// <summary>
    /// Set once loadTiantiDescription has built the tier rows. OnNavigatedFrom clears it and
    /// destroys those rows, so each visit rebuilds them once.
    /// </summary>
    private bool _isLoadTianTiDescription = false;

    #region 初始化

    /// <summary>
    /// Finds every widget by a fixed child path and wires the click handlers. Find returns null for
    /// a path missing from the prefab, so the following GetComponent would throw.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _btnLadder = base.transform.Find(@"Window/Menu/Tab/Tianti").GetComponent<UIButton>();
        _btnHonor = base.transform.Find(@"Window/Menu/Tab/Person").GetComponent<UIButton>();
        _btnLeigon = base.transform.Find(@"Window/Menu/Tab/legion").GetComponent<UIButton>();
        _btnLevel = base.transform.Find(@"Window/Menu/Tab/Level").GetComponent<UIButton>();
        _btnQuanQu = base.transform.Find(@"Window/Menu/Tab/All").GetComponent<UIButton>();
        // Each tab gets a click sound, its view handler, and a UIEventFilterGroup; all five share
        // Group 10.
        _btnLadder.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnHonor.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLeigon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnQuanQu.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLevel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnLadder.onClick, viewLadderRank);
        EventDelegate.Set(_btnHonor.onClick, viewHonorRank);
        EventDelegate.Set(_btnLeigon.onClick, viewLegionRank);
        EventDelegate.Set(_btnQuanQu.onClick, viewQuanQuRank);
        EventDelegate.Set(_btnLevel.onClick, viewLevelRank);
        UIEventFilterGroup ufsTabLadder = _btnLadder.gameObject.AddComponent<UIEventFilterGroup>();
        ufsTabLadder.Group = 10;
        UIEventFilterGroup ufsTabHonor = _btnHonor.gameObject.AddComponent<UIEventFilterGroup>();
        ufsTabHonor.Group = 10;
        UIEventFilterGroup ufsTabLegion = _btnLeigon.gameObject.AddComponent<UIEventFilterGroup>();
        ufsTabLegion.Group = 10;
        UIEventFilterGroup ufsTabQuanQu = _btnQuanQu.gameObject.AddComponent<UIEventFilterGroup>();
        ufsTabQuanQu.Group = 10;
        UIEventFilterGroup ufsTabLevel = _btnLevel.gameObject.AddComponent<UIEventFilterGroup>();
        ufsTabLevel.Group = 10;
        _btnRuleDescription = base.transform.Find(@"Window/Menu/BtnRule").GetComponent<UIButton>();
        // This rule window only gets a close handler and is hidden here. showRankRule opens the
        // shared DescriptionContoller window instead.
        _tfRuleWindow = base.transform.Find("Window/RuleWindow");
        _btnRuleOk = _tfRuleWindow.Find("Window/BtnOK").GetComponent<UIButton>();
        _btnRuleOk.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnRuleOk.onClick, delegate
        {
            _tfRuleWindow.gameObject.SetActive(false);
        });
        _lblRuleContent = _tfRuleWindow.Find("Window/Scrollview/LabelContent").GetComponent<UILabel>();
        _tfRuleWindow.gameObject.SetActive(false);
        _btnRuleDescription.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnRuleDescription.onClick, showRankRule);

		_btnClose = base.transform.Find ("BtnClose").GetComponent<UIButton> ();
		_btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		EventDelegate.Set (_btnClose.onClick, closeWindow);
		
        // The ladder panel starts visible and the other-rank panel starts hidden, which matches
        // the LadderRank default of CurrentRankMode until setTabState runs.
        _tfLadderStandings = base.transform.Find("Window/LadderStandings");
        _tfLadderStandings.gameObject.SetActive(true);

        _spLadderGroupIcon = _tfLadderStandings.Find(@"LadderSeasonInfo/SpLadderIcon").GetComponent<UITexture>();
        _spLadderLevelIcon = _spLadderGroupIcon.transform.Find("SpLevel").GetComponent<UITexture>();
        _lblDuanWeiLevel = _tfLadderStandings.Find("LadderSeasonInfo/LblDuanWeiLevel").GetComponent<UILabel>();
        _lblLadderSeasonCycle = _tfLadderStandings.Find("LadderSeasonInfo/LblSeasonCycle").GetComponent<UILabel>();

        _pbLadderProgress = _tfLadderStandings.Find(@"LadderSeasonInfo/JunGong/ProgressBar").GetComponent<UIProgressBar>();
        _lblLadderProgress = _pbLadderProgress.transform.Find("LabelLevel").GetComponent<UILabel>();
        _lblLadderAwardNum = _tfLadderStandings.Find(@"LadderSeasonInfo/LadderSeasonAward/LblNumber").GetComponent<UILabel>();
        _spLadderAwardIcon = _lblLadderAwardNum.transform.Find("SpIcon").GetComponent<UISprite>();

        _svLadderArea = _tfLadderStandings.Find(@"LadderRank/Body/ScrollView").GetComponent<UIScrollView>();
        _gbLadderArea = _svLadderArea.transform.Find("Grid").GetComponent<UIGrid>();
        
        _tfOwnLadderInfo = _tfLadderStandings.Find("LadderRank/Foot/RankLegion");
        _lblOwnLadderRank = _tfOwnLadderInfo.Find("Table/LblRank").GetComponent<UILabel>();
        _lblOwnLadderLevel = _tfOwnLadderInfo.Find("Table/LblLevel").GetComponent<UILabel>();
        _lblOwnLadderName = _tfOwnLadderInfo.Find("Table/LblName").GetComponent<UILabel>();
        _lblOwnLadderDuanWei = _tfOwnLadderInfo.Find("Table/LblLadder").GetComponent<UILabel>();
        _lblOwnLadderJunGong = _tfOwnLadderInfo.Find("Table/LblMilitary").GetComponent<UILabel>();

        _tfTianTiDescription = base.transform.Find("Window/TianTiDescription");
        _gdTianTiDescription = _tfTianTiDescription.Find("Window/Grid").GetComponent<UIGrid>();
        _btnTianTiDescription = _tfTianTiDescription.Find("Window/BtnClose").GetComponent<UIButton>();
        _tfTianTiDescription.gameObject.SetActive(false);
        // Clicking the ladder tier icon opens the tier description popup that
        // loadTiantiDescription fills.
        UIEventListener.Get(_spLadderGroupIcon.gameObject).onClick = showTianTiDescription;
        EventDelegate.Set(_btnTianTiDescription.onClick, delegate
        {
            _tfTianTiDescription.gameObject.SetActive(false);
        });

        _tfOtherRank = base.transform.Find("Window/OtherRank");
        _tfOtherRank.gameObject.SetActive(false);
        _spGroupIcon = _tfOtherRank.Find("SeasonBar/SpriteGroupIcon").GetComponent<UISprite>();
        UIEventListener.Get(_spGroupIcon.gameObject).onClick = showGroupIntroduction;
        _spLevelIcon = _spGroupIcon.transform.Find("Sprite").GetComponent<UISprite>();
        
        _tfGropIntroduction = _tfOtherRank.Find("SeasonBar/GroupPopupWindow");
        _tfGropIntroduction.gameObject.SetActive(false);
        _btnIntroductionClose = _tfGropIntroduction.Find(@"Window/BtnClose").GetComponent<UIButton>();
        _btnIntroductionClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnIntroductionClose.onClick, closeGroupIntroduction);

        _lblOtherSeasonCountdoun = _tfOtherRank.Find("SeasonBar/LabelSeasonDes").GetComponent<UILabel>();
        _transProgress = _tfOtherRank.Find("SeasonBar/Progress");
        _pbHonorProgress = _tfOtherRank.Find(@"SeasonBar/Progress/ProgressBar").GetComponent<UIProgressBar>();
        _lblHonorProgress = _pbHonorProgress.transform.Find("LabelLevel").GetComponent<UILabel>();

        _lblBuffDes = _tfOtherRank.Find("SeasonBar/Level/LabelBuffDes").GetComponent<UILabel>();
        _tfOtherAward = _tfOtherRank.Find("SeasonBar/LabelAwards");
        _lblOtherSeasonAwardNum = _tfOtherAward.Find("LabelMoney").GetComponent<UILabel>();
        _spOtherSeasonAwardIcon = _lblOtherSeasonAwardNum.transform.Find("SpriteDiamondIcon").GetComponent<UISprite>();
        // Same child path as _lblBuffDes, so both fields refer to one label. The HonorRank branch
        // of initSeasonInfo sets its visibility through both.
        _lblMilitrayRankBuff = _tfOtherRank.Find("SeasonBar/Level/LabelBuffDes").GetComponent<UILabel>();

        // All four title/foot sections start hidden; setTabState turns on only the one for the
        // current mode.
        _tfHonorTitleAndFoot = _tfOtherRank.Find(@"Honor");
        _tfHonorTitleAndFoot.gameObject.SetActive(false);
        _tfLegionTitleAndFoot = _tfOtherRank.Find(@"Legion");
        _tfLegionTitleAndFoot.gameObject.SetActive(false);
        _tfLevelTitleAndFoot = _tfOtherRank.Find(@"Level");
        _tfLevelTitleAndFoot.gameObject.SetActive(false);
        _tfQuanQuTitleAndFoot = _tfOtherRank.Find(@"QuanQu");
        _tfQuanQuTitleAndFoot.gameObject.SetActive(false);
        _lblSelfNoLegion = _tfLegionTitleAndFoot.Find("Foot/LegionOwn/LblNoLegion").GetComponent<UILabel>();
        _lblSelfNoLegion.gameObject.SetActive(false);
        _transSelfLegionInfo = _tfLegionTitleAndFoot.Find("Foot/LegionOwn/Table");

        // One scroll view and grid are shared by the honor, legion, global and level tabs.
        // clearCurGrid and fillData clear the grid before each refill.
        _scrollViewOther = _tfOtherRank.Find(@"ScrollViewClipSeason/ScrollView").GetComponent<UIScrollView>();
        _gridOther = _scrollViewOther.transform.Find(@"Grid").GetComponent<UIGrid>();
    }

    /// <summary>
    /// Spawns a prefab under target and resets its local position, rotation and scale, so the
    /// parent's layout decides where it sits. If obj is not a GameObject, the as cast gives null
    /// and the next line throws.
    /// </summary>
    private GameObject instantiate(UnityEngine.Object obj, Transform target)
    {
        GameObject go = Instantiate(obj) as GameObject;
        go.transform.parent = target;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// 天梯段位列表（静态模板）
    /// </summary>
    /// <returns></returns>
    private IEnumerator loadTiantiDescription()
    {
        // Waits one physics step before building, so the description rows are not created inside
        // OnNavigatedTo itself.
        yield return new WaitForFixedUpdate();
        if (!this._isLoadTianTiDescription)
        {
            // Builds one DuanWei block per duan_grade, in ascending grade order. Inside each block
            // there is one DuanWeiLevel entry per template with that grade, in list order.
            var exploitList = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List;
            // 1.根据段位名称分组
            var elGroup = from p in exploitList
                          group p by p.duan_grade into g
                          orderby g.Key
                          select g;
            // 2.填充
            GameObject objDuanWei = null;
            GameObject objDwLevel = null;
            UITexture uiTexture = null;
            UILabel lblName = null;
            UnityEngine.Object objDuanWeiPref = this._tfTianTiDescription.GetGameParam("DuanWei");
            UnityEngine.Object objDuanWeiLevelPref = this._tfTianTiDescription.GetGameParam("DuanWeiLevel");
            
            foreach (var duanwei in elGroup)
            {
                objDuanWei = instantiate(objDuanWeiPref, this._gdTianTiDescription.transform);
                // 2.1段位的图标
                uiTexture = objDuanWei.transform.Find("Icon").GetComponent<UITexture>();
                // A group's icon and name come from its first template, so every template sharing
                // a duan_grade is expected to carry the same icon_duan and duan_name.
                this.loadMilitaryIcon(duanwei.FirstOrDefault().icon_duan, uiTexture);
                // 2.2段位名称
                lblName = uiTexture.transform.Find("LblName").GetComponent<UILabel>();
                lblName.text = duanwei.FirstOrDefault().duan_name.Translate();
                UIGrid objDuanWeiGrid = objDuanWei.transform.Find("LevelGrid").GetComponent<UIGrid>();
                // 3.填充段位级别
                foreach (var level in duanwei)
                {
                    // Each tier level is placed in its block's LevelGrid. BeginReposition runs
                    // after every added level; the outer grid is repositioned once, after all
                    // blocks are built.
                    objDwLevel = instantiate(objDuanWeiLevelPref, objDuanWeiGrid.transform);
                    // 3.1段位级别的图标
                    uiTexture = objDwLevel.GetComponent<UITexture>();
                    this.loadMilitaryIcon(level.icon_level, uiTexture);
                    // 3.2段位级别的名称
                    lblName = objDwLevel.transform.Find("LblName").GetComponent<UILabel>();
                    lblName.text = level.level_name.Translate();
                    objDuanWeiGrid.BeginReposition();
                }
            }

            this._gdTianTiDescription.BeginReposition();
            this._isLoadTianTiDescription = true;
        }
        
        yield break;
    }

    /// <summary>
    /// Shows the loading indicator and ends it only from the grid's reposition callback, so the
    /// indicator stays up until the tier rows are laid out.
    /// </summary>
    private void showTianTiDescription(GameObject go)
    {
        WaitLoadingTask.BeginLoading(true);
        this._tfTianTiDescription.gameObject.SetActive(true);
        this._gdTianTiDescription.BeginReposition(() => WaitLoadingTask.EndLoading());
    }

    private void closeGroupIntroduction()
    {
        _tfGropIntroduction.gameObject.SetActive(false);
    }

    private void closeRankRule()
    {
        this._tfRuleWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each rank mode opens the shared description window with its own rule text key. None and any
    /// unlisted value open nothing.
    /// </summary>
    private void showRankRule()
    {
        switch (this.CurrentRankMode)
        {
            case RankMode.None:
                break;
            case RankMode.LegionRank:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow(
                    "RuleDescription".Translate(),
                    GameSystem.Instance.ResourseManager.GetGameWordValue("Legion_rank_RuleDescription"));
                break;
            case RankMode.GlobalRank:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow(
                    "RuleDescription".Translate(),
                    GameSystem.Instance.ResourseManager.GetGameWordValue("Quanqu_rank_RuleDescription"));
                break;
            case RankMode.HonorRank:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow(
                    "RuleDescription".Translate(),
                    GameSystem.Instance.ResourseManager.GetGameWordValue("Militray_RuleDescription"));
                break;
            case RankMode.LadderRank:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow(
                    "RuleDescription".Translate(),
                    GameSystem.Instance.ResourseManager.GetGameWordValue("Ladder_rank_RuleDescription"));
                break;
            case RankMode.LevelRank:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow(
                    "RuleDescription".Translate(),
                    GameSystem.Instance.ResourseManager.GetGameWordValue("Level_rank_RuleDescription"));
                break;
            default:
                break;
        }
    }

    #endregion

    #region 导航处理

    /// <summary>
    /// Registers fillData as the ranking-list callback before opening the tab, so a server reply to
    /// the request made by the view method fills the grid.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingList = fillData;
        // Re-enters the stored tab through its view method, which clears, switches panels and
        // either fills from cache or requests. RankMode.None matches no case here.
        switch (this.CurrentRankMode)
        {
            case RankMode.LegionRank:
                viewLegionRank();
                break;
            case RankMode.GlobalRank:
                viewQuanQuRank();
                break;
            case RankMode.HonorRank:
                viewHonorRank();
                break;
            case RankMode.LadderRank:
                viewLadderRank();
                break;
            case RankMode.LevelRank:
                this.viewLevelRank();
                break;
        }

        // Started after the tab opens; the coroutine does nothing if the tier rows already exist.
        StartCoroutine(loadTiantiDescription());
    }

    /// <summary>
    /// Closes any open popups and unregisters fillData, so a late server reply after leaving does
    /// not touch this screen's widgets.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
        // 介绍窗口
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.CloseWindow();
        this._tfGropIntroduction.gameObject.SetActive(false);
        this._tfTianTiDescription.gameObject.SetActive(false);

        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingList = null;
        this._isLoadTianTiDescription = false;
        // Destroy is deferred to the end of the frame, so removing children while iterating the
        // transform does not upset the loop. The reset flag makes the next visit rebuild the rows.
        foreach (Transform trans in this._gdTianTiDescription.transform)
        {
            Destroy(trans.gameObject);
        }
    }

    #endregion

    #region RANK VIEW

    // 请求天梯赛排行榜冷却时间内，不请求数据
    private void viewLadderRank()
    {
        // clearCurGrid runs before CurrentRankMode changes, so it clears the grid of the tab being
        // left. For example, going from HonorRank to LadderRank clears _gridOther.
        clearCurGrid();

        CurrentRankMode = RankMode.LadderRank;
        setTabState();
        initSeasonInfo();
        // The cooldown is checked against the ladder tab's own timestamp; each tab keeps a
        // separate last-update time.
        if (isDuringTheTimeInterval(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LastLadderRankUpdateTime ))
        {
            fillData();
        }
        else
        {
            requestData();
        }
    }

    /// <summary>
    /// Picks the grid that belongs to the current mode: _gbLadderArea for LadderRank, _gridOther
    /// for the other four, and none for None.
    /// </summary>
    private void clearCurGrid()
    {
        UIGrid grid = null;
        switch (this.CurrentRankMode)
        {
            case RankMode.None:
                break;
            case RankMode.LegionRank:
                grid = _gridOther;
                break;
            case RankMode.GlobalRank:
                grid = _gridOther;
                break;
            case RankMode.HonorRank:
                grid = _gridOther;
                break;
            case RankMode.LadderRank:
                grid = _gbLadderArea;
                break;
            case RankMode.LevelRank:
                grid = _gridOther;
                break;
            default:
                break;
        }

        // The UnityEngine.Object bool check skips the clear when no grid was chosen.
        if (grid)
        {
            grid.ClearChilddren();
        }
    }

    // 请求军团排行榜冷却时间内，不请求数据
    private void viewLegionRank()
    {
        // Same flow as viewLadderRank, gated on the legion list's last update time.
        clearCurGrid();

        CurrentRankMode = RankMode.LegionRank;
        setTabState();
        initSeasonInfo();
        if (isDuringTheTimeInterval(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LastLegionRankUpdateTime ))
        {
            fillData();
        }
        else
        {
            requestData();
        }
    }

    // 请求全球排行榜冷却时间内，不请求数据
    private void viewQuanQuRank()
    {
        // Same flow as viewLadderRank, but sets RankMode.GlobalRank and uses the global list's
        // timestamp.
        clearCurGrid();

        CurrentRankMode = RankMode.GlobalRank;
        setTabState();
        initSeasonInfo();
        if (isDuringTheTimeInterval(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LastGlobalRankUpdateTime ))
        {
            fillData();
        }
        else
        {
            requestData();
        }
    }

    // 请求军衔排行榜冷却时间内，不请求数据
    private void viewLevelRank()
    {
        // Same flow as viewLadderRank for LevelRank, using the level list's timestamp.
        clearCurGrid();

        CurrentRankMode = RankMode.LevelRank;
        setTabState();
        initSeasonInfo();
        if (isDuringTheTimeInterval(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LastLevelRankUpdateTime))
        {
            fillData();
        }
        else
        {
            requestData();
        }
    }

    // 请求军功排行榜冷却时间内，不请求数据
    private void viewHonorRank()
    {
        // Same flow as viewLadderRank for HonorRank, using the honor list's timestamp.
        clearCurGrid();
        CurrentRankMode = RankMode.HonorRank;
        setTabState();
        initSeasonInfo();
        if (isDuringTheTimeInterval(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LastHonorRankUpdateTime ))
        {
            fillData();
        }
        else
        {
            requestData();
        }
    }

    /// <summary>
    /// Resets all five tabs to BtnTab1 and hides every panel, then highlights one tab and shows
    /// only that mode's panels. With RankMode.None everything stays hidden.
    /// </summary>
    private void setTabState()
    {
        _btnLeigon.normalSprite = "BtnTab1";
        _btnHonor.normalSprite = "BtnTab1";
        _btnQuanQu.normalSprite = "BtnTab1";
        _btnLadder.normalSprite = "BtnTab1";
        _btnLevel.normalSprite = "BtnTab1";
        _tfLadderStandings.gameObject.SetActive(false);
        _tfOtherRank.gameObject.SetActive(false);
        _tfLegionTitleAndFoot.gameObject.SetActive(false);
        _tfQuanQuTitleAndFoot.gameObject.SetActive(false);
        _tfHonorTitleAndFoot.gameObject.SetActive(false);
        _tfLevelTitleAndFoot.gameObject.SetActive(false);
        switch (CurrentRankMode)
        {
            case RankMode.LegionRank:
                _btnLeigon.normalSprite = "BtnTab2";
                _tfOtherRank.gameObject.SetActive(true);
                _tfLegionTitleAndFoot.gameObject.SetActive(true);
                break;
            case RankMode.GlobalRank:
                _btnQuanQu.normalSprite = "BtnTab2";
                _tfOtherRank.gameObject.SetActive(true);
                _tfQuanQuTitleAndFoot.gameObject.SetActive(true);
                break;
            case RankMode.HonorRank:
                _btnHonor.normalSprite = "BtnTab2";
                _tfOtherRank.gameObject.SetActive(true);
                _tfHonorTitleAndFoot.gameObject.SetActive(true);
                break;
            case RankMode.LadderRank:
                _btnLadder.normalSprite = "BtnTab2";
                _tfLadderStandings.gameObject.SetActive(true);
                break;
            case RankMode.LevelRank:
                _btnLevel.normalSprite = "BtnTab2";
                _tfOtherRank.gameObject.SetActive(true);
                _tfLevelTitleAndFoot.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Fills the season header for the current mode and decides which of its parts are visible. It
    /// reads cached season data and templates and sends no request.
    /// </summary>
    private void initSeasonInfo()
    {
        RankingSeasonInfo seasonInfo = null;
        switch (CurrentRankMode)
        {
            // 军衔不显示进度条信息
            case RankMode.LevelRank:
                this._transProgress.gameObject.SetActive(false);
                this._lblBuffDes.gameObject.SetActive(false);
                this._tfOtherAward.gameObject.SetActive(false);
                this._spGroupIcon.gameObject.SetActive(false);
                _lblOtherSeasonCountdoun.gameObject.SetActive(false);
                break;
            // 全球，军团
            case RankMode.LegionRank:
            case RankMode.GlobalRank:
                this._transProgress.gameObject.SetActive(false);
                this._lblBuffDes.gameObject.SetActive(false);
                this._tfOtherAward.gameObject.SetActive(false);
                this._spGroupIcon.gameObject.SetActive(false);
                // Only the countdown is visible for these two tabs. The honor progress bar and
                // text are still filled, but their _transProgress parent stays hidden.
                _lblOtherSeasonCountdoun.gameObject.SetActive(true);
                var t_military_rank = getMilitaryTemplate();
                if (t_military_rank != null)
                {
                    _pbHonorProgress.value = getHonorProgress();

                    _lblHonorProgress.text =
                        (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SeasonHonor.ToString() + @"/" + t_military_rank.end_honor);
                }
                break;
            // 军功
            case RankMode.HonorRank:
                this._lblBuffDes.gameObject.SetActive(true);
                this._tfOtherAward.gameObject.SetActive(true);
                this._spGroupIcon.gameObject.SetActive(true);
                _lblOtherSeasonCountdoun.gameObject.SetActive(true);
                var military = getMilitaryTemplate();
                if (military != null)
                {
                    // military_group picks one of five group sprites; any other value leaves the
                    // previous sprite name in place.
                    switch ((MilitaryGroup)military.military_group)
                    {
                        case MilitaryGroup.QingTong:
                            _spGroupIcon.spriteName = "RankQingTong";
                            break;
                        case MilitaryGroup.BaiYin:
                            _spGroupIcon.spriteName = "RankBaiYin";
                            break;
                        case MilitaryGroup.HuangJin:
                            _spGroupIcon.spriteName = "RankHuangJin";
                            break;
                        case MilitaryGroup.BaiJin:
                            _spGroupIcon.spriteName = "RankBaiJin";
                            break;
                        case MilitaryGroup.ZuanShi:
                            _spGroupIcon.spriteName = "RankZuanShi";
                            break;
                        default:
                            break;
                    }
                    _spLevelIcon.spriteName = string.Format("Rank{0}", military.military_level);

                    // reward has the form type:amount. The amount text is shown as given, and the
                    // type number is parsed and cast to RankRewardType to pick the icon. A reward
                    // without a colon or with a non-numeric type throws here.
                    var awards = military.reward.Split(':');
                    _lblOtherSeasonAwardNum.text = awards[1];
                    switch ((RankRewardType)(int.Parse(awards[0])))
                    {
                        case RankRewardType.Diamond:
                            _spOtherSeasonAwardIcon.spriteName = "IconDrill";
                            break;
                        case RankRewardType.Coin:
                            _spOtherSeasonAwardIcon.spriteName = "IconGold";
                            break;
                    }

                    _spGroupIcon.gameObject.SetActive(true);
                    _transProgress.gameObject.SetActive(true);
                    _pbHonorProgress.value = getHonorProgress();
                    _lblHonorProgress.text = (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SeasonHonor.ToString() + @"/" + military.end_honor);
                }
                else
                {
                    this._tfOtherAward.gameObject.SetActive(false);
                    _transProgress.gameObject.SetActive(false);
                    _spGroupIcon.gameObject.SetActive(false);
                }

                // Like getMilitaryTemplate, this checks for the HonorRank entry in
                // DicRankingSeasonInfo before indexing it.
                var militaryDescription = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.Keys.Contains(RankMode.HonorRank) ? GameSystem.Instance.ResourseManager.BaseData.t_military_rank_templete_List.Find(p =>
                    p.id == GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo[RankMode.HonorRank].MaxMilitaryID) : null;
                // 增益系数
                if (militaryDescription != null)
                {
                    float hpPercent = militaryDescription.add_hp_percent * 0.01f;
                    float attPercent = militaryDescription.add_att_percent * 0.01f;
                    _lblMilitrayRankBuff.text =
                        string.Format("{0}+{1}% {2}+{3}%", "Label_Health1".Translate(), hpPercent, "Label_GongJi1".Translate(),
                            attPercent);
                    _lblMilitrayRankBuff.gameObject.SetActive(true);
                }
                else
                {
                    _lblMilitrayRankBuff.gameObject.SetActive(false);
                }
                break;
            // 天梯赛
            case RankMode.LadderRank:
                // The ladder tab shows its own panel, so the progress, countdown and other-rank
                // widgets touched here sit under the hidden _tfOtherRank.
                _transProgress.gameObject.SetActive(false);
                _lblOtherSeasonCountdoun.gameObject.SetActive(true);
                // The season cycle text is set only when ladder season info exists; otherwise the
                // label keeps its previous text.
                if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.Keys.Contains(RankMode.LadderRank))
                {
                    seasonInfo = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo[RankMode.LadderRank];
                    _lblLadderSeasonCycle.text = string.Format("Ladder_AwardCycles".Translate(), seasonInfo.BegionTime.Month, seasonInfo.BegionTime.Day,
                        seasonInfo.EndTime.Month, seasonInfo.EndTime.Day);
                }

                // The player's current tier comes from JunGongTemplateID. If no template matches,
                // the tier name, icons, progress and award are left as they were.
                var t_exploit_templete = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p =>
                    p.id == GameSystem.Instance.PlayerInfo.JunGongTemplateID);
                if (t_exploit_templete != null)
                {
                    _lblDuanWeiLevel.text = string.Format("{0}·{1}", t_exploit_templete.duan_name.Translate(), t_exploit_templete.level_name.Translate());
                    loadMilitaryIcon(t_exploit_templete.icon_duan, _spLadderGroupIcon);
                    loadMilitaryIcon(t_exploit_templete.icon_level, _spLadderLevelIcon);
                    // Float division: CurrentJunGong 300 against exploit_num 1200 gives 0.25. An
                    // exploit_num of 0 gives Infinity or NaN rather than an exception.
                    _pbLadderProgress.value =
                        GameSystem.Instance.PlayerInfo.CurrentJunGong * 1f / t_exploit_templete.exploit_num;
                    _lblLadderProgress.text = string.Format("{0}/{1}", GameSystem.Instance.PlayerInfo.CurrentJunGong, t_exploit_templete.exploit_num);

                    // Same type:amount format as the honor reward; awards[0] selects the icon and
                    // awards[1] is the displayed amount.
                    var awards = t_exploit_templete.season_reward_prop.Split(':');
                    switch ((RankRewardType)(int.Parse(awards[0])))
                    {
                        case RankRewardType.Diamond:
                            _spLadderAwardIcon.spriteName = "IconDrill";
                            break;
                        case RankRewardType.Coin:
                            _spLadderAwardIcon.spriteName = "IconGold";
                            break;
                    }
                    _lblLadderAwardNum.text = awards[1];
                }
                break;
        }
    }

    /// <summary>
    /// 请求数据时间间隔
    /// </summary>
    /// <param name="lastUpdateTime"></param>
    /// <returns></returns>
    private bool isDuringTheTimeInterval(DateTime lastUpdateTime)
    {
        if ((GameSystem.Instance.SyncTimeManager.ServerTimeNow - lastUpdateTime).TotalSeconds < timeInterval)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 请求排行榜数据
    /// </summary>
    private void requestData()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.CsSeeCharts((int) CurrentRankMode);
    }

    /// <summary>    
    /// 延时重置位置
    /// </summary>
    /// <param name="sv"></param>
    /// <returns></returns>
    private IEnumerator scrollViewResetPosition(UIScrollView sv)
    {
        yield return new WaitForSeconds(0.1f);
        sv.ResetPosition();
    }

    /// <summary>
    /// 填充排行榜数据
    /// </summary>
    private void fillData()
    {
        switch (CurrentRankMode)
        {
            case RankMode.LegionRank:
                _gridOther.ClearChilddren();
                int legionCount = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LegionRankDataItemList.Count;
                var legionItemObj = base.transform.GetGameParam("RankLegionListItem");
                // legionCount is taken from the same list fillGridData indexes, so every index
                // from 0 to Count-1 is valid.
                this.fillGridData(legionCount, _gridOther, legionItemObj, this.CurrentRankMode);
                _gridOther.BeginReposition();
                _scrollViewOther.ResetPosition();

                // 自己所在的军团信息
                if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLegionRankDataItem != null)
                {
                    // The footer reuses one GameObject. Any SelfRankItem component already on it
                    // is destroyed before a new one is added and initialised with the player's
                    // legion entry.
                    SelfRankItem oldSmono = _tfLegionTitleAndFoot.Find("Foot/LegionOwn").gameObject.GetComponent<SelfRankItem>();
                    if (oldSmono != null) Destroy(oldSmono);
                    SelfRankLegionItem smono = _tfLegionTitleAndFoot.Find("Foot/LegionOwn").gameObject.AddComponent<SelfRankLegionItem>();
                    smono.Init(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLegionRankDataItem);
                    this._transSelfLegionInfo.gameObject.SetActive(true);
                    _lblSelfNoLegion.gameObject.SetActive(false);
                }
                else
                {
                    // With no legion, the footer table is hidden and the "no legion" text shown.
                    // The branch above re-activates the table.
                    this._transSelfLegionInfo.gameObject.SetActive(false);
                    _lblSelfNoLegion.gameObject.SetActive(true);
                    _lblSelfNoLegion.text = "HaveNotLegion".Translate();
                }

                break;
            case RankMode.GlobalRank:
                _gridOther.ClearChilddren();

                int personCount = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.GlobalRankDataItemList.Count;
                var personItemObj = base.transform.GetGameParam("RankPersonListItem");
                this.fillGridData(personCount, _gridOther, personItemObj, this.CurrentRankMode);

                // The global footer is always rebuilt, and SelfGlobalRankDataItem is passed
                // without a null check.
                _gridOther.BeginReposition(() =>
                {
                });
                _scrollViewOther.ResetPosition();

                SelfRankItem smono1 = _tfQuanQuTitleAndFoot.Find("Foot/QuanQuOwn").gameObject.GetComponent<SelfRankItem>();
                if (smono1 != null) Destroy(smono1);
                SelfRankGlobalItem smono2 = _tfQuanQuTitleAndFoot.Find("Foot/QuanQuOwn").gameObject.AddComponent<SelfRankGlobalItem>();
                smono2.Init(GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfGlobalRankDataItem);

                break;
            case RankMode.HonorRank:
                _gridOther.ClearChilddren();

                // Sorts the honor list by Score, highest first, and writes it back, because
                // fillGridData indexes the stored list. For example, scores 80, 120 and 95 become
                // 120, 95, 80 and get ranks 1, 2 and 3.
                var honorDatas = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.HonorRankDataItemList.SortByCustom( (HonorRankDataItem x, HonorRankDataItem y) =>
                    y.Score.CompareTo(x.Score));
                GameSystem.Instance.PlayerInfo.PlayerRankingInfo.HonorRankDataItemList = honorDatas;

                int honorCount = honorDatas.Count;
                var honorItemObj = base.transform.GetGameParam("RankPersonListItem");
                this.fillGridData(honorCount, _gridOther, honorItemObj, this.CurrentRankMode);

                _gridOther.BeginReposition();
                _scrollViewOther.ResetPosition();

                SelfRankItem smono3 = _tfHonorTitleAndFoot.Find("Foot/HonorOwn").gameObject.GetComponent<SelfRankItem>();
                if (smono3 != null) Destroy(smono3);
                // The player's own honor footer row is added only if their UID appears in the
                // fetched list; otherwise the old component is removed and none replaces it.
                var honorData = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.HonorRankDataItemList.Find( p =>
                    p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
                if (honorData != null)
                {
                    SelfRankHonorItem smono4 = _tfHonorTitleAndFoot.Find("Foot/HonorOwn").gameObject.AddComponent<SelfRankHonorItem>();
                    smono4.Init(honorData);
                }
                break;
            case RankMode.LevelRank:
                _gridOther.ClearChilddren();
                // The level list is sorted by ascending RankingIndex and stored back before rows
                // are built from it.
                var levelDatas = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LevelRankDataItemList.SortByCustom(
                            (LevelRankDataItem x, LevelRankDataItem y) => 
                            x.RankingIndex.CompareTo(y.RankingIndex));
                GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LevelRankDataItemList = levelDatas;

                int levelCount = levelDatas.Count;
                var levelItemObj = base.transform.GetGameParam("RankLevelListItem");
                this.fillGridData(levelCount, _gridOther, levelItemObj, this.CurrentRankMode);

                
                // Layout and scroll reset are delayed by 0.02 seconds through WaitCallBack, unlike
                // the other tabs, which reposition at once.
                GameSystem.Instance.GameBaseController.WaitCallBack(0.02f,() =>
                {
                    _gridOther.BeginReposition();
                    _scrollViewOther.ResetPosition();
                });


                // The level footer is looked up under the path Foot/QuanQuOwn inside the level
                // section, and is filled only when the player's UID is in the list.
                SelfRankItem smono5 = _tfLevelTitleAndFoot.Find("Foot/QuanQuOwn").gameObject.GetComponent<SelfRankItem>();
                if (smono5 != null) Destroy(smono5);
                var levelData = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LevelRankDataItemList.Find(p =>
                    p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
                if (levelData != null)
                {
                    SelfRankLevelItem smono6 = _tfLevelTitleAndFoot.Find("Foot/QuanQuOwn").gameObject.AddComponent<SelfRankLevelItem>();
                    smono6.Init(levelData);
                }
                break;
            // 天梯赛，数据结构不一样，进行单独处理
            case RankMode.LadderRank:
                // The ladder tab uses its own grid, scroll view and prefab, and fills its footer
                // labels directly instead of through a SelfRank component.
                _gbLadderArea.ClearChilddren();
                int count = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LadderRankDataItemList.Count;
                var itemObj = this.GetGameParam("LadderListItem");
                this.fillGridData(count, _gbLadderArea, itemObj, this.CurrentRankMode);

                _gbLadderArea.BeginReposition();
                _svLadderArea.ResetPosition();

                // SelfLadderRankDataItem is read without a null check.
                var ladderRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLadderRankDataItem;
                int rankIndex = ladderRankDataItem.RankingIndex;
                // The text is cleared first so that ranks 1 to 3 show only their medal sprite. -3
                // shows the not-ranked text, and any other value shows the number.
                _lblOwnLadderRank.text = string.Empty;
                switch (rankIndex)
                {
                    case 1:
                        _lblOwnLadderRank.transform.Find("Sprite").gameObject.SetActive(true);
                        _lblOwnLadderRank.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "LadderRank1";
                        break;
                    case 2:
                        _lblOwnLadderRank.transform.Find("Sprite").gameObject.SetActive(true);
                        _lblOwnLadderRank.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "LadderRank2";
                        break;
                    case 3:
                        _lblOwnLadderRank.transform.Find("Sprite").gameObject.SetActive(true);
                        _lblOwnLadderRank.transform.Find("Sprite").GetComponent<UISprite>().spriteName = "LadderRank3";
                        break;
                    case -3:
                        _lblOwnLadderRank.text = "NotOnTheRank".Translate();
                        break;
                    default:
                        _lblOwnLadderRank.text = rankIndex.ToString();
                        break;
                }


                _lblOwnLadderLevel.text = string.Format("LV.{0}",
                    GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLadderRankDataItem.UserLevel);
                _lblOwnLadderName.text =
                    GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLadderRankDataItem.UserName;
                    // If the player's ExploitTemplateID matches no template, the tier label keeps
                    // its previous text.
                    var exploitTemp = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find( p =>
                        p.id == GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLadderRankDataItem.ExploitTemplateID);
                if (exploitTemp != null)
                {
                    _lblOwnLadderDuanWei.text = string.Format("{0}·{1}", exploitTemp.duan_name.Translate(), exploitTemp.level_name.Translate());
                }
                _lblOwnLadderJunGong.text =
                    GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SelfLadderRankDataItem.ExploitValue.ToString();
                break;
                default:
                break;
        }
    }

    private void showGroupIntroduction(GameObject go)
    {
        _tfGropIntroduction.gameObject.SetActive(true);
    }

    /// <summary>
    /// Spawns length copies of itemObj under _targetGrid and attaches the row component for type,
    /// set to entry i of that mode's cached list. The caller must pass that list's Count. Positions
    /// are left to the grid's later reposition.
    /// </summary>
    private void fillGridData(int length, UIGrid _targetGrid, UnityEngine.Object itemObj, RankMode type)
    {
        for (int i = 0; i < length; i++)
        {
            GameObject gInstance = Instantiate(itemObj) as GameObject;
            gInstance.transform.parent = _targetGrid.transform;
            gInstance.transform.localRotation = Quaternion.identity;
            gInstance.transform.localScale = Vector3.one;
            // Alternate rows are striped: odd indices (1, 3, 5…) get a black Bg sprite, and even
            // ones keep the prefab colour.
            if (i % 2 == 1)
            {
                gInstance.transform.FindChild("Bg").GetComponent<UISprite>().color = Color.black;
            }

            RankItemBase baseItem = null;
            switch (type)
            {
                case RankMode.LegionRank:
                    var smono = gInstance.AddComponent<LegionRankItem>();
                    smono.LegionRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LegionRankDataItemList[i];
                    baseItem = smono;
                    break;
                case RankMode.GlobalRank:
                    var smono1 = gInstance.AddComponent<GlobalRankItem>();
                    smono1.GlobalRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.GlobalRankDataItemList[i];
                    baseItem = smono1;
                    break;
                case RankMode.HonorRank:
                    var smono2 = gInstance.AddComponent<HonorRankItem>();
                    // Honor ranks are assigned here from the sorted order (index 0 is rank 1), so
                    // fillData must sort the list before calling this.
                    GameSystem.Instance.PlayerInfo.PlayerRankingInfo.HonorRankDataItemList[i].RankingIndex = i + 1;
                    smono2.HonorRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.HonorRankDataItemList[i];
                    baseItem = smono2;
                    break;
                case RankMode.LadderRank:
                    var smono3 = gInstance.AddComponent<LadderRankItem>();
                    smono3.LadderRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LadderRankDataItemList[i];
                    baseItem = smono3;
                    break;
                case RankMode.LevelRank:
                    var smono4 = gInstance.AddComponent<LevelRankItem>();
                    smono4.LevelRankDataItem = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.LevelRankDataItemList[i];
                    baseItem = smono4;
                    break;
            }

            // baseItem stays null for RankMode.None, so such rows are spawned without a row
            // component.
            if (baseItem != null)
            {
                baseItem.Init();
            }
        }
    }

    /// <summary>
    /// Loads an image by name through WWWResourceManager and puts it on targetTexture when the
    /// callback reports success. Failure only logs, leaving the texture unchanged. The texture
    /// appears whenever the load completes, not by the time this method returns.
    /// </summary>
    private void loadMilitaryIcon(string imgName, UITexture targetTexture)
    {
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(
            imgName,null,
            (bool b, UnityEngine.Object duanweiImg) => {
                if (b)
                {
                    var img = duanweiImg as Texture2D;
                    targetTexture.mainTexture = img;
                    duanweiImg = null;
                    img = null;
                }
                else
                {
                    Logger.LogError("load resource duan wei icon filured");
                }
            },true);
    }

    #endregion

    #region 设置个人信息

    /// <summary>
    /// 关闭
    /// </summary>
    private void closeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    #endregion

    #endregion

    /// <summary>
    /// 得到当前等级可获取军功上限
    /// </summary>
    /// <returns></returns>
    private Net.Model.t_military_rank_templete getMilitaryTemplate()
    {
        if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.Keys.Contains(RankMode.HonorRank))
        {
            var templateId =
            GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo[RankMode.HonorRank].CurrentMilitaryID;
            return GameSystem.Instance.ResourseManager.BaseData.t_military_rank_templete_List.Find(p => p.id == templateId);
        }
        return null;
    }

    /// <summary>
    /// Gives the bar fraction SeasonHonor / end_honor; for example, 450 against 1000 gives 0.45. It
    /// returns 0 when no template is found, and an end_honor of 0 gives Infinity or NaN.
    /// </summary>
    private float getHonorProgress()
    {
        var t_military_rank = getMilitaryTemplate();
        if (t_military_rank != null)
        {
            return GameSystem.Instance.PlayerInfo.PlayerRankingInfo.SeasonHonor * 1f / t_military_rank.end_honor;
        }

        return 0;
    }

    #region 赛季倒计时显示

    /// <summary>
    /// Refreshes the season countdown every frame for the legion, global and honor tabs, provided
    /// that mode's season info exists.
    /// </summary>
    private void Update()
    {
        switch (CurrentRankMode)
        {
            case RankMode.LegionRank:
            case RankMode.GlobalRank:
            case RankMode.HonorRank:
                if (GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.Keys.Contains(CurrentRankMode))
                {
                    var seasonInfo =
                        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo[CurrentRankMode];
                    // Only updates while the end time has not passed; afterwards the label keeps
                    // the last text written.
                    if ((seasonInfo.EndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalMilliseconds >= 0)
                    {
                        var _str = GameSystem.Instance.CommonService.GetRemainTimeString(seasonInfo.EndTime- GameSystem.Instance.SyncTimeManager.ServerTimeNow);
                        // Replaces the Chinese day, hour, minute and second units with d, h, m and
                        // s, then wraps the string in an NGUI colour tag closed by [-] before
                        // inserting it with the season number into Message60.
                        _str = _str.Replace("天", "d").Replace("小时", "h").Replace("分", "m").Replace("秒", "s");
                        _str = "[00DB00]" + _str + "[-]";
                        _lblOtherSeasonCountdoun.text = string.Format("Message60".Translate(), seasonInfo.Season, _str);
                    }
                }
                break;
        }
    }

    #endregion
}
