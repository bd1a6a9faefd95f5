using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 71-72 from the start: the server's robots driven toward their enemies, and the Guard Glory
/// battle (the base, the waves, monster kills and the end), driven through stubs/Player against
/// the server stand-in on free loopback ports; then the robot brain's and the waves' rules over a
/// raw connection.
/// </summary>
public class BattleRobotTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string DefendGlory = Hub + "BattleStatsUI/DefendGlory/";

    /// <summary>The enemy robots' blood bars on screen (the own side's four robots are always in view).</summary>
    private static int enemyBars(List<string> screen)
    {
        return screen.Count(l => l.StartsWith("label  ") && l.Contains("/LabelPlayerName = 机器人")) - 4;
    }

    /// <summary>The aim's distance label as a number of metres (0 when blank or off screen).</summary>
    private static int aimDistance(List<string> screen)
    {
        string end = Hub + "Aim/SpriteAimFrameLeft/LabelDistance = ";
        string line = screen.FirstOrDefault(l => l.StartsWith("label  ") && l.Contains(end) && l.EndsWith("米"));
        return line == null ? 0 : int.Parse(line.Substring(line.IndexOf(end) + end.Length).TrimEnd('米'));
    }

    /// <summary>
    /// Job 71: a quick-start battle whose sides start 300 apart, beyond the 150 a tank sees: the
    /// server drives the robots of both sides toward their nearest enemies, so the enemy robots'
    /// blood bars come into view and the aim's distance to the robot ahead shrinks; the server
    /// keeps the robots' places.
    /// </summary>
    [Fact]
    public void Job71_TheServersRobotsDriveIntoViewAndAim()
    {
        _server.Stop();
        startServer(dataWithDrumsAside());
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleMessages.BattlesOf(_server).SideGap = 300;
        // The robots set off a few seconds after the join, once the far aim has been read.
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 8;
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            quickStartToBattle(player);
            // The aim reads beyond the 150 a tank sees once the tank stands at its place (its first
            // frames may aim from elsewhere).
            List<string> screen = player.WaitFor(s => aimDistance(s) > 150);
            Assert.Equal(0, enemyBars(screen));
            int farDistance = aimDistance(screen);

            screen = player.WaitFor(s => enemyBars(s) > 0, 40);
            Battle battle = BattleMessages.BattleOf(_server, account.Uid);
            Fighter enemy = battle.Fighters.First(f => f.Team == 2 && shows(screen, "BloodBar_" + f.Uid + "/BloodInfo/LabelPlayerName", f.Name));
            Assert.True(shows(screen, "BloodBar_" + enemy.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue", enemy.HP + "/" + enemy.MaxHP));
            Assert.True(enemy.PosZ > 80 - 300 + 20, "robot at " + enemy.PosZ);
            player.WaitFor(s => aimDistance(s) > 0 && aimDistance(s) < farDistance - 20, 20);
        }
    }

    /// <summary>
    /// Jobs 72 and 70: a Guard Glory room made from the Guard Glory window (its maps downloaded first from
    /// the mode's card) goes into battle on the Guard Glory map: the base's health bar, the wave
    /// counter and the monsters of each wave coming into the battle; each monster killed pays its
    /// killer (20 coins times its wave, on screen and in the account), and once the last wave is
    /// killed the battle ends won: the record window lists the battle's tanks, then the awards
    /// panel shows the waves' and the kills' coins, and its continue button leads back to the room.
    /// </summary>
    [Fact]
    public void Job72_GuardGloryWavesComeAndTheirKillsPayUntilTheBattleIsWonAndLeftFromItsAwards()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 6, 12 };
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);
        int coin = account.Coin;
        using (PlayerSession player = bootToLobby(dataPath))
        {
            guardGloryBattle(player);
            waitForText(player, DefendGlory + "BaseHealthBar/Progress/LblCurHealth", "5000", 60);
            Assert.True(shows(player.Screen(), DefendGlory + "BaseHealthBar/LblBaseName", "基地"));
            waitForText(player, DefendGlory + "LblLevelProgress", "第1/2波");
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 怪物")) == 1, 20);
            waitForText(player, DefendGlory + "LblLevelProgress", "第2/2波", 20);
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 怪物")) == 3, 20);

            // The hits' kill (fire and hits are another job) reaches the server's monster kill.
            Battle battle = BattleMessages.BattleOf(_server, account.Uid);
            List<long> monsters = BattleRobotMessages.RobotsOf(battle).Monsters.OrderBy(m => m.Value).Select(m => m.Key).ToList();
            BattleRobotMessages.KillMonster(_server, battle, account.Uid, monsters[0]);
            waitForText(player, "WindowMessage/SceneAwards/Table/Param(Clone)/LabelCount", "20");
            BattleRobotMessages.KillMonster(_server, battle, account.Uid, monsters[1]);
            BattleRobotMessages.KillMonster(_server, battle, account.Uid, monsters[2]);
            waitForText(player, "WindowMessage/SceneAwards/Table/Param(Clone)/LabelCount", "100");
            waitForText(player, Hub + "AwardsWindow/EndPanel/LabelTitle", "胜利");
            Assert.Equal(coin + 100 + 2 * BattleRobotMessages.WaveCoin, account.Coin);
            waitForText(player, Hub + "BattleRankWindow/WindowDefendGlory/GridTeam/Param(Clone)/Table/PlayerName/LabelName", "甲车长");
            waitForText(player, Hub + "AwardsWindow/WindowDefendGlory/BattleResault/Grid/TotalEarning/LabelDiamond", (100 + 2 * BattleRobotMessages.WaveCoin).ToString(), 20);
            player.Click(Hub + "AwardsWindow/WindowDefendGlory/BtnContinue");
            waitForText(player, "TeamMatch2/Window/ModelInfo/LblModeTitle", "守卫荣耀", 60);
        }
    }

    /// <summary>
    /// From the lobby into a Guard Glory battle: the mode's maps downloaded from its card, a room
    /// made from the Guard Glory window (its difficulty's button tapped, if one is given) and readied.
    /// </summary>
    private static void guardGloryBattle(PlayerSession player, string difficultyButton = null)
    {
        player.Click("MatchMenu/BtnSelectMode");
        player.Click(modeCard(player, "守卫荣耀") + "/BottomBar/NoDownLoadTips/BtnDownLoad");
        player.Click("YesNoWindowController(Clone)/BtnNo");
        player.WaitFor(s => !s.Any(l => l.Contains("NoDownLoadTips/BtnDownLoad")));
        player.Do("key Escape");
        player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
        player.Click("Camera/GuardGloryTeamWindow/BtnCreateRoom");
        if (difficultyButton != null)
        {
            player.Click("TeamMatch2/Window/DifficultyLevelWindow/DifficultyLevel/" + difficultyButton);
        }
        player.Click("TeamMatch2/Window/CurUser/BtnReady");
    }

    /// <summary>
    /// Job 72: the leader sets the room to 中级 and starts at once (the difficulty's answer comes
    /// late, as over a network): the room's difficulty brings its waves (the first wave of 2
    /// monsters, Simple's of 1). The second wave's 猎豹 is built while the third wave, which has
    /// one too, is preloaded, and the game logs no error on it (a tank bundle unloaded
    /// by one monster's build while another load still waited for it threw).
    /// </summary>
    [Fact]
    public void Job72_TheRoomsDifficultyBringsItsWaves()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 6, 12, 60 };
        _answerDelays[FID.CsChangeMatchMode] = 500;
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            guardGloryBattle(player, "BtnMiddle");
            waitForText(player, DefendGlory + "LblLevelProgress", "第1/3波", 60);
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 怪物")) == 2, 20);
            waitForText(player, DefendGlory + "LblLevelProgress", "第2/3波", 20);
            player.WaitFor(s => s.Any(l => l.EndsWith("/LabelPlayerName = 怪物猎豹")), 20);
            Assert.DoesNotContain("[Exception]", gameLog(player));
        }
    }

    /// <summary>
    /// Job 72 from the shots: with the own side's robots out of the fight (dead on the server), the
    /// player drives toward the one monster of a Simple wave and fires: its shells' hits reach the
    /// server, whose kill and death messages take the monster out of the battle (logged as the
    /// player's kill, 20 coins), and the battle is won: the record lists the tanks left, the awards
    /// come and lead back to the room, and the game logs no error on the way.
    /// </summary>
    [Fact]
    public void Job72_TheMonstersShotDownWinTheBattleAndItsAwardsLeadBackToTheRoom()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 6 };
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            guardGloryBattle(player);
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 怪物")) == 1, 60);
            Battle battle = BattleMessages.BattleOf(_server, account.Uid);
            BattleRobots robots = BattleRobotMessages.RobotsOf(battle);
            Fighter monster = battle.Find(robots.Monsters.Keys.Single());
            lock (battle.Lock)
            {
                battle.Fighters.Where(f => f.IsRobot && f.Team == 1 && f.Uid != robots.DefenseBaseUid).ToList().ForEach(f => f.HP = 0);
                monster.HP = 200;
            }

            player.Do("swipe " + Hub + "TankMoveController/Collider 0 100 3");
            string title = Hub + "AwardsWindow/EndPanel/LabelTitle";
            for (int shot = 0; shot < 8 && !shows(player.Screen(), title, "胜利"); shot++)
            {
                player.Do("swipe " + Hub + "AttackControlsUI/Bg/SkillContainer/BtnCommonAttack 0 0");
                player.Do("wait 2.5");
            }
            waitForText(player, title, "胜利");
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.Contains(": " + account.Uid + " killed monster " + monster.Uid + " "));
            }
            waitForText(player, Hub + "BattleRankWindow/WindowDefendGlory/GridTeam/Param(Clone)/Table/PlayerName/LabelName", "甲车长");
            waitForText(player, Hub + "AwardsWindow/WindowDefendGlory/BattleResault/Grid/TotalEarning/LabelDiamond", (20 + BattleRobotMessages.WaveCoin).ToString(), 20);
            player.Click(Hub + "AwardsWindow/WindowDefendGlory/BtnContinue");
            waitForText(player, "TeamMatch2/Window/ModelInfo/LblModeTitle", "守卫荣耀", 60);
            Assert.DoesNotContain("[Exception]", gameLog(player));
        }
    }

    /// <summary>The number before the slash of a label's "N / M" or "N/M" text on screen (-1 when off screen).</summary>
    private static int shownValue(List<string> screen, string pathEnd)
    {
        string line = screen.FirstOrDefault(l => l.StartsWith("label  ") && l.Contains(pathEnd + " = "));
        return line == null ? -1 : int.Parse(line.Substring(line.IndexOf(pathEnd + " = ") + pathEnd.Length + 3).Split('/')[0].Trim());
    }

    /// <summary>
    /// Job 71: the robots of a quick-start battle whose sides start 60 apart drive into range and,
    /// once aimed, fire their main guns: a robot's shot takes the HP the server worked out (its
    /// hit logged with the HP left) off the player's own blood bar, and its shell is drawn (the
    /// game logs no error on it).
    /// </summary>
    [Fact]
    public void Job71_AnAimedRobotFiresAndHurtsThePlayer()
    {
        _server.Stop();
        startServer(dataWithDrumsAside());
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleMessages.BattlesOf(_server).SideGap = 60;
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            quickStartToBattle(player);
            string ownHP = Hub + "OwnBloodBar/LabelExpValue";
            waitForText(player, ownHP, "1800 / 1800");
            List<string> screen = player.WaitFor(s => shownValue(s, ownHP) >= 0 && shownValue(s, ownHP) < 1800, 40);
            int hp = shownValue(screen, ownHP);
            Battle battle = BattleMessages.BattleOf(_server, account.Uid);
            List<long> enemies = battle.Fighters.Where(f => f.Team == 2).Select(f => f.Uid).ToList();
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => enemies.Any(e => l.Contains(": " + e + " hit ")) && l.Contains(" " + account.Uid + " -") && l.Contains("(" + hp + " left)"));
            }
            Assert.DoesNotContain("[Exception]", gameLog(player));
        }
    }

    /// <summary>
    /// Job 72: the first wave's monsters of a Guard Glory battle drive to the defense base, the
    /// nearest of their enemies (the own side's robots kept out of the fight, dead on the server),
    /// and fire at it: the base's health bar falls from 5000 to the HP the server left it.
    /// </summary>
    [Fact]
    public void Job72_MonstersFireAtTheBaseAndItsHealthFalls()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 8 };
        string dataPath = newDataPath();
        Account account = makeFighter(dataPath, "甲车长", 201);
        account.DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            guardGloryBattle(player);
            string baseHP = DefendGlory + "BaseHealthBar/Progress/LblCurHealth";
            waitForText(player, baseHP, "5000", 60);
            Battle battle = BattleMessages.BattleOf(_server, account.Uid);
            lock (battle.Lock)
            {
                battle.Fighters.Where(f => f.IsRobot && f.Team == 1 && f.Uid != BattleRobotMessages.RobotsOf(battle).DefenseBaseUid).ToList().ForEach(f => f.HP = 0);
            }
            List<string> screen = player.WaitFor(s => shownValue(s, baseHP) >= 0 && shownValue(s, baseHP) < 5000, 40);
            int hp = shownValue(screen, baseHP);
            BattleRobots robots = BattleRobotMessages.RobotsOf(battle);
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => robots.Monsters.Keys.Any(m => l.Contains(": " + m + " hit ")) && l.Contains(" " + robots.DefenseBaseUid + " -") && l.Contains("(" + hp + " left)"));
            }
            Assert.True(shows(screen, DefendGlory + "BaseHealthBar/Progress/LblTotalHealth", "/5000"));
        }
    }

    /// <summary>A battle of the account (side 1, online on a raw connection) and a robot of tank 101 (side 2) 60 to its south.</summary>
    private Battle rawBattle(Account account, MatchMode mode, int mapID, PVEDifficultyLevel difficulty, bool isWithRobot)
    {
        BattleMessages.BattlesOf(_server).SideGap = 60;
        List<Fighter> fighters = new List<Fighter> { new Fighter { Uid = account.Uid, Account = account, Name = account.Name, Level = 5, TankID = 201, Team = 1 } };
        if (isWithRobot)
        {
            fighters.Add(new Fighter { Uid = 900000001, Name = "机器人1", Level = 5, TankID = 101, Team = 2 });
        }
        t_map_templete map = _server.BaseData.t_map_templete_List.First(m => m.id == mapID);
        Battle battle = BattleMessages.StartBattle(_server, 1, map, mode, PlayModeType.PVPPlayMode, difficulty, fighters);
        battle.Find(account.Uid).IsJoined = true;
        return battle;
    }

    /// <summary>
    /// Job 71's rules: a robot drives to a point inside its attack distance of the nearest enemy
    /// (speed in hundredths), stops there in the pose the server kept, and aims at it; aimed, it
    /// fires its common attack (100 damage plus its tank's 120 attack, less the 100 front armour
    /// of the tank facing it) and aims again after the shot; an enemy
    /// that moves out of range ends the aim and gets a new path; with the debug switch on the
    /// robots' server places come; a dead enemy leaves the robot standing.
    /// </summary>
    [Fact]
    public void Job71_ARobotDrivesIntoRangeStopsAimsAndFollows()
    {
        BattleRobotMessages.SettingsOf(_server).TickSeconds = 0.1;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 0;
        Account account = veteran("甲车长");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            Battle battle = rawBattle(account, MatchMode.ZaoYuMatch, 1, PVEDifficultyLevel.None, true);
            Fighter own = battle.Find(account.Uid);
            Fighter robot = battle.Find(900000001);
            BattleRobotMessages.Begin(_server, battle);

            RequestReader move = reply(stream, FID.ScRobotMove);
            Assert.Equal(robot.Uid, move.ReadLong());
            Assert.Equal(900, move.ReadInt());
            Assert.Equal(1, move.ReadByte());
            Assert.Equal(new[] { 0f, 80 - 32f }, new[] { move.ReadFloat(), move.ReadFloat() });

            RequestReader stop = reply(stream, FID.ScRobotStopMove);
            Assert.Equal(robot.Uid, stop.ReadLong());
            float[] pose = Enumerable.Range(0, 6).Select(i => stop.ReadFloat()).ToArray();
            Assert.InRange(pose[1], 80 - 40f, 48f);
            Assert.Equal(new[] { 0f, pose[1], 0f, pose[1] + 1000, 0f, 80f }, pose);
            RequestReader aim = reply(stream, FID.ScRobotFollowAimTarget);
            Assert.Equal(new[] { robot.Uid, account.Uid }, new[] { aim.ReadLong(), aim.ReadLong() });
            Assert.Equal(pose[1], robot.PosZ);

            RequestReader shot = reply(stream, FID.ScUserFire);
            Assert.Equal(new[] { 0f, 1, pose[1], 0f, 1, 80f }, Enumerable.Range(0, 6).Select(i => shot.ReadFloat()).ToArray());
            Assert.Equal(0, shot.ReadByte());
            Assert.Equal(150, shot.ReadInt());
            shot.ReadString();
            Assert.Equal(robot.Uid, shot.ReadLong());
            RequestReader hit = reply(stream, FID.ScUserHit);
            Assert.Equal(robot.Uid, hit.ReadLong());
            Assert.Equal(1, hit.ReadInt());
            Assert.Equal(account.Uid, hit.ReadLong());
            Assert.Equal(new[] { 1800 - 120, 120 }, ints(hit, 2));
            Assert.Equal(robot.Uid, reply(stream, FID.ScRobotFollowAimTarget).ReadLong());
            lock (battle.Lock)
            {
                own.HP = 100000;
            }

            send(stream, FID.CsSetShowRobotPosEnable, w => w.Write((byte)1));
            RequestReader places = reply(stream, FID.ScShowRobotPos);
            Assert.Equal(1, places.ReadInt());
            Assert.Equal(robot.Uid, places.ReadLong());
            Assert.Equal(new[] { 0f, pose[1] }, new[] { places.ReadFloat(), places.ReadFloat() });

            lock (battle.Lock)
            {
                own.PosZ = 200;
            }
            Assert.Equal(robot.Uid, reply(stream, FID.ScRobotStopFollowAimTarget).ReadLong());
            move = reply(stream, FID.ScRobotMove);
            move.ReadLong();
            move.ReadInt();
            move.ReadByte();
            Assert.Equal(new[] { 0f, 168f }, new[] { move.ReadFloat(), move.ReadFloat() });

            lock (battle.Lock)
            {
                own.HP = 0;
            }
            stop = reply(stream, FID.ScRobotStopMove);
            stop.ReadLong();
            stop.ReadFloat();
            float stoppedZ = stop.ReadFloat();
            Assert.InRange(stoppedZ, pose[1], 168f);
            Assert.Equal(stoppedZ, robot.PosZ);
        }
    }

    /// <summary>
    /// Job 72's rules: a Guard Glory battle gets its base (inserted as a DefenseBase on the map's
    /// flag place) and its wave times; a wave brings its number of monsters plus one for each
    /// difficulty above Simple, announced ahead; only a monster's kill pays; a destroyed base
    /// loses the battle, paying only the waves held before the last one.
    /// </summary>
    [Fact]
    public void Job72_WavesByDifficultyKillsOfMonstersOnlyAndTheBaseLost()
    {
        BattleRobotMessages.SettingsOf(_server).TickSeconds = 0.1;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 0;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 1, 3 };
        Account account = veteran("甲车长");
        int coin = account.Coin;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            Battle battle = rawBattle(account, MatchMode.GuardGlory, 7100, PVEDifficultyLevel.Middle, false);
            BattleRobotMessages.Begin(_server, battle);

            RequestReader insert = reply(stream, FID.ScInsertAIPlayer);
            Assert.Equal(new[] { 7100, 1 }, ints(insert, 2));
            long baseUid = insert.ReadLong();
            insert.ReadInt();
            insert.ReadInt();
            Assert.Equal("基地", insert.ReadString());
            insert.ReadInt();
            insert.ReadInt();
            Assert.Equal((byte)PlayerType.DefenseBase, insert.ReadByte());
            Fighter defenseBase = battle.Find(baseUid);
            Assert.Equal(new[] { 0f, 60f }, new[] { defenseBase.PosX, defenseBase.PosZ });
            RequestReader times = reply(stream, FID.ScDefenseWaveTimeInfo);
            Assert.Equal(new[] { 2, 1, 1, 2, 3 }, ints(times, 5));
            Assert.Equal(2, reply(stream, FID.ScDefenseWaveWillComming).ReadInt());
            Assert.Equal(3, reply(stream, FID.ScDefenseWaveWillComming).ReadInt());
            List<long> monsters = BattleRobotMessages.RobotsOf(battle).Monsters.Keys.ToList();
            Assert.Equal(2, monsters.Count);
            Assert.All(monsters, m => Assert.Equal(2, battle.Find(m).Team));

            Assert.False(BattleRobotMessages.KillMonster(_server, battle, account.Uid, baseUid));
            Assert.True(BattleRobotMessages.KillMonster(_server, battle, account.Uid, monsters[0]));
            RequestReader kill = reply(stream, FID.ScBattleKillMonsterRank);
            Assert.Equal(1, kill.ReadInt());
            Assert.Equal(new[] { account.Uid, monsters[0] }, new[] { kill.ReadLong(), kill.ReadLong() });
            Assert.Equal(1, kill.ReadInt());
            Assert.Equal((byte)FighterAwardType.Props, kill.ReadByte());
            Assert.Equal(new[] { (int)FighterPropsType.Coin, 20 }, ints(kill, 2));
            Assert.Equal(coin + 20, account.Coin);

            reply(stream, FID.ScUserJoinBattle);
            lock (battle.Lock)
            {
                defenseBase.HP = 0;
            }
            RequestReader end = reply(stream, FID.ScBattleGuardEndRank);
            Assert.Equal(1, end.ReadInt());
            Assert.Equal((byte)MatchMode.GuardGlory, end.ReadByte());
            Assert.Equal((byte)BattleAwardsResultType.Failure, end.ReadByte());
            int wavesHeld = BattleRobotMessages.RobotsOf(battle).WavesCome - 1;
            Assert.Equal(new[] { 0, wavesHeld * BattleRobotMessages.WaveCoin, 0, 0, 1 }, ints(end, 5));
            Assert.True(battle.IsEnded);
            Assert.Equal(coin + 20 + wavesHeld * BattleRobotMessages.WaveCoin, account.Coin);
        }
    }
}
