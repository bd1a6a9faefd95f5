using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Job 74 from the start: the offline teaching battle offered to a new role after naming, or
/// replayed from the settings, driven through stubs/Player with the server stand-in in-process.
/// </summary>
public class BattleTeachingTests : GameServerTestBase
{
    private const string Offer = "TipsWindow/Window/TransTipsWindow/";
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Guide = Hub + "NewbieGuideBattle/";
    private const string Dialog = "YesNoWindowController(Clone)/";
    private const string Move = Hub + "TankMoveController/Collider";
    private const string LobbyTankName = "StartMenu/LeftMenu/TankName/LabelTankName";

    /// <summary>A new role names itself with the offered name and takes the welcome award; the teaching offer opens.</summary>
    private PlayerSession newRoleAtTheOffer()
    {
        PlayerSession player = new PlayerSession(_server.HttpPort);
        player.Click("RegisterWindow/Window/BtnCreate", 90);
        player.Click("AwardsWindow/BtnOK");
        Assert.Equal("欢迎来到坦克训练营", player.WaitForLabel(Offer + "LabelDes"));
        return player;
    }

    /// <summary>
    /// A veteran role (the base's makeRole) booted to the lobby, but with the guide status of the
    /// team guide and only trigger 130 passed, as this test has always set it.
    /// </summary>
    private PlayerSession veteranInLobby()
    {
        string dataPath = newDataPath();
        Account account = makeRole(dataPath, "老车长");
        account.GuideCompleteStatus = (int)GuideStatus.Guide_Team;
        account.GuideTriggers.Clear();
        account.GuideTriggers.Add(130);
        return bootToLobby(dataPath);
    }

    /// <summary>True when any line of the screen (any kind of element) has the text.</summary>
    private static bool onScreen(List<string> screen, string text)
    {
        return screen.Any(l => l.Contains(text));
    }

    [Fact]
    public void Job74_ANewRoleTakesTheTeachingBattleItsFirstStepsAndReturnsToTheLobby()
    {
        using (PlayerSession player = newRoleAtTheOffer())
        {
            player.Click(Offer + "Btn/BtnNext/Image Button");
            Assert.Equal("新兵", player.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 60));
            Assert.Equal("猎豹", player.WaitForLabel(Hub + "OwnBloodBar/LabelTankName"));
            Assert.Equal("新手教学", player.WaitForLabel(Hub + "BattleStatsUI/Guide/LblModelTitle"));
            // Opening the first step passes the teaching guide on the server.
            Assert.Equal(40, onlyAccount().GuideCompleteStatus);

            player.Click(Guide + "GuideTips/Mask");
            Assert.Equal("屏幕中央的准心是炮塔瞄准的位置", player.WaitForLabel(Guide + "TipsWindow/Window/LabelDes"));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 拖动右侧区域可以旋转炮塔，改变瞄准方向")));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            Assert.Equal("向右旋转炮塔，用准心瞄准目标点", player.WaitForLabel(Guide + "ProgressBar/LabelDes"));

            // Holding the stick to the right turns the tank (the stick only turns it here) until the aim
            // sweeps over the right marker.
            player.Do("swipe " + Move + " 100 0 1");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 向上旋转炮塔，用准心瞄准目标点")));
            // Back to the left over the up marker: the turning lesson ends and walking begins.
            player.Do("swipe " + Move + " -100 0 1");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 按住摇杆向前，驾驶坦克到达标记点")));
            // Holding the stick forward drives the tank (at its tank's speed, 9 a second) over both
            // walk targets, until the robot of the next lesson comes into view.
            player.Do("swipe " + Move + " 0 100 9");
            List<string> screen = player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 前方出现了敌方坦克，先用准心瞄准它")));
            Assert.Contains(screen, l => l.EndsWith("OtherBloodBar/BloodBar_-223/BloodInfo/LabelPlayerName = 敌方坦克"));

            // The attack-distance lesson: turning the turret left sweeps the aim over the robot, which
            // is out of range; driving up to the marked point brings it into range, and aiming at it
            // again (turning right over it) ends the lesson; the attack lesson's tip opens.
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 旋转炮塔，用准心瞄准敌方坦克")));
            player.Do("swipe " + Move + " -30 0 0.6");
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 敌方坦克在射程之外，炮弹打不到它")));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 射程不足，驾驶坦克靠近到标记点")));
            player.Do("swipe " + Move + " 0 100 14");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 到达射程，用准心瞄准敌方坦克")));
            player.Do("swipe " + Move + " 30 0 1");
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 进入射程后，点击开火按钮攻击敌方坦克")));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 点击开火按钮，攻击敌方坦克")));

            player.Click(Hub + "BtnGoBack");
            Assert.Equal("[33CCFF]现在退出将结束新手教学，确定退出吗？[-]", player.WaitForLabel(Dialog + "LblContent"));
            player.Click(Dialog + "BtnYes");
            Assert.Equal("猎豹", player.WaitForLabel(LobbyTankName, 60));
            Assert.False(onScreen(player.Screen(), Hub));
        }
    }

    [Fact]
    public void TheOfferCanBeSkippedAndTheBattleReplayedFromSettingsWhereLeavingAsksFirst()
    {
        using (PlayerSession player = newRoleAtTheOffer())
        {
            player.Click(Offer + "Btn/BtnGoto/Image Button");
            player.WaitFor(s => !onScreen(s, Offer + "LabelDes = 欢迎来到坦克训练营"));
            player.Do("wait 3");
            Assert.False(onScreen(player.Screen(), Hub));
            Assert.Equal(40, onlyAccount().GuideCompleteStatus);
        }

        using (PlayerSession player = veteranInLobby())
        {
            player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/Setting");
            player.Click("SettingWindow/Window/Btn/BtnNewbie");
            Assert.Equal("新兵", player.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 60));

            player.Click(Hub + "BtnGoBack");
            player.Click(Dialog + "BtnNo");
            player.Do("wait 1");
            List<string> screen = player.Screen();
            Assert.True(onScreen(screen, Hub + "OwnBloodBar/LabelPlayerName"));
            Assert.False(onScreen(screen, Dialog));

            player.Click(Hub + "BtnGoBack");
            player.Click(Dialog + "BtnYes");
            Assert.Equal("猎豹", player.WaitForLabel(LobbyTankName, 60));
        }
    }
}
