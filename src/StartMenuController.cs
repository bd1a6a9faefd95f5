/*
 * Runs the lobby start screen. OnInitMenu finds the NGUI widgets under this transform by path,
 * attaches the child controllers and wires the click handlers. OnNavigatedTo runs on each visit:
 * it may divert to a notice, daily award, newbie guide or role creation, then refreshes badges,
 * the tank summary and prop slots, and registers callbacks on shared player models.
 * OnNavigatedFrom clears those callbacks and the skill timers. The friend, mail and legion badges
 * share PlayerInfo.LobbyNoticeList, so the collapsed menu toggle lights while any of them is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// Class StartMenuController.
/// </summary>
public class StartMenuController : LobbyMenuBase
{
    #region 系统底层方法

    /// <summary>
    /// One-shot hook. When it is set, OnNavigatedTo runs it, clears it and returns at once, so that
    /// visit skips the guide checks, badge refresh and callback registration.
    /// </summary>
    public Action NavateToGameNotceOnEndGuideSkill;
    /// <summary>
    /// One-shot hook run and cleared by BeginQuickStart, only when the player already has a role;
    /// it fires before the level check, so it runs even if matching is then refused.
    /// </summary>
    public Action OnBtnClickQuickStart;
    private UIButton _btnSetting;
    private UIButton _quickStart;
    private UIButton _btnSelectMode;
    private UIButton _btnMail;
    private UIButton _btnFriends;
    private UIButton _btnTankPart;
    private UIButton _btnTankLibrary;
    private UIButton _btnSkillUpgrade;
    private UIButton _btnChipSystem;
    private UIButton _btnDaoJv;
    private UILabel _lblTankName;
    private UILabel _lblTankPartTotalLevel;
    private UIProgressBar _progressBarTankPartTotalLevel;
    private Transform _tfBattlePower;
    private UILabel _lblBattlePower;
    private UISprite _spritePinZhiIcon;
    private UILabel _lblTankType;
    private UIGrid _gridTankLevel;
    private UIButton _btnShowTankInfo;
    private Transform _newToggleMessage;
    private Transform _newFriendsMessage;
    private Transform _newMailsMessage;
    private Transform _newLegionMessage;
    private UIToggle _tgMenu;
    private UIButton _btnTheCharts;
    private UIButton _btnLegion;
    private UISprite _btnSkillIcon;
    private UISprite _btnChipSystemNewSprite;
    private UILabel _lblFreeSkillProp;
    private UILabel _lblBuySkillProp;
    public Action OnGuideEnd;
    /// <summary>
    /// Added to the "SpLadder" child during OnInitMenu; OnNavigatedTo refreshes it and registers
    /// its UpdateExplointInfo as the player's military callback.
    /// </summary>
    private MilitaryController _tfMilitray;
    private UIGrid _gridTechCells;
    private Transform _transTechCell;
    private MainSmallChatContorller _smallChatController;
    /// <summary>
    /// The four tech cells are built in initTechCellsUI, one per TechItemType, and are refreshed
    /// and re-sorted together by updateTechCellsInfo.
    /// </summary>
    private StartMenuTechCellItemInfo _techCellAccelerate;
    private StartMenuTechCellItemInfo _techCellShield;
    private StartMenuTechCellItemInfo _techCellRocket;
    private StartMenuTechCellItemInfo _techCellFix;
    private Transform _tankZengFu;
    private Transform _transChipBuy;
    private GMService _GMService;
    [HideInInspector]
    public HuoDongMenuButtonController _huoDongMenuButtonController;
    public bool _isCreateRole;
    private UIButton _btnHuoDongMenu;
    private UILabel _lblMatchModeTips;
    private ModuleUnLockController _moduleUnLockController;
    private bool _isShowGMTools;
    private bool _isShowGMTools2;
    private Rect _windowRect;
  
    /// <summary>
    /// Creates the GMService on first read and returns that same instance on every later read.
    /// </summary>
    public GMService GMService
    {
        get
        {
            if (_GMService == null)
            {
                _GMService = new GMService();
            }
            return _GMService;
        }
    }

    public ModuleUnLockController ModuleUnLockController
    {
        get 
        {
            return _moduleUnLockController;
        }
    }

    /// <summary>
    /// Timers started by ShowSkillUpgradeNewIcon for skills that are still waiting. OnNavigatedFrom
    /// removes each one from SyncTimeManager and empties the list.
    /// </summary>
    private List<TimeListenerEvent> skillTimeListenerEventList = new List<TimeListenerEvent>();

    /// <summary>
    /// Runs the one-time setup. Child controllers are added with AddComponent and must get their
    /// InitUI or Init call before use. The widget paths must match the prefab, because Find returns
    /// null for a missing path and the next GetComponent call would then throw. The tech cells are
    /// built last because they need their grid from the prefab.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();

        // The military controller is attached to an existing child and not instantiated, so the
        // prefab must already contain "SpLadder".
        _tfMilitray = transform.Find("SpLadder").gameObject.AddComponent<MilitaryController>();
        _tfMilitray.InitUI();

        _quickStart = transform.Find("bottemRightBar/MatchMenu/BtnQuickStart").GetComponent<UIButton>();
        _btnSelectMode = transform.Find("bottemRightBar/MatchMenu/BtnSelectMode").GetComponent<UIButton>();
        _lblMatchModeTips = _btnSelectMode.transform.Find("TipBG/Label").GetComponent<UILabel>();

        _btnMail = transform.Find("leftbottemBar/ToggleStart/Grid/BtnMail/").GetComponent<UIButton>();
        _btnFriends = transform.Find("leftbottemBar/ToggleStart/Grid/BtnFriend").GetComponent<UIButton>();
        _btnTankLibrary = transform.Find("leftbottemBar/ToggleStart/Grid/TankLobby").GetComponent<UIButton>();
        _btnTankPart = transform.Find("LeftMenu/Grid/BtnPartUpgrade").GetComponent<UIButton>();
        _btnSkillUpgrade = transform.Find("LeftMenu/Grid/BtnSkillUpgrade/").GetComponent<UIButton>();
        _btnChipSystem = transform.Find("LeftMenu/Grid/BtnChipSystem").GetComponent<UIButton>();
        _btnChipSystemNewSprite = transform.Find("LeftMenu/Grid/BtnChipSystem/SpriteNew").GetComponent<UISprite>();
        _btnDaoJv = transform.FindChild("PropContainerBTN").GetComponent<UIButton>();
        _btnSkillIcon = transform.FindChild("PropContainerBTN/BtnSkillIcon").GetComponent<UISprite>();
        _lblFreeSkillProp = _btnSkillIcon.transform.FindChild("LabelUpNum").GetComponent<UILabel>();
        _lblBuySkillProp = _btnSkillIcon.transform.FindChild("LabelDownNum").GetComponent<UILabel>();
        _lblTankName = transform.FindChild("LeftMenu/TankName/LabelTankName").GetComponent<UILabel>();
        _lblTankPartTotalLevel = transform.FindChild("LeftMenu/TankName/Level/ProgressBar/LabelLevel").GetComponent<UILabel>();
        _progressBarTankPartTotalLevel = transform.FindChild("LeftMenu/TankName/Level/ProgressBar").GetComponent<UIProgressBar>();
        _tfBattlePower = transform.Find("LeftMenu/TankName/FightingCapacity");
        // The battle power container starts hidden, while its label below is still found and
        // filled by showEquipTankDesInfo.
        _tfBattlePower.gameObject.SetActive(false);
        _lblBattlePower = transform.FindChild("LeftMenu/TankName/FightingCapacity/LabelFightingCapacity").GetComponent<UILabel>();
        _spritePinZhiIcon = transform.FindChild("LeftMenu/TankName/SpriteLevelIcon").GetComponent<UISprite>();
        _lblTankType = transform.FindChild("LeftMenu/TankName/LblTankType").GetComponent<UILabel>();
        _gridTankLevel = transform.Find("LeftMenu/TankName/TankStar").GetComponent<UIGrid>();
        _btnShowTankInfo = transform.FindChild("LeftMenu/TankName/BtnTankInfo").GetComponent<UIButton>();

        _newToggleMessage = transform.Find("leftbottemBar/ToggleStart/ToggleStartOpen/NewMessageContainer/NewMessage");
        _newFriendsMessage = transform.Find("leftbottemBar/ToggleStart/Grid/BtnFriend/NewMessage");
        _newMailsMessage = transform.Find("leftbottemBar/ToggleStart/Grid/BtnMail/NewMessage");
        _newLegionMessage = transform.FindChild("leftbottemBar/ToggleStart/Grid/JunTuan/NewMessage");

        _tgMenu = transform.Find("leftbottemBar/ToggleStart/ToggleStartOpen").GetComponent<UIToggle>();
        _btnTheCharts = transform.Find("leftbottemBar/ToggleStart/Grid/Top").GetComponent<UIButton>();

        _smallChatController = transform.Find("bottemCenterBar").gameObject.AddComponent<MainSmallChatContorller>();
        _smallChatController.Init();

        _btnSetting = transform.Find("leftbottemBar/ToggleStart/Grid/Setting").GetComponent<UIButton>();
        _btnLegion = transform.Find("leftbottemBar/ToggleStart/Grid/JunTuan").GetComponent<UIButton>();

        _tankZengFu = transform.Find("LeftMenu/TankName/TankZengFu");
        // Starts hidden; showEquipTankDesInfo shows it only when the player owns more than one
        // tank.
        _tankZengFu.gameObject.SetActive(false);

        _btnHuoDongMenu = transform.Find("HuoDongMenu/Image Button").GetComponent<UIButton>();
        // Stops the rotation tween on the activity button so that it does not animate as soon as
        // the menu is built.
        _btnHuoDongMenu.GetComponent<TweenRotation>().enabled = false;
        _huoDongMenuButtonController = _btnHuoDongMenu.gameObject.AddComponent<HuoDongMenuButtonController>();
        // _transNewRemain must be set before InitHuoDongButtonGrid, so the activity controller has
        // its "SpriteNew" badge ready when its grid is set up.
        _huoDongMenuButtonController._transNewRemain = _huoDongMenuButtonController.transform.Find("SpriteNew");
        _huoDongMenuButtonController.InitHuoDongButtonGrid();
        _transChipBuy = transform.Find("HuoDongMenu/GridUp/BtnChipBuy");

        _moduleUnLockController = transform.Find("ModuleUnLockController").gameObject.AddComponent<ModuleUnLockController>();
        _moduleUnLockController.InitUI();

        // Adds the click sound to each interactive control. The chat controller gets one too,
        // because it is a component on the chat bar.
        _quickStart.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSelectMode.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnMail.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnFriends.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnTankLibrary.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnTankPart.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSkillUpgrade.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChipSystem.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnDaoJv.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnShowTankInfo.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _tgMenu.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnTheCharts.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _smallChatController.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSetting.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnHuoDongMenu.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSetting.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // NGUI's EventDelegate.Set replaces the whole onClick list instead of adding to it, so
        // each button ends with exactly one handler.
        EventDelegate.Set(_btnShowTankInfo.onClick, showTankInfo);
        EventDelegate.Set(_quickStart.onClick, BeginQuickStart);
        EventDelegate.Set(_btnSelectMode.onClick, beginSelectMode);
        EventDelegate.Set(_btnFriends.onClick, btnFriends_Click);
        EventDelegate.Set(_btnTankPart.onClick, btnTankPart_Click);
        EventDelegate.Set(_btnTankLibrary.onClick, btnTankLibrary_Click);
        EventDelegate.Set(_btnLegion.onClick, showLegion);
        EventDelegate.Set(_btnMail.onClick, btnMail_Click);

        EventDelegate.Set(_btnSkillUpgrade.onClick, btnSkillUpgrade_Click);
        EventDelegate.Set(_btnChipSystem.onClick, btnChipSystem_Click);
        EventDelegate.Set(_btnDaoJv.onClick, onClickDaoJv);
        EventDelegate.Set(_btnHuoDongMenu.onClick, onHuoDongMenuZoom);
        EventDelegate.Set(_btnTheCharts.onClick, OpenTheChartsWindowFunc);
        EventDelegate.Set(_btnSetting.onClick, openSettingWindowFunc);


        // The skill icon and the menu toggle use UIEventListener, whose onClick passes the clicked
        // GameObject. This is why showFocusSkillProp and menu_Change take a GameObject parameter.
        UIEventListener.Get(_btnSkillIcon.gameObject).onClick = showFocusSkillProp;
        UIEventListener.Get(_tgMenu.gameObject).onClick = menu_Change;

        _btnDaoJv.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSkillIcon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // Builds the four tech cells. It has to run after the other lookups above, since it relies
        // on the hierarchy being in place.
        initTechCellsUI();

        // Sets the chip badge once at init; UpdateMenu refreshes it on later visits.
        ShowChipSystemNewIcon();
    }

    /// <summary>
    /// Builds the tech toolbar, which stays hidden here. The grid is cleared first so that prefab
    /// placeholders or earlier cells do not pile up. Each cell is cloned from the grid's template,
    /// given its TechItemType and then initialised, and the type must be set before InitUI runs.
    /// Creation order does not fix the display order once updateTechCellsInfo switches the grid to
    /// custom sorting.
    /// </summary>
    private void initTechCellsUI()
    {
        _transTechCell = transform.Find("kejiToolBar");
        _transTechCell.gameObject.SetActive(false);

        _gridTechCells = _transTechCell.Find("kejiGrid").GetComponent<UIGrid>();

        _gridTechCells.ClearChilddren();

        GameObject goTechCellAccelerate = createTechCellGameObject();
        _techCellAccelerate = goTechCellAccelerate.AddComponent<StartMenuTechCellItemInfo>();
        _techCellAccelerate.TechItemType = TechItemType.Accelerate;
        _techCellAccelerate.InitUI();

        GameObject goTechCellShield = createTechCellGameObject();
        _techCellShield = goTechCellShield.AddComponent<StartMenuTechCellItemInfo>();
        _techCellShield.TechItemType = TechItemType.Shield;
        _techCellShield.InitUI();

        GameObject goTechCellRocket = createTechCellGameObject();
        _techCellRocket = goTechCellRocket.AddComponent<StartMenuTechCellItemInfo>();
        _techCellRocket.TechItemType = TechItemType.Rocket;
        _techCellRocket.InitUI();

        GameObject goTechCellFix = createTechCellGameObject();
        _techCellFix = goTechCellFix.AddComponent<StartMenuTechCellItemInfo>();
        _techCellFix.TechItemType = TechItemType.Fix;
        _techCellFix.InitUI();
    }

    #endregion

    #region 主菜单的功能函数和回调函数

    
    /// <summary>
    /// Reaches the activity controller through the global MainMenuController path instead of the
    /// local field, then starts the zoom of the activity menu.
    /// </summary>
    public void onHuoDongMenuZoom()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController._huoDongMenuButtonController.StartZoomHuoDongMenu();
    }

    /// <summary>
    /// Sort comparer for the tech grid. It looks up the skin template whose skin_type equals each
    /// cell's TechItemType as an int and compares their order_num values. For example, order_num 1
    /// against 3 gives a negative result, so the first cell goes first. It returns 0 when either
    /// transform is missing or destroyed. Each cell's type is expected to have a template row.
    /// </summary>
    int onCustomSortGridTechCells(Transform transLeft, Transform transRight)
    {
        int result = 0;

        if (transLeft && transRight)
        {
            StartMenuTechCellItemInfo techLeftCellLeftInfo = transLeft.GetComponent<StartMenuTechCellItemInfo>();
            StartMenuTechCellItemInfo techRightCellLeftInfo = transRight.GetComponent<StartMenuTechCellItemInfo>();

            t_skin_templete leftTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(
                                        p => p.skin_type == (int)techLeftCellLeftInfo.TechItemType);

            t_skin_templete rightTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(
                                        p => p.skin_type == (int)techRightCellLeftInfo.TechItemType);

            result = leftTemplate.order_num.CompareTo(rightTemplate.order_num);
        }

        return result;
    }

    /// <summary>
    /// Clones the "kejiItem" template stored on the grid. It then resets the clone's local scale,
    /// rotation and position under the grid, so the grid's repositioning starts from a neutral
    /// local transform and not from the template's values.
    /// </summary>
    GameObject createTechCellGameObject()
    {
        UnityEngine.Object goTemplate = _gridTechCells.GetGameParam("kejiItem");
        GameObject go = Instantiate(goTemplate) as GameObject;

        go.transform.parent = _gridTechCells.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = Vector3.zero;

        return go;
    }

    /// <summary>
    /// openSettingWindowFunc this instance.
    /// </summary>
    void openSettingWindowFunc()
    {
        // Opens the settings window and hides the shared go-back button while it is showing.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SettingWindowController.NavigateTo();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
    }

    /// <summary>
    /// Menu_s the change.
    /// </summary>
    /// <param name="go">Go.</param>
    void menu_Change(GameObject go)
    {
        // Called after the toggle has flipped, so _tgMenu.value already holds the new state.
        // Opening with queued chat fills the panel; every other case hides the chat content.
        if (_tgMenu.value)
        {
            // Shows chat only if messages are queued. An open toggle with an empty queue hides the
            // content, as a closed toggle does.
            if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 0)
            {
                //平滑度调整
                GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () =>
                {
                    // Checked again after the 0.2 s delay, because the player may have closed the
                    // toggle during the wait; in that case nothing is shown.
                    if (_tgMenu.value)
                    {
                        _smallChatController.ActiveTbContent(true);
                        // The table is repositioned from a coroutine that waits a further 0.1 s.
                        // The content is activated and filled on this line and the two below,
                        // within the same callback.
                        StartCoroutine(ReposionTable());
                        _smallChatController.SetNewTipVisible(false);
                        _smallChatController.MainSmallChat();
                    }
                });
            }
            else
            {
                _smallChatController.ActiveTbContent(false);
            }
        }
        else
        {
            _smallChatController.ActiveTbContent(false);
        }
    }

    #endregion


    #region 绘制GUI
    /// <summary>
    /// Draws an IMGUI button according to the ban mode flag. With the ban mode off, every button is
    /// drawn. With it on, only buttons passed needBanshu = true are drawn. A button that is not
    /// drawn returns false, so it can never report a click.
    /// </summary>
    bool guiButton(string text, bool needBanshu, params GUILayoutOption[] options)
    {
        bool banState = GameSystem.Instance.UserSettingManager.IsBanShu;
        if (banState && needBanshu)
        {
            return GUILayout.Button(text, options);
        }
        else if (!banState)
        {
            return GUILayout.Button(text, options);
        }
        return false;
    }

    //本地GUI测试代码
    void OnGUI()
    {
        //(X = 1280/720)模式
        //显示当前连接的服务器地址
        if (GameSystem.Instance.GameBaseController && !string.IsNullOrEmpty(GameSystem.Instance.GameBaseController.TestServerAddress))
        {
            // Scales positions against a 1280-wide reference. At a width of 1920 the scale is 1.5,
            // so the label rectangle becomes (150, 825, 450, 150). It is drawn only when a test
            // server address is set.
            float screenScale = (float)Screen.width / 1280;
            GUI.Label(new Rect(100 * screenScale, 550 * screenScale, 300 * screenScale, 100 * screenScale), "CurServerAdress: " + GameSystem.Instance.GameBaseController.TestServerAddress);       
        }
    }

    void showGMTool()
    {
    }

    #endregion

    #region 红点，提示信息显示方法

    /// <summary>
    /// Shows the tank part new icon.
    /// </summary>
    void showTankPartNewIcon()
    {
        // Decides the part upgrade badge in two stages. If the equipped tank has not reached max
        // star and can be upgraded, the badge turns on and the method stops; otherwise it turns
        // off and the parts are checked. A tank at max star goes straight to the part check.
        int curTankID = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;
        if (!GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(curTankID))
        {
            if (GameSystem.Instance.PlayerInfo.IsEnableTankUpgrade(curTankID))
            {
                _btnTankPart.transform.FindChild("SpriteNew").gameObject.SetActive(true);
                return;
            }
            else
            {
                _btnTankPart.transform.FindChild("SpriteNew").gameObject.SetActive(false);
            }
        }

        // Walks the equipped tank's parts in ID order. The first part in EnableReceived turns the
        // badge on and ends the loop. Every other state turns it off, so the badge ends on only if
        // some part can be received. With a null or empty part list, the badge keeps whatever the
        // first stage set.
        if (GameSystem.Instance.PlayerInfo.TankPartList != null)
        {
            foreach (TankPartModel tankPartModel in GameSystem.Instance.PlayerInfo.TankPartList[curTankID].SortByCustom((x, y) => x.ID.CompareTo(y.ID)))
            {
                if (tankPartModel.PartState == TankPartStateType.EnableReceived)
                {
                    _btnTankPart.transform.FindChild("SpriteNew").gameObject.SetActive(true);
                    return;
                }
                if (tankPartModel.PartState == TankPartStateType.Updating)
                {
                    _btnTankPart.transform.FindChild("SpriteNew").gameObject.SetActive(false);
                }
                else
                {
                    _btnTankPart.transform.FindChild("SpriteNew").gameObject.SetActive(false);
                }
            }
        }
    }

    void ShowSkillUpgradeNewIcon()
    {
        // Walks the equipped tank's skills. A Receiveable skill turns the badge on and stops the
        // loop; other states turn it off and the loop continues.
        foreach (SkillStateItemInfo skillStateInfo in GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList())
        {
            if (skillStateInfo.SkillUpgradeState == SkillUpgradeState.Receiveable)
            {
                _btnSkillUpgrade.transform.FindChild("SpriteNew").gameObject.SetActive(true);
                return;
            }
            else if (skillStateInfo.SkillUpgradeState == SkillUpgradeState.Waiting)
            {
                // For a Waiting skill, registers a timer at its ReceiveableTime. When the timer
                // fires it runs this method again, but only while the game is still in the Lobby
                // state. Each call registers another timer for every skill still waiting.
                TimeListenerEvent timeListenerEvent = 
                    GameSystem.Instance.SyncTimeManager.AddTimeListener(skillStateInfo.ReceiveableTime.GetTimestamp(), true).OnComplete(
                        () => {
                            if(GameSystem.Instance.CurrentGameState == GameState.Lobby)
                            {
                                ShowSkillUpgradeNewIcon();
                            }                        
                         }).Start();

                // The timer is kept so that OnNavigatedFrom can remove it when the screen is left.
                skillTimeListenerEventList.Add(timeListenerEvent);
                _btnSkillUpgrade.transform.FindChild("SpriteNew").gameObject.SetActive(false);
            }
            else
            {
                _btnSkillUpgrade.transform.FindChild("SpriteNew").gameObject.SetActive(false);
            }
        }
    }

    void ShowChipSystemNewIcon()
    {
        // The chip badge is lit while at least one chip can be installed. A count of zero or less
        // hides it.
        if (GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetCanChipInstalCount() > 0)
        {
            _btnChipSystemNewSprite.gameObject.SetActive(true);
        }
        else
        {
            _btnChipSystemNewSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Is the navigate to game notice.
    /// </summary>
    /// <returns><c>true</c>, if navigate to game notice was ised, <c>false</c> otherwise.</returns>
    public Boolean IsNavigateToGameNotice()
    {
        // Both the notice's own flag and the player's IsNoticeShow must be true. Navigating is a
        // side effect, and the true return tells OnNavigatedTo to stop processing this visit.
        if (GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurShowNotice.IsShowNoice && 
            GameSystem.Instance.PlayerInfo.IsNoticeShow)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GameNoticeController.NavigateTo();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// isNavigateToDailyAward this instance.
    /// </summary>
    /// <returns><c>true</c>, if navigate to daily award was ised, <c>false</c> otherwise.</returns>
    public Boolean isNavigateToDailyAward()
    {
        // Navigates to the daily award window while a login reward is still unclaimed. True tells
        // the caller the screen has been redirected.
        if (GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.IsRewardNoReceiveLogin)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyAwardsController.NavigateTo();
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion

    #region 导航进来之前和之后的回调

    /// <summary>
    /// Raises the navigated to event.
    /// </summary>
    /// <param name="navigateFromArgs">Navigate from arguments.</param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // Runs on every visit, in a fixed order. A pending one-shot hook comes first. Then, for a
        // player with a role, a notice or daily award may redirect, and the newbie guides are
        // started if any are incomplete. A player without a role gets a role created instead. Only
        // after that are the modules, badges, callbacks and chat refreshed. A redirect returns
        // before any of the refresh below runs.
        base.OnNavigatedTo(navigateFromArgs);

        if (NavateToGameNotceOnEndGuideSkill != null)
        {
            NavateToGameNotceOnEndGuideSkill.Execute();
            NavateToGameNotceOnEndGuideSkill = null;
            return;
        }
        else
        {
            if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
            {
                // Redirects are allowed only once the guide has reached BattleFinish, and not
                // while the battle teaching or tank part guide is driving the UI. The notice takes
                // priority over the daily award.
                if (GameSystem.Instance.NewbieGuideManager.HasCompletedStatus >= FinishNewbieSection.BattleFinish &&
                    !(GameSystem.Instance.NewbieGuideManager.CurGuidingController is NewbieGuide.GuideBattleTeaching) &&
                    !(GameSystem.Instance.NewbieGuideManager.CurGuidingController is NewbieGuide.GuideTankPart)
                    )
                {
                    if (IsNavigateToGameNotice())
                    {
                        return;
                    }

                    if (isNavigateToDailyAward())
                    {
                        return;
                    }
                }
                // During battle teaching, the daily award may still redirect even though the block
                // above skipped it.
                if ((GameSystem.Instance.NewbieGuideManager.CurGuidingController is NewbieGuide.GuideBattleTeaching) && isNavigateToDailyAward())
                {
                    return;
                }

                if (!GameSystem.Instance.NewbieGuideManager.IsAllGuidesComplete)
                {
                    GameSystem.Instance.NewbieGuideManager.CheckAllIsEnableGuideAndBegin();
                }
            }
            else
            {
                // With no role, guide start is deferred until role creation completes. The default
                // name is the UID left-padded with zeros to four characters: UID 7 gives "0007",
                // UID 42 gives "0042", and UID 12345 is left as "12345".
                GameSystem.Instance.NewbieGuideManager.BeginGuideOnCreateRoleComplete = GameSystem.Instance.NewbieGuideManager.CheckAllIsEnableGuideAndBegin;

                long userID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;

                string defaultName = string.Empty;
                for (int i = userID.ToString().Length; i < 4; i++)
                {
                    defaultName += "0";
                }
                defaultName += userID;

                GameSystem.Instance.NetworkProxy.CreateRole(defaultName, 1);
                // After role creation the create-role menu calls showSkillMenuList, so the skill
                // prop labels fill in once the role exists.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController.CreateRoleShowSkillBack = showSkillMenuList;
            }
        }

        ModuleUnLockController.CheckModuleIsUnLockAndUpdateUI();
        _huoDongMenuButtonController.moduleState();

        // Registers this screen as the listener on several player models. OnNavigatedFrom sets
        // these back to null. Most notifiers are also called once immediately, so the badges are
        // correct before the next server push.
        GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateStartMenumUIOnTankPartChanged = showTankPartNewIcon;

        UpdateMenu();

        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionTips = updateLegionTips;
        updateLegionTips();

        initLobbySmallChatWindow();

        newFriendsApply();
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByLobbyCallBack = newFriendsApply;

        _huoDongMenuButtonController.ShowTaskOkCount();
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ShowTaskNewMessage = _huoDongMenuButtonController.ShowTaskOkCount;

        newMailRemaind();
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveNewMailRemaindCallBackByStartMenu = newMailRemaind;

        _huoDongMenuButtonController.showOilRechargeMessage();
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.RecevieFrsitRechargeBack = _huoDongMenuButtonController.showOilRechargeMessage;

        _huoDongMenuButtonController.showLoginRewardMessage();
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardMessageBack = _huoDongMenuButtonController.showLoginRewardMessage;

        _huoDongMenuButtonController.ShowMonthCardMessage();
        GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.OnReceiveLoginRewardMessageBack = _huoDongMenuButtonController.ShowMonthCardMessage;

        // The chip store message is shown only once here; unlike its neighbours, it gets no
        // callback registration.
        _huoDongMenuButtonController.ShowChipStoreMessage();

        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack = _tfMilitray.UpdateExplointInfo;
        _tfMilitray.UpdateExplointInfo();
        //游戏成就信息
        if (GameSystem.Instance.PlayerInfo.AchievementTipInfoList.Count > 0)
        {
            AchievementTipInfo curAchievementTipInfo = GameSystem.Instance.PlayerInfo.AchievementTipInfoList[0];
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AchievementTipController.PopupAchievementWindow(curAchievementTipInfo.Title, curAchievementTipInfo.Content);
            GameSystem.Instance.PlayerInfo.AchievementTipInfoList.RemoveAt(0);
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);     
    }



    /// <summary>
    /// Updates the menu.
    /// </summary>
    public void UpdateMenu()
    {
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
        {
            showDaoJvMenuList();
            showTankPartNewIcon();
        }
        showEquipTankDesInfo();
        ShowSkillUpgradeNewIcon();
        ShowChipSystemNewIcon();

        _huoDongMenuButtonController.updateSevenLoginBtnState();
    }

    /// <summary>
    /// updateTechCellsInfo this instance.
    /// </summary>
    public void updateTechCellsInfo()
    {
        // Refreshes each cell's data first, then switches the grid to custom sorting with
        // onCustomSortGridTechCells and repositions it, so the cells are ordered by template
        // order_num.
        _techCellAccelerate.UpdateTechCellInfo();
        _techCellShield.UpdateTechCellInfo();
        _techCellRocket.UpdateTechCellInfo();
        _techCellFix.UpdateTechCellInfo();


        _gridTechCells.sorting = UIGrid.Sorting.Custom;
        _gridTechCells.onCustomSort = onCustomSortGridTechCells;
        _gridTechCells.BeginReposition();
   }


    /// <summary>
    /// Raises the navigated from event.
    /// </summary>
    /// <param name="navigateToArgs">Navigate to arguments.</param>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Nulls the model callbacks registered in OnNavigatedTo so the shared models stop calling
        // into this hidden screen, and shows the go-back button again for the next window.
        base.OnNavigatedFrom(navigateToArgs);
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionTips = null;
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.MainSmallChatCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByLobbyCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ShowTaskNewMessage = null;
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveNewMailRemaindCallBackByStartMenu = null;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityBack = null;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.RecevieFrsitRechargeBack = null;
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardMessageBack = null;
        GameSystem.Instance.PlayerInfo.OnReceiveMilitaryBack = null;
        GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateStartMenumUIOnTankPartChanged = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);

        // Removes every skill timer from SyncTimeManager, so that ShowSkillUpgradeNewIcon is not
        // called back while another screen is showing.
        if(skillTimeListenerEventList.Count > 0)
        {
            for (int i = 0; i < skillTimeListenerEventList.Count; i++)
            {
                TimeListenerEvent timeListenerEvent = skillTimeListenerEventList[i];

                GameSystem.Instance.SyncTimeManager.RemoveTimeListener(timeListenerEvent);
            }
            skillTimeListenerEventList.Clear();
        }

        // The tank part timer dictionary is only emptied here; no RemoveTimeListener call is made
        // for its entries.
        Dictionary<int, TimeListenerEvent> disCurTankPartTimeListener = GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.DicTankPartTimeListener;

        if (disCurTankPartTimeListener.Count > 0)
        {
            disCurTankPartTimeListener.Clear();
        }
    }

    #endregion

    #region 大厅红点提示信息

    /// <summary>
    /// 点亮RaderLegionUI军团,军团入口红点.
    /// </summary>
    private void updateLegionTips()
    {
        // No legion means no badge. A new legion action lights it at once. Otherwise the badge
        // follows whether LegionRequestList has any entries.
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
        {
            if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsNewLegionAcion)
            {
                updateStartMenuNewInfo(LobbyNewMessageNotice.Legion, true);
                return;
            }
            else
            {
                List<LegionActionInfo> legionActionInfoList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionRequestList;
                bool isNewLegionRequest = legionActionInfoList.Count > 0;
                updateStartMenuNewInfo(LobbyNewMessageNotice.Legion, isNewLegionRequest);
            }
        }
        else
        {
            updateStartMenuNewInfo(LobbyNewMessageNotice.Legion, false);
        }
    }
    #endregion

    /// <summary>
    /// showSkillUpgradeWindow this instance.
    /// </summary>
    void showSkillUpgradeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.NavigateTo();
    }

    /// <summary>
    /// Raises the GM set result event.
    /// </summary>
    /// <param name="isSuccess">If set to 
    /// <c>true</c> is success.</param>
    /// <param name="isAlert">If set to <c>true</c> is alert.</param>
    public void OnGMSetResult(bool isSuccess, bool isAlert)
    {
        // On success the main menu is rebuilt, with a confirmation dialog only when isAlert is
        // true. Failure always shows a dialog.
        if (isSuccess)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu();
            if (isAlert)
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("GM 命令执行成功！", DialogButtons.OK, null);
            }
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("GM 命令执行失败！", DialogButtons.OK, null);
        }
    }

    #region Window的打开

    /// <summary>
    /// btnTankSkin_s the click.
    /// </summary>
    void _btnTankSkin_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.NavigateTo();
    }

    /// <summary>
    /// btnMail_s the click.
    /// </summary>
    void btnMail_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.MailMenuController.NavigateTo();
    }

    /// <summary>
    /// btnTankLibrary_s the click.
    /// </summary>
    void btnTankLibrary_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankLibraryMenuController.NavigateTo();
    }

    void showLegion()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.NavigateTo();
    }

    /// <summary>
    /// showTankInfo this instance.
    /// </summary>
    void showTankInfo()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.NavigateTo();
    }

    /// <summary>
    /// btnTankPart_s the click.
    /// </summary>
    void btnTankPart_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.NavigateTo();
    }

    /// <summary>
    /// btnFriends_s the click.
    /// </summary>
    void btnFriends_Click()
    {
        // Selects the friends list before navigating, so the friend window opens on that tab
        // whatever tab it was on last.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList = FriendWindowController.FriendListState.FriendsList;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.NavigateTo();
    }

    /// <summary>
    /// btnSkillUpgrade_s the click.
    /// </summary>
    void btnSkillUpgrade_Click()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.NavigateTo();
    }

    /// <summary>
    /// btnChipSystem_s the click.
    /// </summary>
    void btnChipSystem_Click()
    {

        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.NavigateTo();
    }

    /// <summary>
    /// _btnDaoJv_s the click.
    /// </summary>
    void onClickDaoJv()
    {
        // The common-show mode is set before NavigateTo, so the prop window opens with it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.ShowType = JunXuGuanPropShowType.CommonShow;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.NavigateTo();
    }

    void showFocusSkillProp(GameObject go)
    {
        // Opens the same prop window as onClickDaoJv, but in skill-show mode; the mode must be set
        // before NavigateTo.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.ShowType = JunXuGuanPropShowType.SkillShow;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.NavigateTo();
    }

    #endregion

    #region UI显示方法

    #region 技能道具显示
    /// <summary>
    /// Shows the equip tank des info.
    /// </summary>
    void showEquipTankDesInfo()
    {
        // Leaves every label unchanged when there is no equipped tank template. For a player
        // without a role, the name is set and then cleared, together with the type and quality
        // icon.
        t_player_tank_templete curTemplate = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
        if (curTemplate != null)
        {
            string tankName = GameSystem.Instance.ResourseManager.GetGameWordValue(curTemplate.GetTankNameKey());
            _lblTankName.text = tankName;

            if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
            {
                //部件等级
                int totalLevel = GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
                // Shows the summed part levels against the maximum, and the bar uses the same
                // ratio as a float. For example, parts at 12 out of 40 give "12/40" and a value of
                // 0.3.
                _lblTankPartTotalLevel.text = getCurTankPartlevels() + "/" + totalLevel;
                _progressBarTankPartTotalLevel.value = getCurTankPartlevels() * 1.0f / totalLevel;


                //战斗力
                _lblBattlePower.text = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].BattlePower.ToString();

                //坦克品质
                _spritePinZhiIcon.spriteName = "IconLv" + GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).tank_pinzhi;
                // The quality sprite name is "IconLv" followed by the tank's tank_pinzhi value.
                // For example, pinzhi 3 selects "IconLv3".
                _lblTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)(GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type));

                //显示坦克等级
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar(curTemplate, _gridTankLevel);

                //增幅
                _tankZengFu.gameObject.SetActive(GameSystem.Instance.PlayerInfo.TankList.Count > 1);
            }
            else
            {
                _lblTankName.text =  string.Empty;
                _lblTankType.text = string.Empty;
                _spritePinZhiIcon.spriteName = string.Empty;
            }
        }
    }

    /// <summary>
    /// getCurTankPartlevels this instance.
    /// </summary>
    /// <returns>The cur tank partlevels.</returns>
    int getCurTankPartlevels()
    {
        int curPartlevels = 0;
        // Adds up the template level of every part of the equipped tank. An empty part list gives
        // 0.
        List<TankPartModel> curTankParts = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId];

        foreach (TankPartModel tankPart in curTankParts)
        {
            curPartlevels += tankPart.PartTemplate.level;
        }
        return curPartlevels;
    }

    /// <summary>
    /// showDaoJvMenuList this instance.
    /// </summary>
    void showDaoJvMenuList()
    {
        // First resets every slot under "Grid": icon off, "Add" marker on and count hidden. Then
        // it fills only the slots that hold an equipped prop, so an unequipped slot never keeps an
        // old icon.
        Transform trnasBtnGrid = _btnDaoJv.transform.FindChild("Grid");
        int maxNum = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle;
        foreach (Transform child in trnasBtnGrid)
        {
            UISprite spriteProp = child.GetComponent<UISprite>();
            spriteProp.enabled = false;
            child.Find("Add").gameObject.SetActive(true);
            UILabel lblNum = child.Find("LabelNum").GetComponent<UILabel>();
            lblNum.gameObject.SetActive(false);
        }

        //获取已装备道具
        List<IProp> lstEquipProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Where(p => p.IsEquipped&&!p.isSkillProp())
                                                                                 .ToList<IProp>();

        // Before the guide reaches BattleFinish, and while guides are still incomplete, the list
        // is emptied so every slot shows as empty.
        if (!GameSystem.Instance.NewbieGuideManager.IsAllGuidesComplete && GameSystem.Instance.NewbieGuideManager.HasCompletedStatus < FinishNewbieSection.BattleFinish)
        {
            lstEquipProp = new List<IProp>();
        }

        foreach (IProp prop in lstEquipProp)
        {
            // A prop goes into the child named "SpriteProp" followed by its EquipIndex. For
            // example, index 2 goes into "SpriteProp2".
            Transform trans = trnasBtnGrid.Find("SpriteProp"+prop.EquipIndex);
            trans.Find("Add").gameObject.SetActive(false);
            UISprite spriteProp = trans.GetComponent<UISprite>();
            spriteProp.enabled = true;
            spriteProp.spriteName = prop.PropIcon;
            UILabel lblNum = trans.Find("LabelNum").GetComponent<UILabel>();
            // The count is clamped to the range 0 to MaxEquipNum. With 7 owned and a limit of 5
            // the label reads "5/5"; with 0 owned it reads "0/5".
            int propNum = Mathf.Clamp(prop.PropCount, 0, prop.MaxEquipNum);
            string desTempLate = string.Format("{0}/{1}", propNum.ToString(), prop.MaxEquipNum.ToString());

            lblNum.text = desTempLate;
            lblNum.gameObject.SetActive(true);
        }
        showSkillMenuList();
    }

    public void showSkillMenuList()
    {
        // The upper label shows the current tank skill's free use count. The icon comes from the
        // resource skill template that skill_res points to.
        _lblFreeSkillProp.text = GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillTemplete().skill_ues_times.ToString();

        _btnSkillIcon.spriteName = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(
                                        p => p.id == GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillTemplete().skill_res).skill_icon;

        int usePropNum = 0;
        // The lower label shows how many of the tank's skill props are equipped, clamped to
        // MaxEquipNum. When none are equipped, or the count clamps to 0, the label is left empty.
        IProp skillProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(
            p => p.PropID == GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillPropTemplete().id && p.IsEquipped);
        if (skillProp != null)
        {
            usePropNum = Mathf.Clamp(skillProp.PropCount, 0, skillProp.MaxEquipNum);
        }
        _lblBuySkillProp.text = (usePropNum == 0 ? string.Empty : usePropNum.ToString());
    }

    #endregion

    /// <summary>
    /// beginQuickStart this instance.
    /// </summary>
    public void BeginQuickStart()
    {
        // Does nothing for a player without a role, and in that case the one-shot hook is not
        // consumed either.
        if (!GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
        {
            return;
        }

        if (OnBtnClickQuickStart != null)
        {
            OnBtnClickQuickStart.Execute();
            OnBtnClickQuickStart = null;
        }

        // Reads the play-mode template with id 3 for the level requirement and the title shown in
        // the refusal dialog.
        t_playmodel_templete template = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == 3);

        //判断玩家等级是否满足开启条件
        if (template.level_need <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level)
        {
            // Stores the mode, match mode and quick-start flag before the match request is sent.
            // The loading overlay started here is ended in OnCreateRoomComplate.
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = PlayModeType.PVPPlayMode;
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = MatchMode.ZaoYuMatch;
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.isQuickStart = true;
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.InitTeamBaseController();

            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);

            GameSystem.Instance.NetworkProxy.BeginTeamMatch(-1, MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None);
        }
        else
        {
            // The translated format receives the required level as {0} and the translated mode
            // title as {1}.
            string msg = string.Format("TEAM_CODE_BATTLE_TYPE_NO_OPEN".Translate(), template.level_need, template.title.Translate());
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(msg, DialogButtons.OK, null);
        }
    }

    /// <summary>
    /// Raises the sel mode befor update event.
    /// </summary>
    private void beginSelectMode()
    {
        // Clears the quick-start flag set by BeginQuickStart, so later team handling sees a manual
        // mode choice.
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.isQuickStart = false;
        // A ping of 201 ms or more asks for confirmation first, and only a Yes answer opens mode
        // selection. For example, 250 ms shows the dialog, while 200 ms opens the window directly.
        if (GameSystem.Instance.GameBaseController.HeartController.PingMillis >= 201)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("delayNotice".Translate(), DialogButtons.YesNo,
                (dlgResult) =>
                {
                    switch (dlgResult)
                    {
                        case DialogResult.None:
                            break;
                        case DialogResult.Yes:
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.SelectModeWindowController.NavigateTo();
                            break;
                        case DialogResult.No:
                            break;
                        case DialogResult.OK:
                            break;
                        case DialogResult.Cancel:
                            break;
                        case DialogResult.Close:
                            break;
                        case DialogResult.Buy:
                            break;
                        default:
                            break;
                    }
                });
            return;
        }

        GameSystem.Instance.UIController.LobbyController.MainMenuController.SelectModeWindowController.NavigateTo();
    }

    /// <summary>
    /// createRoomComplate this instance.
    /// </summary>
    public void OnCreateRoomComplate(int roomID, MatchMode matchMode, PlayModeType playModeType, PVEDifficultyLevel difficultyLevel)
    {
        // Ends the loading overlay started in BeginQuickStart, and stores the room data before the
        // team window opens so that window reads the new values. The difficulty is stored narrowed
        // to a byte.
        this.WaitLoadingTask.EndLoading();
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID = roomID;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = matchMode;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = playModeType;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel = (byte)difficultyLevel;

        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetRoomId(roomID);                

        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.NavigateTo();
    }

    #region 外部接口

    /// <summary>
    /// Update the start menu new info.
    /// </summary>
    /// <param name="messageType">Message type.</param>
    /// <param name="hasNew">If set to <c>true</c> is new.</param>
    private void updateStartMenuNewInfo(LobbyNewMessageNotice messageType, bool hasNew)
    {
        // Switches only the badge for the given type; None changes no item badge but still updates
        // the toggle badge below.
        switch (messageType)
        {
            case LobbyNewMessageNotice.None:
                break;
            case LobbyNewMessageNotice.Friends:
                _newFriendsMessage.gameObject.SetActive(hasNew);
                break;
            case LobbyNewMessageNotice.Mails:
                _newMailsMessage.gameObject.SetActive(hasNew);
                break;
            case LobbyNewMessageNotice.Legion:
                _newLegionMessage.gameObject.SetActive(hasNew);
                break;
            default:
                break;
        }

        // LobbyNoticeList is kept free of duplicates, so it records which badge types are lit. The
        // toggle badge is on while any type remains. For example, with Friends lit and Mails
        // cleared the list holds only Friends and the toggle is on; once Friends is cleared too,
        // the toggle goes off.
        if (hasNew)
        {
            if (!GameSystem.Instance.PlayerInfo.LobbyNoticeList.Exists(p => p == messageType))
            {
                GameSystem.Instance.PlayerInfo.LobbyNoticeList.Add(messageType);
            }
        }
        else
        {
            if (GameSystem.Instance.PlayerInfo.LobbyNoticeList.Exists(p => p == messageType))
            {
                GameSystem.Instance.PlayerInfo.LobbyNoticeList.Remove(messageType);
            }
        }

        bool isNoticeNew = GameSystem.Instance.PlayerInfo.LobbyNoticeList.Count > 0;
        _newToggleMessage.gameObject.SetActive(isNoticeNew);
    }

    /// <summary>
    /// 新的好友申请.
    /// </summary>
    private void newFriendsApply()
    {
        // The friend badge is lit while any friend application is pending.
        bool hasNew = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendApplyList.Count > 0;
        updateStartMenuNewInfo(LobbyNewMessageNotice.Friends, hasNew);
    }

    /// <summary>
    /// 邮件提醒.
    /// </summary>
    private void newMailRemaind()
    {
        bool hasNew = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendApplyList.Count > 0;
        // The mail badge follows PlayerMailInfo.BolNewMailRemaind.
        updateStartMenuNewInfo(LobbyNewMessageNotice.Mails, GameSystem.Instance.PlayerInfo.PlayerMailInfo.BolNewMailRemaind);
    }

    public void OpenTheChartsWindowFunc()
    {
        // Sets ladder ranking as the mode before navigating, so the charts window always opens on
        // it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TheChartsController.CurrentRankMode = RankMode.LadderRank;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TheChartsController.NavigateTo();
    }

    #endregion

    #region 大厅小聊天
    /// <summary>
    /// Initializes the lobby small chat window.
    /// </summary>
    private void initLobbySmallChatWindow()
    {
        // Registers both chat callbacks, then shows the queued messages. With the toggle open,
        // messages are shown and marked read. With it closed, the new-message tip follows
        // IsReadChat. An empty queue hides the chat content.
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ShowMessageTipCallBack = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.ShowNewMessagePrompt;
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.MainSmallChatCallBack = receiveChatByLobby;

        if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 0)
        {
            if (_tgMenu.value)
            {
                _smallChatController.ActiveTbContent(true);
                //接受消息之后 清除红点信息
                _smallChatController.SetNewTipVisible(false);
                _smallChatController.MainSmallChat();

                StartCoroutine(ReposionTable());
                GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat = true;
            }
            else
            {
                if (!GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat)
                {
                    _smallChatController.SetNewTipVisible(true);
                }
                else
                {
                    _smallChatController.SetNewTipVisible(false);
                }
            }
        }
        else
        {
            _smallChatController.ActiveTbContent(false);
        }
    }

    /// <summary>
    /// Receives the chat by lobby.
    /// </summary>
    void receiveChatByLobby()
    {
        // Runs for each incoming lobby chat. Unlike initLobbySmallChatWindow, it neither hides the
        // content when the queue is empty nor hides the tip for chat that was already read.
        if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 0)
        {
            //接收消息的时候，判断上面开关是否关闭
            if (_tgMenu.value)
            {
                _smallChatController.ActiveTbContent(true);
                //接受消息之后 清除红点信息
                _smallChatController.SetNewTipVisible(false);
                GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat = true;
                _smallChatController.MainSmallChat();
                StartCoroutine(ReposionTable());
            }
            else
            {
                if (!GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat)
                {
                    _smallChatController.SetNewTipVisible(true);
                }
            }
        }
    }

    /// <summary>
    /// Reposion the table.
    /// </summary>
    /// <returns>The table.</returns>
    IEnumerator ReposionTable()
    {
        // Repositions only after a 0.1 s delay and only if the toggle is still open, so a table
        // the player has already closed is not laid out.
        yield return new WaitForSeconds(0.1f);
        if (_tgMenu.value)
        {
            _smallChatController.RepositionTable();
        }
    }

    #endregion

    /// <summary>
    /// 根据旋转参数初始化并显示坦克模型
    /// </summary>
    public void InitTankModelDateAndPlay(int tankID, Transform parent, Action<GameObject, GameObject> onGetTankAndEffectObject, Action onFinshedLoad)
    {
        // An unknown tank ID does nothing and neither callback is called. Loading is nested: the
        // tank resource comes first, then the gunpoint effect of the tank's common skill. Each
        // load runs under its own BeginLoading and EndLoading pair.
        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankID);
        if (tankTemplate != null)
        {
            GameObject goFirstRechageTankModel = null;
            GameObject goTankAttackEffect = null;

            WaitLoadingTask.BeginLoading(true);
            Logger.Log("Begin Loading Tank Model!!!!!!");
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(tankTemplate.GetTankResID(), null,
                        (isLoadSuccess, tankObject) =>
                        {
                            // Every existing child of parent is destroyed before the load result
                            // is checked, so a failed load still empties the display.
                            foreach (Transform child in parent)
                            {
                                Destroy(child.gameObject);
                            }

                            WaitLoadingTask.EndLoading();
                            if (isLoadSuccess)
                            {
                                WaitLoadingTask.BeginLoading(true);

                                // The model is placed at parent's local origin with unit scale and
                                // zero rotation. Its colliders are disabled, its animation is
                                // stopped and it is moved to layer 14 for display.
                                goFirstRechageTankModel = Instantiate(tankObject) as GameObject;
                                goFirstRechageTankModel.transform.parent = parent.transform;

                                goFirstRechageTankModel.transform.localPosition = Vector3.zero;
                                goFirstRechageTankModel.transform.localScale = Vector3.one;

                                goFirstRechageTankModel.transform.localEulerAngles = Vector3.zero;

                                goFirstRechageTankModel.transform.Find("Colliders").gameObject.SetActive(false);
                                goFirstRechageTankModel.animation.Stop();
                                NGUITools.SetLayer(goFirstRechageTankModel, 14);

                                t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(
                                                                    p => p.id == tankTemplate.tank_common_skill);

                                t_resource_skill_templete curSkillResTemplate = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(
                                                                    p => p.id == skillTemplate.skill_res);


                                // The effect is found through the tank's common skill template and
                                // that skill's resource template, and both lookups must succeed.
                                // If the effect load fails, the tank stays but neither callback
                                // runs.
                                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(curSkillResTemplate.gunpoint_effect, null,
                                                                    (isLoadEffectSuccess, tankEffectObject) =>
                                                                    {
                                                                        WaitLoadingTask.EndLoading();
                                                                        if (isLoadEffectSuccess)
                                                                        {

                                                                            // The effect is parented to FirePosition1 on the
                                                                            // turret, placed at its world position and hidden at
                                                                            // first. Both callbacks run only after this, the
                                                                            // object pair first and then the finished signal.
                                                                            Transform firePostion1T = goFirstRechageTankModel.transform.Find("TankTurretContainer/TankTurret/FirePositions/FirePosition1");

                                                                            goTankAttackEffect = Instantiate(tankEffectObject) as GameObject;
                                                                            goTankAttackEffect.transform.parent = firePostion1T;
                                                                            goTankAttackEffect.transform.position = firePostion1T.position;
                                                                            goTankAttackEffect.transform.localScale = Vector3.one;
                                                                            goTankAttackEffect.transform.localRotation = Quaternion.identity;
                                                                            goTankAttackEffect.layer = 14;
                                                                            //火焰喷射特效 开局隐藏
                                                                            goTankAttackEffect.SetActive(false);
                                                                            NGUITools.SetLayer(goTankAttackEffect, 14);
                                                                            onGetTankAndEffectObject.Execute(goFirstRechageTankModel, goTankAttackEffect);
                                                                            onFinshedLoad.Execute();
                                                                        }
                                                                    }, true);
                            }
                        }, true);
        }
    }

    public float GetCurCameraFOV(float originalFOV)
    {
        // Scales the given field of view by the UIRoot's manualHeight relative to 720. For
        // example, a manual height of 1080 gives a factor of 1.5, so 60 becomes 90. A UIRoot must
        // exist in the scene.
        UIRoot uiRoot = UnityEngine.GameObject.FindObjectOfType<UIRoot>();
        float manualH = System.Convert.ToSingle(uiRoot.manualHeight / 720.0f);

        return originalFOV * manualH;
    }

    #endregion
}
