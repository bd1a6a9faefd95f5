// Team rooms and matching: a room made for a mode (CreateRoom), joined by invitation or a chat
// link, its members' ready state, tank and the leader's difficulty, kicks and leaving; then
// matching (a room or one player on quick start) that fills a battle with the server's robots
// and completes with ScTeamMatchComplete to every player matched.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.Model;

namespace GameServerStandIn
{
    /// <summary>One player of a room: the account, its tank in the room, ready state and place.</summary>
    public class RoomMember
    {
        public Account Account;
        public int TankID;
        public bool IsReady;
        public int TeamIndex;
    }

    /// <summary>A team room: its mode, difficulty, members (the leader first) and whether it is matching.</summary>
    public class Room
    {
        public int ID;
        public MatchMode Mode;
        public PlayModeType PlayMode;
        public PVEDifficultyLevel Difficulty;
        public List<RoomMember> Members = new List<RoomMember>();
        public bool IsMatching;

        public Account Leader
        {
            get { return Members.Count == 0 ? null : Members[0].Account; }
        }

        public RoomMember Find(long uid)
        {
            return Members.FirstOrDefault(m => m.Account.Uid == uid);
        }
    }

    /// <summary>A party waiting in matching: a room's members, or one player on quick start (no room).</summary>
    public class MatchParty
    {
        public Room Room;
        public List<Account> Players = new List<Account>();
        public MatchMode Mode;
        public PlayModeType PlayMode;
        public PVEDifficultyLevel Difficulty;

        /// <summary>The timer that makes the battle (kept so it is not collected).</summary>
        public Timer Timer;
    }

    /// <summary>The rooms and the matching parties of one server.</summary>
    public class RoomList
    {
        public readonly object Lock = new object();
        public Dictionary<int, Room> Rooms = new Dictionary<int, Room>();
        public List<MatchParty> Matching = new List<MatchParty>();
        public int NextRoomID = 1;
        public long NextRobotID = 900000001;

        /// <summary>How long a party waits in matching before the battle is filled with robots.</summary>
        public double MatchSeconds = 3;
    }

    public static class RoomMessages
    {
        /// <summary>Players in a room, and on each side of a battle.</summary>
        public const int RoomSize = 5;

        /// <summary>The error codes (t_error_code_templete ids) of refused room requests.</summary>
        public const int ErrorModeNotFound = 400;
        public const int ErrorLevelTooLow = 401;
        public const int ErrorNotEnoughOil = 402;
        public const int ErrorRoomNotFound = 403;
        public const int ErrorRoomFull = 404;
        public const int ErrorRoomMatching = 405;
        public const int ErrorNotLeader = 406;
        public const int ErrorTankNotOwned = 407;
        public const int ErrorNotInRoom = 408;

