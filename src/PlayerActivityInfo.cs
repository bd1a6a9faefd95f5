using System;
using System.Collections.Generic;
using Net.Model;

/// <summary>
/// The player's activities (daily oil, first recharge, ladder, multifold profit, ...): the states
/// the server syncs, the reward replies and the activity time data, with the callbacks the open
/// windows set to hear about them.
/// </summary>
public class PlayerActivityInfo
{
    private List<ActivityStateInfo> _activityStateInfoList = new List<ActivityStateInfo>();

    /// <summary>
    /// Called after the server synced the activity states.
    /// </summary>
    public Action OnSyncActivityBack;

    /// <summary>
    /// Called after the reply to claiming an activity reward.
    /// </summary>
    public Action ReceiveActivityRewardBack;

    /// <summary>
    /// Called whenever the first-recharge state may have changed (sync or claimed reward), so the
    /// start menu can refresh its activity badge.
    /// </summary>
    public Action RecevieFrsitRechargeBack;

    /// <summary>
    /// Called after new activity time and notice templates arrived.
    /// </summary>
    public Action OnUpdateActivityTimeDataCallBack;

    /// <summary>
    /// The last synced activity states; empty until the first sync.
    /// </summary>
    public List<ActivityStateInfo> ActivityStateInfoList
    {
        get
        {
            return _activityStateInfoList;
        }
    }

    /// <summary>
    /// The server's push of all activity states (ScSyncActivityState) replaces the stored list.
    /// </summary>
    public void OnSyncActivityState(List<ActivityStateInfo> activityStateInfoList)
    {
        _activityStateInfoList = activityStateInfoList ?? new List<ActivityStateInfo>();
        OnSyncActivityBack.Execute();
        RecevieFrsitRechargeBack.Execute();
    }

    /// <summary>
    /// Reply to claiming an activity reward (CsReceiveActiveReward). Ends the wait the claiming
    /// window started; on success the activity is marked Complete so its button shows it as
    /// claimed.
    /// </summary>
    public void OnReceiveActivityReward(bool isReceiveSuccess, int activityTempleteID)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        if (isReceiveSuccess)
        {
            ActivityStateInfo activityStateInfo = _activityStateInfoList.Find(p => p.ActivityTempleteID == activityTempleteID);
            if (activityStateInfo != null)
            {
                activityStateInfo.State = ActivityState.Complete;
            }
        }
        else
        {
            Logger.LogError("OnReceiveActivityReward failed, activityTempleteID=" + activityTempleteID);
        }
        ReceiveActivityRewardBack.Execute();
        RecevieFrsitRechargeBack.Execute();
    }

    /// <summary>
    /// New activity time data (ScUpdateActivityData): each notice and time template replaces the
    /// stored row with its id or is added, then the activity reminders are recomputed.
    /// </summary>
    public void OnUpdateActivityTimeData(List<t_activity_notice_templete> activityNoticeList, List<t_time_templete> timeTempleteList)
    {
        DAO.GameBaseDataManager gameBaseDataManager = GameSystem.Instance.ResourseManager.GameBaseDataManager;
        if (activityNoticeList != null)
        {
            for (int i = 0; i < activityNoticeList.Count; i++)
            {
                gameBaseDataManager.UpdateDataTemplate(activityNoticeList[i]);
            }
        }
        if (timeTempleteList != null)
        {
            for (int i = 0; i < timeTempleteList.Count; i++)
            {
                gameBaseDataManager.UpdateDataTemplate(timeTempleteList[i]);
            }
        }
        OnUpdateActivityTimeDataCallBack.Execute();
    }

    /// <summary>
    /// Hands onComplete the multifold-profit activities that apply to matchMode and are not over
    /// (state other than Complete); the list is empty when there is none.
    /// </summary>
    public void CheckIsExistMultifoldProfitActivity(MatchMode matchMode, Action<List<ActivityStateInfo>> onComplete)
    {
        List<ActivityStateInfo> activityInfo = _activityStateInfoList.FindAll(p =>
            p.ActivityGroup == AvtivityGroupType.MultifoldProfit
            && p.ActivityMathchMode == matchMode
            && p.State != ActivityState.Complete);
        onComplete.Execute(activityInfo);
    }
}
