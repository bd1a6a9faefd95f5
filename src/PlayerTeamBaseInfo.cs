/*
 * Holds the client's current team room state (room ID and type, play mode, match mode, difficulty,
 * member list and invite history) and reacts to server results for creating, joining, leaving and
 * refreshing a team room. Server handlers update the fields, then run whichever callbacks the
 * lobby UI has registered. OnReceiveJoinTeam arms OnJoinTeamComplete, so the next
 * UpdateMatchModeInfo builds the team window controller. Accepting an invite while already in a
 * team exits first and stores JoinTeam in onExistTeamSuc, which OnExitTeamLobby then calls with
 * InvitingRoomID. A match success clears the callbacks and starts battle loading.
 */
using System;
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

public class PlayerTeamBaseInfo
{
    /// <summary>
    /// -1 means no current room. ResetPlayerTeamBaseInfo restores it, and InitTeamBaseController
    /// will not navigate while it is -1.
    /// </summary>
    int _curRoomID = -1;
    /// <summary>
    /// Set from the join reply. SendPlayerTeamLog treats 1 as PVE and any other value as PVP.
    /// </summary>
    int _curRoomType = -1;
    bool _isInTeam = false;
    bool _isAllowExit = false;//进房间后要不要禁止切换Tab
    PlayModeType _curTeamPlayerModeType;
    MatchMode _curTeamMatchMode;
    List<TeamUserItem> _matchUserList;

    /// <summary>
    /// Set by acceptInvite, then called once by OnExitTeamLobby with InvitingRoomID and cleared
    /// right after.
    /// </summary>
    public System.Action<int> onExistTeamSuc = null; //退出组队后要执行的操作，用于邀请的组队切换
    public System.Action OnChangeDifficultyLevlComplete;
    /// <summary>
    /// Armed by OnReceiveJoinTeam with InitTeamBaseController. It runs on each UpdateMatchModeInfo
    /// until a team controller is created.
    /// </summary>
    public System.Action OnJoinTeamComplete;
    public System.Action OnLoadMatchUsersComplete;
    public System.Action OnTeamLoadMatchPlayersComplete;

    public System.Action OnQuickStartComplete;

    /// <summary>
    /// Room of the invite last shown. It becomes -1 after a refusal or once the exit-then-join
    /// switch has used it.
    /// </summary>
    int _invitingRoomID = -1;
    /// <summary>
    /// Each entry pairs a room ID with the time its invite was shown. An older entry is removed
    /// before a new one is added, so each room has at most one entry.
    /// </summary>
    List<DataItem<int, DateTime>> _invitingHisList = new List<DataItem<int, DateTime>>();//被邀请的历史记录 用于防止重复弹出邀请框
    public bool isQuickStart = false;

    /// <summary>
    /// Starts at 1, but ResetPlayerTeamBaseInfo sets it to 0. OnCreateRoomComplate stores the
    /// PVEDifficultyLevel cast to byte.
    /// </summary>
    byte _curTeamDifficultyLevel = 1;

    public int CurRoomID
    {
        get { return _curRoomID; }
        set { _curRoomID = value; }
    }

    public int CurRoomType
    {
        get { return _curRoomType; }
        set { _curRoomType = value; }
    }

    public int InvitingRoomID 
    {
        get { return _invitingRoomID; }
        set { _invitingRoomID = value; }
    }

    public bool IsInTeam
    {
        get { return _isInTeam; }
        set { _isInTeam = value; }
    }

    public bool IsAllowExit
    {
        get { return _isAllowExit; }
        set { _isAllowExit = value; }
    }


    public PlayModeType CurTeamPlayerModeType
    {
        get { return _curTeamPlayerModeType; }
        set { _curTeamPlayerModeType = value; }
    }


    public MatchMode CurTeamMatchMode
    {
        get { return _curTeamMatchMode; }
        set { _curTeamMatchMode = value; }
    }

    public byte CurTeamDifficultyLevel
    {
        get { return _curTeamDifficultyLevel; }
        set { _curTeamDifficultyLevel = value; }
    }

    /// <summary>
    /// The getter creates an empty list on first read or after null was assigned, so callers never
    /// get null from it.
    /// </summary>
    public List<TeamUserItem> MatchUserList
    {
        get
        {
            if (_matchUserList == null)
            {
                _matchUserList = new List<TeamUserItem>();
            }
            return _matchUserList;
        }
        set { _matchUserList = value; }
    }

