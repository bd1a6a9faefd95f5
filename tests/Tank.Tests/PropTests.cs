using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 22-23 from the start: the prop window (DaoJv) reached from the lobby's prop bar, props
/// equipped and unloaded by drag and drop, bought from the quartermaster, sold to him and boxes
/// opened; the server stand-in in-process on free loopback ports, the game through stubs/Player.
/// </summary>
public class PropTests : GameServerTestBase
{
    private const string Window = "UILobby(Clone)/Camera/PropWindows/";
    private const string Warehouse = Window + "Window/CangKu/Scrollview/CangKuGrid/Param(Clone)";
    private const string Shop = Window + "Window/JunXuGuan/Scrollview/JunXuGuanGrid/Param(Clone)";
    private const string Slots = Window + "PropContainer/EquipmentGrid/GridPropContainer";
    private const string SkillSlot = Window + "PropContainer/SkillSlotGrid/SkillSlotItem";
    private const string Dialog = "OKWindowController(Clone)/LblContent";

    /// <summary>Props of the data: buff props, skill props of the tanks 101 and 201, boxes.</summary>
    private const int RepairTool = 1002;
    private const int Ammo = 1004;
    private const int Jammer = 1005;
    private const int LiebaSkillProp = 1015;
    private const int LeitingSkillProp = 1021;
    private const int SilverBox = 1026;
    private const int GoldBox = 1024;

    /// <summary>
    /// An account with a role past the newbie guides, on the device of a new data folder, holding
    /// the props given as id, count pairs.
    /// </summary>
    private Account veteranWith(string deviceID, params int[] propsAndCounts)
    {
        Account account = veteran("老兵", deviceID);
        for (int i = 0; i < propsAndCounts.Length; i += 2)
        {
            account.Props[propsAndCounts[i]] = propsAndCounts[i + 1];
        }
        return account;
    }

    /// <summary>Boots the game as the veteran's device and opens the prop window from the lobby.</summary>
    private PlayerSession openPropWindow(Account account)
    {
        PlayerSession player = new PlayerSession(_server.HttpPort, deviceOf(account));
        player.Click("StartMenu/PropContainerBTN", 90);
        player.WaitFor(screen => screen.Any(l => l.StartsWith("button " + Window + "Window/Close")));
        return player;
    }

    /// <summary>The path of a part of the warehouse or shop row showing the prop's name.</summary>
    private static string row(List<string> screen, string list, string propName, string part)
    {
        string rowPath = rowOf(screen, list, propName);
        Assert.True(rowPath != null, propName + " is not listed:\n" + string.Join("\n", screen));
        return rowPath + "/" + part;
    }

    /// <summary>The path of the row (list, list[2], ...) whose name label shows the prop's name, or null.</summary>
    private static string rowOf(List<string> screen, string list, string propName)
    {
        Regex name = new Regex("^label  (" + Regex.Escape(list) + @"(\[\d+\])?)/LabelName = " + Regex.Escape(propName) + "$");
        Match match = screen.Select(l => name.Match(l)).FirstOrDefault(m => m.Success);
        return match == null ? null : match.Groups[1].Value;
    }

    /// <summary>The warehouse count shown for the prop ("x7"), or null when it is not in the warehouse.</summary>
    private static string warehouseCount(List<string> screen, string propName)
    {
        string rowPath = rowOf(screen, Warehouse, propName);
        string count = rowPath == null ? null : screen.FirstOrDefault(l => l.StartsWith("label  " + rowPath + "/LabelCount = "));
        return count == null ? null : count.Substring(count.IndexOf(" = ") + 3);
    }

    private string propName(int propID)
    {
        return _server.BaseData.t_item_templete_List.Single(p => p.id == propID).name;
    }

    [Fact]
    public void Job22_DraggedPropsAreEquippedOnTheTankAndTakenOff()
    {
        Account account = veteranWith("prop-equip", Ammo, 10, LiebaSkillProp, 5);
        using (PlayerSession player = openPropWindow(account))
        {
            List<string> screen = player.Screen();
            player.Do("drag " + row(screen, Warehouse, propName(Ammo), "SpritePropIcon") + " " + Slots + "0");
            // The slot holds the battle's limit (3); the rest stays in the warehouse.
            screen = player.WaitFor(s => warehouseCount(s, propName(Ammo)) == "x7");
            Assert.Contains(screen, l => l.EndsWith(Slots + "0/Param(Clone)/LabelNum = 3/3"));

            player.Do("drag " + row(screen, Warehouse, propName(LiebaSkillProp), "SpritePropIcon") + " " + SkillSlot);
            screen = player.WaitFor(s => s.Any(l => l.EndsWith(Window + "PropContainer/SpriteSkillSlot/LabelDownNum = 3")));
            Assert.Equal("x2", warehouseCount(screen, propName(LiebaSkillProp)));
            Assert.Equal(Ammo, account.EquippedProps[0]);
            Assert.Equal(new[] { LiebaSkillProp }, account.EquippedSkillProps);

            player.Do("drag " + Slots + "0/Param(Clone) " + Window + "Window/CangKu/CangKuBG");
            screen = player.WaitFor(s => warehouseCount(s, propName(Ammo)) == "x10");
            Assert.DoesNotContain(screen, l => l.Contains(Slots + "0/Param(Clone)"));
            Assert.Empty(account.EquippedProps);

            player.Click(Window + "Window/Close");
            player.WaitFor(s => s.Any(l => l.EndsWith("StartMenu/PropContainerBTN/BtnSkillIcon/LabelDownNum = 3")));
        }
    }

