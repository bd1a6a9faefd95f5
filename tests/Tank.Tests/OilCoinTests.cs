using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 28-30 from the start: coins exchanged for diamonds or free, oil bought and coming back with
/// time, and the daily free oil inside its claim window, driven through stubs/Player against the
/// server stand-in on free loopback ports.
/// </summary>
public class OilCoinTests : GameServerTestBase
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string ExchangeWindow = "Camera/ExchangeCoinWindow/Window/";
    private const string OilWindow = "Camera/OilWindow/Window/";
    private const string DailyOilItem = "Camera/DailyOilWindow/Window/Grid/OilItem";
    private const string AwardsWindow = "Camera/AwardsWindow/";
    private const string DialogText = "OKWindowController(Clone)/LblContent";
    private const string DialogOK = "OKWindowController(Clone)/BtnOK";
    private const string ConfirmText = "OKCancelWindowController(Clone)/LblContent";
    private const string ConfirmOK = "OKCancelWindowController(Clone)/BtnOK";
    private const string ConfirmCancel = "OKCancelWindowController(Clone)/BtnCancel";

    /// <summary>Boots the game of a made role of the VIP level, set up by the test, and waits for its lobby.</summary>
    private PlayerSession bootToLobby(out Account account, int vipTemplateID, Action<Account> setUp)
    {
        return bootToLobby(out account, "加油车长", a =>
        {
            a.VipTemplateID = vipTemplateID;
            a.Oil = new GameData(_server.BaseData).MaxOil(a);
            setUp(a);
        });
    }

    /// <summary>Waits for a dialog's text (shown in colour tags) and answers it.</summary>
    private static void answerDialog(PlayerSession player, string textPath, string text, string button)
    {
        waitForText(player, textPath, "[33CCFF]" + text + "[-]");
        player.Click(button);
    }

    /// <summary>Sends the account's changed attributes to its game, as the server does when a battle spends oil.</summary>
    private void pushAttributes(Account account, params PlayerAttributeType[] attributes)
    {
        PlayerDataMessages.SendAttributeUpdate(sessionOf(account), attributes);
    }

    [Fact]
    public void Job28_CoinsAreExchangedFreeOnceAndForDiamondsOnceAndTenTimes()
    {
        // VIP2: 8 exchanges for diamonds a day; one of the 3 free exchanges is left.
        Account account;
        using (PlayerSession player = bootToLobby(out account, 3, a =>
        {
            a.Diamond = 500;
            a.FreeCoinExchangesToday = 2;
        }))
        {
            player.Click(TopBar + "MoneyInfo/BtnMoneyAdd");
            waitForText(player, ExchangeWindow + "BG/LblCoinNum", "1100");
            player.Click(ExchangeWindow + "BtnFreeExchange");
            waitForText(player, AwardsWindow + "Grid/Param(Clone)/Animation/LabelValue", "1100");
            waitForText(player, TopBar + "MoneyInfo/LabelMoneyValue", "21100");
            player.Click(AwardsWindow + "BtnOK");

            // The free ones are used up: the 4th exchange of the day costs 20 diamonds.
            waitForText(player, ExchangeWindow + "BG/LblDiamonds", "20");
            player.Click(ExchangeWindow + "BtnExchangeOne");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "480");
            waitForText(player, ExchangeWindow + "LblRemainExchangeForDiamond", "今日还可兑换7/8次");
            player.Click(AwardsWindow + "BtnOK");

            // Ten asked, the 7 left made: the 5th for 20, the 6th to 11th for 40 each.
            player.Click(ExchangeWindow + "BtnExchangeMore");
            waitForText(player, AwardsWindow + "LblDes", "兑换7次，暴击0次");
            waitForText(player, AwardsWindow + "Grid/Param(Clone)/Animation/LabelValue", "7700");
            waitForText(player, TopBar + "MoneyInfo/LabelMoneyValue", "29900");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "220");
            waitForText(player, ExchangeWindow + "LblRemainExchangeForDiamond", "今日还可兑换0/8次");
        }
        Assert.Equal(29900, account.Coin);
        Assert.Equal(8, account.DiamondCoinExchangesToday);
    }

    [Fact]
    public void Job28_PaidExchangesStopAtTooFewDiamondsOrNoneLeft()
    {
        // VIP0: 3 exchanges for diamonds a day; the free ones are used up.
        Account account;
        using (PlayerSession player = bootToLobby(out account, 1, a =>
        {
            a.Diamond = 30;
            a.FreeCoinExchangesToday = 3;
        }))
        {
            player.Click(TopBar + "MoneyInfo/BtnMoneyAdd");
            waitForText(player, ExchangeWindow + "LblRemainExchangeForDiamond", "今日还可兑换3/3次");
            Assert.DoesNotContain(player.Screen(), l => l.EndsWith(ExchangeWindow + "BtnFreeExchange"));

            // Ten asked: the 4th for 20 is made, the 5th (20) is more than the 10 left.
            player.Click(ExchangeWindow + "BtnExchangeMore");
            waitForText(player, AwardsWindow + "Grid/Param(Clone)/Animation/LabelValue", "1100");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "10");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(AwardsWindow + "LblDes = "));
            player.Click(AwardsWindow + "BtnOK");

            player.Click(ExchangeWindow + "BtnExchangeOne");
            answerDialog(player, DialogText, "钻石不足", DialogOK);
            Assert.Equal(10, account.Diamond);

            account.Diamond = 1000;
            account.DiamondCoinExchangesToday = 3;
            player.Click(ExchangeWindow + "BtnExchangeOne");
            answerDialog(player, DialogText, "今日兑换次数已用完", DialogOK);
        }
        Assert.Equal(1000, account.Diamond);
        Assert.Equal(LoginMessages.NewRoleCoin + 1100, account.Coin);
    }

    [Fact]
    public void Job29_OilComesBackWithTimeAndIsBoughtUpToTheLimit()
    {
        // 3 points of oil_time (360 s) have passed since the oil fell to 40.
        Account account;
        using (PlayerSession player = bootToLobby(out account, 1, a =>
        {
            a.Oil = 40;
            a.Diamond = 100;
            a.OilRecoveryStartMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - (3 * 360 + 20) * 1000L;
        }))
        {
            waitForText(player, TopBar + "OilInfo/LabelOilValue", "43/100");
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            string nextPoint = player.WaitForLabel(OilWindow + "LabelSecond");
            Assert.Matches("^5分[0-9]+秒后恢复1点油量$", nextPoint);
            waitForText(player, OilWindow + "LabelBuyCount", "今日还可购买2次");

            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, ConfirmText, "花费20钻石将油量补满至100，确定吗？", ConfirmOK);
            answerDialog(player, DialogText, "购买油量成功", DialogOK);
            waitForText(player, TopBar + "OilInfo/LabelOilValue", "100/100");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "80");

            // The window shows the next purchase: one left today, for 40.
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            waitForText(player, OilWindow + "LabelBuyCount", "今日还可购买1次");
            waitForText(player, OilWindow + "BtnBuy/LabelDiamond", "40");
            waitForText(player, OilWindow + "LabelSecond", "油量已满");
        }
        Assert.Equal(1, account.OilBoughtToday);
    }

    [Fact]
    public void Job29_BuyingOilIsRefusedWhenFullWithTooFewDiamondsOrNoBuysLeft()
    {
        // VIP1: 3 purchases a day, one made; the oil is full.
        Account account;
        using (PlayerSession player = bootToLobby(out account, 2, a =>
        {
            a.Diamond = 50;
            a.OilBoughtToday = 1;
        }))
        {
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, ConfirmText, "花费40钻石将油量补满至120，确定吗？", ConfirmOK);
            answerDialog(player, DialogText, "油量已满", DialogOK);
            Assert.Equal(50, account.Diamond);

            // A battle spent oil: the 2nd purchase is made.
            account.Oil = 30;
            pushAttributes(account, PlayerAttributeType.Oil);
            waitForText(player, TopBar + "OilInfo/LabelOilValue", "30/120");
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, ConfirmText, "花费40钻石将油量补满至120，确定吗？", ConfirmOK);
            answerDialog(player, DialogText, "购买油量成功", DialogOK);
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "10");

            // The 3rd costs 80: the game offers the shop and asks nothing of the server.
            int buys = requestsReceived(FID.CsBuyOil);
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, ConfirmText, "花费80钻石将油量补满至120，确定吗？", ConfirmOK);
            answerDialog(player, ConfirmText, "钻石不足", ConfirmCancel);

            account.Diamond = 100;
            account.Oil = 30;
            pushAttributes(account, PlayerAttributeType.Oil, PlayerAttributeType.Diamond);
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "100");
            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, ConfirmText, "花费80钻石将油量补满至120，确定吗？", ConfirmOK);
            answerDialog(player, DialogText, "购买油量成功", DialogOK);

            // No purchase left today: the game says so and asks nothing of the server.
            player.Click(TopBar + "OilInfo/BtnOilAdd");
            waitForText(player, OilWindow + "LabelBuyCount", "今日还可购买0次");
            player.Click(OilWindow + "BtnBuy");
            answerDialog(player, DialogText, "今日购买次数已用完", DialogOK);
            Assert.Equal(buys + 1, requestsReceived(FID.CsBuyOil));
        }
        Assert.Equal(3, account.OilBoughtToday);
        Assert.Equal(20, account.Diamond);
    }

    [Fact]
    public void Job30_TheDailyOilIsClaimedInsideItsWindow()
    {
        _server.Clock = () => DateTime.Today.AddHours(12).AddMinutes(30);
        Account account;
        using (PlayerSession player = bootToLobby(out account, 1, a => a.Oil = 80))
        {
            player.Click("StartMenu/HuoDongMenu/GridUp/BtnDailyOil");
            waitForText(player, DailyOilItem + "2/LabelDes", "每天18:00到20:00");
            waitForText(player, DailyOilItem + "2/BtnNo/Label", "未达成");
            waitForText(player, DailyOilItem + "1/LabelMoney", "×50");

            player.Click(DailyOilItem + "1/BtnRecieve");
            waitForText(player, DailyOilItem + "1/BtnNo/Label", "已领取");
            waitForText(player, TopBar + "OilInfo/LabelOilValue", "130/100");
            Assert.DoesNotContain(player.Screen(), l => l.EndsWith("BtnRecieve"));
        }
        Assert.Equal(DateTime.Today, account.ActivityRewardDates[1]);
    }

    [Fact]
    public void Job30_TakenOilWaitsForTheNextDayAndAClaimAfterItsWindowIsRefused()
    {
        // The noon oil was taken yesterday, the evening oil today.
        DateTime now = DateTime.Today.AddHours(13).AddMinutes(59);
        _server.Clock = () => now;
        Account account;
        using (PlayerSession player = bootToLobby(out account, 1, a =>
        {
            a.Oil = 80;
            a.ActivityRewardDates[1] = DateTime.Today.AddDays(-1);
            a.ActivityRewardDates[20] = DateTime.Today;
        }))
        {
            player.Click("StartMenu/HuoDongMenu/GridUp/BtnDailyOil");
            waitForText(player, DailyOilItem + "2/BtnNo/Label", "已领取");
            player.WaitFor(screen => screen.Any(l => l.EndsWith(DailyOilItem + "1/BtnRecieve")));

            // The noon window closes (12:00-14:00) before the tap.
            now = DateTime.Today.AddHours(14).AddMinutes(1);
            player.Click(DailyOilItem + "1/BtnRecieve");
            answerDialog(player, DialogText, "不在领取时间内", DialogOK);
        }
        Assert.Equal(80, account.Oil);
        Assert.Equal(DateTime.Today.AddDays(-1), account.ActivityRewardDates[1]);
    }
}
