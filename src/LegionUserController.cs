/*
 * Shows the member list of the player's legion as rows built from the legion model, and forwards
 * row actions (view details, kick, change job) to the server. ShowLegionUserList hooks the rebuild
 * to the model's change callback and schedules a first rebuild a tenth of a second later. Each
 * rebuild sorts the model's member list and recreates every row.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegionUserController:MonoBehaviour
{
    private UIGrid _gridLegionUserList;
    private UIScrollView _scrollView;

    /// <summary>
    /// Must run before ShowLegionUserList, since a rebuild uses the cached grid and scroll view.
    /// </summary>
    public void Init()
    {
        _scrollView = transform.Find("ScrollViewClip/ScrollView").GetComponent<UIScrollView>();
        _gridLegionUserList = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
    }

    public void ShowLegionUserList()
    {
        // Assigned with =, so it replaces any earlier handler on the model rather than adding one.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnLegionUserItemChanged = updateLegionUserList;
        GameSystem.Instance.GameBaseController.WaitCallBack(0.1f, updateLegionUserList);
    }

    /// <summary>
    /// Clears and recreates all rows on each call, passing each row its index in the sorted list.
    /// </summary>
    private void updateLegionUserList()
    {
        sortLegionUserList();
        List<LegionUserItemInfoModel> legionUserList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList;
        UnityEngine.Object obj = GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.GetGameParam("LegionPlayerListItem");
        _gridLegionUserList.ClearChilddren();
        for (int i = 0; i < legionUserList.Count; i++)
        {
            LegionUserItemInfoModel legionUserItemInfoModel = legionUserList[i];
            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = _gridLegionUserList.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            LegionUserItemInfo LegionUserItemInfo = go.AddComponent<LegionUserItemInfo>();
            LegionUserItemInfo.OnViewLegionUserDetailInfo = showLegionUserDetailInfo;
            LegionUserItemInfo.OnKickUser = kickUser;
            LegionUserItemInfo.OnChangeUserJob = changeUserJob;
            LegionUserItemInfo.LegionUserItemInfoModel = legionUserItemInfoModel;
            LegionUserItemInfo.Init(i);
        }
        // Lays out the new rows and scrolls back to the start.
        _gridLegionUserList.BeginReposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Each comparer compares y to x, which gives descending order. They are passed as online
    /// state, then job type, then honor, and Battle counts as OnLine so members in battle rank with
    /// online ones.
    /// </summary>
    private void sortLegionUserList()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionUserItemList.SortByCustom(
            (x, y) => 
            { 
                OnlineState xOnlineState = x.OnlineState == OnlineState.Battle ? OnlineState.OnLine : x.OnlineState;
                OnlineState yOnlineState = y.OnlineState == OnlineState.Battle ? OnlineState.OnLine : y.OnlineState;
                return yOnlineState.CompareTo(xOnlineState); 
            }, 
            (x, y) => 
            {
                return y.LegionJobType.CompareTo(x.LegionJobType); 
            },
            (x, y) =>
            {
                return y.UserHonor.CompareTo(x.UserHonor);
            }
            );
    }

    private void showLegionUserDetailInfo(LegionUserItemInfo legionUserItemInfo)
    {
        GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(legionUserItemInfo.UserID);
    }

    /// <summary>
    /// Shows the legion window's loading indicator before sending the kick request; changeUserJob
    /// below does the same for a job change.
    /// </summary>
    private void kickUser(long userID)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.KickLegionUser(userID);
    }

    private void changeUserJob(long userID, LegionJobType legionJob)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.ModifyLegionUserJobTitle(userID, legionJob);
    }
}