    [Fact]
    public void Job22_APropThatDoesNotFitTheTankOrTheSlotIsNotEquipped()
    {
        Account account = veteranWith("prop-misfit", LeitingSkillProp, 5, SilverBox, 1);
        using (PlayerSession player = openPropWindow(account))
        {
            // The client's check: the skill slot takes only the current tank's skill prop.
            List<string> screen = player.Screen();
            player.Do("drag " + row(screen, Warehouse, propName(LeitingSkillProp), "SpritePropIcon") + " " + SkillSlot);
            string notMatch = player.WaitForLabel(Dialog);
            Assert.Contains(propName(LeitingSkillProp), notMatch);
            Assert.Contains("猎豹", notMatch);
            Assert.False(received(FID.CsDaoJvEquipment));
            player.Click("OKWindowController(Clone)/BtnOK");

            // A box is never equipped.
            player.Do("drag " + row(screen, Warehouse, propName(SilverBox), "SpritePropIcon") + " " + Slots + "0");
            player.Do("wait 0.5");
            Assert.False(received(FID.CsDaoJvEquipment));

            // Dropped on a buff slot the skill prop goes to the skill slot, and the server refuses it.
            screen = player.Screen();
            player.Do("drag " + row(screen, Warehouse, propName(LeitingSkillProp), "SpritePropIcon") + " " + Slots + "0");
            Assert.Contains("技能道具与当前坦克不匹配", player.WaitForLabel(Dialog));
            Assert.Empty(account.EquippedSkillProps);
            Assert.Equal("x5", warehouseCount(player.Screen(), propName(LeitingSkillProp)));
        }
    }

    [Fact]
    public void Job23_PropsAreBoughtSoldAndABoxIsOpened()
    {
        Account account = veteranWith("prop-trade", SilverBox, 2);
        using (PlayerSession player = openPropWindow(account))
        {
            // Two packs of five ammo at 4 diamonds each: 40 diamonds.
            List<string> screen = player.Screen();
            player.Do("click " + row(screen, Shop, propName(Ammo), "BtnBuy"));
            player.Click(Window + "Buy/Window/BuyNum/BtnAdd");
            Assert.Equal("40", player.WaitForLabel(Window + "Buy/Window/Money/Diamond/LabelNeedMoney"));
            player.Click(Window + "Buy/Window/BtnOK");
            screen = player.WaitFor(s => warehouseCount(s, propName(Ammo)) == "x10"
                                         && s.Any(l => l.EndsWith("DiamondInfo/LabelDiamondValue = 160")));

            // Three ammo sold to the quartermaster at 80 coins each.
            player.Do("drag " + row(screen, Warehouse, propName(Ammo), "SpritePropIcon") + " " + Shop);
            player.Click(Window + "Sale/Window/SaleNum/BtnAdd");
            player.Click(Window + "Sale/Window/SaleNum/BtnAdd");
            Assert.Equal("240", player.WaitForLabel(Window + "Sale/Window/Money/LabelMoney"));
            player.Click(Window + "Sale/Window/BtnOK");
            player.WaitFor(s => warehouseCount(s, propName(Ammo)) == "x7"
                                && s.Any(l => l.EndsWith("MoneyInfo/LabelMoneyValue = 20240")));

            // The silver box gives its 3000 coins.
            screen = player.Screen();
            player.Do("click " + row(screen, Warehouse, propName(SilverBox), "BtnOpen"));
            screen = player.WaitFor(s => s.Any(l => l.EndsWith("AwardsWindow/Grid/Param(Clone)/Animation/LabelValue = 3000")), 10);
            Assert.Equal("x1", warehouseCount(screen, propName(SilverBox)));
            player.WaitFor(s => s.Any(l => l.EndsWith("MoneyInfo/LabelMoneyValue = 23240")));
        }
        Assert.Equal(new Dictionary<int, int> { { SilverBox, 1 }, { Ammo, 7 } }, account.Props);
    }

