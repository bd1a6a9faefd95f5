using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 18–21 from the start (chips: install, uninstall, replace, lock; upgrade; store extension;
/// chip core buy), the server stand-in on free loopback ports, the game through stubs/Player.
/// The chip menus open after battles (chip_lottery_open_battle_times, chip_open_battle_times),
/// which the client counts only within a session, so the server here serves its data with both
/// parameters at 0.
/// </summary>
public class ChipTests : IDisposable
{
    private const string Lobby = "UILobby(Clone)/Camera/";
    private const string ChipSystem = Lobby + "ChipSystemWindow/ChipMainMenu/";
    private const string Library = Lobby + "ChipLibrary/";
    private const string LibraryItem = Library + "ChipContainer/Scroll View/gdChipBag/Param(Clone)";
    private const string Upgrade = Lobby + "ChipUpgrade/";
    private const string BuyWindow = Lobby + "ChipBuyWindow/";
    private const string Dialog = "WindowController(Clone)/LblContent = ";

    /// <summary>Chip templates (t_chip_templete ids) the tests give.</summary>
    private const int AttackChipLv1 = 1;
    private const int AttackChip = 3;
    private const int ArmorChip = 8;
    private const int PurpleAttackChip = 25;
    private const int ChipCore = 31;
    private const int SpeedChip = 32;

    /// <summary>The lobby guides a player who played a while has passed (guide trigger indices).</summary>
    private static readonly int[] _passedGuides = { 60, 70, 80, 100, 110, 120, 130, 150 };

    private readonly string _dataFolder;
    private readonly GameServer _server;
    private readonly List<string> _serverLog = new List<string>();

    public ChipTests()
    {
        _dataFolder = Path.Combine(Path.GetTempPath(), "tank-chip-data-" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(AppContext.BaseDirectory, "data");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(_dataFolder, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        string baseData = Path.Combine(_dataFolder, "GameBaseData.txt");
        File.WriteAllText(baseData, File.ReadAllText(baseData)
            .Replace("\tchip_open_battle_times\t3", "\tchip_open_battle_times\t0")
            .Replace("\tchip_lottery_open_battle_times\t5", "\tchip_lottery_open_battle_times\t0"));
        _server = new GameServer(_dataFolder);
        _server.Log = message =>
        {
            lock (_serverLog)
            {
                _serverLog.Add(message);
            }
        };
        _server.Start(0, 0);
    }

    public void Dispose()
    {
        _server.Stop();
    }

    [Fact]
    public void Job18_AChipIsInstalledReplacedLockedAndUninstalled()
    {
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, ArmorChip)))
        {
            // The open slot leads to the library; the purple chip is listed first.
            player.Click(ChipSystem + "ChipTrenchList/ChipTrenchPos1");
            clickItem(player, 1);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            Assert.Equal("强攻芯片", player.WaitForLabel("ChipTrenchPos1/ChipLine/LblName"));

            player.Click(ChipSystem + "ChipTrenchList/ChipTrenchPos1");
            player.Click(ChipSystem + "ChipInfoTips/Buttons/BtnReplace");
            clickItem(player, 2);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            player.WaitFor(s => s.Any(l => l.EndsWith("ChipTrenchPos1/ChipLine/LblName = 护甲芯片")));

            // The equipped chip is listed first now.
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            clickItem(player, 1);
            Assert.Equal("锁定", player.WaitForLabel("BtnUnlock/Label"));
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnUnlock");
            player.WaitFor(s => s.Any(l => l.EndsWith("BtnUnlock/Label = 解锁")));
            Assert.Equal(OwnedChip.Locked, chip(ArmorChip).Lock);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnUnlock");
            player.WaitFor(s => s.Any(l => l.EndsWith("BtnUnlock/Label = 锁定")));

            Assert.Equal("卸下", player.WaitForLabel("BtnInstall/Label"));
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            player.WaitFor(s => s.Any(l => l.EndsWith(ChipSystem + "Buttons/BtnChipsUpgrade"))
                                && !s.Any(l => l.Contains("ChipTrenchPos1/ChipLine/LblName")));
        }
        Assert.All(onlyAccount().Chips, c => Assert.Equal(OwnedChip.NotLoaded, c.Load));
        Assert.Equal(OwnedChip.Unlocked, chip(ArmorChip).Lock);
    }

    [Fact]
    public void Job18_SameTypeChipCoreAndFullSlotsAreRefusedOnScreen()
    {
        // Listed by colour: the purple attack chip, the white attack chip (same value type), the
        // armor chip, the chip core.
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, AttackChip, ArmorChip, ChipCore)))
        {
            player.Click(ChipSystem + "ChipTrenchList/ChipTrenchPos1");
            clickItem(player, 1);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            player.WaitForLabel("ChipTrenchPos1/ChipLine/LblName");

            Assert.Equal("[33CCFF]已装备同类型的芯片[-]", installShowsDialog(player, 2));
            Assert.Equal("[33CCFF]芯片核心不能装备[-]", installShowsDialog(player, 4));
            // At level 1 one slot is open.
            Assert.Equal("[33CCFF]芯片槽已满[-]", installShowsDialog(player, 3));

            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            clickItem(player, 4);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnChipUpgrade");
            Assert.Equal("[33CCFF]芯片核心不能设置为主芯片[-]", dialogText(player));
        }
        Assert.Equal(new[] { PurpleAttackChip }, onlyAccount().Chips.Where(c => c.Load == OwnedChip.Loaded).Select(c => c.ChipID));
        Assert.Single(requests(FID.CsReciveLoadChip));
    }

    [Fact]
    public void Job19_MaterialChipsFeedTheMainChipForCoins()
    {
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, ArmorChip, SpeedChip)))
        {
            int coin = onlyAccount().Coin;
            player.Click(ChipSystem + "Buttons/BtnChipsUpgrade");
            chooseMainChip(player, 1);
            player.Click(Upgrade + "MainChipsMaterialsChoose/ChipMaterialGrid/Material1/ChipFrame");
            // Materials: the speed chip (green, 20 exp) and the armor chip (white, 10 exp).
            tickMaterial(player, 1);
            tickMaterial(player, 2);
            player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
            Assert.Equal("300", player.WaitForLabel("NeedCostCoins/GameObject"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            player.WaitFor(s => s.Any(l => l.EndsWith("LevelUpNeedExp/LblNum = 30/50")));
            Assert.Equal(coin - 300, onlyAccount().Coin);
        }
        Assert.Equal(new[] { PurpleAttackChip }, onlyAccount().Chips.Select(c => c.ChipID));
        Assert.Equal(30, chip(PurpleAttackChip).Exp);
    }

    [Fact]
    public void Job19_UpgradeChecksMainChipMaterialsPurpleLevelAndCoins()
    {
        // The level 1 attack chip is full at the player's level 1; the player has 50 coins.
        Action<Account> seed = account =>
        {
            give(account, PurpleAttackChip, AttackChipLv1, ArmorChip);
            account.Chips.Single(c => c.ChipID == AttackChipLv1).Exp = 100;
        };
        using (PlayerSession player = startInChipSystem(seed, account => account.Coin = 50))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsUpgrade");
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            Assert.Equal("[33CCFF]请选择主芯片[-]", closeDialog(player));

            // Main chips by colour and level: the purple chip, the level 1 attack chip, the armor chip.
            chooseMainChip(player, 2);
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            Assert.Equal("[33CCFF]请选择要添加的芯片[-]", closeDialog(player));

            // Materials: the purple chip, then the armor chip; a purple material is warned about.
            player.Click(Upgrade + "MainChipsMaterialsChoose/ChipMaterialGrid/Material1/ChipFrame");
            tickMaterial(player, 1);
            player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
            Assert.Equal("[33CCFF]材料中有紫色芯片，确定要消耗吗？[-]", dialogText(player));
            player.Click("YesNoToggleWindowController(Clone)/BtnYes");
            Assert.Equal("LV0", player.WaitForLabel("Material1/lblLevel"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            Assert.Equal("[33CCFF]芯片等级不可超过玩家等级[-]", closeDialog(player));

            // The armor chip (now listed second) fed the purple chip's 50 experience costs 500 coins.
            chooseMainChip(player, 2);
            Assert.Equal("500", player.WaitForLabel("NeedCostCoins/GameObject"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            Assert.Equal("[33CCFF]金币不足[-]", dialogText(player));
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(s => s.Any(l => l.Contains(Lobby + "ExchangeCoinWindow/")));
        }
        Assert.Empty(requests(FID.CsReciveChipUpgrade));
    }

    private Account onlyAccount()
    {
        return _server.Accounts.Single();
    }

    private OwnedChip chip(int chipID)
    {
        return onlyAccount().Chips.Single(c => c.ChipID == chipID);
    }

    private static void give(Account account, params int[] chipIDs)
    {
        foreach (int chipID in chipIDs)
        {
            account.Chips.Add(new OwnedChip { ServerID = account.NextChipServerID++, ChipID = chipID });
        }
    }

    private List<string> requests(ushort requestID)
    {
        lock (_serverLog)
        {
            return _serverLog.Where(l => l.StartsWith("recv " + requestID + " ")).ToList();
        }
    }

    /// <summary>
    /// A new player on a device whose account was given its chips first names the role, skips the
    /// teaching battle and opens the chip system from the lobby. With a change after the role, the
    /// game is started again so that it logs in to the changed account, whose lobby guides are done.
    /// </summary>
    private PlayerSession startInChipSystem(Action<Account> seed, Action<Account> afterRole = null)
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
        string deviceID = Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        seed(_server.GetOrCreateAccount(deviceID));
        PlayerSession player = new PlayerSession(_server.HttpPort, dataPath);
        player.Type("RegisterWindow/Window/Input", "芯片兵", 60);
        player.Click("RegisterWindow/Window/BtnCreate");
        player.Click("AwardsWindow/BtnOK");
        player.Click("TransTipsWindow/Btn/BtnGoto/Image Button");
        if (afterRole != null)
        {
            player.WaitFor(s => s.Any(l => l.EndsWith("StartMenu/LeftMenu/Grid/BtnChipSystem")));
            player.Dispose();
            afterRole(onlyAccount());
            onlyAccount().GuideTriggers.AddRange(_passedGuides);
            player = new PlayerSession(_server.HttpPort, dataPath);
        }
        player.WaitFor(s =>
        {
            if (s.Any(l => l.EndsWith(ChipSystem + "Buttons/BtnChipsLibrary")))
            {
                return true;
            }
            if (s.Any(l => l.EndsWith("StartMenu/LeftMenu/Grid/BtnChipSystem")))
            {
                player.Click("StartMenu/LeftMenu/Grid/BtnChipSystem");
            }
            return false;
        }, 60);
        return player;
    }

    private static void clickItem(PlayerSession player, int n)
    {
        player.WaitFor(s => s.Count(l => l == "button " + LibraryItem) >= n);
        player.Do("click " + LibraryItem + "#" + n);
    }

    private static void tickMaterial(PlayerSession player, int n)
    {
        player.WaitFor(s => s.Count(l => l == "button " + LibraryItem) >= n);
        player.Do("click " + LibraryItem + "/Toggle#" + n);
    }

    private static void chooseMainChip(PlayerSession player, int n)
    {
        player.Click(Upgrade + "MainChipsChoose/MainChipsPos/spMainChipFrame/spMainChip");
        clickItem(player, n);
        player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
        player.WaitForLabel(Upgrade + "MainChipsChoose/CurChipInfo/ChipName");
    }

    /// <summary>Selects the n-th chip of the whole library, taps install, and returns the dialog shown (closed with OK).</summary>
    private static string installShowsDialog(PlayerSession player, int n)
    {
        player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
        clickItem(player, n);
        player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
        return closeDialog(player);
    }

    private static string dialogText(PlayerSession player)
    {
        List<string> screen = player.WaitFor(s => s.Any(l => l.Contains(Dialog)));
        string line = screen.Last(l => l.Contains(Dialog));
        return line.Substring(line.IndexOf(Dialog) + Dialog.Length);
    }

    private static string closeDialog(PlayerSession player)
    {
        string text = dialogText(player);
        List<string> screen = player.Screen();
        string button = screen.Last(l => l.StartsWith("button ") && l.Contains("WindowController(Clone)/Btn"));
        player.Do("click " + button.Substring(7));
        player.WaitFor(s => !s.Any(l => l.Contains(Dialog)));
        return text;
    }
}
