// Battles: the battle a match makes (RoomMessages), its players loading (CsLodingSpeed relayed as
// ScLoadingComplate) and joining (CompleteLoadBattle answered with ScUserJoinBattle, then
// ScAllPlayerJoinBattleComplate once every player is in), the server's robots placed at the start,
// and the tanks' moves relayed to the other players (SyncTankAction as ScSyncTankAction; the
// position reports kept).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Net.Model;

namespace GameServerStandIn
{
    /// <summary>One tank of a battle: a player (Account set) or a robot, its side, place and HP.</summary>
    public class Fighter
    {
        public long Uid;
        public Account Account;
        public string Name;
        public int Level;
        public int TankID;
        public int ResID;
        public byte Team;
        public bool IsLoaded;
        public bool IsJoined;
        public byte ActionMode = (byte)TankActionMode.Mode1_Stop;
        /// <summary>The tank's top speed, in units a second.</summary>
        public float MoveSpeed;
        public float PosX, PosZ, BottomX, BottomZ, TurretX, TurretZ;
        public float BottomRotateSpeed, TurretRotateSpeed;
        public int HP;
        public int MaxHP;
        public int AttackDistance;

        /// <summary>The tank's battle skills and the uses left of each.</summary>
        public Dictionary<int, int> SkillUses = new Dictionary<int, int>();

        /// <summary>The tanks this one destroyed, and the times it was destroyed.</summary>
        public int Kills;
        public int Deaths;

        /// <summary>Its kills since its last death, and the tank that last destroyed it (0: none, or revenge taken).</summary>
        public int KillStreak;
        public long LastKillerUid;

        /// <summary>The props used, cooldowns, buffs and N2O boosts of the fighter (BattleItemMessages).</summary>
        public FighterItems Items = new FighterItems();

        public bool IsRobot
        {
            get { return Account == null; }
        }

        /// <summary>Uses bought in battle per skill, the shots fired (shot id: skill) and those that hit, damage done and taken, skill buys.</summary>
        public Dictionary<int, int> PaidSkillUses = new Dictionary<int, int>();
        public Dictionary<string, int> Shots = new Dictionary<string, int>();
        public HashSet<string> HitShots = new HashSet<string>();
        public int HurtDone;
        public int HurtTaken;
        public int SkillBuys;
    }

    /// <summary>A battle: its map, mode, end time and tanks.</summary>
    public class Battle
    {
        public readonly object Lock = new object();
        public int ID;
        public int MapID;
        public MatchMode Mode;
        public PlayModeType PlayMode;
        public PVEDifficultyLevel Difficulty;
        public DateTime EndTime;
        public List<Fighter> Fighters = new List<Fighter>();
        public bool IsAllJoined;
        public bool IsEnded;

        /// <summary>The drops of the battle (BattleItemMessages).</summary>
        public BattleItems Items = new BattleItems();

        public Fighter Find(long uid)
        {
            lock (Lock)
            {
                return Fighters.FirstOrDefault(f => f.Uid == uid);
            }
        }

        public List<Fighter> Players
        {
            get
            {
                lock (Lock)
                {
                    return Fighters.Where(f => !f.IsRobot).ToList();
                }
            }
        }

        /// <summary>The timer that checks the battle's end (BattleEndMessages).</summary>
        public System.Threading.Timer EndTimer;
    }

    /// <summary>The battles of one server.</summary>
    public class BattleList
    {
        public readonly object Lock = new object();
        public Dictionary<int, Battle> Battles = new Dictionary<int, Battle>();

        /// <summary>How long a battle lasts.</summary>
        public double BattleSeconds = 300;

        /// <summary>How far apart (in z) the two sides start; 0: the map's height less 40.</summary>
        public float SideGap;
    }

    public static class BattleMessages
    {
        /// <summary>A skill's uses in a battle where its template gives none (skill_ues_times 0).</summary>
        public const int SkillUses = 3;

        /// <summary>SyncTankPosEuler's request id (NetworkProxy; FID has none).</summary>
        private const ushort CsSyncTankPosEuler = 611;

