using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 13 (tank parts: upgrade, collect, quick finish) and 14 (the tank's star-up and its bonus)
/// from the start: the server stand-in on free loopback ports, the game through stubs/Player.
/// </summary>
public class TankPartTests : GameServerTestBase
{
    private const string TopBar = "MainMenu/leftTolls/";
    private const string PartWindow = "Camera/ZujianWindow/";
    private const string UpgradeWindow = "Camera/TankUpgradeWindow/";
    private const string Buy = PartWindow + "TankZhuangbei/BTNZhuangbeiBuy";
    private const string QuickFinish = PartWindow + "TankZhuangbei/BtnUpgrading";
    private const string Collect = PartWindow + "TankZhuangbei/BTNZhuangbei/Fg";
    private const string Dialog = "OKWindowController(Clone)/";

    /// <summary>A new player names the role, takes the welcome award, skips the teaching battle and takes the day's login award.</summary>
    private void newRole(PlayerSession player, string name)
    {
        nameRole(player, name);
        player.Click(GuideSkip);
        takeDailyAward(player);
    }

    /// <summary>Opens the part window from the lobby, first skipping the guides' tips that come up on the way (the parts', the props').</summary>
    private static void openParts(PlayerSession player)
    {
        player.WaitFor(s => s.Any(l => l.EndsWith("StartMenu/LeftMenu/Grid/BtnPartUpgrade")), 60);
        skipGuideTips(player);
        player.Click("StartMenu/LeftMenu/Grid/BtnPartUpgrade", 60);
        player.WaitFor(s => shows(s, PartWindow + "TankInfo/Level/ProgressBar/LabelLevel"));
    }

    /// <summary>
    /// Taps a part button as a person does, not within the 0.2 s in which the buttons' double-tap
    /// guard (UIEventFilterGroup) drops a second tap.
    /// </summary>
    private static void tap(PlayerSession player, string button)
    {
        player.Do("wait 0.5");
        player.Click(button);
    }

    /// <summary>Sets every part of the tank to a level (its row of the tank_id*100+type*10+level pattern).</summary>
    private static void setPartLevels(Account account, int tankID, params int[] levels)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            account.Tanks[tankID][i] = new OwnedPart { PartID = tankID * 100 + (i + 1) * 10 + levels[i], State = (int)TankPartStateType.EnableUpdate };
        }
    }

    /// <summary>Sets the tank's skills to a level of their group (the skill id is group*100+level).</summary>
    private static void setSkillLevels(Account account, int tankID, int level)
    {
        foreach (OwnedSkill skill in account.Skills.Where(s => s.TankID == tankID))
        {
            skill.SkillID = skill.SkillID / 100 * 100 + level;
        }
    }

    [Fact]
    public void Job13_APartIsUpgradedForCoinCollectedAndQuickFinishedForDiamonds()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            newRole(player, "装配工");
            openParts(player);
            Assert.Equal("1/5", player.WaitForLabel(PartWindow + "TankInfo/Level/ProgressBar/LabelLevel"));
            Assert.Equal("1000", player.WaitForLabel(Buy + "/LabelMoney"));

            // Level 1 takes 10 s: the countdown runs, then the part is collected at level 2.
            tap(player, Buy);
            player.WaitFor(s => shows(s, TopBar + "MoneyInfo/LabelMoneyValue", "25000") && s.Any(l => l.EndsWith(QuickFinish)));
            tap(player, Collect);
            player.WaitFor(s => shows(s, PartWindow + "TankInfo/Level/ProgressBar/LabelLevel", "2/5"));

            // Level 2 takes 120 s; finishing it at once costs the time_diamond_2 price.
            tap(player, Buy);
            Assert.Equal("4", player.WaitForLabel(QuickFinish + "/LabelMoney"));
            tap(player, QuickFinish);
            List<string> screen = player.WaitFor(s => shows(s, PartWindow + "TankInfo/Level/ProgressBar/LabelLevel", "3/5")
                                                     && shows(s, TopBar + "DiamondInfo/LabelDiamondValue", "246"));
            Assert.Contains(screen, l => l.EndsWith("LabelZuJianLevel = LV3"));
            Assert.Contains(screen, l => l.EndsWith(PartWindow + "TankAttributes/Table/Gongji/LabelValue = 140"));
            // Level 3 asks for player level 2 (its req_level_template_id).
            Assert.Contains(screen, l => l.EndsWith("BTNUnlockTank/LabelLevel = 2级解锁"));
        }
        Account account = onlyAccount();
        Assert.Equal(23000, account.Coin);
        Assert.Equal(246, account.Diamond);
        Assert.Equal(10113, account.Tanks[101][0].PartID);
    }

    [Fact]
    public void Job13_TheServerRefusesAnUpgradeOrQuickFinishThatIsNotPaid()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            newRole(player, "穷车长");
            openParts(player);
            Account account = onlyAccount();

            // The screen still shows 26000 coins, the server holds less than the 1000 asked.
            account.Coin = 500;
            tap(player, Buy);
            player.WaitFor(s => serverLogged("refused: error " + TankPartMessages.ErrorNotEnoughCoin));
            // The refusal's reply ends the wait mask, which holds taps until then.
            player.Do("wait 1");
            List<string> screen = player.Screen();
            Assert.Contains(screen, l => l.EndsWith(Buy));
            Assert.DoesNotContain(screen, l => l.EndsWith(QuickFinish));

            account.Coin = 25000;
            tap(player, Buy);
            player.WaitFor(s => s.Any(l => l.EndsWith(QuickFinish)));
            account.Diamond = 0;
            tap(player, QuickFinish);
            player.WaitFor(s => serverLogged("quick finish refused: error " + LoginMessages.ErrorNotEnoughDiamond));
            Assert.Equal("1/5", player.WaitForLabel(PartWindow + "TankInfo/Level/ProgressBar/LabelLevel"));
            Assert.Equal((int)TankPartStateType.Updating, account.Tanks[101][0].State);
            Assert.Equal(10111, account.Tanks[101][0].PartID);
        }
    }

    [Fact]
    public void Job14_TheTankStarsUpWithItsBonusShown()
    {
        string dataPath;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            dataPath = player.DataPath;
            newRole(player, "升星者");
        }
        Account account = onlyAccount();
        setPartLevels(account, 101, 3, 3, 3, 3);
        setSkillLevels(account, 101, 2);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            openParts(player);
            player.Click(PartWindow + "BtnUpgrade");
            Assert.Equal("5000", player.WaitForLabel(UpgradeWindow + "BtnUpgrade/LblCoin"));
            player.Click(UpgradeWindow + "BtnUpgrade/Fg");

            string zengFu = "TankZengFuWindow/Window/";
            List<string> screen = player.WaitFor(s => shows(s, Dialog + "LblContent"));
            Assert.Contains(screen, l => l.EndsWith(Dialog + "LblContent = [33CCFF]坦克升级成功[-]"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "LblDescription = 猎豹升级，增幅提升"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "Zengfu/Level/Pre = 1"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "Zengfu/Level/Next = 2"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "Zengfu/Property/Title = 攻击"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "Zengfu/Property/Pre = 5%"));
            Assert.Contains(screen, l => l.EndsWith(zengFu + "Zengfu/Property/Next = 10%"));
            player.WaitFor(s => shows(s, TopBar + "MoneyInfo/LabelMoneyValue", "21000"));

            // Back in the part window the new star keeps the part levels.
            player.Click(Dialog + "BtnOK");
            screen = player.WaitFor(s => shows(s, PartWindow + "TankName/LabelTankName", "猎豹II"));
            Assert.Contains(screen, l => l.EndsWith(PartWindow + "TankInfo/Level/ProgressBar/LabelLevel = 3/5"));
        }
        Assert.Equal(102, account.CurrentTankID);
        Assert.Equal(new[] { 102 }, account.Tanks.Keys.ToArray());
        Assert.Equal(21000, account.Coin);
    }

    [Fact]
    public void Job14_PartsSkillsOrCoinsBelowTheNeedStopTheStarUp()
    {
        string dataPath;
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            dataPath = player.DataPath;
            newRole(player, "心急者");
            // The parts are still at level 1.
            openParts(player);
            player.Click(PartWindow + "BtnUpgrade");
            player.Click(UpgradeWindow + "BtnUpgrade/Fg");
            Assert.Equal("[33CCFF]配件等级未达到升级要求[-]", player.WaitForLabel(Dialog + "LblContent"));
        }
        Account account = onlyAccount();
        setPartLevels(account, 101, 3, 3, 3, 3);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            // The skills are still at level 1.
            openParts(player);
            player.Click(PartWindow + "BtnUpgrade");
            player.Click(UpgradeWindow + "BtnUpgrade/Fg");
            Assert.Equal("[33CCFF]技能连射等级未达到升级要求[-]", player.WaitForLabel(Dialog + "LblContent"));
        }
        setSkillLevels(account, 101, 2);

        using (PlayerSession player = new PlayerSession(_server.HttpPort, dataPath))
        {
            // The parts guide was skipped on the last visit.
            openParts(player);
            player.Click(PartWindow + "BtnUpgrade");
            // The screen shows 26000 coins; the server holds fewer than the 5000 asked.
            account.Coin = 100;
            player.Click(UpgradeWindow + "BtnUpgrade/Fg");
            player.WaitFor(s => serverLogged("star-up refused: error " + TankPartMessages.ErrorNotEnoughCoin));
            player.Do("wait 1");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(Dialog + "LblContent"));
        }
        Assert.Equal(101, account.CurrentTankID);
    }

    private bool serverLogged(string text)
    {
        lock (_serverLog)
        {
            return _serverLog.Any(l => l.Contains(text));
        }
    }
}
