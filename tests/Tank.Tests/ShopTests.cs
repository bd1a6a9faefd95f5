/*
 * Drives the game client through PlayerSession against the in-process server and checks the shop,
 * a purchase, the first-recharge reward, the VIP window and the month card by reading the screen
 * as lines of the form "kind  path = text". Each test makes a role in a fresh data path with
 * makeRole and may change the account or the server's BaseData, either before boot or while the
 * session runs. It then boots to the lobby, clicks by UI path and waits for labels. The helpers
 * strip row indices from list paths so that a label is found in any row, gather a path's texts in
 * screen order, and tap a goods tile by cutting a label path back to its row. The checks after
 * each using block read server-side state, such as account fields, bills and request counts, once
 * the session has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 24-27 from the start: the shop and a purchase (which the channel SDK stand-in always
/// answers unpaid), the first-recharge reward, the VIP window and the month card, driven through
/// stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class ShopTests : GameServerTestBase
{
    /// <summary>
    /// Path prefixes of the UI nodes the tests use; they are joined with node names and matched
    /// against the ends or insides of screen lines, so each must end in a slash.
    /// </summary>
    private const string TopBar = "MainMenu/leftTolls/";
    private const string Shop = "Camera/ShopWindow/Window/";
    /// <summary>
    /// Goods is the row template of the shop grid; on screen each row carries an index after
    /// Param(Clone), which rowless removes before these paths are compared.
    /// </summary>
    private const string Goods = Shop + "ScrollView/Grid/Param(Clone)/";
    private const string HuoDong = "StartMenu/HuoDongMenu/GridUp/";
    private const string FirstRecharge = "Camera/FirstRechargeWindow/Window/";
    private const string Vip = "Camera/VIPWindows/Window/";
    private const string MonthCard = "Camera/MonthCardWindow/";
    /// <summary>
    /// The dialog prefixes start at the dialog's own node, so the checks match them with Contains
    /// or at the end of a line rather than from the root.
    /// </summary>
    private const string OKDialog = "OKWindowController(Clone)/";
    private const string OKCancelDialog = "OKCancelWindowController(Clone)/";

    /// <summary>Waits for the label at the path's end to show the text, in any row of a list (see rowless).</summary>
    private static void waitForRowText(PlayerSession player, string pathEnd, string text)
    {
        // Polls until some label line, with row indices removed, ends in the path and " = text";
        // matching the end lets pathEnd leave out the nodes above it. For example, a line ending
        // in Param(Clone)[1]/RMB/LabelMoney = 98元 matches Goods + RMB/LabelMoney with 98元.
        player.WaitFor(screen => screen.Any(l => l.StartsWith("label  ") && rowless(l).EndsWith(pathEnd + " = " + text)));
    }

    /// <summary>A screen line without the places of a list's rows (Param(Clone)[2] is read as Param(Clone)).</summary>
    private static string rowless(string line)
    {
        // The lookahead removes only a bracketed number followed by a slash, so an index on the
        // final node of a path is kept.
        return Regex.Replace(line, @"\[\d+\](?=/)", string.Empty);
    }

    /// <summary>
    /// Returns the text of every label whose rowless path contains pathEnd, in the order the screen
    /// lists them, which is the row order the shop assertions rely on; the text is everything after
    /// the first " = ".
    /// </summary>
    private static List<string> labels(List<string> screen, string pathEnd)
    {
        return screen.Where(l => l.StartsWith("label  ") && rowless(l).Contains(pathEnd + " = "))
            .Select(l => l.Substring(l.IndexOf(" = ") + 3))
            .ToList();
    }

    /// <summary>Taps the first goods of the shop list (its tile takes the tap, as NGUI sends OnClick to it).</summary>
    private static void tapFirstGoods(PlayerSession player)
    {
        // PathOf gives the full path of a matching price label, row index included; cutting
        // /RMB/LabelMoney off its end leaves the path of that row's tile. The cut length comes
        // from the literal, so it must stay in step with the Goods suffix used for the lookup.
        string price = player.PathOf(player.Screen(), "label", Goods + "RMB/LabelMoney");
        player.Do("click " + price.Substring(0, price.Length - "/RMB/LabelMoney".Length));
    }

    [Fact]
    public void Job24_TheShopListsTheDiamondGoodsAndAPurchaseEndsUnpaidAtTheChannelSdk()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长", openID: ChannelSdk.TestAccount);

        using (PlayerSession player = bootToLobby(dataPath, resourcesOfChannel("TankFeizhi")))
        {
            player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
            // The test waits for the second row's price rather than the first so that the grid
            // holds more than one row before the screen is read.
            waitForRowText(player, Goods + "RMB/LabelMoney", "98元");
            List<string> shop = player.Screen();
            // The rows come in the order 6, 98, 30, and only two of them carry a bonus label, so
            // the Free/Labelsale list is shorter than the price lists.
            Assert.Equal(new[] { "6元", "98元", "30元" }, labels(shop, Goods + "RMB/LabelMoney"));
            Assert.Equal(new[] { "×60", "×1000", "×300" }, labels(shop, Goods + "Money/LabelMoney"));
            Assert.Equal(new[] { "+15%", "+10%" }, labels(shop, Goods + "Free/Labelsale"));
            Assert.Contains(shop, l => l.EndsWith(Shop + "Money/Diamond/LabelMoney = 200"));

            // The first goods (60 diamonds for 6): a bill is made, the SDK is asked to pay and answers unpaid.
            tapFirstGoods(player);
            // The client logs the SDK's unpaid answer after the bill is made, so once this line
            // appears the bill can be read.
            player.WaitFor(screen => gameLog(player).Contains("OnBuyComplate:cancel"));
            // Bills holds one entry per bill made; its key must equal the bill ID in the client's
            // log line, and its value is 1 for this first goods.
            Assert.Equal(1, account.Bills.Values.Single());
            Assert.Contains("订单创建成功,调用sdk支付:billID=" + account.Bills.Keys.Single(), gameLog(player));
            // After a further second the top bar still shows 200 and the account keeps the
            // new-role diamond count, so the unpaid purchase credited nothing.
            player.Do("wait 1");
            Assert.Contains(player.Screen(), l => l.EndsWith(TopBar + "DiamondInfo/LabelDiamondValue = 200"));
            Assert.Equal(LoginMessages.NewRoleDiamond, account.Diamond);
        }
    }

    [Fact]
    public void Job24_WithoutAChannelSdkAGoodsTapMakesNoBillAndAFailedListOffersARetry()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");

        using (PlayerSession player = bootToLobby(dataPath))
        {
            // The goods table is emptied before the shop opens, so the list fails and the retry
            // dialog appears. The same array is put back before BtnOK, so the retry shows the
            // original goods.
            t_shop_templete[] goods = _server.BaseData.t_shop_templete_List;
            _server.BaseData.t_shop_templete_List = new t_shop_templete[0];
            player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
            Assert.Equal("[33CCFF]获取商品列表失败[-]", player.WaitForLabel(OKCancelDialog + "LblContent"));
            _server.BaseData.t_shop_templete_List = goods;
            player.Click(OKCancelDialog + "BtnOK");
            waitForRowText(player, Goods + "RMB/LabelMoney", "6元");

            // The build of no channel has no SDK to pay with: the tap ends in the game.
            tapFirstGoods(player);
            // The wait gives any request time to reach the server before the counts are read after
            // the session closes.
            player.Do("wait 1");
        }
        Assert.Equal(0, requestsReceived(FID.CsCreateBillSpecial));
        Assert.Empty(account.Bills);
    }

    [Fact]
    public void Job24_AClosedShopIsNotOpened()
    {
        string dataPath = newDataPath();
        // With Module.shop closed on the role before boot, both ways into the shop stop at the
        // same dialog: the top-bar diamond button and the first-recharge window's button.
        makeRole(dataPath, "甲车长").ClosedModules.Add(Module.shop);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
            Assert.Equal("[33CCFF]商城暂未开放[-]", player.WaitForLabel(OKDialog + "LblContent"));
            player.Click(OKDialog + "BtnOK");
            // Waiting for the first dialog to go keeps the second WaitForLabel from reading the
            // old dialog's text.
            player.WaitFor(screen => !screen.Any(l => l.Contains(OKDialog)));
            player.Click(HuoDong + "BtnFirstRecharge");
            player.Click(FirstRecharge + "BtnRecharge");
            Assert.Equal("[33CCFF]商城暂未开放[-]", player.WaitForLabel(OKDialog + "LblContent"));
            Assert.DoesNotContain(player.Screen(), l => l.Contains(Shop));
        }
        // No shop-list request was ever sent, so the client refuses without asking the server for
        // the list.
        Assert.Equal(0, requestsReceived(FID.CsGetShopTemplateList));
    }

    [Fact]
    public void Job24_TheServerMakesNoBillOfAChangedPriceOrOfGoodsNoLongerOnSale()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长", openID: ChannelSdk.TestAccount);

        using (PlayerSession player = bootToLobby(dataPath, resourcesOfChannel("TankFeizhi")))
        {
            player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
            waitForRowText(player, Goods + "RMB/LabelMoney", "6元");
            // The price of goods 1 is raised in the server's table after the client has shown 6,
            // so the next create-bill request carries the old price. The server refuses it, and
            // the reloaded list shows 8元.
            t_shop_templete cheapest = _server.BaseData.t_shop_templete_List.First(p => p.id == 1);
            cheapest.goods_price = 8;
            tapFirstGoods(player);
            Assert.Equal("[33CCFF]商品价格已变化，请重新选择[-]", player.WaitForLabel(OKDialog + "LblContent"));
            player.Click(OKDialog + "BtnOK");
            waitForRowText(player, Goods + "RMB/LabelMoney", "8元");

            // With goods_state set to 3, the server answers the next tap with the off-sale
            // message, and the reloaded list leaves that row out while keeping the other two in
            // order.
            cheapest.goods_state = 3;
            tapFirstGoods(player);
            Assert.Equal("[33CCFF]该商品已下架[-]", player.WaitForLabel(OKDialog + "LblContent"));
            player.Click(OKDialog + "BtnOK");
            // WaitFor returns the screen that met the condition, so the assertion reads the same
            // snapshot in which two rows were counted.
            List<string> shop = player.WaitFor(screen => labels(screen, Goods + "RMB/LabelMoney").Count == 2);
            Assert.Equal(new[] { "98元", "30元" }, labels(shop, Goods + "RMB/LabelMoney"));
        }
        // Both taps reached the server as create-bill requests, yet neither left a bill.
        Assert.Equal(2, requestsReceived(FID.CsCreateBillSpecial));
        Assert.Empty(account.Bills);
    }

    [Fact]
    public void Job25_TheFirstRechargeRewardIsClaimedOnceTheServerHasARecharge()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        // A recharge total above zero makes the first-recharge button claim the reward; with none,
        // as the next test shows, the button goes to the shop.
        account.RechargeTotal = 6;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(HuoDong + "BtnFirstRecharge");
            waitForRowText(player, FirstRecharge + "BtnRecharge/lblReceive", "领取首充奖励");
            player.Click(FirstRecharge + "BtnRecharge");
            // After the claim the diamond counter reaches 300, the account holds 300 at the end,
            // and tank 201 has been added.
            waitForRowText(player, TopBar + "DiamondInfo/LabelDiamondValue", "300");
            // The window closes and the lobby no longer shows the first-recharge button, so the
            // reward is not offered again.
            List<string> lobby = player.WaitFor(screen => !screen.Any(l => l.Contains(FirstRecharge)));
            Assert.DoesNotContain(lobby, l => l.EndsWith(HuoDong + "BtnFirstRecharge"));
            Assert.Contains("坦克和坦克组件添加完毕", gameLog(player));
        }
        Assert.Equal(300, account.Diamond);
        Assert.True(account.Tanks.ContainsKey(201));
    }

    [Fact]
    public void Job25_WithoutARechargeTheFirstRechargeButtonGoesToTheShopAndClaimsNothing()
    {
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长");

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(HuoDong + "BtnFirstRecharge");
            player.Click(FirstRecharge + "BtnRecharge");
            waitForRowText(player, Goods + "RMB/LabelMoney", "6元");
        }
        // No reward request went out; without a recharge the button only opened the shop.
        Assert.Equal(0, requestsReceived(FID.CsReceiveActivityReward));
    }

    [Fact]
    public void Job26_TheVipWindowShowsTheScoreAndPagesThroughThePrivilegesAndGoesToTheShop()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        account.VipScore = 320;
        // VipTemplateID is set by the same score lookup the server data gives for 320, so the
        // score and the level the client reads agree.
        account.VipTemplateID = new GameData(_server.BaseData).VipTemplateByScore(320).id;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(TopBar + "PlayerInfo/Vip");
            // The bar shows 320 of 500, and the text below asks for the remaining 180 (500 − 320)
            // to reach the next level.
            waitForRowText(player, Vip + "MyVip/ProgressVip/LabelAmount", "320/500");
            waitForRowText(player, Vip + "MyVip/LabelDesDown", "再获得180积分可升到VIP2");
            // The current level's title shows above it.
            waitForRowText(player, Vip + "MyVip/LabelDesUp", "VIP1");
            waitForRowText(player, Vip + "VipDes/LabelContent", "油量上限提升40，经验加成10%");
            // The privilege pages run 20, 40, 60 in oil bonus. BtnUp moves toward the lower page
            // and is hidden on the first; BtnDown moves toward the higher and is hidden on the
            // last, so two presses from the first reach it.
            player.Click(Vip + "VipDes/BtnUp");
            waitForRowText(player, Vip + "VipDes/LabelContent", "油量上限提升20，经验加成5%");
            Assert.DoesNotContain(player.Screen(), l => l.EndsWith(Vip + "VipDes/BtnUp"));
            player.Click(Vip + "VipDes/BtnDown");
            player.Click(Vip + "VipDes/BtnDown");
            waitForRowText(player, Vip + "VipDes/LabelContent", "油量上限提升60，经验加成15%");
            Assert.DoesNotContain(player.Screen(), l => l.EndsWith(Vip + "VipDes/BtnDown"));

            // The buy button in the VIP window opens the same shop list.
            player.Click(Vip + "MyVip/BtnBuy");
            waitForRowText(player, Goods + "RMB/LabelMoney", "6元");
        }
    }

    [Fact]
    public void Job27_TheMonthCardsDailyRewardIsClaimed()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        // With 30 card days the window offers the daily claim, and one claim takes a day off,
        // leaving 29.
        account.MonthCardDays = 30;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(HuoDong + "BtnMonthCard");
            waitForRowText(player, MonthCard + "Button/BtnRecive/Label", "领取");
            player.Click(MonthCard + "Button/BtnRecive");
            // The top bar goes from the new role's 200 to 300, matching the award row of 100; the
            // other row, 20, matches the Honor checked at the end.
            waitForRowText(player, TopBar + "DiamondInfo/LabelDiamondValue", "300");
            // The button's label changes once the claim is done, and the award rows are read only
            // after that.
            waitForRowText(player, MonthCard + "Button/BtnRecive/Label", "已领取");
            List<string> awards = player.Screen();
            Assert.Contains(awards, l => rowless(l).EndsWith("AwardsWindow/Grid/Param(Clone)/Animation/LabelValue = 100"));
            Assert.Contains(awards, l => rowless(l).EndsWith("AwardsWindow/Grid/Param(Clone)/Animation/LabelValue = 20"));
        }
        Assert.Equal(29, account.MonthCardDays);
        Assert.Equal(20, account.Honor);
    }

    [Fact]
    public void Job27_TheMonthCardIsBoughtThroughTheShopAndStaysUnboughtWhenThePaymentIsNotMade()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长", openID: ChannelSdk.TestAccount);

        using (PlayerSession player = bootToLobby(dataPath, resourcesOfChannel("TankFeizhi")))
        {
            player.Click(HuoDong + "BtnMonthCard");
            // With no card days the window offers BtnBuy, which goes through the channel SDK just
            // as a shop tap does.
            player.Click(MonthCard + "Button/BtnBuy");
            player.WaitFor(screen => gameLog(player).Contains("OnBuyComplate:cancel"));
            // The single bill's value here is 4, against 1 for the first goods in the shop.
            Assert.Equal(4, account.Bills.Values.Single());
            // The client reports the purchase to the SDK with the role's Uid and a count of 1.
            Assert.Contains("OnUserBuyInShopPage:月卡-游戏内货币-" + account.Uid + ",1", gameLog(player));
            player.Do("wait 1");
            List<string> window = player.Screen();
            // Since nothing was paid, the window still offers BtnBuy and no claim button, and the
            // account still has no card days.
            Assert.Contains(window, l => l.EndsWith(MonthCard + "Button/BtnBuy"));
            Assert.DoesNotContain(window, l => l.Contains(MonthCard + "Button/BtnRecive"));
        }
        Assert.Equal(0, account.MonthCardDays);
    }
}
