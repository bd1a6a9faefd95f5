/*
 * Tracks daily login rewards and whether any remain unclaimed, and handles three server replies
 * about them. The info reply replaces the reward list, and the message reply sets the unclaimed
 * flag. Each of these runs its callback once and then clears it, so a caller must register again
 * before the next reply. Claiming a reward marks that day received, clears the flag when no day is
 * still claimable, and shows the award window.
 */
using System;
using System.Collections.Generic;

public class PlayerLoginRewardInfo
{
    public List<DailyAwardsModel> LegionRewardInfoList = new List<DailyAwardsModel>();
    //是否有未领取
    public bool IsRewardNoReceiveLogin = false;

    public Action OnReceiveLoginRewardInfoBack;
    public Action OnReceiveLoginRewardMessageBack;

    //登陆奖励信息
    public void OnReceiveLoginRewardInfo(List<DailyAwardsModel> infoList,byte todayBtnState)
    {
        //关闭登陆界面所有请求loading
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        // The list is replaced by the received reference, not merged, so days missing from the
        // reply disappear.
        LegionRewardInfoList = infoList;

        if (OnReceiveLoginRewardInfoBack != null)
        {
            OnReceiveLoginRewardInfoBack();
            // Cleared after the call so that the callback runs at most once per registration.
            OnReceiveLoginRewardInfoBack = null;
        }
    }

    //发送是否显示登陆界面
    public void OnReceiveLoginRewardMessage(bool isReward)
    {
        IsRewardNoReceiveLogin = isReward;

        // A false message updates the flag but leaves the callback registered for a later true
        // one.
        if (IsRewardNoReceiveLogin)
        {
            if (OnReceiveLoginRewardMessageBack != null)
            {
                OnReceiveLoginRewardMessageBack();
                OnReceiveLoginRewardMessageBack = null;
            }
        }
    }

    //领取奖励
    public void OnReceiveLoginReward(DailyAwardsModel info)
    {
        //关闭登陆界面所有请求loading
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        //刷新当前奖励是否领取
        DailyAwardsModel model = LegionRewardInfoList.Find(p => p.WhichDay == info.WhichDay);
        if (model != null)
        {
            model.AwardsStats = EnumAwardState.Received;
            //修改是否还有红点
            DailyAwardsModel nomodel = LegionRewardInfoList.Find(p => p.AwardsStats == EnumAwardState.CanReceive);
            if (nomodel == null)
            {
                IsRewardNoReceiveLogin = false;
            }

            //显示领取奖励界面
            List<AwardsInfo> awardinfolist = new List<AwardsInfo>();
            // AwardsType 1 maps to TypeID 10; every other value maps to 11.
            int awardId = model.AwardsType == 1 ? 10 : 11;
            AwardsInfo awardinfo = new AwardsInfo { AwardType = AwardType.Property, Number = model.AwardsCount,TypeID = awardId };
            awardinfolist.Add(awardinfo);

            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(awardinfolist, "get_reward".Translate(), null);
        }
    }
}