    InviteListMode joinType;

    /// <summary>
    /// 加入来源
    /// </summary>
    public InviteListMode JoinType { get => joinType; set => joinType = value; }

    /// <summary>
    /// 登陆房间成功
    /// </summary>
    /// <param name="roomID"></param>
    /// <param name="matchMode"></param>
    /// <param name="playModeType"></param>
    public void OnCreateRoomComplate(int roomID, MatchMode matchMode, PlayModeType playModeType, PVEDifficultyLevel difficultyLevel)
    {
        // Closes the loading indicator, then stores the room state before NavigateTo so the team
        // window sees the new values.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        CurRoomID = roomID;
        CurTeamMatchMode = matchMode;
        CurTeamPlayerModeType = playModeType;
        CurTeamDifficultyLevel = (byte)difficultyLevel;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetRoomId(roomID);

        // A template that is already assigned is kept; only a missing one is looked up from the
        // mode pair.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.CurMatchModeTemplete == null)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.CurMatchModeTemplete = SetCurMatchModeTemplete(matchMode, playModeType);
        }

        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.NavigateTo();
    }

    /// <summary>
    /// Maps the play/match mode pair to a template ID taken from WindowRelationShipController and
    /// finds that template. Unlisted pairs, such as PVE with HunZhanMatch or PlayModeType.None,
    /// give ID 0, and List.Find then returns null unless some template has ID 0.
    /// </summary>
    Net.Model.t_playmodel_templete SetCurMatchModeTemplete(MatchMode matchMode, PlayModeType playModeType)
    {
        int curMatchModeTemplete = 0;
        switch (playModeType)
        {
            case PlayModeType.PVEPlayMode:
                switch (matchMode)
                {
                    case MatchMode.ZaoYuMatch:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVEZaoYuModeID;
                        break;
                    case MatchMode.GuardGlory:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVEGuardGloryModeID;
                        break;
                    default:
                        curMatchModeTemplete = 0;
                        break;
                }
                break;
            case PlayModeType.PVPPlayMode:
                switch (matchMode)
                {
                    case MatchMode.ZaoYuMatch:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVPZaoYuModeID;
                        break;
                    case MatchMode.HunZhanMatch:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVPShaLuModeID;
                        break;
                    case MatchMode.TianTiMatch:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVPTianTiModeID;
                        break;
                    case MatchMode.GetFlagMatch:
                        curMatchModeTemplete = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.PVPGetFlagModeID;
                        break;
                    default:
                        curMatchModeTemplete = 0;
                        break;
                }
                break;
        }

        return GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == curMatchModeTemplete);
    }

    /// <summary>
    /// 被邀请加入房间
    /// </summary>
    /// <param name="roomID"></param>
    /// <param name="invitorUID"></param>
    /// <param name="invitorUserNickName"></param>
    /// <param name="matchMode"></param>
    /// <param name="playMode"></param>
    public void OnInvitedToJoinTeam(int roomID, long invitorUID, string invitorUserNickName, MatchMode matchMode, PlayModeType playMode, int vipLevel, Int32 tankTemplateID)
    {
        // While the lobby newbie guide runs, invites are ignored entirely and are not recorded in
        // the history.
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuideInLobby)
        {
            return;
        }

        // Duplicate filter: an invite for a room already shown within 30 seconds is dropped. For
        // example, with one shown at time t, a repeat at t+10s is ignored, and one at t+40s
        // replaces the record and is shown again.
        DataItem<int, DateTime> historyInviteInfo = _invitingHisList.Find(p => p.Item == roomID);
        if (historyInviteInfo != null)
        {
            if ((DateTime.Now - historyInviteInfo.Item1).TotalSeconds < 30)
            {
                return;
            }
            _invitingHisList.Remove(historyInviteInfo);
        }
        _invitingHisList.Add(new DataItem<int, DateTime>(roomID, DateTime.Now));

        InvitingRoomID = roomID;

        // The tank name is blank in the message when no template matches tankTemplateID.
        Net.Model.t_player_tank_templete myTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankTemplateID);

        // Match modes without a case leave the mode text empty in the message.
        string matchModeString = string.Empty;
        switch (matchMode)
        {
            case MatchMode.GetFlagMatch:
                matchModeString = "Mode_ZhanQi".Translate();
                break;
            case MatchMode.HunZhanMatch:
                matchModeString = "Mode_HunZhan".Translate();
                break;
            case MatchMode.ZaoYuMatch:
                matchModeString = "Mode_ShaLu".Translate();
                break;
            case MatchMode.VirtualNewMatch:
                matchModeString = "Mode_XinShou".Translate();
                break;
            case MatchMode.TianTiMatch:
                matchModeString = "Mode_TianTi".Translate();
                break;
            case MatchMode.GuardGlory:
                matchModeString = "Mode_GuardGlory".Translate();
                break;
        }

        // Message36 is a format string filled with VIP level, inviter name, tank name and mode
        // text, in that order.
        string content = string.Format("Message36".Translate(), vipLevel, invitorUserNickName, myTank != null ? myTank.name.Translate() : string.Empty, matchModeString);
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(content, "TiShi".Translate(), DialogButtons.YesNo,
            (dlgResult) =>
            {
                switch (dlgResult)
                {
                    case DialogResult.None:
                        break;
                    case DialogResult.Yes:
                        {
                            // Accepting removes the room's history entry, so a new invite to that
                            // room is shown again at once.
                            DataItem<int, DateTime> res = _invitingHisList.Find(p => p.Item == roomID);
                            if (res != null)
                            {
                                _invitingHisList.Remove(res);
                            }

                            bool isDuoqiMatch = matchMode == MatchMode.GetFlagMatch;
                            bool isDefenseMatch = matchMode == MatchMode.GuardGlory;

                            // Flag and GuardGlory matches need delayed-download resources. When
                            // these are incomplete, the player is offered the download instead;
                            // this branch never calls acceptInvite, even after the download
                            // starts.
                            if (isDuoqiMatch && !GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDupqiResourceFully())
                            {
                                string tipMsg = string.Format("NeedDownloadOnInvite".Translate(), matchModeString);

                                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tipMsg, "TiShi".Translate(), DialogButtons.YesNo,
                                    result =>
                                    {
                                        if (result == DialogResult.Yes)
                                        {
                                            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SetDuoqiResDownloadListener(null, null);
                                            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.BeginDownloadDuoqiRes();
                                        }
                                    }, true);
                            }
                            else if (isDefenseMatch && !GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDefenseResourceFully())
                            {
                                string tipMsg = string.Format("NeedDownloadOnInvite".Translate(), matchModeString);

                                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tipMsg, "TiShi".Translate(), DialogButtons.YesNo,
                                    result =>
                                    {
                                        if (result == DialogResult.Yes)
                                        {
                                            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SetDefenseResDownloadListener(null, null);
                                            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.BeginDownloadDefenseRes();
                                        }
                                    }, true);
                            }
                            else
                            {
                                acceptInvite(roomID);
                            }
                        }
                        break;
                    // DialogResult.None leaves InvitingRoomID as it is; only a refusal resets it.
                    case DialogResult.No:
                        Logger.Log("不同意加入房间,邀请人:" + invitorUserNickName);
                        InvitingRoomID = -1;
                        break;
                }
            }, true);
    }
    /// <summary>
    /// When already in a team, leaves the current room first and defers the join: OnExitTeamLobby
    /// later calls JoinTeam with InvitingRoomID. Otherwise it shows the loading indicator and joins
    /// directly.
    /// </summary>
    void acceptInvite(int roomID)
    {
        if (IsInTeam)
        {
            GameSystem.Instance.NetworkProxy.ExitTeamLobby(CurRoomID);
            onExistTeamSuc = GameSystem.Instance.NetworkProxy.JoinTeam;
        }
        else
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.JoinTeam(roomID);
        }
    }

    /// <summary>
    /// 退出房间
    /// </summary>
    public void OnExitTeamLobby(bool isSuccess, int result)
    {
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
        {
            return;//防止新手引导的时候
        }

        // On success the state is reset before either branch runs, so CurRoomID is -1 by the time
        // the invited room is joined.
        if (isSuccess)
        {
            _isAllowExit = true;
            ResetPlayerTeamBaseInfo();
            // Pending invite switch: show loading, leave the team window, join the invited room,
            // then clear both the callback and InvitingRoomID. The ID is read before it is reset
            // to -1.
            if (onExistTeamSuc != null)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
                onExistTeamSuc(InvitingRoomID);
                onExistTeamSuc = null;
                InvitingRoomID = -1;
            }
            else
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
            }
        }
        else
        {
            // On failure, result is used as a word ID for the error dialog, and the team state is
            // left unchanged.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(result, DialogButtons.OK, null, true);
        }
    }

    /// <summary>
    /// Result 1 means joined; any other value changes nothing here. The team window is not built
    /// yet: InitTeamBaseController is armed to run when UpdateMatchModeInfo delivers the room's
    /// modes.
    /// </summary>
    public void OnReceiveJoinTeam(int Result, int roomID, byte roomType)
    {
        if (Result == 1)
        {
            CurRoomID = roomID;
            CurRoomType = roomType;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetRoomId(roomID);
            SendPlayerTeamLog();
            OnJoinTeamComplete = InitTeamBaseController;
        }
    }

    /// <summary>
    /// Replaces the team window controller with the one for the current mode pair. Pairs without a
    /// case, or None, add nothing; OnJoinTeamComplete then stays set, so the next
    /// UpdateMatchModeInfo tries again. The same happens while no room is current.
    /// </summary>
    public void InitTeamBaseController()
    {
        TeamBase teamBase = GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController;
        if (teamBase != null)
        {
            // Unity's Destroy removes the old controller at the end of the frame rather than at
            // once.
            GameObject.Destroy(teamBase);
        }

        Transform teamWindow = GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamWindow;
        TeamBase item = null;

        switch (CurTeamPlayerModeType)
        {
            case PlayModeType.None:
                break;
            case PlayModeType.PVPPlayMode:
                switch (CurTeamMatchMode)
                {
                    case MatchMode.GetFlagMatch:
                        item = teamWindow.gameObject.AddComponent<PVPGetFlagTeamController>();
                        break;
                    case MatchMode.ZaoYuMatch:
                        item = teamWindow.gameObject.AddComponent<PVPZaoYuTeamController>();
                        break;
                    case MatchMode.HunZhanMatch:
                        item = teamWindow.gameObject.AddComponent<HunZhanTeamController>();
                        break;
                    case MatchMode.TianTiMatch:
                        item = teamWindow.gameObject.AddComponent<TianTiTeamController>();
                        break;
                }
                break;
            case PlayModeType.PVEPlayMode:
                switch (CurTeamMatchMode)
                {
                    case MatchMode.GetFlagMatch:
                        item = teamWindow.gameObject.AddComponent<PVEGetFlagTeamController>();
                        break;
                    case MatchMode.ZaoYuMatch:
                        item = teamWindow.gameObject.AddComponent<PVEZaoYuTeamController>();
                        break;
                    case MatchMode.GuardGlory:
                        item = teamWindow.gameObject.AddComponent<GuardGloryTeamController>();
                        break;
                }
                break;
            default:
                break;
        }
        if (item != null && _curRoomID != -1)
        {
            OnJoinTeamComplete = null;
            // Here the template is chosen by its pvType and modelType fields, not by the ID lookup
            // used in SetCurMatchModeTemplete, and it is null if none matches.
            var matchItemTemplte = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.pvType == (int)CurTeamPlayerModeType && p.modelType == (int)CurTeamMatchMode);
            item.CurMatchModeTemplete = matchItemTemplte;
            GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
            {
                item.NavigateTo();
            });
        }
    }


    public void UpdateMatchModeInfo(int resultCode, int roomID, MatchMode matchMode, PlayModeType playModeType, byte difficultyLevel)
    {
        // During the newbie guide, neither the state nor the callbacks are touched.
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
        {
            return;
        }

        // State is overwritten only for a successful result on the current room, but both
        // callbacks below run whatever the result code or room.
        if (resultCode == 1 && CurRoomID == roomID)
        {
            CurTeamPlayerModeType = playModeType;
            CurTeamMatchMode = matchMode;
            CurTeamDifficultyLevel = difficultyLevel;
        }

        if (OnChangeDifficultyLevlComplete != null)
        {
            OnChangeDifficultyLevlComplete.Execute();
        }

        if (OnJoinTeamComplete != null)
        {
            OnJoinTeamComplete.Execute();
        }
    }


    /// <summary>
    /// Updates for other rooms are logged and dropped. For the current room, the list is replaced
    /// rather than merged before both listeners run.
    /// </summary>
    public void OnRefreshTeamInfo(int roomID, List<TeamUserItem> userList)
    {
        if (roomID == CurRoomID)
        {
            MatchUserList = userList;
            if (OnLoadMatchUsersComplete != null)
            {
                OnLoadMatchUsersComplete.Execute();
            }

            if (OnTeamLoadMatchPlayersComplete != null)
            {
                OnTeamLoadMatchPlayersComplete.Execute();
            }
        }
        else
        {
            Logger.Log("刷新房间，但是不是当前房间：cur roomID:" + CurRoomID + " this roomID:" + roomID);
        }
    }

    public void OnTeamMatchSuccess(int mapID, int pveDifficultyLevel, int battleID, List<TeamMatchedUserItem> userList, List<int> sceneItemList)
    {
        // The quick-start callback is one-shot. The member-list callbacks are cleared so later
        // refreshes no longer drive the lobby team UI, and members go back to NotReady before
        // battle loading.
        if (OnQuickStartComplete != null)
        {
            OnQuickStartComplete.Execute();
            OnQuickStartComplete = null;
        }
        OnLoadMatchUsersComplete = null;
        OnTeamLoadMatchPlayersComplete = null;
        ResetMatchUsersReadyState();

        GameSystem.Instance.UIController.GlobalUIWindowController.SystemNoticeController.ClearAllSystemNotice();
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.TeamSmallChatCallBack = null;
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.BackAllDialog();

        // Battle loading starts only from the resource load callback. MatchUserList is read inside
        // that callback, so the battle gets the list as it is at that time.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UIBattleLoading", (System.Action<float>)null,
            (bool isSuccess, UnityEngine.Object obj) =>
            {
                GameSystem.Instance.GameLoadingManager.BeginLoadGameBattle(mapID, battleID, userList, MatchUserList, sceneItemList);
            }, true);
    }

    /// <summary>
    /// Clears room, modes and team flag. InvitingRoomID, the callbacks and MatchUserList are not
    /// touched.
    /// </summary>
    public void ResetPlayerTeamBaseInfo()
    {
        CurTeamDifficultyLevel = 0;
        CurRoomID = -1;
        CurTeamMatchMode = MatchMode.None;
        CurTeamPlayerModeType = PlayModeType.None;
        IsInTeam = false;
    }

    /// <summary>
    /// Returns a fixed Chinese label for Simple, Middle or Advanced, and an empty string for None
    /// or any other value.
    /// </summary>
    public string GetDifficultyLevelString(PVEDifficultyLevel difficultyLevel)
    {
        string res = string.Empty;
        switch (difficultyLevel)
        {
            case PVEDifficultyLevel.None:
                break;
            case PVEDifficultyLevel.Simple:
                res = "简单";
                break;
            case PVEDifficultyLevel.Middle:
                res = "中级";
                break;
            case PVEDifficultyLevel.Advanced:
                res = "高级";
                break;
        }
        return res;
    }

    /// <summary>
    /// Changes the shared TeamUserItem objects in place; an empty list does nothing.
    /// </summary>
    public void ResetMatchUsersReadyState()
    {
        for (int i = 0; i < MatchUserList.Count; i++)
        {
            var item = MatchUserList[i];
            item.State = UserTeamState.NotReady;
        }
    }

    //记录用户加入房间类型
    public void SendPlayerTeamLog()
    {
        // Room type 1 is logged as PVE and any other as PVP. JoinType picks the source label, and
        // unlisted sources are logged as JoinTeam_None.
        TalkingDataEvent talkingDataEvent = TalkingDataEvent.JoinTeam;
        TalkDataEventOperation button;
        if (CurRoomType == 1)
        {
            button = TalkDataEventOperation.JoinTeamPVE;
        }
        else
        {
            button = TalkDataEventOperation.JoinTeamPVP;
        }
        string joinTeamMode;
        switch (JoinType)
        {
            case InviteListMode.Referrer:
                joinTeamMode = TalkDataEventOperation.JoinTeam_InRecommed.ToString();
                break;
            case InviteListMode.Friend:
                joinTeamMode = TalkDataEventOperation.JoinTeam_InFriend.ToString();
                break;
            case InviteListMode.Juntuan:
                joinTeamMode = TalkDataEventOperation.JoinTeam_InLegion.ToString();
                break;
            case InviteListMode.Recruitment:
                joinTeamMode = TalkDataEventOperation.JoinTeam_InRecruit.ToString();
                break;
            default:
                joinTeamMode = TalkDataEventOperation.JoinTeam_None.ToString();
                break;
        }
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(talkingDataEvent, button, joinTeamMode);
    }
}
