/*
 * Keeps the player's daily tasks and achievements in step with server messages and shows the
 * rewards they grant. Daily tasks are split by their template's task_id: 3001 goes into
 * LeftDailyTaskInfoList and the rest into ListDailyTaskInfo. Achievements live in
 * ListAchievementInfo. Each handler updates these lists first, then invokes the matching refresh
 * callback only when DailyTaskController's tab matches. Reward strings from templates are parsed
 * by getAwardInfoList into AwardsInfo lists for the lobby award window, and ShowTaskNewMessage
 * signals claimable achievements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

public class PlayerTaskInfo
{
    /// <summary>
    /// 每日活动列表
    /// </summary>
    public List<DailyTaskInfo> ListDailyTaskInfo = new List<DailyTaskInfo>() ;

    /// <summary>
    /// 每日剩余活动
    /// </summary>
    public List<DailyTaskInfo> LeftDailyTaskInfoList = new List<DailyTaskInfo>();

    /// <summary>
    /// 完成任务数量
    /// </summary>
    public int CompleteNumber { get; set; }

    /// <summary>
    /// 每日活动回调
    /// </summary>
    public Action ReceiveDailyTaskInfoCallBack;

    /// <summary>
    /// 接收每日任务列表
    /// </summary>
    /// <param name="taskInfo"></param>
    public void ReceiveDailyTaskInfo(ScDailyTasksInfo taskInfo)
    {
        // A failed message leaves both lists and CompleteNumber untouched and only logs.
        if (taskInfo.IsSuccess)
        {
            // Both lists are rebuilt from scratch, so tasks absent from the message disappear.
            ListDailyTaskInfo.Clear();
            LeftDailyTaskInfoList.Clear();
            CompleteNumber = taskInfo.CompleteNumber;
            foreach (var item in taskInfo.ListDailyTaskInfo)
            {
                t_daily_quest_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Find(p => p.id == item.DailyTaskID);

                // Tasks whose ID has no template row are dropped from both lists.
                if (t_Model != null)
                {
                    // Template task_id 3001 routes a task into LeftDailyTaskInfoList. The reward
                    // handler uses the same test to pick which list to search.
                    if (t_Model.task_id == 3001)
                    {
                        LeftDailyTaskInfoList.Add(item);
                    }
                    else
                    {
                        ListDailyTaskInfo.Add(item);
                    }
                }
            }
            // Only the 3001 list is reordered, by ascending DailyTaskID and into a new list
            // object. The main list keeps the message's order.
            LeftDailyTaskInfoList = LeftDailyTaskInfoList.SortByCustom(
                    (x, y) => x.DailyTaskID.CompareTo(y.DailyTaskID)
                    ).ToList();

            if (ReceiveDailyTaskInfoCallBack != null)
            {
                // If the callback is registered but another tab is open, no refresh happens. A
                // later refresh on the daily tab reads the updated lists.
                if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.DailyTaskTab)
                {
                    ReceiveDailyTaskInfoCallBack();
                }
            }
        }
        else
        {
            Logger.Log("服务器发送每日任务详细情况失败！");
        }
    }

    /// <summary>
    /// 收到每日任务状态改变
    /// </summary>
    /// <param name="change"></param>
    public void ReceiveDailyTasksStateChange(ScDailyTasksStateChange change)
    {
        if (change.IsSuccess)
        {
            // The task is searched for in the main list first, then the 3001 list. If it is in
            // neither, the change is ignored.
            DailyTaskInfo info = ListDailyTaskInfo.Find(p => p.DailyTaskID == change.TaskId);

            if (info == null)
            {
                info = LeftDailyTaskInfoList.Find(p => p.DailyTaskID == change.TaskId);
            }
            if (info == null)
            {
                return;
            }

            // The found entry is changed in place, so whichever list holds it sees the new value
            // and state without reinsertion.
            info.CurrentValue = change.CurrentValue;
            info.DailyTaskState = (DailyTaskState)change.TaskState;
            // The completed count is taken from the message rather than recounted from the lists.
            CompleteNumber = change.CurrentCompletedTaskNum;
            if (ReceiveDailyTaskInfoCallBack != null)
            {
                if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.DailyTaskTab)
                {
                    ReceiveDailyTaskInfoCallBack();
                }
            }
            else
            {
                // The start menu badge path runs only when no refresh callback is registered, the
                // task has reached NoReceive and the game is in the lobby.
                if (info.DailyTaskState == DailyTaskState.NoReceive && GameSystem.Instance.CurrentGameState == GameState.Lobby)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController._huoDongMenuButtonController.ShowTaskOkCount();
                }
            }
        }
        else
        {
            Logger.LogError("Receive daily task status update error!");
        }

    }

    /// <summary>
    /// 接收每日任务奖励
    /// </summary>
    /// <param name="reward"></param>
    public void OnReceiveDailyTasksRewardReturn(ScDailyTasksRewardReturn reward)
    {
        // Loading ends before the success check, so the wait indicator also closes on a failed
        // claim.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        if (reward.IsSuccess)
        {
            List<AwardsInfo> AwardList = new List<AwardsInfo>();
            t_daily_quest_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Find(p => p.id == reward.RewardId);

            // The VIP row is matched by the player's VIP level and may be null. It is used only
            // for templates with task_type 4.
            t_vip_templete vipTemplate = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel);
            if (t_Model != null)
            {
				if(t_Model.task_type == 4 && vipTemplate != null)
				{
					// For task_type 4, the VIP per-day reward is listed first as item awards,
					// ahead of the template's property and item rewards.
					AwardList.AddRange(getAwardInfoList(vipTemplate.reward_per_day,AwardType.DaoJv));
				}

                if (!string.IsNullOrEmpty(t_Model.prop_rewards))
                {
                    AwardList.AddRange(getAwardInfoList(t_Model.prop_rewards, AwardType.Property));
                }
                if (!string.IsNullOrEmpty(t_Model.item_rewards))
                {
                    AwardList.AddRange(getAwardInfoList(t_Model.item_rewards, AwardType.DaoJv));
                }

                // The award window is called only when the template row exists. ShowAwards is
                // still called with an empty list if the template has no reward strings.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(AwardList, Extensions.Translate("get_reward"), null);
            }
            // Skipped when t_Model is null.
            if (t_Model != null && t_Model.task_id == 3001)
            {
                // For the 3001 list a missing entry is tolerated, and nothing is marked.
                DailyTaskInfo info = LeftDailyTaskInfoList.Find(p => p.DailyTaskID == reward.RewardId);
                if (info != null)
                {
                    info.DailyTaskState = (DailyTaskState)DailyTaskState.Receive;
                }
            }
            else if (t_Model != null)
            {
                // Here the claimed ID must be in ListDailyTaskInfo, because the result of Find is
                // used directly.
                DailyTaskInfo info = ListDailyTaskInfo.Find(p => p.DailyTaskID == reward.RewardId);
                info.DailyTaskState = (DailyTaskState)DailyTaskState.Receive;
            }
            
            if (ReceiveDailyTaskInfoCallBack != null)
            {
                if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.DailyTaskTab)
                {
                    ReceiveDailyTaskInfoCallBack();
                }
            }
        }
        else
        {
            Logger.Log("Receive daily task reward failure!");
        }
    }

    /// <summary>
    /// 成就回调
    /// </summary>
    public Action ReceiveAchievementInfoCallBack;
    /// <summary>
    /// This is replaced wholesale by ReceiveAchievementInfo and edited in place by the state and
    /// reward handlers.
    /// </summary>
    public List<AchievementInfo> ListAchievementInfo = new List<AchievementInfo>();
    /// <summary>
    /// 接收成就列表
    /// </summary>
    /// <param name="info"></param>
    public void ReceiveAchievementInfo(ScAchievementInfo info)
    {
        // On failure the stored list is kept and an error is logged.
        if (info.IsSucess)
        {
            // An entry with no template row keeps its SequenceId. Each other entry's SequenceId is
            // replaced from its template.
            for (var i = 0; i < info.AchiecementInfoList.Count; i++)
            {
                t_achievement_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_achievement_templete_List.Find(p => p.id == info.AchiecementInfoList[i].AchievementTemplateID);
                if (t_Model != null)
                    info.AchiecementInfoList[i].SequenceId = t_Model.sequence_id;//组合成就,序列Id修正
            }
            // The message's own list becomes the stored list, so later handlers see the SequenceId
            // corrections above.
            ListAchievementInfo = info.AchiecementInfoList;
            if (ReceiveAchievementInfoCallBack != null)
            {
                if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.AchievementTab)
                {
                    ReceiveAchievementInfoCallBack();
                }
            }
            // The new-message signal fires when any achievement is NoReceive, whichever tab is
            // open.
            IEnumerable<AchievementInfo> taskCount = info.AchiecementInfoList.Where(p => p.State == AchievementState.NoReceive);
            if (taskCount != null && taskCount.Count()>0 && ShowTaskNewMessage!=null)
            {
                ShowTaskNewMessage();
            }
        }
        else
        {
            Logger.LogError("Cound not receive achievement infomation!");
        }
    }

    /// <summary>
    /// 领取成就状态改变
    /// </summary>
    /// <param name="info"></param>
    public void ReceiveAchievementStateChange(ScAchievementState info)
    {
        if (info.IsSucess)
        {
            // Entries are matched by AchievementTemplateID. An unknown ID only logs and triggers
            // no refresh.
            AchievementInfo taskinfo = ListAchievementInfo.Find(p => p.AchievementTemplateID == info.AchiecementInfo.AchievementTemplateID);
            if (taskinfo != null)
            {
                taskinfo.CurrentValue = info.AchiecementInfo.CurrentValue;
                taskinfo.State = info.AchiecementInfo.State;
                // The popup and the new-message signal need all three conditions: state NoReceive,
                // the lobby game state and a template row.
                if (info.AchiecementInfo.State == AchievementState.NoReceive && GameSystem.Instance.CurrentGameState == GameState.Lobby)
                {
                    t_achievement_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_achievement_templete_List.Find(p => p.id == info.AchiecementInfo.AchievementTemplateID);
                    if (t_Model != null)
                    {
                        
                        // Each "##" in the translated name and description becomes the threshold.
                        // With a threshold of 50, "Win ## battles" reads "Win 50 battles".
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.AchievementTipController.PopupAchievementWindow(Extensions.Translate(t_Model.achievement_name).Replace("##", t_Model.threshold.ToString()),
                                                                                                                                           Extensions.Translate(t_Model.description).Replace("##", t_Model.threshold.ToString()));
                        if (ShowTaskNewMessage!=null)
                        {
                            ShowTaskNewMessage();
                        }
                    }
                }
                if (ReceiveAchievementInfoCallBack != null)
                {
                    if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.AchievementTab)
                    {
                        ReceiveAchievementInfoCallBack();
                    }
                }
            }
            else
            {
                Logger.Log("Achievement infomation is null!");
            }
        }
        else
        {
            Logger.Log("Receive achievement state change error!");
        }
    }

    /// <summary>
    /// 接收成就奖励
    /// </summary>
    /// <param name="info"></param>
    public void ReceiveAchievementReward(ScOnRecevieAchievementReward info)
    {
        // Loading ends first, so the wait indicator closes whatever the outcome.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        if (info.IsSucess)
        {

            // The claimed achievement is removed from the list before its rewards are shown.
            AchievementInfo taskinfo = ListAchievementInfo.Find(p => p.AchievementTemplateID == info.ReceiveID);
            if (taskinfo != null)
            {
                ListAchievementInfo.Remove(taskinfo);
            }
            t_achievement_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_achievement_templete_List.Find(p => p.id == info.ReceiveID);
            List<AwardsInfo> AwardList = new List<AwardsInfo>();
            if (t_Model != null)
            {
                // getAwardInfoList returns an empty list for a null or empty string, so either
                // reward field may be blank. Property awards come before item awards.
                AwardList = getAwardInfoList(t_Model.prop_rewards, AwardType.Property);
                AwardList.AddRange(getAwardInfoList(t_Model.item_rewards, AwardType.DaoJv));

                GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(AwardList, Extensions.Translate("get_reward"), null);
            }

            // The message carries the follow-up achievement. A template ID of -1 means nothing is
            // added.
            if (info.AchiecementInfo.AchievementTemplateID != -1)
            {
               
                ListAchievementInfo.Add(info.AchiecementInfo);
                    
                // After appending, the list is rebuilt in ascending template ID order, so the new
                // entry does not simply stay at the end.
                ListAchievementInfo = ListAchievementInfo.SortByCustom(
                    (x, y) => x.AchievementTemplateID.CompareTo(y.AchievementTemplateID)
                    ).ToList();
                // A follow-up that is already claimable raises the new-message signal straight
                // away.
                if (info.AchiecementInfo.State == AchievementState.NoReceive && ShowTaskNewMessage!=null)
                {
                    ShowTaskNewMessage();
                }
            }
            if (ReceiveAchievementInfoCallBack != null)
            {
                if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyTaskController.TabType == TaskTabType.AchievementTab)
                {
                    ReceiveAchievementInfoCallBack();
                }
            }
        }
        else
        {
            Logger.LogError("Receive achievement reward failure!");
        }
    }

    /// <summary>
    /// Parses typeId,number segments joined by '|' into awards of one type. For example, "2,10|4,1"
    /// gives TypeID 2 with Number 10 and TypeID 4 with Number 1. Null or empty input yields an
    /// empty list.
    /// </summary>
    private List<AwardsInfo> getAwardInfoList(string str, AwardType type)
    {
        List<AwardsInfo> _returnList = new List<AwardsInfo>();
        if (!string.IsNullOrEmpty(str))
        {
            string[] strList = getAwardArr(str);
            AwardsInfo temp = null;
            if (strList != null)
            {
                foreach (string item in strList)
                {
                    string[] tempIndex = item.Split(',');
                    // A conversion error is logged with the offending segment through
                    // Debug.LogError and does not leave this method.
                    try
                    {
                        temp = new AwardsInfo
                        {
                            AwardType = type,
                            Number = Convert.ToInt32(tempIndex[1]),
                            TypeID = Convert.ToInt32(tempIndex[0])
                        };
                    }
                    catch
                    {
                        Debug.LogError(item);
                    }
                    _returnList.Add(temp);
                }
            }
        }
        return _returnList;
    }

    private string[] getAwardArr(string str)
    {
        // Returns null for null input, and getAwardInfoList checks for that before iterating.
        if (str != null)
        {
            return str.Split('|');
        }
        return null;
    }

    /// <summary>
    /// 获取月卡钻石数量
    /// </summary>
    /// <returns></returns>
    public string GetMonthCardDiamondNum()
    {
        // The month_card_per_day_reward parameter is type,amount segments split on '|'. The amount
        // is returned as text without parsing.
        var temp = GameSystem.Instance.ResourseManager.GetGameParamStringValue("month_card_per_day_reward").Split('|');

        var result = "0";

        for (var i = 0; i < temp.Length; i++)
        {
            var vale = temp[i].Split(',');

            // The type is parsed as an int and narrowed to a byte before the enum cast.
            var cardType = (FighterPropsType)((byte)int.Parse(vale[0]));

            switch (cardType)
            {
                case FighterPropsType.Diamond:
                    // The loop does not stop here, so if Diamond appears more than once the last
                    // amount wins. With no Diamond segment the result stays "0".
                    result = vale[1];
                    break;

                default:
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// 获取月卡荣耀数量
    /// </summary>
    /// <returns></returns>
    public string GetMonthCardHonorNum()
    {
        // This uses the same parsing as GetMonthCardDiamondNum but picks the Honor segment. With
        // no Honor segment the result is "0", and a repeated one gives the last amount.
        var temp = GameSystem.Instance.ResourseManager.GetGameParamStringValue("month_card_per_day_reward").Split('|');

        var result = "0";

        for (var i = 0; i < temp.Length; i++)
        {
            var vale = temp[i].Split(',');

            var cardType = (FighterPropsType)((byte)int.Parse(vale[0]));

            switch (cardType)
            {
                case FighterPropsType.Honor:
                    result = vale[1];
                    break;
                default:
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// 有可领取的任务是的回调
    /// </summary>
    public Action ShowTaskNewMessage;
}
