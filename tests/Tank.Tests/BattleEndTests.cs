using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 69 and 70 from the start: leaving a battle early, and the end of a battle with its awards,
/// rank and the way back to the lobby, driven through stubs/Player against the server stand-in on
/// free loopback ports; then the end's rules over raw connections.
/// </summary>
public class BattleEndTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Dialog = "YesNoWindowController(Clone)/";
    private const string RankWindow = Hub + "BattleRankWindow/WindowShaLU/";
    private const string Awards = Hub + "AwardsWindow/WindowShaLU/";
    private const string Earnings = Awards + "BattleResault/Grid/";
    private const string Money = "MoneyInfo/LabelMoneyValue";

    /// <summary>
    /// Job 69: in a battle of two players, one taps the exit button and confirms; it is back in a
    /// lobby that works again (its quick start takes it into a new battle) without awards, and the
    /// other is told that it quit while its tank leaves the battle.
    /// </summary>
    [Fact]
    public void Job69_APlayerLeavesTheBattleEarlyWithoutAwards()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 4;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        Account own = makeFighter(ownPath, "甲车长", 201);
        makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            quickStartToBattle(player, otherPlayer);
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);

            player.Click(Hub + "BtnGoBack");
            Assert.Equal("[33CCFF]现在退出将得不到任何奖励，确定退出吗？[-]", player.WaitForLabel(Dialog + "LblContent"));
            player.Click(Dialog + "BtnYes");
            waitForLobby(player);
            waitForText(otherPlayer, Hub + "WindowMessage/LblMessage1", "甲车长退出了战斗");
            Assert.Null(battle.Find(own.Uid));
            Assert.False(battle.IsEnded);
            Assert.True(shows(player.Screen(), Money, "20000"));
            Assert.Equal(0, own.Record.Battles);
            Assert.Equal(1, requestsReceived(FID.CsGotoLobbyTeamComplate));

            player.Click("MatchMenu/BtnQuickStart");
            waitForText(player, Hub + "OwnBloodBar/LabelPlayerName", "甲车长", 90);
            Assert.NotSame(battle, BattleMessages.BattleOf(_server, own.Uid));
        }
    }

    /// <summary>
    /// Job 70: in a battle the rank button shows both sides' fighters with their kills; when the
    /// player's side reaches the kill target the server ends the battle: the winner sees its
    /// victory, the record and then its exp and coin for the win, its kills and as the MVP, the
    /// loser its defeat and the loss's awards; the winner's continue takes it to a lobby with the
    /// coin and exp given, and its record counts the battle and the win.
    /// </summary>
    [Fact]
    public void Job70_TheBattleEndsWithAwardsRankAndTheWayBackToTheLobby()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 4;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        Account own = makeFighter(ownPath, "甲车长", 201);
        Account other = makeFighter(otherPath, "乙车长", 101);
        int wins = own.Record.Wins;
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            quickStartToBattle(player, otherPlayer);
            Fighter fighter = BattleMessages.BattleOf(_server, own.Uid).Find(own.Uid);
            fighter.Kills = 2;
            player.Click(Hub + "BtnViewingRank");
            List<string> rank = player.WaitFor(s => shows(s, RankWindow + "GridBlue/Param(Clone)/Table/LabelName", "甲车长"));
            Assert.True(shows(rank, RankWindow + "GridBlue/Param(Clone)/Table/LabelHitKill", "2"));
            Assert.True(shows(rank, RankWindow + "GridRed/Param(Clone)/Table/LabelName", "乙车长"));
            Assert.Equal(10, rank.Count(l => l.Contains(RankWindow) && l.Contains("/Table/LabelName = ")));
            player.Click(RankWindow + "BtnContinue");

            fighter.Kills = 20;
            waitForText(player, Hub + "AwardsWindow/EndPanel/LabelTitle", "胜利");
            waitForText(otherPlayer, Hub + "AwardsWindow/EndPanel/LabelTitle", "失败");
            List<string> awards = player.WaitFor(s => shows(s, Earnings + "TotalEarning/LabelMoney"), 30);
            Assert.True(shows(awards, Earnings + "NormalEarning/LabelMoney", "150"));
            Assert.True(shows(awards, Earnings + "BattleEarning/LabelDiamond", "400"));
            Assert.True(shows(awards, Earnings + "MvpEarning/LabelDiamond", "100"));
            Assert.True(shows(awards, Earnings + "TotalEarning/LabelMoney", "400"));
            Assert.True(shows(awards, Earnings + "TotalEarning/LabelDiamond", "800"));
            Assert.True(shows(awards, Awards + "BattleData/Grid/KillTank/Label", "20"));
            List<string> lost = otherPlayer.WaitFor(s => shows(s, Earnings + "TotalEarning/LabelMoney"), 30);
            Assert.True(shows(lost, Earnings + "TotalEarning/LabelMoney", "75"));
            Assert.True(shows(lost, Earnings + "TotalEarning/LabelDiamond", "150"));

            player.Click(Awards + "BtnBattleRank");
            waitForText(player, RankWindow + "GridBlue/Param(Clone)/Table/LabelHitKill", "20");
            player.Click(Awards + "BtnContinue");
            waitForLobby(player);
            waitForText(player, Money, "20800");
            Assert.True(shows(player.Screen(), "PlayerEXP/LabelPlayerExpValue", "400"));
        }
        Assert.Equal(wins + 1, own.Record.Wins);
        Assert.Equal(1, own.Record.Battles);
        Assert.Equal(1, other.Record.Battles);
        Assert.Equal(wins, other.Record.Wins);
        lock (_serverLog)
        {
            Assert.Contains(_serverLog, l => l.EndsWith(" ended: side " + BattleMessages.BattlesOf(_server).Battles.Values.Single().Find(own.Uid).Team + " won"));
            Assert.Contains(_serverLog, l => l.StartsWith("control mode of 甲车长: 1"));
        }
        Assert.Equal(1, requestsReceived(FID.CsGotoLobbyTeamComplate));
    }

    /// <summary>
    /// Job 70: the player fires its main gun three times at the robot in front of
    /// it; at the battle's end its awards show the shots the server received, the share of them
    /// that hit and the damage of the hits the server logged, and its record the same damage.
    /// </summary>
    [Fact]
    public void Job70_TheAwardsShowThePlayersShotsHitRateAndDamage()
    {
        _server.Stop();
        startServer(dataWithDrumsAside());
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleMessages.BattlesOf(_server).SideGap = 30;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        string dataPath = newDataPath();
        Account own = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            quickStartToBattle(player);
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) >= 4);
            for (int shot = 0; shot < 3; shot++)
            {
                player.Do("wait 2.5");
                player.Do("swipe " + Hub + "AttackControlsUI/Bg/SkillContainer/BtnCommonAttack 0 0");
            }
            player.Do("wait 2");
            List<string> hits;
            lock (_serverLog)
            {
                hits = _serverLog.Where(l => l.Contains(": " + own.Uid + " hit ")).ToList();
            }
            int damage = hits.Sum(l => System.Text.RegularExpressions.Regex.Matches(l, @" -(\d+) \(").Sum(m => int.Parse(m.Groups[1].Value)));
            Assert.Equal(3, requestsReceived(FID.CsUserFire));
            Assert.NotEmpty(hits);

            BattleMessages.BattleOf(_server, own.Uid).Find(own.Uid).Kills = 20;
            List<string> awards = player.WaitFor(s => shows(s, Awards + "BattleData/Grid/FireNum/Label"), 30);
            Assert.True(shows(awards, Awards + "BattleData/Grid/FireNum/Label", "3"));
            Assert.True(shows(awards, Awards + "BattleData/Grid/HitRate/Label", hits.Count * 10000 / 3 / 100f + "%"));
            Assert.True(shows(awards, Awards + "BattleData/Grid/TotalHurt/Label", damage.ToString()));

            player.Click(Awards + "BtnBattleRank");
            waitForText(player, RankWindow + "GridBlue/Param(Clone)/Table/LabelTotalHurt", damage.ToString());
        }
    }

    /// <summary>
    /// The end time ends a battle: the side with more kills wins, each player gets its result's,
    /// its kills' and (the most kills) the MVP's exp and coin, levels up on the exp, and its record
    /// counts the battle; equal kills are a draw. Every player gets the end, the rank with the
    /// winning side, its awards, its attributes and its wins.
    /// </summary>
    [Fact]
    public void TheEndTimeEndsTheBattleWithTheAwardsOfEachSide()
    {
        BattleMessages.BattlesOf(_server).BattleSeconds = 1;
        Account winner = veteran("胜者");
        Account loser = veteran("败者");
        winner.Exp = 2450;
        winner.Level = 5;
        using (TcpClient winnerClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient loserClient = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream winnerStream = login(winnerClient, winner);
            NetworkStream loserStream = login(loserClient, loser);
            Battle battle = startBattle(MatchMode.ZaoYuMatch, fighter(winner, 1, 3), fighter(loser, 2, 1));

            RequestReader exit = reply(winnerStream, FID.ScApplyExitGame);
            Assert.Equal(winner.Uid, exit.ReadLong());
            Assert.Equal((byte)ScApplyExitGame.GameExitMode.BattleFinishedQuit, exit.ReadByte());
            RequestReader endRank = reply(winnerStream, FID.ScBattleEndRank);
            Assert.Equal(1, endRank.ReadInt());
            Assert.Equal((byte)MatchMode.ZaoYuMatch, endRank.ReadByte());
            Assert.Equal(1, endRank.ReadByte());
            Assert.Equal(2, endRank.ReadInt());
            Assert.Equal(winner.Uid, endRank.ReadLong());
            // Win 150 exp 300 coin, 3 kills 30/60, MVP 50/100: 2680 exp, 180 more than level 5's 2500.
            Assert.Equal(new[] { 150, 300, 50, 100, 0, 0, 30, 60 }, awardsOf(reply(winnerStream, FID.ScBattleAwards), BattleAwardsResultType.Victory, true));
            Assert.Equal(new[] { 1, 0, 3, (int)PlayerAttributeType.Coin, 20460, (int)PlayerAttributeType.Exp, 180, (int)PlayerAttributeType.Level, 6 }, attributes(reply(winnerStream, FID.ScUpdateAttribute)));
            Assert.Equal(1, reply(winnerStream, FID.ScBattleWinNum).ReadInt());
            // Loss 75 exp 150 coin, 1 kill 10/20.
            Assert.Equal(new[] { 75, 150, 0, 0, 0, 0, 10, 20 }, awardsOf(reply(loserStream, FID.ScBattleAwards), BattleAwardsResultType.Failure, false));
            Assert.True(battle.IsEnded);
            Assert.Null(BattleMessages.BattleOf(_server, winner.Uid));
            Assert.Equal(new[] { 1, 1, 1, 3, 0 }, record(winner.Record));
            Assert.Equal(new[] { 1, 0, 0, 1, 0 }, record(loser.Record));

            startBattle(MatchMode.ZaoYuMatch, fighter(winner, 1, 0), fighter(loser, 2, 0));
            RequestReader drawRank = reply(loserStream, FID.ScBattleEndRank);
            Assert.Equal(1, drawRank.ReadInt());
            Assert.Equal((byte)MatchMode.ZaoYuMatch, drawRank.ReadByte());
            Assert.Equal(0, drawRank.ReadByte());
            Assert.Equal(new[] { 100, 200, 0, 0, 0, 0, 0, 0 }, awardsOf(reply(loserStream, FID.ScBattleAwards), BattleAwardsResultType.PingJu, false));
            Assert.Equal(new[] { 2, 0, 0, 1, 0 }, record(loser.Record));
        }
    }

    /// <summary>
    /// The exit, rank and return requests rest on the player's battle: the rank of a battle it is
    /// not in and a return while it fights are refused; leaving tells every player of the battle
    /// and takes the tank out, so a second exit is refused; the last player leaving ends the
    /// battle without awards.
    /// </summary>
    [Fact]
    public void RequestsOutsideThePlayersBattleAreRefusedAndTheLastLeaverEndsItWithoutAwards()
    {
        Account own = veteran("甲");
        Account other = veteran("乙");
        using (TcpClient ownClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient otherClient = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(ownClient, own);
            NetworkStream otherStream = login(otherClient, other);
            Fighter robot = new Fighter { Uid = 900000001, Name = "机器人1", Level = 5, TankID = 101, Team = 2 };
            Battle battle = startBattle(MatchMode.ZaoYuMatch, fighter(own, 1, 0), fighter(other, 2, 0), robot);

            send(stream, FID.CsGetBattleRank, w => w.Write(battle.ID + 1));
            Assert.Equal(0, reply(stream, FID.ScGetBattleRank).ReadInt());
            send(stream, FID.CsGetBattleRank, w => w.Write(battle.ID));
            RequestReader rank = reply(stream, FID.ScGetBattleRank);
            Assert.Equal(new[] { 1, (int)MatchMode.ZaoYuMatch, 3 }, new[] { rank.ReadInt(), rank.ReadByte(), rank.ReadInt() });
            send(stream, FID.CsGotoLobbyTeamComplate, w => w.Write(-1));
            Assert.Equal(0, reply(stream, FID.ScGotoLobbyTeamComplate).ReadInt());

            send(stream, FID.CsApplyExitGame, w => { });
            foreach (NetworkStream player in new[] { stream, otherStream })
            {
                RequestReader exit = reply(player, FID.ScApplyExitGame);
                Assert.Equal(own.Uid, exit.ReadLong());
                Assert.Equal((byte)ScApplyExitGame.GameExitMode.BattleForceQuit, exit.ReadByte());
            }
            Assert.True(System.Threading.SpinWait.SpinUntil(() => battle.Find(own.Uid) == null, 5000));
            send(stream, FID.CsApplyExitGame, w => { });
            send(stream, FID.CsGetBattleRank, w => w.Write(battle.ID));
            Assert.Equal(0, reply(stream, FID.ScGetBattleRank).ReadInt());
            lock (_serverLog)
            {
                Assert.Contains("exit of " + own.Uid + " refused: in no battle", _serverLog);
            }
            send(stream, FID.CsGotoLobbyTeamComplate, w => w.Write(7));
            Assert.Equal(0, reply(stream, FID.ScGotoLobbyTeamComplate).ReadInt());
            send(stream, FID.CsGotoLobbyTeamComplate, w => w.Write(-1));
            Assert.Equal(1, reply(stream, FID.ScGotoLobbyTeamComplate).ReadInt());

            send(otherStream, FID.CsApplyExitGame, w => { });
            Assert.Equal(other.Uid, reply(otherStream, FID.ScApplyExitGame).ReadLong());
            Assert.True(System.Threading.SpinWait.SpinUntil(() => battle.IsEnded, 5000));
            Assert.Equal(0, own.Record.Battles + other.Record.Battles);
            Assert.Equal(20000, own.Coin);
        }
    }

    /// <summary>
    /// A ladder battle's end gives exploit, not exp or coin: the winner gains the
    /// ladder_battle_exploit win's and may start its promotion, the loser loses the loss's but
    /// not below none; both count the battle in the ladder record and the whole record.
    /// </summary>
    [Fact]
    public void ALadderBattleEndsWithExploitInsteadOfCoin()
    {
        Account winner = veteran("胜者");
        Account loser = veteran("败者");
        using (TcpClient winnerClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient loserClient = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream winnerStream = login(winnerClient, winner);
            NetworkStream loserStream = login(loserClient, loser);
            Battle battle = startBattle(MatchMode.TianTiMatch, fighter(winner, 1, 0), fighter(loser, 2, 0));
            BattleEndMessages.EndBattle(_server, battle, 1);

            RequestReader endRank = reply(winnerStream, FID.ScBattleEndRank);
            Assert.Equal(new[] { 1, (int)MatchMode.TianTiMatch, 1 }, new[] { endRank.ReadInt(), endRank.ReadByte(), endRank.ReadByte() });
            Assert.Equal(new[] { (int)BattleAwardsResultType.Victory, (int)PromotionMode.CanActive, 1, 20, 20 }, ladderAwardsOf(reply(winnerStream, FID.ScTiantiBattleAwards)));
            Assert.Equal(new[] { (int)BattleAwardsResultType.Failure, (int)PromotionMode.UnActive, 1, 0, 0 }, ladderAwardsOf(reply(loserStream, FID.ScTiantiBattleAwards)));
            Assert.Equal(20, winner.LadderJunGong);
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, record(winner.LadderRecord));
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, record(loser.Record));
            Assert.Equal(20000, winner.Coin);
        }
    }

    /// <summary>
    /// Jobs 38 and 39: in a flag battle a kill and the flag occupied count for their
    /// daily tasks, pushed to the player online, and the battle's end for the battles task and the
    /// wins achievement, listed with the next player info (the tanks owned too); the loser, offline,
    /// has its battle counted.
    /// </summary>
    [Fact]
    public void AKillTheFlagAndTheEndCountForTheDailyTasksAndAchievements()
    {
        DateTime now = DateTime.Now;
        _server.Clock = () => now;
        Account winner = veteran("胜者");
        Account loser = veteran("败者");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, winner);
            Battle battle = startBattle(MatchMode.GetFlagMatch, fighter(winner, 1, 0), fighter(loser, 2, 0));

            // The daily tasks of the data: 1 battles, 2 kills, 5 flag wins.
            BattleFireMessages.Kill(_server, battle, battle.Find(winner.Uid), battle.Find(loser.Uid));
            Assert.Equal(new[] { 0, 1, (int)DailyTaskState.Unfinished }, taskChange(stream, 2));
            send(stream, FID.CsOccupyStateChanged, w => w.Write(true));
            reply(stream, FID.ScOccupyStateChanged);
            now = now.AddMilliseconds(new GameData(_server.BaseData).ParamInt("battle_flag_win"));
            send(stream, FID.CsOccupyStateChanged, w => w.Write(true));
            Assert.Equal(new[] { 1, 1, (int)DailyTaskState.NoReceive }, taskChange(stream, 5));

            // The tasks (id progress state) and achievement steps (id count state) the player info lists:
            // the activeness boxes count the flag task; the win reaches the first step of the wins,
            // the first tank is owned, no coin was exchanged.
            BattleEndMessages.EndBattle(_server, battle, 1);
            send(stream, FID.CsGetPlayerInfo, w => { });
            RequestReader tasks = reply(stream, FID.ScDailyTasksInfo);
            Assert.Equal(new[] { 1, 1 }, ints(tasks, 2));
            Assert.Equal(new[] { "1 1 Unfinished", "2 1 Unfinished", "3 0 Unfinished", "4 0 Unfinished", "5 1 NoReceive", "11 1 NoReceive", "12 1 Unfinished" },
                Enumerable.Range(0, tasks.ReadInt()).Select(i => tasks.ReadInt() + " " + tasks.ReadInt() + " " + (DailyTaskState)tasks.ReadByte()).ToArray());
            RequestReader achievements = reply(stream, FID.ScAchievementInfo);
            Assert.Equal(1, achievements.ReadInt());
            Assert.Equal(new[] { "1 1 NoReceive", "3 1 Unfinished", "4 0 Unfinished" }, Enumerable.Range(0, achievements.ReadInt())
                .Select(i => achievements.ReadInt() + " " + achievements.ReadInt() + " " + (AchievementState)achievements.ReadByte()).ToArray());
        }
        Assert.Equal(1, loser.DailyTaskProgress[1]);
    }

    /// <summary>The next ScDailyTasksStateChange of the task (others are skipped): the tasks finished, its progress and state.</summary>
    private static int[] taskChange(NetworkStream stream, int task)
    {
        while (true)
        {
            RequestReader change = reply(stream, FID.ScDailyTasksStateChange);
            int[] values = ints(change, 4);
            if (values[2] == task)
            {
                return new[] { values[1], values[3], change.ReadByte() };
            }
        }
    }

    /// <summary>A ScTiantiBattleAwards of a player without a promotion under way: result, promotion, rank, exploit, change.</summary>
    private static int[] ladderAwardsOf(RequestReader awards)
    {
        Assert.Equal(1, awards.ReadInt());
        Assert.Equal((byte)MatchMode.TianTiMatch, awards.ReadByte());
        int result = awards.ReadByte();
        Assert.False(awards.ReadBool());
        return new[] { result, awards.ReadByte(), awards.ReadInt(), awards.ReadInt(), awards.ReadInt() };
    }

    private Battle startBattle(MatchMode mode, params Fighter[] fighters)
    {
        t_map_templete map = _server.BaseData.t_map_templete_List.First();
        return BattleMessages.StartBattle(_server, 6900 + BattleMessages.BattlesOf(_server).Battles.Count, map, mode, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None, fighters.ToList());
    }

    private static Fighter fighter(Account account, byte team, int kills)
    {
        return new Fighter { Uid = account.Uid, Account = account, Name = account.Name, Level = account.Level, TankID = account.CurrentTankID, Team = team, Kills = kills };
    }

    /// <summary>
    /// Reads a ZaoYu ScBattleAwards, checks its result and MVP flag, and gives its normal, MVP and
    /// VIP exp and coin, then its two award items' values.
    /// </summary>
    private static int[] awardsOf(RequestReader awards, BattleAwardsResultType result, bool isMvp)
    {
        Assert.Equal(1, awards.ReadInt());
        Assert.Equal((byte)MatchMode.ZaoYuMatch, awards.ReadByte());
        Assert.Equal((byte)result, awards.ReadByte());
        Assert.Equal(isMvp, awards.ReadBool());
        List<int> values = ints(awards, 6).ToList();
        Assert.Equal(2, awards.ReadInt());
        Assert.Equal((byte)FighterPropsType.Experience, awards.ReadByte());
        values.Add(awards.ReadInt());
        Assert.Equal((byte)FighterPropsType.Coin, awards.ReadByte());
        values.Add(awards.ReadInt());
        return values.ToArray();
    }

    private static int[] attributes(RequestReader update)
    {
        List<int> values = ints(update, 3).ToList();
        for (int i = 0; i < values[2]; i++)
        {
            values.Add(update.ReadByte());
            values.Add(update.ReadInt());
        }
        return values.ToArray();
    }

    private static int[] record(BattleRecord record)
    {
        return new[] { record.Battles, record.Wins, record.Mvps, record.Kills, record.Deaths };
    }
}
