// The server's robots in a battle and the Guard Glory waves. Once every player has joined (and the
// opening's StartSeconds passed), a small robot brain runs on a timer: each living robot drives
// toward the nearest living enemy (ScRobotMove, its place kept on its Fighter), stops inside its
// attack distance (ScRobotStopMove with its exact pose) and aims at that enemy (ScRobotFollowAimTarget) until the enemy dies or
// leaves its range (ScRobotStopFollowAimTarget); once aimed it fires its common attack at the
// enemy at the skill's cooldown (ScUserFire, the hit worked out as a player's, ScUserHit, the
// kill), so monsters wear down the defense base; with the debug switch on (CsSetShowRobotPosEnable)
// the players get the robots' server places (ScShowRobotPos). A Guard Glory battle gets its
// defense base (ScInsertAIPlayer of a DefenseBase, then ScUserJoinBattle), the wave times
// (ScDefenseWaveTimeInfo) and each wave's monsters ahead of it (ScDefenseWaveWillComming); at each
// wave's time its monsters are inserted and joined; a monster killed (KillMonster) pays its killer
// (ScBattleKillMonsterRank), and the battle ends with ScBattleEndRank and ScBattleGuardEndRank: won when the last
// wave is cleared or the time runs out with the base standing, lost when the base is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.Model;

namespace GameServerStandIn
{
    /// <summary>The robot brain's and the Guard Glory waves' settings of one server.</summary>
    public class RobotSettings
    {
        /// <summary>How often the robots think and move.</summary>
        public double TickSeconds = 0.5;

        /// <summary>How long after the battle's start (the players' opening) the robots first move.</summary>
        public double StartSeconds = 3;

        /// <summary>A robot's new goal further than this from the one it drives to is sent as a new path.</summary>
        public float ReplanDistance = 8;

        /// <summary>The seconds after the battle's start at which each Guard Glory wave comes.</summary>
        public int[] WaveSeconds = { 15, 45, 75 };
    }

    /// <summary>What a robot was last told: its goal while it drives, the tank it aims at; since when it lies dead.</summary>
    public class RobotOrder
    {
        public bool IsMoving;
        public DateTime DeathTime;
        public float GoalX, GoalZ;
        public long AimUid;
        public DateTime LastFireTime;
        public int Shots;
    }

    /// <summary>A Guard Glory monster planned for a wave.</summary>
    public class WaveMonster
    {
        public int Wave;
        public t_player_tank_templete Tank;
    }

    /// <summary>The robots' side of one battle: the timer, the orders, the Guard Glory base and waves.</summary>
    public class BattleRobots
    {
        public Timer Timer;
        public DateTime StartTime;
        public bool IsShowingRobotPos;
        public Dictionary<long, RobotOrder> Orders = new Dictionary<long, RobotOrder>();
        public long DefenseBaseUid;
        public List<WaveMonster> Waves = new List<WaveMonster>();
        public int WavesCome;

        /// <summary>The monsters come in waves, by uid: the wave each came in.</summary>
        public Dictionary<long, int> Monsters = new Dictionary<long, int>();

        /// <summary>The monsters each player killed, and the coins they paid.</summary>
        public Dictionary<long, int> MonsterKills = new Dictionary<long, int>();
        public Dictionary<long, int> KillCoins = new Dictionary<long, int>();
    }

    public static class BattleRobotMessages
    {
        /// <summary>The defense base's HP.</summary>
        public const int DefenseBaseHP = 5000;

        /// <summary>The coins a monster pays its killer, times its wave.</summary>
        public const int MonsterCoin = 20;

        /// <summary>The coins each wave the base held pays every player at the end.</summary>
        public const int WaveCoin = 50;

