/*
 * Result panel for a ten-chip draw. After the base class handles the received chips, it fills the
 * labels for buying ten again. Its buy-again button starts another BuyMore draw only when the
 * controller accepts that type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 多次抽取芯片的结果
/// </summary>
public class UIChipMoreResult : UIChipBuyResult
{
    public UIChipMoreResult()
        : base()
    {
    }


    public override void InitUI()
    {
        // The base setup runs first, then this panel sets the effect destroy time to 4 instead of
        // the 2 used by the single-draw panel.
        base.InitUI();

        //设置播放特效的摧毁时间
        EffectDestroyTime = 4;
    }

    /// <summary>
    /// 获取十次时，撒出的采花瓣主题
    /// </summary>
    /// <returns></returns>
    public override UnityEngine.Object GetEffectTitle()
    {
        return Extensions.GetGameParam(GridBuyResult, "EffectChipBuyMore");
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
        LblBuyType.text = "再买十个";
        LblRemainFreeTime.gameObject.SetActive(false);
        LblTipsInResultWindow.text = "购买十个必得紫色芯片";
        LblDiamond.text = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.GetDiamondsToBuyChip(enumChipBuyType.BuyMore).ToString();
        //十次折扣未打开的话，则隐藏折扣标识
        var discountFlag = GameSystem.Instance.ResourseManager.GetGameParamIntValue("discout_lottery");
        // Same badge rule as the draw window's ten-draw panel: values under 10000 show it, and
        // 9000 reads 9折.
        LblDiscount.parent.gameObject.SetActive(discountFlag < 10000);
        LblDiscount.text = string.Format("{0}折", Math.Round(discountFlag * 1.0f / 1000f, 2));
    }

    public override void OnBtnAgainBuy()
    {
        base.OnBtnAgainBuy();
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isEnableToBuyChip(enumChipBuyType.BuyMore))
        {
            OnBtnChipBuy(enumChipBuyType.BuyMore);
        }
    }

}
