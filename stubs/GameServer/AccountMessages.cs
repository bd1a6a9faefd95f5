// The settings the server keeps (invite switches, language), feedback and CD-keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    /// <summary>One feedback a player sent.</summary>
    public class Feedback
    {
        public string Title;
        public string QQ;
        public string Email;
        public string Content;
        public DateTime Time;
    }

    /// <summary>One row of data/CDKeys.txt: a key, its rewards, its last day and whether one account only may use it.</summary>
    public class CDKey
    {
        public string Key;
        public string Rewards;
        public DateTime Until = DateTime.MaxValue;
        public bool IsOnceOverall;
    }

    public static class AccountMessages
    {
        /// <summary>The settings' operate types (SettingWindowContorller.OperateType) and the switch states.</summary>
        public const byte OperateTeam = 1;
        public const byte OperateFriend = 2;
        public const byte OperateLanguage = 4;
        public const byte SwitchOn = 1;
        public const byte SwitchOff = 2;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsSendFriendOrTeamState, sendFriendOrTeamState);
            table.Add(FID.CsSendFeedBackInfo, sendFeedBack);
            table.Add(FID.CsSendCDKEY, sendCDKey);
        }

        /// <summary>
        /// Body: byte operate type, byte state. Team and friend invites take 1 (on) or 2 (off); the
        /// language takes an enabled t_language_templete id. The answer carries the state now kept
        /// (the old one when the new one is refused).
        /// </summary>
        private static void sendFriendOrTeamState(ClientSession session, RequestReader request)
        {
            byte operateType = request.ReadByte();
            byte state = request.ReadByte();
            Account account = session.Account;
            byte kept = 0;
            bool isSwitch = state == SwitchOn || state == SwitchOff;
            if (account != null && operateType == OperateTeam)
            {
                account.TeamInvitedState = isSwitch ? state : account.TeamInvitedState;
                kept = account.TeamInvitedState;
            }
            else if (account != null && operateType == OperateFriend)
            {
                account.AddFriendState = isSwitch ? state : account.AddFriendState;
                kept = account.AddFriendState;
            }
            else if (account != null && operateType == OperateLanguage)
            {
                bool known = session.Server.BaseData.t_language_templete_List.Any(l => l.id == state && l.isEnable == 1);
                account.LanguageID = known ? state : account.LanguageID;
                kept = account.LanguageID;
            }
            session.Send(FID.ScSendFriendOrTeamState, session.Reply().WriteByte(operateType).WriteByte(kept));
        }

        /// <summary>
        /// Body: test index, channel, title, name, level, QQ, email, content. A role's feedback with a
        /// title and a content is kept; anything else is refused (false).
        /// </summary>
        private static void sendFeedBack(ClientSession session, RequestReader request)
        {
            request.ReadInt();
            int channel = request.ReadInt();
            Feedback feedback = new Feedback { Title = request.ReadString() };
            string name = request.ReadString();
            int level = request.ReadInt();
            feedback.QQ = request.ReadString();
            feedback.Email = request.ReadString();
            feedback.Content = request.ReadString();
            feedback.Time = DateTime.Now;
            Account account = session.Account;
            bool accepted = account != null && account.HasRole
                && feedback.Title.Trim().Length > 0 && feedback.Content.Trim().Length > 0;
            if (accepted)
            {
                account.Feedbacks.Add(feedback);
            }
            session.Server.Log("feedback from " + name + " (level " + level + ", channel " + channel + ") " + (accepted ? "kept" : "refused"));
            session.Send(FID.ScSendFeedBackInfo, session.Reply().WriteBool(accepted));
        }

        /// <summary>
        /// Body: the key. A key of data/CDKeys.txt gives its rewards once per account, or once at all
        /// when it is one account's only; the answer is a CDKEYState, with the rewards on success.
        /// </summary>
        private static void sendCDKey(ClientSession session, RequestReader request)
        {
            string typed = request.ReadString().Trim();
            Account account = session.Account;
            CDKey key = readKeys(session.Server).FirstOrDefault(k => string.Equals(k.Key, typed, StringComparison.OrdinalIgnoreCase));
            CDKEYState state = CDKEYState.ExchangeSucceed;
            if (account == null || !account.HasRole || key == null)
            {
                state = CDKEYState.CDKEYError;
            }
            else if (account.UsedCDKeys.Contains(key.Key))
            {
                state = CDKEYState.OwnAlreadyExchange;
            }
            else if (DateTime.Today > key.Until)
            {
                state = CDKEYState.OverdueCDKEY;
            }
            else if (key.IsOnceOverall && session.Server.Accounts.Any(a => a.UsedCDKeys.Contains(key.Key)))
            {
                state = CDKEYState.OtherAlreadyExChange;
            }
            ReplyWriter reply = session.Reply().WriteInt((int)state);
            List<PlayerAttributeType> changed = new List<PlayerAttributeType>();
            if (state == CDKEYState.ExchangeSucceed)
            {
                account.UsedCDKeys.Add(key.Key);
                changed = Rewards.Give(account, new GameData(session.Server.BaseData), key.Rewards);
                string[] entries = key.Rewards.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                reply.WriteInt(entries.Length);
                foreach (string entry in entries)
                {
                    foreach (string cell in entry.Split(','))
                    {
                        reply.WriteInt(int.Parse(cell));
                    }
                }
            }
            session.Server.Log("cd-key " + typed + " of " + session.UserID + ": " + state);
            if (changed.Count > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            }
            session.Send(FID.ScSendCDKEY, reply);
        }

        /// <summary>The keys of data/CDKeys.txt: key, rewards (type,id,count|...), last day or -, account or once.</summary>
        private static List<CDKey> readKeys(GameServer server)
        {
            List<CDKey> keys = new List<CDKey>();
            foreach (string line in File.ReadAllLines(Path.Combine(server.DataFolder, "CDKeys.txt")))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] cells = line.Split('\t');
                CDKey key = new CDKey { Key = cells[0], Rewards = cells[1], IsOnceOverall = cells[3] == "once" };
                if (cells[2] != "-")
                {
                    key.Until = DateTime.ParseExact(cells[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                keys.Add(key);
            }
            return keys;
        }
    }
}
