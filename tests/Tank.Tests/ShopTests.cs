using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 24-27 from the start: the shop and a purchase (which the channel SDK stand-in always
/// answers unpaid), the first-recharge reward, the VIP window and the month card, driven through
/// stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class ShopTests : IDisposable
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string Shop = "Camera/ShopWindow/Window/";
    private const string Goods = Shop + "ScrollView/Grid/Param(Clone)/";
    private const string HuoDong = "StartMenu/HuoDongMenu/GridUp/";
    private const string FirstRecharge = "Camera/FirstRechargeWindow/Window/";
    private const string Vip = "Camera/VIPWindows/Window/";
    private const string MonthCard = "Camera/MonthCardWindow/";
    private const string DialogText = "WindowController(Clone)/LblContent";

    private readonly GameServer _server = new GameServer();
    private readonly List<string> _serverLog = new List<string>();

    public ShopTests()
    {
        _server.Log = message =>
        {
            lock (_serverLog)
            {
                _serverLog.Add(message);
            }
        };
        _server.Start(0, 0);
    }

    public void Dispose()
    {
        _server.Stop();
    }

    /// <summary>
    /// A role made on the server, as role creation makes it, with the newbie guide done, so the
    /// game boots straight to a lobby that takes taps. Its login id is the device id of a new data
    /// folder, or the channel SDK's test account when one is given.
    /// </summary>
    private Account makeRole(string dataPath, string openID = null)
    {
        Directory.CreateDirectory(dataPath);
        string deviceID = Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        GameData data = new GameData(_server.BaseData);
        Account account = _server.GetOrCreateAccount(openID ?? deviceID);
        account.HasRole = true;
        account.Name = "甲车长";
        account.IsNamed = true;
        account.Level = LoginMessages.NewRoleLevel;
        account.Coin = LoginMessages.NewRoleCoin;
        account.Diamond = LoginMessages.NewRoleDiamond;
        account.VipTemplateID = data.VipTemplateByScore(0).id;
        account.Oil = data.MaxOil(account);
        PlayerDataMessages.GiveTank(account, data, data.ParamInt("new_tank_id"));
        account.CurrentTankID = data.ParamInt("new_tank_id");
        account.GuideCompleteStatus = (int)GuideStatus.Guide_Team;
        account.GuideTriggers.Add(130);
        return account;
    }

    private static string newDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>A copy of the game's Resources whose GameConfig names the channel.</summary>
    private static string resourcesOfChannel(string channel)
    {
        string resources = Path.Combine(Path.GetTempPath(), "tank-res-" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(resources, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        string config = Path.Combine(resources, "Config", "GameConfig.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace("Channel=None", "Channel=" + channel));
        return resources;
    }

    /// <summary>Boots the game of a made role and waits for its lobby.</summary>
    private PlayerSession bootToLobby(string dataPath, string resourcesPath = null)
    {
        PlayerSession player = new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesPath);
        player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName", 90);
        return player;
    }

    private static void waitForText(PlayerSession player, string pathEnd, string text)
    {
        player.WaitFor(screen => screen.Any(l => l.StartsWith("label  ") && l.EndsWith(pathEnd + " = " + text)));
    }

    private static List<string> labels(List<string> screen, string pathEnd)
    {
        return screen.Where(l => l.StartsWith("label  ") && l.Contains(pathEnd + " = "))
            .Select(l => l.Substring(l.IndexOf(" = ") + 3))
            .ToList();
    }

    /// <summary>What the game logged (stubs/Player's --log file of the session).</summary>
    private static string gameLog(PlayerSession player)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(player.DataPath) + ".log");
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (StreamReader reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }

    private int requestsReceived(ushort requestID)
    {
        lock (_serverLog)
        {
            return _serverLog.Count(l => l.StartsWith("recv " + requestID + " "));
        }
    }

    [Fact]
    public void Job24_TheShopListsTheDiamondGoodsAndAPurchaseEndsUnpaidAtTheChannelSdk()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, ChannelSdk.TestAccount);

        using (PlayerSession player = bootToLobby(dataPath, resourcesOfChannel("TankFeizhi")))
        {
            player.Click(TopBar + "DiamondInfo/BtnDiamondAdd");
            waitForText(player, Goods + "RMB/LabelMoney", "98元");
            List<string> shop = player.Screen();
            Assert.Equal(new[] { "6元", "98元", "30元" }, labels(shop, Goods + "RMB/LabelMoney"));
            Assert.Equal(new[] { "×60", "×1000", "×300" }, labels(shop, Goods + "Money/LabelMoney"));
            Assert.Equal(new[] { "+15%", "+10%" }, labels(shop, Goods + "Free/Labelsale"));
            Assert.Contains(shop, l => l.EndsWith(Shop + "Money/Diamond/LabelMoney = 200"));

            // The first goods (60 diamonds for 6): a bill is made, the SDK is asked to pay and answers unpaid.
            player.Do("click " + player.PathOf(shop, "label", Goods + "RMB/LabelMoney").Replace("/RMB/LabelMoney", string.Empty));
            player.WaitFor(screen => gameLog(player).Contains("OnBuyComplate:cancel"));
            Assert.Equal(1, account.Bills.Values.Single());
            Assert.Contains("订单创建成功,调用sdk支付:billID=" + account.Bills.Keys.Single(), gameLog(player));
            player.Do("wait 1");
            Assert.Contains(player.Screen(), l => l.EndsWith(TopBar + "DiamondInfo/LabelDiamondValue = 200"));
            Assert.Equal(LoginMessages.NewRoleDiamond, account.Diamond);
        }
    }
}
