/*
 * A lobby menu that acts as the container for the legion screens. Init attaches and initialises
 * four sibling controllers: creation, icon picker, search and own-legion detail. A forward
 * navigation then shows the own-legion detail if the player has a legion, or the search window if
 * not. It also receives completion callbacks for legion operations. These stop the loading
 * indicator, update the shared GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel on success and
 * refresh the sub-controllers. Close hides everything, clears the menu navigation stack and
 * returns to the start menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LegionWindowController : LobbyMenuBase
{
    /// <summary>
    /// Called with a callback that takes an inviteable-user list. That callback forwards the list
    /// to TeamBaseController in InviteListMode.Juntuan.
    /// </summary>
    public Action<Action<List<InviteableUserItem>>> OnLegionUsersLoadComplete;

    private CreateLegionController _createLegionController;

    private LegionIconWindowController _legionIconWindowController;

    private LegionSearchWindowController _legionSearchWindowController;

    private SelfLegionDetailInfoController _selfLegionDetailInfoController;

    private GameObject _goWindowBG;

    private UIButton _btnBack;

    public CreateLegionController CreateLegionController
    {
        get
        {
            return this._createLegionController;
        }
    }

    public LegionIconWindowController LegionIconWindowController
    {
        get
        {
            return this._legionIconWindowController;
        }
    }

    public LegionSearchWindowController LegionSearchWindowController
    {
        get
        {
            return this._legionSearchWindowController;
        }
    }

    public SelfLegionDetailInfoController SelfLegionDetailInfoController
    {
        get
        {
            return this._selfLegionDetailInfoController;
        }
    }

    /// <summary>
    /// Must run before any navigation, because OnNavigatedTo and Close use the controllers and
    /// objects found here. The sub-controllers live on siblings under this object's parent and are
    /// added with AddComponent, so each call adds new components.
    /// </summary>
    public void Init()
    {
        this._createLegionController = base.transform.parent.Find("CreateLegion").gameObject.AddComponent<CreateLegionController>();
        this._createLegionController.Init();
        this._legionIconWindowController = base.transform.parent.Find("LegionIconWindow").gameObject.AddComponent<LegionIconWindowController>();
        this._legionIconWindowController.Init();
        this._legionSearchWindowController = base.transform.parent.Find("LegionSearch").gameObject.AddComponent<LegionSearchWindowController>();
        this._legionSearchWindowController.Init();
        this._selfLegionDetailInfoController = base.transform.parent.Find("SelfLegionDetailInfo").gameObject.AddComponent<SelfLegionDetailInfoController>();
        this._selfLegionDetailInfoController.Init();
        this._goWindowBG = base.transform.parent.Find("Window").gameObject;
        this._btnBack = base.transform.parent.Find("BtnClose").GetComponent<UIButton>();
        this._btnBack.gameObject.SetActive(true);
        this._btnBack.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(this._btnBack.onClick, new EventDelegate.Callback(this.onBack));
        // The background and back button are switched on here, but the menu and its parent end up
        // inactive until a forward navigation shows the parent again.
        this._goWindowBG.gameObject.SetActive(true);
        base.gameObject.SetActive(false);
        base.transform.parent.gameObject.SetActive(false);
    }

    private void onBack()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // Each forward entry hides all four sub-panels first, so only the chosen one opens.
        if (!navigateFromArgs.IsGoBack)
        {
            base.transform.parent.gameObject.SetActive(true);
            this._createLegionController.gameObject.SetActive(false);
            this._legionIconWindowController.gameObject.SetActive(false);
            this._legionSearchWindowController.gameObject.SetActive(false);
            this._selfLegionDetailInfoController.gameObject.SetActive(false);
            if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
            {
                this.SelfLegionDetailInfoController.NavigateTo();
            }
            else
            {
                this.LegionSearchWindowController.NavigateTo();
            }
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.ShowLegionBg();
            return;
        }
        // When a back navigation lands on this menu, it moves back one more step instead of
        // staying.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // The container is hidden only when leaving by going back. Moving forward to another menu
        // leaves it active.
        if (navigateToArgs.IsGoBack)
        {
            base.transform.parent.gameObject.SetActive(false);
        }
        base.OnNavigatedFrom(navigateToArgs);
    }

    public void Close()
    {
        this._createLegionController.gameObject.SetActive(false);
        this._legionIconWindowController.gameObject.SetActive(false);
        this._legionSearchWindowController.gameObject.SetActive(false);
        this._selfLegionDetailInfoController.gameObject.SetActive(false);
        base.gameObject.SetActive(false);
        base.transform.parent.gameObject.SetActive(false);
        // The stack is cleared before going to the start menu, so a later GoBack cannot return
        // into the legion screens.
        LobbyMenuBase.ClearMenuNavigateStack();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.NavigateTo();
    }

    public void HideLegionBg()
    {
        this._goWindowBG.gameObject.SetActive(false);
    }

    public void ShowLegionBg()
    {
        this._goWindowBG.gameObject.SetActive(true);
    }

    /// <summary>
    /// The loading indicator on this menu always ends. The self-detail indicator ends and the model
    /// is updated only when isSuccess is true; on failure IsLoadedLegionUserList is left unchanged.
    /// </summary>
    public void OnReceiveSelfLegionUserItemList(bool isSuccess, bool isShowPlatformName, List<LegionUserItemInfoModel> legionUserList)
    {
        this.WaitLoadingTask.EndLoading();
        if (isSuccess)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.WaitLoadingTask.EndLoading();
            // Sorted by honor, highest first: honors 50, 120 and 80 become 120, 80, 50.
            legionUserList.SortByCustom(new Func<LegionUserItemInfoModel, LegionUserItemInfoModel, int>[]
            {
                (LegionUserItemInfoModel x, LegionUserItemInfoModel y) => y.UserHonor.CompareTo(x.UserHonor)
            });
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList = legionUserList;
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsShowPlatformName = isShowPlatformName;
            // Job-change results are applied only after this flag is set.
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsLoadedLegionUserList = true;
            if (this.OnLegionUsersLoadComplete != null)
            {
                this.OnLegionUsersLoadComplete.Execute(delegate (List<InviteableUserItem> inviteableLegion)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnLoadInviteableUserList(true, 0, InviteListMode.Juntuan, inviteableLegion);
                });
            }
        }
    }

    /// <summary>
    /// The self-detail loading indicator ends whether the exit succeeded or not.
    /// </summary>
    public void OnApplyExitLegionComplate(bool isSuc)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.WaitLoadingTask.EndLoading();
        if (isSuc)
        {
            // A fresh model replaces the player's legion data, so later checks such as IsHasLegion
            // read the new empty instance.
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel = new PlayerLegionInfoModel();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.Close();
        }
    }

    public void OnModifyLegionNoticeComplate(bool isSuc, string legionNotice)
    {
        this.WaitLoadingTask.EndLoading();
        if (isSuc)
        {
            this.SelfLegionDetailInfoController.OnModifyLegionNoticeComplate(legionNotice);
        }
    }

    /// <summary>
    /// Applied only when the member list is already cached. The member is looked up by ID in that
    /// list and is expected to be there.
    /// </summary>
    public void OnModifyLegionUserJobComplate(bool isSuc, long legionUserID, LegionJobType _userNewLigionJob)
    {
        this.WaitLoadingTask.EndLoading();
        if (isSuc && GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsLoadedLegionUserList)
        {
            LegionUserItemInfoModel legionUserItemInfoModel = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList.Find((LegionUserItemInfoModel p) => p.UserID == legionUserID);
            legionUserItemInfoModel.LegionJobType = _userNewLigionJob;
            // Making someone LegionJobType.军团长 also updates the stored general name to that
            // member's nickname.
            if (_userNewLigionJob == LegionJobType.军团长)
            {
                GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionGeneralName = legionUserItemInfoModel.UserNickName;
            }
            // Operation rights are checked again and the member list is redrawn, so rows reflect
            // the changed job.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.CheckHideOperationPower();
            this.SelfLegionDetailInfoController.LegionUserController.ShowLegionUserList();
        }
    }

    public void OnKickUserComplate(bool isSuc, long kickedUserID, short legionUsersCount)
    {
        this.WaitLoadingTask.EndLoading();
        if (isSuc)
        {
            // The removal from the cached data, and the new member count from the server, are
            // handled by the model's OnUserKicked.
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUserKicked(kickedUserID, legionUsersCount);
        }
    }
}
