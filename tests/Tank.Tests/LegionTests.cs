/*
 * Plays the legion flows with several booted clients at once, each on its own data path, against
 * the in-process server. Tests check both the clients' screens and the server's accounts and
 * legions, which they also read and sometimes change directly. Roles come from makeRoleAtLevel,
 * and legions are often set up beforehand with LegionMessages.MakeLegion, so a test starts from a
 * known membership. waitForMessage, clickMenu, clickChatMenu and rowOf turn screen lines into the
 * taps a step needs. clickChatMenu builds on clickMenu and retries when the chat list is laid out
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 34-37 from the start: legions listed, searched, applied to and created; the own legion's
/// notice, members, kicks, jobs, leaving and season ranking; its icon, join mode and name; its log,
/// join requests and invitations; several players against the server stand-in in-process on free
/// loopback ports, the game through stubs/Player.
/// </summary>
public class LegionTests : GameServerTestBase
{
    /// <summary>A veteran role (see makeRole) at the level, with diamonds enough for a legion.</summary>
    private Account makeRoleAtLevel(string dataPath, string name, int level)
    {
        Account account = makeRole(dataPath, name);
        account.Level = level;
        // 1000 diamonds cover a 500-diamond creation (500 left) or a 200-diamond rename (800
        // left), the balances the tests check.
        account.Diamond = 1000;
        // Oil is worked out after Level is set, so MaxOil is given the account at its new level.
        account.Oil = new GameData(_server.BaseData).MaxOil(account);
        return account;
    }

    private const string Container = "LegionWindowContainer/";
    private const string Search = Container + "LegionSearch/";
    /// <summary>
    /// Path inside the first row of the search list; later rows are named Param(Clone)[2] and so
    /// on.
    /// </summary>
    private const string SearchItem = Search + "ScrollViewClip/ScrollView/Grid/Param(Clone)/Table/";
    private const string Create = Container + "CreateLegion/";
    private const string Detail = Container + "SelfLegionDetailInfo/";
    private const string Info = Detail + "LegionBaselInfo/LegionInfo/";
    private const string Action = Detail + "LegionBaselInfo/LegionAction/";
    private const string Setting = Detail + "LegionSetting/";
    /// <summary>
    /// Member rows are named LegionUser_1, LegionUser_2 and so on in list order; in these tests the
    /// leader's row is LegionUser_1.
    /// </summary>
    private const string Members = Detail + "LegionMember/ScrollViewClip/ScrollView/Grid/";
    private const string LegionButton = "StartMenu/leftbottemBar/ToggleStart/Grid/JunTuan";
    /// <summary>
    /// Confirm button of the OK/Cancel dialog used to ask about a price; plain messages use the
    /// OK-only dialog under Message.
    /// </summary>
    private const string DialogOK = "OKCancelWindowController(Clone)/BtnOK";
    private const string Message = "OKWindowController(Clone)/LblContent";

    /// <summary>Waits for a message dialog (OK only) with the text, and closes it.</summary>
    private static void waitForMessage(PlayerSession player, string text)
    {
        // Message texts come wrapped in the colour tags [33CCFF] and [-], which are added here so
        // callers pass only the bare text.
        waitForText(player, Message, "[33CCFF]" + text + "[-]");
        player.Click("OKWindowController(Clone)/BtnOK");
    }

    [Fact]
    public void Job34_APlayerCreatesALegionAnotherFindsItAndJoins()
    {
        string leaderPath = newDataPath();
        string playerPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        // More honor than the other legion's leader, so this legion will be listed first once it
        // exists.
        leader.Honor = 120;
        makeRoleAtLevel(playerPath, "乙兵", 10);
        // A second legion, open to anyone, so the list and the search have something to tell
        // apart.
        LegionMessages.MakeLegion(_server, makeRoleAtLevel(newDataPath(), "丙团长", 10), "银狼", "legion_icon_2", LegionJoinMode.All);

        using (PlayerSession player = bootToLobby(playerPath))
        using (PlayerSession creator = bootToLobby(leaderPath))
        {
            creator.Click(LegionButton);
            creator.Click(Search + "SearchTools/BtnCreateLegion");
            // A new legion starts in verify mode; BtnLeft steps it to open-to-anyone.
            waitForText(creator, Create + "Grid/LegionType/LabelTypeName", "需要验证");
            creator.Type(Create + "Grid/LegionName/InputLegionName", "钢铁军团");
            creator.Click(Create + "Grid/LegionType/BtnLeft");
            waitForText(creator, Create + "Grid/LegionType/LabelTypeName", "任何人可加入");
            creator.Click(Create + "BtnCreate/Fg");
            // Creation asks about its 500-diamond price first; afterwards 1000 − 500 = 500 remain,
            // as the diamond label shows.
            Assert.Equal("[33CCFF]创建军团需要花费500钻石，确定吗？[-]", creator.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            creator.Click(DialogOK);
            waitForText(creator, Info + "LabelLegionName", "钢铁军团");
            waitForText(creator, Info + "Grid/LegionLeader/LabelName", "甲团长");
            waitForText(creator, Info + "Grid/LegionType/LabelType", "任何人可加入");
            waitForText(creator, Info + "Grid/PlayerNum/LabelPlayerNum", "1/30");
            waitForText(creator, Info + "Grid/SeasonRanking/LabelSeasonRanking", "1");
            waitForText(creator, "DiamondInfo/LabelDiamondValue", "500");

            // The other player lists both legions (most honor first), searches one and joins it.
            player.Click(LegionButton);
            waitForText(player, SearchItem + "LegionName/LabelLegionName", "钢铁军团");
            Assert.Contains(player.Screen(), l => l.EndsWith(Search + "ScrollViewClip/ScrollView/Grid/Param(Clone)[2]/Table/LegionName/LabelLegionName = 银狼"));
            player.Type(Search + "SearchTools/Input", "钢铁");
            player.Click(Search + "SearchTools/BtnSearchLegion");
            // The search is done when the second row is gone and the first shows the match, so
            // only the match is left.
            player.WaitFor(screen => !screen.Any(l => l.Contains("Param(Clone)[2]")) && screen.Any(l => l.EndsWith(SearchItem + "LegionName/LabelLegionName = 钢铁军团")));

            // A search with the keyword cleared lists both legions again.
            player.Type(Search + "SearchTools/Input", string.Empty);
            player.Click(Search + "SearchTools/BtnSearchLegion");
            player.WaitFor(screen => screen.Any(l => l.EndsWith(SearchItem + "LegionName/LabelLegionName = 钢铁军团"))
                && screen.Any(l => l.EndsWith(Search + "ScrollViewClip/ScrollView/Grid/Param(Clone)[2]/Table/LegionName/LabelLegionName = 银狼")));
            // The first row is 钢铁军团 again. It is open to anyone, so its view button joins at once
            // and the count becomes 2/30.
            player.Click(SearchItem + "View/BtnView");
            waitForText(player, Info + "LabelLegionName", "钢铁军团");
            waitForText(player, Info + "Grid/PlayerNum/LabelPlayerNum", "2/30");
            // The server's record agrees: the player's account now holds the leader's legion ID.
            Assert.Equal(leader.LegionID, _server.Accounts.First(a => a.Name == "乙兵").LegionID);
        }
    }

    [Fact]
    public void Job34_LevelNameAndDiamondChecksOfApplyingAndCreating()
    {
        string lowPath = newDataPath();
        string poorPath = newDataPath();
        string richPath = newDataPath();
        // Level 9, one below the level the messages name.
        makeRoleAtLevel(lowPath, "新兵", 9);
        // 499 diamonds, one short of the creation price.
        makeRoleAtLevel(poorPath, "穷团长", 10).Diamond = 499;
        Account rich = makeRoleAtLevel(richPath, "富团长", 10);
        // The only legion listed, and closed to joining, so each of these players' first row is
        // this one.
        LegionMessages.MakeLegion(_server, makeRoleAtLevel(newDataPath(), "丙团长", 10), "银狼", "legion_icon_2", LegionJoinMode.Forbidden);

        using (PlayerSession low = bootToLobby(lowPath))
        {
            // Below legion__need_level: applying only tells so, and creating is disabled.
            low.Click(LegionButton);
            low.Click(SearchItem + "View/BtnView");
            waitForMessage(low, "需要达到10级才能申请加入军团");
            low.Click(Search + "SearchTools/BtnCreateLegion");
            // Creation is not offered; the create page shows its level condition instead.
            waitForText(low, Create + "LabelCreateCondition", "需要达到10级才能创建军团");
        }
        using (PlayerSession poor = bootToLobby(poorPath))
        {
            // A legion closed to joining is refused by the server.
            poor.Click(LegionButton);
            poor.Click(SearchItem + "View/BtnView");
            // This player meets the level, so the request goes to the server, which refuses it
            // because of the join mode.
            waitForMessage(poor, "该军团禁止加入");

            poor.Click(Search + "SearchTools/BtnCreateLegion");
            poor.Click(Create + "BtnCreate/Fg");
            // An empty name is caught before the price is asked.
            waitForMessage(poor, "请输入军团名");
            poor.Type(Create + "Grid/LegionName/InputLegionName", "钢铁军团");
            poor.Click(Create + "BtnCreate/Fg");
            // With a name given, 499 < 500 shows the shortage in the OK/Cancel dialog instead of
            // the price.
            waitForText(poor, "OKCancelWindowController(Clone)/LblContent", "[33CCFF]钻石不足[-]");
        }
        using (PlayerSession player = bootToLobby(richPath))
        {
            // A name already taken is refused by the server, and nothing is paid.
            player.Click(LegionButton);
            player.Click(Search + "SearchTools/BtnCreateLegion");
            player.Type(Create + "Grid/LegionName/InputLegionName", "银狼");
            player.Click(Create + "BtnCreate/Fg");
            // The price is confirmed, then the server refuses the name that is already taken.
            player.Click(DialogOK);
            waitForMessage(player, "军团名已被使用");
            // No legion and no charge: legion ID 0 and all 1000 diamonds kept.
            Assert.Equal(0, rich.LegionID);
            Assert.Equal(1000, rich.Diamond);
        }
    }

    /// <summary>Taps the entry of the open popup menu (a member's jobs, a chat sender's actions) with the text.</summary>
    private static void clickMenu(PlayerSession player, string text, double seconds = 30)
    {
        // The entries of a menu shown before are gone at the end of the frame.
        player.Do("wait 0.2");
        // Waits up to the given seconds for an entry under PopuplistMenu whose label is the text;
        // clickChatMenu passes 5 on its early attempts.
        List<string> screen = player.WaitFor(s => s.Any(l => l.Contains("PopuplistMenu/") && l.EndsWith("/Label = " + text)), seconds);
        string line = screen.First(l => l.Contains("PopuplistMenu/") && l.EndsWith("/Label = " + text));
        // Clicks the entry's own path: the screen line without its seven-character head and
        // without everything from "/Label = " on. For example, "label  P/PopuplistMenu/E/Label =
        // 副团长" clicks "P/PopuplistMenu/E".
        player.Do("click " + line.Substring(7, line.LastIndexOf("/Label = ") - 7));
    }

    [Fact]
    public void Job35_TheLeaderSetsTheNoticeAndJobsKicksAndAMemberLeavesWhileTheOthersSeeIt()
    {
        string leaderPath = newDataPath();
        string secondPath = newDataPath();
        string thirdPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        // Honors 120, 50 and 30 fall in the order the member rows are checked: 乙兵 as LegionUser_2
        // and 丙兵 as LegionUser_3.
        leader.Honor = 120;
        Account second = makeRoleAtLevel(secondPath, "乙兵", 10);
        second.Honor = 50;
        Account third = makeRoleAtLevel(thirdPath, "丙兵", 10);
        third.Honor = 30;
        // All three in one legion that is open to anyone, under the given leader.
        LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.All, second, third);

        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            chief.Click(LegionButton);
            waitForText(chief, Info + "Grid/SeasonRanking/LabelSeasonRanking", "1");
            waitForText(chief, Info + "Grid/PlayerNum/LabelPlayerNum", "3/30");
            chief.Click(Detail + "Tab/BtnMember");
            waitForText(chief, Members + "LegionUser_2/Table/LabelPlayerName", "乙兵");
            // Read before the others boot, so both members are still offline.
            waitForText(chief, Members + "LegionUser_2/Table/LabelOnline", "离线");

            using (PlayerSession member = bootToLobby(secondPath))
            using (PlayerSession leaving = bootToLobby(thirdPath))
            {
                // The members coming online are shown online in the leader's list.
                waitForText(chief, Members + "LegionUser_2/Table/LabelOnline", "在线");
                member.Click(LegionButton);
                leaving.Click(LegionButton);
                waitForText(leaving, Info + "LabelLegionName", "钢铁军团");

                // The notice reaches the members.
                chief.Click(Detail + "Tab/BtnBaseInfo");
                chief.Click(Info + "BtnEditNotice");
                chief.Type(Detail + "LegionBaselInfo/EditNotice/Window/InputLegionName", "周末一起打");
                chief.Click(Detail + "LegionBaselInfo/EditNotice/Window/BtnOK");
                waitForText(chief, Info + "LabelNotice", "周末一起打");
                // Saving closes the notice editor.
                Assert.DoesNotContain(chief.Screen(), l => l.Contains("EditNotice/Window/BtnOK"));
                // The member's open window shows the new notice without being reopened.
                waitForText(member, Info + "LabelNotice", "周末一起打");

                // A job set and a kick, seen in the member's list.
                member.Click(Detail + "Tab/BtnMember");
                waitForText(member, Members + "LegionUser_2/Table/Job/LabelJob", "普通成员");
                chief.Click(Detail + "Tab/BtnMember");
                // BtnMange opens the job menu for that member's row; the entry chosen names the
                // job to give.
                chief.Click(Members + "LegionUser_2/Table/Job/BtnMange");
                clickMenu(chief, "副团长");
                waitForText(chief, Members + "LegionUser_2/Table/Job/LabelJob", "副团长");
                waitForText(member, Members + "LegionUser_2/Table/Job/LabelJob", "副团长");
                chief.Click(Members + "LegionUser_3/Table/Job/BtnMange");
                clickMenu(chief, "踢出军团");
                // The kicked player's legion window closes, and the remaining member's list drops
                // row three.
                leaving.WaitFor(screen => !screen.Any(l => l.Contains(Container)));
                member.WaitFor(screen => !screen.Any(l => l.Contains(Members + "LegionUser_3/")));
                Assert.Equal(0, third.LegionID);

                // The member leaves; the leader's count follows.
                chief.Click(Detail + "Tab/BtnBaseInfo");
                // After the kick the count is 3 − 1 = 2; the member's leaving then brings it to 1.
                waitForText(chief, Info + "Grid/PlayerNum/LabelPlayerNum", "2/30");
                member.Click(Detail + "Tab/BtnBaseInfo");
                member.Click(Info + "BtnJunTuan");
                // Leaving asks first in the yes/no dialog.
                Assert.Equal("[33CCFF]确定要退出军团吗？[-]", member.WaitForLabel("YesNoWindowController(Clone)/LblContent"));
                member.Click("YesNoWindowController(Clone)/BtnYes");
                member.WaitFor(screen => !screen.Any(l => l.Contains(Container)));
                waitForText(chief, Info + "Grid/PlayerNum/LabelPlayerNum", "1/30");
                Assert.Equal(0, second.LegionID);
            }
        }
    }

    [Fact]
    public void Job35_AnEmptyNoticeIsNotSentAndALeaderLeavesOnlyAfterHandingTheLegionOver()
    {
        string leaderPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        leader.Honor = 120;
        Account member = makeRoleAtLevel(newDataPath(), "乙兵", 10);
        Legion legion = LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.All, member);

        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            chief.Click(LegionButton);
            chief.Click(Info + "BtnEditNotice");
            // OK with an empty notice: a second later the editor is still open and the legion's
            // notice still empty, so nothing was sent.
            chief.Click(Detail + "LegionBaselInfo/EditNotice/Window/BtnOK");
            chief.Do("wait 1");
            Assert.Contains(chief.Screen(), l => l.EndsWith(Detail + "LegionBaselInfo/EditNotice/Window/BtnOK"));
            Assert.Equal(string.Empty, legion.Notice);
            chief.Click(Detail + "LegionBaselInfo/EditNotice/Window/BtnCancel");

            chief.Click(Info + "BtnJunTuan");
            chief.Click("YesNoWindowController(Clone)/BtnYes");
            // The leader cannot leave while leading, and the refusal leaves the legion ID
            // unchanged.
            waitForMessage(chief, "军团长需先转让军团才能退出");
            Assert.Equal(legion.ID, leader.LegionID);

            // Handing the legion over asks first; the old leader becomes a common member without the
            // management tab, and may then leave.
            chief.Click(Detail + "Tab/BtnMember");
            chief.Click(Members + "LegionUser_2/Table/Job/BtnMange");
            clickMenu(chief, "军团长");
            Assert.Equal("[33CCFF]确定把军团长转让给乙兵吗？[-]", chief.WaitForLabel("YesNoWindowController(Clone)/LblContent"));
            chief.Click("YesNoWindowController(Clone)/BtnYes");
            // Done once the list names 乙兵 and the manage tab, which the old leader no longer gets,
            // has gone.
            chief.WaitFor(screen => screen.Any(l => l.EndsWith("/Table/LabelPlayerName = 乙兵")) && !screen.Any(l => l.EndsWith(Detail + "Tab/BtnManage")));
            // Rows keep their places: LegionUser_1 is still the old leader, now a common member,
            // and LegionUser_2 is the new leader.
            waitForText(chief, Members + "LegionUser_1/Table/Job/LabelJob", "普通成员");
            waitForText(chief, Members + "LegionUser_2/Table/Job/LabelJob", "军团长");
            chief.Click(Detail + "Tab/BtnBaseInfo");
            waitForText(chief, Info + "Grid/LegionLeader/LabelName", "乙兵");
            chief.Click(Info + "BtnJunTuan");
            chief.Click("YesNoWindowController(Clone)/BtnYes");
            chief.WaitFor(screen => !screen.Any(l => l.Contains(Container)));
            Assert.Equal(0, leader.LegionID);
            // Only the new leader is left in the legion.
            Assert.Single(legion.Members);
        }
    }

    /// <summary>
    /// Job 35: a member coming online and going offline again is shown so in the
    /// leader's member list.
    /// </summary>
    [Fact]
    public void Job35_AMemberGoingOfflineIsShownOfflineToTheOthers()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.All, makeRoleAtLevel(memberPath, "乙兵", 10));

        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            chief.Click(LegionButton);
            chief.Click(Detail + "Tab/BtnMember");
            waitForText(chief, Members + "LegionUser_2/Table/LabelOnline", "离线");
            using (PlayerSession member = bootToLobby(memberPath))
            {
                waitForText(chief, Members + "LegionUser_2/Table/LabelOnline", "在线");
            }
            // Leaving the using block ends the member's session, and that alone must turn the row
            // back to offline.
            waitForText(chief, Members + "LegionUser_2/Table/LabelOnline", "离线");
        }
    }

    [Fact]
    public void Job36_TheLeaderChangesIconJoinModeAndNameAndTheMemberSeesThem()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        Account member = makeRoleAtLevel(memberPath, "乙兵", 10);
        Legion legion = LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.All, member);

        using (PlayerSession other = bootToLobby(memberPath))
        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            // The member's view is opened first, so the changes must reach a window that is
            // already open.
            other.Click(LegionButton);
            waitForText(other, Info + "Grid/LegionType/LabelType", "任何人可加入");
            chief.Click(LegionButton);
            chief.Click(Detail + "Tab/BtnManage");
            waitForText(chief, Setting + "Grid/LegionName/LabelLegionName", "钢铁军团");

            // A new icon and join mode.
            chief.Click(Setting + "Grid/LegionLogo/BtnBrownLegionIcon");
            // Icon2 picks legion_icon_2, which the legion's record must hold after saving.
            chief.Click(Container + "LegionIconWindow/Window/ScrollView/Grid/Icon2");
            chief.Click(Container + "LegionIconWindow/BtnSelect");
            // BtnRight steps the mode from open-to-anyone to closed; from closed it steps on to
            // verify, as the second session shows.
            chief.Click(Setting + "Grid/LegionType/BtnRight");
            waitForText(chief, Setting + "Grid/LegionType/LabelTypeName", "禁止加入");
            // One OK saves the icon and the mode together, and the member's window follows.
            chief.Click(Setting + "BtnOK");
            waitForText(other, Info + "Grid/LegionType/LabelType", "禁止加入");
            Assert.Equal("legion_icon_2", legion.Icon);

            // A new name for diamonds.
            chief.Click(Setting + "Grid/LegionName/BtnEdit");
            chief.Type(Setting + "EditName/Window/InputLegionName", "钢铁雄师");
            chief.Click(Setting + "EditName/Window/BtnBuy");
            // The rename asks about its 200-diamond price first; afterwards 1000 − 200 = 800
            // remain.
            Assert.Equal("[33CCFF]修改军团名需要花费200钻石，确定吗？[-]", chief.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            chief.Click(DialogOK);
            waitForText(chief, Setting + "Grid/LegionName/LabelLegionName", "钢铁雄师");
            waitForText(chief, "DiamondInfo/LabelDiamondValue", "800");
            Assert.DoesNotContain(chief.Screen(), l => l.Contains(Setting + "EditName/Window/BtnBuy"));
            waitForText(other, Info + "LabelLegionName", "钢铁雄师");
        }

        // Back another time, the leader changes only the join mode; the icon stays.
        using (PlayerSession other = bootToLobby(memberPath))
        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            other.Click(LegionButton);
            waitForText(other, Info + "Grid/LegionType/LabelType", "禁止加入");
            chief.Click(LegionButton);
            chief.Click(Detail + "Tab/BtnManage");
            waitForText(chief, Setting + "Grid/LegionType/LabelTypeName", "禁止加入");
            chief.Click(Setting + "Grid/LegionType/BtnRight");
            waitForText(chief, Setting + "Grid/LegionType/LabelTypeName", "需要验证");
            chief.Click(Setting + "BtnOK");
            waitForText(other, Info + "Grid/LegionType/LabelType", "需要验证");
            // This save carried only a new mode with no icon picked, and legion_icon_2 must still
            // be the icon after it.
            Assert.Equal("legion_icon_2", legion.Icon);
        }
    }

    [Fact]
    public void Job36_AnEmptyUnchangedOrTakenNameOrTooFewDiamondsRenameNothing()
    {
        string leaderPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        Legion legion = LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.All);
        LegionMessages.MakeLegion(_server, makeRoleAtLevel(newDataPath(), "丙团长", 10), "银狼", "legion_icon_2", LegionJoinMode.All);

        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            chief.Click(LegionButton);
            chief.Click(Detail + "Tab/BtnManage");
            // Each name paired with the message its refusal must show: an empty name, the current
            // name, and the other legion's name.
            foreach (KeyValuePair<string, string> attempt in new Dictionary<string, string>
            {
                { string.Empty, "军团名不能为空" },
                { "钢铁军团", "新军团名与当前相同" },
                { "银狼", "军团名已被使用" },
            })
            {
                chief.Click(Setting + "Grid/LegionName/BtnEdit");
                chief.Type(Setting + "EditName/Window/InputLegionName", attempt.Key);
                chief.Click(Setting + "EditName/Window/BtnBuy");
                // Each attempt is confirmed in the OK/Cancel dialog before its message is awaited.
                chief.Click(DialogOK);
                waitForMessage(chief, attempt.Value);
            }
            Assert.Equal("钢铁军团", legion.Name);
            // No attempt renamed the legion or took any diamonds.
            Assert.Equal(1000, leader.Diamond);
        }
        // Set between sessions, so the next boot starts with 150 diamonds, below the 200 a rename
        // costs.
        leader.Diamond = 150;
        using (PlayerSession chief = bootToLobby(leaderPath))
        {
            chief.Click(LegionButton);
            chief.Click(Detail + "Tab/BtnManage");
            chief.Click(Setting + "Grid/LegionName/BtnEdit");
            chief.Type(Setting + "EditName/Window/InputLegionName", "钢铁雄师");
            chief.Click(Setting + "EditName/Window/BtnBuy");
            // The shortage shows in place of the price.
            waitForText(chief, "OKCancelWindowController(Clone)/LblContent", "[33CCFF]钻石不足[-]");
            Assert.Equal("钢铁军团", legion.Name);
        }
    }

    [Fact]
    public void Job37_RequestsAreAgreedOrRefusedLoggedAndAChatSenderIsInvited()
    {
        string leaderPath = newDataPath();
        string agreedPath = newDataPath();
        string refusedPath = newDataPath();
        string invitedPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        Account agreed = makeRoleAtLevel(agreedPath, "乙兵", 10);
        Account refused = makeRoleAtLevel(refusedPath, "丙兵", 10);
        Account invited = makeRoleAtLevel(invitedPath, "丁兵", 10);
        // Verify mode, so applications wait for the leader to answer them.
        Legion legion = LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.NeedVerify);

        using (PlayerSession chief = bootToLobby(leaderPath))
        using (PlayerSession first = bootToLobby(agreedPath))
        using (PlayerSession second = bootToLobby(refusedPath))
        using (PlayerSession guest = bootToLobby(invitedPath))
        {
            chief.Click(LegionButton);
            // The leader opens the request tab of the action window before the applications
            // arrive, so they must show up there while it is open.
            chief.Click(Info + "BtnLegionAction");
            chief.Click(Action + "Window/Tabs/BtnTab2");
            first.Click(LegionButton);
            first.Click(SearchItem + "View/BtnView");
            waitForMessage(first, "申请已发送，等待审核");
            second.Click(LegionButton);
            second.Click(SearchItem + "View/BtnView");
            waitForMessage(second, "申请已发送，等待审核");

            // Both requests reach the open request list; one is agreed, the other refused.
            string rows = Action + "Window/ScrollView/Table/";
            // Both requests must be listed before either one is answered.
            chief.WaitFor(s => s.Any(l => l.EndsWith("/LabelContent = 乙兵申请加入军团")) && s.Any(l => l.EndsWith("/LabelContent = 丙兵申请加入军团")));
            // rowOf finds each row by its text, so the refusal below still hits the right row
            // after the agreed one leaves the list.
            chief.Do("click " + rowOf(chief.Screen(), "乙兵申请加入军团") + "/Button/BtnOK");
            chief.WaitFor(s => !s.Any(l => l.EndsWith("/LabelContent = 乙兵申请加入军团")));
            chief.Do("click " + rowOf(chief.Screen(), "丙兵申请加入军团") + "/Button/BtnCancel");
            // With both requests answered, the list holds no rows.
            chief.WaitFor(s => !s.Any(l => l.Contains(rows + "Param(Clone)")));
            Assert.Equal(legion.ID, agreed.LegionID);
            Assert.Equal(0, refused.LegionID);

            // The agreed player is in the legion; the leader's log tells it.
            first.Do("wait 1");
            // The player reopens the legion window to see the legion it now belongs to.
            first.Click(Container + "BtnClose");
            first.Click(LegionButton);
            waitForText(first, Info + "Grid/PlayerNum/LabelPlayerNum", "2/30");
            chief.Click(Action + "Window/Tabs/BtnTab1");
            // The log tab holds the line recording the leader's approval of 乙兵.
            chief.WaitFor(s => s.Any(l => l.Contains(rows) && l.EndsWith("/LabelContent = 甲团长批准了乙兵的加入申请")));

            // A player who writes in world chat is invited from the chat item's menu and agrees.
            guest.Click("StartMenu/bottemCenterBar/Chat");
            guest.Type("ChatWindow/InputContainer/Input", "有人组队吗");
            guest.Click("ChatWindow/InputContainer/BtnSend");
            chief.Click(Action + "BtnClose");
            chief.Click(Container + "BtnClose");
            chief.Click("StartMenu/bottemCenterBar/Chat");
            waitForText(chief, "ChatWindow/ScrollViewClip/ChatContent/Table/Param(Clone)/Layout/LableContent", "有人组队吗");
            // PathOf finds the row's menu button on the leader's screen; dropping /PopupOption
            // leaves the row path that clickChatMenu expects.
            clickChatMenu(chief, chief.PathOf(chief.Screen(), "button", "ChatWindow/ScrollViewClip/ChatContent/Table/Param(Clone)/PopupOption").Replace("/PopupOption", string.Empty), "军团邀请");
            Assert.Equal("[33CCFF]甲团长邀请你加入军团钢铁军团，是否同意？[-]", guest.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            guest.Click(DialogOK);
            // Done when the server's record puts the guest in the legion.
            chief.WaitFor(s => invited.LegionID == legion.ID);
            // The legion reaches the guest's client (ScLegionInfo) within its next frames.
            guest.Do("wait 1");
            guest.Click("ChatWindow/BtnClose");
            guest.Click(LegionButton);
            // Leader, agreed member and guest: 3/30.
            waitForText(guest, Info + "Grid/PlayerNum/LabelPlayerNum", "3/30");
        }
    }

    [Fact]
    public void Job37_ASecondRequestARefusedInvitationAndAnInvitationToAMemberJoinNothing()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        string guestPath = newDataPath();
        Account leader = makeRoleAtLevel(leaderPath, "甲团长", 10);
        Account member = makeRoleAtLevel(memberPath, "乙兵", 10);
        Account guest = makeRoleAtLevel(guestPath, "丁兵", 10);
        // Honor 100 lists this legion first, so the guest's view button applies to it.
        leader.Honor = 100;
        Legion legion = LegionMessages.MakeLegion(_server, leader, "钢铁军团", "legion_icon_1", LegionJoinMode.NeedVerify);
        LegionMessages.MakeLegion(_server, makeRoleAtLevel(newDataPath(), "丙团长", 10), "银狼", "legion_icon_2", LegionJoinMode.All, member);

        using (PlayerSession chief = bootToLobby(leaderPath))
        using (PlayerSession other = bootToLobby(memberPath))
        using (PlayerSession player = bootToLobby(guestPath))
        {
            player.Click(LegionButton);
            player.Click(SearchItem + "View/BtnView");
            waitForMessage(player, "申请已发送，等待审核");
            player.Click(SearchItem + "View/BtnView");
            // A second tap on the same legion is refused as a repeated application.
            waitForMessage(player, "已经申请过这个军团");
            player.Click(Container + "BtnClose");

            // Both write in world chat so the leader can open the menus of their rows.
            foreach (PlayerSession writer in new[] { other, player })
            {
                writer.Click("StartMenu/bottemCenterBar/Chat");
                writer.Type("ChatWindow/InputContainer/Input", "我是" + (writer == other ? "乙兵" : "丁兵"));
                writer.Click("ChatWindow/InputContainer/BtnSend");
            }
            chief.Click("StartMenu/bottemCenterBar/Chat");
            string items = "ChatWindow/ScrollViewClip/ChatContent/Table/";
            chief.WaitFor(screen => screen.Any(l => l.EndsWith("/Layout/LableContent = 我是乙兵")) && screen.Any(l => l.EndsWith("/Layout/LableContent = 我是丁兵")));
            List<string> chat = chief.Screen();
            string memberItem = chat.First(l => l.EndsWith("/Layout/LableContent = 我是乙兵"));
            string guestItem = chat.First(l => l.EndsWith("/Layout/LableContent = 我是丁兵"));
            // The member's row line lies under the chat table.
            Assert.Contains(items, memberItem);

            // A member of another legion cannot be invited.
            clickChatMenu(chief, memberItem.Substring(7, memberItem.IndexOf("/Layout/") - 7), "军团邀请");
            // The member already belongs to the other legion, so the invitation is refused.
            waitForMessage(chief, "已经在军团中");

            // A refused invitation joins nothing.
            clickChatMenu(chief, guestItem.Substring(7, guestItem.IndexOf("/Layout/") - 7), "军团邀请");
            // The guest has only applied, not joined, so the invitation goes out.
            waitForMessage(chief, "邀请已发送");
            player.WaitForLabel("OKCancelWindowController(Clone)/LblContent");
            // Cancel refuses. A second later the guest still has no legion, and the leader is its
            // only member.
            player.Click("OKCancelWindowController(Clone)/BtnCancel");
            player.Do("wait 1");
            Assert.Equal(0, guest.LegionID);
            Assert.Single(legion.Members);
        }
    }

    /// <summary>
    /// Opens a chat item's menu and taps the entry; a tap while the chat list is being laid out again
    /// (a new message) may reach an item on its way out, so the menu is opened again then.
    /// </summary>
    private static void clickChatMenu(PlayerSession player, string itemPath, string text)
    {
        // Attempts 1 and 2 wait 5 s for the entry and reopen the menu on a timeout. Attempt 3
        // waits 30 s, and its TimeoutException is not caught, so it reaches the test.
        for (int attempt = 1; ; attempt++)
        {
            player.Do("click " + itemPath + "/PopupOption");
            try
            {
                clickMenu(player, text, attempt < 3 ? 5 : 30);
                return;
            }
            catch (TimeoutException) when (attempt < 3)
            {
            }
        }
    }

    /// <summary>The path of the log or request row whose content is the text.</summary>
    private static string rowOf(List<string> screen, string content)
    {
        // Only label lines, headed by "label" and two spaces, with the content at the end. For
        // example, "label  P/Row/LabelContent = X" gives "P/Row".
        string line = screen.First(l => l.StartsWith("label  ") && l.EndsWith("/LabelContent = " + content));
        return line.Substring(7, line.LastIndexOf("/LabelContent = ") - 7);
    }
}
