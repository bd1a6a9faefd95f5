using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 54-57 from the start: the ladder promotion, Guard Glory (team list, quick join, reset of the
/// joins), the lightning battle and the delay-download reward, driven through stubs/Player against
/// the server stand-in on free loopback ports.
/// </summary>
public class ModeTests : GameServerTestBase
{
    private const string Card = "Camera/PlayerInfo/Window/";
    private const string GuardGlory = "Camera/GuardGloryTeamWindow/";
    private const string Reset = "Camera/ResetGuardGloryCountsWindow/Window/";

    /// <summary>
    /// Restarts the server on a copy of the data that opens the mode selection at once: it opens
    /// after battle_protect_times wins, and no battle is played here.
    /// </summary>
    private void startServerWithModesOpen()
    {
        _server.Stop();
        startServer(dataCopy("\tbattle_protect_times\t3\n", "\tbattle_protect_times\t0\n"));
    }

    /// <summary>
    /// The Guard Glory window's offer of the defense pack (a create, join or quick join on a device
    /// without it) taken: the pack downloaded, and the offer to go on that follows declined.
    /// </summary>
    private static void downloadDefensePack(PlayerSession player)
    {
        waitForText(player, "YesNoWindowController(Clone)/LblContent", "[33CCFF]守卫荣耀需要先下载资源，是否现在下载？[-]");
        player.Click("YesNoWindowController(Clone)/BtnYes");
        player.WaitFor(screen => screen.Any(l => l.Contains("YesNoWindowController(Clone)/LblContent = [33CCFF]守卫荣耀资源下载完成")));
        player.Click("YesNoWindowController(Clone)/BtnNo");
    }

    private void waitForRequest(PlayerSession player, ushort requestID, int count)
    {
        player.WaitFor(screen => requestsReceived(requestID) >= count);
    }

    [Fact]
    public void Job54_TheLadderCardStartsAPromotion()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        account.LadderJunGong = 120;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            // The lobby's ladder badge shows the rank and the reminder of a promotion to start.
            waitForText(player, "StartMenu/SpLadder/LblTitle", "青铜II");
            waitForText(player, "StartMenu/SpLadder/SpReminder", "!");
            player.Click("StartMenu/SpLadder");
            waitForText(player, Card + "TianTiInfo/Grid/Jungong/Value", "120/100");
            player.Click(Card + "TianTiInfo/Grid/Jungong/BtnJinSheng");

            // The promotion under way: the reminder goes, and the button, now off, sends no more.
            player.WaitFor(screen => !screen.Any(l => l.Contains("StartMenu/SpLadder/SpReminder")));
            player.Click(Card + "TianTiInfo/Grid/Jungong/BtnJinSheng");
            player.Do("wait 0.5");
            Assert.Equal(1, requestsReceived(FID.CsActiveTiantiPromotion));
            Assert.True(account.IsLadderPromotionActive);
        }
    }

    [Fact]
    public void Job54_APromotionNeedsMeritAndARankAbove()
    {
        // Without merit, and at the top rank, the reminder stays off and the button sends nothing.
        string poorPath = newDataPath();
        makeRole(poorPath, "甲车长");
        string topPath = newDataPath();
        makeRole(topPath, "乙车长").LadderJunGong = 300;
        using (PlayerSession player = bootToLobby(poorPath))
        {
            player.Click("StartMenu/SpLadder");
            waitForText(player, Card + "TianTiInfo/Grid/Jungong/Value", "0/0");
            Assert.DoesNotContain(player.Screen(), l => l.Contains("StartMenu/SpLadder/SpReminder"));
            player.Click(Card + "TianTiInfo/Grid/Jungong/BtnJinSheng");
        }
        using (PlayerSession player = bootToLobby(topPath))
        {
            player.Click("StartMenu/SpLadder");
            waitForText(player, Card + "TianTiInfo/Tianti/Lbl/lblJiBie", "白银III");
            waitForText(player, Card + "TianTiInfo/TiantiContent/ScrollView/Label", "已到最高段位");
            Assert.DoesNotContain(player.Screen(), l => l.Contains("StartMenu/SpLadder/SpReminder"));
            player.Click(Card + "TianTiInfo/Grid/Jungong/BtnJinSheng");
            player.Do("wait 0.5");
        }
        Assert.Equal(0, requestsReceived(FID.CsActiveTiantiPromotion));
    }

    /// <summary>A Guard Glory room made over the connection as the window's create button makes it; its id.</summary>
    private static int createGuardGloryRoom(NetworkStream stream)
    {
        send(stream, FID.CsCreateRoom, w => { w.Write((int)MatchMode.GuardGlory); w.Write((byte)PlayModeType.PVEPlayMode); w.Write((byte)PVEDifficultyLevel.Simple); });
        RequestReader room = reply(stream, FID.ScCreateRoom);
        room.ReadInt();
        return room.ReadInt();
    }

    /// <summary>
    /// Job 55: the Guard Glory window lists the Guard Glory rooms other players made (乙 alone; 丙,
    /// who set it to 中级, with 丁): a team's join button joins its room, and the quick join the
    /// fullest room open.
    /// </summary>
    [Fact]
    public void Job55_TheGuardGloryWindowListsTeamsAndJoinsOne()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        Account leader = veteran("乙车长");
        Account other = veteran("丙车长");
        string team = GuardGlory + "TabWindow/ScrollView/Grid/Param(Clone)";

        using (TcpClient leaderClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient otherClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient mateClient = new TcpClient("127.0.0.1", _server.Port))
        using (PlayerSession player = bootToLobby(dataPath))
        {
            createGuardGloryRoom(login(leaderClient, leader));
            NetworkStream otherStream = login(otherClient, other);
            int roomID = createGuardGloryRoom(otherStream);
            send(otherStream, FID.CsChangeMatchMode, w => { w.Write(roomID); w.Write((int)MatchMode.GuardGlory); w.Write((byte)PVEDifficultyLevel.Middle); });
            reply(otherStream, FID.ScChangeMatchMode);
            NetworkStream mateStream = login(mateClient, veteran("丁车长"));
            send(mateStream, FID.CsJoinTeam, w => w.Write(roomID));
            reply(mateStream, FID.ScJoinTeam);

            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            waitForText(player, team + "[2]/TeamName", "丙车长的队伍");
            List<string> screen = player.Screen();
            Assert.Contains(screen, l => l.EndsWith(GuardGlory + "BtnQuickJoin/LblJoinNum = 剩余次数3/3"));
            Assert.Contains(screen, l => l.EndsWith(team + "/TeamName = 乙车长的队伍"));
            Assert.Contains(screen, l => l.EndsWith(team + "/UsersNum = 1/4"));
            Assert.Contains(screen, l => l.EndsWith(team + "[2]/FuBenDifficultyLevel = 普通"));
            Assert.Contains(screen, l => l.EndsWith(team + "[2]/UsersNum = 2/4"));

            // 乙's team joined from its row, once the defense pack it offers is downloaded; back in the
            // window, the quick join takes 丙's, the fuller.
            player.Click(team + "/BtnJoin");
            downloadDefensePack(player);
            player.Click(team + "/BtnJoin");
            player.WaitFor(s => RoomMessages.RoomOf(_server, account)?.Leader == leader);
            player.Click("TeamMatch2/Window/SpriteClose");
            player.Click(GuardGlory + "BtnQuickJoin");
            player.WaitFor(s => RoomMessages.RoomOf(_server, account)?.Leader == other);
            Assert.Equal(1, requestsReceived(FID.CsQuickJoinTeam));
        }
    }

    /// <summary>
    /// Job 55: a Guard Glory battle started (its room matched and the player in) uses one of the
    /// day's joins: the window's data then leaves 2 of 3.
    /// </summary>
    [Fact]
    public void Job55_AGuardGloryBattleStartedUsesAJoin()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 0.1;
        Account account = veteran("甲车长");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            int roomID = createGuardGloryRoom(stream);
            send(stream, FID.CsBeginMatch, w => { w.Write(roomID); w.Write((int)MatchMode.GuardGlory); w.Write((byte)PlayModeType.PVEPlayMode); w.Write((byte)PVEDifficultyLevel.Simple); });
            int[] battle = ints(reply(stream, FID.ScTeamMatchComplete), 2);
            send(stream, FID.CsEnterMap, w => { w.Write(battle[0]); w.Write(roomID); w.Write(battle[1]); w.Write((byte)1); });
            reply(stream, FID.ScDefenseWaveTimeInfo);
            send(stream, FID.CsGetGuardGloryTeamInfo, w => { });
            Assert.Equal(new[] { 1, 2, 0 }, ints(reply(stream, FID.ScGetGuardGloryData), 3));
        }
    }

    /// <summary>
    /// Job 55 for a new role: the Guard Glory window's create offers the defense pack's download
    /// first (no room is made without it); once downloaded, the room made goes into the battle on
    /// the defense map. The player leaves the game at the battle's loading screen: the server takes
    /// it out of the battle and the room, so when it comes back its quick start plays a battle.
    /// </summary>
    [Fact]
    public void Job55_ANewRolesGuardGloryRoomWaitsForTheDefensePackAndALeftBattleFreesTheNext()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        string dataPath;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            dataPath = player.DataPath;
            nameRole(player, null);
            player.Click(GuideSkip);
            player.WaitFor(screen => onlyAccount().GuideCompleteStatus == (int)GuideStatus.Guide_BattleTeaching);
            takeDailyAward(player);
            skipGuideTips(player);
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            player.Click(GuardGlory + "BtnCreateRoom");
            downloadDefensePack(player);
            Assert.False(received(FID.CsCreateRoom));
            player.Click(GuardGlory + "BtnCreateRoom");
            skipGuideTips(player);
            player.Click("TeamMatch2/Window/CurUser/BtnReady");
            player.WaitFor(screen => BattleMessages.BattleOf(_server, onlyAccount().Uid) != null, 60);
        }
        long uid = onlyAccount().Uid;
        Assert.True(System.Threading.SpinWait.SpinUntil(() => BattleMessages.BattleOf(_server, uid) == null && RoomMessages.RoomsOf(_server).Rooms.Count == 0, 30000));
        using (PlayerSession player = bootToLobby(dataPath))
        {
            skipGuideTips(player);
            quickStartToBattle(player);
        }
    }

    [Fact]
    public void Job55_NoJoinsLeftLeadsToAResetThatCostsDiamondsWithinTheVipLimit()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        // Today's joins all used (the counts start afresh on the first login of a day).
        account.CountLoginDay(DateTime.Today);
        account.GuardGloryJoinsUsed = 3;
        int diamonds = account.Diamond;

        using (PlayerSession player = bootToLobby(dataPath))
        {
            // No joins left: the quick join button resets, and the quick join asks nothing.
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数0/3");
            waitForText(player, GuardGlory + "BtnQuickJoin/Label", "重置次数");
            player.Click(GuardGlory + "BtnQuickJoin");
            waitForText(player, Reset + "LblResetCountsTips", "花费20钻石重置守卫荣耀次数");
            waitForText(player, Reset + "LblRemainCountsTips", "今日还可重置1/1次");
            Assert.Equal(0, requestsReceived(FID.CsQuickJoinTeam));

            // The reset takes the first price and gives the joins back.
            player.Click(Reset + "BtnBuy");
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数3/3");
            waitForText(player, GuardGlory + "BtnQuickJoin/Label", "快速加入");
            Assert.Equal(diamonds - 20, account.Diamond);
            Assert.Equal(1, account.GuardGloryResetsUsed);

            // VIP0 has one reset a day: the next is refused on the screen.
            account.GuardGloryJoinsUsed = 3;
            player.Click(GuardGlory + "Close");
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数0/3");
            player.Click(GuardGlory + "BtnQuickJoin");
            waitForText(player, Reset + "LblRemainCountsTips", "今日还可重置0/1次");
            player.Click(Reset + "BtnBuy");
            player.WaitFor(screen => screen.Any(l => l.Contains("OKWindowController(Clone)/LblContent = ") && l.Contains("今日重置次数已用完")));
            Assert.Equal(1, requestsReceived(FID.CsResetCountsForGuardGlory));
        }

        // The server refuses a reset without the diamonds, and a quick join with no team open.
        account.Diamond = 10;
        account.GuardGloryResetsUsed = 0;
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数0/3");
            player.Click(GuardGlory + "BtnQuickJoin");
            player.Click(Reset + "BtnBuy");
            waitForRequest(player, FID.CsResetCountsForGuardGlory, 2);
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数0/3");
            Assert.Equal(10, account.Diamond);

            account.GuardGloryJoinsUsed = 0;
            player.Click(GuardGlory + "Close");
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            waitForText(player, GuardGlory + "BtnQuickJoin/LblJoinNum", "剩余次数3/3");
            player.Click(GuardGlory + "BtnQuickJoin");
            downloadDefensePack(player);
            player.Click(GuardGlory + "BtnQuickJoin");
            waitForRequest(player, FID.CsQuickJoinTeam, 1);
            player.Do("wait 0.5");
            Assert.Equal(0, requestsReceived(FID.CsJoinTeam));
        }
    }

    [Fact]
    public void Job57_DownloadingAModesMapsGivesItsRewardOnce()
    {
        startServerWithModesOpen();
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        account.Level = 3;
        // The flag battle's maps come with the game; their download reward was taken.
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GetFlagMatch);
        string dialog = "YesNoWindowController(Clone)/";

        using (PlayerSession player = bootToLobby(dataPath))
        {
            waitForText(player, "DiamondInfo/LabelDiamondValue", "200");
            player.Click("bottemRightBar/MatchMenu/BtnSelectMode");
            string guard = modeCard(player, "守卫荣耀") + "/";
            waitForText(player, guard + "BottomBar/NoDownLoadTips/LblResPackName", "守卫荣耀资源包");

            // Guard Glory's maps: its own reward.
            player.Click(guard + "BottomBar/NoDownLoadTips/BtnDownLoad");
            player.WaitFor(screen => screen.Any(l => l.Contains(dialog + "LblContent = ") && l.Contains("守卫荣耀资源下载完成，领取奖励后进入？")));
            waitForText(player, "DiamondInfo/LabelDiamondValue", "280");
            player.Click(dialog + "BtnNo");
            player.WaitFor(screen => !screen.Any(l => l.Contains("NoDownLoadTips/BtnDownLoad")));
            Assert.Equal(new List<int> { (int)MatchMode.GetFlagMatch, (int)MatchMode.GuardGlory }, account.DelayDownloadRewardsTaken);
        }
    }

    [Fact]
    public void Job57_ARewardTakenIsNotGivenAgainOnAnotherDevice()
    {
        startServerWithModesOpen();
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GetFlagMatch);
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            waitForText(player, "DiamondInfo/LabelDiamondValue", "200");
            player.Click("bottemRightBar/MatchMenu/BtnSelectMode");
            player.Click(modeCard(player, "守卫荣耀") + "/BottomBar/NoDownLoadTips/BtnDownLoad");
            player.WaitFor(screen => screen.Any(l => l.Contains("YesNoWindowController(Clone)/LblContent = ") && l.Contains("守卫荣耀资源下载完成，是否进入？")));
            Assert.Equal(0, requestsReceived(FID.CsDelayDownload));
            Assert.Equal(200, account.Diamond);
        }
    }

    /// <summary>The lightning battle is started from a PvE room of the PVE ZaoYu mode (人机遭遇).</summary>
    [Fact]
    public void Job56_ALightningBattleInAPveRoomGivesEachBattlesRewards()
    {
        startServerWithModesOpen();
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        account.Props[1430] = 10;
        string window = "LightningBattleWindow/BattleBeginWindow/";
        string rewards = "LightningBattleWindow/BattleResultWindow/Scrollview/RewardTable/Param(Clone)";

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("bottemRightBar/MatchMenu/BtnSelectMode");
            player.Click(modeCard(player, "人机遭遇") + "/BtnEnter");
            player.Click("TeamMatch2/Window/CurUser/BtnChangeTank");
            waitForText(player, window + "TimeJumpProp/PropCounts", "10");
            waitForText(player, window + "BtnBattleOnce/CostNum", "3");

            // Three battles at Simple: 3 sweep tickets and 6 oil; each battle 100 coins and 60 exp.
            player.Click(window + "BtnBattleOnce/Fg");
            waitForText(player, rewards + "[3]/RewardList/LblBattleIndex", "第3场");
            List<string> screen = player.Screen();
            Assert.Contains(screen, l => l.EndsWith(rewards + "/RewardList/RewardTable/Param(Clone)/LblNum = 100"));
            Assert.Contains(screen, l => l.EndsWith(rewards + "[3]/RewardList/RewardTable/Param(Clone)[2]/LblNum = 60"));
            Assert.Equal(94, account.Oil);
            Assert.Equal(7, account.Props[1430]);
            Assert.Equal(2, account.Level);
        }
    }

    /// <summary>
    /// Job 56: with no sweep ticket the lightning window offers a pack of them,
    /// and its buy button buys it for the diamonds it shows.
    /// </summary>
    [Fact]
    public void Job56_TheLightningWindowSellsAPackOfSweepTicketsForThePriceItShows()
    {
        startServerWithModesOpen();
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        string window = "LightningBattleWindow/";

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("bottemRightBar/MatchMenu/BtnSelectMode");
            player.Click(modeCard(player, "人机遭遇") + "/BtnEnter");
            player.Click("TeamMatch2/Window/CurUser/BtnChangeTank");
            waitForText(player, window + "BattleBeginWindow/TimeJumpProp/PropCounts", "0");
            player.Click(window + "BattleBeginWindow/BtnBattleOnce/Fg");
            waitForText(player, window + "BuyPropWindow/TimeJumpProp/NumPerBag", "10");
            waitForText(player, window + "BuyPropWindow/BtnBuy/Label", "20");
            player.Click(window + "BuyPropWindow/BtnBuy");
            waitForText(player, window + "BattleBeginWindow/TimeJumpProp/PropCounts", "10");
            Assert.Equal(180, account.Diamond);
        }
    }
}
