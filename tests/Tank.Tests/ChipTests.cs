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
public class ChipTests : GameServerTestBase
{
    /// <summary>
    /// Every path is matched against the screen lines that PlayerSession reports, so a change to
    /// the UI hierarchy breaks these prefixes.
    /// </summary>
    private const string Lobby = "UILobby(Clone)/Camera/";
    private const string ChipSystem = Lobby + "ChipSystemWindow/ChipMainMenu/";
    private const string Library = Lobby + "ChipLibrary/";
    /// <summary>
    /// This is the path of the first bag row; later rows get an index suffix (see libraryItem).
    /// </summary>
    private const string LibraryItem = Library + "ChipContainer/Scroll View/gdChipBag/Param(Clone)";
    private const string Upgrade = Lobby + "ChipUpgrade/";
    private const string BuyWindow = Lobby + "ChipBuyWindow/";
    /// <summary>
    /// Matched with Contains, so this also finds OKCancelWindowController(Clone) and
    /// YesNoToggleWindowController(Clone) dialogs. The dialog text is everything after " = ".
    /// </summary>
    private const string Dialog = "WindowController(Clone)/LblContent = ";

    /// <summary>Chip templates (t_chip_templete ids) the tests give.</summary>
    private const int AttackChipLv1 = 1;
    private const int ArmorChipLv1 = 2;
    private const int AttackChip = 3;
    private const int ArmorChip = 8;
    private const int PurpleAttackChip = 25;
    private const int ChipCore = 31;
    private const int SpeedChip = 32;

    /// <summary>
    /// Passing false keeps the base from starting a server on the unchanged data. dataCopy asserts
    /// that each old text is present, so a data file without that exact tab-separated pair fails in
    /// the constructor.
    /// </summary>
    public ChipTests()
        : base(false)
    {
        startServer(dataCopy(
            "\tchip_open_battle_times\t3", "\tchip_open_battle_times\t0",
            "\tchip_lottery_open_battle_times\t5", "\tchip_lottery_open_battle_times\t0"));
    }

