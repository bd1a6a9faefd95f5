using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Job 66 in the ladder (TianTi) from the start: a ladder room made from the mode selection's
/// ladder card, matched into a ladder battle; the ladder's death screen, which revives after its
/// countdown while lives are left and then offers only to watch, and spectating the teammates,
/// driven through stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class BattleLadderTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Room = "TeamMatch2/Window/";
    private const string DeathWindow = Hub + "BattleRankWindow/WindowLadder/";
    private const string Lives = Hub + "BattleStatsUI/TianTi/LadderStateUI/";

    public BattleLadderTests()
        : base(false)
    {
    }

    /// <summary>
    /// Job 66 in the ladder: the mode selection's ladder card (天梯赛) makes a ladder room, whose
    /// matching makes a ladder battle of 甲 and robots. With two lives (ladder_life_times), 甲's
    /// first death takes one of its side's lives on the ladder's panel and opens the ladder's death
    /// screen with one revive left and its countdown, after
    /// which 甲 is back at full HP; at the second death the server refuses the free revive the
    /// hidden countdown still asks for, and only watching is left: the watch button shows a
    /// teammate's name and HP in the own bar, and the switch button the next teammate's.
    /// </summary>
    [Fact]
    public void Job66_LadderDeathScreenRevivesWhileLivesLastThenWatchesTeammates()
    {
        startServer(dataWithDrumsAside("ladder_life_times\t4", "ladder_life_times\t2", "alive_time_ladder\t10000", "alive_time_ladder\t3000"));
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        string dataPath = newDataPath();
        Account own = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            Battle battle = ladderBattle(player, own);
            Fighter fighter = battle.Find(own.Uid);
            Fighter enemy = battle.Fighters.First(f => f.Team != fighter.Team);
            List<string> mates = battle.Fighters.Where(f => f.Team == fighter.Team && f != fighter).OrderByDescending(f => f.Uid).Select(f => f.Name).ToList();
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) >= 4);
            int sideLives = 2 * (mates.Count + 1);
            waitForText(player, Lives + "OurState/LblNumber", sideLives.ToString());

            BattleFireMessages.Kill(_server, battle, enemy, fighter);
            List<string> screen = player.WaitFor(s => shows(s, DeathWindow + "BtnFuHuo/Label", "剩余复活1次"));
            Assert.True(shows(screen, Lives + "OurState/LblNumber", (sideLives - 1).ToString()));
            Assert.True(shows(screen, Lives + "EnemyState/LblNumber", (2 * battle.Fighters.Count(f => f.Team == enemy.Team)).ToString()));
            Assert.True(shows(screen, DeathWindow + "LabelCountDown"));
            Assert.DoesNotContain(screen, l => l.EndsWith(DeathWindow + "BtnWatch"));
            player.WaitFor(s => !s.Any(l => l.Contains(DeathWindow)), 15);
            waitForText(player, Hub + "OwnBloodBar/LabelExpValue", "1800 / 1800");

            // The second death: no lives left, the free revive its countdown asks is refused.
            BattleFireMessages.Kill(_server, battle, enemy, fighter);
            player.WaitFor(s => s.Contains("button " + DeathWindow + "BtnWatch"));
            player.WaitFor(s => requestsReceived(FID.CsRequestRelive) >= 2, 15);
            player.Do("wait 0.5");
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l == "battle " + battle.ID + ": " + own.Uid + " revived after its countdown");
                Assert.Contains(_serverLog, l => l == "relive of " + own.Uid + " refused: no lives left");
            }
            player.Click(DeathWindow + "BtnWatch");
            screen = player.WaitFor(s => shows(s, Hub + "OwnBloodBar/LabelPlayerName", mates[0]));
            Assert.Contains(screen, l => l == "button " + Hub + "BtnQieHuan");
            Assert.DoesNotContain(screen, l => l.Contains(DeathWindow + "BtnFuHuo"));
            player.Click(Hub + "BtnQieHuan");
            waitForText(player, Hub + "OwnBloodBar/LabelPlayerName", mates[1]);

            Assert.Equal(0, fighter.HP);
            Assert.Equal(2, fighter.Deaths);
        }
    }

    /// <summary>
    /// Job 66 in the ladder: its robots use their lives as players do, and it ends as its card says
    /// (先击毁#killcount#辆坦克, here 3). A robot of 甲's side destroyed takes one of the side's
    /// lives and comes back at full HP after the ladder's countdown; once 甲's side has destroyed 3
    /// tanks the server ends the battle with its win, and 甲 sees its victory.
    /// </summary>
    [Fact]
    public void Job66_LadderRobotsReviveWhileLivesLastAndTheKillTargetEndsTheLadder()
    {
        startServer(dataWithDrumsAside("ladder_life_times\t4", "ladder_life_times\t2", "alive_time_ladder\t10000", "alive_time_ladder\t3000", "killcount\t20", "killcount\t3"));
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleMessages.BattlesOf(_server).SideGap = 300;
        string dataPath = newDataPath();
        Account own = makeFighter(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            Battle battle = ladderBattle(player, own);
            // The robots (their sides 300 apart) stay in their places: no kill of theirs counts.
            battle.Fighters.Where(f => f.IsRobot).ToList().ForEach(f => f.MoveSpeed = 0);
            Fighter fighter = battle.Find(own.Uid);
            Fighter mate = battle.Fighters.First(f => f.Team == fighter.Team && f.IsRobot);
            List<Fighter> enemies = battle.Fighters.Where(f => f.Team != fighter.Team).ToList();
            string mateHP = "BloodBar_" + mate.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue";
            int sideLives = 2 * battle.Fighters.Count(f => f.Team == fighter.Team);
            waitForText(player, mateHP, mate.MaxHP + "/" + mate.MaxHP);
            waitForText(player, Lives + "OurState/LblNumber", sideLives.ToString());

            BattleFireMessages.Kill(_server, battle, enemies[0], mate);
            List<string> screen = player.WaitFor(s => shows(s, Lives + "OurState/LblNumber", (sideLives - 1).ToString()));
            Assert.False(shows(screen, mateHP, mate.MaxHP + "/" + mate.MaxHP));
            waitForText(player, mateHP, mate.MaxHP + "/" + mate.MaxHP, 15);

            for (int i = 0; i < 3; i++)
            {
                BattleFireMessages.Kill(_server, battle, fighter, enemies[i]);
            }
            waitForText(player, Hub + "AwardsWindow/EndPanel/LabelTitle", "胜利");
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l == "battle " + battle.ID + ": " + mate.Uid + " revived after its countdown");
                Assert.Contains(_serverLog, l => l == "battle " + battle.ID + " ended: side " + fighter.Team + " won");
            }
        }
    }

    /// <summary>From the lobby into a ladder battle: a ladder room made from the mode selection's ladder card, readied.</summary>
    private Battle ladderBattle(PlayerSession player, Account own)
    {
        player.Click("MatchMenu/BtnSelectMode");
        player.Click(modeCard(player, "天梯赛") + "/BtnEnter");
        waitForText(player, Room + "ModelInfo/LblModeTitle", "天梯赛");
        Assert.Equal(MatchMode.TianTiMatch, RoomMessages.RoomOf(_server, own).Mode);
        player.Click(Room + "CurUser/BtnReady");
        waitForText(player, Hub + "BattleStatsUI/TianTi/LblModelTitle", "天梯赛", 90);
        Battle battle = BattleMessages.BattleOf(_server, own.Uid);
        Assert.Equal(MatchMode.TianTiMatch, battle.Mode);
        return battle;
    }
}
