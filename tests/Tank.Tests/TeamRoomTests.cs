using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 51-53 from the start: choosing a mode and creating a room, the team room (invite, join,
/// kick, ready, difficulty, tank, recruit, leave) and matching (quick start, cancel, completion),
/// driven through stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class TeamRoomTests : GameServerTestBase
{
    private const string Room = "TeamMatch2/Window/";
    private const string InviteWindow = "UILobby(Clone)/Camera/TeamMatch2/Window/InviteFriendWindow/Window/";
    private const string Matching = "TeamMatching/Window/";
    private const string OKDialog = "OKWindowController(Clone)/";
    private const string StartMenuTankName = "StartMenu/LeftMenu/TankName/LabelTankName";

    /// <summary>
    /// A veteran role for a new device at level 5 with its tank and the wins that open mode
    /// selection, so the game boots straight to a lobby that takes taps.
    /// </summary>
    private Account makeRoomRole(string dataPath, string name, int tankID)
    {
        Account account = makeRole(dataPath, name, tankID);
        account.Level = 5;
        account.Record.Wins = new GameData(_server.BaseData).ParamInt("battle_protect_times");
        return account;
    }

    private static void waitForTextContaining(PlayerSession player, string pathEnd, string text)
    {
        player.WaitFor(screen => screen.Any(l => l.StartsWith("label  ") && l.Contains(pathEnd + " = ") && l.Contains(text)));
    }

    /// <summary>From the lobby, opens mode selection and creates a room of the mode with that title.</summary>
    private static void createRoom(PlayerSession player, string modeTitle)
    {
        player.Click("MatchMenu/BtnSelectMode");
        player.Click(modeCard(player, modeTitle) + "/BtnEnter");
        player.WaitForLabel(Room + "ModelInfo/LblModeTitle");
    }

    /// <summary>The leader invites the player listed first among the recommended players, who accepts.</summary>
    private static void inviteAndAccept(PlayerSession leader, PlayerSession invitee)
    {
        leader.Click("TeamUserList/TeamUser1/BG/InviteBG");
        leader.WaitForLabel("TeamReferrerList/UIGrid/Param(Clone)/Name/Label");
        leader.Do("click " + InviteWindow + "TeamReferrerList/UIGrid/Param(Clone)/Select/Toggle");
        leader.Click("InviteFriendWindow/Window/btnInviteOk");
        invitee.Click("YesNoWindowController(Clone)/BtnYes");
        invitee.WaitForLabel(Room + "ModelInfo/LblModeTitle");
    }

    /// <summary>
    /// Job 51: mode selection lists the play modes; a mode's card creates a room of it, which the
    /// server holds with the player as its leader and the client opens as that mode's team room,
    /// whose small chat opens the team chat and shows the message sent there.
    /// </summary>
    [Fact]
    public void Job51_ChooseAModeAndCreateARoom()
    {
        string dataPath = newDataPath();
        Account own = makeRoomRole(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("MatchMenu/BtnSelectMode");
            string zaoYu = modeCard(player, "遭遇战");
            List<string> cards = player.Screen();
            Assert.True(shows(cards, "/LabelModeTitle", "团队赛"));
            Assert.True(shows(cards, "/LabelModeTitle", "夺旗战"));
            Assert.True(shows(cards, "/LabelModeTitle", "人机夺旗"));

            player.Click(zaoYu + "/BtnEnter");
            waitForText(player, Room + "ModelInfo/LblModeTitle", "遭遇战");
            List<string> room = player.Screen();
            Assert.True(shows(room, Room + "ModelInfo/LblModeGold", "先击毁20辆坦克"));
            Assert.True(shows(room, Room + "CurUser/BtnReady/Label", "开始匹配"));
            Room held = RoomMessages.RoomOf(_server, own);
            Assert.Equal(MatchMode.ZaoYuMatch, held.Mode);
            Assert.Equal(PlayModeType.PVPPlayMode, held.PlayMode);
            Assert.Same(own, held.Leader);

            player.Click(Room + "ChatWindow/ChatIcon");
            player.Do("type " + player.PathOf(player.Screen(), "input", "ChatWindow/InputContainer/Input") + " 队友们好");
            player.Click("ChatWindow/InputContainer/BtnSend");
            player.Do("key Escape");
            waitForText(player, Room + "ChatWindow/Content/Table/0/LableContent", "队友们好");
        }
    }

    /// <summary>
    /// Job 51's checks: a mode above the player's level shows its level and refuses; a mode outside
    /// its open hours (by the server's clock) shows them and refuses; oil below the mode's need
    /// offers the oil window; the server creates no room for any of them.
    /// </summary>
    [Fact]
    public void Job51_LevelOpenHoursAndOilChecks()
    {
        _server.Clock = () => DateTime.Today.AddHours(23);
        string dataPath = newDataPath();
        Account own = makeRoomRole(dataPath, "甲车长", 201);
        own.Level = 3;
        own.Oil = 4;
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Do("wait 2");
            player.Click("MatchMenu/BtnSelectMode");
            string pveFlag = modeCard(player, "人机夺旗");
            string team = modeCard(player, "团队赛");
            waitForText(player, pveFlag + "/lblModeCondition", "等级达到4级开启");
            waitForText(player, team + "/lblModeCondition", "开放时间：10:00-22:00");

            player.Click(pveFlag + "/BtnEnter");
            waitForTextContaining(player, OKDialog + "LblContent", "等级达到4级开启");
            player.Click(OKDialog + "BtnOK");
            player.Click(team + "/BtnEnter");
            waitForTextContaining(player, OKDialog + "LblContent", "开放时间：10:00-22:00");
            player.Click(OKDialog + "BtnOK");
            player.Click(modeCard(player, "遭遇战") + "/BtnEnter");
            waitForTextContaining(player, "OKCancelWindowController(Clone)/LblContent", "油量不足");
            Assert.Null(RoomMessages.RoomOf(_server, own));
        }
    }

    /// <summary>
    /// Job 52: the leader invites a player online, who accepts and joins (both see each other);
    /// starting with a member not ready is refused; the member changes tank and readies; the
    /// leader kicks the member; the leader recruits in chat and the player joins from the chat
    /// link; the leader leaves (the member leads), then the member leaves and the room is gone.
    /// </summary>
    [Fact]
    public void Job52_InviteJoinReadyTankKickRecruitLeave()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        Account leader = makeRoomRole(leaderPath, "甲车长", 201);
        Account member = makeRoomRole(memberPath, "丙车长", 301);
        using (PlayerSession player = bootToLobby(leaderPath))
        using (PlayerSession other = bootToLobby(memberPath))
        {
            createRoom(player, "遭遇战");
            inviteAndAccept(player, other);
            waitForText(player, Room + "TeamUserList/TeamUser1/TankInfo/UserName", "丙车长");
            waitForText(other, Room + "TeamUserList/TeamUser1/TankInfo/UserName", "甲车长");
            Assert.True(shows(other.Screen(), Room + "CurUser/BtnReady/Label", "准备"));

            player.Click(Room + "CurUser/BtnReady");
            waitForText(player, OKDialog + "LblContent", "[33CCFF]还有队员没有准备[-]");
            player.Click(OKDialog + "BtnOK");

            other.Click(Room + "CurUser/textureTankPrev");
            waitForText(other, "ChangeTankWindow/Window/ScrollView/Grid/Param(Clone)/TankName", "猎豹");
            other.Do("click UILobby(Clone)/Camera/" + Room + "ChangeTankWindow/Window/ScrollView/Grid/Param(Clone)");
            other.Click("ChangeTankWindow/Window/BtnOk");
            other.Do("wait 0.5");
            // The member readies by tapping, unless the room's auto-ready countdown did it first.
            if (shows(other.Screen(), Room + "CurUser/BtnReady/Label", "准备"))
            {
                other.Click(Room + "CurUser/BtnReady");
            }
            waitForText(other, Room + "CurUser/BtnReady/Label", "取消准备");
            RoomMember held = RoomMessages.RoomOf(_server, leader).Find(member.Uid);
            Assert.Equal(101, held.TankID);
            Assert.True(held.IsReady);

            player.Click("TeamUserList/TeamUser1/BG/KickBG");
            waitForText(player, OKDialog + "LblContent", "[33CCFF]已将该玩家请出房间[-]");
            waitForText(other, OKDialog + "LblContent", "[33CCFF]你被房主请出了房间[-]");
            other.Click(OKDialog + "BtnOK");
            waitForText(other, StartMenuTankName, "猎豹");
            player.Click(OKDialog + "BtnOK");
            Assert.Null(RoomMessages.RoomOf(_server, member));

            player.Click(Room + "ChatWindow/BtnOneKeyRecruitment");
            other.Click("StartMenu/bottemCenterBar/Chat");
            other.Click("ChannelContainer/BtnRecruitment");
            other.Click("Layout/BtnJoinTeam");
            waitForText(player, Room + "TeamUserList/TeamUser1/TankInfo/UserName", "丙车长");
            waitForText(other, Room + "ModelInfo/LblModeTitle", "遭遇战");

            player.Click(Room + "SpriteClose");
            modeCard(player, "遭遇战");
            waitForText(other, Room + "CurUser/BtnReady/Label", "开始匹配");
            other.Click(Room + "SpriteClose");
            other.WaitFor(screen => !screen.Any(l => l.Contains(Room)));
            Assert.Empty(RoomMessages.RoomsOf(_server).Rooms);
            Assert.Equal(0, member.RoomID);
        }
    }

    /// <summary>
    /// Job 52's rules: in a PvE room the leader's difficulty reaches the member; a friend below the
    /// mode's level cannot be picked for an invitation ("inviteTips"), and the server refuses that
    /// player's join from the recruitment link.
    /// </summary>
    [Fact]
    public void Job52_DifficultyAndLevelRefusals()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        string lowPath = newDataPath();
        Account leader = makeRoomRole(leaderPath, "甲车长", 201);
        Account member = makeRoomRole(memberPath, "丙车长", 301);
        Account low = makeRoomRole(lowPath, "丁车长", 101);
        low.Level = 3;
        leader.Friends.Add(low.Uid);
        low.Friends.Add(leader.Uid);
        using (PlayerSession lowPlayer = bootToLobby(lowPath))
        using (PlayerSession player = bootToLobby(leaderPath))
        using (PlayerSession other = bootToLobby(memberPath))
        {
            createRoom(player, "人机夺旗");
            waitForText(player, Room + "ModelInfo/LblModeTitle", "人机夺旗");
            inviteAndAccept(player, other);
            waitForText(other, "CurDifficultyLevel/LblDifficultyLevel", "简单");
            player.Click("DifficultyLevel/BtnMiddle");
            waitForText(other, "CurDifficultyLevel/LblDifficultyLevel", "中级");
            Assert.Equal(PVEDifficultyLevel.Middle, RoomMessages.RoomOf(_server, leader).Difficulty);

            player.Click("TeamUserList/TeamUser2/BG/InviteBG");
            player.Do("wait 1");
            player.Click("InviteFriendWindow/Window/Tab/toggleFriend");
            waitForText(player, "TeamFriendList/UIGrid/Param(Clone)/Name/Label", "丁车长");
            player.Do("click " + InviteWindow + "TeamFriendList/UIGrid/Param(Clone)/Select/Toggle");
            waitForText(player, OKDialog + "LblContent", "[33CCFF]丁车长的等级不足，不能参加人机夺旗[-]");
            player.Click(OKDialog + "BtnOK");
            player.Click("InviteFriendWindow/Window/btnInviteOk");

            player.Click(Room + "ChatWindow/BtnOneKeyRecruitment");
            lowPlayer.Click("StartMenu/bottemCenterBar/Chat");
            lowPlayer.Click("ChannelContainer/BtnRecruitment");
            lowPlayer.Click("Layout/BtnJoinTeam");
            lowPlayer.Do("wait 1");
            Assert.Equal(0, low.RoomID);
            Assert.Equal(2, RoomMessages.RoomOf(_server, leader).Members.Count);
            Assert.DoesNotContain(lowPlayer.Screen(), l => l.Contains(Room));
        }
    }

    /// <summary>
    /// Job 53: quick start puts the player alone in matching (the tanks waiting shown) and cancel
    /// takes it back to the lobby; then a room's leader starts with the member ready, both wait in
    /// matching, and the server makes the battle with its robots filling the sides: both clients
    /// leave the lobby to load it.
    /// </summary>
    [Fact]
    public void Job53_QuickStartCancelAndRoomMatchCompletes()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 60;
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        Account leader = makeRoomRole(leaderPath, "甲车长", 201);
        makeRoomRole(memberPath, "丙车长", 301);
        using (PlayerSession player = bootToLobby(leaderPath))
        using (PlayerSession other = bootToLobby(memberPath))
        {
            player.Click("MatchMenu/BtnQuickStart");
            waitForText(player, Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankName", "雷霆");
            Assert.True(shows(player.Screen(), Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankNum", "1"));
            player.Click(Matching + "BtnCancelMatching");
            waitForText(player, StartMenuTankName, "雷霆");
            Assert.Empty(RoomMessages.RoomsOf(_server).Matching);

            RoomMessages.RoomsOf(_server).MatchSeconds = 3;
            createRoom(player, "遭遇战");
            inviteAndAccept(player, other);
            other.Click(Room + "CurUser/BtnReady");
            waitForText(other, Room + "CurUser/BtnReady/Label", "取消准备");
            player.Do("wait 1");
            player.Click(Room + "CurUser/BtnReady");
            waitForText(player, Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)[2]/LblTankName", "雷霆");
            waitForText(other, Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankName", "重锤");
            Assert.DoesNotContain(other.Screen(), l => l.EndsWith(Matching + "BtnCancelMatching"));

            player.WaitFor(screen => !screen.Any(l => l.Contains(Matching)));
            other.WaitFor(screen => !screen.Any(l => l.Contains(Matching)));
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.Contains(": 2 players, 8 robots"));
            }
            Assert.Empty(RoomMessages.RoomsOf(_server).Matching);
            Assert.False(RoomMessages.RoomOf(_server, leader).IsMatching);
        }
    }

    /// <summary>
    /// Job 53's matching again: after a quick start cancelled, the next quick start (the same tank)
    /// shows its tank row in matching again.
    /// </summary>
    [Fact]
    public void Job53_AQuickStartAfterACancelShowsItsTanks()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 60;
        string dataPath = newDataPath();
        makeRoomRole(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("MatchMenu/BtnQuickStart");
            waitForText(player, Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankName", "雷霆");
            player.Click(Matching + "BtnCancelMatching");
            waitForText(player, StartMenuTankName, "雷霆");

            player.Click("MatchMenu/BtnQuickStart");
            waitForText(player, Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankName", "雷霆");
            Assert.True(shows(player.Screen(), Matching + "MatchingUserInfo/ScrollView/Grid/Param(Clone)/LblTankNum", "1"));
        }
    }

    /// <summary>
    /// Job 53 for a new role: named on a new device and the teaching offer skipped, as far as the
    /// lobby guide leads, quick start on the shipped data takes it into a battle.
    /// </summary>
    [Fact]
    public void Job53_ANewRoleQuickStartsIntoABattle()
    {
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, null);
            player.Click("TipsWindow/Window/TransTipsWindow/Btn/BtnGoto/Image Button");
            player.WaitFor(screen => onlyAccount().GuideCompleteStatus == (int)GuideStatus.Guide_BattleTeaching);
            takeDailyAward(player);
            skipGuideTips(player);
            quickStartToBattle(player);
        }
    }

    /// <summary>
    /// Job 53's checks: below quick start's mode level (raised to 3 in a data copy: the shipped
    /// one opens it at level 1) the client refuses with the level needed and nothing matches; mode
    /// selection stays shut, showing the wins still needed, until the server's win count (pushed
    /// at login) reaches battle_protect_times.
    /// </summary>
    [Fact]
    public void Job53_QuickStartLevelAndSelectModeWinGate()
    {
        _server.Stop();
        startServer(dataCopy("先击毁规定数量敌方坦克的队伍获胜\t4\t2\t1\t3\t1\t", "先击毁规定数量敌方坦克的队伍获胜\t4\t2\t1\t3\t3\t"));
        string dataPath = newDataPath();
        Account own = makeRoomRole(dataPath, "甲车长", 201);
        own.Level = 2;
        own.Record.Wins = 1;
        using (PlayerSession player = bootToLobby(dataPath))
        {
            waitForText(player, "MatchMenu/BtnSelectMode/TipBG/Label", "胜利2场后开启");
            player.Click("MatchMenu/BtnQuickStart");
            waitForText(player, OKDialog + "LblContent", "[33CCFF]需要达到3级才能进入遭遇战[-]");
            Assert.Empty(RoomMessages.RoomsOf(_server).Matching);
        }
    }
}