    [Fact]
    public void Job18_AChipIsInstalledReplacedLockedAndUninstalled()
    {
        // Only the purple and armor chips are owned, so the library lists the purple chip as row 1
        // and the armor chip as row 2.
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, ArmorChip)))
        {
            // The open slot leads to the library; the purple chip is listed first.
            player.Click(ChipSystem + "ChipTrenchList/ChipTrenchPos1");
            clickItem(player, 1);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            Assert.Equal("强攻芯片", player.WaitForLabel("ChipTrenchPos1/ChipLine/LblName"));

            // Replace goes through the same library and install button, and the slot's name label
            // then changes to the armor chip's.
            player.Click(ChipSystem + "ChipTrenchList/ChipTrenchPos1");
            player.Click(ChipSystem + "ChipInfoTips/Buttons/BtnReplace");
            clickItem(player, 2);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            player.WaitFor(s => s.Any(l => l.EndsWith("ChipTrenchPos1/ChipLine/LblName = 护甲芯片")));

            // The equipped chip is listed first now.
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            clickItem(player, 1);
            // The lock button's label names the action it offers. After the first tap it reads the
            // opposite and the server's chip is Locked; the second tap switches it back.
            Assert.Equal("锁定", player.WaitForLabel("BtnUnlock/Label"));
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnUnlock");
            player.WaitFor(s => s.Any(l => l.EndsWith("BtnUnlock/Label = 解锁")));
            Assert.Equal(OwnedChip.Locked, chip(ArmorChip).Lock);
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnUnlock");
            player.WaitFor(s => s.Any(l => l.EndsWith("BtnUnlock/Label = 锁定")));

            // For an equipped chip, the install button offers removal instead. After the tap the
            // test waits for the chip system buttons and for the slot's name line to be gone.
            Assert.Equal("卸下", player.WaitForLabel("BtnInstall/Label"));
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
            player.WaitFor(s => s.Any(l => l.EndsWith(ChipSystem + "Buttons/BtnChipsUpgrade"))
                                && !s.Any(l => l.Contains("ChipTrenchPos1/ChipLine/LblName")));
        }
        // Checked after the session is disposed, against what the server stored: nothing is loaded
        // and the second lock tap reached it.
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

            // Row 2 is the white attack chip, which is refused because the purple one of the same
            // type is already in the slot.
            Assert.Equal("[33CCFF]已装备同类型的芯片[-]", installShowsDialog(player, 2));
            Assert.Equal("[33CCFF]芯片核心不能装备[-]", installShowsDialog(player, 4));
            // At level 1 one slot is open.
            Assert.Equal("[33CCFF]芯片槽已满[-]", installShowsDialog(player, 3));

            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            clickItem(player, 4);
            // The upgrade button in the library would make the chosen chip the main chip, and a
            // chip core is refused for that.
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnChipUpgrade");
            Assert.Equal("[33CCFF]芯片核心不能设置为主芯片[-]", dialogText(player));
        }
        // Only the first install went through, and a single load request shows the three refusals
        // never reached the server.
        Assert.Equal(new[] { PurpleAttackChip }, onlyAccount().Chips.Where(c => c.Load == OwnedChip.Loaded).Select(c => c.ChipID));
        Assert.Single(requests(FID.CsReciveLoadChip));
    }

    [Fact]
    public void Job19_MaterialChipsFeedTheMainChipForCoins()
    {
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, ArmorChip, SpeedChip)))
        {
            // Coins are read from the server before the upgrade so the charge can be checked as a
            // difference.
            int coin = onlyAccount().Coin;
            player.Click(ChipSystem + "Buttons/BtnChipsUpgrade");
            chooseMainChip(player, 1);
            player.Click(Upgrade + "MainChipsMaterialsChoose/ChipMaterialGrid/Material1/ChipFrame");
            // Materials: the speed chip (green, 20 exp) and the armor chip (white, 10 exp).
            tickMaterial(player, 1);
            tickMaterial(player, 2);
            player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
            // At level 0 each experience point costs 10 coins: 10 + 20 = 30 exp gives 300.
            Assert.Equal("300", player.WaitForLabel("NeedCostCoins/GameObject"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            // 30/50 is the main chip's new experience against what its next level needs.
            player.WaitFor(s => s.Any(l => l.EndsWith("LevelUpNeedExp/LblNum = 30/50")));
            Assert.Equal(coin - 300, onlyAccount().Coin);
        }
        // The material chips are consumed, so only the main chip is left.
        Assert.Equal(new[] { PurpleAttackChip }, onlyAccount().Chips.Select(c => c.ChipID));
        Assert.Equal(30, chip(PurpleAttackChip).Exp);
    }

    [Fact]
    public void Job19_AutoAddFillsOnlyTheSlotsLeftByAHandPickedMaterial()
    {
        using (PlayerSession player = startInChipSystem(account => give(account, PurpleAttackChip, ArmorChip, SpeedChip)))
        {
            int coin = onlyAccount().Coin;
            player.Click(ChipSystem + "Buttons/BtnChipsUpgrade");
            chooseMainChip(player, 1);
            // The armor chip (white, 10 exp) is picked by hand into the first slot.
            player.Click(Upgrade + "MainChipsMaterialsChoose/ChipMaterialGrid/Material1/ChipFrame");
            tickMaterial(player, 2);
            player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
            // The hand-picked armor chip alone is 10 exp, so 100 coins.
            Assert.Equal("100", player.WaitForLabel("NeedCostCoins/GameObject"));
            // Auto add puts the speed chip (green, 20 exp) into the second slot beside it.
            player.Click(Upgrade + "MainChipsMaterialsChoose/BtnAutoAddMaterial");
            // Auto add keeps the hand-picked chip and fills the second slot with the speed chip,
            // which brings the cost to 300, the same as picking both by hand.
            Assert.Equal("300", player.WaitForLabel("NeedCostCoins/GameObject"));
            Assert.Equal("LV0", player.WaitForLabel("Material2/lblLevel"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            player.WaitFor(s => s.Any(l => l.EndsWith("LevelUpNeedExp/LblNum = 30/50")));
            Assert.Equal(coin - 300, onlyAccount().Coin);
        }
        Assert.Equal(new[] { PurpleAttackChip }, onlyAccount().Chips.Select(c => c.ChipID));
    }

    [Fact]
    public void Job19_ExperiencePastThePlayersLevelIsLostAndNotPaid()
    {
        // The armor chip is listed before the two cores and becomes the main chip.
        using (PlayerSession player = startInChipSystem(account => give(account, ArmorChip, ChipCore, ChipCore)))
        {
            int coin = onlyAccount().Coin;
            player.Click(ChipSystem + "Buttons/BtnChipsUpgrade");
            chooseMainChip(player, 1);
            player.Click(Upgrade + "MainChipsMaterialsChoose/ChipMaterialGrid/Material1/ChipFrame");
            tickMaterial(player, 1);
            tickMaterial(player, 2);
            player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
            // Two chip cores give 200; up to level 1 full takes 50 at 10 coins and 100 at 100 coins.
            Assert.Equal("10500", player.WaitForLabel("NeedCostCoins/GameObject"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            // The overflow is warned about, and the upgrade proceeds only after OK.
            Assert.Equal("[33CCFF]此次升级，经验会溢出，多余经验不会返还[-]", dialogText(player));
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            // The level is capped at the player's level of 1, and experience stops at 100/100.
            player.WaitFor(s => s.Any(l => l.EndsWith("CurChipInfo/Level/LblLevel = 等级：1/1"))
                                && s.Any(l => l.EndsWith("LevelUpNeedExp/LblNum = 100/100")));
            Assert.Equal(coin - 10500, onlyAccount().Coin);
        }
        // After the level-up the owned chip's template id is ArmorChipLv1 rather than ArmorChip,
        // and both cores are consumed.
        Assert.Equal(new[] { ArmorChipLv1 }, onlyAccount().Chips.Select(c => c.ChipID));
    }

    [Fact]
    public void Job19_UpgradeChecksMainChipMaterialsPurpleLevelAndCoins()
    {
        // The level 1 attack chip is full at the player's level 1; the player has 50 coins.
        Action<Account> seed = account =>
        {
            give(account, PurpleAttackChip, AttackChipLv1, ArmorChip);
            // Exp 100 fills level 1, so this chip cannot go up at the player's level 1.
            account.Chips.Single(c => c.ChipID == AttackChipLv1).Exp = 100;
        };
        // Because afterRole is given, startInChipSystem restarts the game after the coin change so
        // the client sees 50 coins.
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
            // Choosing a purple chip as material asks for confirmation before it is added.
            Assert.Equal("[33CCFF]材料中有紫色芯片，确定要消耗吗？[-]", dialogText(player));
            player.Click("YesNoToggleWindowController(Clone)/BtnYes");
            Assert.Equal("LV0", player.WaitForLabel("Material1/lblLevel"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            // The level-1 attack chip is full, so any material would push it past the player's
            // level.
            Assert.Equal("[33CCFF]芯片等级不可超过玩家等级[-]", closeDialog(player));

            // The armor chip (now listed second) fed the purple chip's 50 experience costs 500 coins.
            chooseMainChip(player, 2);
            // Traced: 50 exp at 10 coins each gives 500, more than the 50 coins the player holds.
            Assert.Equal("500", player.WaitForLabel("NeedCostCoins/GameObject"));
            player.Click(Upgrade + "BottomBar/BtnUpgrade");
            Assert.Equal("[33CCFF]金币不足[-]", dialogText(player));
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            // OK on the shortage dialog opens the coin exchange window.
            player.WaitFor(s => s.Any(l => l.Contains(Lobby + "ExchangeCoinWindow/")));
        }
        // Every refusal above happened in the client, so the server logged no upgrade request.
        Assert.Empty(requests(FID.CsReciveChipUpgrade));
    }

    [Fact]
    public void Job20_TheChipStoreIsExtendedForDiamonds()
    {
        string window = Library + "AddLimitWindow/Window/";
        using (PlayerSession player = startInChipSystem(account => give(account, ArmorChip)))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            // One armor chip in a store of 20.
            Assert.Equal("1/20", player.WaitForLabel("TopRightBar/LblPackageNum"));
            // Six steps of 20 slots cost 300 diamonds; the player has 250.
            player.Click(Library + "TopRightBar/BtnExpand");
            for (int i = 0; i < 5; i++)
            {
                player.Click(window + "transInfo/BtnAdd");
            }
            Assert.Equal("300", player.WaitForLabel(window + "GameObject/DiamondNum"));
            player.Click(window + "BtnOK");
            Assert.Equal("[33CCFF]钻石不足[-]", closeDialog(player));

            player.Click(Library + "TopRightBar/BtnExpand");
            for (int i = 0; i < 5; i++)
            {
                player.Click(window + "transInfo/BtnReduce");
            }
            // After five reductions the window holds one step of 20 slots, priced at 50 diamonds.
            Assert.Equal("20", player.WaitForLabel(window + "transInfo/Bg/Label"));
            player.Click(window + "BtnOK");
            player.WaitFor(s => s.Any(l => l.EndsWith("TopRightBar/LblPackageNum = 1/40")));
        }
        // Traced: 20 + 20 = 40 slots, and 250 − 50 = 200 diamonds.
        Assert.Equal(40, onlyAccount().ChipStoreMax);
        Assert.Equal(250 - 50, onlyAccount().Diamond);
    }

    [Fact]
    public void Job20_AStoreAtTheMaximumIsNotExtended()
    {
        using (PlayerSession player = startInChipSystem(account => account.ChipStoreMax = 200))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            Assert.Equal("0/200", player.WaitForLabel("TopRightBar/LblPackageNum"));
            player.Click(Library + "TopRightBar/BtnExpand");
            player.Click(Library + "AddLimitWindow/Window/transInfo/BtnAdd");
            // Adding a step is refused on screen at the 200-slot maximum.
            Assert.Equal("[33CCFF]芯片仓库已达到最大容量[-]", closeDialog(player));

            // The window's one step is sent as it is, and the server refuses it.
            player.Click(Library + "AddLimitWindow/Window/BtnOK");
            // Waiting on the server's log shows that the request was really sent. The one-second
            // wait gives any reply time to reach the screen before the unchanged count is checked.
            player.WaitFor(s => requests(FID.CsReciveChipExpand).Count == 1);
            player.Do("wait 1");
            Assert.Equal("0/200", player.WaitForLabel("TopRightBar/LblPackageNum"));
        }
        // Neither the store size nor the diamonds changed on the server.
        Assert.Equal(200, onlyAccount().ChipStoreMax);
        Assert.Equal(250, onlyAccount().Diamond);
    }

    [Fact]
    public void Job21_ChipCoresAreBoughtFreeOnceAndTenTimes()
    {
        // The empty seed leaves the store empty. The diamond change forces the restart path in
        // startInChipSystem.
        using (PlayerSession player = startInChipSystem(account => { }, account => account.Diamond = 1000))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnGetChips");
            Assert.Equal("本次购买免费", player.WaitForLabel("ChipBUyOnce/LblReaminFreeTime"));
            player.Click(BuyWindow + "Window/TransChipBuy/ChipBUyOnce/BtnBuy");
            // The first single buy is free. Waiting on the server's chip count comes before
            // matching the names shown against the new chip.
            player.WaitFor(s => onlyAccount().Chips.Count == 1);
            waitForAward(player, onlyAccount().Chips);
            // The remaining count is computed from the server's account, so it matches whatever
            // this draw did to the purple counter.
            Assert.Equal(string.Format("还有{0}次必出紫色芯片", drawsToPurple()), player.WaitForLabel("ChipBuyResultWindow/Mask/LblTips"));
            Assert.EndsWith("后免费[-]", player.WaitForLabel("ChipBuyResultWindow/Mask/LblReaminFreeTime"));

            // Again: the free draw is cooling down, so this one costs chip_lottery_diamond.
            player.Click(BuyWindow + "ChipBuyResultWindow/Mask/BtnBuy");
            player.WaitFor(s => onlyAccount().Chips.Count == 2);
            // Skip(1) compares only the chip drawn by this buy.
            waitForAward(player, onlyAccount().Chips.Skip(1));
            // Closing the result stops the top bar's count of the diamonds: a person looks at it first.
            player.Do("wait 2");
            player.Click(BuyWindow + "ChipBuyResultWindow/Mask/BtnOk");
            // The single-buy price shown once the free draw is used up.
            Assert.Equal("100", player.WaitForLabel("ChipBUyOnce/DiamondBG/Label"));

            player.Click(BuyWindow + "Window/TransChipBuy/ChipBUyMore/BtnBuy");
            player.WaitFor(s => onlyAccount().Chips.Count == 12);
            // Skip(2) leaves the ten chips of the ten-draw, and their names are compared as a
            // sorted multiset.
            List<string> names = waitForAward(player, onlyAccount().Chips.Skip(2));
            Assert.Contains(names, n => n == "强攻芯片" || n == "远射芯片");
            Assert.Equal("再买十个", player.WaitForLabel("ChipBuyResultWindow/Mask/BtnBuy/Label"));
            player.Do("wait 2");
            player.Click(BuyWindow + "ChipBuyResultWindow/Mask/BtnOk");
            player.Click(BuyWindow + "Window/BtnClose");
            player.WaitFor(s => s.Any(l => l.EndsWith("TopRightBar/LblPackageNum = 12/20")));
            player.Click(Library + "BtnBack");
            // Traced from the assertions: 1000 − 100 for the second single leaves 900, which the
            // ten-draw must take for the bar to read 0.
            player.WaitFor(s => s.Any(l => l.EndsWith("DiamondInfo/LabelDiamondValue = 0")));
        }
        Assert.Equal(0, onlyAccount().Diamond);
    }

    [Fact]
    public void Job21_AFullStoreOrTooFewDiamondsStopTheBuy()
    {
        // Twenty armor chips fill the default store of 20, so the buy first offers to extend the
        // store.
        using (PlayerSession player = startInChipSystem(account => give(account, Enumerable.Repeat(ArmorChip, 20).ToArray())))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnGetChips");
            player.Click(BuyWindow + "Window/TransChipBuy/ChipBUyOnce/BtnBuy");
            Assert.Equal("当前芯片仓库容量已超上限，是否清理芯片仓库，或扩充芯片仓库上限", player.WaitForLabel("TipsWindow/Window/LabelDescription"));
            player.Click(BuyWindow + "TipsWindow/Window/BtnAddLimit");
            // Extending from the buy window costs one 50-diamond step, raising the store to 40.
            Assert.Equal("50", player.WaitForLabel("AddLimitWindow/Window/GameObject/DiamondNum"));
            player.Click(BuyWindow + "AddLimitWindow/Window/BtnOK");
            player.WaitFor(s => onlyAccount().ChipStoreMax == 40);

            player.Click(BuyWindow + "Window/TransChipBuy/ChipBUyMore/BtnBuy");
            // With 200 diamonds left, the ten-draw is refused in the client.
            Assert.Equal("[33CCFF]钻石不足[-]", closeDialog(player));
        }
        // Both refusals kept the store at 20 chips, and no buy request was logged.
        Assert.Equal(20, onlyAccount().Chips.Count);
        Assert.Empty(requests(FID.CsGetAwardResultOnBuyChipCore));

        // Another player, whose store is full at chip_store_max_end, cannot make it grow.
        using (PlayerSession player = startInChipSystem(account =>
        {
            account.ChipStoreMax = 200;
            give(account, Enumerable.Repeat(ArmorChip, 200).ToArray());
        }))
        {
            player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
            player.Click(Library + "BottomBar/LibraryButtonGrid/BtnGetChips");
            player.Click(BuyWindow + "Window/TransChipBuy/ChipBUyOnce/BtnBuy");
            Assert.Equal("当前芯片背包已达到最大上限，不可扩充，是否清理芯片仓库。", player.WaitForLabel("TipsWindow/Window/LabelDescription"));
        }
        Assert.Empty(requests(FID.CsGetAwardResultOnBuyChipCore));
    }

    /// <summary>
    /// Single throws if the account holds two chips of the template, as in the tests that give two
    /// chip cores.
    /// </summary>
    private OwnedChip chip(int chipID)
    {
        return onlyAccount().Chips.Single(c => c.ChipID == chipID);
    }

    private string chipName(OwnedChip owned)
    {
        // Names come from the server's base data, so they match the labels the client builds from
        // the same data.
        return _server.BaseData.t_chip_templete_List.Single(t => t.id == owned.ChipID).name;
    }

    private int drawsToPurple()
    {
        // Draws left before a purple chip is guaranteed, from the server's counter since the last
        // purple.
        return PlayerDataMessages.PurpleChipEvery - onlyAccount().ChipDrawsSincePurple;
    }

    /// <summary>Waits for the buy result window to show the names of the chips drawn, and returns them.</summary>
    private List<string> waitForAward(PlayerSession player, IEnumerable<OwnedChip> drawn)
    {
        const string name = "/transChipAward/LblChipName = ";
        List<string> expected = drawn.Select(chipName).OrderBy(n => n).ToList();
        Func<List<string>, List<string>> shown = s => s.Where(l => l.Contains(name)).Select(l => l.Substring(l.IndexOf(name) + name.Length)).ToList();
        List<string> screen = player.WaitFor(s => shown(s).OrderBy(n => n).SequenceEqual(expected));
        return shown(screen);
    }

    private static void give(Account account, params int[] chipIDs)
    {
        foreach (int chipID in chipIDs)
        {
            // Server ids come from the account's counter, so each given chip gets a distinct one.
            account.Chips.Add(new OwnedChip { ServerID = account.NextChipServerID++, ChipID = chipID });
        }
    }

    /// <summary>
    /// A new player on a device whose account was given its chips first names the role, skips the
    /// teaching battle, takes the day's login award, skips the lobby guides and opens the chip system
    /// from the lobby. With a change after the role, the game is started again so that it logs in to
    /// the changed account, whose lobby guides are done.
    /// </summary>
    private PlayerSession startInChipSystem(Action<Account> seed, Action<Account> afterRole = null)
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
        string deviceID = Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        // The seed runs before the game boots, so the first login already sees the seeded chips.
        seed(_server.GetOrCreateAccount(deviceID));
        PlayerSession player = new PlayerSession(_server.HttpPort, dataPath);
        // The name is typed once the random name the window asks for is in.
        waitForRandomName(player);
        // The account count makes the role name differ when a test makes a second player on the
        // same server.
        player.Type("RegisterWindow/Window/Input", "芯片兵" + _server.Accounts.Count);
        player.Click("RegisterWindow/Window/BtnCreate");
        closeWelcomeAward(player);
        player.Click(GuideSkip);
        takeDailyAward(player);
        skipGuideTips(player);
        // The chip button on the lobby shows that the role exists. The game is then stopped, the
        // account is changed and given the passed guides, and the game is rebooted on the same
        // folder.
        if (afterRole != null)
        {
            player.WaitFor(s => s.Any(l => l.EndsWith("StartMenu/LeftMenu/Grid/BtnChipSystem")));
            player.Dispose();
            afterRole(onlyAccountOf(deviceID));
            onlyAccountOf(deviceID).GuideTriggers.AddRange(_passedGuides);
            player = new PlayerSession(_server.HttpPort, dataPath);
        }
        // The top bar's counters have run up to the account's coins and diamonds.
        Account account = onlyAccountOf(deviceID);
        // Both counters must reach the server's values within 60 seconds. Taps before then would
        // race the counting labels.
        player.WaitFor(s => s.Any(l => l.EndsWith("MoneyInfo/LabelMoneyValue = " + account.Coin))
                            && s.Any(l => l.EndsWith("DiamondInfo/LabelDiamondValue = " + account.Diamond)), 60);
        // The predicate taps the chip system button on each poll while it is shown. It stops once
        // the chip system's library button appears, which covers taps lost during transitions.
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
        // Contains on the screen list matches a whole line, so the row must be reported exactly as
        // a button.
        player.WaitFor(s => s.Contains("button " + libraryItem(n)));
        player.Do("click " + libraryItem(n));
    }

    private static void tickMaterial(PlayerSession player, int n)
    {
        player.WaitFor(s => s.Contains("button " + libraryItem(n)));
        // The material tick is the row's Toggle child, not the row itself.
        player.Do("click " + libraryItem(n) + "/Toggle");
    }

    /// <summary>The path of the library's n-th item (from 1), as the screen shows it.</summary>
    private static string libraryItem(int n)
    {
        // For example, n = 1 gives …/Param(Clone) and n = 3 gives …/Param(Clone)[3].
        return n == 1 ? LibraryItem : LibraryItem + "[" + n + "]";
    }

    private static void chooseMainChip(PlayerSession player, int n)
    {
        // The main chip frame opens the library. Its choice is confirmed with the same add button
        // the materials use, and the main chip's name label shows it has taken.
        player.Click(Upgrade + "MainChipsChoose/MainChipsPos/spMainChipFrame/spMainChip");
        clickItem(player, n);
        player.Click(Library + "BottomBar/ChooseChipsMaterial/BtnAddMatrial");
        player.WaitForLabel(Upgrade + "MainChipsChoose/CurChipInfo/ChipName");
    }

    /// <summary>Selects the n-th chip of the whole library, taps install, and returns the dialog shown (closed with OK).</summary>
    private static string installShowsDialog(PlayerSession player, int n)
    {
        // The library is reopened each time, so n always counts from the top of the whole list.
        player.Click(ChipSystem + "Buttons/BtnChipsLibrary");
        clickItem(player, n);
        player.Click(Library + "BottomBar/LibraryButtonGrid/BtnInstall");
        return closeDialog(player);
    }

    private static string dialogText(PlayerSession player)
    {
        // When several dialog lines are shown, the last one listed is taken. The returned text
        // keeps its colour markup.
        List<string> screen = player.WaitFor(s => s.Any(l => l.Contains(Dialog)));
        string line = screen.Last(l => l.Contains(Dialog));
        return line.Substring(line.IndexOf(Dialog) + Dialog.Length);
    }

    private static string closeDialog(PlayerSession player)
    {
        string text = dialogText(player);
        // A fresh screen is read to find the dialog's own button. Substring(7) drops the "button "
        // prefix, and the wait ensures the dialog is gone before the next tap.
        List<string> screen = player.Screen();
        string button = screen.Last(l => l.StartsWith("button ") && l.Contains("WindowController(Clone)/Btn"));
        player.Do("click " + button.Substring(7));
        player.WaitFor(s => !s.Any(l => l.Contains(Dialog)));
        return text;
    }
}
