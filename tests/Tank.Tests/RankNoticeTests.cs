using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 42, 43 and 49 from the start: the activity marquee, the rank lists with the player's own
/// place and the ranked players' cards, the game notice and the server's system notices, driven
/// through stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class RankNoticeTests : GameServerTestBase
{
    private const string Lobby = "UILobby(Clone)/Camera/";
    private const string BtnCharts = Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/Top";
    private const string Charts = Lobby + "RankListWindow/Window/";
    private const string LadderRows = Charts + "LadderStandings/LadderRank/Body/ScrollView/Grid/Param(Clone)";
    private const string OwnLadderRow = Charts + "LadderStandings/LadderRank/Foot/RankLegion/Table/";
    private const string OtherRows = Charts + "OtherRank/ScrollViewClipSeason/ScrollView/Grid/Param(Clone)";
    private const string Popup = Lobby + "PopuplistMenu/Window/Grid/Param(Clone)";
    private const string Card = Lobby + "PlayerInfo/Window/";
    private const string NoticeText = Lobby + "Announcement/Window/Scrollview/LabelContent";
    private const string Marquee = "SystemNoticeWindowController/Panel/LblSystemNotice";
    private const string DialogText = "OKWindowController(Clone)/LblContent";
    private const string DialogOK = "OKWindowController(Clone)/BtnOK";

    [Fact]
    public void Job42_TheMarqueeRemindsOfTheNoonOilBeforeItStarts()
    {
        // The server's clock runs from 11:54:30 and the client takes its time from the heartbeat;
        // the client asks for the activity data every UpdateActivityTimeDataIntervalSec (20 s) and
        // schedules the reminders due before the next ask: the noon oil's, 5 minutes before 12:00.
        Stopwatch elapsed = Stopwatch.StartNew();
        DateTime start = DateTime.Today.AddHours(11).AddMinutes(54).AddSeconds(30);
        _server.Clock = () => start + elapsed.Elapsed;
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长", 101);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            Assert.DoesNotContain(player.Screen(), l => l.Contains(Marquee + " = "));
            waitForText(player, Marquee, "午间加油将在5分钟后开始", 45);
            Assert.True(requestsReceived(FID.CsUpdateActivityData) > 0);
        }
    }

    [Fact]
    public void Job43_TheRankListsShowTheServersPlayersAndTheirCards()
    {
        string dataPath = newDataPath();
        Account own = makeRole(dataPath, "甲车长", 101);
        own.LadderJunGong = 120;
        own.Level = 3;
        Account second = makeRole(newDataPath(), "乙车长", 201);
        second.LadderJunGong = 350;
        second.Level = 2;
        Account third = makeRole(newDataPath(), "丙车长", 101);
        third.Level = 5;
        third.Honor = 100;
        second.Honor = 500;
        LegionMessages.MakeLegion(_server, second, "钢铁军团", "legion_icon_1", LegionJoinMode.All, third);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            // The ladder list: players with merit, most first, and the own place.
            player.Click(BtnCharts);
            waitForText(player, LadderRows + "/Table/LabelName", "乙车长");
            waitForText(player, LadderRows + "[2]/Table/LabelName", "甲车长");
            waitForText(player, LadderRows + "/Table/LabelLadder", "白银·白银III");
            waitForText(player, OwnLadderRow + "LblLadder", "青铜·青铜II");
            waitForText(player, OwnLadderRow + "LblMilitary", "120");

            // The honor list, most honor first.
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/Person");
            waitForText(player, OtherRows + "/Table/LabelName", "乙车长");
            waitForText(player, OtherRows + "/Table/Honor/LabelHonor", "500");
            waitForText(player, OtherRows + "[2]/Table/LabelName", "丙车长");

            // The legion list: the legion by its members' honor.
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/legion");
            waitForText(player, OtherRows + "/Table/Legion/LblLegionName", "钢铁军团");
            waitForText(player, OtherRows + "/Table/Honor/LabelHonor", "600");

            // The level list with the players' legions, and the card of the top player.
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/Level");
            waitForText(player, OtherRows + "/Table/LabelName", "丙车长");
            waitForText(player, OtherRows + "/Table/Legion/LabelLegionName", "钢铁军团");
            waitForText(player, OtherRows + "[2]/Table/LabelName", "甲车长");
            waitForText(player, OtherRows + "[3]/Table/LabelLevel", "LV.2");
            player.Do("click " + OtherRows + "/Bg");
            player.Click(Popup);
            waitForText(player, Card + "BasicInfo/Name/LblNameTitle/LblNameValue", "丙车长");
        }
    }

    [Fact]
    public void Job49_TheGameNoticeOpensAndTheServersNoticesReachThePlayer()
    {
        RankNoticeMessages.IssueGameNotice(_server, "新版本上线：夺旗模式开放");
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长", 101);
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            waitForText(player, NoticeText, "新版本上线：夺旗模式开放", 90);
            player.Click("Announcement/Window/BtnOK");
            player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName");

            RankNoticeMessages.IssueSystemNotice(_server, "今晚20点全服双倍收益");
            waitForText(player, Marquee, "今晚20点全服双倍收益");

            RankNoticeMessages.IssueSystemMessage(_server, 340);
            waitForText(player, DialogText, "[33CCFF]服务器将于10分钟后停机维护，请及时下线[-]");
            player.Click(DialogOK);
        }
    }

    [Fact]
    public void Ranks_AnUnrankedPlayerIsNotOnTheLadderAListIsReusedInsideItsIntervalAndNoOneBefriendsHimself()
    {
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长", 101);
        Account other = makeRole(newDataPath(), "乙车长", 201);
        other.LadderJunGong = 50;
        other.Level = 5;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            // Without merit the player is not on the ladder list.
            player.Click(BtnCharts);
            waitForText(player, LadderRows + "/Table/LabelName", "乙车长");
            waitForText(player, OwnLadderRow + "LblRank", "未上榜");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(LadderRows + "[2]/"));

            // No legion: the legion list is empty and says so; the ladder again inside the
            // refresh interval shows the list kept, without asking the server.
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/legion");
            waitForText(player, Charts + "OtherRank/Legion/Foot/LegionOwn/LblNoLegion", "你还没有加入军团");
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/Tianti");
            waitForText(player, LadderRows + "/Table/LabelName", "乙车长");
            Assert.Equal(2, requestsReceived(FID.CsSeeCharts));

            // The own row of the level list: adding oneself as a friend is refused by the game.
            player.Do("wait 0.6");
            player.Click(Charts + "Menu/Tab/Level");
            waitForText(player, OtherRows + "[2]/Table/LabelName", "甲车长");
            player.Do("click " + OtherRows + "[2]/Bg");
            player.Click(Popup + "[3]");
            waitForText(player, DialogText, "[33CCFF]不能添加自己为好友[-]");
        }
        Assert.Equal(0, requestsReceived(FID.CsSendAddFriend));
    }

    [Fact]
    public void Notice_NoneOpensNothingAndAReadNoticeIsKeptOnTheDevice()
    {
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长", 101);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            Assert.DoesNotContain(player.Screen(), l => l.Contains(NoticeText));
        }
        Assert.Equal(0, requestsReceived(FID.CsNoticeContent));

        // A notice is issued: the next start shows it, asked once; the start after that shows it
        // again from the device's copy.
        RankNoticeMessages.IssueGameNotice(_server, "周末维护公告");
        for (int start = 0; start < 2; start++)
        {
            using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
            {
                waitForText(player, NoticeText, "周末维护公告", 90);
            }
        }
        Assert.Equal(1, requestsReceived(FID.CsNoticeContent));
    }
}
