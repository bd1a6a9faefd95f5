using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Xunit;

/// <summary>Runs these tests apart from the others: each boots a whole game.</summary>
[CollectionDefinition("TankLibrary", DisableParallelization = true)]
public class TankLibraryCollection
{
}

/// <summary>
/// Jobs 10, 12 and 15 from the start: the tank library (buy, equip), the growth line and preview,
/// and recycling a tank; the server stand-in on free loopback ports, the game through stubs/Player.
/// </summary>
[Collection("TankLibrary")]
public class TankLibraryTests : GameServerTestBase
{
    private const string Library = "UILobby(Clone)/Camera/TankLibraryWindow/";
    private const string GrowthLine = "UILobby(Clone)/Camera/TankGrowthLine/GrowthLineContent/ScrollViewer/Grid/";
    private const string Dialogs = "GameBaseManager/GlobalUIWindow/Camera/AnchorCenter/Panel/WindowController/";
    private const string Back = "MainMenu/TopBar/BtnBack";

    /// <summary>
    /// Boots a new player, names the role, takes the welcome award, skips the teaching battle, takes
    /// the day's login award, skips the lobby guides and opens the tank library. beforeNaming runs on the server's account while the naming window is up.
    /// </summary>
    private PlayerSession openLibrary(Action<Account> beforeNaming = null)
    {
        PlayerSession player = new PlayerSession(_server.HttpPort);
        // The window is ready once the server's random name is in the input.
        waitForRandomName(player);
        if (beforeNaming != null)
        {
            beforeNaming(onlyAccount());
        }
        player.Click("RegisterWindow/Window/BtnCreate");
        closeWelcomeAward(player);
        player.Click(GuideSkip);
        takeDailyAward(player);
        skipGuideTips(player);
        player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/TankLobby");
        player.WaitForLabel("TankLibraryWindow/TankName/LabelName");
        return player;
    }

    /// <summary>
    /// Opens the growth line from the library. While the library is still centring its list on
    /// the shown tank the button does nothing, so it is tapped again, as a person would.
    /// </summary>
    private static void openGrowthLine(PlayerSession player)
    {
        for (int tap = 0; tap < 10; tap++)
        {
            player.Click("TankLibraryWindow/ButtomBar/BtnGrowLine");
            player.Do("wait 0.5");
            if (player.Screen().Any(l => l.Contains(GrowthLine)))
            {
                return;
            }
        }
    }

    /// <summary>Picks a tank in the library the way the screens allow: its growth line item, its preview, back twice.</summary>
    private static void selectTank(PlayerSession player, int tankID, string name)
    {
        openGrowthLine(player);
        player.WaitForLabel(GrowthLine + "Tank" + tankID + "/TankName");
        player.Do("click " + GrowthLine + "Tank" + tankID);
        player.WaitFor(screen => shows(screen, "TankPreviewWindow/TankInfomation/LabelName", name));
        player.Click(Back);
        player.WaitForLabel(GrowthLine + "Tank" + tankID + "/TankName");
        player.Click(Back);
        player.WaitFor(screen => shows(screen, Library + "TankName/LabelName", name));
    }

    private static string dialogText(PlayerSession player, string window)
    {
        return player.WaitForLabel(window + "(Clone)/LblContent");
    }

    [Fact]
    public void Job10_ATankIsBoughtForCoinThenTheFirstIsEquippedAgain()
    {
        using (PlayerSession player = openLibrary())
        {
            selectTank(player, 201, "雷霆");
            player.Click("TankLibraryWindow/ButtomBar/BtnQuickBuyTank");
            Assert.Contains("确定花费15000金币购买雷霆吗？", dialogText(player, "OKCancelWindowController"));
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(screen => shows(screen, "TankZhuangbei/BTNZhuangbei/LabelZhuangbei", "已装备")
                                     && shows(screen, "TankLibraryWindow/TankName/LabelName", "雷霆")
                                     && shows(screen, "MoneyInfo/LabelMoneyValue", "11000"));
            Assert.Equal(201, onlyAccount().CurrentTankID);

            selectTank(player, 101, "猎豹");
            Assert.Equal("装备", player.WaitForLabel("TankZhuangbei/BTNZhuangbei/LabelZhuangbei"));
            player.Click("TankZhuangbei/BTNZhuangbei/Fg");
            player.WaitFor(screen => shows(screen, "TankZhuangbei/BTNZhuangbei/LabelZhuangbei", "已装备"));
        }
        Assert.Equal(101, onlyAccount().CurrentTankID);
        Assert.Equal(new[] { 101, 201 }, onlyAccount().Tanks.Keys.OrderBy(id => id));
    }

