// Chat: a message sent on the world, legion, team, private or recruitment channel goes to every
// listener of that channel as ScChatInfo; a player banned from chat gets ScChatBan instead.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    public static class ChatMessages
    {
        public static void Register(MessageTable table)
        {
            table.Add(FID.CsSendChat, sendChat);
        }

        /// <summary>
        /// Body: channel, text, link type, link parameter (the room, or the private target's UserID),
        /// message id. A banned sender gets ScChatBan (a ban until DateTime.MaxValue is for ever) and
        /// the message goes nowhere. Otherwise ScChatInfo goes to the channel's listeners: world and
        /// recruitment to every player online, legion to the online members of the sender's legion,
        /// team to the players in the sender's room, private to the target and the sender.
        /// </summary>
        private static void sendChat(ClientSession session, RequestReader request)
        {
            ChatChannelType channel = (ChatChannelType)request.ReadByte();
            string content = request.ReadString();
            byte hyperlinkType = request.ReadByte();
            long hyperlinkParam = request.ReadLong();
            int chatID = request.ReadInt();
            Account sender = session.Account;
            if (sender == null || !sender.HasRole)
            {
                return;
            }
            if (sender.ChatBanUntil > DateTime.UtcNow)
            {
                sendBan(session, sender);
                return;
            }
            Account receiver = null;
            List<ClientSession> listeners = session.Server.OnlineSessions.Where(s => s.Account.HasRole).ToList();
            switch (channel)
            {
                case ChatChannelType.World:
                case ChatChannelType.Recruitment:
                    break;
                case ChatChannelType.Legion:
                    listeners = listeners.Where(s => sender.LegionID != 0 && s.Account.LegionID == sender.LegionID).ToList();
                    break;
                case ChatChannelType.Team:
                    listeners = listeners.Where(s => sender.RoomID != 0 && s.Account.RoomID == sender.RoomID).ToList();
                    break;
                case ChatChannelType.Private:
                    receiver = session.Server.Accounts.FirstOrDefault(a => a.Uid == hyperlinkParam && a.HasRole);
                    listeners = listeners.Where(s => receiver != null && (s.Account == receiver || s.Account == sender)).ToList();
                    break;
                default:
                    listeners.Clear();
                    break;
            }
            if (listeners.Count == 0)
            {
                session.Server.Log("chat on channel " + channel + " from " + sender.Uid + " has no listener");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            long sendTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            foreach (ClientSession listener in listeners)
            {
                ReplyWriter reply = listener.Reply()
                    .WriteShort(1)
                    .WriteByte((byte)channel)
                    .WriteInt(chatID)
                    .WriteLong(sendTime)
                    .WriteLong(sender.Uid)
                    .WriteString(sender.Name)
                    .WriteByte(hyperlinkType)
                    .WriteInt(data.VipTemplate(sender.VipTemplateID).type);
                writeLegion(reply, session.Server, sender).WriteString(content);
                if (channel == ChatChannelType.Private)
                {
                    reply.WriteLong(receiver.Uid)
                        .WriteString(receiver.Name)
                        .WriteInt(data.VipTemplate(receiver.VipTemplateID).type);
                    writeLegion(reply, session.Server, receiver);
                }
                if (channel == ChatChannelType.Recruitment)
                {
                    reply.WriteInt(sender.RoomID);
                }
                listener.Send(FID.ScChatInfo, reply);
            }
        }

        /// <summary>Whether the player is in a legion and, when so, the legion's name.</summary>
        private static ReplyWriter writeLegion(ReplyWriter reply, GameServer server, Account account)
        {
            Legion legion = LegionMessages.LegionOf(server, account);
            if (legion == null)
            {
                return reply.WriteBool(false);
            }
            return reply.WriteBool(true).WriteString(legion.Name);
        }

        /// <summary>ScChatBan: banned for ever, or for a while with the end of the ban.</summary>
        private static void sendBan(ClientSession session, Account sender)
        {
            if (sender.ChatBanUntil == DateTime.MaxValue)
            {
                session.Send(FID.ScChatBan, session.Reply().WriteByte((byte)ChatBanType.BanForever));
                return;
            }
            session.Send(FID.ScChatBan, session.Reply()
                .WriteByte((byte)ChatBanType.Ban20Min)
                .WriteLong(new DateTimeOffset(sender.ChatBanUntil).ToUnixTimeMilliseconds()));
        }
    }
}
