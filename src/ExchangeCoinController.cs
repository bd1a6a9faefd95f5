/*
 * Drives the lobby window where the player exchanges diamonds, or a free use, for coins. On
 * navigation in, it registers a refresh callback with the player's exchange info and redraws the
 * labels and buttons. On navigation out, it removes that callback. Button clicks send an exchange
 * request with a count and a type. OnReceiveExchangeCoin turns a result into a single coin award
 * and shows it in the awards window.
 */
using UnityEngine;
using Net.Model;
using System.Collections.Generic;

public class ExchangeCoinController : LobbyMenuBase
{
    private UILabel _lblExchangeCoinNum;
    private UILabel _lblRemainExchangeNumForDiamond;
    private UILabel _lblVIPExchangeTips;
    private UILabel _lblFreeExchangeTips;
    private UILabel _lblFreeCountDowm;

    private UIButton _btnExchangeCoinOne;
    private UIButton _btnExchangeCoinMore;
    private UIButton _btnExchangeCoinFree;
    private UIButton _btnClose;

    private UILabel _lblExpendDiamond;//消耗的钻石数

    public override void OnInitMenu()
    {
        base.OnInitMenu();

        _lblExpendDiamond = transform.Find("Window/BG/LblDiamonds").GetComponent<UILabel>();
        _lblExchangeCoinNum = transform.Find("Window/BG/LblCoinNum").GetComponent<UILabel>();
        _lblRemainExchangeNumForDiamond = transform.Find("Window/LblRemainExchangeForDiamond").GetComponent<UILabel>();
        _lblVIPExchangeTips = transform.Find("Window/LabelVIPTips").GetComponent<UILabel>();
        _lblFreeExchangeTips = transform.Find("Window/LblFreeExchangeTips").GetComponent<UILabel>();
        _lblFreeCountDowm = transform.Find("Window/LblFreeCountDowm").GetComponent<UILabel>();

        _btnExchangeCoinOne = transform.Find("Window/BtnExchangeOne").GetComponent<UIButton>();
        _btnExchangeCoinMore = transform.Find("Window/BtnExchangeMore").GetComponent<UIButton>();
        _btnExchangeCoinFree = transform.Find("Window/BtnFreeExchange").GetComponent<UIButton>();
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();

        _btnExchangeCoinOne.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnExchangeCoinMore.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnExchangeCoinFree.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // The free button and the single button both request one exchange and differ only in type;
        // the more button requests ten diamond exchanges.
        EventDelegate.Set(_btnExchangeCoinFree.onClick, () => OnBtnExchangeCoin(1, ExchangeCoinType.Free));

        EventDelegate.Set(_btnExchangeCoinOne.onClick, () => OnBtnExchangeCoin(1, ExchangeCoinType.Diamond));

        EventDelegate.Set(_btnExchangeCoinMore.onClick, () => OnBtnExchangeCoin(10, ExchangeCoinType.Diamond));

        //关闭界面
        EventDelegate.Set(_btnClose.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack());
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        // This is plain assignment, so it replaces any handler set elsewhere; while the window is
        // shown, each change to the exchange info redraws it.
        GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.OnExchangeCoinInfoChange = UpdateExchangeCoinInfo;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        
        //刷新UI显示
        UpdateExchangeCoinInfo(); 
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        // Cleared on leaving, so later exchange-info changes no longer write to this window's
        // labels.
        GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.OnExchangeCoinInfoChange = null;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);
    }

    private void UpdateExchangeCoinInfo()
    {
        int curPlayerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;

        //更新兑换金币显示信息
        _lblExpendDiamond.text = GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.GetDiamondsToExchangeCoin().ToString();
        // Coins per exchange come from the level table row whose level equals the player's current
        // level.
        _lblExchangeCoinNum.text = GameSystem.Instance.ResourseManager.BaseData.t_level_tili_templete_List.Find(p => p.level == curPlayerLevel).exchange_coin_base.ToString();
        int diamondNum = GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.RemainExchangeCoinNumForDiamond;
        // The remaining diamond exchanges and the current VIP level's exchange count fill the tip;
        // for example, 3 left with a VIP count of 10 gives the format arguments 3 and 10.
        int vipNum = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel).exchange_coin_num;
        _lblRemainExchangeNumForDiamond.text = string.Format(Extensions.Translate("LblExchangeCoinTips"), diamondNum, vipNum);

        //更新VIP兑换信息
        t_vip_templete t_vip = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
        if (t_vip != null)
        {
            _lblVIPExchangeTips.gameObject.SetActive(true);
            _lblVIPExchangeTips.text = string.Format(Extensions.Translate("LblVIPExchangeTips"), t_vip.type, t_vip.exchange_coin_num);
        }
        else
        {
            _lblVIPExchangeTips.gameObject.SetActive(false);
        }

        // The free-exchange tip is kept hidden, though its text is still filled in below.
        _lblFreeExchangeTips.gameObject.SetActive(false);
        _lblFreeExchangeTips.text = string.Format(Extensions.Translate("LblFreeExchange"), GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.RemainExchangeCoinNumForFree, GameSystem.Instance.ResourseManager.GetGameParamStringValue("FreeNumForCoin"));

        updateButtonState();
    }

    //设置按钮状态
    private void updateButtonState()
    {
        // The single and free buttons are both hidden first, and then exactly one of them is
        // shown; the ten-exchange button is left as it is.
        _btnExchangeCoinOne.gameObject.SetActive(false);
        _btnExchangeCoinFree.gameObject.SetActive(false);
        // With free uses left, the free button shows only while no cooldown is running. During
        // cooldown, or with no free uses left, the single diamond button shows instead. For
        // example, 2 free uses with IsCDToExchangeCoin true shows the single button.
        if (GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.RemainExchangeCoinNumForFree > 0)
        {
            if (GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.IsCDToExchangeCoin)
            {
                _btnExchangeCoinOne.gameObject.SetActive(true);
            }
            else
            {
                _btnExchangeCoinFree.gameObject.SetActive(true);
            }
        }
        else
        {
            _btnExchangeCoinOne.gameObject.SetActive(true);
        }

    }

    private void OnBtnExchangeCoin(short exchangeNum, ExchangeCoinType exchangeType)
    {
        // Only counts 1 and 10 report an event, and a free single exchange also reports as the
        // one-times event. Any other count reports nothing but still sends the request below.
        switch (exchangeNum)
        {
            case 1:
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ExchangeCoin_OneTimes, new object[] { TalkDataEventOperation.IsSucceed, "True" });
                break;
            case 10:
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ExchangeCoin_TenTimes, new object[] { TalkDataEventOperation.IsSucceed, "True" });
                break;
            default:
                break;
        }

        GameSystem.Instance.NetworkProxy.GetExchangeCoin(exchangeNum, exchangeType);
    }

    /// <summary>
    /// Builds the award text from the result. With more than one successful exchange, the tip
    /// reports the count and baoJiNum (for example 10 and 3) alongside a fixed description. With
    /// one exchange and baoJiBeiShu above 1, only the description is set, from that value (for
    /// example 2). Otherwise both strings stay empty.
    /// </summary>
    public void OnReceiveExchangeCoin(short succeedExchangeNum, int coinNum, short baoJiNum, int baoJiBeiShu)
    {
        string lblTips = string.Empty;
        string awardDes = string.Empty;
        if (succeedExchangeNum > 1)
        {
            lblTips = string.Format(Extensions.Translate("LblExchangeResult"), succeedExchangeNum, baoJiNum);
            awardDes = Extensions.Translate("Label_BaoJi1");
        }
        else if (baoJiBeiShu > 1)
        {
            awardDes = string.Format(Extensions.Translate("LblExchangeBaoJi"), baoJiBeiShu);
        }

        //返回物品信息
        List<AwardsInfo> awards = new List<AwardsInfo>();
        // All coins from the exchange appear as one award entry that carries coinNum and the
        // description built above.
        awards.Add(new AwardsInfo() { AwardType = AwardType.Property, TypeID = 10, Number = coinNum, awardDes = awardDes });
        string title = Extensions.Translate("get_reward");

        GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(awards, title, lblTips);
    }
}