    /// <summary>
    /// Jobs 38 and 39: a new player upgrades the main gun as the lobby guide leads
    /// and buys a tank; the task screen shows the part-upgrade task done, the achievements the tanks
    /// owned (the first with the bought one).
    /// </summary>
    [Fact]
    public void Job38_APartUpgradeAndATankBoughtCountOnTheTaskAndAchievementScreens()
    {
        const string tip = "TipsWindow/Window/TransTipsWindow/LabelDes";
        const string tasks = "DailyTask/Window/";
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, null);
            player.Click(GuideSkip);
            takeDailyAward(player);
            // The part guide leads to the main gun's upgrade from level 1 to 2.
            waitForText(player, tip, "坦克可以升级部件，提升战斗力，去看看吧");
            player.Click("TransTipsWindow/Btn/BtnNext/Image Button");
            player.Do("wait 2");
            player.Click("StartMenu/LeftMenu/Grid/BtnPartUpgrade");
            waitForText(player, tip, "点击“升级”，提升这个部件");
            player.Click("ZujianWindow/TankZhuangbei/BTNZhuangbeiBuy");
            waitForText(player, tip, "部件升级成功，坦克更强了");
            player.Click("TransTipsWindow/Btn/BtnContinue/Image Button");
            waitForText(player, tip, "部件升级完成，点击返回");
            player.Do("wait 2");
            player.Click(Back);
            skipGuideTips(player);

            // The second tank, bought in the library.
            player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/TankLobby");
            selectTank(player, 201, "雷霆");
            player.Click("TankLibraryWindow/ButtomBar/BtnQuickBuyTank");
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(screen => shows(screen, "TankZhuangbei/BTNZhuangbei/LabelZhuangbei", "已装备"));
            player.Click(Back);

