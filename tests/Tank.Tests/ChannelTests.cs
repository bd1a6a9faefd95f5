using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Job 4 from the start: the build's channel (GameConfig's Channel) initialises its platform, logs
/// in through its listener with that channel's login fields, reaches the lobby, and a shop purchase
/// reaches the channel's pay call, which the SDK stand-in answers unpaid; driven through stubs/Player
/// against the server stand-in on free loopback ports.
/// </summary>
public class ChannelTests : GameServerTestBase
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string Shop = "Camera/ShopWindow/Window/";
    private const string Goods = Shop + "ScrollView/Grid/Param(Clone)/";
    private const string Card = "PlayerInfo/";
    private const string Dialogs = "GameBaseManager/GlobalUIWindow/Camera/AnchorCenter/Panel/WindowController/";
    private const string YingYongBaoLogin = "UIRootLobbyLoading/Camera/Anchor/Panel/YingYongbaoLogin/";

    /// <summary>
    /// The channel SDK's test account as a veteran role (the base's makeRole), but with the guide
    /// status of the team guide and only trigger 130 passed, as this test has always set it.
    /// </summary>
    private Account makeRole(string dataPath)
    {
        Account account = makeRole(dataPath, "甲车长", openID: ChannelSdk.TestAccount);
        account.GuideCompleteStatus = (int)GuideStatus.Guide_Team;
        account.GuideTriggers.Clear();
        account.GuideTriggers.Add(130);
        return account;
    }

    private bool serverLogged(string text)
    {
        lock (_serverLog)
        {
            return _serverLog.Any(l => l.Contains(text));
        }
    }

    /// <summary>
    /// From the lobby: opens the shop, taps the first goods (60 diamonds for 6), and waits for the
    /// SDK's unpaid answer; the server keeps the bill unpaid and the diamonds stay as they were.
    /// </summary>
    private void buyUnpaid(PlayerSession player, Account account, string channel)
    {
        player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
        List<string> shop = player.WaitFor(screen => screen.Any(l => l.Contains(Goods + "RMB/LabelMoney = 6元")));
        string price = player.PathOf(shop, "label", Goods + "RMB/LabelMoney");
        player.Do("click " + price.Substring(0, price.Length - "/RMB/LabelMoney".Length));
        player.WaitFor(screen => gameLog(player).Contains("OnBuyComplate:cancel"));
        Assert.Contains("channel SDK " + channel + ": BeginBuy(", gameLog(player));
        Assert.Equal(1, account.Bills.Values.Single());
        player.Do("wait 1");
        Assert.Contains(player.Screen(), l => l.EndsWith(TopBar + "DiamondInfo/LabelDiamondValue = 200"));
        Assert.Equal(LoginMessages.NewRoleDiamond, account.Diamond);
    }

    /// <summary>
    /// Every channel but YingYongBao (its login window has its own test): the login type its
    /// listener writes, and the login report its caller sends its SDK, if any.
    /// </summary>
    public static IEnumerable<object[]> Channels = new List<object[]>
    {
        new object[] { "Tank360", 1, null },
        new object[] { "Tank7k7k", 2, null },
        new object[] { "TankAiYingYong", 4, null },
        new object[] { "TankBaidu", 1, null },
        new object[] { "TankChongchong", 2, null },
        new object[] { "TankDangleAndroid", 2, null },
        new object[] { "TankDouWan", 2, null },
        new object[] { "TankFeizhi", 1, null },
        new object[] { "TankGuoPan", 2, null },
        new object[] { "TankHaima", 2, null },
        new object[] { "TankHuli", 2, null },
        new object[] { "TankHuaWei", 1, null },
        new object[] { "TankJL", 2, null },
        new object[] { "TankJiFeng", 1, null },
        new object[] { "TankKaopu", 5, "ReportRoleInfo" },
        new object[] { "TankKuPai", 1, null },
        new object[] { "TankLianXiang", 1, null },
        new object[] { "TankMuZhiWan_SAMSUNG", 3, null },
        new object[] { "TankMuZhiWan", 3, "ReportOnGameLogin" },
        new object[] { "TankMuMaYi", 2, "OnLoginComplate" },
        new object[] { "TankOPPO", 2, null },
        new object[] { "TankTS", 3, null },
        new object[] { "TankToutiao", 2, null },
        new object[] { "TankUC", 1, "OnLoginComplate" },
        new object[] { "TankVivo", 2, "OnGameLoginComplate" },
        new object[] { "XiaoMi", 2, null },
        new object[] { "Tankm4399", 2, null },
        new object[] { "Tank_YingYongHui", 1, null },
        new object[] { "TankYouLong", 1, null },
    };

    /// <summary>
    /// Data-driven over the channels (each run is a short boot): the SDK or the caller reports
    /// init; the listener takes the SDK's login answer (its setters then the token, or one JSON
    /// answer) and writes its login fields; the bill is a plain one paid by the generic or the
    /// channel's own call, or a special one with its strings.
    /// </summary>
    [Theory]
    [MemberData(nameof(Channels))]
    public void Job4_AChannelLogsInThroughItsSdkAndAPurchaseEndsUnpaid(string channel, int loginType, string loginReport)
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesOfChannel(channel)))
        {
            Assert.Equal("甲车长", player.WaitForLabel(TopBar + "PlayerInfo/LabelPlayerName", 90));
            Assert.True(serverLogged("login type " + loginType + " account " + ChannelSdk.TestAccount));
            Assert.Contains("channel SDK " + channel + ": BeginLoginPlatform()", gameLog(player));
            if (loginReport != null)
            {
                Assert.Contains("channel SDK " + channel + ": " + loginReport + "(", gameLog(player));
            }
            buyUnpaid(player, account, channel);
        }
    }

    /// <summary>
    /// YingYongBao logs in through its QQ/WeChat window on the start page: the chosen one logs in
    /// (login type 3 with that platform's open id), and a purchase is paid through its BeginBuy.
    /// </summary>
    [Fact]
    public void Job4_YingYongBaoLogsInThroughItsQQWindow()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesOfChannel("TankYingYongBao")))
        {
            player.WaitFor(screen => screen.Any(l => l.EndsWith(YingYongBaoLogin + "BtnQQLogin")), 90);
            player.Do("wait 0.5");
            player.Click(YingYongBaoLogin + "BtnQQLogin");
            Assert.Equal("甲车长", player.WaitForLabel(TopBar + "PlayerInfo/LabelPlayerName", 60));
            Assert.DoesNotContain(player.Screen(), l => l.Contains(YingYongBaoLogin));
            Assert.True(serverLogged("login type 3 account " + ChannelSdk.TestAccount));
            Assert.Contains("channel SDK TankYingYongBao: QQLogin()", gameLog(player));
            buyUnpaid(player, account, "TankYingYongBao");
        }
    }

    /// <summary>
    /// A new role made through the register window is reported to the channel's SDK by the
    /// callers that forward it (OPPO's ReportRoleInfo, MuZhiWan's ReportOnRoleCreate).
    /// </summary>
    [Theory]
    [InlineData("TankOPPO", "ReportRoleInfo")]
    [InlineData("TankMuZhiWan", "ReportOnRoleCreate")]
    public void Job4_ANewRoleIsReportedToTheChannelSdk(string channel, string report)
    {
        string dataPath = newDataPath();
        Directory.CreateDirectory(dataPath);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesOfChannel(channel)))
        {
            player.Type("RegisterWindow/Window/Input", "新车长", 90);
            player.Click("RegisterWindow/Window/BtnCreate");
            player.WaitFor(screen => gameLog(player).Contains("channel SDK " + channel + ": " + report + "("));
        }
        Assert.Equal("新车长", _server.GetOrCreateAccount(ChannelSdk.TestAccount).Name);
    }

    /// <summary>
    /// The lobby entered reaches the channel's SDK (OnEnterLobby), and a level up (experience
    /// added by the GM command typed in the chat) is reported by MuZhiWan's OnRoleLevelUP.
    /// </summary>
    [Fact]
    public void Job4_TheLobbyEnteredAndALevelUpReachTheChannelSdk()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesOfChannel("TankMuZhiWan")))
        {
            player.WaitForLabel(TopBar + "PlayerInfo/LabelPlayerName", 90);
            player.WaitFor(screen => gameLog(player).Contains("channel SDK TankMuZhiWan: OnEnterLobby("));
            player.Click("StartMenu/bottemCenterBar/Chat");
            string input = player.PathOf(player.WaitFor(screen => screen.Any(l => l.Contains("Camera/ChatWindow/InputContainer/Input = "))), "input", "Camera/ChatWindow/InputContainer/Input");
            player.Do("type " + input + " gm.AddExp 150");
            player.Click("Camera/ChatWindow/InputContainer/BtnSend");
            player.WaitFor(screen => gameLog(player).Contains("channel SDK TankMuZhiWan: OnRoleLevelUP("));
            Assert.Matches("OnRoleLevelUP\\(" + account.Uid + ", 甲车长, [0-9]+, 2\\)", gameLog(player));
        }
        Assert.Equal(2, account.Level);
        Assert.Equal(50, account.Exp);
    }

    /// <summary>A rename is reported to the SDK by the callers that forward it (MuZhiWan's OnRoleChangeName).</summary>
    [Fact]
    public void Job4_ARenameIsReportedToTheChannelSdk()
    {
        string dataPath = newDataPath();
        makeRole(dataPath);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesOfChannel("TankMuZhiWan")))
        {
            player.Click(TopBar + "PlayerInfo", 90);
            player.Click(Card + "Window/BasicInfo/Name/BtnChangeName");
            player.Type(Card + "ChangNameWindow/InputField", "钢铁车长");
            player.Click(Card + "ChangNameWindow/BtnOK/Fg");
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(screen => screen.Any(l => l.EndsWith(TopBar + "PlayerInfo/LabelPlayerName = 钢铁车长")));
            player.WaitFor(screen => gameLog(player).Contains("channel SDK TankMuZhiWan: OnRoleChangeName("));
        }
    }
}
