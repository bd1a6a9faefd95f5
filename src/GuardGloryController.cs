/*
 * Shows the Guard Glory team lobby. On each visit it registers two callbacks on the player's Guard
 * Glory info, requests the team list, and then asks for it again every 60 seconds until the menu
 * is left. Team-list replies rebuild the grid of team items, and data replies refresh the
 * remaining-joins label and the quick-start caption. Create, join and quick-join all go through
 * checkDefenseResource, which either runs the request or offers the defense-map download. A
 * successful quick-join reply comes back through OnReceiveQuickJoinTeam, which then joins the
 * returned room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardGloryController : LobbyMenuBase
{
    #region data definition
    private UIGrid _gridTeam;
    private UIButton _btnCreateTeam;
    private UIButton _btnQuickStart;
    private UIButton _btnBack;
    private UILabel _lblJoinedNumInfo;
    private UILabel _lblQuickStart;
    private UIScrollView _scrollViewTeam;
    /// <summary>
    /// Handle of the polling coroutine, kept so OnNavigatedFrom can stop that exact instance; null
    /// while the menu is not shown.
    /// </summary>
    private IEnumerator _getTeamInfoRoutine;
    #endregion

    #region method

    public override void OnInitMenu()
    {
        // Widgets are found by hierarchy path, so renaming or moving a child in the prefab breaks
        // these lookups.
        _gridTeam = transform.Find("TabWindow/ScrollView/Grid").GetComponent<UIGrid>();
        _btnCreateTeam = transform.Find("BtnCreateRoom").GetComponent<UIButton>();
        _btnQuickStart = transform.Find("BtnQuickJoin").GetComponent<UIButton>();
        _lblJoinedNumInfo = transform.Find("BtnQuickJoin/LblJoinNum").GetComponent<UILabel>();
        _lblQuickStart = _btnQuickStart.transform.Find("Label").GetComponent<UILabel>();
        _scrollViewTeam = transform.Find("TabWindow/ScrollView").GetComponent<UIScrollView>();
        _btnBack = transform.Find("Close").GetComponent<UIButton>();
        EventDelegate.Set(_btnCreateTeam.onClick, onBtnCreateTeam);
        EventDelegate.Set(_btnQuickStart.onClick, onBtnQuickJoinTeam);
        EventDelegate.Set(_btnBack.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // The old items are cleared before the request (after the first visit's OnInitMenu in the
        // base), so stale teams from the previous visit are not shown while the new list loads.
        _gridTeam.ClearChilddren();
        // Callbacks are attached before the request goes out, so the reply cannot arrive while no
        // handler is set.
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryData = initGuardGlory;
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryTeamList = updateTeamInfo;
        GameSystem.Instance.NetworkProxy.GetGuardGloryTeam();
        // The first fetch is the direct request above; the coroutine only handles the later
        // refreshes.
        _getTeamInfoRoutine = GetTeamInfo();
        StartCoroutine(_getTeamInfoRoutine);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        // Clearing the callbacks keeps replies that arrive after leaving from rebuilding this
        // hidden menu.
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryData = null;
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryTeamList = null;
        if (_getTeamInfoRoutine != null)
        {
            StopCoroutine(_getTeamInfoRoutine);
            _getTeamInfoRoutine = null;
        }
    }

    /// <summary>
    /// Polls until stopped: each pass waits 60 seconds, shows the loading overlay and asks for the
    /// team list again. It ends only through StopCoroutine in OnNavigatedFrom.
    /// </summary>
    private IEnumerator GetTeamInfo()
    {
        while (true)
        {
            yield return new WaitForSeconds(60);
            WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.GetGuardGloryTeam();
        }
    }

    private void updateTeamInfo()
    {
        // The overlay opened here is closed in the reposition callback below, after the grid has
        // laid out the new items.
        WaitLoadingTask.BeginLoading(true);
        _gridTeam.ClearChilddren();

        List<GuardGloryTeamInfo> teamList = GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.GuardGloryTeamList;

        // One prefab is fetched and cloned for each team. For an empty list the grid is left empty
        // and the overlay still closes.
        UnityEngine.Object goTeamItem = _gridTeam.GetGameParam("GuardGloryTeamItem");
        for (int i = 0; i < teamList.Count; i++)
        {
            GuardGloryTeamInfo guardGloryTeam = teamList[i];

            GameObject teamItemObject = Instantiate(goTeamItem) as GameObject;
            // The local transform is reset after reparenting, so the clone starts at the grid's
            // origin with unit scale and the grid then places it.
            teamItemObject.transform.parent = _gridTeam.transform;
            teamItemObject.transform.localPosition = Vector3.zero;
            teamItemObject.transform.localRotation = Quaternion.identity;
            teamItemObject.transform.localScale = Vector3.one;
            UIGuardGloryTeamItem teamItem = teamItemObject.AddComponent<UIGuardGloryTeamItem>();
            teamItem.GuardGloryTeamInfo = guardGloryTeam;
            teamItem.OnBtnJoinTeam = onBtnJoinTeam;
            // TeamIndex is 1-based: the first team in the list gets 1, the third gets 3.
            teamItem.TeamIndex = i + 1;
            teamItem.InitUI();
        }

        // The scroll position is reset only after reposition finishes, so it uses the final
        // layout.
        _gridTeam.BeginReposition(() =>
        {
            WaitLoadingTask.EndLoading();
            _scrollViewTeam.BeginResetUIScrollViewPosition();
        });
    }

    private void initGuardGlory()
    {
        _lblJoinedNumInfo.text = string.Format("JoinNum".Translate(), GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerRemainJoinTeamForGurardGlory, GameSystem.Instance.ResourseManager.GetGameParamStringValue("max_join_num_guardglory"));
        int remainJoinNum = GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerRemainJoinTeamForGurardGlory;
        // With no joins left (zero or below) the caption changes to the reset text; what a press
        // then does is decided by the condition check in onBtnQuickJoinTeam.
        if (remainJoinNum > 0)
        {
            _lblQuickStart.text = "Label_QuickBegin".Translate();
        }
        else
        {
            _lblQuickStart.text = "ResetCountsForGuardGroy".Translate();
        }
    }

    /// <summary>
    /// 点击加入护国战队
    /// </summary>
    /// <param name="roomID"></param>
    private void onBtnJoinTeam(int roomID)
    {
        // The join request is sent only after the resource check passes; the room ID comes from
        // the team item that was clicked.
        checkDefenseResource(() =>
        {
            WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.JoinTeam(roomID);
        });
    }

    /// <summary>
    /// 点击创建战队
    /// </summary>
    private void onBtnCreateTeam()
    {
        checkDefenseResource(() =>
        {
            // Team base info is set to PvE Guard Glory and its controller initialized before the
            // create request is sent, so these values are already in place when any reply is
            // handled. Difficulty is Simple here.
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = PlayModeType.PVEPlayMode;
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = MatchMode.GuardGlory;
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.InitTeamBaseController();
            WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.GuardGlory, PlayModeType.PVEPlayMode, PVEDifficultyLevel.Simple);
        });
    }

    /// <summary>
    /// 点击快速加入
    /// </summary>
    private void onBtnQuickJoinTeam()
    {
        // The condition check answers through a callback; if the player does not meet it, the
        // reset screen opens instead of a join.
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.checkIsGetConditionToPlayGuardGlory(isGetCondition =>
        {
            if (isGetCondition)
            {
                checkDefenseResource(() =>
                {
                    WaitLoadingTask.BeginLoading(true);
                    GameSystem.Instance.NetworkProxy.QuickJoinTeam();
                });
            }
            else
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.NavigateTo();
            }
        });
    }

    /// <summary>
    /// The defense map's pack is needed to play: as on an invite to a Guard Glory room, without the
    /// whole pack the player is offered its download instead of making or joining a team.
    /// </summary>
    private void checkDefenseResource(Action onResourceFully)
    {
        // When the pack is complete the action runs at once. If the player declines the dialog,
        // nothing else happens; after accepting, the action is not run later, so the player must
        // press again.
        if (GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDefenseResourceFully())
        {
            onResourceFully();
            return;
        }
        string tipMsg = string.Format("NeedDownloadOnInvite".Translate(), "Mode_GuardGlory".Translate());
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tipMsg, "TiShi".Translate(), DialogButtons.YesNo,
            result =>
            {
                if (result == DialogResult.Yes)
                {
                    // The download starts with both listeners set to null, so no handler is
                    // attached from here.
                    GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SetDefenseResDownloadListener(null, null);
                    GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.BeginDownloadDefenseRes();
                }
            }, true);
    }

    /// <summary>
    /// Server reply to QuickJoinTeam. The overlay started by the request is ended first. Only
    /// isSucceed equal to 1 leads on; any other value leaves the player on this menu.
    /// </summary>
    public void OnReceiveQuickJoinTeam(int isSucceed, int roomID)
    {
        WaitLoadingTask.EndLoading();
        if (isSucceed == 1)
        {
            // The join uses the start menu's loading overlay rather than this menu's.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);

            GameSystem.Instance.NetworkProxy.JoinTeam(roomID);
        }
    }
    #endregion
}