        private static readonly ConditionalWeakTable<GameServer, RobotSettings> _settings = new ConditionalWeakTable<GameServer, RobotSettings>();
        private static readonly ConditionalWeakTable<Battle, BattleRobots> _robots = new ConditionalWeakTable<Battle, BattleRobots>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsSetShowRobotPosEnable, setShowRobotPosEnable);
        }

        public static RobotSettings SettingsOf(GameServer server)
        {
            return _settings.GetValue(server, s => new RobotSettings());
        }

        public static BattleRobots RobotsOf(Battle battle)
        {
            return _robots.GetValue(battle, b => new BattleRobots());
        }

        /// <summary>
        /// Every player has joined: a Guard Glory battle gets its base and wave times, and the
        /// robot brain starts (first after StartSeconds, then every TickSeconds).
        /// </summary>
        public static void Begin(GameServer server, Battle battle)
        {
            BattleRobots robots = RobotsOf(battle);
            robots.StartTime = server.Clock();
            if (battle.Mode == MatchMode.GuardGlory)
            {
                beginGuardGlory(server, battle, robots);
            }
            TimeSpan tick = TimeSpan.FromSeconds(SettingsOf(server).TickSeconds);
            robots.Timer = new Timer(state => think(server, battle), null, TimeSpan.FromSeconds(SettingsOf(server).StartSeconds), tick);
        }

        /// <summary>
        /// Body: whether the robots' server places are shown. While on, each think sends the
        /// player's battle ScShowRobotPos.
        /// </summary>
        private static void setShowRobotPosEnable(ClientSession session, RequestReader request)
        {
            bool isShown = request.ReadBool();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle != null)
            {
                RobotsOf(battle).IsShowingRobotPos = isShown;
            }
        }

        /// <summary>
        /// One step of the robots, the waves and the Guard Glory end (a step still running skips
        /// the next); the timer stops with the battle or when no player is left online.
        /// </summary>
        private static void think(GameServer server, Battle battle)
        {
            BattleRobots robots = RobotsOf(battle);
            if (!Monitor.TryEnter(robots))
            {
                return;
            }
            try
            {
                if (battle.IsEnded || BattleMessages.SessionsOf(server, battle).Count == 0)
                {
                    robots.Timer.Dispose();
                    return;
                }
                if (battle.Mode == MatchMode.GuardGlory)
                {
                    checkWaves(server, battle, robots);
                    if (checkGuardGloryEnd(server, battle, robots))
                    {
                        return;
                    }
                }
                float seconds = (float)SettingsOf(server).TickSeconds;
                List<Fighter> fighters;
                lock (battle.Lock)
                {
                    fighters = battle.Fighters.Where(f => f.IsRobot && f.IsJoined && f.Uid != robots.DefenseBaseUid).ToList();
                }
                foreach (Fighter robot in fighters)
                {
                    thinkOf(server, battle, robots, robot, seconds);
                }
                if (robots.IsShowingRobotPos)
                {
                    sendRobotPos(server, battle, fighters.Where(f => f.HP > 0).ToList());
                }
            }
            catch (Exception ex)
            {
                server.Log("battle " + battle.ID + " robots: " + ex.Message);
            }
            finally
            {
                Monitor.Exit(robots);
            }
        }

        /// <summary>
        /// A robot's step: toward the nearest living enemy until it is inside the attack distance
        /// (a path to the point some way inside it, resent when the enemy moved off), then a stop
        /// in its place and an aim at the enemy; a dead robot (in the ladder, one not revived) or
        /// one without enemies stops.
        /// </summary>
        private static void thinkOf(GameServer server, Battle battle, BattleRobots robots, Fighter robot, float seconds)
        {
            RobotOrder order;
            if (!robots.Orders.TryGetValue(robot.Uid, out order))
            {
                order = new RobotOrder();
                robots.Orders[robot.Uid] = order;
            }
            if (robot.HP <= 0 && battle.Mode == MatchMode.TianTiMatch)
            {
                reviveInLadder(server, battle, robot, order);
            }
            Fighter target = null;
            lock (battle.Lock)
            {
                if (robot.HP > 0)
                {
                    target = battle.Fighters
                        .Where(f => f.Team != robot.Team && f.HP > 0 && f.IsJoined)
                        .OrderBy(f => distance(robot.PosX, robot.PosZ, f.PosX, f.PosZ))
                        .FirstOrDefault();
                }
            }
            if (target == null)
            {
                stopAim(server, battle, robot, order);
                stop(server, battle, robot, order);
                return;
            }
            float range = robot.AttackDistance;
            float away = distance(robot.PosX, robot.PosZ, target.PosX, target.PosZ);
            if (order.AimUid != 0 && (order.AimUid != target.Uid || away > range))
            {
                stopAim(server, battle, robot, order);
            }
            if (away > range)
            {
                float keep = range * 0.8f;
                float goalX = target.PosX + (robot.PosX - target.PosX) * keep / away;
                float goalZ = target.PosZ + (robot.PosZ - target.PosZ) * keep / away;
                if (!order.IsMoving || distance(goalX, goalZ, order.GoalX, order.GoalZ) > SettingsOf(server).ReplanDistance)
                {
                    order.IsMoving = true;
                    order.GoalX = goalX;
                    order.GoalZ = goalZ;
                    BattleMessages.SendToAll(server, battle, FID.ScRobotMove, r => r.WriteLong(robot.Uid)
                        .WriteInt((int)(robot.MoveSpeed * 100))
                        .WriteByte(1)
                        .WriteFloat(goalX).WriteFloat(goalZ));
                }
                if (!drive(battle, robot, order, robot.MoveSpeed * seconds))
                {
                    return;
                }
            }
            lock (battle.Lock)
            {
                robot.TurretX = target.PosX;
                robot.TurretZ = target.PosZ;
            }
            stop(server, battle, robot, order);
            if (order.AimUid == 0)
            {
                order.AimUid = target.Uid;
                BattleMessages.SendToAll(server, battle, FID.ScRobotFollowAimTarget, r => r.WriteLong(robot.Uid).WriteLong(target.Uid));
            }
            else
            {
                fire(server, battle, robot, target, order);
            }
        }

        /// <summary>
        /// A robot dead in a ladder battle uses its lives as a player does: once the
        /// alive_time_ladder countdown has run since its death, while it has died fewer times than
        /// the ladder_life_times lives, every player gets ScUserJoinBattle of its tank again, at
        /// full HP where it fell.
        /// </summary>
        private static void reviveInLadder(GameServer server, Battle battle, Fighter robot, RobotOrder order)
        {
            GameData data = new GameData(server.BaseData);
            DateTime now = server.Clock();
            if (order.DeathTime == DateTime.MinValue)
            {
                order.DeathTime = now;
            }
            if ((now - order.DeathTime).TotalMilliseconds < data.ParamInt("alive_time_ladder") || robot.Deaths >= data.ParamInt("ladder_life_times"))
            {
                return;
            }
            order.DeathTime = DateTime.MinValue;
            lock (battle.Lock)
            {
                robot.HP = robot.MaxHP;
            }
            server.Log("battle " + battle.ID + ": " + robot.Uid + " revived after its countdown");
            foreach (ClientSession player in BattleMessages.SessionsOf(server, battle))
            {
                BattleMessages.SendJoin(player, battle, new[] { robot });
            }
        }

        /// <summary>
        /// An aimed robot fires its tank's common attack at its target once the skill's cooldown
        /// (10000 / the tank's p_rpm times skill_CD milliseconds, as the client's common attack
        /// counts it) has passed since its last shot: every player gets
        /// ScUserFire as for a player's shot (the skill's skill_attack_num missiles, each tracking
        /// the target, from the last barrel), and the shell hits the target on the part facing the
        /// robot (BattleFireMessages.Hit). The client ends the robot's aim on its shot, so the
        /// aim (ScRobotFollowAimTarget) is sent again.
        /// </summary>
        private static void fire(GameServer server, Battle battle, Fighter robot, Fighter target, RobotOrder order)
        {
            GameData data = new GameData(server.BaseData);
            t_player_tank_templete tank = data.Tank(robot.TankID);
            int skillID = tank.tank_common_skill;
            t_tank_skill_templete skill = data.Base.t_tank_skill_templete_List.First(s => s.id == skillID);
            int cd = (int)(10000f / tank.p_rpm * skill.skill_CD);
            DateTime now = server.Clock();
            if ((now - order.LastFireTime).TotalMilliseconds < cd)
            {
                return;
            }
            order.LastFireTime = now;
            order.Shots++;
            string shotID = robot.Uid + "_" + order.Shots;
            int freeUses;
            AttackPartMode part;
            lock (battle.Lock)
            {
                robot.SkillUses.TryGetValue(skillID, out freeUses);
                part = partFacing(target, robot.PosX, robot.PosZ);
            }
            BattleMessages.SendToAll(server, battle, FID.ScUserFire, r =>
            {
                r.WriteFloat(robot.PosX).WriteFloat(1).WriteFloat(robot.PosZ)
                    .WriteFloat(target.PosX).WriteFloat(1).WriteFloat(target.PosZ)
                    .WriteByte(0).WriteInt(skillID).WriteString(shotID).WriteLong(robot.Uid).WriteByte((byte)skill.skill_attack_num);
                for (int i = 0; i < skill.skill_attack_num; i++)
                {
                    r.WriteByte(1).WriteLong(target.Uid).WriteByte(0).WriteByte(0).WriteByte(100).WriteByte(0);
                }
                r.WriteInt(freeUses).WriteInt(0);
            });
            BattleFireMessages.Hit(server, battle, robot, shotID, skillID, new List<KeyValuePair<Fighter, AttackPartMode>>
            {
                new KeyValuePair<Fighter, AttackPartMode>(target, part),
            });
            if (target.HP > 0)
            {
                BattleMessages.SendToAll(server, battle, FID.ScRobotFollowAimTarget, r => r.WriteLong(robot.Uid).WriteLong(target.Uid));
            }
        }

        /// <summary>The part of the tank a shot from (x, z) hits: the front within 45 degrees of its hull's facing, the back within 45 of behind, else the side.</summary>
        private static AttackPartMode partFacing(Fighter tank, float x, float z)
        {
            float away = distance(tank.PosX, tank.PosZ, x, z);
            float ahead = distance(tank.PosX, tank.PosZ, tank.BottomX, tank.BottomZ);
            if (away == 0 || ahead == 0)
            {
                return AttackPartMode.Front;
            }
            float cos = ((x - tank.PosX) * (tank.BottomX - tank.PosX) + (z - tank.PosZ) * (tank.BottomZ - tank.PosZ)) / (away * ahead);
            return cos >= 0.7071f ? AttackPartMode.Front : cos <= -0.7071f ? AttackPartMode.Back : AttackPartMode.Side;
        }

        /// <summary>Moves the robot's kept place by the step toward its goal, facing it; true once there.</summary>
        private static bool drive(Battle battle, Fighter robot, RobotOrder order, float step)
        {
            lock (battle.Lock)
            {
                float left = distance(robot.PosX, robot.PosZ, order.GoalX, order.GoalZ);
                if (left == 0)
                {
                    return true;
                }
                float dirX = (order.GoalX - robot.PosX) / left;
                float dirZ = (order.GoalZ - robot.PosZ) / left;
                bool isThere = left <= step;
                robot.PosX = isThere ? order.GoalX : robot.PosX + dirX * step;
                robot.PosZ = isThere ? order.GoalZ : robot.PosZ + dirZ * step;
                robot.BottomX = robot.PosX + dirX * 1000;
                robot.BottomZ = robot.PosZ + dirZ * 1000;
                robot.ActionMode = (byte)TankActionMode.Mode1_Forward;
                return isThere;
            }
        }

        /// <summary>A driving robot stops: ScRobotStopMove with its place, hull and turret forward points.</summary>
        private static void stop(GameServer server, Battle battle, Fighter robot, RobotOrder order)
        {
            if (!order.IsMoving)
            {
                return;
            }
            order.IsMoving = false;
            lock (battle.Lock)
            {
                robot.ActionMode = (byte)TankActionMode.Mode1_Stop;
            }
            BattleMessages.SendToAll(server, battle, FID.ScRobotStopMove, r => r.WriteLong(robot.Uid)
                .WriteFloat(robot.PosX).WriteFloat(robot.PosZ)
                .WriteFloat(robot.BottomX).WriteFloat(robot.BottomZ)
                .WriteFloat(robot.TurretX).WriteFloat(robot.TurretZ));
        }

        private static void stopAim(GameServer server, Battle battle, Fighter robot, RobotOrder order)
        {
            if (order.AimUid == 0)
            {
                return;
            }
            order.AimUid = 0;
            BattleMessages.SendToAll(server, battle, FID.ScRobotStopFollowAimTarget, r => r.WriteLong(robot.Uid));
        }

        /// <summary>ScShowRobotPos: the living robots' server places.</summary>
        private static void sendRobotPos(GameServer server, Battle battle, List<Fighter> fighters)
        {
            BattleMessages.SendToAll(server, battle, FID.ScShowRobotPos, r =>
            {
                r.WriteInt(fighters.Count);
                foreach (Fighter robot in fighters)
                {
                    r.WriteLong(robot.Uid).WriteFloat(robot.PosX).WriteFloat(robot.PosZ);
                }
            });
        }

        private static float distance(float x1, float z1, float x2, float z2)
        {
            return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (z1 - z2) * (z1 - z2));
        }

        /// <summary>
        /// Guard Glory's start: a join of the day counted for each player (Account.GuardGloryJoinsUsed),
        /// the base (on the map's flag place, side 1) inserted and joined, the
        /// waves planned (wave N brings N monsters, plus one a difficulty above Simple, of the
        /// enabled tanks in turn), their times sent, and the first wave's monsters announced.
        /// </summary>
        private static void beginGuardGlory(GameServer server, Battle battle, BattleRobots robots)
        {
            GameData data = new GameData(server.BaseData);
            t_map_templete map = data.Base.t_map_templete_List.First(m => m.id == battle.MapID);
            List<t_player_tank_templete> tanks = data.Base.t_player_tank_templete_List.Where(t => t.enabled == 1).ToList();
            int[] waveSeconds = SettingsOf(server).WaveSeconds;
            int extra = Math.Max(0, (int)battle.Difficulty - (int)PVEDifficultyLevel.Simple);
            for (int wave = 1; wave <= waveSeconds.Length; wave++)
            {
                for (int i = 0; i < wave + extra; i++)
                {
                    robots.Waves.Add(new WaveMonster { Wave = wave, Tank = tanks[(wave + i) % tanks.Count] });
                }
            }
            Fighter defenseBase = new Fighter
            {
                Uid = nextRobotID(server),
                Name = "基地",
                TankID = tanks[0].id,
                ResID = tanks[0].res_id,
                Team = 1,
                HP = DefenseBaseHP,
                MaxHP = DefenseBaseHP,
                PosX = map.flag_position_x,
                PosZ = map.flag_position_z,
                BottomX = map.flag_position_x,
                BottomZ = map.flag_position_z + 1000,
                TurretX = map.flag_position_x,
                TurretZ = map.flag_position_z + 1000,
                IsLoaded = true,
                IsJoined = true,
            };
            robots.DefenseBaseUid = defenseBase.Uid;
            lock (battle.Lock)
            {
                battle.Players.ForEach(f => f.Account.GuardGloryJoinsUsed++);
                battle.Fighters.Add(defenseBase);
            }
            insertAndJoin(server, battle, new List<Fighter> { defenseBase }, PlayerType.DefenseBase);
            BattleMessages.SendToAll(server, battle, FID.ScDefenseWaveTimeInfo, r =>
            {
                r.WriteInt(waveSeconds.Length);
                for (int i = 0; i < waveSeconds.Length; i++)
                {
                    r.WriteInt(i + 1).WriteInt(waveSeconds[i]);
                }
            });
            announceWave(server, battle, robots, 1);
            server.Log("battle " + battle.ID + ": defense base " + defenseBase.Uid + ", " + waveSeconds.Length + " waves of " + robots.Waves.Count + " monsters");
        }

        /// <summary>ScDefenseWaveWillComming: the monsters of a wave, ahead of it (for preloading).</summary>
        private static void announceWave(GameServer server, Battle battle, BattleRobots robots, int wave)
        {
            List<WaveMonster> monsters = robots.Waves.Where(m => m.Wave == wave).ToList();
            if (monsters.Count == 0)
            {
                return;
            }
            BattleMessages.SendToAll(server, battle, FID.ScDefenseWaveWillComming, r =>
            {
                r.WriteInt(monsters.Count);
                foreach (WaveMonster monster in monsters)
                {
                    r.WriteInt(monster.Tank.id).WriteInt(monster.Tank.res_id).WriteString(monsterName(monster))
                        .WriteInt(battle.Fighters.Where(f => !f.IsRobot).Select(f => f.Level).DefaultIfEmpty(1).Max())
                        .WriteInt(0)
                        .WriteByte(2)
                        .WriteByte((byte)PlayerType.Monster)
                        .WriteInt(monster.Wave)
                        .WriteByte(0)
                        .WriteByte(0);
                }
            });
        }

        private static string monsterName(WaveMonster monster)
        {
            return "怪物" + monster.Tank.name;
        }

        /// <summary>
        /// The waves whose time has come: their monsters (side 2, along the map's south edge,
        /// facing north) are inserted and joined, and the next wave is announced.
        /// </summary>
        private static void checkWaves(GameServer server, Battle battle, BattleRobots robots)
        {
            int[] waveSeconds = SettingsOf(server).WaveSeconds;
            double seconds = (server.Clock() - robots.StartTime).TotalSeconds;
            while (robots.WavesCome < waveSeconds.Length && seconds >= waveSeconds[robots.WavesCome])
            {
                robots.WavesCome++;
                int wave = robots.WavesCome;
                GameData data = new GameData(server.BaseData);
                t_map_templete map = data.Base.t_map_templete_List.First(m => m.id == battle.MapID);
                int level = battle.Fighters.Where(f => !f.IsRobot).Select(f => f.Level).DefaultIfEmpty(1).Max();
                List<Fighter> monsters = new List<Fighter>();
                int place = 0;
                foreach (WaveMonster planned in robots.Waves.Where(m => m.Wave == wave))
                {
                    float x = map.top_left_posx + map.map_width / 2f + (place % 2 == 0 ? 1 : -1) * ((place + 1) / 2) * 12;
                    float z = map.top_left_posy - map.map_height + 20;
                    Fighter monster = new Fighter
                    {
                        Uid = nextRobotID(server),
                        Name = monsterName(planned),
                        Level = level,
                        TankID = planned.Tank.id,
                        ResID = planned.Tank.res_id,
                        Team = 2,
                        HP = planned.Tank.p_hp,
                        MaxHP = planned.Tank.p_hp,
                        MoveSpeed = planned.Tank.p_movement / 100f,
                        AttackDistance = planned.Tank.p_distance3,
                        PosX = x,
                        PosZ = z,
                        BottomX = x,
                        BottomZ = z + 1000,
                        TurretX = x,
                        TurretZ = z + 1000,
                        IsLoaded = true,
                        IsJoined = true,
                    };
                    monsters.Add(monster);
                    place++;
                }
                lock (battle.Lock)
                {
                    battle.Fighters.AddRange(monsters);
                    monsters.ForEach(m => robots.Monsters[m.Uid] = wave);
                }
                insertAndJoin(server, battle, monsters, PlayerType.Monster);
                server.Log("battle " + battle.ID + ": wave " + wave + " of " + monsters.Count + " monsters");
                announceWave(server, battle, robots, wave + 1);
            }
        }

        /// <summary>ScInsertAIPlayer of each fighter (of that type), then ScUserJoinBattle of them all, to every player.</summary>
        private static void insertAndJoin(GameServer server, Battle battle, List<Fighter> fighters, PlayerType type)
        {
            foreach (Fighter fighter in fighters)
            {
                BattleMessages.SendToAll(server, battle, FID.ScInsertAIPlayer, r =>
                {
                    r.WriteInt(battle.MapID).WriteInt(battle.ID)
                        .WriteLong(fighter.Uid).WriteInt(fighter.TankID).WriteInt(fighter.ResID).WriteString(fighter.Name).WriteInt(fighter.Level)
                        .WriteInt(0)
                        .WriteByte((byte)type)
                        .WriteByte(fighter.Team)
                        .WriteInt(0);
                    BattleMessages.WriteSkills(r, fighter);
                    r.WriteByte(0);
                });
            }
            foreach (ClientSession session in BattleMessages.SessionsOf(server, battle))
            {
                BattleMessages.SendJoin(session, battle, fighters);
            }
        }

        private static long nextRobotID(GameServer server)
        {
            RoomList list = RoomMessages.RoomsOf(server);
            lock (list.Lock)
            {
                return list.NextRobotID++;
            }
        }

        /// <summary>
        /// A Guard Glory monster killed (the hits' kill calls it; the fighters' kill and death
        /// counts are the kill's): it counts for its killer's monster kills, whose account gets
        /// MonsterCoin times the monster's wave (ScUpdateAttribute), and every player gets
        /// ScBattleKillMonsterRank with that award. False when it is no monster of the battle.
        /// </summary>
        public static bool KillMonster(GameServer server, Battle battle, long killerUid, long deadUid)
        {
            BattleRobots robots = RobotsOf(battle);
            Fighter dead = battle.Find(deadUid);
            Fighter killer = battle.Find(killerUid);
            int wave;
            lock (battle.Lock)
            {
                if (dead == null || killer == null || !robots.Monsters.TryGetValue(deadUid, out wave))
                {
                    return false;
                }
                dead.HP = 0;
                robots.MonsterKills[killerUid] = (robots.MonsterKills.TryGetValue(killerUid, out int kills) ? kills : 0) + 1;
                robots.KillCoins[killerUid] = (robots.KillCoins.TryGetValue(killerUid, out int coins) ? coins : 0) + MonsterCoin * wave;
            }
            int coin = MonsterCoin * wave;
            if (killer.Account != null)
            {
                killer.Account.Coin += coin;
                ClientSession session = server.OnlineSessions.FirstOrDefault(s => s.Account == killer.Account);
                if (session != null)
                {
                    PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin);
                }
            }
            BattleMessages.SendToAll(server, battle, FID.ScBattleKillMonsterRank, r => r.WriteInt(1)
                .WriteLong(killerUid)
                .WriteLong(deadUid)
                .WriteInt(1)
                .WriteByte((byte)FighterAwardType.Props).WriteInt((int)FighterPropsType.Coin).WriteInt(coin));
            server.Log("battle " + battle.ID + ": " + killerUid + " killed monster " + deadUid + " of wave " + wave);
            checkGuardGloryEnd(server, battle, robots);
            return true;
        }

        /// <summary>
        /// Ends a Guard Glory battle that is decided: lost once the base is destroyed; won once the
        /// last wave has come and its monsters are all dead, or when the time runs out with the
        /// base standing. True when it ended.
        /// </summary>
        private static bool checkGuardGloryEnd(GameServer server, Battle battle, BattleRobots robots)
        {
            BattleAwardsResultType result;
            lock (battle.Lock)
            {
                Fighter defenseBase = battle.Fighters.FirstOrDefault(f => f.Uid == robots.DefenseBaseUid);
                bool isCleared = robots.WavesCome == SettingsOf(server).WaveSeconds.Length
                    && battle.Fighters.All(f => !robots.Monsters.ContainsKey(f.Uid) || f.HP <= 0);
                if (battle.IsEnded || defenseBase == null)
                {
                    return false;
                }
                if (defenseBase.HP <= 0)
                {
                    result = BattleAwardsResultType.Failure;
                }
                else if (isCleared || server.Clock() >= battle.EndTime)
                {
                    result = BattleAwardsResultType.Victory;
                }
                else
                {
                    return false;
                }
                battle.IsEnded = true;
            }
            endGuardGlory(server, battle, robots, result);
            return true;
        }

        /// <summary>
        /// ScApplyExitGame BattleFinishedQuit, ScBattleEndRank (side 1 the winner on a win, else the
        /// monsters' side 2; the record window's rows) and ScBattleGuardEndRank to each player: WaveCoin for each wave the base held (all waves
        /// come on a win, the waves before the last come on a loss) given as the normal coins, the
        /// coins of its monster kills as the battle's, its kills, deaths, damage taken and done (as
        /// the record's rows).
        /// </summary>
        private static void endGuardGlory(GameServer server, Battle battle, BattleRobots robots, BattleAwardsResultType result)
        {
            int wavesHeld = result == BattleAwardsResultType.Victory ? robots.WavesCome : Math.Max(0, robots.WavesCome - 1);
            int waveCoin = WaveCoin * wavesHeld;
            server.Log("battle " + battle.ID + ": guard glory " + result + " after " + wavesHeld + " waves");
            foreach (ClientSession session in BattleMessages.SessionsOf(server, battle))
            {
                Fighter fighter = battle.Find(session.UserID);
                int kills = robots.MonsterKills.TryGetValue(fighter.Uid, out int k) ? k : 0;
                int killCoin = robots.KillCoins.TryGetValue(fighter.Uid, out int c) ? c : 0;
                session.Account.Coin += waveCoin;
                session.Send(FID.ScApplyExitGame, session.Reply().WriteLong(fighter.Uid).WriteByte((byte)ScApplyExitGame.GameExitMode.BattleFinishedQuit));
                ReplyWriter endRank = session.Reply().WriteInt(1).WriteByte((byte)MatchMode.GuardGlory).WriteByte((byte)(result == BattleAwardsResultType.Victory ? 1 : 2));
                BattleFireMessages.WriteRecord(endRank, battle);
                session.Send(FID.ScBattleEndRank, endRank);
                session.Send(FID.ScBattleGuardEndRank, session.Reply()
                    .WriteInt(1)
                    .WriteByte((byte)MatchMode.GuardGlory)
                    .WriteByte((byte)result)
                    .WriteInt(0).WriteInt(waveCoin)
                    .WriteInt(0).WriteInt(0)
                    .WriteInt(1).WriteByte((byte)FighterPropsType.Coin).WriteInt(killCoin)
                    .WriteInt(0)
                    .WriteInt(kills).WriteInt(fighter.Deaths).WriteInt(fighter.HurtTaken).WriteInt(fighter.HurtDone));
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin);
                RewardMessages.CountBattleEnd(server, session.Account, result == BattleAwardsResultType.Victory);
            }
        }
    }
}
