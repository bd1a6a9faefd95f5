/*
 * Result panel for a single chip draw. After the base class handles the received chips, it fills
 * the buy-again labels. While NextFreeBuyTime is still ahead of server time, it runs a one-second
 * countdown that switches the panel to its free state when it ends, keeping the timer in the
 * controller's shared TimerListenerList. Closing the panel stops the timer, and buying again picks
 * a free or paid single draw the same way as the draw window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 一次抽取芯片的结果
/// </summary>
public class UIChipOneResult : UIChipBuyResult
{
    TimeListenerEvent _timeEventListener;
    /// <summary>
    /// Never assigned in this class, so it keeps its default 0, and the free state shows 0
    /// diamonds.
    /// </summary>
    int freePrice;

    public UIChipOneResult()
        : base()
    {

    }

    public override void InitUI()
    {
        base.InitUI();
        //设置播放特效被摧毁的时间需要特殊处理下
        EffectDestroyTime = 2;
    }

    /// <summary>
    /// 获取一次是，撒出的采花瓣主题
    /// </summary>
    /// <returns></returns>
    public override UnityEngine.Object GetEffectTitle()
    {
        return Extensions.GetGameParam(GridBuyResult, "EffectChipBuyOnce");
    }

    public override void OnReceiveAwardChip(List<ChipAwardInfo> chipAwardList)
    {
        base.OnReceiveAwardChip(chipAwardList);
        updateChipAwardUI();
    }

    /// <summary>
    /// 更新芯片奖励界面
    /// </summary>
    public override void updateChipAwardUI()
    {
        LblBuyType.text = "再买一个";

        // The free-time line stays visible here, unlike in the ten-draw panel, which hides it.
        LblRemainFreeTime.gameObject.SetActive(true);

        var discountFlag = GameSystem.Instance.ResourseManager.GetGameParamIntValue("discout_lottery_single");
        LblDiscount.transform.parent.gameObject.SetActive(discountFlag < 10000);
        LblDiscount.text = string.Format("{0}折", Math.Round(discountFlag * 1.0f / 1000f, 2));

        LblTipsInResultWindow.text = string.Format("还有{0}次必出紫色芯片", GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.RemainTimesToGetPurpleChip);

        LblDiamond.text = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.GetDiamondsToBuyChip(enumChipBuyType.BuyOnce).ToString();

        // NextFreeBuyTime is compared with server time in milliseconds but passed to the timer in
        // seconds, so an end of 90,500 ms becomes 90.
        long endTimeCD = GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.NextFreeBuyTime;
        // No countdown is started once the free time has passed; the free state is shown instead.
        if (endTimeCD > GameSystem.Instance.SyncTimeManager.ServerTimeNow.GetTimestampMilliseconds())
        {
            var listeners = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.TimerListenerList;
            // As in the draw window, the earlier timer is stopped only while it is still listed,
            // before the field is overwritten.
            if (_timeEventListener != null && listeners.Contains(_timeEventListener))
            {
                GameSystem.Instance.SyncTimeManager.RemoveTimeListener(_timeEventListener);
                listeners.Remove(_timeEventListener);
            }
            //当时间小于0时，不再进行倒计时
            if (endTimeCD > 0)
            {
                _timeEventListener = GameSystem.Instance.SyncTimeManager.AddTimeListener(endTimeCD / 1000, true)
                      .SetIntervalTime(1f)
                      .OnUpdate(() =>
                      {
                          if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.gameObject.IsActive())
                          {
                              TimeSpan ts = endTimeCD.MillisecondsToDateTime() - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                              LblRemainFreeTime.text = string.Format("{0}[00D0D5] 后免费[-]", GameSystem.Instance.CommonService.GetRemainTimeString(ts));
                          }
                      })
                      .OnComplete(() =>
                      {

                          // When the timer completes, it puts the panel in the same free state as
                          // the else branch below.
                          LblDiamond.text = freePrice.ToString();
                          LblRemainFreeTime.text = "本次购买免费";
                      })
                      .Start();

                listeners.Add(_timeEventListener);
            }

        }
        else
        {
            LblDiamond.text = freePrice.ToString();
            LblRemainFreeTime.text = "本次购买免费";
        }


    }

    public override void OnBtnCloseBuyResultWindow()
    {
        // The timer is stopped and the field cleared before the base class's close handling runs.
        GameSystem.Instance.SyncTimeManager.RemoveTimeListener(_timeEventListener);
        _timeEventListener = null;
        base.OnBtnCloseBuyResultWindow();
    }

    public override void OnBtnAgainBuy()
    {
        base.OnBtnAgainBuy();

        enumChipBuyType buyType;

        // True selects a paid BuyOnce and false selects BuyFree, the same rule as the draw
        // window's single-buy button. The purchase starts only when the controller accepts that
        // type.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isCDToFreeBuyChipCore() == true)
        {
            buyType = enumChipBuyType.BuyOnce;
        }
        else
        {
            buyType = enumChipBuyType.BuyFree;
        }

        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isEnableToBuyChip(buyType))
        {
            OnBtnChipBuy(buyType);
        }
    }
}
