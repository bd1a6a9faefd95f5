/*
 * Base MonoBehaviour for ranking list rows. It provides an overridable Init and the actions that
 * the rows' popup menus invoke. Each action takes the target user ID and reaches lobby windows or
 * network requests through GameSystem.Instance. Friend requests and private chat first compare the
 * ID with the local player's UID and show a message dialog instead when they match. Tank viewing
 * reuses a locally cached result if the same user was viewed less than 15 minutes earlier by
 * server time.
 */
using System;
using UnityEngine;
public class RankItemBase : MonoBehaviour
{
	/// <summary>
	/// Empty by default; subclasses fill their widgets here once their data field is set.
	/// </summary>
	public virtual void Init()
	{
	}
    #region 菜单操作
    /// <summary>
    /// 查看天梯信息
    /// </summary>
    /// <param name="userID"></param>
    protected void viewLadderInfo(long userID)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowLadderInformation(userID);
    }
    /// <summary>
    /// 查看个人信息
    /// </summary>
    /// <param name="userID"></param>
    protected void viewPlayerInfo(long userID)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowPlayerInformation(userID); 
    }
    /// <summary>
    /// 添加好友
    /// </summary>
    /// <param name="userID"></param>
    protected void addFriend(long userID)
    {
        if (userID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
        {
            // The callback is registered before the request is sent so that the reply reaches
            // onReviceAddFriendResult. It replaces any callback set earlier.
            GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendCallBack = onReviceAddFriendResult;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.SendAddFriend(userID);
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("FRIEND_NOT_ADD_MYSELF".Translate());
        }
    }
    /// <summary>
    /// 接收好友请求
    /// </summary>
    /// <param name="isSuccess"></param>
    protected void onReviceAddFriendResult(bool isSuccess)
    { 
        // Success shows a translated dialog; failure is only logged, with no message to the
        // player.
        if (isSuccess)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Message11".Translate());
        }
        else
        {
            Logger.Log("好友申请发送失败");
        }
    }
    /// <summary>
    /// 查看坦克
    /// </summary>
    /// <param name="userID"></param>
    protected void viewTankInfo(long userID)
    {
        // A fresh request goes to the server. Otherwise the cached TankInfo for this user is
        // shown, and if the user is missing from ViewTankInfoList, nothing happens.
        if (isSendShowTankInfoToServer(userID))
        {
            GameSystem.Instance.NetworkProxy.CsViewTankInfo(userID);
        }
        else
        {
            TankInfo tankInfo = GameSystem.Instance.PlayerInfo.ViewTankInfoList.Find(p => p.UID == userID);
            if (tankInfo != null)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.UpdateCurViewTankID(tankInfo);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.NavigateTo();
            }
        }
    }
    /// <summary>
    /// Returns true when this user has no entry in TankViewList or the entry is at least 15 minutes
    /// old by server time. For example, a view 14.5 minutes ago gives false, and one 15 minutes ago
    /// gives true.
    /// </summary>
    protected bool isSendShowTankInfoToServer(long userID)
    {

        bool r = false;
        ViewTankInfo viewTank = GameSystem.Instance.PlayerInfo.TankViewList.Find(p => p.ViewedUserID == userID);
        if (viewTank == null)
        {
            r = true;
        }
        else
        {
            TimeSpan ts = GameSystem.Instance.SyncTimeManager.ServerTimeNow - viewTank.LastViewTime;
            if (ts.TotalMinutes >= 15)
            {
                r = true;
            }
        }
        return r;
    }
    /// <summary>
    /// 私聊
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="userName"></param>
    /// <param name="legionName"></param>
    protected void siLiao(long userID,string userName,string legionName)
    {
        if (userID != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
        {
            ChatActor chatActor = new ChatActor()
            {
                UID = userID,
                Name = userName,
                LegionName = legionName
            };
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel = ChatChannelType.Private;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.NavigateTo();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.SetPrivateChat(chatActor);//选择指定的玩家

        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("CannotDuiZiJiSiLiao".Translate());
        }

    }
    #endregion
}
