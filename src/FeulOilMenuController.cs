/*
 * Shows the oil purchase window and its live refill countdown. When navigated to, it fills the
 * labels from the player's oil state, VIP template and the parsed oil price table, and registers
 * SetLabelBuyCount as the player's buy-count callback; close clears that callback again. Update
 * refreshes the countdown text every frame while oil is below the cap. A purchase goes through a
 * confirmation dialog, an analytics event and a network request. The loading indicator it starts
 * is ended by OnBuyOilComplate or SetLabelBuyCount.
 */
using System;
using System.Linq;
using Net.Model;
using UnityEngine;

public class FeulOilMenuController : LobbyMenuBase
{
    private UIButton _btnClose;
    private UILabel _labelSecond;
    private UILabel _labelOilCount;
    private UILabel _labelBuyCount;
    private UILabel _labelDiamond;
    private UIButton _btnBuyOil;
    private UILabel _lblVIPTips;

    private int _playBuyOilDefaultNum;
    /// <summary>
    /// Purchases allowed at the current VIP level, looked up again on every read so a VIP change is
    /// picked up.
    /// </summary>
    private int DefaultBuyOilCount
    {
        get { return GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel).buy_oil_times; }
    }
    private System.Collections.Generic.Dictionary<int, string> _oilPriceDic = new System.Collections.Generic.Dictionary<int, string>();
    private System.Collections.Generic.Dictionary<int, string> OilPriceDic
    {
        // Parsed lazily from the "oil_price" game parameter, split on '|' into "key,price" pairs,
        // and cached once non-empty. For example "1,10|2,20" gives {1:"10", 2:"20"}. A repeated
        // key keeps its first price.
        get
        {
            if (_oilPriceDic.Count <= 0)
            {
                string priceString = GameSystem.Instance.ResourseManager.GetGameParamStringValue("oil_price");
                string[] priceArray = priceString.Split('|');
                foreach (string price in priceArray)
                {
                    string[] singlePrice = price.Split(',');
                    if (!_oilPriceDic.Keys.Contains(Convert.ToInt32(singlePrice[0])))
                    {
                        _oilPriceDic.Add(Convert.ToInt32(singlePrice[0]), singlePrice[1]);
                    }
                }
            }
            return _oilPriceDic;
        }
    }
    private int _oilTime;
    public int OilTime
    {
        // Read from the "oil_time" game parameter and cached; it is re-read only while the cached
        // value is zero or negative.
        get
        {
            if (_oilTime <= 0)
            {
                _oilTime = GameSystem.Instance.ResourseManager.GetGameParamIntValue("oil_time");
            }
            return _oilTime;
        }
    }
    private int _maxOil;
    public int MaxOil
    {
        // Cached total cap: the "max_oil" game parameter plus the current VIP template's max_oil.
        // It is computed once, so a later VIP change is not reflected while the cache is positive.
        get
        {
            if (_maxOil <= 0)
            {
                _maxOil = GameSystem.Instance.ResourseManager.GetGameParamIntValue("max_oil");
                _maxOil += GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel).max_oil;
            }
            return _maxOil;
        }
    }

    public DateTime EndTime { get; set; }
    public DateTime StartTime { get; set; }
    public int OilPriceDicKeyIndex { get; set; }

    //加载项目时进行初始化
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // initData writes to labels that initUI assigns in OnInitMenu, so the menu must be
        // initialised before it is navigated to.
        this.initData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        // Server updates to the purchase count refresh this window until close clears the
        // callback.
        GameSystem.Instance.PlayerInfo.RecevieBuyOilCountCallBack = SetLabelBuyCount;
    }

    public override void OnInitMenu()
    {
        base.OnInitMenu();
        this.initUI();

    }

    private void initUI()
    {
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _labelSecond = transform.Find("Window/LabelSecond").GetComponent<UILabel>();
        _labelOilCount = transform.Find("Window/LabelOilCount").GetComponent<UILabel>();
        _labelBuyCount = transform.Find("Window/LabelBuyCount").GetComponent<UILabel>();
        _labelDiamond = transform.Find("Window/BtnBuy/LabelDiamond").GetComponent<UILabel>();
        _btnBuyOil = transform.Find("Window/BtnBuy").GetComponent<UIButton>();
        _lblVIPTips = transform.Find("Window/LabelVIPTips").GetComponent<UILabel>();
        
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnBuyOil.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // EventDelegate.Set replaces any existing handler, so repeated initialisation does not
        // stack clicks.
        EventDelegate.Set(_btnClose.onClick, close);
        EventDelegate.Set(_btnBuyOil.onClick, BtnBuyOil_Click);
    }

    //关闭窗口
    void close()
    {
        // The callback is cleared before leaving so buy-count updates no longer touch this
        // window's labels.
        GameSystem.Instance.PlayerInfo.RecevieBuyOilCountCallBack = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
    /// <summary>
    /// Fills every label from current player state; the countdown label is only seeded here and
    /// Update keeps it current afterwards.
    /// </summary>
    private void initData()
    {
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil >= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit)
        {
            _labelSecond.text = string.Format(("Message5").Translate());
        }
        else
        {
            EndTime = GameSystem.Instance.PlayerInfo.OilCountDown;
        }
        _labelOilCount.text = string.Format(("Label_BuyOil").Translate(), GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit);
        // Remaining purchases: VIP allowance minus purchases made. For example, an allowance of 5
        // with 2 bought shows 3.
        _labelBuyCount.text = string.Format(("Oil_Buy_Count").Translate(), DefaultBuyOilCount - GameSystem.Instance.PlayerInfo.BuyOilCount);
        // Price of the next purchase, selected from the count of purchases already made.
        _labelDiamond.text = GetSpendDiamonds(GameSystem.Instance.PlayerInfo.BuyOilCount);

        // The tip advertises the next VIP level's allowance. Once VIP+1 reaches the last
        // template's type, it uses the last template; with a last type of 10 and VIP 9, it shows
        // the level-10 entry.
        t_vip_templete vipNextLevel = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1));
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1 >= GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Last().type)
        {
            vipNextLevel = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Last();
        }

        // The tip is hidden only when the VIP module is listed as closed.
        ModuleInfo moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
        if (moduleInfo != null)
        {
            _lblVIPTips.gameObject.SetActive(false);
        }
        else
        {
            _lblVIPTips.text = string.Format("Oil_BuyCountByVip".Translate(), vipNextLevel.type, vipNextLevel.buy_oil_times);
            _lblVIPTips.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // While oil is below the cap, EndTime is re-read from the player's countdown each frame,
        // so server changes show up immediately.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil < GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit)
        {
            EndTime = GameSystem.Instance.PlayerInfo.OilCountDown;
            if ((EndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalMilliseconds <= 0)
            {
                Logger.Log(string.Format("current oil = {0} -- oilupperlimit = {1}", GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit));
            }
            string remainTimeString;
            // The time span is always passed as non-negative. Once the countdown has passed, the
            // label shows elapsed time instead of remaining time.
            if (EndTime < GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                remainTimeString = GameSystem.Instance.CommonService.GetRemainTimeString(GameSystem.Instance.SyncTimeManager.ServerTimeNow - EndTime);
            }
            else
            {
                remainTimeString = GameSystem.Instance.CommonService.GetRemainTimeString(EndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow);
            }
            _labelSecond.text = string.Format(("Message6").Translate(), remainTimeString);
        }
        else
        {
            _labelSecond.text = string.Format(("Message5").Translate());
        }
    }

    /// <summary>
    /// Assumes the price table keys run from 1 to Count. With three prices, count 0 gives key 1,
    /// count 2 gives key 3, and count 5 is clamped to key 3, the last price.
    /// </summary>
    public string GetSpendDiamonds(int count)
    {
        //因为是用数组存的，第一次值为0，所以进入判断为第二次购买
        if (count + 1 >= OilPriceDic.Count)
        {
            return OilPriceDic[OilPriceDic.Count];
        }
        else
        {
            return OilPriceDic[(count + 1)];
        }
    }
    public void BtnBuyOil_Click()
    {
        // With no purchases left, only a notice is shown and no request is made.
        if (DefaultBuyOilCount - GameSystem.Instance.PlayerInfo.BuyOilCount <= 0)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Oil_Buy_NoCount".Translate());
        }
        else
        {
            string buyOilPrice = this.GetSpendDiamonds(GameSystem.Instance.PlayerInfo.BuyOilCount);
            string msg = string.Format("Message7".Translate(), buyOilPrice, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit);
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(msg, DialogButtons.OKCancel, (dlgResult) =>
            {
                switch (dlgResult)
                {
                    case DialogResult.OK:

                        // An empty price string skips the purchase entirely. Otherwise the
                        // player's diamonds are compared with the numeric price before the request
                        // is sent.
                        if (buyOilPrice != string.Empty)
                        {
                            if (GameSystem.Instance.PlayerInfo.Diamond >= Convert.ToInt32(buyOilPrice))
                            {
                                // The loading overlay stays up until OnBuyOilComplate or
                                // SetLabelBuyCount ends it.
                                WaitLoadingTask.BeginLoading(true);
                                CheckBuyOilTimesAndSendLog();
                                GameSystem.Instance.NetworkProxy.BuyOil();
                            }
                            else
                            {
                                // Not enough diamonds opens the prompt to buy diamonds instead.
                                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond);
                            }
                        }
                        break;

                    case DialogResult.Cancel:
                        break;
                }
            });
        }
    }

    /// <summary>
    /// Buckets the purchase count into tens for analytics. Counts 0–9 give IndexOne and 10–19 give
    /// IndexTwo; for example 13 / 10 = 1 gives IndexTwo. Counts of 20 or more keep the default
    /// IndexOne.
    /// </summary>
    private void CheckBuyOilTimesAndSendLog()
    {
        int buyCountIndex = GameSystem.Instance.PlayerInfo.BuyOilCount / 10;
        TalkDataEventOperation talkEvent = TalkDataEventOperation.OilBuyCount_IndexOne;
        switch (buyCountIndex)
        {
            case 0:
                talkEvent = TalkDataEventOperation.OilBuyCount_IndexOne;
                break;
            case 1:
                talkEvent = TalkDataEventOperation.OilBuyCount_IndexTwo;
                break;
        }
        // Logged with the count from before this purchase, since the request has not completed
        // yet.
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Oil_Buy, talkEvent,GameSystem.Instance.PlayerInfo.BuyOilCount, TalkDataEventOperation.IsSucceed, "True");
    }

    /// <summary>
    /// 购油回调
    /// </summary>
    public void OnBuyOilComplate(bool isBuySuccess)
    {
        Logger.Log("OnBuyOilComplate:" + isBuySuccess);
        WaitLoadingTask.EndLoading();

        // On success, the window closes once the confirmation dialog is dismissed; on failure it
        // closes at once.
        if (isBuySuccess)
        {
            string dlgTip = ("BuyOilSucceed").Translate();
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(dlgTip, DialogButtons.OK, (dlgResult) =>
            {
                close();
            });
        }
        else
        {
            close();
        }
    }
    /// <summary>
    /// Receives the updated purchase count and refreshes the remaining-purchases and next-price
    /// labels from it.
    /// </summary>
    public void SetLabelBuyCount(int count)
    {
        _labelBuyCount.gameObject.SetActive(true);
        _labelBuyCount.text = string.Format(("Oil_Buy_Count").Translate(), DefaultBuyOilCount - count);
        WaitLoadingTask.EndLoading();
        _labelDiamond.text = GetSpendDiamonds(count);
    }

}
