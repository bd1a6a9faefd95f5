/*
 * Drives the lobby screen for the player's own legion, which has three tabs: base info, member
 * list and management. Init must run once first. It attaches the three child controllers, finds
 * every widget by its fixed hierarchy path and wires the button clicks. On each visit,
 * OnNavigatedTo registers a kick handler, reopens the remembered tab, requests the member list if
 * it has not been loaded, and shows or hides the leader-only buttons. The shared
 * PlayerLegionInfoModel holds the common state, and tab switches and leaving the screen clear its
 * change callbacks so only the visible tab receives updates. Notice edits and exit requests go to
 * the network proxy behind a loading overlay.
 */
using UnityEngine;
using System.Collections.Generic;


public class SelfLegionDetailInfoController : LobbyMenuBase
{
    /// <summary>
    /// 军团动态信息控制器
    /// </summary>
    LegionActionController _legionActionController;
    /// <summary>
    /// Read-only access to the action list controller; it stays null until Init has run.
    /// </summary>
    public LegionActionController LegionActionController
    {
        get { return _legionActionController; }
    }

    /// <summary>
    /// 军团成员信息控制器
    /// </summary>
    LegionUserController _legionUserController;
    public LegionUserController LegionUserController
    {
        get { return _legionUserController; }
    }

    /// <summary>
    /// 军团管理信息控制器
    /// </summary>
    LegionSettingController _legionSettingController;
    public LegionSettingController LegionSettingController
    {
        get { return _legionSettingController; }
    }
    private LegionInfoType _curLegionInfoTab;
    /// <summary>
    /// onTabClick never writes this value. Init and OnNavigatedFrom reset it to LegionSelfInfo, so
    /// only an outside caller using the setter can make the next OnNavigatedTo open a different
    /// tab.
    /// </summary>
    public LegionInfoType CurLegionInfoTab
    {
        get { return _curLegionInfoTab; }
        set { _curLegionInfoTab = value; }
    }

    /// <summary>
    /// Tab buttons; each one has a child named "Fg" that onTabClick switches on as the selected
    /// highlight.
    /// </summary>
    UIButton _btnManageLegion;
    UIButton _btnLegionUserList;
    UIButton _btnLegionInfo;

    UILabel _lblLegionName;
    UIButton _btnModifyLegionNotice;
    UIButton _btnViewLegionAction;
    UISprite _spriteLeginIcon;
    UILabel _lblLegionJoinMode;
    UILabel _lblLegionNotice;
    UILabel _lblLegionTotalHonor;
    UILabel _lblLegionSeasonRank;
    UILabel _lblLegionUserCount;


    UILabel _lblLegionJob;
    /// <summary>
    /// Text of the input inside the edit-notice window; ModifyLegionNotice submits exactly this
    /// text.
    /// </summary>
    UILabel _labelLegionNotice;
    UIButton _btnEditLegionNotice;
    UIButton _btnCancelLegionNotice;
    UIButton _btnExitLegion;

    /// <summary>
    /// "SpriteNew" badge on the action button, switched on and off by UpdateLegionAcionTips.
    /// </summary>
    UISprite _spriteNotice;
    private UILabel _lblLegionGeneralName;

