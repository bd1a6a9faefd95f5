// The rankings (ladder, honor, level, whole-server and legion lists with the player's own place),
// the activity time data behind the activity marquee, the game notice and the server's system
// notices and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class RankNoticeMessages
    {
        /// <summary>The most players a rank list holds.</summary>
        public const int RankListMax = 50;

        /// <summary>The own place on the ladder list of a player without merit: not on the rank.</summary>
        public const int NotOnTheRank = -3;

        /// <summary>The priority of the server's system notices (above the activity reminders').</summary>
        public const int SystemNoticePriority = 10;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsSeeCharts, seeCharts);
            table.Add(FID.CsUpdateActivityData, updateActivityData);
            table.Add(FID.CsNoticeContent, noticeContent);
        }

        /// <summary>ScShowNotice at login: the game notice's version and whether there is one to show.</summary>
        public static void SendLoginNotice(ClientSession session)
        {
            GameServer server = session.Server;
            session.Send(FID.ScShowNotice, session.Reply().WriteInt(server.GameNoticeVersion).WriteBool(server.GameNotice != null));
        }

        /// <summary>
        /// A new game notice: kept (a new version) for the logins to come, and pushed (ScSendNotice)
        /// to the players online, in the language of the data.
        /// </summary>
        public static void IssueGameNotice(GameServer server, string text)
        {
            server.GameNotice = text;
            server.GameNoticeVersion++;
            byte language = (byte)server.BaseData.t_language_templete_List.First().id;
            foreach (ClientSession session in server.OnlineSessions)
            {
                session.Send(FID.ScSendNotice, writeNotice(session.Reply(), server, language));
            }
        }

        /// <summary>A system notice (ScSystemNotice) scrolled on the screens of all players online.</summary>
        public static void IssueSystemNotice(GameServer server, string text)
        {
            foreach (ClientSession session in server.OnlineSessions)
            {
                session.Send(FID.ScSystemNotice, session.Reply().WriteInt(1).WriteString(text).WriteInt(SystemNoticePriority).WriteInt(0));
            }
        }

        /// <summary>A system message (ScShowSystemMessage: a t_error_code_templete id) shown to all players online.</summary>
        public static void IssueSystemMessage(GameServer server, int messageID)
        {
            foreach (ClientSession session in server.OnlineSessions)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(messageID));
            }
        }

        /// <summary>
        /// Body: the language (a byte). ScNoticeContent: the game notice's version, whether it is
        /// shown, the language asked and the text (empty without a notice).
        /// </summary>
        private static void noticeContent(ClientSession session, RequestReader request)
        {
            byte language = request.ReadByte();
            session.Send(FID.ScNoticeContent, writeNotice(session.Reply(), session.Server, language));
        }

        private static ReplyWriter writeNotice(ReplyWriter reply, GameServer server, byte language)
        {
            return reply.WriteInt(server.GameNoticeVersion)
                .WriteBool(server.GameNotice != null)
                .WriteByte(language)
                .WriteString(server.GameNotice ?? string.Empty);
        }

        /// <summary>
        /// No body. The activity states (ScSyncActivityState), then the activity time data
        /// (ScUpdateActivityData): every time row, then every notice row with its nine reminders.
        /// </summary>
        private static void updateActivityData(ClientSession session, RequestReader request)
        {
            GameData data = new GameData(session.Server.BaseData);
            PlayerDataMessages.SendActivities(session, data);
            ReplyWriter reply = session.Reply().WriteInt(data.Base.t_time_templete_List.Length);
            foreach (t_time_templete time in data.Base.t_time_templete_List)
            {
                reply.WriteInt(time.id)
                    .WriteByte((byte)time.time_type)
                    .WriteInt(time.from_month)
                    .WriteInt(time.from_day)
                    .WriteInt(time.from_hour)
                    .WriteInt(time.from_minuter)
                    .WriteInt(time.to_month)
                    .WriteInt(time.to_day)
                    .WriteInt(time.to_hour)
                    .WriteInt(time.to_minuter)
                    .WriteString(time.note ?? string.Empty);
            }
            reply.WriteInt(data.Base.t_activity_notice_templete_List.Length);
            foreach (t_activity_notice_templete notice in data.Base.t_activity_notice_templete_List)
            {
                reply.WriteInt(notice.id)
                    .WriteInt(notice.before_min_1).WriteString(notice.notice_content_1 ?? string.Empty)
                    .WriteInt(notice.before_min_2).WriteString(notice.notice_content_2 ?? string.Empty)
                    .WriteInt(notice.before_min_3).WriteString(notice.notice_content_3 ?? string.Empty)
                    .WriteInt(notice.before_min_4).WriteString(notice.notice_content_4 ?? string.Empty)
                    .WriteInt(notice.before_min_5).WriteString(notice.notice_content_5 ?? string.Empty)
                    .WriteInt(notice.before_min_6).WriteString(notice.notice_content_6 ?? string.Empty)
                    .WriteInt(notice.before_min_7).WriteString(notice.notice_content_7 ?? string.Empty)
                    .WriteInt(notice.before_min_8).WriteString(notice.notice_content_8 ?? string.Empty)
                    .WriteInt(notice.before_min_9).WriteString(notice.notice_content_9 ?? string.Empty);
            }
            session.Send(FID.ScUpdateActivityData, reply);
        }

        /// <summary>
        /// Body: the RankMode. ScSeeChartsReturn: the mode, whether the player is on the list, no
        /// platform names, the rows (at most RankListMax) and, for the ladder, level and whole-server
        /// lists, the player's own row. Ranked are the roles of the server: the ladder by merit
        /// (players with merit only; without, the own place is NotOnTheRank), honor by honor, level by
        /// level and experience, the whole server by the equipped tank's battle power; rows show the
        /// role's legion. The legion list: see sendLegionRank.
        /// </summary>
        private static void seeCharts(ClientSession session, RequestReader request)
        {
            RankMode mode = (RankMode)request.ReadInt();
            Account account = session.Account;
            GameServer server = session.Server;
            if (mode == RankMode.LegionRank)
            {
                sendLegionRank(session);
                return;
            }
            GameData data = new GameData(server.BaseData);
            List<Account> roles = server.Accounts.Where(a => a.HasRole).OrderBy(a => a.Uid).ToList();
            List<Account> ranked;
            switch (mode)
            {
                case RankMode.LadderRank: ranked = roles.Where(a => a.LadderJunGong > 0).OrderByDescending(a => a.LadderJunGong).ToList(); break;
                case RankMode.HonorRank: ranked = roles.OrderByDescending(a => a.Honor).ToList(); break;
                case RankMode.LevelRank: ranked = roles.OrderByDescending(a => a.Level).ThenByDescending(a => a.Exp).ToList(); break;
                case RankMode.GlobalRank: ranked = roles.OrderByDescending(a => battlePower(data, a)).ToList(); break;
                default: ranked = new List<Account>(); break;
            }
            int ownIndex = ranked.IndexOf(account);
            bool isInRank = ownIndex >= 0 && ownIndex < RankListMax;
            List<Account> rows = ranked.Take(RankListMax).ToList();
            ReplyWriter reply = session.Reply().WriteInt((int)mode).WriteByte(isInRank ? (byte)1 : (byte)0).WriteByte(0).WriteByte((byte)rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                writeRankRow(reply, server, data, mode, i + 1, rows[i]);
            }
            if (mode == RankMode.LadderRank || mode == RankMode.LevelRank || mode == RankMode.GlobalRank)
            {
                writeRankRow(reply, server, data, mode, ownIndex >= 0 ? ownIndex + 1 : NotOnTheRank, account);
            }
            session.Send(FID.ScSeeChartsReturn, reply);
        }

        /// <summary>
        /// The legion list of ScSeeChartsReturn: the legions with honor by their members' total honor
        /// (at most RankListMax), and the player's legion's row when it is on the list.
        /// </summary>
        private static void sendLegionRank(ClientSession session)
        {
            List<KeyValuePair<Legion, long>> rows = LegionMessages.RankedLegions(session.Server).Take(RankListMax).ToList();
            Legion own = LegionMessages.LegionOf(session.Server, session.Account);
            int ownIndex = rows.FindIndex(r => r.Key == own);
            ReplyWriter reply = session.Reply().WriteInt((int)RankMode.LegionRank).WriteByte(ownIndex >= 0 ? (byte)1 : (byte)0).WriteByte(0).WriteByte((byte)rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                writeLegionRankRow(reply, i + 1, rows[i]);
            }
            if (ownIndex >= 0)
            {
                writeLegionRankRow(reply, ownIndex + 1, rows[ownIndex]);
            }
            session.Send(FID.ScSeeChartsReturn, reply);
        }

        private static void writeLegionRankRow(ReplyWriter reply, int index, KeyValuePair<Legion, long> row)
        {
            reply.WriteInt(index)
                .WriteLong(row.Key.ID)
                .WriteString(row.Key.Name)
                .WriteLong(row.Value)
                .WriteInt(row.Key.Members.Count)
                .WriteString(row.Key.Icon);
        }

        /// <summary>One row of a list in the layout of its mode.</summary>
        private static void writeRankRow(ReplyWriter reply, GameServer server, GameData data, RankMode mode, int index, Account role)
        {
            reply.WriteInt(index).WriteLong(role.Uid).WriteString(role.Name);
            switch (mode)
            {
                case RankMode.LadderRank:
                    t_exploit_templete rank = data.Base.t_exploit_templete_List
                        .Where(p => p.exploit_num <= role.LadderJunGong)
                        .OrderBy(p => p.exploit_num)
                        .LastOrDefault();
                    reply.WriteLong(role.LadderJunGong).WriteInt(rank == null ? 0 : rank.id).WriteInt(role.Level);
                    break;
                case RankMode.LevelRank:
                    reply.WriteInt(role.Level).WriteString(LegionMessages.LegionNameOf(server, role));
                    break;
                default:
                    long score = mode == RankMode.HonorRank ? role.Honor : battlePower(data, role);
                    reply.WriteLong(score)
                        .WriteByte((byte)(server.IsOnline(role) ? OnlineState.OnLine : OnlineState.Offline))
                        .WriteInt(role.Level)
                        .WriteString(LegionMessages.LegionNameOf(server, role));
                    break;
            }
        }

        /// <summary>The battle power of the role's equipped tank (0 without one).</summary>
        private static int battlePower(GameData data, Account role)
        {
            List<OwnedPart> parts;
            if (!role.Tanks.TryGetValue(role.CurrentTankID, out parts))
            {
                return 0;
            }
            return PlayerDataMessages.TankAttributes(data, role.CurrentTankID, parts)[PlayerAttributeType.BattlePower];
        }
    }
}
