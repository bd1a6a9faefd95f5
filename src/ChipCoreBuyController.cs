/*
 * Runs the chip-core purchase screen: it builds the buy panel, sends a purchase request when a buy
 * button fires, and turns the returned chip ids into award entries for a lazily created result
 * window. The buy panel and the result window both call back into onBtnBeginBuy, so repeat
 * purchases go through the same request path. Guide callbacks are one-shot: each one is run once
 * at its trigger point and then set to null. Leaving the screen removes every timer listener
 * collected in TimerListenerList from the sync time manager. Affordability and storage checks,
 * diamond prices and chip template lookups are also provided here for the two UI classes.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;
using System;

public class ChipCoreBuyController : LobbyMenuBase
{
    /// <summary>
    /// One-shot guide callback, run and cleared the next time the screen is navigated to.
    /// </summary>
    public Action BeginGuideOnOpenChipBuyWindow;
    public Action BeginGuideOnChipBuySucceed;                               // 引导：点击商城界面上芯片购买按钮时执行
    public Action BeginGuideToCloseWindow;                                  // 引导：点击购买结果界面按钮，关闭购买结果返回商城界面时执行
    /// <summary>
    /// One-shot guide callback, run and cleared when the screen is navigated away from.
    /// </summary>
    public Action EndGuideOnCloseWindow;

    private Transform _transChipBuyResult;
    public UIChipCoreBuy UIchipCoreBuy;
    public UIChipBuyResult UIChipBuyResult;
    /// <summary>
    /// Created on first access through TimerListenerList, so callers never see a null list.
    /// </summary>
    List<TimeListenerEvent> _timerListenerList;
    public List<TimeListenerEvent> TimerListenerList
    {
        get 
        {
            if (_timerListenerList == null)
            {
                _timerListenerList = new List<TimeListenerEvent>();
            }
            return _timerListenerList;
        }
    }
    private Transform _transWindow;
    /// <summary>
    /// Attaches the buy panel at runtime and routes its buy button to onBtnBeginBuy before InitUI
    /// runs. The result window starts hidden, and its result component is only added on the first
    /// purchase.
    /// </summary>
    public override void OnInitMenu()
    {
        UIchipCoreBuy = gameObject.AddComponent<UIChipCoreBuy>();
        UIchipCoreBuy.OnBtnBeginBuy = onBtnBeginBuy;
        UIchipCoreBuy.InitUI();
        _transChipBuyResult = transform.Find("ChipBuyResultWindow");
        _transChipBuyResult.gameObject.SetActive(false);

        _transWindow = transform.Find("Window");
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        _transWindow.gameObject.SetActive(true);
        UIchipCoreBuy.UpdateUI();
        if (BeginGuideOnOpenChipBuyWindow != null)
        {
            BeginGuideOnOpenChipBuyWindow.Execute();
            BeginGuideOnOpenChipBuyWindow = null;
        }
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        if (EndGuideOnCloseWindow != null)
        {
            EndGuideOnCloseWindow.Execute();
            EndGuideOnCloseWindow = null;
        }
        // Every listener collected while the screen was open is unregistered here, and then the
        // list is cleared so that a later visit starts empty.
        for (int i = 0; i < TimerListenerList.Count; i++)
        {
            GameSystem.Instance.SyncTimeManager.RemoveTimeListener(TimerListenerList[i]);
        }
        TimerListenerList.Clear();
    }

    /// <summary>
    /// 判断芯片核心免费购买CD是否已到时间
    /// </summary>
    public bool isCDToFreeBuyChipCore()
    {
        return GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.NextFreeBuyTime
             >= GameSystem.Instance.SyncTimeManager.ServerTimeNow.GetTimestampMilliseconds();
    }
    public void OnReceiveAwardChip(int resultCode, List<int> chipIDList)
    {
        // Ends the loading state that onBtnBeginBuy started; this runs whatever the result code
        // is.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.WaitLoadingTask.EndLoading();
        // Only result code 1 is handled; any other code ends loading and builds no award list.
        if (resultCode == 1)
        {
            var chipAwardList = new List<ChipAwardInfo>();
            for (int i = 0; i < chipIDList.Count; i++)
            {
                var chip = chipIDList[i];
                var chipAward = new ChipAwardInfo();
                var chipTmpl = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == chip);
                // An id with no template still adds an entry with default fields, so the award
                // list keeps one entry per returned id.
                if (chipTmpl != null)
                {
                    chipAward.ChipID = chip;
                    chipAward.ChipIcon = chipTmpl.icon;
                    chipAward.ChipFrameIcon = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chipTmpl.color);
                }
                chipAwardList.Add(chipAward);
            }
            UIChipBuyResult.OnReceiveAwardChip(chipAwardList);
            if (BeginGuideOnChipBuySucceed != null)
            {
                BeginGuideOnChipBuySucceed.Execute();
                BeginGuideOnChipBuySucceed = null;
            }
            SendChipBuyMessage(chipIDList);
        }
    }

    private void SendChipBuyMessage(List<int> chipIDList)
    {
        TalkDataEventOperation TargetName = TalkDataEventOperation.ChipBuyType;
        TalkDataEventOperation TargetType = TalkDataEventOperation.ChipBuyCostType_CostDiamond;
        int targetAmount = 0;
        // The event is chosen by list size and free-time state. For example, ten ids give a
        // ten-times event with the tenfold diamond price, and one id while isCDToFreeBuyChipCore
        // is true gives a free single event with amount 0.
        if (chipIDList.Count > 1)
        {
            TargetName = TalkDataEventOperation.ChipBuyType_Ten;
            TargetType = TalkDataEventOperation.ChipBuyCostType_CostDiamond;
            targetAmount = GetDiamondsToBuyChip(enumChipBuyType.BuyMore);
        }
        else
        {
            if (isCDToFreeBuyChipCore())
            {
                TargetName = TalkDataEventOperation.ChipBuyType_Once;
                TargetType = TalkDataEventOperation.ChipBuyCostType_Free;
                targetAmount = GetDiamondsToBuyChip(enumChipBuyType.BuyFree);
                
            }
            else
            {
                TargetName = TalkDataEventOperation.ChipBuyType_Once;
                TargetType = TalkDataEventOperation.ChipBuyCostType_CostDiamond;
                targetAmount = GetDiamondsToBuyChip(enumChipBuyType.BuyOnce);
                
            }
        }
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ChipBuy, TalkDataEventOperation.ChipBuyType, TargetName.ToString(),
                                                                                TargetType, targetAmount);
    }

    /// <summary>
    /// 判断播放哪种开启芯片核心界面的动画
    /// </summary>
    /// <param name="chipID"></param>
    /// <returns></returns>
    public bool isShowEffect(int chipID)
    {
        var curChipTmpl = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == chipID);
        if (curChipTmpl != null)
        {
            // Templates whose color is 4 or higher get the quality glow in the reveal animation;
            // an unknown id gets none.
            return curChipTmpl.color >= 4 ? true : false;
        }
        return false;
    }

    /// <summary>
    /// 播放道具品质
    /// </summary>
    public Pingji GetChipQuality(int chipID)
    {
        // Falls back to white when the id has no template.
        Pingji pingji = Pingji.white;
        var curChipTmpl = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == chipID);
        if (curChipTmpl != null)
        {
            pingji = (Pingji)curChipTmpl.color;
        }
        return pingji;
    }

    public int GetDiamondsToBuyChip(enumChipBuyType chipBuyType)
    {
        int diamondsToBuyChip = 0;
        switch (chipBuyType)
        {
            // A free purchase costs 0 diamonds, and so does any unlisted type.
            case enumChipBuyType.BuyFree:
                break;
            case enumChipBuyType.BuyOnce:
                diamondsToBuyChip = GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_lottery_diamond");
                break;
            case enumChipBuyType.BuyMore:
                diamondsToBuyChip = GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_lottery_diamond_tentimes");
                break;
            default:
                break;
        }
        return diamondsToBuyChip;
    }
    /// <summary>
    /// The result UI is made before the request goes out, so that the response has a target.
    /// </summary>
    private void onBtnBeginBuy(enumChipBuyType chipBuyType)
    {
        initUIChipBuyResult(chipBuyType);
        WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.GetAwardResultOnBuyChipCore(chipBuyType);
    }

    private void initUIChipBuyResult(enumChipBuyType chipBuyType)
    {
        // The result component is made once and reused. DestroyChipBuyResultUI destroys it, and
        // after that Unity's overloaded null check on this field reports true, so the next
        // purchase adds a fresh component that matches its type.
        if (UIChipBuyResult != null) return;
        switch (chipBuyType)
        {
            case enumChipBuyType.BuyFree:
                UIChipBuyResult = _transChipBuyResult.gameObject.AddComponent<UIChipOneResult>();    
                break;
            case enumChipBuyType.BuyOnce:
                UIChipBuyResult = _transChipBuyResult.gameObject.AddComponent<UIChipOneResult>();
                break;
            case enumChipBuyType.BuyMore:
                UIChipBuyResult = _transChipBuyResult.gameObject.AddComponent<UIChipMoreResult>();
                break;
            default:
                break;
        }
        if (UIChipBuyResult != null)
        {
            UIChipBuyResult.OnBtnChipBuy = onBtnBeginBuy;
            UIChipBuyResult.InitUI();
        }
    }

    /// <summary>
    /// Destroys the result component found on the result window object, not through the field. This
    /// lets initUIChipBuyResult create a new one of a matching type next time.
    /// </summary>
    public void DestroyChipBuyResultUI()
    {
        UIChipBuyResult uIChipBuyResult = _transChipBuyResult.gameObject.GetComponent<UIChipBuyResult>();
        if (uIChipBuyResult != null)
        {
            Destroy(uIChipBuyResult);
        }    
    }

    /// <summary>
    /// 判断钻石是否足够进行芯片购买,如果钻石不足,则提示购买钻石
    /// </summary>
    /// <returns></returns>
    public bool isEnableToBuyChip(enumChipBuyType chipBuyType)
    {
        int diamondsToBuyChip = GetDiamondsToBuyChip(chipBuyType);
        // When diamonds are short, the shop dialog is opened, and its callback hides the result
        // window.
        if (!GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, diamondsToBuyChip))
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(
              CostType.Diamond,() =>
              {
                  _transChipBuyResult.gameObject.SetActive(false);
              });
            return false;
        }

        var chipStore = GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipStore.Count;
        int chipStoreMax = GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipMaxLimit;
        // Two limits are checked. Example: with 50 chips stored, ChipStoreMax 50 and ChipMaxLimit
        // 100, the free space is 0 and 50 is below 100, so the add-limit tip is shown. With 100
        // stored and both limits at 100, the check falls through to the max-limit tip.
        int chipStoreEnableToBuy = GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipStoreMax - chipStore;
        if (chipStoreEnableToBuy <= 0)
        {
            if (GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipStoreMax < chipStoreMax)
            {
                showTipsOnAddChipLimit();
                return false;
            }
        }
        if (chipStore >= chipStoreMax)
        {
            UIchipCoreBuy.ShowTipsOnGetMaxLimit();
            return false;
        }
        return true;
    }

    private void showTipsOnAddChipLimit()
    {
        UIchipCoreBuy.ShowTipsOnAddChipLimit();
    }

    public string getChipCoreDes()
    {
        string desString = string.Empty;
        // Picks the template whose value_type parses to -1 and formats its translated description
        // with give_exp; returns an empty string if there is none.
        var exp = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => int.Parse(p.value_type) == -1);
        if (exp != null)
        {
            desString = string.Format(exp.dis.Translate(),exp.give_exp);
        }
        return desString;
    }
}

/// <summary>
/// Carries a chip's id, icon sprite name and frame sprite name. It is used both as a plain data
/// entry and as a component attached to each result cell.
/// </summary>
public class ChipAwardInfo : MonoBehaviour
{
    public int ChipID { get; set; }
    public string ChipIcon { get; set; }
    public string ChipFrameIcon { get; set; }
}
