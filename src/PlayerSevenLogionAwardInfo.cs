/*
 * Tracks the player's seven-day login reward state from two server replies and turns a reward
 * template into a list of awards. OnReceiveSevenLoginAwardInfo sets the completion flag, the
 * reward ID and the daily-claim flag. OnGetSevenLogionReward updates the flags after a claim, then
 * builds the award list through GetSevenLoginAwardInfo and shows it in the lobby award window.
 * Both replies set the flags before firing OnReceiveComplete, so listeners read the new state.
 */
using System;
using System.Collections.Generic;
using Net.Model;

public class PlayerSevenLogionAwardInfo
{
    /// <summary>
    /// 每天的奖励
    /// </summary>
    public bool IsPlayerReceiveCurAward { get; private set; }

    /// <summary>
    /// 玩家是否达到7天登陆
    /// </summary>
    public bool IsPlayerCompleteSevenLogin { get; private set; }

    /// <summary>
    /// 玩家土豪奖励ID
    /// </summary>
    public int SevenLoginAwardID { get; private set; }

    /// <summary>
    /// 玩家接收到奖励信息
    /// </summary>
    public Action OnReceiveComplete;

    /// <summary>
    /// 玩家接收7日登陆奖励信息
    /// </summary>
    /// <param name="result">结果</param>
    /// <param name="sevenLogin">是否已经完成7日登录状态</param>
    /// <param name="sevenAwardID">土豪奖励ID</param>
    /// <param name="receiveState">当天奖励是否可领取</param>
    public void OnReceiveSevenLoginAwardInfo(int result, byte sevenLogin, int sevenAwardID, byte receiveState)
    {
        // Only a result of 1 does anything; any other result changes no flag and notifies no
        // listener.
        if (result == 1)
        {
            // A sevenLogin value of 1 sets the flag to false, and any other value sets it to true.
            IsPlayerCompleteSevenLogin = sevenLogin != 1;

            // Once the login run counts as complete, the reward ID and the daily-claim flag keep
            // their previous values.
            if (!IsPlayerCompleteSevenLogin)
            {
                SevenLoginAwardID = sevenAwardID;

                // A receiveState of 1 gives false, and any other value gives true.
                IsPlayerReceiveCurAward = receiveState != 1;
            }

            if(null!= OnReceiveComplete)
                OnReceiveComplete.Execute();
        }
    }

    /// <summary>
    /// 获取七日登录奖励相关信息
    /// </summary>
    /// <param name="sevenLoginID"></param>
    public List<AwardsInfo> GetSevenLoginAwardInfo(int sevenLoginID)
    {
        List<AwardsInfo> listAwardsInfo = new List<AwardsInfo>();
        // An unknown ID leaves t_Model null, and the method then returns an empty list.
        t_seven_login_templete t_Model = GameSystem.Instance.ResourseManager.BaseData.t_seven_login_templete_List.Find(p => p.id == sevenLoginID);
        if (t_Model != null)
        {
            if (!string.IsNullOrEmpty(t_Model.prop_rewards))
            {
                // Each reward string is typeId,number segments split on '|'. For example,
                // "5,100|7,2" yields two entries: TypeID 5 with Number 100, and TypeID 7 with
                // Number 2. A segment without a comma, or with a non-numeric field, throws.
                string[] strPropList = t_Model.prop_rewards.Split('|');
                for (int i = 0; i < strPropList.Length; i ++)
                {
                    string[] listTempStr = strPropList[i].Split(',');
                    AwardsInfo listInfo = new AwardsInfo();
                    // Property rewards are added first, then item rewards, then chip rewards, so
                    // the returned list follows that order.
                    listInfo.AwardType = AwardType.Property;
                    listInfo.TypeID = int.Parse(listTempStr[0]);
                    listInfo.Number = int.Parse(listTempStr[1]);
                    listAwardsInfo.Add(listInfo);
                }
            }
            if (!string.IsNullOrEmpty(t_Model.item_rewards))
            {
                string[] strItemList = t_Model.item_rewards.Split('|');
                for (int i = 0; i < strItemList.Length; i++)
                {
                    string[] listTempStr = strItemList[i].Split(',');
                    AwardsInfo listInfo = new AwardsInfo();
                    listInfo.AwardType = AwardType.DaoJv;
                    listInfo.TypeID = int.Parse(listTempStr[0]);
                    listInfo.Number = int.Parse(listTempStr[1]);
                    listAwardsInfo.Add(listInfo);
                }
            }
            if (!string.IsNullOrEmpty(t_Model.chip_rewards))
            {
                string[] strChipList = t_Model.chip_rewards.Split('|');
                for (int i = 0; i < strChipList.Length; i++)
                {
                    string[] listTempStr = strChipList[i].Split(',');
                    AwardsInfo listInfo = new AwardsInfo();
                    listInfo.AwardType = AwardType.Chip;
                    listInfo.TypeID = int.Parse(listTempStr[0]);
                    listInfo.Number = int.Parse(listTempStr[1]);
                    listAwardsInfo.Add(listInfo);
                }
            }
        }

        return listAwardsInfo;
    }

    /// <summary>
    /// 接收奖励信息后，显示奖励弹窗
    /// </summary>
    public void OnGetSevenLogionReward(int result, byte receiveAllArard, int arardID)
    {
        // Loading ends before the result check, so the wait indicator also closes on a failed
        // reply.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.WaitLoadingTask.EndLoading();
        if (result == 1)
        {
            IsPlayerCompleteSevenLogin = receiveAllArard != 1;

            // A successful claim always marks today's reward as taken. The completion flag follows
            // the same rule as in OnReceiveSevenLoginAwardInfo, where 1 gives false.
            IsPlayerReceiveCurAward = true;
            if(null!= OnReceiveComplete)
                OnReceiveComplete.Execute();

            // The award list is built from arardID in the reply, not from the stored
            // SevenLoginAwardID.
            List<AwardsInfo> listAwardsInfo = GetSevenLoginAwardInfo(arardID);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(listAwardsInfo, Extensions.Translate("get_reward"), null);
        }
    }

}
