using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 59 and 68 from the start: driving the tank, turning the turret and switching the control
/// mode in a battle (the moves relayed to the other player), and the team commands relayed to the
/// sender's side; driven through stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class BattleDriveTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Distance = Hub + "Aim/SpriteAimFrameLeft/LabelDistance";
    private const string ControlMode = Hub + "BtnControlMode/Label";
    private const string CommandTip = Hub + "WindowMessage/CommondTips/Param(Clone)";
    private const string Room = "TeamMatch2/Window/";
    private const string InviteWindow = "UILobby(Clone)/Camera/TeamMatch2/Window/InviteFriendWindow/Window/";

    /// <summary>The aim label's distance in metres ("152米"), or -1 when it shows none.</summary>
    private static int aimDistance(PlayerSession player)
    {
        string line = player.Screen().FirstOrDefault(l => l.StartsWith("label  ") && l.Contains(Distance + " = "));
        return line == null ? -1 : int.Parse(line.Substring(line.IndexOf(" = ") + 3).TrimEnd('米'));
    }

    private static bool showsBloodBar(PlayerSession player, long uid, string name)
    {
        return shows(player.Screen(), Hub + "OtherBloodBar/BloodBar_" + uid + "/BloodInfo/LabelPlayerName", name);
    }

    /// <summary>
    /// The leader (甲车长) makes a ZaoYu room, invites the player listed first among the recommended
    /// ones (乙车长), who accepts and is ready; the leader starts, and both wait for their tanks
    /// in the battle.
    /// </summary>
    private static void teamToBattle(PlayerSession leader, PlayerSession member)
    {
        leader.Click("MatchMenu/BtnSelectMode");
        leader.Click(modeCard(leader, "遭遇战") + "/BtnEnter");
        leader.WaitForLabel(Room + "ModelInfo/LblModeTitle");
        leader.Click("TeamUserList/TeamUser1/BG/InviteBG");
        leader.WaitForLabel("TeamReferrerList/UIGrid/Param(Clone)/Name/Label");
        leader.Do("click " + InviteWindow + "TeamReferrerList/UIGrid/Param(Clone)/Select/Toggle");
        leader.Click("InviteFriendWindow/Window/btnInviteOk");
        member.Click("YesNoWindowController(Clone)/BtnYes");
        member.WaitForLabel(Room + "ModelInfo/LblModeTitle");
        waitForText(leader, Room + "TeamUserList/TeamUser1/TankInfo/UserName", "乙车长");
        waitForText(member, Room + "TeamUserList/TeamUser1/TankInfo/UserName", "甲车长");
        // The member readies by tapping, unless the room's auto-ready countdown did it first.
        if (shows(member.Screen(), Room + "CurUser/BtnReady/Label", "准备"))
        {
            member.Click(Room + "CurUser/BtnReady");
        }
        waitForText(member, Room + "CurUser/BtnReady/Label", "取消准备");
        leader.Do("wait 1");
        leader.Click(Room + "CurUser/BtnReady");
        leader.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 90);
        member.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 90);
    }

    /// <summary>
    /// Job 59: two players matched on opposite sides start just out of each other's view (150).
    /// One drives toward the other with the move pad: its aim distance to the enemy shrinks and
    /// the enemy's blood bar appears; the server keeps the moves and relays them, so the other
    /// player sees the tank come closer and its bar appear. The control-mode button switches from
    /// driving to aiming, where the turret pad turns the turret, relayed to the server.
    /// </summary>
    [Fact]
    public void Job59_DriveTowardTheEnemyTurnTheTurretAndSwitchControlMode()
    {
        _server.Stop();
        startServer(dataWithDrumsAside());
        RoomMessages.RoomsOf(_server).MatchSeconds = 3;
        BattleMessages.BattlesOf(_server).SideGap = 153;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        Account own = makeFighter(ownPath, "甲车长", 201);
        Account enemy = makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            quickStartToBattle(player, otherPlayer);
            player.Do("wait 1");
            Assert.True(shows(player.Screen(), ControlMode, "驾驶模式"));
            int startDistance = aimDistance(player);
            int otherStartDistance = aimDistance(otherPlayer);
            Assert.InRange(startDistance, 140, 153);
            Assert.False(showsBloodBar(player, enemy.Uid, "乙车长"));
            Assert.False(showsBloodBar(otherPlayer, own.Uid, "甲车长"));

            player.Do("swipe " + Hub + "TankMoveController/Collider 0 100 6");
            Assert.InRange(aimDistance(player), 0, startDistance - 4);
            Assert.True(showsBloodBar(player, enemy.Uid, "乙车长"));
            Assert.True(showsBloodBar(otherPlayer, own.Uid, "甲车长"));
            Assert.InRange(aimDistance(otherPlayer), 0, otherStartDistance - 4);
            lock (_serverLog)
            {
                // SyncTankPosEuler, sent on its own while driving.
                Assert.Contains(_serverLog, l => l.StartsWith("recv 611 ") && l.EndsWith(" from " + own.Uid));
            }
            Fighter tank = BattleMessages.BattleOf(_server, own.Uid).Find(own.Uid);
            Assert.InRange(tank.PosX, tank.TurretX - 1, tank.TurretX + 1);

            player.Click(Hub + "BtnControlMode");
            Assert.True(shows(player.Screen(), ControlMode, "炮姿模式"));
            player.Do("swipe " + Hub + "TankMoveController/TurretRotateCollider 300 0 2");
            Assert.True(System.Math.Abs(tank.TurretX - tank.PosX) > 100, "turret x " + tank.TurretX + " of tank x " + tank.PosX);
            player.Click(Hub + "BtnControlMode");
            Assert.True(shows(player.Screen(), ControlMode, "驾驶模式"));
        }
    }

    /// <summary>
    /// Job 59's aim check: the medium aim (BtnSight) needs the tank's aim part at the level its
    /// t_aim_need_system_level_templete row gives; below it the hub says the level needed, at it
    /// the aim switches without a word.
    /// </summary>
    [Fact]
    public void Job59_MediumAimNeedsTheAimPartLevel()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 3;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            quickStartToBattle(player, otherPlayer);
            player.Do("click " + Hub + "BtnSight");
            Assert.True(shows(player.Screen(), Hub + "WindowMessage/LblMessage1", "瞄准镜需要3级才能开启中倍瞄准"));
            otherPlayer.Do("click " + Hub + "BtnSight");
            Assert.False(shows(otherPlayer.Screen(), Hub + "WindowMessage/LblMessage1"));
        }
    }

    /// <summary>
    /// Job 68: two players of one team room fight on one side; one opens the team commands
    /// (BtnChat) and orders an attack, which the server relays to its teammate, whose hub shows
    /// the sender's name and the command.
    /// </summary>
    [Fact]
    public void Job68_TeamCommandReachesTheTeammate()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 3;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession mate = bootToLobby(otherPath))
        {
            teamToBattle(player, mate);
            player.Do("click " + Hub + "BtnChat");
            Assert.True(player.Screen().Contains("toggle " + Hub + "BtnChat = on"));
            player.Click(Hub + "BtnChat/Grid/BtnJinGong");
            waitForText(mate, CommandTip, "甲车长:全体进攻！！", 10);
            Assert.False(shows(player.Screen(), CommandTip));
        }
    }

    /// <summary>
    /// Job 68's rules: a command goes out at most once in 5 s (a second tap sooner sends
    /// nothing), and the server relays it to the sender's side only: the enemy player of a quick
    /// start hears none of it.
    /// </summary>
    [Fact]
    public void Job68_CommandsFiveSecondsApartAndOnlyToTheOwnSide()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 3;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession enemy = bootToLobby(otherPath))
        {
            quickStartToBattle(player, enemy);
            player.Click(Hub + "BtnChat/Grid/BtnJinGong");
            player.Click(Hub + "BtnChat/Grid/BtnJiHe");
            player.Do("wait 1");
            Assert.Equal(1, requestsReceived(FID.CsPartnerCommand));
            player.Do("wait 4.2");
            player.Click(Hub + "BtnChat/Grid/BtnJiHe");
            player.Do("wait 0.5");
            Assert.Equal(2, requestsReceived(FID.CsPartnerCommand));
            enemy.Do("wait 0.5");
            Assert.False(shows(enemy.Screen(), CommandTip));
        }
    }
}
