// Mail (list, read, collect attachments, the new-mail push) and friends (search, apply, accept or
// refuse, delete, block and unblock, and the pushes of a new apply, a new friend and a friend's
// online state).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary>A mail on the server: the client's mail with the rewards its attachments give ("type,id,count|...").</summary>
    public class Mail : MailInfo
    {
        public string Rewards;
    }

    public static class MailFriendMessages
    {
        /// <summary>Days a mail is kept after it was sent.</summary>
        public const int MailKeepDays = 30;

        private static long _nextMailID;

        /// <summary>Friend, apply and block lists of two accounts change together under this lock.</summary>
        private static readonly object _friendLock = new object();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsGetMailList, getMailList);
            table.Add(FID.CsSeeMail, seeMail);
            table.Add(FID.CsSearchFriend, searchFriend);
            table.Add(FID.CsSendAddFriend, addFriend);
            table.Add(FID.CsDealApply, dealApply);
            table.Add(FID.CsGetFriendsList, getFriendsList);
            table.Add(FID.CsDeleteFriend, deleteFriend);
            table.Add(FID.CsShieldFriend, shieldFriend);
            table.Add(FID.CsCancelShield, cancelShield);
        }

        /// <summary>
        /// Puts a mail in the account's mailbox, its attachments made of the rewards (coin, diamond,
        /// oil and props), and tells the account's online clients (ScNewMailRemaind).
        /// </summary>
        public static Mail SendMail(GameServer server, Account account, string titleWordID, string contentWordID, string rewards, params string[] contentParams)
        {
            Mail mail = new Mail
            {
                MailID = Interlocked.Increment(ref _nextMailID),
                MailSendTime = DateTime.Now,
                TitleWordID = titleWordID,
                ContentWordID = contentWordID,
                MailContentParam = contentParams.ToList(),
                Rewards = rewards,
            };
            foreach (string entry in (rewards ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int[] cells = entry.Split(',').Select(int.Parse).ToArray();
                mail.MailAttachmentList.Add(attachment((AwardType)cells[0], cells[1], cells[2]));
            }
            mail.IsHaveAttachment = mail.MailAttachmentList.Count > 0;
            lock (account.Mails)
            {
                account.Mails.Add(mail);
            }
            foreach (ClientSession session in sessionsOf(server, account))
            {
                session.Send(FID.ScNewMailRemaind, session.Reply().WriteBool(true));
            }
            return mail;
        }

        /// <summary>The welcome mails of a new role: a greeting with coin and diamond, and a box of props (the mail_*_reward parameters).</summary>
        public static void SendWelcomeMails(GameServer server, Account account)
        {
            GameData data = new GameData(server.BaseData);
            SendMail(server, account, "Mail_Welcome_Title", "Mail_Welcome_Content", data.ParamString("mail_welcome_reward"), account.Name);
            SendMail(server, account, "Mail_Supply_Title", "Mail_Supply_Content", data.ParamString("mail_supply_reward"));
        }

        /// <summary>
        /// After the player data at login: the apply and block lists, the new-mail push while unread
        /// mail waits, and the player's online state to the online friends.
        /// </summary>
        public static void SendLoginPushes(ClientSession session)
        {
            Account account = session.Account;
            session.Send(FID.ScGetApplyList, writePlayers(session, account.FriendApplies));
            session.Send(FID.ScGetShieldList, writePlayers(session, account.Blocked));
            lock (account.Mails)
            {
                if (account.Mails.Any(m => !m.IsRead))
                {
                    session.Send(FID.ScNewMailRemaind, session.Reply().WriteBool(true));
                }
            }
            SendStateToFriends(session.Server, account, OnlineState.OnLine);
        }

        /// <summary>At a client's disconnect: the offline state to the friends and legion members, once no client of the account is left.</summary>
        public static void SendLogoutPushes(ClientSession session)
        {
            if (session.Account == null || session.Server.IsOnline(session.Account))
            {
                return;
            }
            try
            {
                SendStateToFriends(session.Server, session.Account, OnlineState.Offline);
                LegionMessages.SendStateToMembers(session.Server, session.Account);
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException)
            {
                session.Server.Log("offline state not sent: " + ex.Message);
            }
        }

        /// <summary>ScFriendStateChanged: the account's online state, to its online friends.</summary>
        public static void SendStateToFriends(GameServer server, Account account, OnlineState state)
        {
            foreach (ClientSession friend in server.OnlineSessions.Where(s => account.Friends.Contains(s.Account.Uid)))
            {
                friend.Send(FID.ScFriendStateChanged, friend.Reply()
                    .WriteLong(account.Uid)
                    .WriteByte(1)
                    .WriteInt((int)FriendChangeType.State)
                    .WriteByte((byte)state));
            }
        }

        /// <summary>
        /// ScGetMailList: the mails still kept (unread first on the client), each with its days left
        /// and attachments (type, prop id, count).
        /// </summary>
        private static void getMailList(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("mail list asked before a role exists");
                return;
            }
            List<Mail> mails;
            lock (account.Mails)
            {
                account.Mails.RemoveAll(m => daysLeft(m) <= 0);
                mails = account.Mails.ToList();
            }
            ReplyWriter reply = session.Reply().WriteInt(mails.Count);
            foreach (Mail mail in mails)
            {
                reply.WriteLong(mail.MailID)
                    .WriteBool(mail.IsRead)
                    .WriteLong(new DateTimeOffset(mail.MailSendTime).ToUnixTimeMilliseconds())
                    .WriteInt(daysLeft(mail))
                    .WriteString(mail.TitleWordID);
                writeStrings(reply, mail.MailTitleParam);
                reply.WriteString(mail.ContentWordID);
                writeStrings(reply, mail.MailContentParam);
                reply.WriteBool(mail.IsHaveAttachment).WriteInt(mail.MailAttachmentList.Count);
                foreach (MailAttachmentInfo attachment in mail.MailAttachmentList)
                {
                    reply.WriteInt((int)attachment.AttachmentType).WriteInt(attachment.PropID).WriteInt(attachment.Num);
                }
            }
            session.Send(FID.ScGetMailList, reply);
        }

        /// <summary>
        /// Body: mail id (CsSeeMail). Marks an unread mail read; one with attachments gives them and
        /// leaves the mailbox. Answered by ScDaoJvChange for props given, ScSeeMail (read false for
        /// a mail not in the box or read already) and the attribute update.
        /// </summary>
        private static void seeMail(ClientSession session, RequestReader request)
        {
            long mailID = request.ReadLong();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("mail read before a role exists");
                return;
            }
            Mail mail;
            lock (account.Mails)
            {
                mail = account.Mails.FirstOrDefault(m => m.MailID == mailID && !m.IsRead);
                if (mail != null)
                {
                    mail.IsRead = true;
                    if (mail.IsHaveAttachment)
                    {
                        account.Mails.Remove(mail);
                    }
                }
            }
            if (mail == null)
            {
                session.Server.Log("mail " + mailID + " not read: not an unread mail of " + account.Uid);
                session.Send(FID.ScSeeMail, session.Reply().WriteLong(mailID).WriteBool(false));
                return;
            }
            List<PlayerAttributeType> changed = Rewards.Give(account, new GameData(session.Server.BaseData), mail.Rewards);
            List<MailAttachmentInfo> props = mail.MailAttachmentList.Where(a => a.AttachmentType == MailAttachmentType.Props).ToList();
            if (props.Count > 0)
            {
                ReplyWriter counts = session.Reply().WriteInt(1).WriteInt(props.Count);
                foreach (MailAttachmentInfo prop in props)
                {
                    counts.WriteInt(prop.PropID).WriteInt(account.Props[prop.PropID]);
                }
                session.Send(FID.ScDaoJvChange, counts);
            }
            session.Send(FID.ScSeeMail, session.Reply().WriteLong(mailID).WriteBool(true));
            if (changed.Count > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            }
        }

        /// <summary>Body: keyword. ScSearchFriend: the other roles whose name holds it (name, level, UserID).</summary>
        private static void searchFriend(ClientSession session, RequestReader request)
        {
            string keyword = request.ReadString();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("friend search before a role exists");
                return;
            }
            List<Account> found = session.Server.Accounts
                .Where(a => a.HasRole && a != account && a.Name.Contains(keyword))
                .OrderBy(a => a.Name != keyword)
                .ToList();
            ReplyWriter reply = session.Reply().WriteShort((ushort)found.Count);
            foreach (Account player in found)
            {
                reply.WriteString(player.Name).WriteInt(player.Level).WriteLong(player.Uid);
            }
            session.Send(FID.ScSearchFriend, reply);
        }

        /// <summary>
        /// Body: UserID. Puts the player in the other's apply list and pushes it there
        /// (ScNewApplyFriend); refused (ScSendAddFriend false) for oneself, an unknown player, a
        /// friend or one applied to already, one who blocked the player or takes no applications.
        /// </summary>
        private static void addFriend(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("friend apply before a role exists");
                return;
            }
            Account other = findRole(session.Server, uid);
            bool isDone = false;
            lock (_friendLock)
            {
                if (other != null && other != account && !account.Friends.Contains(uid) && !other.FriendApplies.Contains(account.Uid)
                    && !other.Blocked.Contains(account.Uid) && other.AddFriendState == 1)
                {
                    other.FriendApplies.Add(account.Uid);
                    isDone = true;
                }
            }
            session.Send(FID.ScSendAddFriend, session.Reply().WriteBool(isDone));
            if (!isDone)
            {
                session.Server.Log("friend apply of " + account.Uid + " to " + uid + " refused");
                return;
            }
            foreach (ClientSession target in sessionsOf(session.Server, other))
            {
                target.Send(FID.ScNewApplyFriend, writePlayer(session.Server, target.Reply(), account));
            }
        }

        /// <summary>
        /// Body: UserID, ApplyFriendType. Takes the player's apply out of the list (ScDealApply); an
        /// agreed apply makes both friends, each told by ScNewFriendJoin.
        /// </summary>
        private static void dealApply(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            ApplyFriendType answer = (ApplyFriendType)request.ReadInt();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("friend apply answered before a role exists");
                return;
            }
            Account other = findRole(session.Server, uid);
            bool isFriend = false;
            lock (_friendLock)
            {
                if (account.FriendApplies.Remove(uid) && answer == ApplyFriendType.AGREE_FRIEND && other != null && !account.Friends.Contains(uid))
                {
                    account.Friends.Add(uid);
                    other.Friends.Add(account.Uid);
                    isFriend = true;
                }
            }
            session.Send(FID.ScDealApply, session.Reply().WriteLong(uid));
            if (isFriend)
            {
                session.Send(FID.ScNewFriendJoin, writeFriend(session, other));
                foreach (ClientSession target in sessionsOf(session.Server, other))
                {
                    target.Send(FID.ScNewFriendJoin, writeFriend(target, account));
                }
            }
        }

        /// <summary>ScGetFriendsList: the friends with their online state.</summary>
        private static void getFriendsList(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("friend list asked before a role exists");
                return;
            }
            List<Account> friends = account.Friends.Select(uid => findRole(session.Server, uid)).Where(a => a != null).ToList();
            ReplyWriter reply = session.Reply().WriteInt(0).WriteShort((ushort)friends.Count);
            foreach (Account friend in friends)
            {
                WriteFriendEntry(session.Server, reply, friend);
            }
            session.Send(FID.ScGetFriendsList, reply);
        }

        /// <summary>Body: UserID. Ends a friendship on both sides; each side gets ScDeleteFriend.</summary>
        private static void deleteFriend(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("friend deleted before a role exists");
                return;
            }
            unfriend(session, findRole(session.Server, uid), uid);
        }

        /// <summary>
        /// Body: UserID. Blocks another player: out of the friends (ScDeleteFriend both sides) and the
        /// applies (ScDealApply), into the block list (ScShieldFriend); no answer for oneself or an
        /// unknown player.
        /// </summary>
        private static void shieldFriend(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("player blocked before a role exists");
                return;
            }
            Account other = findRole(session.Server, uid);
            if (other == null || other == account)
            {
                session.Server.Log("block of " + uid + " by " + account.Uid + " refused");
                return;
            }
            unfriend(session, other, uid);
            bool wasApplying;
            lock (_friendLock)
            {
                wasApplying = account.FriendApplies.Remove(uid);
                if (!account.Blocked.Contains(uid))
                {
                    account.Blocked.Add(uid);
                }
            }
            if (wasApplying)
            {
                session.Send(FID.ScDealApply, session.Reply().WriteLong(uid));
            }
            session.Send(FID.ScShieldFriend, writePlayer(session.Server, session.Reply(), other));
        }

        /// <summary>Body: UserID. Takes the player out of the block list (ScCancelShiled).</summary>
        private static void cancelShield(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("player unblocked before a role exists");
                return;
            }
            lock (_friendLock)
            {
                account.Blocked.Remove(uid);
            }
            session.Send(FID.ScCancelShield, session.Reply().WriteLong(uid));
        }

        /// <summary>Ends a friendship, if there is one, and tells both sides (ScDeleteFriend).</summary>
        private static void unfriend(ClientSession session, Account other, long uid)
        {
            Account account = session.Account;
            bool wasFriend;
            lock (_friendLock)
            {
                wasFriend = account.Friends.Remove(uid);
                if (other != null)
                {
                    other.Friends.Remove(account.Uid);
                }
            }
            if (!wasFriend)
            {
                return;
            }
            session.Send(FID.ScDeleteFriend, session.Reply().WriteLong(uid));
            foreach (ClientSession target in sessionsOf(session.Server, other))
            {
                target.Send(FID.ScDeleteFriend, target.Reply().WriteLong(account.Uid));
            }
        }

        /// <summary>An apply or block list entry: level, name, legion name, current tank, UserID.</summary>
        private static ReplyWriter writePlayer(GameServer server, ReplyWriter reply, Account player)
        {
            return reply.WriteInt(player.Level)
                .WriteString(player.Name)
                .WriteString(LegionMessages.LegionNameOf(server, player))
                .WriteInt(player.CurrentTankID)
                .WriteLong(player.Uid);
        }

        /// <summary>ScGetApplyList / ScGetShieldList: a count, then the players still there.</summary>
        private static ReplyWriter writePlayers(ClientSession session, List<long> uids)
        {
            List<Account> players;
            lock (_friendLock)
            {
                players = uids.Select(uid => findRole(session.Server, uid)).Where(a => a != null).ToList();
            }
            ReplyWriter reply = session.Reply().WriteShort((ushort)players.Count);
            foreach (Account player in players)
            {
                writePlayer(session.Server, reply, player);
            }
            return reply;
        }

        /// <summary>ScNewFriendJoin: one friend list entry.</summary>
        private static ReplyWriter writeFriend(ClientSession session, Account friend)
        {
            ReplyWriter reply = session.Reply();
            WriteFriendEntry(session.Server, reply, friend);
            return reply;
        }

        /// <summary>A friend list entry: level, name, legion name, tank, online state, UserID, platform name.</summary>
        public static void WriteFriendEntry(GameServer server, ReplyWriter reply, Account friend)
        {
            reply.WriteInt(friend.Level)
                .WriteString(friend.Name)
                .WriteString(LegionMessages.LegionNameOf(server, friend))
                .WriteInt(friend.CurrentTankID)
                .WriteByte((byte)(server.IsOnline(friend) ? OnlineState.OnLine : OnlineState.Offline))
                .WriteLong(friend.Uid)
                .WriteString(string.Empty);
        }

        private static Account findRole(GameServer server, long uid)
        {
            return server.Accounts.FirstOrDefault(a => a.Uid == uid && a.HasRole);
        }

        private static List<ClientSession> sessionsOf(GameServer server, Account account)
        {
            return server.OnlineSessions.Where(s => s.Account == account).ToList();
        }

        /// <summary>A reward ("type,id,count") as a mail attachment: coin, diamond and oil, or a prop.</summary>
        private static MailAttachmentInfo attachment(AwardType type, int id, int count)
        {
            MailAttachmentInfo attachment = new MailAttachmentInfo { Num = count };
            if (type == AwardType.DaoJv)
            {
                attachment.AttachmentType = MailAttachmentType.Props;
                attachment.PropID = id;
                return attachment;
            }
            switch ((PlayerAttributeType)id)
            {
                case PlayerAttributeType.Coin: attachment.AttachmentType = MailAttachmentType.Money; break;
                case PlayerAttributeType.Diamond: attachment.AttachmentType = MailAttachmentType.Diamond; break;
                case PlayerAttributeType.Oil: attachment.AttachmentType = MailAttachmentType.Oil; break;
                default: throw new NotSupportedException("reward " + type + "," + id + " is not a mail attachment");
            }
            return attachment;
        }

        private static int daysLeft(Mail mail)
        {
            return MailKeepDays - (DateTime.Today - mail.MailSendTime.Date).Days;
        }

        private static void writeStrings(ReplyWriter reply, List<string> strings)
        {
            reply.WriteInt(strings.Count);
            foreach (string text in strings)
            {
                reply.WriteString(text);
            }
        }
    }
}
