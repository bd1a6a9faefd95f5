/*
 * Runs the team lobby, where the local player waits with teammates before a match starts.
 * OnInitMenu binds the widgets once. Each visit then registers callbacks on the shared
 * GameSystem.Instance.PlayerInfo models, draws every member from PlayerTeamBaseInfo.MatchUserList
 * and sends requests through NetworkProxy. The public handlers in the network-event region take
 * the server replies and redraw the same widgets. Most team state lives in the shared player-info
 * objects, not in this class. Countdown, tween, chat and tank-list coroutines all run on this
 * MonoBehaviour, so every StopAllCoroutines call cancels all of them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Collections;
using Net.Model;

/// <summary>
/// Base for the team menus. CheckLightBattleIsOpening checks the runtime type against
/// PVEZaoYuTeamController. Subclasses fill the virtual hooks OnBtnBeginMatch, GetPlayerReferrer and
/// InitDifficultyLevelOrMatchModeDes, and may override Validate.
/// </summary>
public class TeamBase : LobbyMenuBase, ITeam
{
    /// <summary>
    /// Assigned from outside through CurMatchModeTemplete. initTeamInfo, UpdateMatchModeDes,
    /// Validate, OnBtnOneKeyRecruitment and onBtnChooseDifficultyLevel all read its fields
    /// directly, so it must be set before the menu is navigated to.
    /// </summary>
    private t_playmodel_templete _curMatchModeTemplete;

    /// <summary>
    /// Filled by InitData with one controller per child of Window/TeamUserList, in hierarchy order.
    /// updateMatchUsersList reserves index 0 for the team leader.
    /// </summary>
    private List<UITeamItemController> _uiTeamItemControllerList;
    private UITeamCurPlayerController _curPlayerTeamController;

    public Action SelectBattleCallBack;
    public Action<UIPopupList> SelectBattleSuccessCallBack;
    /// <summary>
    /// One-shot hook. InitData invokes it and then sets it back to null, so a callback assigned
    /// before initialisation runs exactly once.
    /// </summary>
    public Action GuideTeamCallBack;

    public UILabel LblCurReadyState;

    private UILabel _lblBeginReadyCountDown;
    private UILabel _lblMatchModeTitle;
    private UILabel _lblMatchModeGoal;

    private Transform _changeTankWindow;
    private Transform _inviteFriendWindow;

    private UIButton _btnReady;
    private UIButton _btnLightingBattle;
    private UIButton _btnGoBack;
    private UIButton _btnInviteFriendTab;
    private UIButton _btnInviteLegionTab;
    private UIButton _btnInviteReferrerTab;
    private UIButton _btnInviteFriend;
    private UIButton _btnRefresh;
    private UIButton _btnChangeTankOk;

    private UIGrid _gridInviteFriend;
    private UIGrid _gridInviteJuntuan;
    private UIGrid _gridInviteReferrer;
    private Transform _teamUsesList;
    private UIGrid _tankGrid;

    /// <summary>
    /// Starts on Referrer, so the first opening of the invite window shows the referrer tab.
    /// OnNavigatedFrom resets it to Friend, so later visits open on the friend tab.
    /// </summary>
    private InviteListMode _curInviteListMode = InviteListMode.Referrer;

    private bool isSelectBattle = true;

    /// <summary>
    /// Read live from the shared team info on every access, never cached. OnReceiveBeginTeamMatch
    /// treats -1 as single-player matching with no room.
    /// </summary>
    public int RoomID
    {
        get { return GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID; }
    }

    /// <summary>
    /// Set true by initTeamInfo on entry and false at the start of OnNavigatingFrom, whether or not
    /// the exit is allowed.
    /// </summary>
    public bool IsExistTeam;

    private int _selectTankID;
    private TeamSmallChatContorller _teamSmallChatWindow;
    /// <summary>
    /// Static, together with _nextRecruitmentTime, so the recruitment cooldown is shared by every
    /// team menu instance and survives leaving and re-entering the lobby.
    /// </summary>
    private static bool isOnRecruiting = false;

    private UIButton _btnOneKeyRecruitment;
    private UILabel _lblRecruitmentCountDowm;

    /// <summary>
    /// 当前选中的匹配模式配置表数据
    /// </summary>
    public t_playmodel_templete CurMatchModeTemplete
    {
        get { return _curMatchModeTemplete; }
        set { _curMatchModeTemplete = value; }
    }

    /// <summary>
    /// Created lazily, so callers never see null even before InitData has run.
    /// </summary>
    public List<UITeamItemController> UITeamItemControllerList
    {
        get
        {
            if (_uiTeamItemControllerList == null)
            {
                _uiTeamItemControllerList = new List<UITeamItemController>();
            }
            return _uiTeamItemControllerList;
        }
    }

    public UITeamCurPlayerController CurPlayerTeamController
    {
        get { return _curPlayerTeamController; }
        set { _curPlayerTeamController = value; }
    }

    public InviteListMode CurInviteListMode
    {
        get { return _curInviteListMode; }
        set { _curInviteListMode = value; }
    }

    /// <summary>
    /// 玩家房间信息类中的匹配玩家列表
    /// </summary>
    public List<TeamUserItem> MatchUserList
    {
        get { return GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList; }
    }

    private Transform _transCurPlayer;

    public Transform TransChooseDifficultyLevel;
    public Transform TransCurDifficultyLevel;
    public UILabel LblCurDifficultyLevel;

    public Transform TranMatchModeDes;
    public UILabel LblMatchModeDes;
    private Transform _transSimple;
    private Transform _transMiddle;
    private Transform _transAdvance;
    private UISprite _spriteSimple;
    private UISprite _spriteMiddle;
    private UISprite _spriteAdance;

    private GameObject _tankBGEffect;

    private Camera _camTankShow;
    /// <summary>
    /// 玩家坦克的渲染贴图
    /// </summary>
    private RenderTexture _tankRenderTexture;
    /// <summary>
    /// 玩家坦克贴图
    /// </summary>
    private UITexture _tankPrevTexture;
    private TweenScale _tweenCurPlayReadyBG;

    /// <summary>
    /// Resolves every widget by fixed hierarchy path and wires the click handlers. A path missing
    /// from the prefab makes the chained GetComponent call throw a NullReferenceException. InitData
    /// runs before base.OnInitMenu, so the controller list exists before the base class continues.
    /// </summary>
    public override void OnInitMenu()
    {
        _transCurPlayer = transform.Find("Window/CurUser");
        Transform camTankShow = _transCurPlayer.Find("Camera");
        // On the first run the camera child still sits under CurUser. It is registered on the tank
        // show controller and reparented under it. On a later run the child is gone, so the else
        // branch reuses the camera registered earlier.
        if (camTankShow)
        {
            _camTankShow = camTankShow.GetComponent<Camera>();

            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.TeamTankPrevCam = _camTankShow;
            _camTankShow.transform.parent = GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.transform;
           // Fixed world pose for the preview camera after reparenting. Change these values to
           // reframe the tank preview.
           _camTankShow.transform.position = new  Vector3(-5.2f, 3.05f, 6.2f);
            _camTankShow.transform.eulerAngles = new  Vector3(9f, 135f, 0);
            _camTankShow.transform.localScale = Vector3.one;
        }
        else
        {
            _camTankShow = GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.TeamTankPrevCam;
        }
       
        _tankPrevTexture = _transCurPlayer.Find("textureTankPrev").GetComponent<UITexture>();
        // The camera renders off-screen into a 490x340 ARGB32 target with a 24-bit depth buffer,
        // and the UITexture shows that target in the UI. Mipmaps are off and wrap is clamped, so
        // edge pixels don't repeat.
        _tankRenderTexture = new RenderTexture(490, 340, 24, RenderTextureFormat.ARGB32);
        _tankRenderTexture.generateMips = false;
        // HideFlags.DontSave keeps this runtime-created texture from being saved with the scene.
        _tankRenderTexture.hideFlags = HideFlags.DontSave;
        _tankRenderTexture.wrapMode = TextureWrapMode.Clamp;
        _camTankShow.targetTexture = _tankRenderTexture;
        _tankPrevTexture.mainTexture = _tankRenderTexture;

        _tweenCurPlayReadyBG = _transCurPlayer.Find("BG/ReadyBG").GetComponent<TweenScale>();

        TransChooseDifficultyLevel = transform.Find("Window/DifficultyLevelWindow/DifficultyLevel");
        TransCurDifficultyLevel = transform.Find("Window/DifficultyLevelWindow/CurDifficultyLevel");
        LblCurDifficultyLevel = TransCurDifficultyLevel.Find("LblDifficultyLevel").GetComponent<UILabel>();

        TranMatchModeDes = transform.Find("Window/DifficultyLevelWindow/MatchModeDes");
        LblMatchModeDes = TranMatchModeDes.Find("LblContent").GetComponent<UILabel>();

        _transSimple = TransChooseDifficultyLevel.Find("BtnSimple");
        _transMiddle = TransChooseDifficultyLevel.Find("BtnMiddle");
        _transAdvance = TransChooseDifficultyLevel.Find("BtnAdvance");
        UIEventListener.Get(_transSimple.gameObject).onClick = go => onBtnChooseDifficultyLevel(PVEDifficultyLevel.Simple);
        UIEventListener.Get(_transMiddle.gameObject).onClick = go => onBtnChooseDifficultyLevel(PVEDifficultyLevel.Middle);
        UIEventListener.Get(_transAdvance.gameObject).onClick = go => onBtnChooseDifficultyLevel(PVEDifficultyLevel.Advanced);
        _spriteSimple = _transSimple.transform.GetComponent<UISprite>();
        _spriteMiddle = _transMiddle.transform.GetComponent<UISprite>();
        _spriteAdance = _transAdvance.transform.GetComponent<UISprite>();

        _teamUsesList = transform.Find("Window/TeamUserList");
        _btnReady = transform.Find("Window/CurUser/BtnReady").GetComponent<UIButton>();

        _btnReady.gameObject.AddComponent<UIEventFilterGroup>();

        _lblBeginReadyCountDown = _btnReady.transform.Find("LblCountDown").GetComponent<UILabel>();

        LblCurReadyState = _btnReady.transform.FindChild("Label").GetComponent<UILabel>();

        _btnLightingBattle = transform.Find("Window/CurUser/BtnChangeTank").GetComponent<UIButton>();

        // Evaluated only once, at initialisation. A player who reaches the required level while
        // this menu instance already exists won't see the button until the menu is initialised
        // again.
        if (CheckLightBattleIsOpening())
        {
            _btnLightingBattle.gameObject.SetActive(true);
            _btnLightingBattle.isEnabled = true;
        }
        else
        {
            _btnLightingBattle.gameObject.SetActive(false);
        }

        _changeTankWindow = transform.Find("Window/ChangeTankWindow");

        _btnGoBack = transform.Find("Window/SpriteClose").GetComponent<UIButton>();

        _btnChangeTankOk = _changeTankWindow.Find("Window/BtnOk").GetComponent<UIButton>();

        _inviteFriendWindow = transform.Find("Window/InviteFriendWindow");
        _inviteFriendWindow.gameObject.SetActive(false);

        _btnInviteFriend = _inviteFriendWindow.Find("Window/btnInviteOk").GetComponent<UIButton>();

        _btnRefresh = _inviteFriendWindow.Find("Window/btnRefreshFriendList").GetComponent<UIButton>();

        _gridInviteFriend = _inviteFriendWindow.Find("Window/TeamFriendList/UIGrid").GetComponent<UIGrid>();
        _gridInviteJuntuan = _inviteFriendWindow.Find("Window/TeamJuntuanList/UIGrid").GetComponent<UIGrid>();
        _gridInviteReferrer = _inviteFriendWindow.Find("Window/TeamReferrerList/UIGrid").GetComponent<UIGrid>();

        _btnInviteFriendTab = _inviteFriendWindow.Find("Window/Tab/toggleFriend").GetComponent<UIButton>();
        _btnInviteLegionTab = _inviteFriendWindow.Find("Window/Tab/toggleJunTuan").GetComponent<UIButton>();
        _btnInviteReferrerTab = _inviteFriendWindow.Find("Window/Tab/toggleRecruitment").GetComponent<UIButton>();

        _tankGrid = transform.Find("Window/ChangeTankWindow/Window/ScrollView/Grid").GetComponent<UIGrid>();
        _lblMatchModeTitle = transform.Find("Window/ModelInfo/LblModeTitle").GetComponent<UILabel>();
        _lblMatchModeGoal = transform.Find("Window/ModelInfo/LblModeGold").GetComponent<UILabel>();

        _btnOneKeyRecruitment = transform.Find("Window/ChatWindow/BtnOneKeyRecruitment").GetComponent<UIButton>();
        _lblRecruitmentCountDowm = transform.Find("Window/ChatWindow/LblCountDowm").GetComponent<UILabel>();

        _btnReady.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLightingBattle.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnGoBack.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChangeTankOk.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnInviteFriend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnRefresh.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnInviteFriendTab.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnInviteLegionTab.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnOneKeyRecruitment.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // EventDelegate.Set replaces any existing click handlers. The invite and refresh buttons
        // below use EventDelegate.Add, which appends instead.
        EventDelegate.Set(_btnLightingBattle.onClick, BeginLightningBattle);
        EventDelegate.Set(_btnGoBack.onClick, onClose);
        EventDelegate.Set(_btnChangeTankOk.onClick, changeTankOk);
        // Clicking the rendered tank preview opens the change-tank window.
        UIEventListener.Get(_tankPrevTexture.gameObject).onClick = go => OnBtnShowChangeTank();

        EventDelegate.Add(_btnInviteFriend.onClick, onBtnInviteFriend);

        EventDelegate.Add(_btnRefresh.onClick, refreshInvite);
        EventDelegate.Set(_btnInviteFriendTab.onClick, onBtnInvateableFriendList);
        EventDelegate.Set(_btnInviteLegionTab.onClick, onBtnInvateableLegionList);
        EventDelegate.Set(_btnInviteReferrerTab.onClick, OnBtnInvateableReferrer);
        EventDelegate.Set(_btnOneKeyRecruitment.onClick, OnBtnOneKeyRecruitment);

        // Reuses a chat controller that is already on the ChatWindow object. Only a newly added
        // one gets Init.
        _teamSmallChatWindow = transform.Find("Window/ChatWindow").gameObject.GetComponent<TeamSmallChatContorller>();
        if (!_teamSmallChatWindow)
        {
            _teamSmallChatWindow = transform.Find("Window/ChatWindow").gameObject.AddComponent<TeamSmallChatContorller>();
            _teamSmallChatWindow.Init();
        }

        InitData();

        base.OnInitMenu();
    }

    /// <summary>
    /// Runs on every entry. It marks the player as in a team, fills the mode header, draws the
    /// members and registers refresh callbacks for later server updates. It then may start the
    /// auto-ready countdown, spawns the tank background effect, shows the equipped tank and hides
    /// the main menu.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        // 进入的时候关闭可能打开的收益窗口
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.gameObject.IsActive())
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.CloseAwardWindow();
        }

        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam = true;

        initTeamInfo();

        updateMatchUsersList();

        // Plain assignment replaces any earlier subscriber, so later member-list pushes redraw
        // only this menu.
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnLoadMatchUsersComplete = updateMatchUsersList;

        InitDifficultyLevelOrMatchModeDes();

        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnTeamLoadMatchPlayersComplete = InitDifficultyLevelOrMatchModeDes;

        // The check runs its callback synchronously, and it reports true only for a non-leader
        // member who is NotReady. Only such a member gets the auto-ready countdown coroutine.
        checkIsEnableReadyCountDowm((isCountDowm) =>
        {
            if (isCountDowm)
            {
                _lblBeginReadyCountDown.gameObject.SetActive(true);
                StartCoroutine(beginCountDown());
            }
        });

        // The effect arrives through a callback and may come after the menu has already been
        // hidden. In that case it is destroyed at once, so it doesn't stay behind in the tank show
        // scene.
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTeamTankBGEffect((tankBGEffect) =>
        {
            if (tankBGEffect != null)
            {
                _tankBGEffect = tankBGEffect;
                if (!gameObject.IsActive())
                {
                    GameObject.DestroyImmediate(_tankBGEffect);
                }
            }
        });


        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ClearCurEquippedTankAllTech();

        // Reloads the model only if the show controller displays a tank other than the equipped
        // one. Tech attachments are cleared both now and again after the load completes.
        if (GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.CurrentShowTankID != GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
        {
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, () =>
            {
                GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ClearCurEquippedTankAllTech();
            });
        }

        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(false);
    
        setSmallChatWindow();

        GameSystem.Instance.NewbieGuideManager.CheckAllIsEnableGuideAndBegin();
    }

    /// <summary>
    /// Undoes what OnNavigatedTo set up. It clears several shared callbacks, destroys the
    /// background effect, stops all coroutines, resets the invite tab to Friend, hides the sibling
    /// PlayerInfo panel and shows the main menu again.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnLegionUsersLoadComplete = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnChangeDifficultyLevlComplete = null;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnLoadMatchUsersComplete = null;
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.TeamSmallChatCallBack = null;

        if (_tankBGEffect != null)
        {
            GameObject.DestroyImmediate(_tankBGEffect);
        }

        StopAllCoroutines();

        CurInviteListMode = InviteListMode.Friend;

       transform.parent.FindChild("PlayerInfo").gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(true);

        // Only when navigating to another lobby menu is the equipped tank shown again by template
        // id, so the next menu starts with the right model.
        if (navigateToArgs.UILobbyMenu != null)
        {
            int equippedTankTemplateID = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().id;
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(equippedTankTemplateID);
        }
    }

    /// <summary>
    /// Exit gate for this menu. If the shared IsAllowExit flag is false, navigation is cancelled, a
    /// loading overlay is shown and an ExitTeamLobby request is sent instead. If the flag is true,
    /// navigation proceeds and the chat room id and team chat callback are cleared. onComplete is
    /// called synchronously in both cases.
    /// </summary>
    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        IsExistTeam = false;

        bool isAllowExit = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsAllowExit;

        var e = new NavigationCancelEventArgs(!isAllowExit);

        if (!isAllowExit)
        {
            WaitLoadingTask.BeginLoading(true);

            GameSystem.Instance.NetworkProxy.ExitTeamLobby(RoomID);
        }
        else
        {
            WaitLoadingTask.EndLoading();

            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetRoomId(-1);
            GameSystem.Instance.PlayerInfo.PlayerChatInfo.TeamSmallChatCallBack = null;
        }

        onComplete(e);
    }

    /// <summary>
    /// Resets IsAllowExit to false, so leaving the room again needs the server round trip in
    /// OnNavigatingFrom. The goal text's #killcount# placeholder is replaced by the "killcount"
    /// game parameter. For example, a translated "Kill #killcount# enemies" with the parameter "20"
    /// becomes "Kill 20 enemies".
    /// </summary>
    private void initTeamInfo()
    {
        IsExistTeam = true;
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsAllowExit = false;
        _lblMatchModeTitle.text = CurMatchModeTemplete.title.Translate();
        _lblMatchModeGoal.text = CurMatchModeTemplete.destination.Translate().Replace("#killcount#"
            , GameSystem.Instance.ResourseManager.GetGameParamStringValue("killcount"));
    }

    /// <summary>
    /// 显示默认的难度等级与选择难度等级按钮
    /// </summary>
    public virtual void InitData()
    {
        // Rebuilds the slot list from the children of TeamUserList on every call. Any child
        // missing a UITeamItemController gets one added, so the list count always equals the child
        // count.
        _changeTankWindow.gameObject.SetActive(false);

        UITeamItemControllerList.Clear();

        for (int i = 0; i < _teamUsesList.transform.childCount; i++)
        {
            UITeamItemController teamItem = _teamUsesList.transform.GetChild(i).gameObject.GetComponent<UITeamItemController>();
            if (!teamItem)
            {
                teamItem = _teamUsesList.transform.GetChild(i).gameObject.AddComponent<UITeamItemController>();
            }

            UITeamItemControllerList.Add(teamItem);
        }

        // The current-player controller is resolved only once and kept across later InitData
        // calls.
        if (CurPlayerTeamController == null)
        {
            CurPlayerTeamController = _transCurPlayer.gameObject.GetComponent<UITeamCurPlayerController>();
            if (!CurPlayerTeamController)
            {
                CurPlayerTeamController = _transCurPlayer.gameObject.AddComponent<UITeamCurPlayerController>();
            }
        }

        if (GuideTeamCallBack != null)
        {
            GuideTeamCallBack();
            GuideTeamCallBack = null;
        }
    }

    /// <summary>
    /// Builds the recruitment chat message. The mode title comes from CommonService, and for
    /// GuardGlory mode the team difficulty is appended in parentheses. Mode title, star level and
    /// tank name then fill placeholders 0, 1 and 2 of the translated LblZhaoMuContent template. The
    /// message is sent on the recruitment channel with the room id and a random id taken from a new
    /// Guid's hash, and the cooldown starts.
    /// </summary>
    public virtual void OnBtnOneKeyRecruitment()
    {
        string matchModelTitle = GameSystem.Instance.CommonService.GetRightMatchModelTitleDes(CurMatchModeTemplete.id);
        // For an enum, GetHashCode returns its underlying integer value, so this compares
        // modelType with the numeric value of GuardGlory.
        if (CurMatchModeTemplete.modelType == (int) MatchMode.GuardGlory.GetHashCode())
        {
            matchModelTitle = string.Format(matchModelTitle + "({0})", GameSystem.Instance.CommonService.GetRightDifficultyLevelDes((PVEDifficultyLevel) GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel));
        }

        var tankStarLevel = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().GetTankBaseTemplate().starlevel;
        string tankName = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().GetTankNameKey().Translate();

        var recruitmentStr = string.Format("LblZhaoMuContent".Translate(), matchModelTitle, tankStarLevel, tankName);
        GameSystem.Instance.NetworkProxy.SendChat(ChatChannelType.Recruitment, recruitmentStr, ChatHyperlinkType.Normal, GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID, Guid.NewGuid().GetHashCode());

        BeginRecruitmentCountDowm();
    }

    /// <summary>
    /// Disables the button and schedules re-enabling 30 seconds later in server time, not frame
    /// time. The static end time lets a new menu instance pick up a cooldown that is still running.
    /// </summary>
    private void BeginRecruitmentCountDowm()
    {
        isOnRecruiting = true;
        _btnOneKeyRecruitment.isEnabled = false;
        _lblRecruitmentCountDowm.gameObject.SetActive(true);

        var recruitmentCountDowmTime = 30;

        _nextRecruitmentTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddSeconds(recruitmentCountDowmTime);
    }

    private static DateTime _nextRecruitmentTime;

    /// <summary>
    /// While recruiting, shows the time left until _nextRecruitmentTime each frame. For example,
    /// with 12 s left, GetRemainTimeString receives a 12-second TimeSpan. Once server time reaches
    /// the end, the button is enabled again and the countdown label is hidden.
    /// </summary>
    void Update()
    {
        if (isOnRecruiting)
        {
            if (_nextRecruitmentTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                _lblRecruitmentCountDowm.text = GameSystem.Instance.CommonService.GetRemainTimeString(_nextRecruitmentTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow);
            }
            else
            {
                _btnOneKeyRecruitment.isEnabled = true;
                _lblRecruitmentCountDowm.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The base version hides both difficulty panels and shows only the rule description. It is
    /// also registered as OnTeamLoadMatchPlayersComplete, so it runs again after member loads.
    /// </summary>
    public virtual void InitDifficultyLevelOrMatchModeDes()
    {
        TransChooseDifficultyLevel.gameObject.SetActive(false);
        TransCurDifficultyLevel.gameObject.SetActive(false);

        UpdateMatchModeDes();
    }

    /// <summary>
    /// 更新难度信息
    /// </summary>
    public void UpdateDifficultyLevelInfo()
    {
        var myTeamUserItem = MatchUserList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        var difficultyLevel = (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel;

        if (myTeamUserItem != null)
        {
            if (myTeamUserItem.IsTeamLeader)
            {
                TransChooseDifficultyLevel.gameObject.SetActive(true);

                _spriteSimple.spriteName = "BtnBox2Guan";
                _spriteMiddle.spriteName = "BtnBox2Guan";
                _spriteAdance.spriteName = "BtnBox2Guan";

                switch (difficultyLevel)
                {
                    case PVEDifficultyLevel.None:
                        break;
                    case PVEDifficultyLevel.Simple:
                        _spriteSimple.spriteName = "BtnBox2Kai";
                        break;
                    case PVEDifficultyLevel.Middle:
                        _spriteMiddle.spriteName = "BtnBox2Kai";
                        break;
                    case PVEDifficultyLevel.Advanced:
                        _spriteAdance.spriteName = "BtnBox2Kai";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                TransCurDifficultyLevel.gameObject.SetActive(true);
                LblCurDifficultyLevel.text = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.GetDifficultyLevelString(difficultyLevel);
            }
        }
    }

    public void UpdateMatchModeDes()
    {
        TranMatchModeDes.gameObject.SetActive(true);
        LblMatchModeDes.text = CurMatchModeTemplete.rule_description.Translate();
    }

    /// <summary>
    /// Sends a change only when the chosen level differs from the current one, so clicking the
    /// highlighted button does nothing. The new level is applied through the server reply, not
    /// here.
    /// </summary>
    private void onBtnChooseDifficultyLevel(PVEDifficultyLevel difficultylevel)
    {
        if (GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel != (int)difficultylevel)
        {
            GameSystem.Instance.NetworkProxy.ChangeMatchMode(RoomID, (MatchMode)CurMatchModeTemplete.modelType, difficultylevel);
        }
    }

    /// <summary>
    /// 打开邀请好友界面
    /// </summary>
    public virtual void OnBtnInviteUsersTrans()
    {
        clearInviteUserItems();

        _inviteFriendWindow.gameObject.SetActive(true);

        GetPlayerReferrer();

        switch (CurInviteListMode)
        {
            case InviteListMode.None:
                break;
            case InviteListMode.Referrer:
                GameSystem.Instance.PlayerInfo.PlayerReferrerInfo.OnReceivePlayerReferrerList = OnBtnInvateableReferrer;
                OnBtnInvateableReferrer();
                break;
            case InviteListMode.Friend:
                onBtnInvateableFriendList();
                break;
            case InviteListMode.Juntuan:
                onBtnInvateableLegionList();
                break;
            default:
                break;
        }
    }

    public virtual void GetPlayerReferrer()
    {
    }

    /// <summary>
    /// 打开再选坦克界面
    /// </summary>
    public virtual void OnBtnShowChangeTank()
    {
        _changeTankWindow.gameObject.SetActive(true);

        // 清楚易装备的坦克列表
        foreach (Transform child in _tankGrid.transform)
        {
            Object.Destroy(child.gameObject);
        }

        StartCoroutine(updateTankList());
    }

    public virtual void OnBtnBeginMatch()
    {
    }

    /// <summary>
    /// 刷新邀请好友界面
    /// </summary>
    private void refreshInvite()
    {
        OnBtnInviteUsersTrans();
    }

    private void onClose()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// True only for a PVEZaoYuTeamController whose player level is at least level_need in the
    /// ShanDianMatch mode template. For example, level 15 against level_need 10 returns true, and
    /// level 8 returns false.
    /// </summary>
    private bool CheckLightBattleIsOpening()
    {
        if (this is PVEZaoYuTeamController)
        {
            var playerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
            var needLevel = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == (int)MatchMode.ShanDianMatch).level_need;

            if (playerLevel >= needLevel)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Redraws the whole team. A leader first stops every coroutine, which cancels any auto-ready
    /// countdown. The local player goes to the dedicated controller. The others, sorted by
    /// TeamIndex, fill the slots: slot 0 takes the leader if one is among them, and the rest follow
    /// in order. For example, other members with TeamIndex 3 (leader), 1 and 2 in three slots give
    /// slots 3, 1, 2. Slots beyond the member count stay empty, and members beyond the slot count
    /// aren't shown.
    /// </summary>
    private void updateMatchUsersList()
    {
        var backItem = MatchUserList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        if (backItem != null && backItem.IsTeamLeader)
        {
            StopAllCoroutines();
        }

        TeamUserItem curTeamUserItem = MatchUserList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        CurPlayerTeamController.TeamUserItem = curTeamUserItem;
        CurPlayerTeamController.Init();

        var leaveUsers = MatchUserList.FindAll(p => p.UserID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            .OrderByCustom((x, y) => x.TeamIndex.CompareTo(y.TeamIndex)).ToList();

        for (int i = 0; i < UITeamItemControllerList.Count; i++)
        {
            UITeamItemController item = UITeamItemControllerList[i];

            // Cleared first, so a member who left doesn't stay in a slot that now has no one to
            // fill it.
            item.TeamUserItem = null;

            if (i == 0)
            {
                TeamUserItem leaderUserItem = leaveUsers.Find(p => p.IsTeamLeader == true);

                if (leaderUserItem != null)
                {
                    item.TeamUserItem = leaderUserItem;
                    leaveUsers.Remove(leaderUserItem);
                }
                else if (leaveUsers.Count > 0)
                {
                    item.TeamUserItem = leaveUsers[0];
                    leaveUsers.RemoveAt(0);
                }
            }
            else
            {
                if (leaveUsers.Count > 0)
                {
                    item.TeamUserItem = leaveUsers[0];
                    leaveUsers.RemoveAt(0);
                }
            }

            // Every slot, filled or empty, gets the same invite action, which opens the invite
            // window.
            item.onBtnInviteUser = OnBtnInviteUsersTrans;
            item.Init();
        }

        updateUserReadyStateString();
    }

    /// <summary>
    /// 这里设置btnReady的OnClick类型事件(1.切换准备状态的事件，2.开始匹配)
    /// </summary>
    public virtual void updateUserReadyStateString()
    {
        if (_btnReady)
        {
            _btnReady.onClick.Clear();

            List<TeamUserItem> userList = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList;

            TeamUserItem curUserItem = userList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

            if (curUserItem != null)
            {
                if (curUserItem.IsTeamLeader)
                {
                    _lblBeginReadyCountDown.gameObject.SetActive(false);
                    _btnLightingBattle.isEnabled = true;
                    LblCurReadyState.text = "BegionMatch".Translate();
                    EventDelegate.Set(_btnReady.onClick, OnBtnBeginMatch);
                }
                else
                {
                    string str = string.Empty;
                    switch (curUserItem.State)
                    {
                        case UserTeamState.None: { } break;
                        case UserTeamState.GetReady:
                            {
                                str = "CancelReady".Translate();
                                // A member who is already ready can't start a lightning battle
                                // until they cancel ready.
                                _btnLightingBattle.isEnabled = false;
                            }
                            break;
                        case UserTeamState.NotReady:
                            {
                                _btnLightingBattle.isEnabled = true;
                                str = "Label_ZhunBei".Translate();
                            }
                            break;
                    }

                    LblCurReadyState.text = str;

                    EventDelegate.Set(_btnReady.onClick, changeCurUserState);
                }
            }
        }
    }

    /// <summary>
    /// Switching tabs swaps the shared callbacks, so only the visible list's data source pushes
    /// updates. The friend tab listens for friend state changes and clears all three legion
    /// callbacks.
    /// </summary>
    private void onBtnInvateableFriendList()
    {
        CurInviteListMode = InviteListMode.Friend;
        updateTabState(CurInviteListMode);

        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByTeamCallBack = refreshInviteableFriend;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnLegionUsersLoadComplete = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = null;

        refreshInviteableFriend();
    }

    /// <summary>
    /// The legion tab drops the friend callback and listens to legion member and base-info changes.
    /// The list is filled at once if legion members are already loaded, or after GetLegionUserList
    /// completes otherwise.
    /// </summary>
    private void onBtnInvateableLegionList()
    {
        CurInviteListMode = InviteListMode.Juntuan;
        updateTabState(CurInviteListMode);
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByTeamCallBack = null;

        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = loadInviteableLegion;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = loadInviteableLegion;

        // checkLoadLegionUsers calls this only when the player is in a legion. Without a legion
        // the tab only logs, and its list stays empty.
        checkLoadLegionUsers(isLoad =>
        {
            if (isLoad)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnLegionUsersLoadComplete = null;
                loadInviteableLegion((List<InviteableUserItem> inviteableUserItemList) =>
                {
                    OnLoadInviteableUserList(true, 0, InviteListMode.Juntuan, inviteableUserItemList);
                });
            }
            else
            {
                // The parameterless overload is registered so that the load reply fills the tab.
                // The immediate-load branch above clears this callback instead.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnLegionUsersLoadComplete = loadInviteableLegion;
                GameSystem.Instance.NetworkProxy.GetLegionUserList();
            }
        }
        );
    }

    /// <summary>
    /// Builds the list only when IsLoadPlayerReferrer is true. Otherwise it waits for
    /// OnReceivePlayerReferrerList, which OnBtnInviteUsersTrans sets, to call it again. Platform
    /// names are translated here.
    /// </summary>
    private void OnBtnInvateableReferrer()
    {
        CurInviteListMode = InviteListMode.Referrer;
        updateTabState(InviteListMode.Referrer);

        if (GameSystem.Instance.PlayerInfo.PlayerReferrerInfo.IsLoadPlayerReferrer)
        {
            List<PlayerModel> playerList = GameSystem.Instance.PlayerInfo.PlayerReferrerInfo.ReferrerList;
            List<InviteableUserItem> inviteableUserItemList = new List<InviteableUserItem>();
            for (int i = 0; i < playerList.Count; i++)
            {
                PlayerModel player = playerList[i];

                InviteableUserItem inviteItem = new InviteableUserItem();

                inviteItem.EquippedTankTemplateID = player.PlayerCurrentUseTank;
                inviteItem.FriendState = (FriendState)player.PlayerOnlineState;
                inviteItem.JuntuanName = player.PlayerLegionName;
                inviteItem.UserID = player.UID;
                inviteItem.UserLevel = player.PlayerLevel;
                inviteItem.UserNickName = player.PlayerName;
                inviteItem.InviteListMode = InviteListMode.Friend;
                inviteItem.IsShowPlatformName = GameSystem.Instance.PlayerInfo.PlayerReferrerInfo.IsShowPlatformName;
                inviteItem.PlatformName = player.PlatformName.Translate();

                inviteableUserItemList.Add(inviteItem);
            }

            OnLoadInviteableUserList(true, 0, InviteListMode.Referrer, inviteableUserItemList);
        }
    }

    /// <summary>
    /// Updates the state of the invite tab.
    /// </summary>
    /// <param name="inviteMode">Invite mode.</param>
    private void updateTabState(InviteListMode inviteMode)
    {
        _btnInviteFriendTab.transform.Find("Selected").gameObject.SetActive(false);
        _btnInviteLegionTab.transform.Find("Selected").gameObject.SetActive(false);
        _btnInviteReferrerTab.transform.Find("Selected").gameObject.SetActive(false);

        _gridInviteFriend.transform.parent.gameObject.SetActive(false);
        _gridInviteJuntuan.transform.parent.gameObject.SetActive(false);
        _gridInviteReferrer.transform.parent.gameObject.SetActive(false);

        switch (inviteMode)
        {
            case InviteListMode.None:
                break;
            case InviteListMode.Referrer:
                _btnInviteReferrerTab.transform.Find("Selected").gameObject.SetActive(true);
                _gridInviteReferrer.transform.parent.gameObject.SetActive(true);
                break;
            case InviteListMode.Friend:
                _btnInviteFriendTab.transform.Find("Selected").gameObject.SetActive(true);
                _gridInviteFriend.transform.parent.gameObject.SetActive(true);
                break;
            case InviteListMode.Juntuan:
                _btnInviteLegionTab.transform.Find("Selected").gameObject.SetActive(true);
                _gridInviteJuntuan.transform.parent.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reports true when legion members are already loaded and false when they still need fetching.
    /// When the player has no legion, the callback is never invoked.
    /// </summary>
    private void checkLoadLegionUsers(Action<bool> checkLoadComplete)
    {
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
        {
            if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsLoadedLegionUserList)
            {
                checkLoadComplete(true);
            }
            else
            {
                checkLoadComplete(false);
            }
        }
        else
        {
            Logger.Log("Not Join Legion");
        }
    }

    /// <summary>
    /// Callback overload used when members are already loaded. It leaves out the local player and
    /// also copies the translated platform name and its display flag. The callback is skipped when
    /// no other member is left.
    /// </summary>
    private void loadInviteableLegion(Action<List<InviteableUserItem>> onLoadInviteableLeionComplete)
    {
        var inviteableList = new List<InviteableUserItem>();

        var legionItemInfoList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList.Where(p => p.UserID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID).ToList();

        for (int i = 0; i < legionItemInfoList.Count; i++)
        {
            LegionUserItemInfoModel userItem = legionItemInfoList[i];

            InviteableUserItem inviteItem = new InviteableUserItem();

            inviteItem.EquippedTankTemplateID = userItem.CurTankID;
            inviteItem.FriendState = (FriendState)userItem.OnlineState;
            inviteItem.JuntuanName = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
            inviteItem.UserID = userItem.UserID;
            inviteItem.UserLevel = userItem.UserLevel;
            inviteItem.UserNickName = userItem.UserNickName;
            inviteItem.InviteListMode = InviteListMode.Juntuan;
            inviteItem.IsShowPlatformName = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsShowPlatformName;
            inviteItem.PlatformName = userItem.PlatformName.Translate();

            inviteableList.Add(inviteItem);
        }

        if (inviteableList != null && inviteableList.Count > 0)
        {
            onLoadInviteableLeionComplete(inviteableList);
        }
    }

    /// <summary>
    /// Parameterless overload used as a change and load-complete callback. It fills the same fields
    /// except the two platform fields. An empty result doesn't call OnLoadInviteableUserList, so a
    /// list shown earlier is not cleared by this path.
    /// </summary>
    private void loadInviteableLegion()
    {
        var inviteableList = new List<InviteableUserItem>();

        var legionItemInfoList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList.Where(p => p.UserID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID).ToList();

        for (int i = 0; i < legionItemInfoList.Count; i++)
        {
            LegionUserItemInfoModel userItem = legionItemInfoList[i];

            InviteableUserItem inviteItem = new InviteableUserItem();

            inviteItem.EquippedTankTemplateID = userItem.CurTankID;
            inviteItem.FriendState = (FriendState)userItem.OnlineState;
            inviteItem.JuntuanName = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
            inviteItem.UserID = userItem.UserID;
            inviteItem.UserLevel = userItem.UserLevel;
            inviteItem.UserNickName = userItem.UserNickName;
            inviteItem.InviteListMode = InviteListMode.Juntuan;

            inviteableList.Add(inviteItem);
        }

        if (inviteableList != null && inviteableList.Count > 0)
        {
            OnLoadInviteableUserList(true, 0, InviteListMode.Juntuan, inviteableList);
        }
    }

    /// <summary>
    /// Converts the friend list into invite rows. The platform name is copied without translation,
    /// unlike the legion and referrer lists. With no friends nothing is drawn and the grid is left
    /// as it was.
    /// </summary>
    private void refreshInviteableFriend()
    {
        List<InviteableUserItem> inviteableList = null;

        int playerCount = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendsList.Count;

        if (playerCount > 0)
        {
            inviteableList = new List<InviteableUserItem>();
            InviteableUserItem item = null;

            for (int i = 0; i < playerCount; i++)
            {
                item = new InviteableUserItem();
                PlayerModel player = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendsList[i];
                item.EquippedTankTemplateID = player.PlayerCurrentUseTank;
                item.FriendState = (FriendState)player.PlayerOnlineState;
                item.JuntuanName = player.PlayerLegionName;
                item.UserID = player.UID;
                item.UserLevel = player.PlayerLevel;
                item.UserNickName = player.PlayerName;
                item.InviteListMode = InviteListMode.Friend;

                item.PlatformName = player.PlatformName;
                item.IsShowPlatformName = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.IsShowPlatformName;

                inviteableList.Add(item);
            }
        }

        if (inviteableList != null && inviteableList.Count > 0)
        {
            OnLoadInviteableUserList(true, 0, InviteListMode.Friend, inviteableList);
        }
    }

    /// <summary>
    /// 发送邀请好友的请求
    /// </summary>
    private void onBtnInviteFriend()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByTeamCallBack = null;

        List<InviteableUserItemController> checkedList = new List<InviteableUserItemController>();

        if (_gridInviteFriend.gameObject.activeInHierarchy)
        {
            var userItemList = _gridInviteFriend.GetComponentsInChildren<InviteableUserItemController>();
            checkedList = userItemList.Where(p => p.IsChecked()).ToList();

            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.JoinType = InviteListMode.Friend;

            Logger.Log("invite friend");
        }
        else if (_gridInviteJuntuan.gameObject.activeInHierarchy)
        {
            var userItemList = _gridInviteJuntuan.GetComponentsInChildren<InviteableUserItemController>();
            checkedList = userItemList.Where(p => p.IsChecked()).ToList();

            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.JoinType = InviteListMode.Juntuan;

            Logger.Log("invite juntuan");
        }
        else if (_gridInviteReferrer.gameObject.activeInHierarchy)
        {
            var userItemList = _gridInviteReferrer.GetComponentsInChildren<InviteableUserItemController>();
            checkedList = userItemList.Where(p => p.IsChecked()).ToList();

            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.JoinType = InviteListMode.Recruitment;
        }

        if (checkedList.Count > 0)
        {
            _inviteFriendWindow.gameObject.SetActive(false);

            List<long> userIDs = checkedList.Select(p => p.InviteableUserItem.UserID).ToList();

            MatchMode matchMode = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode;

            PlayModeType playModeType = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType;

            GameSystem.Instance.NetworkProxy.InviteBattle(RoomID, userIDs, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname,
                matchMode, playModeType, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel, GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
        }
        else
        {
            _inviteFriendWindow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one item per owned tank while the grid is hidden, so the half-built layout isn't
    /// seen. Icons load asynchronously and are applied only on success. The loop waits one fixed
    /// update, then repositions the grid, resets the scroll view and shows the grid.
    /// </summary>
    private IEnumerator updateTankList()
    {
        _tankGrid.gameObject.SetActive(false);

        var tankItemPref = Extensions.GetGameParam(transform, "TankItem");

        foreach (var tank in GameSystem.Instance.PlayerInfo.TankList)
        {
            var tankItem = Instantiate(tankItemPref) as GameObject;

            tankItem.transform.parent = _tankGrid.transform;
            tankItem.transform.localPosition = Vector3.zero;
            tankItem.transform.localScale = Vector3.one;
            tankItem.transform.rotation = Quaternion.identity;

            GameSystem.Instance.PlayerInfo.LoadTankIconTexture(tank.id, (isSucceed, tankIconTexture) =>
            {
                if (isSucceed)
                {
                    tankItem.transform.Find("TankIcon").GetComponent<UITexture>().mainTexture = tankIconTexture;
                }
            }, false);

            var tankModelComponent = tankItem.AddComponent<TeamMatchTankItemInfo>();
            tankModelComponent.TankModel = tank;
            tankModelComponent.InitData();
        }

        yield return new WaitForFixedUpdate();

        _tankGrid.repositionNow = true;
        _tankGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        _tankGrid.transform.parent.GetComponent<UIScrollView>().disableDragIfFits = true;
        _tankGrid.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only remembers the choice and highlights it. Nothing is sent until changeTankOk.
    /// </summary>
    public void TankItem_Click(TeamMatchTankItemInfo info)
    {
        _selectTankID = info.TankModel.id;

        setTankSelected(info);
    }

    /// <summary>
    /// Every child of the tank grid is expected to carry TeamMatchTankItemInfo, which
    /// updateTankList adds to each item. All items except the clicked one are unselected.
    /// </summary>
    private void setTankSelected(TeamMatchTankItemInfo info)
    {
        foreach (Transform child in _tankGrid.transform)
        {
            var tankItem = child.GetComponent<TeamMatchTankItemInfo>();

            if (tankItem != info)
            {
                tankItem.IsSelected = false;
                tankItem.UnSelected();
            }
        }

        info.IsSelected = true;
        info.Selected();
    }

    /// <summary>
    /// Starting a lightning battle hides the auto-ready countdown and stops every coroutine, so the
    /// countdown can't mark the player ready later.
    /// </summary>
    private void BeginLightningBattle()
    {
        _lblBeginReadyCountDown.gameObject.SetActive(false);
        StopAllCoroutines();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LightningBattleController.ShowTipsForBeginLightningBattle();
    }

    /// <summary>
    /// Sends a change only when the selection differs from the equipped tank's id. The window is
    /// then closed by OnChangeEquippedTank when the reply arrives. Picking the equipped tank just
    /// closes the window.
    /// </summary>
    private void changeTankOk()
    {
        if (_selectTankID != GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().id)
        {
            GameSystem.Instance.NetworkProxy.ChangeEquippedTank(RoomID, _selectTankID);
        }
        else
        {
            _changeTankWindow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles a non-leader's ready state. Going to ready first hides the countdown label and must
    /// pass Validate, and a failed check sends nothing. Cancelling ready stops all coroutines. The
    /// request sends the opposite of the current state, so NotReady sends true.
    /// </summary>
    private void changeCurUserState()
    {
        List<TeamUserItem> userList = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList;

        TeamUserItem curUserItem = userList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        if (curUserItem != null && !curUserItem.IsTeamLeader)
        {
            // 准备转准备
            if (curUserItem.State == UserTeamState.NotReady)
            {
                _lblBeginReadyCountDown.gameObject.SetActive(false);
                if (Validate() == false)
                {
                    return;
                }
            }

            // 准备转取消准备
            if (curUserItem.State == UserTeamState.GetReady)
            {
                StopAllCoroutines();
            }

            bool isReady = curUserItem.State == UserTeamState.GetReady ? true : false;

            GameSystem.Instance.NetworkProxy.ChangeTeamUserState(RoomID, !isReady);
        }
    }

    /// <summary>
    /// Checks the player's oil against the mode's oil_need. When oil is short it shows a Yes/No
    /// dialog, where Yes opens the fuel menu. It returns false at once, without waiting for the
    /// answer. For example, 5 oil against a need of 10 fails.
    /// </summary>
    public virtual bool Validate()
    {
        var curOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        var needOil = CurMatchModeTemplete.oil_need;

        if (curOil < needOil)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("OIL_NOT_ENOUGH".Translate(),
                DialogButtons.YesNo, digResult =>
                {
                    switch (digResult)
                    {
                        case DialogResult.None:
                            break;
                        case DialogResult.Yes:
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.FeulOilMenuController.NavigateTo();
                            break;
                        case DialogResult.No:
                            break;
                        default:
                            break;
                    }
                });

            return false;
        }

        return true;
    }

    /// <summary>
    /// Destroys the given effect 0.3 s after the coroutine starts.
    /// </summary>
    private IEnumerator destroyFireEffect(GameObject fireEffect)
    {
        yield return new WaitForSeconds(0.3f);
        Object.DestroyImmediate(fireEffect.gameObject);
    }

    /// <summary>
    /// Hides the ready background, waits 0.3 s, then shows it and replays its scale tween from the
    /// start, so the tween always restarts fully.
    /// </summary>
    private IEnumerator onPlayReadyBGAnimation()
    {
        _tweenCurPlayReadyBG.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);

        _tweenCurPlayReadyBG.gameObject.SetActive(true);
        _tweenCurPlayReadyBG.ResetToBeginning();
        _tweenCurPlayReadyBG.PlayForward();
    }

    #region 接收网络事件
    /// <summary>
    /// 进入组队匹配界面
    /// </summary>
    public virtual void OnReceiveBeginTeamMatch(bool isSucced, int waitTime, MatchModeInfo matchModeInfo)
    {
        if (isSucced && waitTime != 0)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(false);

            List<TeamUserItem> matchUsers = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList;

            // 如果是单人匹配，则不显示名单,此处不能移到TeamMatchingController中，这时开始匹配会自动退出对战房间
            if (RoomID == -1)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.IsTeamLeader = true;
                matchUsers.Clear();
            }
            else
            {
                TeamUserItem myTeamUserItem = matchUsers.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.IsTeamLeader = myTeamUserItem.IsTeamLeader;
            }

            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.BackAllDialog();

            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.MatchModeInfo = matchModeInfo;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.RoomID = RoomID;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.TeamUserItemList = matchUsers;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController._matchTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;

            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.NavigateTo();
        }
    }

    /// <summary>
    /// 踢人
    /// </summary>
    public void OnKickedUser(bool isSuccess, long kickedUserID)
    {
        bool selectCurUser = kickedUserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;

        List<TeamUserItem> matchUsers = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList;

        TeamUserItem myTeamUserItem = matchUsers.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        if (isSuccess)
        {
            if (myTeamUserItem.IsTeamLeader)
            {
                // 发送提示框
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Message37".Translate(), DialogButtons.OK);
            }
            else if (selectCurUser)
            {
                GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.ResetPlayerTeamBaseInfo();
                GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsAllowExit = true;
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();

                // 发送提示框
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Message38".Translate(), DialogButtons.OK, dlgResult => { });
            }
        }
    }

	/// <summary>
	/// Only a successful switch to ready (isToReady == 1) stops all coroutines, including the
	/// auto-ready countdown, and replays the ready background tween.
	/// </summary>
	public void OnTeamUserStateChanged(bool isSuccess, byte isToReady)
    {
        if (isSuccess && isToReady == 1)
        {
            StopAllCoroutines();
            StartCoroutine(onPlayReadyBGAnimation());
        }
    }

    /// <summary>
    /// 切换坦克事件
    /// </summary>
    public void OnChangeEquippedTank(ScChangeEquippedTank scChangeEquippedTank)
    {
        if (scChangeEquippedTank.IsSuccess == 1)
        {
            GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId = scChangeEquippedTank.TankId;
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(scChangeEquippedTank.TankId, () =>
            {
                GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTeamTankBGEffect((tankBGEffect) =>
                {
                    if (tankBGEffect != null)
                    {
                        _tankBGEffect = tankBGEffect;
                    }
                });
            });
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(scChangeEquippedTank.IsSuccess, DialogButtons.OK);
        }

        _changeTankWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Receives the invite list using listener.
    /// </summary>
    /// <param name="inviteableUserItemList"></param>
    public void OnLoadInviteableUserList(bool isSuccess, int errorCode, InviteListMode inviteListMode, List<InviteableUserItem> inviteableUserItemList)
    {
        if (isSuccess)
        {
            UIGrid grid = _gridInviteFriend;
            GameObject userItemPref = null;

            switch (inviteListMode)
            {
                case InviteListMode.None:
                    break;
                case InviteListMode.Referrer:
                    grid = _gridInviteReferrer;
                    userItemPref = Extensions.GetGameParam(grid.transform, "InviteReferrerItemPref") as GameObject;
                    break;
                case InviteListMode.Friend:
                    grid = _gridInviteFriend;
                    userItemPref = Extensions.GetGameParam(grid.transform, "InviteFriendItemPref") as GameObject;
                    break;
                case InviteListMode.Juntuan:
                    grid = _gridInviteJuntuan;
                    userItemPref = Extensions.GetGameParam(grid.transform, "InviteJuntuanUserItemPref") as GameObject;
                    break;
                default:
                    break;
            }

            clearInviteUserItems();

            if (userItemPref != null)
            {
                // Only online users get a row. For example, five entries with two online produce
                // two rows.
                inviteableUserItemList = inviteableUserItemList.Where(p => p.FriendState == FriendState.OnLine).ToList();

                foreach (var item in inviteableUserItemList)
                {
                    GameObject player = Instantiate(userItemPref) as GameObject;
                    // Turns off automatic collider resizing on the row's toggle sprite before the
                    // row is parented and scaled.
                    player.transform.Find("Select/Toggle").GetComponent<UISprite>().autoResizeBoxCollider = false;
                    player.transform.parent = grid.transform;
                    player.transform.localScale = Vector3.one;
                    player.transform.localPosition = Vector3.zero;
                    player.transform.localRotation = Quaternion.identity;

                    InviteableUserItemController itemController = player.AddComponent<InviteableUserItemController>();
                    itemController.InviteableUserItem = item;
                }
            }

            grid.BeginReposition();
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(errorCode, DialogButtons.OK);
        }
    }
    #endregion 接收网络事件

    /// <summary>
    /// 清楚所有的好友Item
    /// </summary>
    private void clearInviteUserItems()
    {
        if (_gridInviteFriend)
        {
            _gridInviteFriend.ClearChilddren();
        }

        if (_gridInviteJuntuan)
        {
            _gridInviteJuntuan.ClearChilddren();
        }

        if (_gridInviteReferrer)
        {
            _gridInviteReferrer.ClearChilddren();
        }
    }

    /// <summary>
    /// Points the shared chat window at this room and routes team chat to teamSmallChat. If
    /// messages are already queued they are shown now. Otherwise the content area is hidden.
    /// </summary>
    private void setSmallChatWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetRoomId(RoomID);

        GameSystem.Instance.PlayerInfo.PlayerChatInfo.TeamSmallChatCallBack = teamSmallChat;
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ShowMessageTipCallBack = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.ShowNewMessagePrompt;

        if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 0)
        {
            teamSmallChat();
        }
        else
        {
            _teamSmallChatWindow.ActiveTbContent(false);
        }
    }

    /// <summary>
    /// Marks chat as read, shows the content and pushes the queued messages. The table is
    /// repositioned 0.02 s later rather than in the same frame. Any StopAllCoroutines call in this
    /// class also cancels that pending reposition.
    /// </summary>
    private void teamSmallChat()
    {
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat = true;
        _teamSmallChatWindow.ActiveTbContent(true);
        _teamSmallChatWindow.TeamSmallChat();
        StartCoroutine(ReposionTable());
    }

    public IEnumerator ReposionTable()
    {
        yield return new WaitForSeconds(0.02f);

        _teamSmallChatWindow.RepositionTable();
        yield return new WaitForFixedUpdate();
    }

    #region 准备倒计时相关
    /// <summary>
    /// Runs the callback synchronously. It passes true only for a member who is in MatchUserList,
    /// isn't the leader and is NotReady.
    /// </summary>
    private void checkIsEnableReadyCountDowm(Action<bool> checkComplete)
    {
        bool isCountDowm = false;
        TeamUserItem backItem = MatchUserList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        if (backItem != null && !backItem.IsTeamLeader && backItem.State == UserTeamState.NotReady)
        {
            isCountDowm = true;
        }
        checkComplete(isCountDowm);
    }

    /// <summary>
    /// Counts down from the BeginReadyCountDownTime game parameter, updating the label once per
    /// second. For example, a value of 10 shows 10 down to 1, and after about ten seconds it sends
    /// ready = true and replays the ready animation. A value of zero or less sends ready at once.
    /// Leader changes, lightning battle, manual ready toggles and leaving the menu all cancel it
    /// through StopAllCoroutines.
    /// </summary>
    private IEnumerator beginCountDown()
    {
        var countDownTime = GameSystem.Instance.ResourseManager.GetGameParamIntValue("BeginReadyCountDownTime");
        while (countDownTime > 0)
        {
            _lblBeginReadyCountDown.text = string.Format("AutoBeginReadyDes".Translate(), countDownTime);
            yield return new WaitForSeconds(1);
            countDownTime--;
        }
        _lblBeginReadyCountDown.gameObject.SetActive(false);

        // 倒计时完后切换准备状态
        GameSystem.Instance.NetworkProxy.ChangeTeamUserState(RoomID, true);

        StartCoroutine(onPlayReadyBGAnimation());
    }
    #endregion
}
