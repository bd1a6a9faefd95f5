/*
 * Client-side cache of the friend list, the shield list and the pending-application list. Whole
 * lists arrive through the Receive*List methods, and single server events then patch them
 * (deletion, shield, new friend, new application, state change). Each handler changes the lists
 * first and then invokes Action fields. Most of those fire only when the friend window's
 * CurrentList shows the list they refresh. Getters create empty lists on first access, so callers
 * never get null before server data arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PlayerFriendInfo
{
    private List<PlayerModel> _friendsList;
    /// <summary>
    /// 好友列表
    /// </summary>
    public List<PlayerModel> FriendsList
    {
        // Created on demand, so this also returns a fresh empty list if ReceiveFriendsList stored
        // null.
        get {if (_friendsList == null){_friendsList = new List<PlayerModel>();}return _friendsList; }
    }

    private List<PlayerModel> _friendShieldList;
    /// <summary>
    /// 好友黑名单列表
    /// </summary>
    public List<PlayerModel> FriendShieldList
    {
        get { if (_friendShieldList == null) { _friendShieldList = new List<PlayerModel>(); } return _friendShieldList; }
    }

    /// <summary>
    /// These limits are read once, when the object is constructed, so
    /// GameSystem.Instance.ResourseManager must already be loaded by then.
    /// </summary>
    private int _friendListMaxCount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("friend_list_max");
    private int _applyListMaxCount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("friend_apply_list_max");
    private int _shieldListMaxCount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("friend_shield_list_max");

    private List<PlayerModel> _friendApplyList;
    /// <summary>
    /// 添加好友申请列表
    /// </summary>
    public List<PlayerModel> FriendApplyList
    {
        get {if (_friendApplyList == null) { _friendApplyList = new List<PlayerModel>(); }return _friendApplyList; }
    }

    /// <summary>
    /// 删除好友回调
    /// </summary>
    public Action DeleteFriendCallBack;

    /// <summary>
    /// Invoked by ReceiveDealApply only after the applicant was actually found and removed, and
    /// only while the apply list is shown.
    /// </summary>
    public Action DealApplyCallBack;

    /// <summary>
    /// Invoked by ReceiveCancelSheild while the shield list is shown, even if the player was not in
    /// the local list.
    /// </summary>
    public Action CancelSheildCallBack;

    /// <summary>
    /// Invoked by ReceiveNewApply for every new application, whichever list the window shows.
    /// </summary>
    public Action NewApplyByLobbyCallBack;

    public Action NewApplyByFriendListOrSheildListCallBack;

    public Action NewApplyByApplyListCallBack;

    public Action<List<PlayerModel>> SearchPlayerCallBack;

    /// <summary>
    /// Receives the server's IsSuccess flag from ReceiveAddFriend.
    /// </summary>
    public Action<bool> AddFriendCallBack;

    /// <summary>
    /// ReciveFriendChange picks one of these three by the window's current list, but reaches any of
    /// them only when FriendChangeStateByFriendListCallBack is non-null.
    /// </summary>
    public Action FriendChangeStateByFriendListCallBack;
    public Action FriendChangeStateBySheildListCallBack;
    public Action FriendChangeStateByApplyListCallBack;

    /// <summary>
    /// 状态改变时的静悄悄刷新
    /// </summary>
    public Action FriendChangeStateByTeamCallBack;

    /// <summary>
    /// Invoked by ReceiveNewFriend after the new friend is added, only while the friends list is
    /// shown.
    /// </summary>
    public Action AddFriendByWindowCallBack;

    /// <summary>
    /// 是否显示平台名称
    /// </summary>
    private bool _isShowPlatformName;
    public bool IsShowPlatformName
    {
        get { return _isShowPlatformName; }
        set { _isShowPlatformName = value; }
    }

    /// <summary>
    /// 接收好友列表
    /// </summary>
    /// <param name="friendsList"></param>
    public void ReceiveFriendsList(ScGetFriendsList friendsList)
    {
        IsShowPlatformName = friendsList.IsShowPlatformName;
        // Keeps the list object the message returns instead of copying its entries, so later Add
        // and Remove calls here modify that same object.
        _friendsList = friendsList.FriendList;
    }

    /// <summary>
    /// 接收好友黑名单列表
    /// </summary>
    /// <param name="shieldList"></param>
    public void ReceiveFriendShieldList(ScGetShieldList shieldList)
    {
        _friendShieldList = shieldList.ShieldList;
    }

    /// <summary>
    /// 接收添加好友申请列表
    /// </summary>
    /// <param name="applyList"></param>
    public void ReceiveFriendApplyList(ScGetApplyList applyList)
    {
        _friendApplyList = applyList.ApplyList;
    }

    /// <summary>
    /// 收到服务器通知有玩家删除了你为好友
    /// </summary>
    /// <param name="info"></param>
    public void ReceiveDeleteFriend(ScDeleteFriend info)
    {
        // Matches by UID, and Remove drops only that first match.
        PlayerModel delPlayerModel = FriendsList.Find(p => p.UID == info.DeleteUID);
        if (delPlayerModel != null)
        {
            FriendsList.Remove(delPlayerModel);
        }
        // The refresh runs even when the deleted player was not cached, so the visible list is
        // redrawn either way.
        if (DeleteFriendCallBack != null && GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList == FriendWindowController.FriendListState.FriendsList)
        {
            DeleteFriendCallBack();
        }
    }

    /// <summary>
    /// 收到黑名单通知,防止收到通知时刚好操作将他加黑,需要做验证处理
    /// </summary>
    /// <param name="info"></param>
    public void ReceiveShieldFriend(ScShieldFriend info)
    {
        if (info.ShieldPlayer != null)
        {
            // A player already in the list is updated in place rather than added again, so the
            // shield list holds no duplicate UID from this path.
            PlayerModel friend = FriendShieldList.Find(p => p.UID == info.ShieldPlayer.UID);
            if (friend == null)
            {
                FriendShieldList.Add(info.ShieldPlayer);
            }
            else//针对玩家在客户端已经获取到好友黑名单情况下,收到服务器通知将他加黑时刷新黑名单玩家状态
            {
                // Only these four fields are copied onto the existing entry; its other fields keep
                // their cached values.
                friend.PlayerLegionName = info.ShieldPlayer.PlayerLegionName;
                friend.PlayerName = info.ShieldPlayer.PlayerName;
                friend.PlayerCurrentUseTank = info.ShieldPlayer.PlayerCurrentUseTank;
                friend.PlayerOnlineState = info.ShieldPlayer.PlayerOnlineState;
            }
        }
    }

    /// <summary>
    /// 处理添加好友申请列表
    /// </summary>
    public void ReceiveDealApply(ScDealApply deal)
    {
        PlayerModel apply = FriendApplyList.Find(p => p.UID == deal.PlayerID);
        if (apply != null)
        {
            FriendApplyList.Remove(apply);
            if (DealApplyCallBack != null && GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList == FriendWindowController.FriendListState.ApplyList)
            {
                DealApplyCallBack();
            }
        }
    }

    /// <summary>
    /// 收到取消黑名单请求,清理客户端数据,如果刷新等不正常操作,再次刷新界面
    /// </summary>
    /// <param name="cancelInfo"></param>
    public void ReceiveCancelSheild(ScCancelShiled cancelInfo)
    {
        PlayerModel cancelPlayerModel = FriendShieldList.Find(p => p.UID == cancelInfo.PlayerID);
        if (cancelPlayerModel != null)
        {
            FriendShieldList.Remove(cancelPlayerModel);
        }
        if (CancelSheildCallBack != null && GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList == FriendWindowController.FriendListState.ShieldList)
        {
            CancelSheildCallBack();
        }
    }

    /// <summary>
    /// 收到新好友加入,将玩家加到好友列表
    /// </summary>
    /// <param name="newFriend"></param>
    public void ReceiveNewFriend(ScNewFriendJoin newFriend)
    {
        if (newFriend.NewFriend != null)
        {
            // Drops the entry at index 0, the earliest appended, to stay within the limit.
            // Example: max 50 with 50 entries removes one and adds one, leaving 50. Only one entry
            // is removed, so a received list of 52 stays at 52. The param must be at least 1, or
            // RemoveAt(0) on an empty list throws.
            if (FriendsList.Count >= _friendListMaxCount)
            {
                FriendsList.RemoveAt(0);
            }

            FriendsList.Add(newFriend.NewFriend);

            if (AddFriendByWindowCallBack != null && GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList == FriendWindowController.FriendListState.FriendsList)
            {
                AddFriendByWindowCallBack();
            }
        }
    }

    /// <summary>
    /// 收到有玩家添加的信息(改变时刷新,减少一次刷新提升体验)
    /// </summary>
    /// <param name="newApply"></param>
    public void ReceiveNewApply(ScNewApplyFriend newApply)
    {
        if (newApply.NewApplyPlayer != null)
        {
            // Same oldest-first trimming as the friend list, bounded by friend_apply_list_max.
            if (FriendApplyList.Count >= _applyListMaxCount)
            {
                FriendApplyList.RemoveAt(0);
            }

            FriendApplyList.Add(newApply.NewApplyPlayer);
            if (NewApplyByLobbyCallBack != null)
            {
                NewApplyByLobbyCallBack();
            }
            if (NewApplyByApplyListCallBack != null)
            {
                // The friends and shield views share one refresh callback, and the apply view has
                // its own. Other window states get no refresh.
                switch (GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList)
                {
                    case FriendWindowController.FriendListState.FriendsList:
                    case FriendWindowController.FriendListState.ShieldList:
                        NewApplyByFriendListOrSheildListCallBack();
                        break;
                    case FriendWindowController.FriendListState.ApplyList:
                        NewApplyByApplyListCallBack();
                        break;
                    default: break;
                }
            }
        }
    }

    /// <summary>
    /// 接收搜索完成玩家
    /// </summary>
    /// <param name="searchInfo"></param>
    public void ReceiveSearchPlayer(ScSearchFriend searchInfo)
    {
        // An empty search result invokes no callback at all, so the UI hears nothing back.
        if (searchInfo.Length>0)
        {
            if (SearchPlayerCallBack != null)
            {
                SearchPlayerCallBack(searchInfo.SearchFriendPlayerList);
            }
        }
    }

    /// <summary>
    /// 接收添加好友的信息
    /// </summary>
    /// <param name="sc"></param>
    public void ReceiveAddFriend(ScSendAddFriend sc)
    {
        // Ends the start menu's loading wait before reporting the result, whether or not a
        // callback is set.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        if (AddFriendCallBack != null)
        {
            AddFriendCallBack(sc.IsSuccess);
        }
    }

    /// <summary>
    /// 接收好友状态变化
    /// </summary>
    /// <param name="sc"></param>
    public void ReciveFriendChange(ScFriendStateChanged sc)
    {
        // Searches friends, then applications, then the shield list. The first match wins, so a
        // UID present in several lists updates only the first one found.
        var player = FriendsList.Find(p => p.UID == sc.FriendUID);
        if (player == null)
        {
            player = FriendApplyList.Find(p => p.UID == sc.FriendUID);
        }
        if (player == null)
        {
            player = FriendShieldList.Find(p => p.UID == sc.FriendUID);
        }
        if (player != null)
        {
            // Changes are applied in order, so a later change of the same type overwrites an
            // earlier one. Change types not listed in the switch are ignored.
            foreach (var change in sc.ChangeList)
            {
                switch (change.ChangeType)
                {
                    case FriendChangeType.Level:
                        player.PlayerLevel = change.Level; break;
                    case FriendChangeType.Name:
                        player.PlayerName = change.Name; break;
                    case FriendChangeType.LegionName:
                        player.PlayerLegionName = change.LegionName; break;
                    case FriendChangeType.CurrentTank:
                        player.PlayerCurrentUseTank = change.CurrentTank; break;
                    case FriendChangeType.State:
                        player.PlayerOnlineState = change.State;
                        break;
                }
            }
            if (FriendChangeStateByFriendListCallBack != null)
            {
                switch (GameSystem.Instance.UIController.LobbyController.MainMenuController.FriendWindow.CurrentList)
                {
                    case FriendWindowController.FriendListState.FriendsList:
                        if (FriendChangeStateByFriendListCallBack != null)
                        {
                            FriendChangeStateByFriendListCallBack();
                        }
                        break;
                    case FriendWindowController.FriendListState.ApplyList:
                        if (FriendChangeStateByApplyListCallBack != null)
                        {
                            FriendChangeStateByApplyListCallBack();
                        }
                        break;
                    case FriendWindowController.FriendListState.ShieldList:
                        if (FriendChangeStateBySheildListCallBack != null)
                        {
                            FriendChangeStateBySheildListCallBack();
                        }
                        break;
                    default: break;
                }
            }
            // Fires for every change to a cached player, regardless of which list the window
            // shows.
            if (FriendChangeStateByTeamCallBack != null)
            {
                FriendChangeStateByTeamCallBack();
            }
        }
    }
}
