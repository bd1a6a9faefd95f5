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
            player.Do("swipe " + Hub + "TankMoveController/Collider 100 0 1");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 向上旋转炮塔，用准心瞄准目标点")));
            // Back to the left over the up marker: the turning lesson ends and walking begins.
            player.Do("swipe " + Hub + "TankMoveController/Collider -100 0 1");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = Newbie_ProgressBar2")));
            // Holding the stick forward drives the tank over both walk targets; the next lesson's tip opens.
            player.Do("swipe " + Hub + "TankMoveController/Collider 0 100 6");
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = Newbie_TipsWindow13")));
            // The attack-distance lesson: its tip's Next asks to drive up to the robot, which is out of view.
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = Newbie_ProgressBar3")));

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