        private static readonly ConditionalWeakTable<GameServer, RoomList> _rooms = new ConditionalWeakTable<GameServer, RoomList>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsCreateRoom, createRoom);
            table.Add(FID.CsJoinTeam, joinTeam);
            table.Add(FID.CsChangeMatchMode, changeMatchMode);
            table.Add(FID.CsInviteBattle, inviteBattle);
            table.Add(FID.CsKickUser, kickUser);
            table.Add(FID.CsChangeTeamUserState, changeTeamUserState);
            table.Add(FID.CsChangeEquippedTank, changeEquippedTank);
            table.Add(FID.CsExitTeamLobby, exitTeamLobby);
            table.Add(FID.CsGetPlyerReferrerList, getReferrerList);
            table.Add(FID.CsBeginMatch, beginMatch);
            table.Add(FID.CsCancelMatch, cancelMatch);
        }

        /// <summary>The rooms and matching of a server.</summary>
        public static RoomList RoomsOf(GameServer server)
        {
            return _rooms.GetValue(server, s => new RoomList());
        }

        /// <summary>The room an account is in, or null.</summary>
        public static Room RoomOf(GameServer server, Account account)
        {
            RoomList list = RoomsOf(server);
            lock (list.Lock)
            {
                Room room;
                return list.Rooms.TryGetValue(account.RoomID, out room) && room.Find(account.Uid) != null ? room : null;
            }
        }

        /// <summary>
        /// The mode's row, and 0 if the player may play it, else the refusal: no such mode, level
        /// below level_need, oil below oil_need.
        /// </summary>
        public static int CheckMode(GameServer server, Account account, MatchMode mode, PlayModeType playMode)
        {
            t_playmodel_templete row = server.BaseData.t_playmodel_templete_List.FirstOrDefault(p => p.modelType == (int)mode && p.pvType == (int)playMode);
            if (row == null)
            {
                return ErrorModeNotFound;
            }
            if (account.Level < row.level_need)
            {
                return ErrorLevelTooLow;
            }
            if (account.Oil < row.oil_need)
            {
                return ErrorNotEnoughOil;
            }
            return 0;
        }

        /// <summary>
        /// Makes a room of the mode led by the session's player (who leaves any room it was in),
        /// answers ScCreateRoom and sends the room's members; null (and a refusal code in
        /// ScCreateRoom) when the mode's checks refuse it.
        /// </summary>
        public static Room CreateRoom(ClientSession session, MatchMode mode, PlayModeType playMode, PVEDifficultyLevel difficulty)
        {
            Account account = session.Account;
            int error = CheckMode(session.Server, account, mode, playMode);
            if (error != 0)
            {
                session.Server.Log("room for " + mode + "/" + playMode + " refused to " + account.Uid + ": " + error);
                session.Send(FID.ScCreateRoom, session.Reply().WriteInt(error));
                return null;
            }
            LeaveRoom(session.Server, account);
            RoomList list = RoomsOf(session.Server);
            Room room = new Room { Mode = mode, PlayMode = playMode, Difficulty = difficulty };
            lock (list.Lock)
            {
                room.ID = list.NextRoomID++;
                room.Members.Add(new RoomMember { Account = account, TankID = account.CurrentTankID });
                list.Rooms.Add(room.ID, room);
            }
            account.RoomID = room.ID;
            session.Send(FID.ScCreateRoom, session.Reply()
                .WriteInt(1)
                .WriteInt(room.ID)
                .WriteInt((int)mode)
                .WriteByte((byte)playMode)
                .WriteByte((byte)difficulty));
            SendTeamInfo(session.Server, room);
            return room;
        }

        /// <summary>
        /// Puts the session's player in the room (leaving any other room): ScJoinTeam, then the
        /// room's mode (ScChangeMatchMode, which the client waits for to open the room) and the
        /// members to all. Returns 1, or the refusal sent in ScJoinTeam: no such room, full,
        /// matching, or the mode's level and oil checks.
        /// </summary>
        public static int JoinRoom(ClientSession session, int roomID)
        {
            Account account = session.Account;
            RoomList list = RoomsOf(session.Server);
            Room room;
            int result = 1;
            lock (list.Lock)
            {
                if (!list.Rooms.TryGetValue(roomID, out room))
                {
                    result = ErrorRoomNotFound;
                }
                else if (room.Find(account.Uid) != null)
                {
                    result = 1;
                }
                else if (room.Members.Count >= RoomSize)
                {
                    result = ErrorRoomFull;
                }
                else if (room.IsMatching)
                {
                    result = ErrorRoomMatching;
                }
                else
                {
                    int error = CheckMode(session.Server, account, room.Mode, room.PlayMode);
                    result = error == 0 ? 1 : error;
                }
            }
            if (result != 1)
            {
                session.Send(FID.ScJoinTeam, session.Reply().WriteInt(result));
                return result;
            }
            if (account.RoomID != roomID)
            {
                LeaveRoom(session.Server, account);
            }
            lock (list.Lock)
            {
                if (room.Find(account.Uid) == null)
                {
                    int index = Enumerable.Range(1, RoomSize).First(i => room.Members.All(m => m.TeamIndex != i));
                    room.Members.Add(new RoomMember { Account = account, TankID = account.CurrentTankID, TeamIndex = index });
                }
            }
            account.RoomID = roomID;
            session.Send(FID.ScJoinTeam, session.Reply().WriteInt(1).WriteInt(roomID).WriteByte((byte)room.PlayMode));
            sendMatchMode(session, room);
            SendTeamInfo(session.Server, room);
            return 1;
        }

        /// <summary>ScRefreshTeamInfo to every member online: each member's tank, leader mark, name, level, ready state and place.</summary>
        public static void SendTeamInfo(GameServer server, Room room)
        {
            List<RoomMember> members;
            lock (RoomsOf(server).Lock)
            {
                members = room.Members.ToList();
            }
            foreach (ClientSession member in sessionsOf(server, members.Select(m => m.Account)))
            {
                ReplyWriter reply = member.Reply().WriteInt(room.ID).WriteInt(members.Count);
                foreach (RoomMember m in members)
                {
                    bool isLeader = m.Account == members[0].Account;
                    reply.WriteLong(m.Account.Uid)
                        .WriteInt(m.TankID)
                        .WriteByte((byte)(isLeader ? 1 : 0))
                        .WriteString(m.Account.Name)
                        .WriteInt(m.Account.Level)
                        .WriteByte((byte)(isLeader ? UserTeamState.None : m.IsReady ? UserTeamState.GetReady : UserTeamState.NotReady))
                        .WriteInt(m.TeamIndex);
                }
                member.Send(FID.ScRefreshTeamInfo, reply);
            }
        }

        /// <summary>Body: match mode (int), play mode and difficulty (bytes). See CreateRoom.</summary>
        private static void createRoom(ClientSession session, RequestReader request)
        {
            MatchMode mode = (MatchMode)request.ReadInt();
            PlayModeType playMode = (PlayModeType)request.ReadByte();
            PVEDifficultyLevel difficulty = (PVEDifficultyLevel)request.ReadByte();
            if (session.Account == null || !session.Account.HasRole)
            {
                return;
            }
            CreateRoom(session, mode, playMode, difficulty);
        }

        /// <summary>Body: the room id. See JoinRoom.</summary>
        private static void joinTeam(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            if (session.Account == null || !session.Account.HasRole)
            {
                return;
            }
            JoinRoom(session, roomID);
        }

        /// <summary>
        /// Body: room, match mode, difficulty. Only the leader changes them, to a mode of the room's
        /// play mode; every member gets ScChangeMatchMode (a refusal goes to the leader alone).
        /// </summary>
        private static void changeMatchMode(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            MatchMode mode = (MatchMode)request.ReadInt();
            PVEDifficultyLevel difficulty = (PVEDifficultyLevel)request.ReadByte();
            Room room = RoomOf(session.Server, session.Account);
            int result = 1;
            if (room == null || room.ID != roomID)
            {
                result = ErrorNotInRoom;
            }
            else if (room.Leader != session.Account)
            {
                result = ErrorNotLeader;
            }
            else if (room.IsMatching)
            {
                result = ErrorRoomMatching;
            }
            else if (!session.Server.BaseData.t_playmodel_templete_List.Any(p => p.modelType == (int)mode && p.pvType == (int)room.PlayMode))
            {
                result = ErrorModeNotFound;
            }
            if (result != 1)
            {
                session.Send(FID.ScChangeMatchMode, session.Reply().WriteInt(result));
                return;
            }
            room.Mode = mode;
            room.Difficulty = difficulty;
            foreach (ClientSession member in sessionsOf(session.Server, room.Members.Select(m => m.Account)))
            {
                sendMatchMode(member, room);
            }
        }

        /// <summary>
        /// Body: room, the invited UserIDs, the inviter's name, match mode, play mode (ints), VIP
        /// level, tank. Each invited player online who accepts team invitations and is not in the
        /// room gets ScInviteBattle with the room's mode and the inviter as the server knows them.
        /// </summary>
        private static void inviteBattle(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            int count = request.ReadInt();
            List<long> uids = new List<long>();
            for (int i = 0; i < count; i++)
            {
                uids.Add(request.ReadLong());
            }
            Account inviter = session.Account;
            Room room = RoomOf(session.Server, inviter);
            if (room == null || room.ID != roomID || room.IsMatching)
            {
                session.Server.Log("invitation to room " + roomID + " from " + inviter.Uid + " dropped: not in it or matching");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            RoomMember own = room.Find(inviter.Uid);
            foreach (ClientSession invitee in session.Server.OnlineSessions.Where(s => uids.Contains(s.Account.Uid) && s.Account.HasRole))
            {
                if (invitee.Account.TeamInvitedState != 1 || room.Find(invitee.Account.Uid) != null)
                {
                    continue;
                }
                invitee.Send(FID.ScInviteBattle, invitee.Reply()
                    .WriteInt(1)
                    .WriteInt(room.ID)
                    .WriteLong(inviter.Uid)
                    .WriteString(inviter.Name)
                    .WriteInt((int)room.Mode)
                    .WriteInt((int)room.PlayMode)
                    .WriteInt(data.VipTemplate(inviter.VipTemplateID).type)
                    .WriteInt(own.TankID));
            }
        }

        /// <summary>
        /// Body: the kicked UserID, room. The leader kicks another member: every member (the
        /// kicked one too) gets ScKickTeamUser, then the rest get the members.
        /// </summary>
        private static void kickUser(ClientSession session, RequestReader request)
        {
            long kickedID = request.ReadLong();
            int roomID = request.ReadInt();
            Room room = RoomOf(session.Server, session.Account);
            RoomMember kicked = room == null ? null : room.Find(kickedID);
            int result = 1;
            if (room == null || room.ID != roomID || kicked == null)
            {
                result = ErrorNotInRoom;
            }
            else if (room.Leader != session.Account || kicked.Account == session.Account)
            {
                result = ErrorNotLeader;
            }
            else if (room.IsMatching)
            {
                result = ErrorRoomMatching;
            }
            if (result != 1)
            {
                session.Send(FID.ScKickUser, session.Reply().WriteInt(result));
                return;
            }
            foreach (ClientSession member in sessionsOf(session.Server, room.Members.Select(m => m.Account)))
            {
                member.Send(FID.ScKickUser, member.Reply().WriteInt(1).WriteLong(kickedID));
            }
            LeaveRoom(session.Server, kicked.Account);
        }

        /// <summary>
        /// Body: room, ready. A member other than the leader readies or not: ScChangeTeamUserState
        /// to it, the members to all.
        /// </summary>
        private static void changeTeamUserState(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            bool isReady = request.ReadBool();
            Room room = RoomOf(session.Server, session.Account);
            RoomMember member = room == null || room.ID != roomID ? null : room.Find(session.Account.Uid);
            if (member == null || room.Leader == session.Account || room.IsMatching)
            {
                session.Send(FID.ScChangeTeamUserState, session.Reply().WriteInt(member == null ? ErrorNotInRoom : room.IsMatching ? ErrorRoomMatching : ErrorNotLeader));
                return;
            }
            member.IsReady = isReady;
            session.Send(FID.ScChangeTeamUserState, session.Reply().WriteInt(1).WriteByte((byte)(isReady ? 1 : 0)));
            SendTeamInfo(session.Server, room);
        }

        /// <summary>
        /// Body: room, tank. An owned tank becomes the player's equipped tank and its tank in the
        /// room: ScChangeEquippedTank, the members to all. An unowned tank is refused.
        /// </summary>
        private static void changeEquippedTank(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            int tankID = request.ReadInt();
            Account account = session.Account;
            Room room = RoomOf(session.Server, account);
            int result = 1;
            if (room == null || room.ID != roomID)
            {
                result = ErrorNotInRoom;
            }
            else if (!account.Tanks.ContainsKey(tankID))
            {
                result = ErrorTankNotOwned;
            }
            else if (room.IsMatching)
            {
                result = ErrorRoomMatching;
            }
            if (result != 1)
            {
                session.Send(FID.ScChangeEquippedTank, session.Reply().WriteInt(result));
                return;
            }
            account.CurrentTankID = tankID;
            room.Find(account.Uid).TankID = tankID;
            session.Send(FID.ScChangeEquippedTank, session.Reply().WriteInt(1).WriteInt(tankID));
            SendTeamInfo(session.Server, room);
        }

        /// <summary>
        /// Body: the room. The player leaves it (a room left by its leader passes to the next
        /// member; an empty room is gone): ScExitTeamLobby, the members to those left. Leaving a
        /// room one is no longer in (kicked, or a quick start's none) succeeds too.
        /// </summary>
        private static void exitTeamLobby(ClientSession session, RequestReader request)
        {
            request.ReadInt();
            Room room = RoomOf(session.Server, session.Account);
            if (room != null && room.IsMatching)
            {
                session.Send(FID.ScExitTeamLobby, session.Reply().WriteInt(ErrorRoomMatching));
                return;
            }
            LeaveRoom(session.Server, session.Account);
            session.Send(FID.ScExitTeamLobby, session.Reply().WriteInt(1));
        }

        /// <summary>
        /// Body: room, play mode (byte), match mode (int), difficulty. ScGetPlyerReferrerList: the
        /// players online, not in the room, who meet the mode's level.
        /// </summary>
        private static void getReferrerList(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            PlayModeType playMode = (PlayModeType)request.ReadByte();
            MatchMode mode = (MatchMode)request.ReadInt();
            request.ReadByte();
            t_playmodel_templete row = session.Server.BaseData.t_playmodel_templete_List.FirstOrDefault(p => p.modelType == (int)mode && p.pvType == (int)playMode);
            int levelNeed = row == null ? 0 : row.level_need;
            List<Account> players = session.Server.OnlineSessions.Select(s => s.Account)
                .Where(a => a.HasRole && a != session.Account && a.Level >= levelNeed && !(roomID > 0 && a.RoomID == roomID))
                .Distinct().ToList();
            ReplyWriter reply = session.Reply().WriteInt(1).WriteByte(0).WriteInt(players.Count);
            foreach (Account player in players)
            {
                reply.WriteInt(player.Level)
                    .WriteString(player.Name)
                    .WriteString(string.Empty)
                    .WriteInt(player.CurrentTankID)
                    .WriteByte((byte)FriendState.OnLine)
                    .WriteLong(player.Uid)
                    .WriteString(string.Empty);
            }
            session.Send(FID.ScGetPlyerReferrerList, reply);
        }

        /// <summary>
        /// Body: room (-1: quick start alone, out of any room), match mode (int), play mode, difficulty
        /// (a room plays the difficulty its leader set, the room's, whatever the client last heard). A room's
        /// leader starts when every other member is ready; each player must meet the mode's level
        /// and oil. All of the party get ScBeginTeamMatch (false on a refusal, to the sender), then
        /// every player matching the mode gets the tanks waiting (ScUpdateUsersInfoOnMatching);
        /// after MatchSeconds the battle is made (completeMatch).
        /// </summary>
        private static void beginMatch(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            MatchMode mode = (MatchMode)request.ReadInt();
            PlayModeType playMode = (PlayModeType)request.ReadByte();
            PVEDifficultyLevel difficulty = (PVEDifficultyLevel)request.ReadByte();
            Account account = session.Account;
            GameServer server = session.Server;
            RoomList list = RoomsOf(server);
            MatchParty party = new MatchParty { Mode = mode, PlayMode = playMode, Difficulty = difficulty };
            string refusal = null;
            if (roomID == -1)
            {
                party.Players.Add(account);
            }
            else
            {
                Room room = RoomOf(server, account);
                if (room == null || room.ID != roomID)
                {
                    refusal = "not in the room";
                }
                else if (room.Leader != account || room.IsMatching)
                {
                    refusal = "not the leader, or matching already";
                }
                else if (room.Members.Skip(1).Any(m => !m.IsReady))
                {
                    refusal = "members not ready";
                }
                else
                {
                    party.Room = room;
                    party.Difficulty = room.Difficulty;
                    party.Players.AddRange(room.Members.Select(m => m.Account));
                }
            }
            if (refusal == null && party.Players.Any(p => CheckMode(server, p, mode, playMode) != 0))
            {
                refusal = "a player's level or oil is below the mode's";
            }
            if (refusal != null)
            {
                server.Log("match of " + account.Uid + " refused: " + refusal);
                session.Send(FID.ScBeginMatch, session.Reply().WriteBool(false));
                return;
            }
            if (party.Room == null)
            {
                LeaveRoom(server, account);
            }
            lock (list.Lock)
            {
                if (party.Room != null)
                {
                    party.Room.IsMatching = true;
                }
                list.Matching.Add(party);
            }
            foreach (ClientSession player in sessionsOf(server, party.Players))
            {
                player.Send(FID.ScBeginMatch, player.Reply().WriteBool(true).WriteInt((int)mode).WriteInt((int)Math.Ceiling(list.MatchSeconds)));
            }
            sendMatchingUsers(server, party);
            party.Timer = new Timer(state => completeMatch(server, party), null, TimeSpan.FromSeconds(list.MatchSeconds), Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Body: the room (-1: quick start). The party of the room's leader, or the player alone,
        /// leaves matching: ScCancelMatch(true) to all of the party; false when it is not matching
        /// (the battle was made already, or a member asked).
        /// </summary>
        private static void cancelMatch(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            RoomList list = RoomsOf(session.Server);
            MatchParty party;
            lock (list.Lock)
            {
                party = list.Matching.FirstOrDefault(p => p.Players[0] == session.Account && (roomID == -1 ? p.Room == null : p.Room != null && p.Room.ID == roomID));
                if (party != null)
                {
                    list.Matching.Remove(party);
                    if (party.Room != null)
                    {
                        party.Room.IsMatching = false;
                    }
                }
            }
            if (party == null)
            {
                session.Send(FID.ScCancelMatch, session.Reply().WriteBool(false).WriteInt(roomID));
                return;
            }
            foreach (ClientSession player in sessionsOf(session.Server, party.Players))
            {
                player.Send(FID.ScCancelMatch, player.Reply().WriteBool(true).WriteInt(roomID));
            }
            sendMatchingUsers(session.Server, party);
        }

        /// <summary>
        /// ScUpdateUsersInfoOnMatching to every player matching the party's mode: how many tanks of
        /// each tank group wait.
        /// </summary>
        private static void sendMatchingUsers(GameServer server, MatchParty party)
        {
            RoomList list = RoomsOf(server);
            List<Account> waiting;
            lock (list.Lock)
            {
                waiting = list.Matching.Where(p => p.Mode == party.Mode && p.PlayMode == party.PlayMode).SelectMany(p => p.Players).ToList();
            }
            var groups = waiting.GroupBy(a => tankGroup(server, tankOf(server, a))).ToList();
            foreach (ClientSession player in sessionsOf(server, waiting))
            {
                ReplyWriter reply = player.Reply().WriteInt(groups.Count);
                foreach (var group in groups)
                {
                    reply.WriteInt(group.Key).WriteInt(group.Count());
                }
                player.Send(FID.ScUpdateUsersInfoOnMatching, reply);
            }
        }

        /// <summary>
        /// Makes the battle of a party still matching: it and the other parties waiting for the same
        /// mode, on two sides of RoomSize for PvP (one side for PvE), the places left filled with
        /// robots (monster players with the server's tanks); every player gets ScTeamMatchComplete
        /// with the map of the mode, the battle id, the players and the map's scene items.
        /// </summary>
        private static void completeMatch(GameServer server, MatchParty party)
        {
            RoomList list = RoomsOf(server);
            List<MatchParty> parties;
            long battleID;
            lock (list.Lock)
            {
                if (!list.Matching.Contains(party))
                {
                    return;
                }
                int sides = party.PlayMode == PlayModeType.PVPPlayMode ? 2 : 1;
                parties = new List<MatchParty> { party };
                foreach (MatchParty other in list.Matching.Where(p => p != party && p.Mode == party.Mode && p.PlayMode == party.PlayMode && p.Difficulty == party.Difficulty))
                {
                    if (parties.Sum(p => p.Players.Count) + other.Players.Count <= RoomSize * sides)
                    {
                        parties.Add(other);
                    }
                }
                foreach (MatchParty matched in parties)
                {
                    list.Matching.Remove(matched);
                    if (matched.Room != null)
                    {
                        matched.Room.IsMatching = false;
                        matched.Room.Members.ForEach(m => m.IsReady = false);
                    }
                }
                battleID = list.NextRobotID++;
            }
            GameData data = new GameData(server.BaseData);
            int sideCount = party.PlayMode == PlayModeType.PVPPlayMode ? 2 : 1;
            int[] sideSizes = new int[sideCount];
            List<KeyValuePair<Account, byte>> players = new List<KeyValuePair<Account, byte>>();
            foreach (MatchParty matched in parties.OrderByDescending(p => p.Players.Count))
            {
                int side = Enumerable.Range(0, sideCount).Where(s => sideSizes[s] + matched.Players.Count <= RoomSize).OrderBy(s => sideSizes[s]).First();
                foreach (Account player in matched.Players)
                {
                    sideSizes[side]++;
                    players.Add(new KeyValuePair<Account, byte>(player, (byte)(side + 1)));
                }
            }
            List<t_player_tank_templete> tanks = data.Base.t_player_tank_templete_List.Where(t => t.enabled == 1).ToList();
            int level = (int)Math.Round(players.Average(p => p.Key.Level));
            List<Robot> robots = new List<Robot>();
            for (int side = 0; side < sideCount; side++)
            {
                while (sideSizes[side] < RoomSize)
                {
                    sideSizes[side]++;
                    long robotID;
                    lock (list.Lock)
                    {
                        robotID = list.NextRobotID++;
                    }
                    robots.Add(new Robot { UserID = robotID, Tank = tanks[(int)(robotID % tanks.Count)], Level = level, Team = (byte)(side + 1) });
                }
            }
            t_map_templete map = data.Base.t_map_templete_List.FirstOrDefault(m => m.battle_mode == (int)party.Mode) ?? data.Base.t_map_templete_List.First();
            server.Log("battle " + battleID + " on map " + map.id + ": " + players.Count + " players, " + robots.Count + " robots");
            List<Fighter> fighters = players.Select(p => new Fighter { Uid = p.Key.Uid, Account = p.Key, Name = p.Key.Name, Level = p.Key.Level, TankID = tankOf(server, p.Key), Team = p.Value }).ToList();
            fighters.AddRange(robots.Select(r => new Fighter { Uid = r.UserID, Name = "机器人" + (r.UserID % 1000), Level = r.Level, TankID = r.Tank.id, Team = r.Team }));
            Battle battle = BattleMessages.StartBattle(server, (int)battleID, map, party.Mode, party.PlayMode, party.Difficulty, fighters);
            foreach (ClientSession player in sessionsOf(server, players.Select(p => p.Key)))
            {
                ReplyWriter reply = player.Reply()
                    .WriteInt(map.id)
                    .WriteInt((int)battleID)
                    .WriteByte((byte)party.Mode)
                    .WriteInt((int)party.Difficulty)
                    .WriteByte((byte)(players.Count + robots.Count));
                foreach (KeyValuePair<Account, byte> matched in players)
                {
                    Account account = matched.Key;
                    t_player_tank_templete tank = data.Tank(tankOf(server, account));
                    reply.WriteLong(account.Uid).WriteInt(tank.id).WriteInt(tank.res_id).WriteString(account.Name).WriteInt(account.Level);
                    writeRank(reply, data, party.Mode, account.Honor);
                    reply.WriteString(string.Empty)
                        .WriteByte((byte)PlayerLoadingState.Loading)
                        .WriteBool(false)
                        .WriteByte(matched.Value)
                        .WriteInt(partLevels(data, account, tank.id))
                        .WriteByte(0)
                        .WriteString(string.Empty);
                    BattleMessages.WriteSkills(reply, battle.Find(account.Uid));
                    List<OwnedTech> techs = account.Techs.Where(t => t.EquipState == 1).ToList();
                    reply.WriteByte((byte)techs.Count);
                    techs.ForEach(t => reply.WriteInt(t.TechID));
                }
                foreach (Robot robot in robots)
                {
                    reply.WriteLong(robot.UserID).WriteInt(robot.Tank.id).WriteInt(robot.Tank.res_id).WriteString(battle.Find(robot.UserID).Name).WriteInt(robot.Level);
                    writeRank(reply, data, party.Mode, 0);
                    reply.WriteString(string.Empty)
                        .WriteByte((byte)PlayerLoadingState.LoadComplate)
                        .WriteBool(true)
                        .WriteByte(robot.Team)
                        .WriteInt(0)
                        .WriteByte(0)
                        .WriteString(string.Empty);
                    BattleMessages.WriteSkills(reply, battle.Find(robot.UserID));
                    reply.WriteByte(0);
                }
                BattleSceneMessages.WriteSceneItems(reply, server, battle);
                try
                {
                    player.Send(FID.ScTeamMatchComplete, reply);
                }
                catch (Exception ex)
                {
                    server.Log("match complete not sent to " + player.UserID + ": " + ex.Message);
                }
            }
        }

        /// <summary>A robot of a battle: its id, tank, level and side.</summary>
        private class Robot
        {
            public long UserID;
            public t_player_tank_templete Tank;
            public int Level;
            public byte Team;
        }

        /// <summary>The military rank (or, in the ladder, the exploit rank) id that follows the level in ScTeamMatchComplete.</summary>
        private static void writeRank(ReplyWriter reply, GameData data, MatchMode mode, int honor)
        {
            switch (mode)
            {
                case MatchMode.GetFlagMatch:
                case MatchMode.HunZhanMatch:
                case MatchMode.ZaoYuMatch:
                case MatchMode.GuardGlory:
                    List<t_military_rank_templete> ranks = data.Base.t_military_rank_templete_List.OrderBy(p => p.end_honor).ToList();
                    reply.WriteInt((ranks.FirstOrDefault(p => p.end_honor > honor) ?? ranks.Last()).id);
                    break;
                case MatchMode.TianTiMatch:
                    reply.WriteInt(data.Base.t_exploit_templete_List.First().id);
                    break;
            }
        }

        /// <summary>The sum of the levels of a tank's parts.</summary>
        private static int partLevels(GameData data, Account account, int tankID)
        {
            List<OwnedPart> parts;
            if (!account.Tanks.TryGetValue(tankID, out parts))
            {
                return 0;
            }
            return parts.Sum(p => data.Base.t_tank_part_details_templete_List.First(d => d.id == p.PartID).level);
        }

        /// <summary>The tank an account plays in its room, else its equipped tank.</summary>
        private static int tankOf(GameServer server, Account account)
        {
            Room room = RoomOf(server, account);
            RoomMember member = room == null ? null : room.Find(account.Uid);
            return member == null ? account.CurrentTankID : member.TankID;
        }

        private static int tankGroup(GameServer server, int tankID)
        {
            t_player_tank_templete tank = server.BaseData.t_player_tank_templete_List.First(t => t.id == tankID);
            return server.BaseData.t_tank_base_templete_List.First(b => b.id == tank.res_id).tank_group;
        }

        /// <summary>ScChangeMatchMode(1) with the room's mode, play mode and difficulty.</summary>
        private static void sendMatchMode(ClientSession session, Room room)
        {
            session.Send(FID.ScChangeMatchMode, session.Reply()
                .WriteInt(1)
                .WriteInt(room.ID)
                .WriteInt((int)room.Mode)
                .WriteByte((byte)room.PlayMode)
                .WriteByte((byte)room.Difficulty));
        }

        /// <summary>
        /// Takes the account out of its room: the next member leads a room its leader left, an
        /// empty room is gone, and those left get the members.
        /// </summary>
        public static void LeaveRoom(GameServer server, Account account)
        {
            RoomList list = RoomsOf(server);
            Room room;
            lock (list.Lock)
            {
                account.RoomID = 0;
                room = list.Rooms.Values.FirstOrDefault(r => r.Find(account.Uid) != null);
                if (room == null)
                {
                    return;
                }
                room.Members.Remove(room.Find(account.Uid));
                if (room.Members.Count == 0)
                {
                    list.Rooms.Remove(room.ID);
                    return;
                }
                room.Members[0].IsReady = false;
            }
            SendTeamInfo(server, room);
        }

        /// <summary>The sessions online of the accounts given.</summary>
        private static List<ClientSession> sessionsOf(GameServer server, IEnumerable<Account> accounts)
        {
            List<Account> wanted = accounts.ToList();
            return server.OnlineSessions.Where(s => wanted.Contains(s.Account)).ToList();
        }
    }
}
