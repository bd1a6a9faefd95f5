using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 16 (tank skill upgrades) and 17 (the tech tree) from the start: the server stand-in on free
/// loopback ports, the game through stubs/Player, the screen driven and read as a person would.
/// </summary>
public class SkillTechTests : GameServerTestBase
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string SkillWindow = "SkillUpgradeWindow/Window/";
    private const string TechWindow = "KejiWindow/";

    public SkillTechTests()
        : base(false)
    {
    }

    /// <summary>
    /// Starts the server. The skill button shows once the player has joined skill_open_battle_times
    /// battles (PlayerBattleDataInfo, from the server's count); most tests here play no battle, so
    /// the skill tests serve a copy of the data that opens skills after 0 battles.
    /// </summary>
    private void startServer(bool isSkillOpen)
    {
        startServer(isSkillOpen ? dataCopy("\tskill_open_battle_times\t2\n", "\tskill_open_battle_times\t0\n") : null);
    }

    /// <summary>
    /// Makes the role on a first start, skips the teaching battle and takes the day's login award,
    /// and returns the device's data folder for the next start.
    /// </summary>
    private string makeRoleOnNewDevice()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, "车长");
            player.Click(GuideSkip, 60);
            takeDailyAward(player);
            return player.DataPath;
        }
    }

    /// <summary>The account is one that has been through every newbie guide.</summary>
    private Account veteranAccount()
    {
        Account account = _server.Accounts.Single();
        account.GuideCompleteStatus = Math.Max(account.GuideCompleteStatus, 40);
        account.GuideTriggers.AddRange(_passedGuides.Where(g => !account.GuideTriggers.Contains(g)));
        return account;
    }

    /// <summary>Sets the level of one part type of an owned tank (the part template of that level).</summary>
    private void setPartLevel(Account account, int tankID, int partType, int level)
    {
        List<OwnedPart> parts = account.Tanks[tankID];
        int index = parts.FindIndex(p => _server.BaseData.t_tank_part_details_templete_List.Single(d => d.id == p.PartID).tank_part_type_id == partType);
        parts[index].PartID = _server.BaseData.t_tank_part_details_templete_List
            .Single(d => d.tank_template_id == tankID && d.tank_part_type_id == partType && d.level == level).id;
    }

    [Fact]
    public void Job16_ASkillIsUpgradedForCoinAndFinishedAtOnceForDiamonds()
    {
        startServer(true);
        string device = makeRoleOnNewDevice();
        Account account = veteranAccount();
        setPartLevel(account, 101, 1, 2);
        int coin = account.Coin;
        int diamond = account.Diamond;

        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade", 60);
            player.WaitFor(s => shows(s, "Grid/Param(Clone)/LabelTitle", "连射") && shows(s, "Upgrade/BtnSkillUpgrade/LabelMoney", "2000"));
            player.Click(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade");

            player.WaitFor(s => shows(s, TopBar + "MoneyInfo/LabelMoneyValue", (coin - 2000).ToString())
                                && s.Any(l => l.Contains("BtnSkillUpgradeing/LabelMoney = ")));
            int price = int.Parse(player.WaitForLabel("BtnSkillUpgradeing/LabelMoney"));
            Assert.InRange(price, 1, 10);
            player.Click(SkillWindow + "Condition/Upgrade/BtnSkillUpgradeing");

            player.WaitFor(s => shows(s, "Grid/Param(Clone)/LabelSkillLevel", "2级")
                                && shows(s, "Table/LabelSkillDescription", "连射：造成200点伤害")
                                && shows(s, TopBar + "DiamondInfo/LabelDiamondValue", account.Diamond.ToString()));
        }
        Assert.InRange(account.Diamond, diamond - 10, diamond - 1);
        Assert.Contains(account.Skills, s => s.TankID == 101 && s.SkillID == 1102 && s.State == (byte)SkillUpgradeState.Received);
    }

    [Fact]
    public void Job16_PartLevelsAndTheServersCoinDecideAndADoneTimerIsCollected()
    {
        startServer(true);
        string device;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            device = player.DataPath;
            nameRole(player, "车长");
            // The newbie guide's first offer (a teaching battle) is skipped; the day's login award and
            // the lobby guides come then.
            player.Click(GuideSkip, 60);
            takeDailyAward(player);
            skipGuideTips(player);
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade");
            player.Click(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade");
            List<string> dialog = player.WaitFor(s => s.Any(l => l.Contains("OKWindowController(Clone)/LblContent")));
            Assert.Contains(dialog, l => l.Contains("LblContent = ") && l.Contains("主炮需要达到2级"));
        }
        Assert.False(received(FID.CsApplySkillUpgrade));

        // Later the main gun reached level 2; the coin the client was sent is spent before the tap.
        Account account = veteranAccount();
        setPartLevel(account, 101, 1, 2);
        int coin = account.Coin;
        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade", 60);
            player.WaitForLabel("Upgrade/BtnSkillUpgrade/LabelMoney");
            account.Coin = 1999;
            player.Click(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade");
            List<string> dialog = player.WaitFor(s => s.Any(l => l.Contains("OKWindowController(Clone)/LblContent")));
            Assert.Contains(dialog, l => l.Contains("LblContent = ") && l.Contains("金币不足"));
            player.Click("OKWindowController(Clone)/BtnOK");

            account.Coin = coin;
            player.Click(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade");
            player.WaitFor(s => s.Any(l => l.EndsWith(SkillWindow + "Condition/Upgrade/BtnSkillUpgradeing")));
        }
        Assert.Equal(coin - 2000, account.Coin);

        // The upgrade's time has run when the player comes back.
        OwnedSkill skill = account.Skills.Single(s => s.SkillID == 1101);
        Assert.Equal((byte)SkillUpgradeState.Waiting, skill.State);
        skill.ReceiveableTimeMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1000;
        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade", 60);
            Assert.Equal("领取", player.WaitForLabel("Upgrade/BtnReceive/Label"));
            player.Click(SkillWindow + "Condition/Upgrade/BtnReceive");
            player.WaitFor(s => shows(s, "Grid/Param(Clone)/LabelSkillLevel", "2级"));
        }
        Assert.Equal(1102, skill.SkillID);
        Assert.Equal((byte)SkillUpgradeState.Received, skill.State);
    }

    /// <summary>
    /// Job 16's opening: after skill_open_battle_times quick-start battles joined (each left at once)
    /// the lobby shows the skill upgrade, and the next start of the game still does (the server's
    /// count of battles joined, pushed at login).
    /// </summary>
    [Fact]
    public void Job16_TheSkillUpgradeOpenedByBattlesJoinedStaysOpenAfterARestart()
    {
        startServer(false);
        string dataPath = newDataPath();
        makeFighter(dataPath, "车长");
        using (PlayerSession player = bootToLobby(dataPath))
        {
            for (int i = 0; i < new GameData(_server.BaseData).ParamInt("skill_open_battle_times"); i++)
            {
                Assert.DoesNotContain(player.Screen(), l => l.EndsWith("LeftMenu/Grid/BtnSkillUpgrade"));
                quickStartToBattle(player);
                player.Click("UIGameBattleHub(Clone)/BtnGoBack");
                player.Click("YesNoWindowController(Clone)/BtnYes");
                waitForLobby(player);
            }
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade");
        }
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade");
            player.WaitForLabel(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade/LabelMoney");
        }
    }

    /// <summary>Lets the game run until the clock is that many milliseconds into its next second.</summary>
    private static void waitForMillisecond(PlayerSession player, int millisecond)
    {
        long end = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1) * 1000 + millisecond;
        while (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() < end)
        {
            player.Do("wait 0.02");
        }
    }

    /// <summary>
    /// Job 16's timer in the lobby: an upgrade (of a few seconds, in the data copy) whose time runs
    /// out while the player is back in the lobby is found receivable there, and the game goes on:
    /// its skill window offers to collect it. The upgrade is asked for in the middle of a second and
    /// the lobby entered early in one, so the lobby's timer, in whole seconds, runs out before a
    /// time that kept the apply's milliseconds.
    /// </summary>
    [Fact]
    public void Job16_AnUpgradeTimeRunningOutInTheLobbyIsFoundReceivable()
    {
        startServer(dataCopy("\tskill_open_battle_times\t2\n", "\tskill_open_battle_times\t0\n", "1101\t1:2\t2000\t20\t300", "1101\t1:2\t2000\t20\t6"));
        string device = makeRoleOnNewDevice();
        Account account = veteranAccount();
        setPartLevel(account, 101, 1, 2);
        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade", 60);
            player.WaitForLabel(SkillWindow + "Condition/Upgrade/BtnSkillUpgrade/LabelMoney");
            waitForMillisecond(player, 500);
            player.Do("click UILobby(Clone)/Camera/" + SkillWindow + "Condition/Upgrade/BtnSkillUpgrade");
            player.WaitFor(s => s.Any(l => l.EndsWith(SkillWindow + "Condition/Upgrade/BtnSkillUpgradeing")));
            waitForMillisecond(player, 100);
            player.Do("click UILobby(Clone)/Camera/" + SkillWindow + "BtnClose");
            OwnedSkill skill = account.Skills.Single(s => s.SkillID == 1101);
            player.WaitFor(s => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() > skill.ReceiveableTimeMs + 1000);
            player.Click("StartMenu/LeftMenu/Grid/BtnSkillUpgrade");
            Assert.Equal("领取", player.WaitForLabel("Upgrade/BtnReceive/Label"));
        }
    }

    [Fact]
    public void Job17_ATechTypeIsUnlockedEquippedAndUpgraded()
    {
        startServer(false);
        string device = makeRoleOnNewDevice();
        Account account = veteranAccount();
        account.Level = 5;
        account.Diamond = 300;
        int coin = account.Coin;

        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            player.Click("StartMenu/kejiToolBar/kejiGrid/Param(Clone)/ToggleButton", 60);
            Assert.Equal("护盾1级", player.WaitForLabel(TechWindow + "TankInfo/LabelName"));
            player.Click(TechWindow + "TechnicalEquip/Activation/Fg");
            List<string> confirm = player.WaitFor(s => s.Any(l => l.Contains("OKCancelWindowController(Clone)/LblContent")));
            Assert.Contains(confirm, l => l.Contains("花费100钻石解锁"));
            player.Click("OKCancelWindowController(Clone)/BtnOK");

            player.WaitFor(s => shows(s, TopBar + "DiamondInfo/LabelDiamondValue", "200") && shows(s, "BtnEquip/LabelZhuangbei", "装备"));
            player.Click(TechWindow + "TechnicalEquip/BtnEquip/Fg");
            player.WaitFor(s => shows(s, "BtnEquip/LabelZhuangbei", "卸下") && shows(s, "BTNQiangHua/LabelPrice", "1000"));
            player.Click(TechWindow + "TankInfo/BTNQiangHua/Fg");

            player.WaitFor(s => shows(s, TechWindow + "TankInfo/LabelName", "护盾2级")
                                && shows(s, "TankInfo/Level/ProgressBar/LabelLevel", "2/2")
                                && shows(s, TopBar + "MoneyInfo/LabelMoneyValue", (coin - 1000).ToString()));
        }
        OwnedTech tech = account.Techs.Single();
        Assert.Equal(102, tech.TechID);
        Assert.Equal((byte)TechEquipState.Equiped, tech.EquipState);
    }

    [Fact]
    public void Job17_TechNeedsLevelEarlierTypesAndDiamonds()
    {
        startServer(false);
        string device;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            device = player.DataPath;
            nameRole(player, "车长");
            // Below MinLevelToUnlockTech the tool bar is not shown.
            List<string> lobby = player.WaitFor(s => s.Any(l => l.Contains("StartMenu/LeftMenu/TankName/LabelTankName")));
            Assert.DoesNotContain(lobby, l => l.Contains("kejiToolBar"));
        }
        Account account = veteranAccount();
        account.Level = 5;
        account.Diamond = 99;

        using (PlayerSession player = new PlayerSession(_server.HttpPort, device))
        {
            // The day's login award, not taken yet, opens at the start.
            takeDailyAward(player);
            player.Click("StartMenu/kejiToolBar/kejiGrid/Param(Clone)/ToggleButton", 60);
            player.WaitForLabel(TechWindow + "TankInfo/LabelName");
            // The accelerator comes after the shield (order_num): it cannot be unlocked first.
            player.Click(TechWindow + "TechnicalEquip/Grid/BtnAccelerate");
            player.WaitFor(s => shows(s, TechWindow + "TankInfo/LabelName", "加速1级"));
            player.Click(TechWindow + "TechnicalEquip/Activation/Fg");
            List<string> dialog = player.WaitFor(s => s.Any(l => l.Contains("OKWindowController(Clone)/LblContent")));
            Assert.Contains(dialog, l => l.Contains("LblContent = ") && l.Contains("请先解锁前面的科技"));
            Assert.False(received(FID.CsUnlockTechCell));
            player.Click("OKWindowController(Clone)/BtnOK");

            // The shield costs 100 diamonds; with 99 the server refuses and it stays locked.
            player.Click(TechWindow + "TechnicalEquip/Grid/BtnShield");
            player.WaitFor(s => shows(s, TechWindow + "TankInfo/LabelName", "护盾1级"));
            player.Click(TechWindow + "TechnicalEquip/Activation/Fg");
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(s => received(FID.CsUnlockTechCell));
            player.Do("wait 1");
            List<string> screen = player.Screen();
            Assert.Contains(screen, l => l.EndsWith(TechWindow + "TechnicalEquip/Activation/Fg"));
            Assert.True(shows(screen, TopBar + "DiamondInfo/LabelDiamondValue", "99"));
        }
        Assert.Empty(account.Techs);
    }
}
