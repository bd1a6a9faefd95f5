using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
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
    private const string Turret = Hub + "TankMoveController/TurretRotateCollider";
    private const string Fire = Hub + "AttackControlsUI/Bg/SkillContainer/BtnCommonAttack";
    private const string LobbyTankName = "StartMenu/LeftMenu/TankName/LabelTankName";

    /// <summary>A new role names itself with the offered name and takes the welcome award; the teaching offer opens.</summary>
    private PlayerSession newRoleAtTheOffer()
    {
        PlayerSession player = new PlayerSession(_server.HttpPort);
        nameRole(player, null);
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

    /// <summary>
    /// Turns the aim by the first amount given and fires, then, as a player corrects the aim, by one,
    /// two and three steps to either side of it until the shot hits (the screen shows it).
    /// </summary>
    private static void aimAndFire(PlayerSession player, Func<double, string> turnBy, double first, double step, Func<List<string>, bool> isHit)
    {
        double at = 0;
        foreach (int steps in new[] { 0, 1, -1, 2, -2, 3, -3 })
        {
            double to = first + steps * step;
            if (to != at)
            {
                player.Do(turnBy(to - at));
                at = to;
            }
            player.Do("swipe " + Fire + " 0 0");
            player.Do("wait 2");
            if (isHit(player.Screen()))
            {
                return;
            }
        }
        throw new InvalidOperationException("no shot hit");
    }

    /// <summary>In aiming mode, a drag of the turret by the pixels given (a screen's width turns it 180 degrees).</summary>
    private static string dragTurret(double pixels)
    {
        return "swipe " + Turret + " " + pixels.ToString(CultureInfo.InvariantCulture) + " 0 0.3";
    }

    /// <summary>In driving mode, the stick held to the right (or, for negative seconds, to the left), which turns the tank.</summary>
    private static string holdStickSideways(double seconds)
    {
        return "swipe " + Move + " " + (seconds < 0 ? "-30" : "30") + " 0 " + Math.Abs(seconds).ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>True when any line of the screen (any kind of element) has the text.</summary>
    private static bool onScreen(List<string> screen, string text)
    {
        return screen.Any(l => l.Contains(text));
    }

    [Fact]
    public void Job74_ANewRoleTakesTheTeachingBattleThroughItsLessonsBackToTheLobby()
    {
        using (PlayerSession player = newRoleAtTheOffer())
        {
            player.Click(Offer + "Btn/BtnNext/Image Button");
            Assert.Equal("新兵", player.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 60));
            Assert.Equal("猎豹", player.WaitForLabel(Hub + "OwnBloodBar/LabelTankName"));
            Assert.Equal("新手教学", player.WaitForLabel(Hub + "BattleStatsUI/Guide/LblModelTitle"));
            // Opening the first step passes the teaching guide on the server.
            Assert.True(SpinWait.SpinUntil(() => onlyAccount().GuideCompleteStatus == 40, 10000));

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
            // The drive may end with the robot under the aim already, which ends the lesson at once;
            // else the turn to the right passes over it, and the attack lesson turns back.
            double turnBack = 0;
            string attackTip = "TipsWindow/Window/LabelDes = 进入射程后，点击开火按钮攻击敌方坦克";
            List<string> arrived = player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 到达射程，用准心瞄准敌方坦克") || l.EndsWith(attackTip)));
            if (!arrived.Any(l => l.EndsWith(attackTip)))
            {
                player.Do("swipe " + Move + " 30 0 1");
                turnBack = -0.5;
            }
            player.WaitFor(s => s.Any(l => l.EndsWith(attackTip)));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 点击开火按钮，攻击敌方坦克")));

            // The attack lesson: the aim (turned back) on the robot, a shot from the front takes 100;
            // then the drive to its side, where the aim meets it again and a shot takes 300.
            aimAndFire(player, holdStickSideways, turnBack, 0.15, s => shows(s, Hub + "OtherBloodBar/BloodBar_-223/BloodInfo/SpriteBlood/LabelBloodValue", "900/1000"));
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 攻击坦克的侧面，伤害更高")));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 驾驶坦克到达敌方坦克侧面的标记点")));
            player.Do("swipe " + Move + " 0 100 6");
            player.Do("swipe " + Move + " -30 0 0.4");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 瞄准敌方坦克的侧面，点击开火按钮")));
            aimAndFire(player, holdStickSideways, 0, 0.15, s => shows(s, Hub + "OtherBloodBar/BloodBar_-223/BloodInfo/SpriteBlood/LabelBloodValue", "600/1000"));
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 你受到了攻击，血量很低，使用道具恢复血量")));

            // The item lesson: the robot's shot leaves 100 of 500, the repair item gives 300 back; the
            // skill lesson: the skill destroys the robot.
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 点击道具按钮，使用修理道具")));
            player.Do("swipe " + Hub + "AttackControlsUI/Bg/DaojvContainer/BtnDaoJv3 0 0");
            screen = player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 技能的威力更大，用技能消灭敌方坦克")));
            Assert.True(shows(screen, Hub + "OwnBloodBar/LabelExpValue", "400 / 500"));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 点击技能按钮，释放技能")));
            player.Do("swipe " + Hub + "AttackControlsUI/Bg/SkillContainer/BtnSkill 0 0");

            // The control-mode lesson: switched to aiming mode, the turret dragged (180 degrees a
            // screen's width) from the robot's spot onto the tank on the left, then back to the one
            // on the right, which stands where the robot stood; the battle ends and the lobby's
            // guide goes on.
            player.WaitFor(s => s.Any(l => l.EndsWith("TipsWindow/Window/LabelDes = 切换到炮姿模式，炮塔可以独立旋转，依次攻击不同方向的目标")));
            player.Click(Guide + "TipsWindow/Window/BtnNext");
            player.Click(Hub + "BtnControlMode");
            player.WaitFor(s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 拖动右侧区域转动炮塔，攻击左边的敌方坦克"))
                && s.Any(l => l.EndsWith("BloodBar_-225/BloodInfo/SpriteBlood/LabelBloodValue = 100/1000")));
            aimAndFire(player, dragTurret, -1006, 50, s => s.Any(l => l.EndsWith("ProgressBar/LabelDes = 拖动右侧区域转动炮塔，攻击右边的敌方坦克")));
            aimAndFire(player, dragTurret, 1006, 50, s => !s.Any(l => l.Contains("BloodBar_-226/")));

            // Back in the lobby the day's login award opens first.
            takeDailyAward(player);
            Assert.Equal("猎豹", player.WaitForLabel(LobbyTankName, 60));
            Assert.False(onScreen(player.Screen(), Hub));
            waitForText(player, "TipsWindow/Window/TransTipsWindow/LabelDes", "坦克可以升级部件，提升战斗力，去看看吧");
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
            Assert.True(SpinWait.SpinUntil(() => onlyAccount().GuideCompleteStatus == 40, 10000));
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