            // The part-upgrade task is done; the tank collector counts both tanks.
            player.Click("StartMenu/HuoDongMenu/GridUp/BtnDailyTask");
            string upgrade = rowOf(player, tasks + "ScrollView/Table/", "Description/LabelTaskDes", "升级一次坦克组件");
            waitForText(player, upgrade + "Progresss/ProgressBar/LabelCount", "1/1");
            player.Click(tasks + "Tabs/BtnTab2");
            string collector = rowOf(player, tasks + "ScrollViewChengju/Grid/", "LabelTaskName", "坦克收藏家");
            waitForText(player, collector + "Progresss/ProgressBar/LabelCount", "2/3");
        }
    }

    [Fact]
    public void Job12_TheGrowthLineOpensAPreviewThatStepsThroughStars()
    {
        using (PlayerSession player = openLibrary())
        {
            openGrowthLine(player);
            List<string> screen = player.WaitFor(s => shows(s, GrowthLine + "Tank301/TankName", "重锤"));
            Assert.True(shows(screen, GrowthLine + "Tank102/TankName", "猎豹II"));
            Assert.True(shows(screen, GrowthLine + "Tank201/TankName", "雷霆"));

            player.Do("click " + GrowthLine + "Tank101");
            screen = player.WaitFor(s => shows(s, "TankPreviewWindow/TankInfomation/LabelName", "猎豹"));
            Assert.True(shows(screen, "TankPreviewWindow/TankInfomation/Table/LabelDescription", "灵活的轻型坦克"));
            Assert.True(shows(screen, "TankPreviewWindow/TankInfomation/Table/LabelMaxLevel", "组件总等级上限：40"));
            Assert.True(shows(screen, "TankPreviewWindow/TankAttributes/Table/Hp/SliderUp/LabelValue", "1200"));

            player.Click("TankPreviewWindow/BtnDown");
            player.WaitFor(s => shows(s, "TankPreviewWindow/TankInfomation/LabelName", "猎豹II")
                                && shows(s, "TankPreviewWindow/TankAttributes/Table/Hp/SliderUp/LabelValue", "1600"));
        }
    }

    /// <summary>
    /// Job 12's bonus and skills: the preview's bonus icon tells each star's bonus (its skill has
    /// its icon row), and a tap on the preview's first skill tells its name.
    /// </summary>
    [Fact]
    public void Job12_ThePreviewTellsEachStarsBonusAndItsSkills()
    {
        using (PlayerSession player = openLibrary())
        {
            openGrowthLine(player);
            player.WaitForLabel(GrowthLine + "Tank101/TankName");
            player.Do("click " + GrowthLine + "Tank101");
            player.Click("TankPreviewWindow/Buff/SpBuff");
            player.WaitFor(s => s.Any(l => l.Contains("Buff/Tips/LabelDescription = 猎豹增幅：攻击+5%")));
            player.Click("TankSkillContainer/SkillGrid/0Param(Clone)");
            waitForText(player, "TankSkillContainer/Tips/LabelTitle", "连射");

            player.Click("TankPreviewWindow/BtnDown");
            waitForText(player, "TankPreviewWindow/TankInfomation/LabelName", "猎豹II");
            player.Click("TankPreviewWindow/Buff/SpBuff");
            player.WaitFor(s => s.Any(l => l.Contains("Buff/Tips/LabelDescription = 猎豹II增幅：攻击+10%")));
        }
    }

    /// <summary>
    /// Jobs 11, 12 and 14: 雷霆's and 重锤's bonus is a skill of their own, not a
    /// battle skill's damage line. A role owning both sees it in each one's preview, and in the tank
    /// info of its 猎豹, added to the attack and told by each tank's bonus tip.
    /// </summary>
    [Fact]
    public void Job12_TheMediumAndHeavyTanksTellTheirOwnBonus()
    {
        const string info = "Camera/TankInfoWindow/Window/";
        const string bonus = "UILobby(Clone)/" + info + "BuffZengfu/ScrollView/Gird/Param(Clone)";
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "甲车长");
        PlayerDataMessages.GiveTank(account, new GameData(_server.BaseData), 201);
        PlayerDataMessages.GiveTank(account, new GameData(_server.BaseData), 301);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("StartMenu/LeftMenu/TankName/BtnTankInfo");
            waitForText(player, info + "TankAttribute/Grid/Attack/LblJaCheng", "+3.6");
            player.Do("click " + bonus);
            player.WaitFor(s => s.Any(l => l.Contains("ZengfuDesc/lblDesc = ") && l.EndsWith("攻击+3%")));
            player.Do("click " + bonus + "[2]");
            player.WaitFor(s => s.Any(l => l.Contains("ZengfuDesc/lblDesc = ") && l.EndsWith("暴击+3%")));
            player.Click(info + "BtnClose");

            player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/TankLobby");
            openGrowthLine(player);
            player.WaitForLabel(GrowthLine + "Tank201/TankName");
            player.Do("click " + GrowthLine + "Tank201");
            player.Click("TankPreviewWindow/Buff/SpBuff");
            player.WaitFor(s => s.Any(l => l.Contains("Buff/Tips/LabelDescription = 雷霆增幅：攻击+3%")));
            player.Click(Back);
            player.WaitForLabel(GrowthLine + "Tank301/TankName");
            player.Do("click " + GrowthLine + "Tank301");
            player.Click("TankPreviewWindow/Buff/SpBuff");
            player.WaitFor(s => s.Any(l => l.Contains("Buff/Tips/LabelDescription = 重锤增幅：暴击+3%")));
        }
    }

    [Fact]
    public void Job15_ATankIsRecycledForTheCoinsTheServerOffers()
    {
        using (PlayerSession player = openLibrary())
        {
            selectTank(player, 201, "雷霆");
            player.Click("TankLibraryWindow/ButtomBar/BtnQuickBuyTank");
            player.Click("OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(screen => shows(screen, "TankZhuangbei/BTNZhuangbei/LabelZhuangbei", "已装备"));
            selectTank(player, 101, "猎豹");
            player.Click("TankZhuangbei/BTNZhuangbei/Fg");
            player.WaitFor(screen => shows(screen, "TankZhuangbei/BTNZhuangbei/LabelZhuangbei", "已装备"));

            selectTank(player, 201, "雷霆");
            player.Click("TankLibraryWindow/ButtomBar/BtnRecyclTank");
            List<string> modes = player.WaitFor(screen => shows(screen, "RecycleItem3/CoinInfo/Coin/LblCoinOrgin", "30000"));
            Assert.True(shows(modes, "RecycleItem1/CoinInfo/Coin/LblCoinOrgin", "15000"));
            Assert.True(shows(modes, "RecycleItem2/BtnRecycle/LblRecyclePrice", "20"));
            player.Click("RecycleItem1/BtnRecycle");
            Assert.Contains("确定普通回收吗？获得15000金币", dialogText(player, "YesNoWindowController"));
            player.Click("YesNoWindowController(Clone)/BtnYes");
            player.WaitFor(screen => screen.Any(l => l.EndsWith("TankLibraryWindow/ButtomBar/BtnQuickBuyTank"))
                                     && shows(screen, "MoneyInfo/LabelMoneyValue", "26000"));
        }
        Assert.Equal(new[] { 101 }, onlyAccount().Tanks.Keys);
    }

    [Fact]
    public void TooLittleMoneyLeadsToTheShopAndTheEquippedTankIsNotRecycled()
    {
        using (PlayerSession player = openLibrary(account =>
        {
            account.Coin = 0;
            account.Diamond = 0;
        }))
        {
            // The welcome award gives 5000 coin and 50 diamond, the day's login award 1000 coin: too little for either tank.
            selectTank(player, 201, "雷霆");
            player.Click("TankLibraryWindow/ButtomBar/BtnQuickBuyTank");
            Assert.Contains("金币不足", dialogText(player, "OKCancelWindowController"));
            player.Click("OKCancelWindowController(Clone)/BtnCancel");

            selectTank(player, 301, "重锤");
            player.Click("TankLibraryWindow/ButtomBar/BtnQuickBuyTank");
            Assert.Contains("钻石不足", dialogText(player, "OKCancelWindowController"));
            player.Click("OKCancelWindowController(Clone)/BtnCancel");

            selectTank(player, 101, "猎豹");
            player.Click("TankLibraryWindow/ButtomBar/BtnRecyclTank");
            player.Click("RecycleItem1/BtnRecycle");
            Assert.Contains("正在装备中的坦克无法被回收", dialogText(player, "OKWindowController"));
        }
        Assert.Equal(new[] { 101 }, onlyAccount().Tanks.Keys);
        Assert.Equal(6000, onlyAccount().Coin);
    }

    [Fact]
    public void TheServerRefusesWhatTheRulesDoNotAllow()
    {
        using (RawClient client = new RawClient(_server.Port))
        {
            client.Send(FID.CsLogin, w => w.WriteInt(0).WriteString("rules"));
            client.Receive(FID.ScLogin);
            client.Send(FID.CsCreateRole, w => w.WriteString("规则").WriteInt(1));
            client.Receive(FID.ScCreateRole);
            Account account = onlyAccount();

            Assert.Equal(TankLibraryMessages.ErrorTankOwned, client.BuyTank(101, BuyTankType.PreUnlockBuy));
            Assert.Equal(TankLibraryMessages.ErrorTankNotFound, client.BuyTank(999, BuyTankType.PreUnlockBuy));
            // 201 unlocks at level 5: before that only the buy-while-locked price is offered.
            Assert.Equal(TankLibraryMessages.ErrorTankLocked, client.BuyTank(201, BuyTankType.LaterUnlockBuy));
            account.Coin = 14999;
            Assert.Equal(TankLibraryMessages.ErrorNotEnoughCoin, client.BuyTank(201, BuyTankType.PreUnlockBuy));
            account.Diamond = 239;
            Assert.Equal(LoginMessages.ErrorNotEnoughDiamond, client.BuyTank(301, BuyTankType.PreUnlockBuy));
            Assert.Equal(new[] { 101 }, account.Tanks.Keys);

            client.Send(FID.CsPutOnTank, w => w.WriteInt(201));
            Assert.Equal(TankLibraryMessages.ErrorTankNotOwned, client.Receive(FID.ScPutOnTank).ReadInt());

            client.Send(FID.CsGetTankRecycleInfo, w => w.WriteInt(201));
            RequestReader info = client.Receive(FID.ScGetTankRecycleInfo);
            Assert.False(info.ReadBool());

            // The equipped tank and the last tank are kept; ScRecycleTank has no result code, so
            // the refusal has no answer.
            client.Send(FID.CsRecycleTank, w => w.WriteInt(101).WriteByte((byte)RecycleMode.Normal));
            account.CurrentTankID = 0;
            client.Send(FID.CsRecycleTank, w => w.WriteInt(101).WriteByte((byte)RecycleMode.Normal));
            client.Send(FID.CsGetTankRecycleInfo, w => w.WriteInt(101));
            Assert.True(client.Receive(FID.ScGetTankRecycleInfo, FID.ScRecycleTank).ReadBool());
            Assert.Equal(new[] { 101 }, account.Tanks.Keys);
        }
    }

    /// <summary>A bare connection to the server stand-in, speaking the game's frames.</summary>
    private sealed class RawClient : IDisposable
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;

        public RawClient(int port)
        {
            _client = new TcpClient("127.0.0.1", port);
            _stream = _client.GetStream();
            _stream.ReadTimeout = 10000;
        }

        public void Send(ushort requestID, Func<ReplyWriter, ReplyWriter> body)
        {
            // A request body has no leading UserID; the writer's first 8 bytes are dropped.
            byte[] bytes = body(new ReplyWriter(0)).ToArray().Skip(8).ToArray();
            byte[] frame = Frames.Build(requestID, bytes);
            _stream.Write(frame, 0, frame.Length);
        }

        /// <summary>The body (after the UserID) of the next message with the id; fails on one of the unexpected ids.</summary>
        public RequestReader Receive(ushort replyID, params ushort[] unexpected)
        {
            ushort messageID;
            byte[] body;
            while (Frames.Read(_stream, out messageID, out body))
            {
                Assert.DoesNotContain(messageID, unexpected);
                if (messageID == replyID)
                {
                    RequestReader reader = new RequestReader(body);
                    reader.ReadLong();
                    return reader;
                }
            }
            throw new EndOfStreamException("no message " + replyID);
        }

        public int BuyTank(int tankID, BuyTankType buyType)
        {
            Send(FID.CsBuyTank, w => w.WriteInt(tankID).WriteInt((int)buyType));
            return Receive(FID.ScBuyTank).ReadInt();
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