    /// <summary>
    /// Roots of the three tab panels; onTabClick hides all three and then shows one.
    /// </summary>
    private Transform _transLegionInfo;
    private Transform _transLegionUserList;
    private Transform _transLegionManage;
    public void Init()
    {
        // The screen starts inactive; the Find calls below still work because Transform.Find also
        // searches inactive children.
        gameObject.SetActive(false);

        // Child controllers are added as components at runtime and initialised at once, so each
        // path must exist or Find returns null and the call throws.
        _legionActionController = transform.Find("LegionBaselInfo/LegionAction").gameObject.AddComponent<LegionActionController>();
        _legionActionController.Init();

        _legionUserController = transform.Find("LegionMember").gameObject.AddComponent<LegionUserController>();
        _legionUserController.Init();

        _legionSettingController = transform.Find("LegionSetting").gameObject.AddComponent<LegionSettingController>();
        _legionSettingController.Init();

        _btnManageLegion = transform.Find("Tab/BtnManage").GetComponent<UIButton>();
        _btnLegionUserList = transform.Find("Tab/BtnMember").GetComponent<UIButton>();
        // FindChild performs the same path lookup as Find.
        _btnLegionInfo = transform.FindChild("Tab/BtnBaseInfo").GetComponent<UIButton>();

        _lblLegionName = transform.Find("LegionBaselInfo/LegionInfo/LabelLegionName").GetComponent<UILabel>();
        _btnModifyLegionNotice = transform.Find("LegionBaselInfo/LegionInfo/BtnEditNotice").GetComponent<UIButton>();
        _btnViewLegionAction = transform.Find("LegionBaselInfo/LegionInfo/BtnLegionAction").GetComponent<UIButton>();
        // The badge is a child of the action button, so it can only be looked up after that button
        // is found.
        _spriteNotice = _btnViewLegionAction.transform.FindChild("SpriteNew").GetComponent<UISprite>();
        _spriteLeginIcon = transform.Find("LegionBaselInfo/LegionInfo/LegionIcon").GetComponent<UISprite>();
        _lblLegionJoinMode = transform.Find("LegionBaselInfo/LegionInfo/Grid/LegionType/LabelType").GetComponent<UILabel>();
        _lblLegionNotice = transform.Find("LegionBaselInfo/LegionInfo/LabelNotice").GetComponent<UILabel>();
        _lblLegionTotalHonor = transform.Find("LegionBaselInfo/LegionInfo/Grid/Honor/LabelHonor").GetComponent<UILabel>();
        _lblLegionSeasonRank = transform.Find("LegionBaselInfo/LegionInfo/Grid/SeasonRanking/LabelSeasonRanking").GetComponent<UILabel>();
        _lblLegionUserCount = transform.Find("LegionBaselInfo/LegionInfo/Grid/PlayerNum/LabelPlayerNum").GetComponent<UILabel>();

        _btnExitLegion = transform.FindChild("LegionBaselInfo/LegionInfo/BtnJunTuan").GetComponent<UIButton>();
        _labelLegionNotice = transform.Find("LegionBaselInfo/EditNotice/Window/InputLegionName/LabelLegionName").GetComponent<UILabel>();
        _btnEditLegionNotice = transform.Find("LegionBaselInfo/EditNotice/Window/BtnOK").GetComponent<UIButton>();
        _btnCancelLegionNotice = transform.Find("LegionBaselInfo/EditNotice/Window/BtnCancel").GetComponent<UIButton>();
        _lblLegionGeneralName = transform.Find("LegionBaselInfo/LegionInfo/Grid/LegionLeader/LabelName").GetComponent<UILabel>();
        _transLegionInfo = transform.FindChild("LegionBaselInfo");
        _transLegionUserList = transform.FindChild("LegionMember");
        _transLegionManage = transform.FindChild("LegionSetting");
        #region playsound

        // Attaches a click sound to each listed button.
        _btnManageLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegionUserList.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegionInfo.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnModifyLegionNotice.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnViewLegionAction.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnEditLegionNotice.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancelLegionNotice.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        #endregion playsound

        // EventDelegate.Set replaces any handlers already in the list, so each button keeps
        // exactly one click handler.
        EventDelegate.Set(_btnManageLegion.onClick, delegate()
        {
            onTabClick(LegionInfoType.LegionManageInfo);
        });

        EventDelegate.Set(_btnLegionUserList.onClick, delegate()
        {
            onTabClick(LegionInfoType.LegionUserInfo);
        });

        EventDelegate.Set(_btnLegionInfo.onClick, delegate()
        {
            onTabClick(LegionInfoType.LegionSelfInfo);
        });

        EventDelegate.Set(_btnModifyLegionNotice.onClick, showModifyLegionNotice);
        EventDelegate.Set(_btnViewLegionAction.onClick, showLegionAction);
        EventDelegate.Set(_btnCancelLegionNotice.onClick, cancelModifyLegionNotice);
        EventDelegate.Set(_btnEditLegionNotice.onClick, ModifyLegionNotice);
        EventDelegate.Set(_btnExitLegion.onClick, delegate()
        {
            applyExitLegion();
        });

        // Default tab for the first visit.
        CurLegionInfoTab = LegionInfoType.LegionSelfInfo;

    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // The kick handler is registered on every visit and is cleared only when navigating back.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnKickedLegion = onBeKickLegion;
        onTabClick(CurLegionInfoTab);
        // Fetches the member list only when the model reports it as not loaded, with the loading
        // overlay shown while the request is pending.
        if (!GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsLoadedLegionUserList)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.GetLegionUserList();
        }
        // Runs on every visit, so the leader-only buttons follow the model's current answer.
        CheckHideOperationPower();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.ShowLegionBg();
        base.OnNavigatedTo(navigateFromArgs);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Drops the model callbacks so the model stops calling update methods on this screen once
        // it is no longer shown.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionTips = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = null;
        // Resets the tab so the next visit starts on base info.
        CurLegionInfoTab = LegionInfoType.LegionSelfInfo;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.HideLegionBg();
        base.OnNavigatedFrom(navigateToArgs);
        // When going back, the kick handler is removed as well; on forward navigation it stays, so
        // a kick while on a sub-screen still closes the legion window.
        if (navigateToArgs.IsGoBack)
        {
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnKickedLegion = null;
            // If going back would land on the create-legion screen, the whole legion window is
            // closed instead.
            if (navigateToArgs.UILobbyMenu == GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.CreateLegionController)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.Close();
            }
        }
    }

    public void CheckHideOperationPower()
    {

        // Visibility is set inside the callback, so both buttons change together whenever the
        // model reports the result: shown for the leader and hidden for anyone else.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.checkCurUserIsLegionGeneral(delegate(bool isLegionLeader)
        {
            if (isLegionLeader)
            {
                _btnModifyLegionNotice.gameObject.SetActive(true);
                _btnManageLegion.gameObject.SetActive(true);
            }
            else
            {
                _btnModifyLegionNotice.gameObject.SetActive(false);
                _btnManageLegion.gameObject.SetActive(false);
            }
        });
    }

    void onBeKickLegion()
    {
        // Swaps in a fresh model with LegionID -1 before closing the window. Callbacks registered
        // on the old model object are discarded along with it.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel = new PlayerLegionInfoModel();
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionID = -1;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.Close();
    }


    /// <summary>
    /// 刷新军团基本信息
    /// </summary>
    void UpdateLegionBaseInfo()
    {
        _lblLegionName.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
        _spriteLeginIcon.spriteName = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionIcon;
        _lblLegionGeneralName.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionGeneralName;
        _lblLegionJoinMode.text = GameSystem.Instance.CommonService.GetLegionJoinModeText(GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJoinMode);
        _lblLegionNotice.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionNotice;
        _lblLegionTotalHonor.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionTotalHonor.ToString();
        // Rank mapping: a positive rank such as 37 is shown as "37", -1 is shown as "10000+" and
        // -2 as "--". Zero or any other negative value leaves the label's previous text in place.
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionSeasonRank > 0)
        {
            _lblLegionSeasonRank.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionSeasonRank.ToString();
        }
        else if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionSeasonRank == -1)
        {
            _lblLegionSeasonRank.text = "10000+";
        }
        else if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionSeasonRank == -2)
        {
            _lblLegionSeasonRank.text = "--";
        }
        // Shown as count/max; for example, 12 and 30 become "12/30".
        _lblLegionUserCount.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserCount.ToString() + "/" + GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserMaxCount.ToString();
    }

    /// <summary>
    /// 打开军团公告修改界面
    /// </summary>
    void showModifyLegionNotice()
    {
        // The edit window is found by path on each call rather than cached.
        transform.Find("LegionBaselInfo/EditNotice").gameObject.SetActive(true);
    }

    /// <summary>
    /// 取消军团公告修改动作
    /// </summary>
    void cancelModifyLegionNotice()
    {
        transform.Find("LegionBaselInfo/EditNotice").gameObject.SetActive(false);
    }

    /// <summary>
    /// 确定提交修改军团公告
    /// </summary>
    void ModifyLegionNotice()
    {
        // Empty text sends nothing and leaves the edit window open.
        string legionNotice = _labelLegionNotice.text;
        if (!string.IsNullOrEmpty(legionNotice))
        {
            // This overlay belongs to LegionWindowController, whereas the exit request uses this
            // controller's own WaitLoadingTask.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.ModifyLegionNotice(legionNotice);
        }
    }

    /// <summary>
    /// 提交军团公告修改消息成功返回事件
    /// </summary>
    void OnModifyLegionNoticeComplate()
    {
        //修改军团公告成功
        transform.Find("LegionBaselInfo/EditNotice").gameObject.SetActive(false);
    }


    /// <summary>
    /// 提交军团公告修改消息成功返回事件
    /// </summary>
    public void OnModifyLegionNoticeComplate(string legionNotice)
    {
        //修改军团公告成功
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionNotice = legionNotice;
        // The model is updated first so that UpdateLegionBaseInfo reads the new notice; the edit
        // window is closed afterwards.
        UpdateLegionBaseInfo();
        OnModifyLegionNoticeComplate();
    }


    /// <summary>
    /// 显示军团动态列表
    /// </summary>
    void showLegionAction()
    {
        // The action list's display is handled by its own controller.
        _legionActionController.Show();
    }

    void applyExitLegion()
    {
        // Opens a Yes/No dialog. Only Yes sends the exit request; None, No and any other result do
        // nothing.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("ExitLegionTips"), DialogButtons.YesNo, delegate(DialogResult dlgResult)
        {
            switch (dlgResult)
            {
                case DialogResult.None:
                    break;
                case DialogResult.Yes:
                    // Shows the overlay on this controller while the exit request is pending.
                    WaitLoadingTask.BeginLoading(true);
                    GameSystem.Instance.NetworkProxy.ApplyExitLegion();
                    break;
                case DialogResult.No:
                    break;
                default:
                    break;
            }
        }, true);
    }

    /// <summary>
    /// 显示军团动态提示
    /// </summary>
    public void UpdateLegionAcionTips()
    {
        // A model flag for new actions turns the badge on without checking the request list.
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsNewLegionAcion)
        {
            _spriteNotice.gameObject.SetActive(true);
            return;
        }
        List<LegionActionInfo> requestAcionlist = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionRequestList;
        // Otherwise, any pending join requests also show the badge. For example, 0 requests hide
        // it and 2 requests show it. The list must not be null, or Count throws.
        if (requestAcionlist.Count > 0)
        {
            _spriteNotice.gameObject.SetActive(true);
        }
        else
        {
            _spriteNotice.gameObject.SetActive(false);
        }
    }

    void onTabClick(LegionInfoType infoType)
    {
        // All three callbacks are cleared before any are wired again, so switching away from base
        // info stops updates to hidden labels; only the base-info case subscribes them again.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionTips = null;
        _transLegionInfo.gameObject.SetActive(false);
        _transLegionManage.gameObject.SetActive(false);
        _transLegionUserList.gameObject.SetActive(false);


        // Clears every tab highlight so exactly one is switched on below.
        _btnLegionInfo.transform.FindChild("Fg").gameObject.SetActive(false);
        _btnLegionUserList.transform.FindChild("Fg").gameObject.SetActive(false);
        _btnManageLegion.transform.FindChild("Fg").gameObject.SetActive(false);

        switch (infoType)
        {
            case LegionInfoType.LegionSelfInfo:
                _transLegionInfo.gameObject.SetActive(true);
                _btnLegionInfo.transform.FindChild("Fg").gameObject.SetActive(true);
                // Requests the ranking each time the base-info tab opens. The labels are filled at
                // once from the current model values and again whenever the model invokes
                // OnLegionBaseInfoChanged.
                GameSystem.Instance.NetworkProxy.ApplyLegionGameRanking();
                GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionBaseInfoChanged = UpdateLegionBaseInfo;
                GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionTips = UpdateLegionAcionTips;
                UpdateLegionBaseInfo();
                UpdateLegionAcionTips();
                break;
            case LegionInfoType.LegionUserInfo:
                _transLegionUserList.gameObject.SetActive(true);
                _btnLegionUserList.transform.FindChild("Fg").gameObject.SetActive(true);
                // Reaches its own member controller through the global controller chain rather
                // than the local field.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionUserController.ShowLegionUserList();
                break;
            case LegionInfoType.LegionManageInfo:
                _transLegionManage.gameObject.SetActive(true);
                _btnManageLegion.transform.FindChild("Fg").gameObject.SetActive(true);
                // Manage-tab contents are filled by the settings controller.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionSettingController.ShowLegionSettingWindow();
                break;
            // Any other value leaves all panels hidden and no tab highlighted.
            default:
                break;
        }
    }
}