        private static readonly ConditionalWeakTable<GameServer, BattleList> _battles = new ConditionalWeakTable<GameServer, BattleList>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsLodingSpeed, loadingSpeed);
            table.Add(FID.CsEnterMap, enterMap);
            table.Add(FID.CsSyncTankAction, syncTankAction);
            table.Add(CsSyncTankPosEuler, syncTankPosEuler);
        }

        public static BattleList BattlesOf(GameServer server)
        {
            return _battles.GetValue(server, s => new BattleList());
        }

        /// <summary>The battle a player (or robot) is in and not ended, or null.</summary>
        public static Battle BattleOf(GameServer server, long uid)
        {
            BattleList list = BattlesOf(server);
            lock (list.Lock)
            {
                return list.Battles.Values.FirstOrDefault(b => !b.IsEnded && b.Find(uid) != null);
            }
        }

        /// <summary>
        /// Makes the battle of a match: its fighters at their sides' starting places (side 1 along
        /// the map's north edge, side 2 SideGap south of it, facing each other), full HP from
        /// their tanks, robots joined at once.
        /// </summary>
        public static Battle StartBattle(GameServer server, int battleID, t_map_templete map, MatchMode mode, PlayModeType playMode, PVEDifficultyLevel difficulty, List<Fighter> fighters)
        {
            Battle battle = new Battle
            {
                ID = battleID,
                MapID = map.id,
                Mode = mode,
                PlayMode = playMode,
                Difficulty = difficulty,
                EndTime = server.Clock().AddSeconds(BattlesOf(server).BattleSeconds),
            };
            GameData data = new GameData(server.BaseData);
            foreach (IGrouping<byte, Fighter> side in fighters.GroupBy(f => f.Team))
            {
                int place = 0;
                float gap = BattlesOf(server).SideGap > 0 ? BattlesOf(server).SideGap : map.map_height - 40;
                float z = map.top_left_posy - 20 - (side.Key == 1 ? 0 : gap);
                float facing = side.Key == 1 ? -1000 : 1000;
                foreach (Fighter fighter in side)
                {
                    t_player_tank_templete tank = data.Tank(fighter.TankID);
                    fighter.ResID = tank.res_id;
                    fighter.MaxHP = tank.p_hp;
                    fighter.HP = tank.p_hp;
                    fighter.MoveSpeed = tank.p_movement / 100f;
                    fighter.AttackDistance = tank.p_distance3;
                    fighter.PosX = map.top_left_posx + map.map_width / 2f + (place % 2 == 0 ? 1 : -1) * ((place + 1) / 2) * 12;
                    fighter.PosZ = z;
                    fighter.BottomX = fighter.TurretX = fighter.PosX;
                    fighter.BottomZ = fighter.TurretZ = z + facing;
                    fighter.IsLoaded = fighter.IsJoined = fighter.IsRobot;
                    foreach (t_tank_skill_templete skill in battleSkills(data, fighter, tank))
                    {
                        fighter.SkillUses[skill.id] = skill.skill_ues_times > 0 ? skill.skill_ues_times : SkillUses;
                    }
                    place++;
                }
            }
            battle.Fighters.AddRange(fighters);
            BattleList list = BattlesOf(server);
            lock (list.Lock)
            {
                list.Battles[battle.ID] = battle;
            }
            BattleEndMessages.WatchEnd(server, battle);
            return battle;
        }

        /// <summary>
        /// The skills a tank fights with: its common attack, then its active skills (a player's at
        /// the levels it has, a robot's at the first level).
        /// </summary>
        private static List<t_tank_skill_templete> battleSkills(GameData data, Fighter fighter, t_player_tank_templete tank)
        {
            List<t_tank_skill_templete> skills = data.Base.t_tank_skill_templete_List.Where(s => s.id == tank.tank_common_skill).ToList();
            foreach (string group in (tank.skill_group_id ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                List<t_tank_skill_templete> levels = data.Base.t_tank_skill_templete_List.Where(s => s.skill_group == int.Parse(group) && s.zhudong_beidong == 1).ToList();
                OwnedSkill owned = fighter.IsRobot ? null : fighter.Account.Skills.FirstOrDefault(o => o.TankID == tank.id && levels.Any(s => s.id == o.SkillID));
                t_tank_skill_templete skill = owned != null ? levels.First(s => s.id == owned.SkillID) : levels.OrderBy(s => s.skill_level).FirstOrDefault();
                if (skill != null)
                {
                    skills.Add(skill);
                }
            }
            return skills;
        }

        /// <summary>The skills of a tank as ScTeamMatchComplete lists them: a count, then id and uses.</summary>
        public static void WriteSkills(ReplyWriter reply, Fighter fighter)
        {
            reply.WriteByte((byte)fighter.SkillUses.Count);
            foreach (KeyValuePair<int, int> skill in fighter.SkillUses)
            {
                reply.WriteInt(skill.Key).WriteByte((byte)skill.Value);
            }
        }

        /// <summary>The sessions of the battle's players still online, but the one left out.</summary>
        public static List<ClientSession> SessionsOf(GameServer server, Battle battle, long leftOut = 0)
        {
            List<Account> players = battle.Players.Where(f => f.Uid != leftOut).Select(f => f.Account).ToList();
            return server.OnlineSessions.Where(s => players.Contains(s.Account)).ToList();
        }

        /// <summary>Sends a message, written for each session, to the battle's players (but the one left out).</summary>
        public static void SendToAll(GameServer server, Battle battle, ushort messageID, Action<ReplyWriter> write, long leftOut = 0)
        {
            sendTo(SessionsOf(server, battle, leftOut), messageID, write);
        }

        /// <summary>Sends a message to the battle's players already in it (not loading), but the one left out.</summary>
        public static void SendToJoined(GameServer server, Battle battle, ushort messageID, Action<ReplyWriter> write, long leftOut)
        {
            sendTo(SessionsOf(server, battle, leftOut).Where(s => battle.Find(s.UserID).IsJoined), messageID, write);
        }

        private static void sendTo(IEnumerable<ClientSession> sessions, ushort messageID, Action<ReplyWriter> write)
        {
            foreach (ClientSession session in sessions)
            {
                ReplyWriter reply = session.Reply();
                write(reply);
                session.Send(messageID, reply);
            }
        }

        /// <summary>
        /// A fighter as ScUserJoinBattle lists it (the same fields as ScSyncTankAction's after the
        /// mode; the speed is the tank's top speed in hundredths of a unit a second, as the
        /// client's MovementSpeedMax and the tank's p_movement hold it).
        /// </summary>
        public static void WriteFighter(ReplyWriter reply, Fighter fighter)
        {
            reply.WriteLong(fighter.Uid)
                .WriteByte(fighter.ActionMode)
                .WriteInt(fighter.TankID)
                .WriteInt(fighter.ResID)
                .WriteFloat(fighter.MoveSpeed * 100)
                .WriteFloat(fighter.PosX).WriteFloat(fighter.PosZ)
                .WriteFloat(fighter.BottomX).WriteFloat(fighter.BottomZ)
                .WriteFloat(fighter.TurretX).WriteFloat(fighter.TurretZ)
                .WriteFloat(fighter.BottomRotateSpeed).WriteFloat(fighter.TurretRotateSpeed)
                .WriteInt(fighter.HP).WriteInt(fighter.MaxHP).WriteInt(fighter.AttackDistance);
        }

        /// <summary>ScUserJoinBattle of the fighters given, to one session.</summary>
        public static void SendJoin(ClientSession session, Battle battle, IList<Fighter> fighters)
        {
            ReplyWriter reply = session.Reply();
            writeJoin(reply, battle, fighters);
            session.Send(FID.ScUserJoinBattle, reply);
        }

        private static void writeJoin(ReplyWriter reply, Battle battle, IList<Fighter> fighters)
        {
            reply.WriteLong(new DateTimeOffset(battle.EndTime).ToUnixTimeMilliseconds()).WriteByte((byte)fighters.Count);
            foreach (Fighter fighter in fighters)
            {
                WriteFighter(reply, fighter);
            }
        }

        /// <summary>CsLodingSpeed: the player's loading progress, relayed to every player of the battle.</summary>
        private static void loadingSpeed(ClientSession session, RequestReader request)
        {
            byte progress = request.ReadByte();
            int battleID = request.ReadInt();
            Battle battle = BattleOf(session.Server, session.UserID);
            if (battle == null || battle.ID != battleID)
            {
                return;
            }
            SendToAll(session.Server, battle, FID.ScLoadingComplate, r => r.WriteLong(session.UserID).WriteByte(progress));
        }

        /// <summary>
        /// CompleteLoadBattle: the player joins (counted in its battles joined); it gets every tank
        /// joined (ScUserJoinBattle), the others joined get its tank (those still loading get it when they join), and once every player is in all get ScAllPlayerJoinBattleComplate.
        /// </summary>
        private static void enterMap(ClientSession session, RequestReader request)
        {
            request.ReadInt();
            request.ReadInt();
            int battleID = request.ReadInt();
            Battle battle = BattleOf(session.Server, session.UserID);
            if (battle == null || battle.ID != battleID)
            {
                session.Server.Log("join of " + session.UserID + " refused: no battle " + battleID);
                return;
            }
            Fighter own = battle.Find(session.UserID);
            List<Fighter> joined;
            bool isAllJoined;
            lock (battle.Lock)
            {
                own.IsLoaded = own.IsJoined = true;
                session.Account.BattlesJoined++;
                joined = battle.Fighters.Where(f => f.IsJoined).OrderBy(f => f.Uid != own.Uid).ToList();
                isAllJoined = !battle.IsAllJoined && battle.Fighters.All(f => f.IsJoined);
                battle.IsAllJoined |= isAllJoined;
            }
            SendJoin(session, battle, joined);
            SendToJoined(session.Server, battle, FID.ScUserJoinBattle, r => writeJoin(r, battle, new[] { own }), session.UserID);
            if (isAllJoined)
            {
                session.Server.Log("battle " + battle.ID + ": all players joined");
                SendToAll(session.Server, battle, FID.ScAllPlayerJoinBattleComplate, r => { });
                BattleFireMessages.SendLadderLives(session.Server, battle);
                BattleItemMessages.StartDrops(session.Server, battle);
                BattleRobotMessages.Begin(session.Server, battle);
            }
        }

        /// <summary>SyncTankAction: the tank's move kept and relayed to the other players in the battle (not loading).</summary>
        private static void syncTankAction(ClientSession session, RequestReader request)
        {
            Battle battle = BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            Fighter fighter = battle.Find(session.UserID);
            float speed;
            lock (battle.Lock)
            {
                fighter.ActionMode = request.ReadByte();
                speed = request.ReadFloat();
                fighter.BottomRotateSpeed = request.ReadFloat();
                readPlace(request, fighter);
                fighter.TurretRotateSpeed = request.ReadFloat();
                fighter.TurretX = request.ReadFloat();
                request.ReadFloat();
                fighter.TurretZ = request.ReadFloat();
            }
            SendToJoined(session.Server, battle, FID.ScSyncTankAction, r => r.WriteLong(fighter.Uid)
                .WriteByte(fighter.ActionMode)
                .WriteFloat(speed)
                .WriteFloat(fighter.PosX).WriteFloat(fighter.PosZ)
                .WriteFloat(fighter.BottomX).WriteFloat(fighter.BottomZ)
                .WriteFloat(fighter.TurretX).WriteFloat(fighter.TurretZ)
                .WriteFloat(fighter.BottomRotateSpeed).WriteFloat(fighter.TurretRotateSpeed), session.UserID);
        }

        /// <summary>SyncTankPosEuler: the tank's place and facing, kept (no reply).</summary>
        private static void syncTankPosEuler(ClientSession session, RequestReader request)
        {
            Battle battle = BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            Fighter fighter = battle.Find(session.UserID);
            lock (battle.Lock)
            {
                readPlace(request, fighter);
                fighter.TurretX = request.ReadFloat();
                request.ReadFloat();
                fighter.TurretZ = request.ReadFloat();
            }
        }

        /// <summary>Reads a position and a hull forward point (x, y, z each).</summary>
        private static void readPlace(RequestReader request, Fighter fighter)
        {
            fighter.PosX = request.ReadFloat();
            request.ReadFloat();
            fighter.PosZ = request.ReadFloat();
            fighter.BottomX = request.ReadFloat();
            request.ReadFloat();
            fighter.BottomZ = request.ReadFloat();
        }
    }
}
