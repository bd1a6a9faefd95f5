using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 65 and 67 from the start: the battle's destructible scene items (a shell breaks an oil drum
/// whose blast hurts the tanks near it) and capturing the flag of a GetFlag battle, driven through
/// stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class BattleSceneTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string ZhanQi = Hub + "BattleStatsUI/ZhanQi/";
    private const string MovePad = Hub + "TankMoveController/Collider";

    /// <summary>
    /// Job 65: the quick-start battle on 沙漠要塞 stands the map's items; the player's shell breaks
    /// the oil drum before its tank, and the drum's blast takes HP from its tank by the distance.
    /// </summary>
    [Fact]
    public void Job65_AShellBreaksTheOilDrumWhoseBlastHurtsTheTankNearIt()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        string dataPath = newDataPath();
        Account own = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            quickStartToBattle(player);
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);
            Assert.Equal(new[] { 6511, 6512, 6513, 6514 }, BattleSceneMessages.SceneOf(battle).Items);

            player.Do("swipe " + Hub + "AttackControlsUI/Bg/SkillContainer/BtnCommonAttack 0 0");
            string hp = player.WaitFor(s => !shows(s, Hub + "OwnBloodBar/LabelExpValue", "1800 / 1800")).First(l => l.Contains(Hub + "OwnBloodBar/LabelExpValue = "));
            Assert.EndsWith("OwnBloodBar/LabelExpValue = " + battle.Find(own.Uid).HP + " / 1800", hp);
            Assert.InRange(battle.Find(own.Uid).HP, 1200, 1799);
            Assert.Equal(new[] { 6512, 6513, 6514 }, BattleSceneMessages.SceneOf(battle).Items);
        }
    }

    /// <summary>
    /// Job 65, two drums broken at once: the server's log of the player's hit of 6511 holds that hit
    /// 2 s while a second player of the battle (a raw connection) breaks 6514. The first hit's
    /// messages reach the game before the second's list of items left, which no longer has 6511, so
    /// the game sets off 6511 and reports its blast instead of throwing at a drum already gone.
    /// </summary>
    [Fact]
    public void Job65_TwoDrumsBrokenAtOnceReachTheGameInTheOrderTheyBroke()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        string dataPath = newDataPath();
        Account own = makeFighter(dataPath, "甲车长", 201);
        Account other = veteran("乙车长");
        using (PlayerSession player = bootToLobby(dataPath))
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            quickStartToBattle(player);
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);
            lock (battle.Lock)
            {
                battle.Fighters.Add(new Fighter { Uid = other.Uid, Account = other, TankID = 101, Team = 2 });
            }
            NetworkStream stream = login(client, other);
            Action<string> log = _server.Log;
            _server.Log = message =>
            {
                log(message);
                if (message == "battle " + battle.ID + ": item 6511 broken by " + own.Uid)
                {
                    send(stream, FID.CsHitItem, w => { w.Write("shot1"); w.Write(6514); });
                    Thread.Sleep(2000);
                }
            };

            player.Do("swipe " + Hub + "AttackControlsUI/Bg/SkillContainer/BtnCommonAttack 0 0");
            bool isExploded = SpinWait.SpinUntil(() => { lock (_serverLog) { return _serverLog.Any(l => l.StartsWith("battle " + battle.ID + ": item 6511 exploded")); } }, 20000);
            Assert.DoesNotContain("NullReferenceException", gameLog(player));
            Assert.True(isExploded);
        }
    }

    /// <summary>
    /// Job 65's rules on the server: only a standing item breaks (a second hit and an item of another
    /// map are refused); only the player whose shell broke an exploding item reports its blast, once;
    /// the blast hurts less the farther a tank is, none past the item's radius, and destroys a tank
    /// whose HP it takes (ScUserDeath); a breaking (not exploding) item has no blast.
    /// </summary>
    [Fact]
    public void OnlyStandingItemsBreakAndOnlyTheirBreakerReportsTheBlast()
    {
        Account shooter = veteran("甲车长");
        Account other = veteran("乙车长");
        t_map_templete map = _server.BaseData.t_map_templete_List.First(m => m.id == 1);
        List<Fighter> fighters = new List<Fighter>
        {
            new Fighter { Uid = shooter.Uid, Account = shooter, TankID = 201, Team = 1 },
            new Fighter { Uid = other.Uid, Account = other, TankID = 101, Team = 2 },
            new Fighter { Uid = 900000100, TankID = 101, Team = 2 },
        };
        Battle battle = BattleMessages.StartBattle(_server, 77, map, MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode, (PVEDifficultyLevel)0, fighters);
        BattleSceneMessages.SceneOf(battle).Items.AddRange(BattleSceneMessages.MapItems(_server, 1));
        battle.Find(900000100).HP = 100;
        using (TcpClient shooterClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient otherClient = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream shooterStream = login(shooterClient, shooter);
            NetworkStream otherStream = login(otherClient, other);

            send(shooterStream, FID.CsHitItem, w => { w.Write("shot1"); w.Write(6511); });
            RequestReader hit = reply(otherStream, FID.ScHitItem);
            Assert.Equal(6511, hit.ReadInt());
            Assert.Equal(shooter.Uid, hit.ReadLong());
            RequestReader left = reply(otherStream, FID.ScGetBattleSceneItems);
            Assert.Equal(new[] { 6512, 6513, 6514 }, ints(left, left.ReadByte()));
            reply(shooterStream, FID.ScGetBattleSceneItems);

            send(otherStream, FID.CsHitItem, w => { w.Write("shot2"); w.Write(6511); });
            send(otherStream, FID.CsHitItem, w => { w.Write("shot3"); w.Write(6521); });
            send(otherStream, FID.CsItemExplode, w => { w.Write(6511); w.Write(1); w.Write(shooter.Uid); w.Write(1); w.Write(0f); });
            send(shooterStream, FID.CsItemExplode, w =>
            {
                w.Write(6511);
                w.Write(4);
                w.Write(shooter.Uid); w.Write(1); w.Write(5f);
                w.Write(other.Uid); w.Write(1); w.Write(15f);
                w.Write(900000100L); w.Write(1); w.Write(2f);
                w.Write(other.Uid); w.Write(1); w.Write(25f);
            });
            RequestReader hurt = reply(otherStream, FID.ScUserHit);
            Assert.Equal(shooter.Uid, hurt.ReadLong());
            Assert.Equal(3, hurt.ReadInt());
            Assert.Equal(new long[] { shooter.Uid, 1800 - 450, 450 }, new long[] { hurt.ReadLong(), hurt.ReadInt(), hurt.ReadInt() });
            hurt.ReadByte();
            Assert.Equal(new long[] { other.Uid, 1200 - 150, 150 }, new long[] { hurt.ReadLong(), hurt.ReadInt(), hurt.ReadInt() });
            hurt.ReadByte();
            Assert.Equal(new long[] { 900000100, 0, 100 }, new long[] { hurt.ReadLong(), hurt.ReadInt(), hurt.ReadInt() });
            RequestReader death = reply(otherStream, FID.ScUserDeath);
            Assert.Equal(new[] { shooter.Uid, 900000100L }, new[] { death.ReadLong(), death.ReadLong() });

            send(shooterStream, FID.CsHitItem, w => { w.Write("shot4"); w.Write(6512); });
            reply(shooterStream, FID.ScGetBattleSceneItems);
            send(shooterStream, FID.CsItemExplode, w => { w.Write(6512); w.Write(1); w.Write(other.Uid); w.Write(1); w.Write(0f); });
            send(shooterStream, FID.CsItemExplode, w => { w.Write(6511); w.Write(1); w.Write(other.Uid); w.Write(1); w.Write(0f); });
            send(shooterStream, FID.CsHitItem, w => { w.Write("shot5"); w.Write(6513); });
            reply(shooterStream, FID.ScGetBattleSceneItems);
            Assert.Equal(1050, battle.Find(other.Uid).HP);
        }
        Assert.Equal(new[] { 6514 }, BattleSceneMessages.SceneOf(battle).Items);
        lock (_serverLog)
        {
            Assert.Contains("hit of item 6511 refused: not standing in battle 77", _serverLog);
            Assert.Contains("hit of item 6521 refused: not standing in battle 77", _serverLog);
            Assert.Equal(1, _serverLog.Count(l => l == "blast of item 6511 refused: not set off by " + other.Uid));
            Assert.Equal(1, _serverLog.Count(l => l == "blast of item 6511 refused: not set off by " + shooter.Uid));
            Assert.Contains("blast of item 6512 refused: not set off by " + shooter.Uid, _serverLog);
        }
    }

    /// <summary>
    /// Job 67: a 夺旗战 room's leader starts matching and fights on 雪原; driving into the flag's
    /// radius makes the server start the side's occupation, whose progress the screen shows rising;
    /// driving out pauses it, the server keeping the progress held.
    /// </summary>
    [Fact]
    public void Job67_DrivingIntoTheFlagAreaOccupiesItAndLeavingPausesTheProgress()
    {
        Account own;
        using (PlayerSession player = intoTheFlagArea(out own))
        {
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);
            player.Do("wait 4");
            Assert.Matches("^我方占领:[1-9][0-9]?%$", player.WaitForLabel(ZhanQi + "GreenCenter/Progress/value"));
            Assert.True(shows(player.Screen(), ZhanQi + "Red/Progress/value", "0%"));
            Assert.Equal(OccupyState.BeginOccupy, BattleSceneMessages.SceneOf(battle).Sides[0].State);

            player.Do("swipe " + MovePad + " 0 -100 4");
            player.WaitFor(s => !shows(s, ZhanQi + "GreenCenter/Progress/value"));
            FlagSide side = BattleSceneMessages.SceneOf(battle).Sides[0];
            Assert.Equal(OccupyState.PauseOccupy, side.State);
            Assert.InRange(side.Progress, 3000, 29999);
            int shown = int.Parse(player.WaitForLabel(ZhanQi + "Green/Progress/value").TrimEnd('%'));
            // The bar keeps the value its last frame drew before the pause came, by the game's
            // estimate of the server's clock: a slow machine's frames and trips put it a little
            // either side of the server's.
            Assert.InRange(shown, side.Progress * 100 / 30000 - 4, side.Progress * 100 / 30000 + 4);
        }
    }

    /// <summary>
    /// Job 67: with the side that completes the flag's occupation (battle_flag_win, here 5 s) the
    /// battle ends: the player alone in the flag area sees its side's occupation and then its
    /// victory, and the server ends the battle with its side's win; the player with a kill is the
    /// MVP, and its total coin counts the MVP's coin.
    /// </summary>
    [Fact]
    public void Job67_TheSideThatTakesTheFlagWins()
    {
        _server.Stop();
        startServer(dataCopy("battle_flag_win\t30000", "battle_flag_win\t5000"));
        Account own;
        using (PlayerSession player = intoTheFlagArea(out own))
        {
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);
            battle.Find(own.Uid).Kills = 1;
            waitForText(player, Hub + "AwardsWindow/EndPanel/LabelTitle", "胜利", 30);
            Assert.Equal(OccupyState.OccupySuccess, BattleSceneMessages.SceneOf(battle).Sides[0].State);
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l == "battle " + battle.ID + " ended: side " + battle.Find(own.Uid).Team + " won");
            }

            // The total coin counts the MVP's coin with the other rows shown.
            string earnings = Hub + "AwardsWindow/WindowDuoQi/BattleResault/Grid/";
            List<string> awards = player.WaitFor(s => shows(s, earnings + "TotalEarning/LabelDiamond"), 30);
            Func<string, int> coin = row => awards.Where(l => shows(new List<string> { l }, earnings + row + "/LabelDiamond"))
                .Select(l => int.Parse(l.Substring(l.IndexOf(" = ") + 3))).DefaultIfEmpty(0).First();
            Assert.Equal(100, coin("MvpEarning"));
            Assert.Equal(coin("NormalEarning") + coin("BattleEarning") + coin("MvpEarning") + coin("VipEarning"), coin("TotalEarning"));
        }
    }

    /// <summary>
    /// A 夺旗战 room's leader (甲, the robots kept still) starts matching and fights on 雪原, its
    /// side's bar at 0%; driven forward in short pushes until the side's occupation shows, as a
    /// player stops once inside (a slow machine's frames move the tank less in a fixed time).
    /// </summary>
    private PlayerSession intoTheFlagArea(out Account own)
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        string dataPath = newDataPath();
        own = makeFighter(dataPath, "甲车长", 201);
        PlayerSession player = bootToLobby(dataPath);
        player.Click("MatchMenu/BtnSelectMode");
        player.Click(modeCard(player, "夺旗战") + "/BtnEnter");
        player.Click("TeamMatch2/Window/CurUser/BtnReady");
        Assert.Equal("夺旗战", player.WaitForLabel(ZhanQi + "LblModelTitle", 90));
        Assert.True(shows(player.Screen(), ZhanQi + "Green/Progress/value", "0%"));
        Assert.Equal(2, BattleMessages.BattleOf(_server, own.Uid).MapID);
        for (int push = 0; push < 16 && !shows(player.Screen(), ZhanQi + "GreenCenter/Progress/value"); push++)
        {
            player.Do("swipe " + MovePad + " 0 100 0.5");
        }
        waitForText(player, ZhanQi + "GreenCenter/Progress/value", null);
        return player;
    }

    /// <summary>
    /// Job 67's rules on the server: a side alone in the area holds it, its success time when its
    /// progress would reach battle_flag_win; an enemy coming in pauses it (progress kept by the
    /// server's clock); the side left alone holds it, and one reaching battle_flag_win has occupied
    /// it. Outside a GetFlag battle the state is not kept.
    /// </summary>
    [Fact]
    public void ASideAloneGainsProgressByTheClockAndAnEnemyPausesIt()
    {
        DateTime now = new DateTime(2026, 1, 5, 12, 0, 0);
        _server.Clock = () => now;
        Account first = veteran("甲车长");
        Account second = veteran("乙车长");
        t_map_templete map = _server.BaseData.t_map_templete_List.First(m => m.id == 2);
        Battle battle = BattleMessages.StartBattle(_server, 78, map, MatchMode.GetFlagMatch, PlayModeType.PVPPlayMode, (PVEDifficultyLevel)0, new List<Fighter>
        {
            new Fighter { Uid = first.Uid, Account = first, TankID = 201, Team = 1 },
            new Fighter { Uid = second.Uid, Account = second, TankID = 101, Team = 2 },
        });
        using (TcpClient firstClient = new TcpClient("127.0.0.1", _server.Port))
        using (TcpClient secondClient = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream firstStream = login(firstClient, first);
            NetworkStream secondStream = login(secondClient, second);

            send(firstStream, FID.CsOccupyStateChanged, w => w.Write(true));
            Assert.Equal(new[] { "1 BeginOccupy 0 30000", "2 None 0 0" }, occupation(firstStream, secondStream, now));
            now = now.AddSeconds(10);
            send(secondStream, FID.CsOccupyStateChanged, w => w.Write(true));
            Assert.Equal(new[] { "1 PauseOccupy 10000 0", "2 None 0 0" }, occupation(firstStream, secondStream, now));
            now = now.AddSeconds(5);
            send(firstStream, FID.CsOccupyStateChanged, w => w.Write(false));
            Assert.Equal(new[] { "1 PauseOccupy 10000 0", "2 BeginOccupy 0 30000" }, occupation(firstStream, secondStream, now));
            now = now.AddSeconds(30);
            send(secondStream, FID.CsOccupyStateChanged, w => w.Write(true));
            Assert.Equal(new[] { "1 PauseOccupy 10000 0", "2 OccupySuccess 30000 0" }, occupation(firstStream, secondStream, now));
        }

        Account third = veteran("丙车长");
        Battle zaoYu = BattleMessages.StartBattle(_server, 79, map, MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode, (PVEDifficultyLevel)0, new List<Fighter>
        {
            new Fighter { Uid = third.Uid, Account = third, TankID = 201, Team = 1 },
        });
        BattleSceneMessages.SceneOf(zaoYu).Items.AddRange(BattleSceneMessages.MapItems(_server, 2));
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, third);
            send(stream, FID.CsOccupyStateChanged, w => w.Write(true));
            send(stream, FID.CsHitItem, w => { w.Write("shot"); w.Write(6521); });
            reply(stream, FID.ScHitItem);
        }
        Assert.Empty(BattleSceneMessages.SceneOf(zaoYu).InFlagArea);
    }

    /// <summary>The ScOccupyStateChanged both players get, its sides as "team state progress ms-to-success".</summary>
    private static string[] occupation(NetworkStream firstStream, NetworkStream secondStream, DateTime now)
    {
        string[] sides = occupation(reply(firstStream, FID.ScOccupyStateChanged), now);
        Assert.Equal(sides, occupation(reply(secondStream, FID.ScOccupyStateChanged), now));
        return sides;
    }

    private static string[] occupation(RequestReader reader, DateTime now)
    {
        string[] sides = new string[2];
        for (int i = 0; i < 2; i++)
        {
            byte team = reader.ReadByte();
            OccupyState state = (OccupyState)reader.ReadByte();
            long successIn = reader.ReadLong() - new DateTimeOffset(now).ToUnixTimeMilliseconds();
            sides[i] = team + " " + state + " " + reader.ReadInt() + " " + successIn;
        }
        return sides;
    }
}
