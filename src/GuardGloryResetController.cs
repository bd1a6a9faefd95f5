/*
 * Shows the dialog for buying extra guard glory resets. Each visit rebuilds three tips from player
 * data and game tables: the diamond price of the next reset, the resets left at the player's VIP
 * level, and the nearest higher VIP level offering more resets. Confirming sends the reset request
 * under a loading state. Before sending, it places a completion callback on the shared guard glory
 * info that navigates back. With no resets left, a dialog explains this instead.
 */
using UnityEngine;
using System;
using Net.Model;

/// <summary>
/// 重置守护荣耀时间的界面。
/// </summary>
public class GuardGloryResetController : LobbyMenuBase
{
    private UILabel _lblResetCountTips;
    private UILabel _lblRemainResetCountTips;
    private UILabel _lblVIPResetCountTips;
    private UIButton _btnCancel;
    private UIButton _btnOk;

    /// <summary>
    /// Caches the labels and wires the close and buy buttons before the base initialisation runs.
    /// </summary>
    public override void OnInitMenu()
    {
        //重置次数提示
        _lblResetCountTips = transform.Find("Window/LblResetCountsTips").GetComponent<UILabel>();
        //剩余重置次数
        _lblRemainResetCountTips = transform.Find("Window/LblRemainCountsTips").GetComponent<UILabel>();
        //使用VIP可达到的重置次数
        _lblVIPResetCountTips = transform.Find("Window/LblVIPCountsTips").GetComponent<UILabel>();
        _btnCancel = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _btnOk = transform.Find("Window/BtnBuy").GetComponent<UIButton>();

        EventDelegate.Add(_btnCancel.onClick, onBtnClose);
        EventDelegate.Add(_btnOk.onClick, onBtnResetGuardGloryTimes);

        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // The tips are rebuilt after the base navigation, so they match the player's current
        // counts each time the window opens.
        base.OnNavigatedTo(navigateFromArgs);

        initTipsContent();
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
    }

    private void initTipsContent()
    {
        //初始化重置次数提示
        _lblResetCountTips.text = string.Format(Extensions.Translate("ResetTips"), getDiamondToResetCountsForGuardGlory());
        //初始化玩家剩余重置次数
        int curResetCounts = GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerResetCountsForGuardGlory;
        //VIP可达到的重置次数
        t_vip_templete vipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel);
        // List.Find returns null when no row matches the player's VIP level, and that hides the
        // remaining-count line. For example, buy_glory_times 5 with 2 resets used passes 3 and 5
        // to the text.
        if (null != vipTemplete)
        {
            _lblRemainResetCountTips.gameObject.SetActive(true);
            _lblRemainResetCountTips.text = string.Format(Extensions.Translate("Label_DefendGloryRemainBuyTimes"), (vipTemplete.buy_glory_times - curResetCounts), vipTemplete.buy_glory_times);
        }
        else//VIP未激活，不显示此信息。
        {
            _lblRemainResetCountTips.gameObject.SetActive(false);
        }

        //下一级VIP可达到的重置次数
        t_vip_templete vipNext = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => null != vipTemplete && p.buy_glory_times > vipTemplete.buy_glory_times);
        if (null != vipNext)
        {
            _lblVIPResetCountTips.gameObject.SetActive(true);
            _lblVIPResetCountTips.text = string.Format(Extensions.Translate("Label_DefendGloryVIPRemainBuyTimes"), vipNext.type, vipNext.buy_glory_times);
        }
        else//VIP未激活，不显示此信息。
        {
            _lblVIPResetCountTips.gameObject.SetActive(false);
        }
    }

    private void onBtnClose()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    
    /// <summary>
    /// The glory_times_diamond parameter is a '|'-separated list of comma pairs. The reset count
    /// picks the entry, and the second field of that entry is the price. Counts past the end reuse
    /// the last entry: with "1,10|2,20", count 1 gives "20" and count 5 also gives "20".
    /// </summary>
    private string getDiamondToResetCountsForGuardGlory()
    {
        string tempDiamondValue = string.Empty;

        int resetCount = GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerResetCountsForGuardGlory;
        string[] resetCountsArray = GameSystem.Instance.ResourseManager.GetGameParamStringValue("glory_times_diamond").Split(new char[] { '|' });
        if (resetCountsArray.Length > resetCount)
        {
            tempDiamondValue = resetCountsArray[resetCount].Split(new char[]{','})[1];
        }
        else
        {
            tempDiamondValue = resetCountsArray[resetCountsArray.Length - 1].Split(new char[] { ',' })[1];
        }
        return tempDiamondValue;
    }

    /// <summary>
    /// The check uses CurPlayerRemainResetCounts, not the VIP-table difference shown in the tips.
    /// </summary>
    private void onBtnResetGuardGloryTimes()
    {
        //重置
        if (GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerRemainResetCounts > 0)
        {
            // Set before the request is sent, so the callback is in place when completion arrives.
            // It replaces any earlier callback on the shared info and closes this window.
            GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnResetGuardGloryCountsComplete = () =>
            {
                onBtnClose();
            };

            WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.ResetCountsForGuardGlory();
        }
        else//否则，提示不能重置了。
        {
            string resetGuardGloryTips = Extensions.Translate("GuardGloryResetTips");
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(resetGuardGloryTips, DialogButtons.OK, null);
        }
    }
}
