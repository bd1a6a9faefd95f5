using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 73, 75 and 76 from the start: the newbie guide that leads a new role through the lobby,
/// staying connected (heartbeat, the lost connection and its restart, the server's system
/// messages) and GM commands typed in the chat; the server stand-in in-process on free loopback
/// ports, the game through stubs/Player.
/// </summary>
public class GuideConnectionTests : GameServerTestBase
{
    private const string Tip = "TipsWindow/Window/TransTipsWindow/LabelDes";
    private const string TipSkip = "TransTipsWindow/Btn/BtnGoto/Image Button";
    private const string TipContinue = "TransTipsWindow/Btn/BtnNext/Image Button";
    private const string TipContinueOnly = "TransTipsWindow/Btn/BtnContinue/Image Button";
    private const string DialogText = "OKWindowController(Clone)/LblContent";
    private const string DialogOK = "OKWindowController(Clone)/BtnOK";
    private const string Coins = "MainMenu/leftTolls/MoneyInfo/LabelMoneyValue";
    private const string TankName = "StartMenu/LeftMenu/TankName/LabelTankName";

    /// <summary>
    /// A named role's lobby guide followed: the battle teaching skipped, a tank part upgraded, and
    /// the naming award's prop (1004) dragged onto the first prop slot; the prop window closed.
    /// </summary>
    private static void followGuideToProps(PlayerSession player, Account account)
    {
        // The battle teaching is offered; skipped, its status is stored.
        waitForText(player, Tip, "欢迎来到坦克训练营");
        player.Click(TipSkip);
        player.WaitFor(screen => account.GuideCompleteStatus == (int)GuideStatus.Guide_BattleTeaching);
        // The day's login award opens then; back from it, the start menu goes on with the guides.
        takeDailyAward(player);

        // Tank part: the tip leads to the part window and its upgrade button, one step after another.
        waitForText(player, Tip, "坦克可以升级部件，提升战斗力，去看看吧");
        player.Click(TipContinue);
        player.Do("wait 2");
        player.Click("StartMenu/LeftMenu/Grid/BtnPartUpgrade");
        waitForText(player, Tip, "点击“升级”，提升这个部件");
        player.Click("ZujianWindow/TankZhuangbei/BTNZhuangbeiBuy");
        waitForText(player, Tip, "部件升级成功，坦克更强了");
        Assert.Contains(player.Screen(), l => l.EndsWith("grid/Param(Clone)/LabelZuJianLevel = LV2"));
        Assert.Contains((int)GuideStatus.Guide_TankPart, account.GuideTriggers);
        player.Click(TipContinueOnly);
        waitForText(player, Tip, "部件升级完成，点击返回");
        player.Do("wait 2");
        player.Click("MainMenu/TopBar/BtnBack");

        // Props: the window, then the prop of the naming award dragged onto the first slot.
        waitForText(player, Tip, "战斗中可以使用道具，去装备道具吧");
        player.Click(TipContinue);
        player.Do("wait 2");
        player.Click("StartMenu/PropContainerBTN");
        waitForText(player, Tip, "把道具拖到道具栏，装备道具");
        player.Click(TipContinueOnly);
        player.Do("drag " + player.PathOf(player.Screen(), "button", "CangKuGrid/Param(Clone)/SpritePropIcon")
            + " UILobby(Clone)/Camera/PropWindows/PropContainer/EquipmentGrid/GridPropContainer0");
        waitForText(player, Tip, "道具已装备，点击返回");
        Assert.Contains((int)GuideStatus.Guide_Prop, account.GuideTriggers);
        Assert.Equal(new Dictionary<byte, int> { { 0, 1004 } }, account.EquippedProps);
        player.Do("wait 1");
        player.Click("PropWindows/Window/Close");
        player.WaitFor(screen => !screen.Any(l => l.Contains(Tip)));
    }

    [Fact]
    public void Job73_ANewRoleIsLedStepByStepAndAFinishedGuideIsNotShownAgain()
    {
        string dataPath = newDataPath();
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            // Create role and name: the naming step gives the userguide_reward coins.
            nameRole(player, null);
            Account account = _server.OnlineSessions.Single().Account;
            Assert.Equal((int)GuideStatus.Guide_EnterNickName, account.GuideCompleteStatus);

            followGuideToProps(player, account);
        }

