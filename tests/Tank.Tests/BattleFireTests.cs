using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 60, 61 and 66 from the start: firing in a battle, hits, deaths and kills, skill uses
/// bought in battle and the death screen, driven through stubs/Player against the server stand-in
/// on free loopback ports. The two sides start 30 apart, so each side's first tank has the other
/// side's first in front of its gun.
/// </summary>
public class BattleFireTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Skills = Hub + "AttackControlsUI/Bg/SkillContainer/";
    private const string DeathWindow = Hub + "BattleRankWindow/WindowShaLU/";

    /// <summary>The 穿甲弹 skill row of the data, and the same with one use a battle and a 1 s cooldown.</summary>
    private const string ArmorPiercing = "2101\t穿甲弹\t21\t1\t1\t1\t5\t1\t100\t8000\t1\t1\t0\t0\t";
    private const string ArmorPiercingOnce = "2101\t穿甲弹\t21\t1\t1\t1\t5\t1\t100\t1000\t1\t1\t0\t1\t";

    public BattleFireTests()
        : base(false)
    {
    }

    /// <summary>
    /// Job 60: 甲 (雷霆, attack 150) fires its main gun at 乙 (猎豹) in front of it: the common
    /// attack's 100 damage plus the attack, less the armour of the part hit, comes off 乙's HP on
    /// both screens; the next shot destroys 乙: both see the kill tip and the sides' kills, 乙
    /// its death screen, and the server counts the kill and the death.
    /// </summary>
    [Fact]
    public void Job60_MainGunHitsAndKillsOnBothSides()
    {
        startServer(dataWithDrumsAside());
        Account own;
        Account other;
        using (PlayerSession player = startFighter(out own, "甲车长", 201))
        using (PlayerSession otherPlayer = startFighter(out other, "乙车长", 101))
        {
            quickStartToBattle(player, otherPlayer);
            Fighter target = fighterOf(other);
            target.HP = 300;
            fire(player, "BtnCommonAttack");
            List<string> screen = player.WaitFor(s => s.Any(l => l.EndsWith("BloodBar_" + other.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue = 50/1200")));
            waitForText(otherPlayer, Hub + "OwnBloodBar/LabelExpValue", "50 / 1200");

            player.Do("wait 2.5");
            fire(player, "BtnCommonAttack");
            waitForText(player, Hub + "BattleStatsUI/ShaLu/LblOurKill/LblKillCount", "1");
            screen = player.WaitFor(s => shows(s, "PlayerKillPlayerTips/Right/LabelNameRight", "乙车长"));
            Assert.True(shows(screen, "PlayerKillPlayerTips/Left/LabelNameLeft", "甲车长"));
            screen = otherPlayer.WaitFor(s => shows(s, DeathWindow + "LabelCountDown"));
            Assert.True(shows(screen, Hub + "OwnBloodBar/LabelExpValue", "0 / 1200"));
            Assert.True(shows(screen, Hub + "BattleStatsUI/ShaLu/LblOtherKill/LblKillCount", "1"));
            Assert.Equal(1, fighterOf(own).Kills);
            Assert.Equal(1, target.Deaths);
            Assert.Equal(300, fighterOf(own).HurtDone);
        }
    }

    /// <summary>
    /// Job 60: 甲's first kill of 乙 is the battle's first blood, told on 甲's
    /// screen with the kill's honor (battle_kill_honor, 10); 乙 revives and 甲's second kill tells
    /// the streak (双杀); 乙, revived, destroys 甲, and 甲's next kill of 乙 is its revenge. The
    /// honor is 甲's account's: back in the lobby, the honor ranking lists 甲 with the three kills'.
    /// </summary>
    [Fact]
    public void Job60_KillsTellFirstBloodAndTheStreakAndEarnHonor()
    {
        startServer(dataWithDrumsAside());
        Account own;
        Account other;
        using (PlayerSession player = startFighter(out own, "甲车长", 201))
        using (PlayerSession otherPlayer = startFighter(out other, "乙车长", 101))
        {
            quickStartToBattle(player, otherPlayer);
            fighterOf(other).HP = 1;
            fire(player, "BtnCommonAttack");
            List<string> screen = player.WaitFor(s => shows(s, Hub + "WindowMessage/HateTips/Label", "第一滴血"));
            Assert.True(shows(screen, Hub + "WindowMessage/HateTips/AwardsItem/LabelCount", "10"));
            otherPlayer.Click(DeathWindow + "BtnRevive");
            waitForText(player, "BloodBar_" + other.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue", "1200/1200");

            fighterOf(other).HP = 1;
            player.Do("wait 2.5");
            fire(player, "BtnCommonAttack");
            waitForText(player, Hub + "WindowMessage/HateTips/Label", "双杀");

            otherPlayer.Click(DeathWindow + "BtnRevive");
            fighterOf(own).HP = 1;
            otherPlayer.Do("wait 2.5");
            fire(otherPlayer, "BtnCommonAttack");
            player.Click(DeathWindow + "BtnRevive");
            waitForText(otherPlayer, "BloodBar_" + own.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue", "1800/1800");
            fighterOf(other).HP = 1;
            fire(player, "BtnCommonAttack");
            waitForText(player, Hub + "WindowMessage/HateTips/Label", "复仇成功");
            Assert.Equal(30, own.Honor);

            player.Click(Hub + "BtnGoBack");
            player.Click("YesNoWindowController(Clone)/BtnYes");
            waitForLobby(player);
            player.Click("UILobby(Clone)/Camera/StartMenu/leftbottemBar/ToggleStart/Grid/Top");
            player.Do("wait 0.6");
            player.Click("UILobby(Clone)/Camera/RankListWindow/Window/Menu/Tab/Person");
            string row = "UILobby(Clone)/Camera/RankListWindow/Window/OtherRank/ScrollViewClipSeason/ScrollView/Grid/Param(Clone)/Table/";
            waitForText(player, row + "LabelName", "甲车长");
            waitForText(player, row + "Honor/LabelHonor", "30");
        }
    }

    /// <summary>
    /// Job 61: with one use of 穿甲弹 a battle, the skill fires once (the use shown goes); pressed
    /// again it opens the buy window at the first buy's price (10), and buying adds the
    /// bug_skill_bag_num uses (5) to the button, for 10 of the player's diamonds.
    /// </summary>
    [Fact]
    public void Job61_BuyExtraSkillUsesInBattle()
    {
        startServer(dataWithDrumsAside(ArmorPiercing, ArmorPiercingOnce));
        Account own;
        using (PlayerSession player = startFighter(out own, "甲车长", 201))
        {
            quickStartToBattle(player);
            waitForText(player, Skills + "BtnSkill/LableUpCount", "1");
            fire(player, "BtnSkill");
            player.WaitFor(s => !shows(s, Skills + "BtnSkill/LableUpCount"));
            Assert.Equal(0, fighterOf(own).SkillUses[2101]);

            player.Do("wait 1.5");
            fire(player, "BtnSkill");
            waitForText(player, Hub + "BuyWindow/Window/BtnBuy/LabelMoney", "10");
            int diamonds = own.Diamond;
            player.Click(Hub + "BuyWindow/Window/BtnBuy");
            waitForText(player, Skills + "BtnSkill/LableCount", "5");
            Assert.Equal(diamonds - 10, own.Diamond);
            Assert.Equal(5, fighterOf(own).PaidSkillUses[2101]);
        }
    }

    /// <summary>
    /// Job 61's money check: with fewer diamonds than the buy's price the buy window shows the
    /// diamonds are not enough instead of the price, and its buy button does nothing.
    /// </summary>
    [Fact]
    public void Job61_TooFewDiamondsDisableTheBuy()
    {
        startServer(dataWithDrumsAside(ArmorPiercing, ArmorPiercingOnce));
        Account own;
        using (PlayerSession player = startFighter(out own, "甲车长", 201, 5))
        {
            quickStartToBattle(player);
            fire(player, "BtnSkill");
            player.WaitFor(s => !shows(s, Skills + "BtnSkill/LableUpCount"));
            player.Do("wait 1.5");
            fire(player, "BtnSkill");
            List<string> screen = player.WaitFor(s => shows(s, Hub + "BuyWindow/Window/BtnBuy/LabelNotEnough", "钻石不足"));
            Assert.False(shows(screen, Hub + "BuyWindow/Window/BtnBuy/LabelMoney"));
            player.Do("click " + Hub + "BuyWindow/Window/BtnBuy");
            player.Do("wait 1");
            Assert.False(received(FID.CsBuyBattleSkillCount));
            Assert.Equal(5, own.Diamond);
        }
    }

    /// <summary>
    /// Job 66: 乙, destroyed, revives on its death screen for alive_diamond (10) diamonds and is
    /// back at full HP, in 甲's sights again; destroyed again with the 5 diamonds left, its
    /// diamond revive is disabled with the not-enough label, and when the countdown runs out it
    /// revives for free, still in the battle.
    /// </summary>
    [Fact]
    public void Job66_DeathScreenRevivesForDiamondsOrAfterItsCountdown()
    {
        startServer(dataWithDrumsAside("alive_time\t10000", "alive_time\t4000"));
        Account own;
        Account other;
        using (PlayerSession player = startFighter(out own, "甲车长", 201))
        using (PlayerSession otherPlayer = startFighter(out other, "乙车长", 101, 15))
        {
            quickStartToBattle(player, otherPlayer);
            fighterOf(other).HP = 1;
            fire(player, "BtnCommonAttack");
            waitForText(otherPlayer, DeathWindow + "BtnRevive/LabelDiamond", "10");
            otherPlayer.Click(DeathWindow + "BtnRevive");
            waitForText(otherPlayer, Hub + "OwnBloodBar/LabelExpValue", "1200 / 1200");
            Assert.Equal(5, other.Diamond);
            otherPlayer.WaitFor(s => !s.Any(l => l.Contains(DeathWindow)));
            waitForText(player, "BloodBar_" + other.Uid + "/BloodInfo/SpriteBlood/LabelBloodValue", "1200/1200");

            fighterOf(other).HP = 1;
            player.Do("wait 2.5");
            fire(player, "BtnCommonAttack");
            List<string> screen = otherPlayer.WaitFor(s => shows(s, DeathWindow + "BtnRevive/LabelNotEnough", "钻石不足"));
            Assert.DoesNotContain(screen, l => l == "button " + DeathWindow + "BtnRevive");
            Assert.False(shows(screen, DeathWindow + "BtnRevive/LabelDiamond"));
            waitForText(player, Hub + "BattleStatsUI/ShaLu/LblOurKill/LblKillCount", "2");
            otherPlayer.WaitFor(s => !s.Any(l => l.Contains(DeathWindow)), 15);
            waitForText(otherPlayer, Hub + "OwnBloodBar/LabelExpValue", "1200 / 1200");
            Assert.Equal(5, other.Diamond);
            Assert.Equal(2, fighterOf(other).Deaths);
            Assert.NotNull(BattleMessages.BattleOf(_server, other.Uid));
        }
    }

    /// <summary>
    /// The server's rules, over a raw connection in a battle with a robot: a skill with no uses
    /// left, a hit of a shot never fired, a buy beyond the diamonds and a revive of a live tank
    /// are refused; a shot of the common attack is relayed with the skill's uses, and its hit on
    /// a tank of the shooter's own side does nothing.
    /// </summary>
    [Fact]
    public void ServerRefusesShotsBuysAndRevivesAgainstItsRules()
    {
        startServer(null);
        Account own = makeFighter(newDataPath(), "甲车长", 201);
        own.Diamond = 5;
        GameData data = new GameData(_server.BaseData);
        Fighter shooter = new Fighter { Uid = own.Uid, Account = own, Name = own.Name, TankID = 201, Team = 1 };
        Fighter mate = new Fighter { Uid = 900000001, Name = "机器人1", TankID = 101, Team = 1 };
        Battle battle = BattleMessages.StartBattle(_server, 1, data.Base.t_map_templete_List.First(), MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode, PVEDifficultyLevel.None, new List<Fighter> { shooter, mate });
        shooter.SkillUses[2101] = 0;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            System.Net.Sockets.NetworkStream stream = login(client, own);
            send(stream, FID.CsUserFire, w => writeShot(w, 2101, "shot-1", own.Uid));
            send(stream, FID.CsUserHit, w => writeHit(w, "shot-0", own.Uid, mate.Uid));
            send(stream, FID.CsBuyBattleSkillCount, w => w.Write(2101));
            send(stream, FID.CsRequestRelive, w => w.Write(true));
            send(stream, FID.CsUserFire, w => writeShot(w, 150, "shot-2", own.Uid));
            RequestReader fired = reply(stream, FID.ScUserFire);
            for (int i = 0; i < 6; i++)
            {
                fired.ReadFloat();
            }
            fired.ReadByte();
            Assert.Equal(150, fired.ReadInt());
            Assert.Equal("shot-2", fired.ReadString());
            send(stream, FID.CsUserHit, w => writeHit(w, "shot-2", own.Uid, mate.Uid));
            send(stream, FID.CsRequestRelive, w => w.Write(false));
            System.Threading.Thread.Sleep(500);
        }
        lock (_serverLog)
        {
            Assert.Contains(_serverLog, l => l == "fire of " + own.Uid + " refused: no uses left of skill 2101");
            Assert.Contains(_serverLog, l => l == "hit of " + own.Uid + " refused: no shot shot-0");
            Assert.Contains(_serverLog, l => l == "skill buy of " + own.Uid + " refused: 5 diamonds, price 10");
            Assert.Equal(2, _serverLog.Count(l => l == "relive of " + own.Uid + " refused: alive"));
        }
        Assert.Equal(mate.MaxHP, mate.HP);
        Assert.Equal(5, own.Diamond);
        Assert.Equal(0, battle.Fighters.Sum(f => f.Kills));
    }

    /// <summary>A fighter role with its tank and diamonds on a new device, booted to the lobby; its matching takes a second.</summary>
    private PlayerSession startFighter(out Account account, string name, int tankID, int diamonds = LoginMessages.NewRoleDiamond)
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleMessages.BattlesOf(_server).SideGap = 30;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        string dataPath = newDataPath();
        account = makeFighter(dataPath, name, tankID);
        account.Diamond = diamonds;
        return bootToLobby(dataPath);
    }

    private Fighter fighterOf(Account account)
    {
        return BattleMessages.BattleOf(_server, account.Uid).Find(account.Uid);
    }

    /// <summary>A press on a skill button once the tanks are built (the buttons have no label of their own to wait for).</summary>
    private static void fire(PlayerSession player, string button)
    {
        player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) >= 4);
        player.Do("wait 0.5");
        player.Do("swipe " + Skills + button + " 0 0");
    }

    /// <summary>CsUserFire of one shell from the origin straight ahead.</summary>
    private static void writeShot(NetMessageWriter writer, int skillID, string shotID, long uid)
    {
        writer.Write(new UnityEngine.Vector3(0, 1, 0));
        writer.Write(new UnityEngine.Vector3(0, 0, 40));
        writer.Write((byte)100);
        writer.Write(skillID);
        writer.Write(shotID);
        writer.Write(uid);
        writer.Write((byte)1);
        writer.Write((byte)0);
        writer.Write(new UnityEngine.Vector3(0, 0, 40));
        writer.Write((byte)0);
        writer.Write((byte)0);
        writer.Write((byte)100);
        writer.Write((byte)0);
    }

    /// <summary>CsUserHit of a shot's shell on one tank's front.</summary>
    private static void writeHit(NetMessageWriter writer, string shotID, long uid, long targetID)
    {
        writer.Write(shotID);
        writer.Write(1);
        writer.Write(new UnityEngine.Vector3(0, 0, 40));
        writer.Write(uid);
        writer.Write(1);
        writer.Write(targetID);
        writer.Write((int)AttackPartMode.Front);
        writer.Write(0f);
    }
}
