/*
 * Boots the game client through PlayerSession against the in-process test server and follows it
 * from the loading screen to the lobby. Along the way it covers resource download, tester and
 * channel-SDK logins, a refused login, naming the role, and the lobby's top bar and tank. Most
 * tests start a session on the server's HTTP port, drive it with clicks and typing, and wait on
 * screen lines. Some then check the server's accounts or its request log; that log is filled from
 * the server's side and read under a lock. Sessions given an earlier DataPath boot from what the
 * client kept on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 1–8 from the start: the server stand-in on free loopback ports, the game through
/// stubs/Player, the screen driven and read as a person would.
/// </summary>
public class StartToLobbyTests : GameServerTestBase
{
    /// <summary>
    /// The name input appearing on screen marks the point where login is done and the new role is
    /// asked for a name, so several tests wait on it as the end of the boot.
    /// </summary>
    private const string NameInput = "RegisterWindow/Window/Input";
    private const string TopBar = "MainMenu/leftTolls/";

    [Fact]
    public void Job1_BootShowsTheLoadingScreenWithTheAppVersion()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            // Only the start of the version label is checked, so anything after v1.0.0 still
            // passes.
            Assert.StartsWith("v1.0.0", player.WaitForLabel("UILoading/Camera/LabelVersion"));
            player.WaitFor(screen => screen.Any(l => l.Contains("LabelProgress = ")));
        }
    }

    [Fact]
    public void Job2_TesterBuildPlaysOnTheServerTypedIn()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort, isTesterBuild: true))
        {
            player.Type("InputResourceServer", "http://127.0.0.1:" + _server.HttpPort + "/res/");
            player.Type("InputGameServer", "127.0.0.1");
            // The port field first gets text that is not a number, which the client rejects with
            // an error label.
            player.Type("InputGameServerPort", "port");
            player.Click("WindowDebugMode/BtnOK");
            Assert.Equal("请填写正确的游戏服务器端口号！", player.WaitForLabel("WindowDebugMode/LabelErrorInfo"));

            player.Type("InputGameServerPort", _server.Port.ToString());
            player.Click("WindowDebugMode/BtnOK");
            // The 60 given here and to the waits that span loading allows time for the resource
            // load before the login window appears.
            player.Type("LoginWindow/InputAccount", "tester01", 60);
            player.Click("LoginWindow/BtnLogin");
            player.WaitFor(screen => screen.Any(l => l.Contains(NameInput + " = ")), 60);
            // The typed account becomes the OpenID of the server's only account.
            Assert.Equal("tester01", onlyAccount().OpenID);
        }
    }

    [Fact]
    public void Job3_ResourcesAreDownloadedOnceAndKept()
    {
        string dataPath;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            dataPath = player.DataPath;
            player.WaitFor(screen => screen.Any(l => l.Contains(NameInput + " = ")), 60);
        }
        // After the first boot the client has written its resource list under the data path that
        // the second session reuses.
        Assert.True(File.Exists(Path.Combine(dataPath, "ResourseManager", "Config", "ResourseListInfo.json")));
        // The log is checked and cleared under the lock, so the second check sees only requests
        // from the second boot.
        lock (_serverLog)
        {
            Assert.Contains(_serverLog, l => l.Contains("/Bundles/"));
            _serverLog.Clear();
        }
        // Booting on the same DataPath uses the files kept by the first session, and no /Bundles/
        // request is made.
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            player.WaitFor(screen => screen.Any(l => l.Contains(NameInput + " = ")), 60);
        }
        lock (_serverLog)
        {
            Assert.DoesNotContain(_serverLog, l => l.Contains("/Bundles/"));
        }
    }

    [Fact]
    public void Job3_FailedServerStateFetchOffersARetry()
    {
        // A free port with nothing listening makes the first fetch fail and shows the retry
        // dialog; a server is then started on that same port, so BtnOK's retry reaches it.
        int httpPort = FreePort.Find();
        using (PlayerSession player = new PlayerSession(httpPort))
        {
            List<string> dialog = player.WaitFor(screen => screen.Any(l => l.Contains("OKCancelWindowController(Clone)/LblContent")));
            Assert.Contains(dialog, l => l.Contains("连接资源服务器失败"));

            // This server's log messages are dropped.
            GameServer lateServer = new GameServer { Log = message => { } };
            lateServer.Start(0, httpPort);
            try
            {
                player.Click("OKCancelWindowController(Clone)/BtnOK");
                player.WaitFor(screen => screen.Any(l => l.Contains(NameInput + " = ")), 60);
            }
            finally
            {
                // The server is stopped in finally so that the port is released even when the wait
                // fails.
                lateServer.Stop();
            }
        }
    }

    [Fact]
    public void Job4_ChannelSdkLoginReachesTheGameServerWithItsAccount()
    {
        // The Tank360 channel logs in through the channel SDK without typing, so the account the
        // server makes has the SDK's test account as its OpenID.
        string resources = resourcesOfChannel("Tank360");

        using (PlayerSession player = new PlayerSession(_server.HttpPort, resourcesPath: resources))
        {
            player.WaitFor(screen => screen.Any(l => l.Contains(NameInput + " = ")), 60);
        }
        Assert.Equal(ChannelSdk.TestAccount, onlyAccount().OpenID);
    }

    [Fact]
    public void Job5_ALoginDownloadsThePlayerKeptOnTheServer()
    {
        string dataPath;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            dataPath = player.DataPath;
            nameRole(player, "老兵");
        }
        // Coin is changed on the server between the sessions, so the second login must show 12345
        // as sent by the server.
        onlyAccount().Coin = 12345;

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            player.WaitFor(screen => topBarShows(screen, "PlayerInfo/LabelPlayerName", "老兵")
                                     && topBarShows(screen, "MoneyInfo/LabelMoneyValue", "12345"), 60);
        }
    }

    [Fact]
    public void Job5_ARefusedLoginIsShownAndNothingLoads()
    {
        // With logins refused, the client shows a failure dialog and never reaches naming, and no
        // account ends up with a role.
        _server.RefuseLogins = true;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            List<string> dialog = player.WaitFor(screen => screen.Any(l => l.Contains("OKWindowController(Clone)/LblContent")), 60);
            Assert.Contains(dialog, l => l.Contains("登录失败"));
            Assert.DoesNotContain(dialog, l => l.Contains(NameInput));
        }
        Assert.DoesNotContain(_server.Accounts, a => a.HasRole);
    }

    [Fact]
    public void Job6_TheRoleIsNamedAsTypedAndAnEmptyNameIsNotSent()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            // The server's random name has come; the player empties the input.
            waitForRandomName(player);
            // An empty name replaces the random one; a second later the name input is still shown
            // and the log has no name-change request, so the client did not send it.
            player.Type(NameInput, string.Empty);
            player.Click("RegisterWindow/Window/BtnCreate");
            player.Do("wait 1");
            Assert.Contains(player.Screen(), l => l.Contains(NameInput + " = "));
            lock (_serverLog)
            {
                Assert.DoesNotContain(_serverLog, l => l.StartsWith("recv " + FID.CsModifyPlayerName + " "));
            }

            player.Type(NameInput, "坦克王");
            player.Click("RegisterWindow/Window/BtnCreate");
            closeWelcomeAward(player);
            Assert.Equal("坦克王", player.WaitForLabel(TopBar + "PlayerInfo/LabelPlayerName"));
        }
        Assert.Equal("坦克王", onlyAccount().Name);
    }

    [Fact]
    public void Job7_TheLobbyShowsTheEquippedTank()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, "车长");
            string tankName = player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName");
            // The expected name comes from the server's data: the account's current tank gives a
            // template whose res_id leads to the base template, and the label may show either the
            // raw name or its translation.
            Net.Model.t_player_tank_templete tank = _server.BaseData.t_player_tank_templete_List.Single(t => t.id == onlyAccount().CurrentTankID);
            Net.Model.t_tank_base_templete tankBase = _server.BaseData.t_tank_base_templete_List.Single(b => b.id == tank.res_id);
            Assert.Contains(tankName, new[] { tankBase.name, translated(tankBase.name) });
        }
    }

    [Fact]
    public void Job8_TheTopBarShowsWhatTheServerSent()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, "指挥官");
            Account account = onlyAccount();
            // The counters run up to the values, so each is waited for.
            player.WaitFor(screen => topBarShows(screen, "PlayerInfo/LabelPlayerName", "指挥官")
                                     && topBarShows(screen, "PlayerInfo/Level/LabelLevel", "LV." + account.Level)
                                     && topBarShows(screen, "MoneyInfo/LabelMoneyValue", account.Coin.ToString())
                                     && topBarShows(screen, "DiamondInfo/LabelDiamondValue", account.Diamond.ToString())
                                     && topBarShows(screen, "OilInfo/LabelOilValue", account.Oil + "/100"));
        }
    }

    private static bool topBarShows(List<string> screen, string topBarLabel, string text)
    {
        // Matches the line end, so the path above TopBar may vary.
        return screen.Any(l => l.EndsWith(TopBar + topBarLabel + " = " + text));
    }

    /// <summary>The text of a language key in the server's language file, or the key itself.</summary>
    private string translated(string key)
    {
        string file = Path.Combine(_server.DataFolder, "Language", "Lan_Chinese.txt");
        // Each line is key=text; the key is the part before the first '=', trimmed, and the first
        // line whose key matches is used.
        string line = File.ReadLines(file).FirstOrDefault(l => l.Split('=')[0].Trim() == key);
        // The text is everything after the first '=', so it may itself contain '='; with no match
        // the key comes back unchanged.
        return line == null ? key : line.Substring(line.IndexOf('=') + 1).Trim();
    }
}
