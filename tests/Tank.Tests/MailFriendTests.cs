/*
 * Drives the mail and friend windows end to end against the in-process game server. Each test
 * seeds accounts first (veteran, SendWelcomeMails, or direct edits to Friends, FriendApplies and
 * Blocked). It then either steers a PlayerSession through lobby paths built from the constants
 * below, or speaks the raw protocol over a TcpClient. Last, it asserts on the Account objects the
 * server changed. UI steps find rows by matching lines of the screen dump with rowOf and open row
 * menus with pick. Protocol steps pair each send with the reply of the matching FID through apply
 * and see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 31-32 from the start: the mail window (read a mail, collect its attachments, collect all,
/// the new-mail push) and the friend window (search, apply, accept or refuse, delete, block and
/// unblock, the pushes between two players); the server stand-in in-process on free loopback ports,
/// the game through stubs/Player, one PlayerSession a device.
/// </summary>
public class MailFriendTests : GameServerTestBase
{
    /// <summary>
    /// Object paths in the lobby scene: a list's first row is "Param(Clone)" and later rows add
    /// "[2]", "[3]", and so on, which rowOf, pick and the "[2]" mail row all rely on.
    /// </summary>
    private const string Lobby = "UILobby(Clone)/Camera/";
    private const string BtnMail = Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/BtnMail";
    private const string BtnFriend = Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/BtnFriend";
    private const string MailRows = Lobby + "MailWindow/Window/MailList/Grid/Param(Clone)";
    private const string OpenedMail = Lobby + "MailWindow/MailWindowOpening/Window/";
    private const string Friends = Lobby + "FriendWindow/";
    private const string SearchBox = Friends + "AddFriend/background/";
    private const string Lists = Friends + "TabWindow/TabContent/";
    /// <summary>
    /// The first entry of a row's pop-up menu; pick adds "[n]" for later entries.
    /// </summary>
    private const string Popup = Lobby + "PopuplistMenu/Window/Grid/Param(Clone)";
    /// <summary>
    /// Confirmation buttons are clicked under this separate root, while their text is waited for by
    /// the shorter "OKCancelWindowController(Clone)/LblContent" path.
    /// </summary>
    private const string Dialogs = "GameBaseManager/GlobalUIWindow/Camera/AnchorCenter/Panel/WindowController/";

    /// <summary>Starts the game on a new device of the account; see waitForLobby.</summary>
    private PlayerSession device(Account account)
    {
        // Every call opens a separate client on the account's device, so two accounts can be
        // logged in side by side.
        return new PlayerSession(_server.HttpPort, deviceOf(account));
    }

    /// <summary>The path of the list row (list, list[2], ...) whose label shows the text, or null.</summary>
    private static string rowOf(List<string> screen, string list, string label, string text)
    {
        // Matches a dump line such as "label  X/Param(Clone)[2]/LabelName = name", with two spaces
        // after "label"; group 1 captures the list path plus its optional index, here
        // "X/Param(Clone)[2]". List and text are escaped, so brackets and dots match literally.
        Regex line = new Regex("^label  (" + Regex.Escape(list) + @"(\[\d+\])?)/" + label + " = " + Regex.Escape(text) + "$");
        // The first matching line in screen order wins; with no match, FirstOrDefault yields null
        // and so does the method.
        Match match = screen.Select(l => line.Match(l)).FirstOrDefault(m => m.Success);
        return match == null ? null : match.Groups[1].Value;
    }

    /// <summary>Opens the row's menu and picks its entry (1 the first).</summary>
    private static void pick(PlayerSession player, string row, int entry)
    {
        player.Do("click " + row + "/Operation/Poplist");
        // Entry 1 clicks Popup as it is; entry 3 clicks Popup + "[3]".
        player.Click(Popup + (entry > 1 ? "[" + entry + "]" : string.Empty));
    }

    /// <summary>A tab of the friend window, after the tab row's double-tap guard (0.5 s) has passed.</summary>
    private static void tab(PlayerSession player, string name)
    {
        // 0.6 s is longer than the 0.5 s guard, so a tab click made right after an earlier one is
        // not swallowed.
        player.Do("wait 0.6");
        player.Click(Friends + "TabWindow/Tab/" + name);
    }

    [Fact]
    public void Job31_MailIsReadAndItsAttachmentsCollected()
    {
        Account account = veteran("老兵");
        // The mails are in the box before login, so the lobby's mail button should carry the NEW
        // badge at once.
        MailFriendMessages.SendWelcomeMails(_server, account);
        using (PlayerSession player = waitForLobby(device(account)))
        {
            Assert.Equal("NEW", player.WaitForLabel(BtnMail + "/NewMessage"));
            player.Click(BtnMail);
            // Waits until the welcome row is listed and keeps that screen for the next lookups.
            List<string> screen = player.WaitFor(s => rowOf(s, MailRows, "LabelMailTitle", "欢迎入伍") != null);
            Assert.NotNull(rowOf(screen, MailRows, "LabelMailTitle", "新兵补给"));
            Assert.Contains(screen, l => l.EndsWith("/LabelMailRemainingTime = 剩余30天"));

            // The welcome mail: 5000 coins and 50 diamonds.
            player.Do("click " + rowOf(screen, MailRows, "LabelMailTitle", "欢迎入伍"));
            // The body greets the account's own name.
            Assert.Equal("老兵，欢迎来到坦克世界！附件是给新兵的见面礼。", player.WaitForLabel(OpenedMail + "ScrollView/Table/LabelContent"));
            screen = player.Screen();
            // Attachment slots follow the same row naming: the first shows 5000, the second
            // ("[2]") shows 50.
            Assert.Contains(screen, l => l.EndsWith("AttachmentBox/Table/Param(Clone)/Label = 5000"));
            Assert.Contains(screen, l => l.EndsWith("AttachmentBox/Table/Param(Clone)[2]/Label = 50"));
            player.Click(OpenedMail + "BtnReceive");
            // Collecting raises coins to 25000 and diamonds to 250; both labels must show before
            // the awards window is closed.
            player.WaitFor(s => s.Any(l => l.EndsWith("MoneyInfo/LabelMoneyValue = 25000"))
                                && s.Any(l => l.EndsWith("DiamondInfo/LabelDiamondValue = 250")));
            player.Click(Lobby + "AwardsWindow/BtnOK");

            // A mail sent while the window is open shows at once; collect all takes both.
            MailFriendMessages.SendMail(_server, account, "Mail_Supply_Title", "Mail_Supply_Content", "1,11,7");
            // The pushed mail is expected as the second row, below the welcome batch's mail still
            // in the box.
            player.WaitFor(s => rowOf(s, MailRows + "[2]", "LabelMailTitle", "新兵补给") != null);
            player.Click(Lobby + "MailWindow/Window/BtnReciveAllMails");
            // Diamonds go from 250 to 257 and no MailRows line is left, meaning collect all
            // emptied the list.
            player.WaitFor(s => s.Any(l => l.EndsWith("DiamondInfo/LabelDiamondValue = 257"))
                                && !s.Any(l => l.Contains(MailRows)));
            player.Click(Lobby + "AwardsWindow/BtnOK");
            player.Click(Lobby + "MailWindow/Window/BtnClose");
            // The button stays shown but loses its NEW badge once nothing is left unread.
            player.WaitFor(s => s.Any(l => l.EndsWith(BtnMail)) && !s.Any(l => l.Contains(BtnMail + "/NewMessage")));
        }
        Assert.Empty(account.Mails);
        // Props must hold exactly these two entries, which only the collected attachments could
        // have added.
        Assert.Equal(new Dictionary<int, int> { { 1004, 10 }, { 1001, 2 } }, account.Props);
    }

    /// <summary>Job 31: a new role's welcome mail greets the name chosen in the guide.</summary>
    [Fact]
    public void Job31_TheWelcomeMailGreetsTheNameChosen()
    {
        // A session with no account starts a new role, which goes through naming and the guide.
        using (PlayerSession player = new PlayerSession(_server.HttpPort))
        {
            nameRole(player, "钢铁车长");
            // The newly named role is the only session online, so its account is taken from there.
            Account account = _server.OnlineSessions.Single().Account;
            player.Click("TransTipsWindow/Btn/BtnGoto/Image Button");
            // Waits on the server-side account until the guide reaches the battle teaching step.
            player.WaitFor(s => account.GuideCompleteStatus == (int)GuideStatus.Guide_BattleTeaching);
            takeDailyAward(player);
            skipGuideTips(player);
            player.Click(BtnMail);
            List<string> screen = player.WaitFor(s => rowOf(s, MailRows, "LabelMailTitle", "欢迎入伍") != null);
            player.Do("click " + rowOf(screen, MailRows, "LabelMailTitle", "欢迎入伍"));
            Assert.Equal("钢铁车长，欢迎来到坦克世界！附件是给新兵的见面礼。", player.WaitForLabel(OpenedMail + "ScrollView/Table/LabelContent"));
        }
    }

    [Fact]
    public void Job32_TwoPlayersFindEachOtherAndBecomeFriends()
    {
        Account own = veteran("甲车长");
        Account other = veteran("乙车长");
        // Created outside the using block so it can be disposed partway through; isOtherGone keeps
        // the finally block from disposing it a second time.
        PlayerSession otherPlayer = device(other);
        bool isOtherGone = false;
        try
        {
            using (PlayerSession player = device(own))
            {
                // Both players reach the lobby before the search, so the apply push finds the
                // other player online.
                waitForLobby(player);
                waitForLobby(otherPlayer);
                player.Click(BtnFriend);
                player.Click(Friends + "AddFriendBTN");

                // An empty search sends nothing; the player's own name finds no one.
                player.Click(SearchBox + "SearchBTN");
                // After a short grace period, the server must not have received any search for an
                // empty box.
                player.Do("wait 0.3");
                Assert.False(received(FID.CsSearchFriend));
                player.Type(SearchBox + "Search", "甲车长");
                player.Click(SearchBox + "SearchBTN");
                // The player's own name does reach the server, but no result with an add button
                // may appear.
                player.WaitFor(s => received(FID.CsSearchFriend));
                player.Do("wait 0.3");
                Assert.DoesNotContain(player.Screen(), l => l.Contains(SearchBox + "AddBTN"));

                // A part of the name finds only the other player.
                player.Type(SearchBox + "Search", "车长");
                player.Click(SearchBox + "SearchBTN");
                Assert.Equal("乙车长", player.WaitForLabel(SearchBox + "TipsTure/LabelName"));
                player.Click(SearchBox + "AddBTN");
                Assert.Contains("好友申请已发送", player.WaitForLabel("OKWindowController(Clone)/LblContent"));

                // The other player sees the apply, accepts it, and both lists show the other online.
                Assert.Equal("NEW", otherPlayer.WaitForLabel(BtnFriend + "/NewMessage"));
                otherPlayer.Click(BtnFriend);
                tab(otherPlayer, "FriendRequest");
                waitForText(otherPlayer, Lists + "FriendRequest/ScrollView/Grid/Param(Clone)/LabelName", "甲车长");
                // The apply row's second menu entry accepts, as the friend row then appearing on
                // the applicant's side shows.
                pick(otherPlayer, Lists + "FriendRequest/ScrollView/Grid/Param(Clone)", 2);
                waitForText(player, Lists + "FriendList/ScrollView/Grid/Param(Clone)/LabelName", "乙车长");
                // Right after accepting, the new friend's state label reads online.
                waitForText(player, Lists + "FriendList/ScrollView/Grid/Param(Clone)/LableStats", "在线");
                tab(otherPlayer, "FriendList");
                waitForText(otherPlayer, Lists + "FriendList/ScrollView/Grid/Param(Clone)/LabelName", "甲车长");

                // The friend leaves the game.
                otherPlayer.Dispose();
                isOtherGone = true;
                // Closing the other session must push an offline state to the remaining player.
                waitForText(player, Lists + "FriendList/ScrollView/Grid/Param(Clone)/LableStats", "离线");
            }
        }
        finally
        {
            if (!isOtherGone)
            {
                otherPlayer.Dispose();
            }
        }
        // Each friends list holds exactly the other's uid, so accepting linked both sides once.
        Assert.Equal(new[] { other.Uid }, own.Friends);
        Assert.Equal(new[] { own.Uid }, other.Friends);
    }

    [Fact]
    public void Job32_AFriendIsDeletedAnApplyRefusedAndAnApplicantBlockedAndUnblocked()
    {
        Account own = veteran("甲车长");
        Account friend = veteran("乙车长");
        Account refused = veteran("丙车长");
        Account blocked = veteran("丁车长");
        // Seeds a mutual friendship and two pending applies, all stored on the server before
        // login.
        own.Friends.Add(friend.Uid);
        friend.Friends.Add(own.Uid);
        own.FriendApplies.AddRange(new[] { refused.Uid, blocked.Uid });
        using (PlayerSession player = waitForLobby(device(own)))
        {
            // The pending applies alone are enough to raise the friend button's NEW badge.
            Assert.Equal("NEW", player.WaitForLabel(BtnFriend + "/NewMessage"));
            player.Click(BtnFriend);
            string friendRow = Lists + "FriendList/ScrollView/Grid/Param(Clone)";
            // The friend never logs in, so the row shows offline.
            waitForText(player, friendRow + "/LableStats", "离线");
            // The third menu entry deletes; it first asks for confirmation.
            pick(player, friendRow, 3);
            Assert.Contains("确定删除这个好友吗", player.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(s => !s.Any(l => l.Contains(friendRow)));

            string applies = Lists + "FriendRequest/ScrollView/Grid/Param(Clone)";
            tab(player, "FriendRequest");
            // Waits for the blocked applicant's row. Each row is then looked up by name, because
            // removing one row changes the indices of the rest.
            List<string> screen = player.WaitFor(s => rowOf(s, applies, "LabelName", "丁车长") != null);
            // The third entry on an apply row refuses, without a dialog.
            pick(player, rowOf(screen, applies, "LabelName", "丙车长"), 3);
            screen = player.WaitFor(s => rowOf(s, applies, "LabelName", "丙车长") == null);
            // The fifth entry blocks and asks for confirmation.
            pick(player, rowOf(screen, applies, "LabelName", "丁车长"), 5);
            Assert.Contains("确定屏蔽这个玩家吗", player.WaitForLabel("OKCancelWindowController(Clone)/LblContent"));
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnOK");
            player.WaitFor(s => !s.Any(l => l.Contains(applies)));
            // Blocking moves the applicant from the applies into Blocked.
            Assert.Equal(new[] { blocked.Uid }, own.Blocked);

            string blockedRow = Lists + "Ban/ScrollView/Grid/Param(Clone)";
            tab(player, "Ban");
            waitForText(player, blockedRow + "/LabelName", "丁车长");
            // The second entry on a blocked row unblocks, with no dialog.
            pick(player, blockedRow, 2);
            player.WaitFor(s => !s.Any(l => l.Contains(blockedRow)));
        }
        // Deleting cleared both sides of the friendship, and refusing created none.
        Assert.Empty(own.Friends);
        Assert.Empty(friend.Friends);
        Assert.Empty(own.FriendApplies);
        Assert.Empty(own.Blocked);
        Assert.Empty(refused.Friends);
    }

    [Fact]
    public void FriendRequestsTheServerRefuses()
    {
        Account own = veteran("甲车长");
        Account other = veteran("乙车长");
        Account friend = veteran("丙车长");
        Account blocker = veteran("丁车长");
        Account closed = veteran("戊车长");
        own.Friends.Add(friend.Uid);
        friend.Friends.Add(own.Uid);
        blocker.Blocked.Add(own.Uid);
        // Set to 0, which the test expects to make the server refuse applies to this account.
        closed.AddFriendState = 0;
        // Talks to the game port directly, so the server's own checks run without the client's UI
        // checks.
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, own);

            // The search finds the others by part of their name, never the player.
            send(stream, FID.CsSearchFriend, w => w.Write("车长"));
            RequestReader found = reply(stream, FID.ScSearchFriend);
            int count = found.ReadUShort();
            // Each result is a name followed by an int and a long; those two are read only to step
            // past them.
            List<string> names = Enumerable.Range(0, count).Select(i => { string name = found.ReadString(); found.ReadInt(); found.ReadLong(); return name; }).ToList();
            // Both sides are sorted because the result order is not fixed; the player's own name
            // must be absent.
            Assert.Equal(new[] { "丁车长", "丙车长", "乙车长", "戊车长" }.OrderBy(n => n), names.OrderBy(n => n));

            // Oneself, no such player, a friend, one blocking the player, one taking no applies.
            Assert.False(apply(stream, own.Uid));
            Assert.False(apply(stream, 999999));
            Assert.False(apply(stream, friend.Uid));
            Assert.False(apply(stream, blocker.Uid));
            Assert.False(apply(stream, closed.Uid));
            Assert.True(apply(stream, other.Uid));
            Assert.False(apply(stream, other.Uid));

            // Agreeing to an apply never made befriends no one.
            send(stream, FID.CsDealApply, w => { w.Write(other.Uid); w.Write((int)ApplyFriendType.AGREE_FRIEND); });
            // The reply echoes the uid even though no apply from that player exists.
            Assert.Equal(other.Uid, reply(stream, FID.ScDealApply).ReadLong());
        }
        // Only the one accepted apply is stored, and agreeing to a non-existent apply added no
        // friend.
        Assert.Equal(new[] { own.Uid }, other.FriendApplies);
        Assert.Equal(new[] { friend.Uid }, own.Friends);
        Assert.Empty(other.Friends);
        Assert.Empty(blocker.FriendApplies);
        Assert.Empty(closed.FriendApplies);
    }

    [Fact]
    public void MailIsCollectedOnceAndExpires()
    {
        Account account = veteran("老兵");
        MailFriendMessages.SendWelcomeMails(_server, account);
        Mail welcome = account.Mails.Single(m => m.TitleWordID == "Mail_Welcome_Title");
        // A null attachment list gives a mail with nothing to collect.
        Mail note = MailFriendMessages.SendMail(_server, account, "Mail_Supply_Title", "Mail_Supply_Content", null);
        Mail old = MailFriendMessages.SendMail(_server, account, "Mail_Supply_Title", "Mail_Supply_Content", "1,10,100");
        // Backdating by MailKeepDays puts this mail at the end of its keep period, which the test
        // expects to count as expired.
        old.MailSendTime = DateTime.Now.AddDays(-MailFriendMessages.MailKeepDays);
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);

            // A mail not in the box, and a mail collected twice.
            Assert.False(see(stream, 999999));
            // Collecting the welcome mail removes it, so reading it again returns false like an
            // unknown id.
            Assert.True(see(stream, welcome.MailID));
            Assert.False(see(stream, welcome.MailID));

            // A mail without attachments stays, read; the mail past its days is gone.
            Assert.True(see(stream, note.MailID));
            // The list request has an empty body; the reply starts with the mail count.
            send(stream, FID.CsGetMailList, w => { });
            RequestReader list = reply(stream, FID.ScGetMailList);
            // Two are left: the welcome batch's supply mail and the note. The welcome mail was
            // collected, and the old mail expired.
            Assert.Equal(2, list.ReadInt());
        }
        // Only the welcome mail's 5000 coins were credited; the expired mail's attachments never
        // were.
        Assert.Equal(LoginMessages.NewRoleCoin + 5000, account.Coin);
        Assert.Equal(new[] { "Mail_Supply_Title", "Mail_Supply_Title" }, account.Mails.Select(m => m.TitleWordID));
        Assert.DoesNotContain(old, account.Mails);
        // A mail without attachments stays in the box, marked read.
        Assert.True(note.IsRead);
    }

    /// <summary>
    /// Sends one friend apply and returns the success flag of its ScSendAddFriend reply.
    /// </summary>
    private static bool apply(NetworkStream stream, long uid)
    {
        send(stream, FID.CsSendAddFriend, w => w.Write(uid));
        return reply(stream, FID.ScSendAddFriend).ReadBool();
    }

    /// <summary>Reads a mail (CsSeeMail) and returns the read flag of its ScSeeMail.</summary>
    private static bool see(NetworkStream stream, long mailID)
    {
        send(stream, FID.CsSeeMail, w => w.Write(mailID));
        RequestReader answer = reply(stream, FID.ScSeeMail);
        // The reply must name the same mail before its read flag is trusted.
        Assert.Equal(mailID, answer.ReadLong());
        return answer.ReadBool();
    }
}
