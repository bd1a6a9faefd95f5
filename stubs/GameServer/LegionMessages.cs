// Legions: list pages, search, apply to join, create; the own legion's notice, members, kicks,
// jobs, leaving and season ranking; its icon, join mode and name; its log, join requests and
// invitations. The legions live here, one list a server, with the pushes to the other members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    /// <summary>One member of a legion and the member's job.</summary>
    public class LegionMember
    {
        public long Uid;
        public LegionJobType Job;
    }

    /// <summary>One entry of a legion's log, or a join request (mode 军团申请) until it is answered.</summary>
    public class LegionAction
    {
        public long ID;
        public long Time;
        public LegionActionMode Mode;
        public long OperatorID;
        public string OperatorName = string.Empty;
        public LegionJobType OldJob;
        public LegionJobType NewJob;
        public LegionJoinMode OldJoinMode;
        public LegionJoinMode NewJoinMode;
        public string OldName = string.Empty;
        public string NewName = string.Empty;
        /// <summary>The member acted on, -1 for none.</summary>
        public long OperatedID = -1;
        public string OperatedName = string.Empty;
    }

    public class Legion
    {
        public long ID;
        public string Name;
        public string Icon;
        public LegionJoinMode JoinMode;
        public string Notice = string.Empty;
        public List<LegionMember> Members = new List<LegionMember>();
        public List<LegionAction> Actions = new List<LegionAction>();
        /// <summary>Invited players (UserID) and who invited them.</summary>
        public Dictionary<long, long> Invitations = new Dictionary<long, long>();
    }

    public static class LegionMessages
    {
        /// <summary>Error codes (t_error_code_templete ids) of the legion requests.</summary>
        public const int ErrorLegionLevelLow = 290;
        public const int ErrorLegionNameEmpty = 291;
        public const int ErrorLegionNameTaken = 292;
        public const int ErrorLegionNotEnoughDiamond = 293;
        public const int ErrorLegionAlreadyIn = 294;
        public const int ErrorLegionNotFound = 295;
        public const int ErrorLegionFull = 296;
        public const int ErrorLegionForbidden = 297;
        public const int ErrorLegionApplied = 298;
        public const int ErrorLegionNoRight = 299;
        public const int ErrorLegionLeaderLeave = 300;
        public const int ErrorLegionNameSame = 301;
        public const int ErrorLegionPlayerNotFound = 302;
        public const int ErrorLegionRequestGone = 303;
        /// <summary>Not an error: the application waits for the legion's answer.</summary>
        public const int LegionApplySent = 304;
        public const int LegionInvitationSent = 305;

        private class LegionList
        {
            public List<Legion> Legions = new List<Legion>();
            public long NextLegionID = 1;
            public long NextActionID = 1;
        }

        /// <summary>The legions of each running server.</summary>
        private static readonly ConditionalWeakTable<GameServer, LegionList> _lists = new ConditionalWeakTable<GameServer, LegionList>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsCreateLegion, createLegion);
            table.Add(FID.CsPagingLegion, pageLegion);
            table.Add(FID.CsSearchLegion, searchLegion);
            table.Add(FID.CsApplyJoinLegion, applyJoinLegion);
            table.Add(FID.CsGetLegionUserList, getLegionUserList);
            table.Add(FID.CsModifyLegionNotice, modifyLegionNotice);
            table.Add(FID.CsApplyExitLegion, applyExitLegion);
            table.Add(FID.CsApplyLegionGameRanking, applyLegionGameRanking);
            table.Add(FID.CsKickLegionUser, kickLegionUser);
            table.Add(FID.CsModifyLegionUserJob, modifyLegionUserJob);
            table.Add(FID.CsModifyLegionIcon, modifyLegionIcon);
            table.Add(FID.CsModifyLegionName, modifyLegionName);
            table.Add(FID.CsResponseApplyLegion, responseApplyLegion);
            table.Add(FID.CsInvitationJoinLegion, invitationJoinLegion);
            table.Add(FID.CsIsAgreeJoinLegion, isAgreeJoinLegion);
        }

        /// <summary>
        /// After login: the player's legion (ScLegionInfo) and its log and requests (ScGetLegionAction);
        /// the other members online see the player online (ScLegionUserItemInfoChange).
        /// </summary>
        public static void SendLegionOnLogin(ClientSession session)
        {
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                if (legion == null)
                {
                    return;
                }
                sendLegion(session, legion);
                SendStateToMembers(session.Server, session.Account);
            }
        }

        /// <summary>The account's online state (ScLegionUserItemInfoChange), to the other members of its legion online.</summary>
        public static void SendStateToMembers(GameServer server, Account account)
        {
            LegionList list = listOf(server);
            lock (list)
            {
                Legion legion = legionOf(list, account);
                if (legion == null)
                {
                    return;
                }
                LegionMember member = legion.Members.First(m => m.Uid == account.Uid);
                foreach (ClientSession other in memberSessions(server, legion, account.Uid))
                {
                    other.Send(FID.ScLegionUserItemInfoChange, writeMember(other.Reply().WriteByte((byte)LegionMemberAttributeChangeType.Status), server, member)
                        .WriteLong(totalHonor(server, legion)));
                }
            }
        }

        /// <summary>
        /// Body: name, join mode, icon. Refused without the level, in a legion, with an empty or taken
        /// name, or short of CreateLegionCost diamonds; else the diamonds are taken and the player
        /// leads the new legion (ScUpdateAttribute, ScLegionInfo, then ScCreateLegion).
        /// </summary>
        private static void createLegion(ClientSession session, RequestReader request)
        {
            string name = request.ReadString().Trim();
            LegionJoinMode joinMode = (LegionJoinMode)request.ReadByte();
            string icon = request.ReadString();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int cost = data.ParamInt("CreateLegionCost");
            LegionList list = listOf(session.Server);
            lock (list)
            {
                int error = 0;
                if (legionOf(list, account) != null)
                {
                    error = ErrorLegionAlreadyIn;
                }
                else if (account.Level < data.ParamInt("legion__need_level"))
                {
                    error = ErrorLegionLevelLow;
                }
                else if (name.Length == 0)
                {
                    error = ErrorLegionNameEmpty;
                }
                else if (list.Legions.Any(l => l.Name == name))
                {
                    error = ErrorLegionNameTaken;
                }
                else if (account.Diamond < cost)
                {
                    error = ErrorLegionNotEnoughDiamond;
                }
                if (error != 0)
                {
                    refuse(session, error, FID.ScCreateLegion);
                    return;
                }
                account.Diamond -= cost;
                Legion legion = MakeLegion(session.Server, account, name, icon, joinMode);
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
                sendLegion(session, legion);
                session.Send(FID.ScCreateLegion, session.Reply().WriteBool(true));
            }
        }

        /// <summary>A new legion led by the account, its other members given as common members (for state made in-process too).</summary>
        public static Legion MakeLegion(GameServer server, Account leader, string name, string icon, LegionJoinMode joinMode, params Account[] members)
        {
            LegionList list = listOf(server);
            lock (list)
            {
                Legion legion = new Legion { ID = list.NextLegionID++, Name = name, Icon = icon, JoinMode = joinMode };
                legion.Members.Add(new LegionMember { Uid = leader.Uid, Job = LegionJobType.军团长 });
                leader.LegionID = legion.ID;
                foreach (Account member in members)
                {
                    legion.Members.Add(new LegionMember { Uid = member.Uid, Job = LegionJobType.普通成员 });
                    member.LegionID = legion.ID;
                }
                list.Legions.Add(legion);
                return legion;
            }
        }

        /// <summary>The role's legion, null without one.</summary>
        public static Legion LegionOf(GameServer server, Account account)
        {
            LegionList list = listOf(server);
            lock (list)
            {
                return legionOf(list, account);
            }
        }

        /// <summary>The name of the role's legion, empty without one.</summary>
        public static string LegionNameOf(GameServer server, Account account)
        {
            Legion legion = LegionOf(server, account);
            return legion == null ? string.Empty : legion.Name;
        }

        /// <summary>The legions with honor and their total honor, most first (the order of their ranking).</summary>
        public static List<KeyValuePair<Legion, long>> RankedLegions(GameServer server)
        {
            LegionList list = listOf(server);
            lock (list)
            {
                return list.Legions.Select(l => new KeyValuePair<Legion, long>(l, totalHonor(server, l)))
                    .Where(p => p.Value > 0)
                    .OrderByDescending(p => p.Value)
                    .ToList();
            }
        }

        /// <summary>
        /// Body: the highest legion id of the page before (0 for the first). ScPagingLegion: the next
        /// SearchLegionCountPerPage legions by id; a full page tells the client that more follow.
        /// </summary>
        private static void pageLegion(ClientSession session, RequestReader request)
        {
            long afterID = request.ReadLong();
            int count = new GameData(session.Server.BaseData).ParamInt("SearchLegionCountPerPage");
            LegionList list = listOf(session.Server);
            lock (list)
            {
                writeLegionList(session, FID.ScPagingLegion, list, list.Legions.Where(l => l.ID > afterID).OrderBy(l => l.ID).Take(count).ToList());
            }
        }

        /// <summary>Body: keywords. ScSearchLegion: the legions whose name holds them.</summary>
        private static void searchLegion(ClientSession session, RequestReader request)
        {
            string keywords = request.ReadString().Trim();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                writeLegionList(session, FID.ScSearchLegion, list, list.Legions.Where(l => l.Name.Contains(keywords)).OrderBy(l => l.ID).ToList());
            }
        }

        /// <summary>
        /// Body: legion id. Refused in a legion, below legion__need_level, for a legion gone, full or
        /// closed, or applied to already. A legion open to all takes the player at once (ScLegionInfo,
        /// ScApplyJoinLegion true, the members told); one that verifies gets the request in its
        /// request list (ScNewLegionAcion to the members who may answer) and the player is told.
        /// </summary>
        private static void applyJoinLegion(ClientSession session, RequestReader request)
        {
            long legionID = request.ReadLong();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = list.Legions.FirstOrDefault(l => l.ID == legionID);
                int error = 0;
                if (legionOf(list, account) != null)
                {
                    error = ErrorLegionAlreadyIn;
                }
                else if (account.Level < data.ParamInt("legion__need_level"))
                {
                    error = ErrorLegionLevelLow;
                }
                else if (legion == null)
                {
                    error = ErrorLegionNotFound;
                }
                else if (legion.Members.Count >= data.ParamInt("legion_num"))
                {
                    error = ErrorLegionFull;
                }
                else if (legion.JoinMode == LegionJoinMode.Forbidden)
                {
                    error = ErrorLegionForbidden;
                }
                else if (legion.Actions.Any(a => a.Mode == LegionActionMode.军团申请 && a.OperatorID == account.Uid))
                {
                    error = ErrorLegionApplied;
                }
                if (error != 0)
                {
                    refuse(session, error, FID.ScApplyJoinLegion);
                    return;
                }
                if (legion.JoinMode == LegionJoinMode.All)
                {
                    join(session.Server, list, legion, account, addAction(list, legion, LegionActionMode.加入军团, account, null));
                    session.Send(FID.ScApplyJoinLegion, session.Reply().WriteBool(true));
                    return;
                }
                LegionAction application = addAction(list, legion, LegionActionMode.军团申请, account, null);
                foreach (ClientSession other in memberSessions(session.Server, legion, 0).Where(s => mayAnswer(legion, s.Account)))
                {
                    sendActions(other, FID.ScNewLegionAcion, application);
                }
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(LegionApplySent));
                session.Send(FID.ScApplyJoinLegion, session.Reply().WriteBool(false));
            }
        }

        /// <summary>ScGetLegionUserList: the members of the player's legion; false without one.</summary>
        private static void getLegionUserList(ClientSession session, RequestReader request)
        {
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                if (legion == null)
                {
                    session.Send(FID.ScGetLegionUserList, session.Reply().WriteBool(false));
                    return;
                }
                ReplyWriter reply = session.Reply().WriteBool(true).WriteBool(false).WriteShort((ushort)legion.Members.Count);
                foreach (LegionMember member in legion.Members)
                {
                    writeMember(reply, session.Server, member);
                }
                session.Send(FID.ScGetLegionUserList, reply);
            }
        }

        /// <summary>
        /// Body: the notice. The leader's new notice (ScModifyLegionNotice), told to the other members
        /// (ScModifyLegionNoticeToOtherUsers) and logged; refused to others and for an empty notice.
        /// </summary>
        private static void modifyLegionNotice(ClientSession session, RequestReader request)
        {
            string notice = request.ReadString();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                if (legion == null || jobOf(legion, session.Account.Uid) != LegionJobType.军团长 || notice.Trim().Length == 0)
                {
                    session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(ErrorLegionNoRight));
                    session.Send(FID.ScModifyLegionNotice, session.Reply().WriteBool(false).WriteString(string.Empty));
                    return;
                }
                legion.Notice = notice;
                session.Send(FID.ScModifyLegionNotice, session.Reply().WriteBool(true).WriteString(notice));
                foreach (ClientSession other in memberSessions(session.Server, legion, session.Account.Uid))
                {
                    other.Send(FID.ScModifyLegionNoticeToOtherUsers, other.Reply().WriteString(notice));
                }
                tellAction(session.Server, list, legion, addAction(list, legion, LegionActionMode.修改公告, session.Account, null));
            }
        }

        /// <summary>
        /// The player leaves the legion (ScApplyExitLegion), the others are told
        /// (ScApplyExitLegionToOtherUsers) and it is logged. A leader with members left is refused; a
        /// leader alone ends the legion.
        /// </summary>
        private static void applyExitLegion(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, account);
                if (legion == null || (jobOf(legion, account.Uid) == LegionJobType.军团长 && legion.Members.Count > 1))
                {
                    refuse(session, legion == null ? ErrorLegionNotFound : ErrorLegionLeaderLeave, FID.ScApplyExitLegion);
                    return;
                }
                legion.Members.RemoveAll(m => m.Uid == account.Uid);
                account.LegionID = 0;
                session.Send(FID.ScApplyExitLegion, session.Reply().WriteBool(true));
                if (legion.Members.Count == 0)
                {
                    list.Legions.Remove(legion);
                    return;
                }
                foreach (ClientSession other in memberSessions(session.Server, legion, 0))
                {
                    other.Send(FID.ScApplyExitLegionToOtherUsers, other.Reply().WriteLong(account.Uid).WriteShort((ushort)legion.Members.Count));
                }
                tellAction(session.Server, list, legion, addAction(list, legion, LegionActionMode.退出军团, account, null));
            }
        }

        /// <summary>
        /// ScApplyLegionGameRanking: the legion's place among the legions by total honor (1 the most),
        /// -2 ("--") while it has no honor or the player no legion.
        /// </summary>
        private static void applyLegionGameRanking(ClientSession session, RequestReader request)
        {
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                session.Send(FID.ScApplyLegionGameRanking, session.Reply().WriteInt(legion == null ? -2 : ranking(session.Server, list, legion)));
            }
        }

        /// <summary>
        /// Body: the member. Only a leader or a deputy kicks, and only a member below a deputy (a
        /// leader also deputies): ScKickLegionUser, ScKickedLegionUser to the kicked member,
        /// ScKickLegionUserToOtherUsers to the rest, and the log.
        /// </summary>
        private static void kickLegionUser(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                LegionMember target = legion == null ? null : legion.Members.FirstOrDefault(m => m.Uid == uid);
                if (target == null || !mayManage(jobOf(legion, session.Account.Uid), target.Job, LegionJobType.None))
                {
                    session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(ErrorLegionNoRight));
                    session.Send(FID.ScKickLegionUser, session.Reply().WriteBool(false).WriteLong(uid).WriteShort(legion == null ? (ushort)0 : (ushort)legion.Members.Count));
                    return;
                }
                legion.Members.Remove(target);
                Account kicked = findAccount(session.Server, uid);
                kicked.LegionID = 0;
                ushort count = (ushort)legion.Members.Count;
                session.Send(FID.ScKickLegionUser, session.Reply().WriteBool(true).WriteLong(uid).WriteShort(count));
                foreach (ClientSession kickedSession in session.Server.OnlineSessions.Where(s => s.Account == kicked))
                {
                    kickedSession.Send(FID.ScKickedLegionUser, kickedSession.Reply());
                }
                foreach (ClientSession other in memberSessions(session.Server, legion, session.Account.Uid))
                {
                    other.Send(FID.ScKickLegionUserToOtherUsers, other.Reply().WriteLong(uid).WriteShort(count));
                }
                tellAction(session.Server, list, legion, addAction(list, legion, LegionActionMode.踢出军团, session.Account, kicked));
            }
        }

        /// <summary>
        /// Body: the member, the new job. By the rights of LegionRightManager: a leader sets any job
        /// of another member (making one leader makes the leader a common member), a deputy the jobs
        /// below deputy of members below deputy. ScModifyLegionUserJob, the members told
        /// (ScModifyLegionUserJobToOtherUsers) and the promotion or demotion logged.
        /// </summary>
        private static void modifyLegionUserJob(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            LegionJobType job = (LegionJobType)request.ReadByte();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                LegionMember target = legion == null ? null : legion.Members.FirstOrDefault(m => m.Uid == uid);
                if (target == null || job == LegionJobType.None || job == target.Job || !mayManage(jobOf(legion, session.Account.Uid), target.Job, job))
                {
                    session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(ErrorLegionNoRight));
                    session.Send(FID.ScModifyLegionUserJob, session.Reply().WriteBool(false).WriteLong(uid).WriteByte((byte)job));
                    return;
                }
                List<LegionAction> actions = new List<LegionAction>();
                actions.Add(setJob(session.Server, list, legion, session.Account, target, job));
                session.Send(FID.ScModifyLegionUserJob, session.Reply().WriteBool(true).WriteLong(uid).WriteByte((byte)job));
                List<LegionMember> changed = new List<LegionMember> { target };
                if (job == LegionJobType.军团长)
                {
                    LegionMember leader = legion.Members.First(m => m.Uid == session.Account.Uid);
                    actions.Add(setJob(session.Server, list, legion, session.Account, leader, LegionJobType.普通成员));
                    changed.Add(leader);
                }
                foreach (ClientSession other in memberSessions(session.Server, legion, 0))
                {
                    foreach (LegionMember member in changed.Where(m => other.Account.Uid != session.Account.Uid || m != target))
                    {
                        other.Send(FID.ScModifyLegionUserJobToOtherUsers, other.Reply().WriteLong(member.Uid).WriteByte((byte)member.Job));
                    }
                }
                tellAction(session.Server, list, legion, actions.ToArray());
            }
        }

        /// <summary>
        /// Body: icon, join mode. The leader's new icon and join mode (ScModifyLegionIcon), told to the
        /// other members (ScModifyLegionIconToOtherUsers); each change logged.
        /// </summary>
        private static void modifyLegionIcon(ClientSession session, RequestReader request)
        {
            string icon = request.ReadString();
            LegionJoinMode joinMode = (LegionJoinMode)request.ReadByte();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                if (legion == null || jobOf(legion, session.Account.Uid) != LegionJobType.军团长 || icon.Length == 0 || joinMode == LegionJoinMode.None)
                {
                    refuse(session, ErrorLegionNoRight, FID.ScModifyLegionIcon);
                    return;
                }
                List<LegionAction> actions = new List<LegionAction>();
                if (icon != legion.Icon)
                {
                    actions.Add(addAction(list, legion, LegionActionMode.修改军团标志, session.Account, null));
                }
                if (joinMode != legion.JoinMode)
                {
                    LegionAction action = addAction(list, legion, LegionActionMode.修改军团加入模式, session.Account, null);
                    action.OldJoinMode = legion.JoinMode;
                    action.NewJoinMode = joinMode;
                    actions.Add(action);
                }
                legion.Icon = icon;
                legion.JoinMode = joinMode;
                session.Send(FID.ScModifyLegionIcon, session.Reply().WriteBool(true).WriteString(icon).WriteByte((byte)joinMode));
                foreach (ClientSession other in memberSessions(session.Server, legion, session.Account.Uid))
                {
                    other.Send(FID.ScModifyLegionIconToOtherUsers, other.Reply().WriteString(icon).WriteByte((byte)joinMode));
                }
                tellAction(session.Server, list, legion, actions.ToArray());
            }
        }

        /// <summary>
        /// Body: the new name. The leader renames the legion for army_change_name diamonds (refused
        /// for an empty, unchanged or taken name, or short of diamonds): ScUpdateAttribute,
        /// ScModifyLegionName, ScModifyLegionNameToOtherUsers and the log.
        /// </summary>
        private static void modifyLegionName(ClientSession session, RequestReader request)
        {
            string name = request.ReadString().Trim();
            Account account = session.Account;
            int cost = new GameData(session.Server.BaseData).ParamInt("army_change_name");
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, account);
                int error = 0;
                if (legion == null || jobOf(legion, account.Uid) != LegionJobType.军团长)
                {
                    error = ErrorLegionNoRight;
                }
                else if (name.Length == 0)
                {
                    error = ErrorLegionNameEmpty;
                }
                else if (name == legion.Name)
                {
                    error = ErrorLegionNameSame;
                }
                else if (list.Legions.Any(l => l.Name == name))
                {
                    error = ErrorLegionNameTaken;
                }
                else if (account.Diamond < cost)
                {
                    error = ErrorLegionNotEnoughDiamond;
                }
                if (error != 0)
                {
                    refuse(session, error, FID.ScModifyLegionName);
                    return;
                }
                account.Diamond -= cost;
                LegionAction action = addAction(list, legion, LegionActionMode.修改军团名, account, null);
                action.OldName = legion.Name;
                action.NewName = name;
                legion.Name = name;
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
                session.Send(FID.ScModifyLegionName, session.Reply().WriteBool(true).WriteString(name));
                foreach (ClientSession other in memberSessions(session.Server, legion, account.Uid))
                {
                    other.Send(FID.ScModifyLegionNameToOtherUsers, other.Reply().WriteString(name));
                }
                tellAction(session.Server, list, legion, action);
            }
        }

        /// <summary>
        /// Body: agree or refuse (LegionActionMode), the request's action id. A leader or deputy answers:
        /// the request leaves the request lists (ScDeleteLegionAction); agreed, the applicant joins if
        /// still without a legion and the legion has room. The answer is logged; ScResponseApplyLegion.
        /// </summary>
        private static void responseApplyLegion(ClientSession session, RequestReader request)
        {
            LegionActionMode mode = (LegionActionMode)request.ReadByte();
            long actionID = request.ReadLong();
            GameData data = new GameData(session.Server.BaseData);
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                LegionAction application = legion == null ? null : legion.Actions.FirstOrDefault(a => a.ID == actionID && a.Mode == LegionActionMode.军团申请);
                if (legion == null || !mayAnswer(legion, session.Account) || (mode != LegionActionMode.批准申请 && mode != LegionActionMode.拒绝申请))
                {
                    refuse(session, ErrorLegionNoRight, FID.ScResponseApplyLegion);
                    return;
                }
                if (application == null)
                {
                    refuse(session, ErrorLegionRequestGone, FID.ScResponseApplyLegion);
                    return;
                }
                Account applicant = findAccount(session.Server, application.OperatorID);
                bool agreed = mode == LegionActionMode.批准申请;
                if (agreed && legion.Members.Count >= data.ParamInt("legion_num"))
                {
                    // The request stays for when there is room.
                    refuse(session, ErrorLegionFull, FID.ScResponseApplyLegion);
                    return;
                }
                legion.Actions.Remove(application);
                foreach (ClientSession other in memberSessions(session.Server, legion, 0).Where(s => mayAnswer(legion, s.Account)))
                {
                    other.Send(FID.ScDeleteLegionAction, other.Reply().WriteShort(1).WriteLong(actionID));
                }
                if (agreed && applicant.LegionID != 0)
                {
                    refuse(session, ErrorLegionAlreadyIn, FID.ScResponseApplyLegion);
                    return;
                }
                LegionAction answer = addAction(list, legion, mode, session.Account, applicant);
                if (agreed)
                {
                    join(session.Server, list, legion, applicant, answer);
                }
                else
                {
                    tellAction(session.Server, list, legion, answer);
                }
                session.Send(FID.ScResponseApplyLegion, session.Reply().WriteBool(true));
            }
        }

        /// <summary>
        /// Body: the invited player. A member invites an online player without a legion: the invitee
        /// gets ScInvitationJoinLegion, the inviter a notice; else the inviter is told why not.
        /// </summary>
        private static void invitationJoinLegion(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = legionOf(list, session.Account);
                Account invitee = findAccount(session.Server, uid);
                List<ClientSession> inviteeSessions = session.Server.OnlineSessions.Where(s => s.Account == invitee).ToList();
                int message = LegionInvitationSent;
                if (legion == null || jobOf(legion, session.Account.Uid) < LegionJobType.LuBan)
                {
                    message = ErrorLegionNoRight;
                }
                else if (invitee == null || !invitee.HasRole || inviteeSessions.Count == 0)
                {
                    message = ErrorLegionPlayerNotFound;
                }
                else if (invitee.LegionID != 0)
                {
                    message = ErrorLegionAlreadyIn;
                }
                if (message == LegionInvitationSent)
                {
                    legion.Invitations[uid] = session.Account.Uid;
                    foreach (ClientSession inviteeSession in inviteeSessions)
                    {
                        inviteeSession.Send(FID.ScInvitationJoinLegion, inviteeSession.Reply()
                            .WriteLong(session.Account.Uid)
                            .WriteString(session.Account.Name)
                            .WriteLong(legion.ID)
                            .WriteString(legion.Name));
                    }
                }
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(message));
            }
        }

        /// <summary>
        /// Body: agreed, legion id, inviter. No reply of its own: an agreed, still open invitation to a
        /// legion with room makes the player a member (ScLegionInfo, the members told, the log);
        /// otherwise the player is told why not.
        /// </summary>
        private static void isAgreeJoinLegion(ClientSession session, RequestReader request)
        {
            bool isAgree = request.ReadBool();
            long legionID = request.ReadLong();
            long operatorID = request.ReadLong();
            Account account = session.Account;
            LegionList list = listOf(session.Server);
            lock (list)
            {
                Legion legion = list.Legions.FirstOrDefault(l => l.ID == legionID);
                long inviter;
                if (legion == null || !legion.Invitations.TryGetValue(account.Uid, out inviter) || inviter != operatorID)
                {
                    session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(ErrorLegionNotFound));
                    return;
                }
                legion.Invitations.Remove(account.Uid);
                if (!isAgree)
                {
                    return;
                }
                int error = 0;
                if (account.LegionID != 0)
                {
                    error = ErrorLegionAlreadyIn;
                }
                else if (legion.Members.Count >= new GameData(session.Server.BaseData).ParamInt("legion_num"))
                {
                    error = ErrorLegionFull;
                }
                if (error != 0)
                {
                    session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(error));
                    return;
                }
                join(session.Server, list, legion, account, addAction(list, legion, LegionActionMode.加入军团, account, null));
            }
        }

        /// <summary>
        /// Makes the player a common member: the player's clients get the legion, the other members
        /// the new member (ScNewUserJoinLegion), and every member the log entry.
        /// </summary>
        private static void join(GameServer server, LegionList list, Legion legion, Account account, LegionAction action)
        {
            LegionMember member = new LegionMember { Uid = account.Uid, Job = LegionJobType.普通成员 };
            legion.Members.Add(member);
            legion.Invitations.Remove(account.Uid);
            account.LegionID = legion.ID;
            // The player's requests to other legions are dropped from their request lists.
            foreach (Legion other in list.Legions)
            {
                foreach (LegionAction request in other.Actions.Where(a => a.Mode == LegionActionMode.军团申请 && a.OperatorID == account.Uid).ToList())
                {
                    other.Actions.Remove(request);
                    foreach (ClientSession answerer in memberSessions(server, other, 0).Where(s => mayAnswer(other, s.Account)))
                    {
                        answerer.Send(FID.ScDeleteLegionAction, answerer.Reply().WriteShort(1).WriteLong(request.ID));
                    }
                }
            }
            foreach (ClientSession session in server.OnlineSessions.Where(s => s.Account == account))
            {
                sendLegion(session, legion);
            }
            foreach (ClientSession other in memberSessions(server, legion, account.Uid))
            {
                other.Send(FID.ScNewUserJoinLegion, writeMember(other.Reply(), server, member).WriteShort((ushort)legion.Members.Count));
            }
            tellAction(server, list, legion, action);
        }

        /// <summary>ScLegionInfo and ScGetLegionAction (the log, and the requests for who may answer them).</summary>
        private static void sendLegion(ClientSession session, Legion legion)
        {
            LegionList list = listOf(session.Server);
            LegionMember general = legion.Members.First(m => m.Job == LegionJobType.军团长);
            session.Send(FID.ScLegionInfo, session.Reply()
                .WriteLong(legion.ID)
                .WriteString(legion.Icon)
                .WriteString(legion.Name)
                .WriteByte((byte)legion.JoinMode)
                .WriteString(findAccount(session.Server, general.Uid).Name)
                .WriteString(legion.Notice)
                .WriteInt(ranking(session.Server, list, legion))
                .WriteLong(totalHonor(session.Server, legion))
                .WriteShort((ushort)new GameData(session.Server.BaseData).ParamInt("legion_num"))
                .WriteShort((ushort)legion.Members.Count)
                .WriteByte((byte)jobOf(legion, session.Account.Uid)));
            List<LegionAction> actions = legion.Actions.Where(a => a.Mode != LegionActionMode.军团申请 || mayAnswer(legion, session.Account)).ToList();
            ReplyWriter reply = session.Reply().WriteBool(true).WriteShort((ushort)actions.Count);
            foreach (LegionAction action in actions)
            {
                writeAction(reply, action);
            }
            session.Send(FID.ScGetLegionAction, reply);
        }

        /// <summary>Sends new log entries to every member online (ScNewLegionAcion).</summary>
        private static void tellAction(GameServer server, LegionList list, Legion legion, params LegionAction[] actions)
        {
            if (actions.Length == 0)
            {
                return;
            }
            foreach (ClientSession session in memberSessions(server, legion, 0))
            {
                sendActions(session, FID.ScNewLegionAcion, actions);
            }
        }

        private static void sendActions(ClientSession session, ushort messageID, params LegionAction[] actions)
        {
            ReplyWriter reply = session.Reply().WriteShort((ushort)actions.Length);
            foreach (LegionAction action in actions)
            {
                writeAction(reply, action);
            }
            session.Send(messageID, reply);
        }

        /// <summary>One action as ScGetLegionAction.ReadLegionAction reads it.</summary>
        private static void writeAction(ReplyWriter reply, LegionAction action)
        {
            reply.WriteLong(action.ID)
                .WriteLong(action.Time)
                .WriteByte((byte)action.Mode)
                .WriteLong(action.OperatorID)
                .WriteString(action.OperatorName);
            if (action.Mode == LegionActionMode.升职 || action.Mode == LegionActionMode.降职)
            {
                reply.WriteByte((byte)action.OldJob).WriteByte((byte)action.NewJob);
            }
            else if (action.Mode == LegionActionMode.修改军团加入模式)
            {
                reply.WriteByte((byte)action.OldJoinMode).WriteByte((byte)action.NewJoinMode);
            }
            else if (action.Mode == LegionActionMode.修改军团名)
            {
                reply.WriteString(action.OldName).WriteString(action.NewName);
            }
            reply.WriteLong(action.OperatedID);
            if (action.OperatedID != -1)
            {
                reply.WriteString(action.OperatedName);
            }
        }

        private static LegionAction addAction(LegionList list, Legion legion, LegionActionMode mode, Account operatorAccount, Account operated)
        {
            LegionAction action = new LegionAction
            {
                ID = list.NextActionID++,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                Mode = mode,
                OperatorID = operatorAccount.Uid,
                OperatorName = operatorAccount.Name,
            };
            if (operated != null)
            {
                action.OperatedID = operated.Uid;
                action.OperatedName = operated.Name;
            }
            legion.Actions.Add(action);
            return action;
        }

        /// <summary>Sets a member's job and logs it as a promotion or a demotion.</summary>
        private static LegionAction setJob(GameServer server, LegionList list, Legion legion, Account operatorAccount, LegionMember member, LegionJobType job)
        {
            LegionAction action = addAction(list, legion, job > member.Job ? LegionActionMode.升职 : LegionActionMode.降职, operatorAccount, findAccount(server, member.Uid));
            action.OldJob = member.Job;
            action.NewJob = job;
            member.Job = job;
            return action;
        }

        /// <summary>The member in the layout of ScGetLegionUserList.</summary>
        private static ReplyWriter writeMember(ReplyWriter reply, GameServer server, LegionMember member)
        {
            Account account = findAccount(server, member.Uid);
            return reply.WriteString(string.Empty)
                .WriteByte((byte)(server.IsOnline(account) ? OnlineState.OnLine : OnlineState.Offline))
                .WriteLong(member.Uid)
                .WriteInt(account.Level)
                .WriteString(account.Name)
                .WriteByte((byte)member.Job)
                .WriteLong(account.Honor)
                .WriteInt(account.CurrentTankID);
        }

        /// <summary>The legions of a list reply (ScPagingLegion, ScSearchLegion).</summary>
        private static void writeLegionList(ClientSession session, ushort messageID, LegionList list, List<Legion> legions)
        {
            int maxCount = new GameData(session.Server.BaseData).ParamInt("legion_num");
            ReplyWriter reply = session.Reply().WriteBool(true).WriteInt(legions.Count);
            foreach (Legion legion in legions)
            {
                reply.WriteLong(legion.ID)
                    .WriteString(legion.Icon)
                    .WriteString(legion.Name)
                    .WriteByte((byte)legion.JoinMode)
                    .WriteString(legion.Notice)
                    .WriteInt(ranking(session.Server, list, legion))
                    .WriteLong(totalHonor(session.Server, legion))
                    .WriteShort((ushort)maxCount)
                    .WriteShort((ushort)legion.Members.Count);
            }
            session.Send(messageID, reply);
        }

        /// <summary>Tells the player why not (ScShowSystemMessage) and answers the request with false.</summary>
        private static void refuse(ClientSession session, int error, ushort replyID)
        {
            session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(error));
            session.Send(replyID, session.Reply().WriteBool(false));
        }

        /// <summary>
        /// True when a member of the job may give the target (of its job) the new job, or kick it with
        /// None: a leader for any other member, a deputy for members and jobs below deputy.
        /// </summary>
        private static bool mayManage(LegionJobType job, LegionJobType targetJob, LegionJobType newJob)
        {
            if (job == LegionJobType.军团长)
            {
                return targetJob != LegionJobType.军团长;
            }
            return job == LegionJobType.副团长 && targetJob < LegionJobType.副团长 && newJob < LegionJobType.副团长;
        }

        /// <summary>True for the members who see and answer join requests: the leader and deputies.</summary>
        private static bool mayAnswer(Legion legion, Account account)
        {
            return jobOf(legion, account.Uid) >= LegionJobType.副团长;
        }

        private static LegionJobType jobOf(Legion legion, long uid)
        {
            LegionMember member = legion.Members.FirstOrDefault(m => m.Uid == uid);
            return member == null ? LegionJobType.None : member.Job;
        }

        private static long totalHonor(GameServer server, Legion legion)
        {
            return legion.Members.Sum(m => (long)findAccount(server, m.Uid).Honor);
        }

        /// <summary>The place by total honor (1 the most), -2 without honor.</summary>
        private static int ranking(GameServer server, LegionList list, Legion legion)
        {
            long honor = totalHonor(server, legion);
            if (honor <= 0)
            {
                return -2;
            }
            return 1 + list.Legions.Count(l => totalHonor(server, l) > honor);
        }

        /// <summary>The sessions online of the legion's members, but the one UserID left out (0: none).</summary>
        private static List<ClientSession> memberSessions(GameServer server, Legion legion, long leftOut)
        {
            return server.OnlineSessions.Where(s => s.Account.Uid != leftOut && legion.Members.Any(m => m.Uid == s.Account.Uid)).ToList();
        }

        private static Legion legionOf(LegionList list, Account account)
        {
            return account.LegionID == 0 ? null : list.Legions.FirstOrDefault(l => l.ID == account.LegionID);
        }

        private static Account findAccount(GameServer server, long uid)
        {
            return server.Accounts.FirstOrDefault(a => a.Uid == uid);
        }

        private static LegionList listOf(GameServer server)
        {
            return _lists.GetValue(server, s => new LegionList());
        }
    }
}