    /// <summary>
    /// Job 23's coin prices: a prop whose coin price is the greater one (a repair tool, 300 coins)
    /// is bought for coins.
    /// </summary>
    [Fact]
    public void Job23_APropOfACoinPriceIsBoughtForCoins()
    {
        Account account = veteranWith("prop-coin");
        using (PlayerSession player = openPropWindow(account))
        {
            player.Do("click " + row(player.Screen(), Shop, propName(RepairTool), "BtnBuy"));
            Assert.Equal("300", player.WaitForLabel(Window + "Buy/Window/Money/Coin/LabelNeedMoney"));
            player.Click(Window + "Buy/Window/BtnOK");
            player.WaitFor(s => warehouseCount(s, propName(RepairTool)) == "x1"
                                && s.Any(l => l.EndsWith("MoneyInfo/LabelMoneyValue = 19700")));
        }
        Assert.Equal(1, account.Props[RepairTool]);
    }

    [Fact]
    public void Job23_ABuyTheDiamondsDoNotCoverGoesToTheShopInstead()
    {
        Account account = veteranWith("prop-poor");
        account.Diamond = 30;
        using (PlayerSession player = openPropWindow(account))
        {
            // A gold box costs 40 diamonds.
            player.Do("click " + row(player.Screen(), Shop, propName(GoldBox), "BtnBuy"));
            player.Click(Window + "Buy/Window/BtnOK");
            Assert.Contains("钻石不足", player.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            Assert.False(received(FID.CsDaoJvBuy));
        }
    }

    [Fact]
    public void PropRequestsTheAccountCannotMakeAreRefused()
    {
        Account account = veteranWith("prop-rules", Ammo, 4, Jammer, 5, SilverBox, 1);
        account.Diamond = 10;
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);

            // Buy: 5 ammo cost 20 diamonds, 10 owned; 3 are not whole packs of 5; no such prop.
            send(stream, FID.CsDaoJvBuy, w => { w.Write(Ammo); w.Write(5); });
            Assert.Equal(new[] { 0, Ammo, 4 }, ints(reply(stream, FID.ScDaoJvBuyInfo), 3));
            account.Diamond = 100;
            send(stream, FID.CsDaoJvBuy, w => { w.Write(Ammo); w.Write(3); });
            Assert.Equal(0, reply(stream, FID.ScDaoJvBuyInfo).ReadInt());
            send(stream, FID.CsDaoJvBuy, w => { w.Write(1999); w.Write(1); });
            Assert.Equal(0, reply(stream, FID.ScDaoJvBuyInfo).ReadInt());

            // Sale of more than owned; open of a prop that is not a box.
            send(stream, FID.CsDaoJvSale, w => { w.Write(Ammo); w.Write(5); });
            Assert.Equal(new[] { 0, Ammo, 4 }, ints(reply(stream, FID.ScDaoJvSaleInfo), 3));
            send(stream, FID.CsOpenProp, w => w.Write(Ammo));
            Assert.False(reply(stream, FID.ScOpenProp).ReadBool());

            // Equip: a box, a slot past the three, a taken slot; unload of a prop not in that slot.
            Assert.Equal(PropMessages.ErrorPropNotEquipable, equipError(stream, FID.CsDaoJvEquipment, SilverBox, 0));
            Assert.Equal(PropMessages.ErrorPropSlotInvalid, equipError(stream, FID.CsDaoJvEquipment, Ammo, PropMessages.BuffSlotCount));
            Assert.Equal(0, equipError(stream, FID.CsDaoJvEquipment, Ammo, 0));
            Assert.Equal(PropMessages.ErrorPropSlotTaken, equipError(stream, FID.CsDaoJvEquipment, Jammer, 0));
            Assert.Equal(PropMessages.ErrorPropNotEquipped, equipError(stream, FID.CsPropUnLoad, Jammer, 1));
        }
        Assert.Equal(100, account.Diamond);
        Assert.Equal(new Dictionary<int, int> { { Ammo, 4 }, { Jammer, 5 }, { SilverBox, 1 } }, account.Props);
        Assert.Equal(new Dictionary<byte, int> { { 0, Ammo } }, account.EquippedProps);
    }

    /// <summary>Sends an equip or unload and returns the error code of its ScDaoJvEquipmentInfo (0 done).</summary>
    private static int equipError(NetworkStream stream, ushort requestID, int propID, int slot)
    {
        send(stream, requestID, w => { w.Write(propID); w.Write((byte)slot); });
        RequestReader answer = reply(stream, FID.ScDaoJvEquipmentInfo);
        bool isSuccess = answer.ReadBool();
        int error = answer.ReadInt();
        Assert.Equal(isSuccess, error == 0);
        return error;
    }
}
