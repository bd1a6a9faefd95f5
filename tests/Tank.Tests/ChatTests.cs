/*
 * Drives the chat window of several booted clients against the in-process server and checks the
 * results both on their screens and in the server's logs of requests and replies. The helpers
 * send, act and dialog wrap the UI steps the tests repeat, and repliesSent counts the replies
 * logged for one account. ProtocolClient skips the game screens entirely: it logs in over raw
 * frames, sends chat on any channel and records the channel of every chat reply it reads on its
 * own thread. That lets the tests check who hears what on channels the game UI cannot reach here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Job 33 from the start: chat on the world and private channels between players, the send
/// checks, chat bans and the actions on a message, driven through stubs/Player against the server
/// stand-in on free loopback ports; legion, team and recruitment messages (sent in the game only
/// from legions and team rooms, later jobs) come from a client speaking the protocol itself.
/// </summary>
public class ChatTests : GameServerTestBase
{
    private const string Chat = "Camera/ChatWindow/";
    /// <summary>
    /// Path of the first chat row; appending "[2]" names the second row, as the actions test does,
    /// and the row's labels hang below /Layout.
    /// </summary>
    private const string Row = Chat + "ScrollViewClip/ChatContent/Table/Param(Clone)";
    private const string SendButton = Chat + "InputContainer/BtnSend";
    private const string ChatInput = Chat + "InputContainer/Input";
    private const string DialogText = "OKWindowController(Clone)/LblContent";
    private const string DialogOK = "OKWindowController(Clone)/BtnOK";

    /// <summary>
    /// Counts server log lines of the form "send &lt;id&gt; (…) to &lt;uid&gt;", that is, replies
    /// with that ID delivered to that account. The list is read under the same lock that every read
    /// of _serverLog here takes.
    /// </summary>
    private int repliesSent(ushort replyID, Account to)
    {
        lock (_serverLog)
        {
            return _serverLog.Count(l => l.StartsWith("send " + replyID + " (") && l.EndsWith(" to " + to.Uid));
        }
    }

    /// <summary>Types into the chat input and taps send.</summary>
    private static void send(PlayerSession player, string text)
    {
        // PathOf resolves ChatInput on the current screen to the full path of the input field for
        // the raw type command.
        player.Do("type " + player.PathOf(player.Screen(), "input", ChatInput) + " " + text);
        player.Click(SendButton);
    }

    /// <summary>Taps the action button of a chat row, then the entry of the action menu with that text.</summary>
    private static void act(PlayerSession player, string row, string entry)
    {
        player.Click(row + "/PopupOption");
        string suffix = "/Label = " + entry;
        // The menu is found by a label line under PopuplistMenu/Window/Grid that ends in the entry
        // text, and the helper waits until such a line appears.
        List<string> menu = player.WaitFor(screen => screen.Any(l => l.Contains("PopuplistMenu/Window/Grid/") && l.EndsWith(suffix)));
        string line = menu.First(l => l.Contains("PopuplistMenu/Window/Grid/") && l.EndsWith(suffix));
        // Cuts the seven-character head of the screen line and the label suffix, so the click
        // lands on the entry itself. For example, "label  P/PopuplistMenu/Window/Grid/X/Label =
        // 私聊" clicks "P/PopuplistMenu/Window/Grid/X".
        player.Do("click " + line.Substring(7, line.Length - 7 - suffix.Length));
    }

    /// <summary>Waits for the OK dialog, returns its text and closes it.</summary>
    private static string dialog(PlayerSession player)
    {
        string text = player.WaitForLabel(DialogText);
        player.Click(DialogOK);
        // Waiting for the dialog to leave the screen keeps the next step from reading or tapping
        // the old one, since tests open several dialogs in a row.
        player.WaitFor(screen => !screen.Any(l => l.Contains(DialogText)));
        return text;
    }

    [Fact]
    public void Job33_WorldAndPrivateMessagesReachTheirListeners()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        string thirdPath = newDataPath();
        makeRole(ownPath, "甲车长");
        makeRole(otherPath, "乙车长");
        // The third role only listens, so the test can show that a private message reaches nobody
        // but its target.
        Account third = makeRole(thirdPath, "丙车长");

        using (PlayerSession thirdPlayer = bootToLobby(thirdPath))
        using (PlayerSession other = bootToLobby(otherPath))
        using (PlayerSession player = bootToLobby(ownPath))
        {
            // A world message: the sender sees it at once and waits out the send gap.
            player.Click("StartMenu/bottemCenterBar/Chat");
            send(player, "大家好");
            waitForText(player, Row + "/Layout/LableContent", "大家好");
            // The send button's label counts the gap down. [23]\d accepts 20 to 39 seconds, so a
            // tick or two between sending and reading the screen still passes.
            Assert.Matches(new Regex(@"= [23]\d秒$"), player.Screen().First(l => l.Contains(SendButton + "/Label = ")));

            // Another player finds it in the world channel and answers in private from its menu.
            other.Click("StartMenu/bottemCenterBar/Chat");
            waitForText(other, Row + "/Layout/LableContent", "大家好");
            Assert.True(shows(other.Screen(), Row + "/Layout/InTable/LabelName", "甲车长："));
            // Choosing private chat from the row's menu switches the channel to private with the
            // row's sender as target, which the next two checks read from the input bar.
            act(other, Row, "私聊");
            waitForText(other, Chat + "InputContainer/CurrentChannel/LblChannel", "甲车长");
            Assert.True(shows(other.Screen(), Chat + "InputContainer/CurrentChannel", "私聊"));
            send(other, "今晚一起打");
            waitForText(other, Row + "/Layout/LableContent", "今晚一起打");
            List<string> said = other.Screen();
            // On the sender's own screen the private row reads as said "to" the target, who is
            // named in LabelName.
            Assert.True(shows(said, Row + "/Layout/InTable/LabelPrivate", "你对 "));
            Assert.True(shows(said, Row + "/Layout/InTable/LabelName", "甲车长："));

            // The target reads it on the private channel; the third player never gets it.
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnPrivate");
            waitForText(player, Row + "/Layout/LableContent", "今晚一起打");
            // To the target, the row shows the sender's name followed by a coloured "says to you"
            // tag, with the colour markup kept in the label text.
            Assert.True(shows(player.Screen(), Row + "/Layout/InTable/LabelName", "乙车长[00B0F4]对你说[-]："));
            // Exactly one chat reply went to the third account, the world message; the private
            // message added none.
            Assert.Equal(1, repliesSent(FID.ScChatInfo, third));
        }
    }

    [Fact]
    public void Job33_TheSendChecksStopAMessageBeforeItIsSent()
    {
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长");
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("StartMenu/bottemCenterBar/Chat");
            // Sending with the input untouched is refused with a dialog.
            player.Click(SendButton);
            Assert.Equal("[33CCFF]不能发送空的消息[-]", dialog(player));
            // 51 wide characters count 102 against the limit of 100.
            send(player, new string('坦', 51));
            Assert.Equal("[33CCFF]聊天内容超出字数：2[-]", dialog(player));

            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnLegion");
            send(player, "军团的兄弟们");
            Assert.Equal("[33CCFF]请先加入一个军团[-]", dialog(player));
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnTeam");
            send(player, "队友们");
            Assert.Equal("[33CCFF]你还没有加入队伍[-]", dialog(player));
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnPrivate");
            send(player, "悄悄话");
            Assert.Equal("[33CCFF]请先选择私聊的对象[-]", dialog(player));
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnRecruitment");
            // The recruitment channel has no input field, so the check waits for the field to
            // leave the screen instead of trying to send.
            player.WaitFor(screen => !screen.Any(l => l.Contains(ChatInput)));
            // None of the refused attempts reached the server: no CsSendChat was received.
            Assert.Equal(0, requestsReceived(FID.CsSendChat));

            // One message goes; the button then counts down the send gap.
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnWorld");
            send(player, "大家好");
            waitForText(player, Row + "/Layout/LableContent", "大家好");
            // Only the one accepted message arrived as a request.
            Assert.Equal(1, requestsReceived(FID.CsSendChat));
            // The same 20-to-39-second window as in the first test, matched against any screen
            // line that ends in the button's label.
            Assert.Contains(player.Screen(), l => Regex.IsMatch(l, Regex.Escape(SendButton) + @"/Label = [23]\d秒$"));
        }
    }

    [Fact]
    public void Job33_ABannedPlayerIsToldAndTheMessageGoesNowhere()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        Account own = makeRole(ownPath, "甲车长");
        Account otherAccount = makeRole(otherPath, "乙车长");
        // Banned with no end, set before its session starts.
        otherAccount.ChatBanUntil = DateTime.MaxValue;
        using (PlayerSession other = bootToLobby(otherPath))
        using (PlayerSession player = bootToLobby(ownPath))
        {
            player.Click("StartMenu/bottemCenterBar/Chat");
            // This ban is set only after the session booted and the window opened, so only a check
            // made at send time can catch it.
            own.ChatBanUntil = DateTime.UtcNow.AddMinutes(20);
            send(player, "大家好");
            string warning = player.WaitForLabel(Chat + "InputContainer/LabelWarning");
            // Allows either 19 min 30–59 s or a flat 20 min. A little time passes between setting
            // the ban and working out what is left, so the 20 minutes may read a moment later as
            // 19 min 5x s.
            Assert.Matches(new Regex("^你已被禁言，(19分[3-5]\\d秒|20分)后解除$"), warning);

            other.Click("StartMenu/bottemCenterBar/Chat");
            send(other, "大家好");
            // The banned send is answered with exactly one ScChatBan to that account.
            other.WaitFor(screen => repliesSent(FID.ScChatBan, otherAccount) == 1);
            other.Do("wait 1");
            // The send gap's count covers the notice at once; the window shows the ban when opened.
            other.Click(Chat + "BtnClose");
            other.Click("StartMenu/bottemCenterBar/Chat");
            waitForText(other, SendButton + "/Label", "你已被永久禁言");

            // Both sends reached the server, yet no chat reply went to anyone and the first
            // player's window shows no row.
            Assert.Equal(2, requestsReceived(FID.CsSendChat));
            lock (_serverLog)
            {
                Assert.DoesNotContain(_serverLog, l => l.StartsWith("send " + FID.ScChatInfo + " "));
            }
            Assert.DoesNotContain(player.Screen(), l => l.Contains(Row));
        }
    }

    [Fact]
    public void Job33_TheActionsOnAMessage()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeRole(ownPath, "甲车长");
        makeRole(otherPath, "乙车长");
        using (PlayerSession other = bootToLobby(otherPath))
        using (PlayerSession player = bootToLobby(ownPath))
        {
            player.Click("StartMenu/bottemCenterBar/Chat");
            // The first player's world message becomes row one on the other's screen, and the
            // other's own message becomes row two, addressed as Row + "[2]".
            send(player, "大家好");
            other.Click("StartMenu/bottemCenterBar/Chat");
            waitForText(other, Row + "/Layout/LableContent", "大家好");
            send(other, "我也在");
            waitForText(other, Row + "[2]/Layout/LableContent", "我也在");

            // On one's own message: no private chat, no block, no add friend.
            act(other, Row + "[2]", "私聊");
            Assert.Equal("[33CCFF]不能和自己私聊[-]", dialog(other));
            act(other, Row + "[2]", "屏蔽");
            Assert.Equal("[33CCFF]不能屏蔽自己[-]", dialog(other));
            // The menu is opened by hand here to check for an entry that must be missing; tapping
            // the mask closes it without choosing anything.
            other.Click(Row + "[2]/PopupOption");
            List<string> menu = other.WaitFor(screen => screen.Any(l => l.EndsWith("/Label = 个人信息")));
            // Waiting for the personal-info entry first makes sure the menu is complete before the
            // test checks that add friend is absent.
            Assert.DoesNotContain(menu, l => l.EndsWith("/Label = 加为好友"));
            other.Click("PopuplistMenu/Mask");

            // On another's message: the sender's card, then block and add friend reach the server.
            act(other, Row, "个人信息");
            waitForText(other, "Camera/PlayerInfo/Window/BasicInfo/Name/LblNameTitle/LblNameValue", "甲车长");
            other.Click("PlayerInfo/Close");
            act(other, Row, "屏蔽");
            // Block and add friend show nothing to check on screen, so the test waits for one
            // request of each kind to reach the server.
            other.WaitFor(screen => requestsReceived(FID.CsShieldFriend) == 1);
            act(other, Row, "加为好友");
            other.WaitFor(screen => requestsReceived(FID.CsSendAddFriend) == 1);
        }
    }

    /// <summary>
    /// A client that speaks the game protocol itself, for the channels the game reaches only from
    /// team rooms and legions (later jobs): it logs in and keeps the channel of each ScChatInfo.
    /// </summary>
    private sealed class ProtocolClient : IDisposable
    {
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        /// <summary>
        /// Channels of the chat replies read, in arrival order. The reader thread adds to the list
        /// and the test reads it, both under a lock on the list.
        /// </summary>
        public readonly List<ChatChannelType> Heard = new List<ChatChannelType>();

        public ProtocolClient(int port, Account account)
        {
            _client = new TcpClient("127.0.0.1", port);
            _stream = _client.GetStream();
            NetMessageWriter login = new NetMessageWriter();
            // The login body is an int 0 followed by the account's OpenID, which ties this
            // connection to the account's role.
            login.Write(0);
            login.Write(account.OpenID);
            write(FID.CsLogin, login);
            // Replies are read on a background thread, so a read blocked on the socket never keeps
            // the test process alive.
            new Thread(read) { IsBackground = true }.Start();
        }

        public void SendChat(ChatChannelType channel, string text, long parameter)
        {
            NetMessageWriter chat = new NetMessageWriter();
            // Body in order: channel byte, text, hyperlink type, a long parameter and an int 1.
            // The tests pass the room ID for team and recruitment, and the target for private
            // chat.
            chat.Write((byte)channel);
            chat.Write(text);
            chat.Write((byte)ChatHyperlinkType.Normal);
            chat.Write(parameter);
            chat.Write(1);
            write(FID.CsSendChat, chat);
        }

        private void write(ushort requestID, NetMessageWriter body)
        {
            // Frames.Build wraps the body and its request ID into one frame, which is written to
            // the stream whole.
            byte[] frame = Frames.Build(requestID, body.ToArray());
            _stream.Write(frame, 0, frame.Length);
        }

        /// <summary>
        /// Keeps only ScChatInfo replies. It stops when Frames.Read returns false or the stream
        /// throws an IOException, which is swallowed so the thread ends quietly.
        /// </summary>
        private void read()
        {
            try
            {
                ushort replyID;
                byte[] body;
                while (Frames.Read(_stream, out replyID, out body))
                {
                    if (replyID == FID.ScChatInfo)
                    {
                        lock (Heard)
                        {
                            // After the UserID and the message count.
                            Heard.Add((ChatChannelType)body[10]);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        public void Dispose()
        {
            _client.Close();
        }
    }

    [Fact]
    public void Job33_LegionTeamAndRecruitmentChatGoToTheirListenersOnly()
    {
        Account sender = makeRole(newDataPath(), "甲车长");
        Account legionMate = makeRole(newDataPath(), "乙车长");
        Account roomMate = makeRole(newDataPath(), "丙车长");
        Account loner = makeRole(newDataPath(), "丁车长");
        // The sender shares legion 7 with the second role and room 3 with the third; the fourth
        // has neither. Each listener's expected channels follow from these two fields.
        sender.LegionID = legionMate.LegionID = 7;
        sender.RoomID = roomMate.RoomID = 3;

        // All four log in over raw frames; none of them boots the game.
        List<ProtocolClient> clients = new[] { sender, legionMate, roomMate, loner }.Select(a => new ProtocolClient(_server.Port, a)).ToList();
        try
        {
            // Waits up to 5 s for all four logins, so no listener is still logging in when the
            // chats go out.
            SpinWait.SpinUntil(() => _server.OnlineSessions.Count == 4, 5000);
            clients[0].SendChat(ChatChannelType.Legion, "军团集合", 0);
            clients[0].SendChat(ChatChannelType.Team, "准备开打", sender.RoomID);
            clients[0].SendChat(ChatChannelType.Recruitment, "来一个", sender.RoomID);
            // Out of a room or a legion, and to a player with no role: nobody hears it.
            clients[3].SendChat(ChatChannelType.Team, "有人吗", 0);
            clients[3].SendChat(ChatChannelType.Legion, "有人吗", 0);
            clients[3].SendChat(ChatChannelType.Private, "有人吗", 99999);
            // Six sends in all, three per sender. After all six requests have arrived, 300 ms more
            // gives the reader threads time to pick up the replies.
            SpinWait.SpinUntil(() => requestsReceived(FID.CsSendChat) == 6, 5000);
            Thread.Sleep(300);

            // Joins one client's heard channels with commas under the list's lock, for example
            // "Legion,Recruitment".
            Func<int, string> heard = i =>
            {
                lock (clients[i].Heard)
                {
                    return string.Join(",", clients[i].Heard);
                }
            };
            // The sender hears its own three messages, the legion mate hears legion and
            // recruitment, the room mate team and recruitment, and the loner only recruitment. The
            // loner's own three sends reach nobody, the loner included.
            Assert.Equal("Legion,Team,Recruitment", heard(0));
            Assert.Equal("Legion,Recruitment", heard(1));
            Assert.Equal("Team,Recruitment", heard(2));
            Assert.Equal("Recruitment", heard(3));
        }
        finally
        {
            // Disposed in finally so the sockets close even when an assertion fails.
            clients.ForEach(c => c.Dispose());
        }
    }

    [Fact]
    public void Job33_LegionTeamAndRecruitmentMessagesShowOnTheirTabsAndOfferToJoinTheTeam()
    {
        string dataPath = newDataPath();
        // The sender only logs in through ProtocolClient, so its data path is never booted.
        Account sender = makeRole(newDataPath(), "甲车长");
        Account own = makeRole(dataPath, "乙车长");
        // The sender leads the legion with the own role as its member, and both sit in room 3, so
        // all three channels reach the own role.
        LegionMessages.MakeLegion(_server, sender, "钢铁军团", "legion_icon_1", LegionJoinMode.All, own);
        sender.RoomID = own.RoomID = 3;

        using (PlayerSession player = bootToLobby(dataPath))
        using (ProtocolClient client = new ProtocolClient(_server.Port, sender))
        {
            player.Click("StartMenu/bottemCenterBar/Chat");
            // Sending waits until both sessions are online: the booted player and the protocol
            // client.
            player.WaitFor(screen => _server.OnlineSessions.Count == 2);
            client.SendChat(ChatChannelType.Legion, "军团集合", 0);
            client.SendChat(ChatChannelType.Team, "准备开打", sender.RoomID);
            client.SendChat(ChatChannelType.Recruitment, "来一个", sender.RoomID);
            // All three replies must have gone to the own account before the tabs are read.
            player.WaitFor(screen => repliesSent(FID.ScChatInfo, own) == 3);

            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnLegion");
            waitForText(player, Row + "/Layout/LableContent", "军团集合");
            // Legion rows carry a type tag and the legion's name, with the bracket markup kept in
            // the label text.
            Assert.True(shows(player.Screen(), Row + "/Layout/InTable/SpriteType", "[][][军团[][]] "));
            Assert.True(shows(player.Screen(), Row + "/Layout/InTable/LabelLegio", "[][][钢铁军团[][]] "));
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnTeam");
            waitForText(player, Row + "/Layout/LableContent", "准备开打");
            player.Do("wait 0.5");
            player.Click("ChannelContainer/BtnRecruitment");
            waitForText(player, Row + "/Layout/LableContent", "来一个");
            // Only recruitment rows offer the join-team button.
            Assert.True(shows(player.Screen(), Row + "/Layout/BtnJoinTeam/lblContent", "进入队伍"));

            // Joining the team asks the server for the recruiting room (the room is a later job).
            player.Click(Row + "/Layout/BtnJoinTeam");
            player.WaitFor(screen => requestsReceived(FID.CsJoinTeam) == 1);
        }
    }
}
