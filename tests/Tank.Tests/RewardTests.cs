using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 38-41 from the start: the daily tasks with their activeness boxes and a task's jump to its
/// window, the achievements, the daily login awards and the seven-day login rewards, opened from
/// the lobby's activities menu; the server stand-in in-process on free loopback ports, the game
/// through stubs/Player.
/// </summary>
public class RewardTests : GameServerTestBase
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string HuoDong = "StartMenu/HuoDongMenu/GridUp/";
    private const string Tasks = "DailyTask/Window/";
    private const string TaskRows = Tasks + "ScrollView/Table/";
    private const string Achievements = Tasks + "ScrollViewChengju/Grid/";
    private const string Awards = "AwardsWindow/";
    private const string DailyAwards = "DailyAwards/Window/";
    private const string SevenLogin = "SevenLoginAward/Window/";
    private const string Dialog = "OKWindowController(Clone)/";

    /// <summary>Daily tasks of the data: coin exchange (goes to the exchange window), a flag win (goes to the flag match).</summary>
    private const int ExchangeTask = 4;
    private const int FlagTask = 5;
    private const int FirstBox = 11;
    private const int SecondBox = 12;

    /// <summary>Boots the game of a made role, set up by the test, and waits for its lobby.</summary>
    private PlayerSession bootToLobby(out Account account, Action<Account> setUp)
    {
        return bootToLobby(out account, "奖励车长", setUp);
    }

    [Fact]
    public void Job38_ATaskGoesToItsWindowAndItsRewardAndTheActivenessBoxAreTaken()
    {
        Account account;
        using (PlayerSession player = bootToLobby(out account, a => { }))
        {
            player.Click(HuoDong + "BtnDailyTask");
            waitForText(player, Tasks + "TaskStats/LabelFinishedNum", "今日已完成0/3个任务");
            string exchange = rowOf(player, TaskRows, "Description/LabelTaskDes", "兑换一次金币");
            waitForText(player, exchange + "Progresss/ProgressBar/LabelCount", "0/1");
            waitForText(player, Tasks + "TaskStats/TaskList/Grid/Box1/LabelNoFinish", "未达成");

            // The task's go button opens the coin exchange; a free exchange counts for the task.
            waitForText(player, exchange + "Progresss/BtnReceive/Label", "前往");
            player.Click(exchange + "Progresss/BtnReceive");
            player.Click("ExchangeCoinWindow/Window/BtnFreeExchange");
            // The exchange also reaches the first step of the coin achievement: its tip pops up.
            waitForText(player, "AchievementTipWindow/Window/LabelTitle", "金币达人");
            waitForText(player, "AchievementTipWindow/Window/LabelCondition", "兑换金币1次");
            player.Click(Awards + "BtnOK");
            player.Click("ExchangeCoinWindow/Window/BtnClose");

            waitForText(player, Tasks + "TaskStats/LabelFinishedNum", "今日已完成1/3个任务");
            exchange = rowOf(player, TaskRows, "Description/LabelTaskDes", "兑换一次金币");
            waitForText(player, exchange + "Progresss/ProgressBar/LabelCount", "1/1");
            waitForText(player, exchange + "Progresss/BtnReceive/Label", "获得奖励");
            player.Click(exchange + "Progresss/BtnReceive");
            waitForText(player, Awards + "Grid/Param(Clone)/Animation/LabelValue", "10");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "210");
            player.Click(Awards + "BtnOK");
            exchange = rowOf(player, TaskRows, "Description/LabelTaskDes", "兑换一次金币");
            waitForText(player, exchange + "Progresss/BtnReceive/Label", "已领取");

            // One task finished: the first activeness box (500 coins) is taken, the second waits for three.
            player.Click(Tasks + "TaskStats/TaskList/Grid/Box1/BtnOK");
            waitForText(player, Awards + "Grid/Param(Clone)/Animation/LabelValue", "500");
            waitForText(player, TopBar + "MoneyInfo/LabelMoneyValue", "21600");
            player.Click(Awards + "BtnOK");
            waitForText(player, Tasks + "TaskStats/TaskList/Grid/Box1/LabelNoFinish", "已领取");
            waitForText(player, Tasks + "TaskStats/TaskList/Grid/Box2/LabelNoFinish", "未达成");
        }
        Assert.Equal(new[] { ExchangeTask, FirstBox }, account.DailyTasksReceived);
        Assert.Equal(210, account.Diamond);
        Assert.Equal(1, account.AchievementProgress[3]);
    }

    [Fact]
    public void Job38_AGoButtonOfAModeTellsWhyTheModeCannotBeEntered()
    {
        // The flag match's activity runs in the one of the two day windows that is farther from now:
        // a server of the data with that activity row (the data is read at its start).
        DateTime now = DateTime.Now;
        int timeID = now.Hour >= 9 && now.Hour < 16 ? 3 : 1;
        string openTime = timeID == 1 ? "开放时间： 12:00-14:00" : "开放时间： 18:00-20:00";
        string data = Path.Combine(Path.GetTempPath(), "tank-data-" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(AppContext.BaseDirectory, "data");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        string baseData = Path.Combine(data, "GameBaseData.txt");
        List<string> lines = File.ReadAllLines(baseData).ToList();
        lines.Insert(lines.IndexOf("[t_activity_templete]") + 2, "90\t夺旗战\t\t" + timeID + "\t\t\t\t\t0\t1\t" + (int)AvtivityGroupType.GetFlagActity + "\t\t\t0\t0");
        File.WriteAllLines(baseData, lines);
        _server.Stop();
        _server = new GameServer(data);
        _server.Log = message => { };
        _server.Start(0, 0);

        Account account;
        using (PlayerSession player = bootToLobby(out account, a => { }))
        {
            // Under the three wins of the newbie protection no mode is entered.
            player.Click(HuoDong + "BtnDailyTask");
            string flag = rowOf(player, TaskRows, "Description/LabelTaskDes", "赢得1场夺旗战");
            player.Click(flag + "Progresss/BtnReceive");
            waitForText(player, Dialog + "LblContent", "[33CCFF]新手保护期间不能加入该模式战斗[-]");
            player.Click(Dialog + "BtnOK");
            player.Click(Tasks + "BtnClose");

            // Three wins: the flag match wants level 3.
            account.Record.Wins = 3;
            sessionOf(account).Send(FID.ScBattleWinNum, sessionOf(account).Reply().WriteInt(account.Record.Wins).WriteInt(account.BattlesJoined));
            player.Do("wait 1");
            player.Click(HuoDong + "BtnDailyTask");
            flag = rowOf(player, TaskRows, "Description/LabelTaskDes", "赢得1场夺旗战");
            player.Click(flag + "Progresss/BtnReceive");
            waitForText(player, Dialog + "LblContent", "[33CCFF]等级达到3级开启[-]");
            player.Click(Dialog + "BtnOK");
            player.Click(Tasks + "BtnClose");

            // Level 3: the mode is closed now and tells its open time.
            account.Level = 3;
            PlayerDataMessages.SendAttributeUpdate(sessionOf(account), PlayerAttributeType.Level);
            waitForText(player, TopBar + "PlayerInfo/Level/LabelLevel", "LV.3");
            player.Click(HuoDong + "BtnDailyTask");
            flag = rowOf(player, TaskRows, "Description/LabelTaskDes", "赢得1场夺旗战");
            player.Click(flag + "Progresss/BtnReceive");
            waitForText(player, Dialog + "LblContent", "[33CCFF]" + openTime + "[-]");
        }
    }

    [Fact]
    public void Job39_AnAchievementsStepsAreTakenOneAfterTheOther()
    {
        // Ten battles won: both steps of the first chain are reached.
        Account account;
        using (PlayerSession player = bootToLobby(out account, a => a.AchievementProgress[1] = 10))
        {
            player.Click(HuoDong + "BtnDailyTask");
            player.Click(Tasks + "Tabs/BtnTab2");
            string first = rowOf(player, Achievements, "LabelTaskName", "初出茅庐");
            waitForText(player, first + "Progresss/ProgressBar/LabelCount", "10/1");
            string coins = rowOf(player, Achievements, "LabelTaskName", "金币达人");
            Assert.DoesNotContain(player.Screen(), l => l.StartsWith("button ") && l.EndsWith(coins + "BtnReceive"));
            player.Click(first + "BtnReceive");
            waitForText(player, Awards + "Grid/Param(Clone)/Animation/LabelValue", "10");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "210");
            player.Click(Awards + "BtnOK");

            // The chain's next step takes its place, reached too; once taken the chain is done.
            string second = rowOf(player, Achievements, "LabelTaskName", "身经百战");
            waitForText(player, second + "Description/LabelTaskDes", "赢得10场战斗");
            player.Click(second + "BtnReceive");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "260");
            player.Click(Awards + "BtnOK");
            player.WaitFor(screen => !screen.Any(l => l.Contains("身经百战")) && screen.Any(l => l.EndsWith("LabelTaskName = 坦克收藏家")));
        }
        Assert.Equal(new[] { 1, 2 }, account.AchievementsReceived);
    }

    /// <summary>
    /// Job 40: the day's login award, not taken, opens by itself at login; it is
    /// taken once.
    /// </summary>
    [Fact]
    public void Job40_TheDailyLoginAwardOfTheNextDayOpensAtLoginAndIsTakenOnce()
    {
        // Yesterday's login took the award of day 1 (1000 coins): today is day 2 of the round, 2000 coins.
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "奖励车长");
        account.DailyAwardsTaken = 1;
        account.LastLoginDate = DateTime.Today.AddDays(-1);
        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            waitForText(player, DailyAwards + "Grid/Param(Clone)[2]/LabelDays", "第2天", 90);
            waitForText(player, DailyAwards + "Grid/Param(Clone)[2]/AwardsDes/LabelMoney", "2000");
            waitForText(player, DailyAwards + "Grid/Param(Clone)[3]/AwardsDes/LabelMoney", "10");
            waitForText(player, DailyAwards + "BtnReceive/Label", "领取");
            player.Click(DailyAwards + "BtnReceive");
            waitForText(player, Awards + "Grid/Param(Clone)/Animation/LabelValue", "2000");
            waitForText(player, TopBar + "MoneyInfo/LabelMoneyValue", "22000");
            player.Click(Awards + "BtnOK");

            // Closing the awards leaves the window; opened again, today's award is taken.
            player.WaitFor(screen => !screen.Any(l => l.Contains(DailyAwards)));
            player.Click(HuoDong + "BtnDailyAwards");
            waitForText(player, DailyAwards + "BtnReceive/Label", "已领取");
        }
        Assert.Equal(2, account.DailyAwardsTaken);
        Assert.True(account.DailyAwardTakenToday);
    }

    [Fact]
    public void Job41_TheSevenDayLoginAwardOfTodayIsTaken()
    {
        // The third day of login, the first two awards taken.
        Account account;
        using (PlayerSession player = bootToLobby(out account, a =>
        {
            a.LoginDays = 3;
            a.SevenLoginReceivedDay = 2;
        }))
        {
            player.Click(HuoDong + "BtnSevenLogin");
            waitForText(player, SevenLogin + "CurReceivedAward/Label", "第3天  礼包内容");
            waitForText(player, SevenLogin + "CurReceivedAward/Grid/Param(Clone)/Label", "3000");
            waitForText(player, SevenLogin + "CurReceivedAward/Grid/Param(Clone)[3]/Label", "3");
            waitForText(player, SevenLogin + "CurReceivedAward/Sprite/BtnReceive/LblReceive", "领取");
            player.Click(SevenLogin + "CurReceivedAward/Sprite/BtnReceive");
            waitForText(player, Awards + "Grid/Param(Clone)/Animation/LabelValue", "3000");
            waitForText(player, TopBar + "MoneyInfo/LabelMoneyValue", "23000");
            waitForText(player, TopBar + "DiamondInfo/LabelDiamondValue", "230");
            waitForText(player, SevenLogin + "CurReceivedAward/Sprite/BtnReceive/LblReceive", "已领取");
            player.Click(Awards + "BtnOK");

            // Tomorrow's award is shown, not yet to take.
            player.Click(SevenLogin + "transDayContainer/transDay4/BG");
            waitForText(player, SevenLogin + "CurReceivedAward/Label", "第4天  礼包内容");
            waitForText(player, SevenLogin + "CurReceivedAward/Sprite/BtnReceive/LblReceive", "未领取");
        }
        Assert.Equal(3, account.SevenLoginReceivedDay);
        Assert.Equal(3, account.Props[1001]);
    }

    [Fact]
    public void RewardsTheAccountHasNotReachedOrHasTakenAreRefused()
    {
        Account account = veteran("奖励车长");
        account.LastLoginDate = DateTime.Today;
        account.LoginDays = 2;
        account.DailyAwardTakenToday = false;
        account.DailyTaskProgress[ExchangeTask] = 1;
        account.AchievementProgress[3] = 1;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);

            // Daily tasks: one not finished, the second box (three tasks) not reached; a finished one once.
            Assert.Equal(ShopMessages.ErrorRewardNotReached, refusal(stream, FID.CsDailyTasksReward, FlagTask, FID.ScDailyTasksRewardReturn));
            Assert.Equal(ShopMessages.ErrorRewardNotReached, refusal(stream, FID.CsDailyTasksReward, SecondBox, FID.ScDailyTasksRewardReturn));
            send(stream, FID.CsDailyTasksReward, w => w.Write(ExchangeTask));
            Assert.Equal(new[] { 1, ExchangeTask }, ints(reply(stream, FID.ScDailyTasksRewardReturn), 2));
            Assert.Equal(ShopMessages.ErrorRewardTaken, refusal(stream, FID.CsDailyTasksReward, ExchangeTask, FID.ScDailyTasksRewardReturn));

            // Achievements: the second step before the first, a step not reached, a taken step.
            Assert.Equal(ShopMessages.ErrorRewardNotReached, refusal(stream, FID.CsReceiveAchievementReward, 5, FID.ScOnRecevieAchievementReward));
            Assert.Equal(ShopMessages.ErrorRewardNotReached, refusal(stream, FID.CsReceiveAchievementReward, 1, FID.ScOnRecevieAchievementReward));
            send(stream, FID.CsReceiveAchievementReward, w => w.Write(4));
            Assert.Equal(new[] { 1, 4, 5, 1 }, ints(reply(stream, FID.ScOnRecevieAchievementReward), 4));
            Assert.Equal(ShopMessages.ErrorRewardTaken, refusal(stream, FID.CsReceiveAchievementReward, 4, FID.ScOnRecevieAchievementReward));

            // Seven-day login on day 2: day 3 not reached; day 2 once.
            Assert.Equal(ShopMessages.ErrorRewardNotReached, refusal(stream, FID.CsGetSevenLogionReward, 3, FID.ScGetSevenLogionReward));
            send(stream, FID.CsGetSevenLogionReward, w => w.Write(2));
            Assert.Equal(1, reply(stream, FID.ScGetSevenLogionReward).ReadInt());
            Assert.Equal(ShopMessages.ErrorRewardTaken, refusal(stream, FID.CsGetSevenLogionReward, 2, FID.ScGetSevenLogionReward));

            // The daily login award once a day.
            send(stream, FID.CsReceiveDailyAwards, w => { });
            Assert.Equal(new[] { 1, 1000, 1 }, ints(reply(stream, FID.ScReceiveDailyAwards), 3));
            send(stream, FID.CsReceiveDailyAwards, w => { });
            Assert.Equal(ShopMessages.ErrorRewardTaken, reply(stream, FID.ScShowSystemMessage).ReadInt());
        }
        Assert.Equal(new[] { ExchangeTask }, account.DailyTasksReceived);
        Assert.Equal(new[] { 4 }, account.AchievementsReceived);
        Assert.Equal(2, account.SevenLoginReceivedDay);
        Assert.Equal(LoginMessages.NewRoleDiamond + 10 + 20 + 20, account.Diamond);
        Assert.Equal(LoginMessages.NewRoleCoin + 2000 + 1000, account.Coin);

        // A new day starts the day's tasks afresh, and the next login award waits.
        account.CountLoginDay(DateTime.Today.AddDays(1));
        Assert.Empty(account.DailyTasksReceived);
        Assert.False(account.DailyAwardTakenToday);
    }

    /// <summary>Sends a claim of the id and returns the refusal's error code; its reply says not done (0).</summary>
    private static int refusal(NetworkStream stream, ushort requestID, int id, ushort replyID)
    {
        send(stream, requestID, w => w.Write(id));
        int error = reply(stream, FID.ScShowSystemMessage).ReadInt();
        Assert.Equal(0, reply(stream, replyID).ReadInt());
        return error;
    }
}