        // Next login: the finished guides are not shown again.
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            player.WaitForLabel(TankName, 90);
            player.Do("wait 3");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(Tip));
        }
    }

    /// <summary>
    /// Jobs 58 and 62 for a new role: named and led by the guide to drag its naming award's prop
    /// (弹药补给) onto the first slot, it joins a quick start's battle and the hub is whole: the
    /// loading screen gone, its side's robots' bars, the prop and skill buttons and the battle's
    /// clock; the prop, used, gives its reload buff.
    /// </summary>
    [Fact]
    public void Job58_ANewRoleWithTheGuidesPropJoinsABattleWithTheHubWhole()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        using (PlayerSession player = new PlayerSession(_server.HttpPort, newDataPath()))
        {
            nameRole(player, null);
            Account account = _server.OnlineSessions.Single().Account;
            followGuideToProps(player, account);

            quickStartToBattle(player);
            string hub = "UIGameBattleHub(Clone)/";
            List<string> screen = player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) == 4, 20);
            Assert.DoesNotContain(screen, l => l.Contains("UIBattleLoading(Clone)"));
            Assert.True(shows(screen, hub + "AttackControlsUI/Bg/DaojvContainer/BtnDaoJv1/LableCount", "3"));
            Assert.True(shows(screen, hub + "AttackControlsUI/Bg/SkillContainer/BtnSkill/LableUpCount"));
            Assert.Matches("0[34]:[0-5][0-9]$", player.WaitForLabel(hub + "BattleStatsUI/ShaLu/LblCountdown"));

            // 弹药补给 used: a reload buff of its skill.
            player.Do("click " + hub + "AttackControlsUI/Bg/DaojvContainer/BtnDaoJv1");
            Assert.StartsWith("射速+30%", player.WaitForLabel(hub + "WindowMessage/BuffList/Grid/BattleBuffListItem(Clone)"));
        }
    }

    [Fact]
    public void GuideStepsAreStoredOnlyForwardAndTheNamingAwardIsGivenOnce()
    {
        Account account = veteran("老兵", "guide-rules");
        account.GuideCompleteStatus = 0;
        account.GuideTriggers.Clear();
        int coins = account.Coin;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);

            // The naming step awards once; a step back is not stored.
            RequestReader answer = guideNumber(stream, 1, (int)GuideStatus.Guide_EnterNickName);
            Assert.True(answer.ReadBool());
            Assert.True(answer.ReadBool());
            Assert.Equal(10, answer.ReadInt());
            answer = guideNumber(stream, 2, (int)GuideStatus.Guide_BattleTeaching);
            Assert.True(answer.ReadBool());
            Assert.False(answer.ReadBool());
            Assert.Equal(40, answer.ReadInt());
            answer = guideNumber(stream, 1, (int)GuideStatus.Guide_EnterNickName);
            Assert.True(answer.ReadBool());
            Assert.False(answer.ReadBool());
            Assert.Equal(40, answer.ReadInt());

            // Triggers: each answered, stored once.
            send(stream, FID.CsNewbieGuideTigger, w => { w.Write(2); w.Write(110); w.Write(60); });
            Assert.True(reply(stream, FID.ScNewbieGuideTigger).ReadBool());
            RequestReader second = reply(stream, FID.ScNewbieGuideTigger);
            Assert.True(second.ReadBool());
            Assert.Equal(60, second.ReadShort());
            send(stream, FID.CsNewbieGuideTigger, w => { w.Write(1); w.Write(110); });
            reply(stream, FID.ScNewbieGuideTigger);
        }
        Assert.Equal(40, account.GuideCompleteStatus);
        Assert.Equal(new List<int> { 110, 60 }, account.GuideTriggers);
        Assert.Equal(coins + 5000, account.Coin);

        // Before a role exists nothing is stored.
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = client.GetStream();
            send(stream, FID.CsLogin, w => { w.Write(1); w.Write("guide-no-role"); });
            reply(stream, FID.ScLogin);
            Assert.False(guideNumber(stream, 1, (int)GuideStatus.Guide_EnterNickName).ReadBool());
        }
    }

    [Fact]
    public void Job75_SystemMessagesAndALostConnectionAreShownAndTheGameRestarts()
    {
        string dataPath = newDataPath();
        string deviceID = Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            // A new role, at the battle teaching's prompt (its guide locks the lobby's input).
            nameRole(player, null);
            waitForText(player, Tip, "欢迎来到坦克训练营");

            // The server's system message, shown as its error-code words; its dialog can be closed.
            GmMessages.SendSystemMessage(_server, GmMessages.MessageServerMaintain);
            waitForText(player, DialogText, "[33CCFF]服务器即将维护，请尽快结束战斗[-]");
            player.Click(DialogOK);
            player.WaitFor(screen => !screen.Any(l => l.Contains(DialogText)));

            // Heartbeats keep the connection; a stopped server is a lost connection.
            player.Do("wait 6");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(DialogText));
            int port = _server.Port;
            int httpPort = _server.HttpPort;
            _server.Stop();
            waitForText(player, DialogText, "[33CCFF]网络连接已断开[-]");

            // The server back on its ports: OK restarts the game into the lobby, where the guide
            // goes on from the step the server holds.
            _server = new GameServer();
            _server.Start(port, httpPort);
            Account account = veteran("重连车长", deviceID);
            account.GuideCompleteStatus = (int)GuideStatus.Guide_EnterNickName;
            account.GuideTriggers.Clear();
            player.Click(DialogOK);
            waitForText(player, "MainMenu/leftTolls/PlayerInfo/LabelPlayerName", "重连车长", 90);
            waitForText(player, Tip, "欢迎来到坦克训练营");
            player.Click(TipSkip);
            player.WaitFor(screen => account.GuideCompleteStatus == (int)GuideStatus.Guide_BattleTeaching);
            // The game takes the server's answer a frame later; reopened before, it offers the teaching again.
            player.Do("wait 1");
        }
    }

    /// <summary>
    /// The debug (tester) build draws the ping of its heartbeats, answered by the server, with the
    /// frame rate at the top left of the lobby.
    /// </summary>
    [Fact]
    public void Job75_TheDebugBuildShowsThePingOfItsHeartbeats()
    {
        veteran("老兵", "tester02");
        using (PlayerSession player = new PlayerSession(_server.HttpPort, isTesterBuild: true))
        {
            player.Type("InputResourceServer", "http://127.0.0.1:" + _server.HttpPort + "/res/");
            player.Type("InputGameServer", "127.0.0.1");
            player.Type("InputGameServerPort", _server.Port.ToString());
            player.Click("WindowDebugMode/BtnOK");
            player.Type("LoginWindow/InputAccount", "tester02", 60);
            player.Click("LoginWindow/BtnLogin");
            player.WaitForLabel(TankName, 90);
            List<string> screen = player.WaitFor(s => s.Any(l => l.StartsWith("gui    ping:")), 15);
            Assert.Matches("^gui    ping:[0-9]+ms fps:[0-9]+$", screen.First(l => l.StartsWith("gui    ping:")));
        }
    }

    [Fact]
    public void HeartbeatsAreEchoedWithTheServerTime()
    {
        Account account = veteran("老兵", "heart-rules");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            send(stream, FID.CsHeart, w => w.Write((byte)7));
            RequestReader heart = reply(stream, FID.ScHeart);
            Assert.Equal(7, heart.ReadByte());
            long time = heart.ReadLong();
            Assert.InRange(time, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
    }

    [Fact]
    public void Job76_AGmCommandTypedInTheChatIsDoneByTheServer()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "老兵");
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            player.WaitForLabel(TankName, 90);
            player.Click("StartMenu/bottemCenterBar/Chat");
            string input = "Camera/ChatWindow/InputContainer/Input";
            player.WaitFor(screen => screen.Any(l => l.StartsWith("input  ") && l.Contains(input + " = ")));
            player.Do("type " + player.PathOf(player.Screen(), "input", input) + " gm.AddCoin 1500");
            player.Click("Camera/ChatWindow/InputContainer/BtnSend");
            waitForText(player, DialogText, "[33CCFF]GM 命令执行成功！[-]");
            waitForText(player, Coins, "21500");
            Assert.Equal(21500, account.Coin);
            Assert.DoesNotContain(player.Screen(), l => l.Contains("ChatContent/Table/Param(Clone)"));
        }
    }

    [Fact]
    public void GmCommandsTheAccountCannotMakeAreRefused()
    {
        Account account = veteran("老兵", "gm-rules");
        account.Oil = 10;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);

            // No amount; more oil taken than held; a diamond grant and the guide skipped.
            send(stream, FID.CsAddDiamond, w => { });
            Assert.False(reply(stream, FID.ScGMSetResult).ReadBool());
            send(stream, FID.CsAddOil, w => w.Write(-11));
            Assert.False(reply(stream, FID.ScGMSetResult).ReadBool());
            send(stream, FID.CsAddDiamond, w => w.Write(30));
            Assert.True(reply(stream, FID.ScGMSetResult).ReadBool());
            send(stream, FID.CsSkipNewbieGuide, w => { });
            Assert.True(reply(stream, FID.ScGMSetResult).ReadBool());
        }
        Assert.Equal(10, account.Oil);
        Assert.Equal(LoginMessages.NewRoleDiamond + 30, account.Diamond);
        Assert.Equal((int)GuideStatus.Guide_Team, account.GuideCompleteStatus);
        Assert.Contains((int)GuideStatus.Guide_Prop, account.GuideTriggers);
    }

    private static RequestReader guideNumber(NetworkStream stream, int guideIndex, int status)
    {
        send(stream, FID.CsNewbieGuideNumber, w => { w.Write(guideIndex); w.Write(status); });
        return reply(stream, FID.ScNewbieGuideNumber);
    }
}
