// Fire and hits in a battle: a shot (CsUserFire) relayed to every player as ScUserFire with the
// shooter's uses left of the skill; the hits its bullets report (CsUserHit) worked out from the
// shooter's tank and skill and the target's armour and sent to all as ScUserHit; a tank brought
// to 0 HP dies (ScUserKill with the kill's honor or score and tips, ScUserDeath, ScKillCount, the
// ladder's lives, and the dead player's record window); skill uses bought in battle for diamonds
// (ScBuyBattleSkillCountComplate); a dead player revived at once for diamonds or for free when its
// countdown runs out (ScUserJoinBattle of its tank again).
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class BattleFireMessages
    {
        /// <summary>ScKillCount's and ScUserKill's success code.</summary>
        private const int Success = 1;

        /// <summary>ScUserHit's hurt type of a plain hit (BloodMessage: 1 plain, 2 critical, 3 healing).</summary>
        private const byte PlainHurt = 1;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsUserFire, fire);
            table.Add(FID.CsUserHit, hit);
            table.Add(FID.CsBuyBattleSkillCount, buySkillCount);
            table.Add(FID.CsRequestRelive, requestRelive);
        }

        /// <summary>
        /// Body: fire position, target position (3 floats each), byte barrel, int skill, string
        /// shot id, long shooter, byte missile count and the missiles (byte aimed, then a long user
        /// or 3 floats, 4 bytes). A live tank fires one of its skills: its common attack any time,
        /// another skill while it has free or bought uses left (one is spent, free ones first).
        /// Every player gets ScUserFire with the same fields and the uses left; refused shots are
        /// only logged.
        /// </summary>
        private static void fire(ClientSession session, RequestReader request)
        {
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            float[] places = new float[6];
            for (int i = 0; i < places.Length; i++)
            {
                places[i] = request.ReadFloat();
            }
            byte barrel = request.ReadByte();
            int skillID = request.ReadInt();
            string shotID = request.ReadString();
            request.ReadLong();
            byte missileCount = request.ReadByte();
            List<byte[]> missiles = new List<byte[]>();
            for (int i = 0; i < missileCount; i++)
            {
                bool isAimed = request.ReadByte() == 1;
                ReplyWriter missile = new ReplyWriter(0).WriteByte((byte)(isAimed ? 1 : 0));
                if (isAimed)
                {
                    missile.WriteLong(request.ReadLong());
                }
                else
                {
                    missile.WriteFloat(request.ReadFloat()).WriteFloat(request.ReadFloat()).WriteFloat(request.ReadFloat());
                }
                missile.WriteByte(request.ReadByte()).WriteByte(request.ReadByte()).WriteByte(request.ReadByte()).WriteByte(request.ReadByte());
                missiles.Add(missile.ToArray().Skip(8).ToArray());
            }
            Fighter fighter = battle.Find(session.UserID);
            GameData data = new GameData(session.Server.BaseData);
            bool isCommon = data.Tank(fighter.TankID).tank_common_skill == skillID;
            int freeUses;
            int paidUses;
            lock (battle.Lock)
            {
                if (fighter.HP <= 0 || !fighter.SkillUses.ContainsKey(skillID))
                {
                    session.Server.Log("fire of " + session.UserID + " refused: " + (fighter.HP <= 0 ? "dead" : "no skill " + skillID));
                    return;
                }
                int paid;
                fighter.PaidSkillUses.TryGetValue(skillID, out paid);
                if (!isCommon && fighter.SkillUses[skillID] <= 0 && paid <= 0)
                {
                    session.Server.Log("fire of " + session.UserID + " refused: no uses left of skill " + skillID);
                    return;
                }
                if (!isCommon && fighter.SkillUses[skillID] > 0)
                {
                    fighter.SkillUses[skillID]--;
                }
                else if (!isCommon)
                {
                    fighter.PaidSkillUses[skillID] = paid - 1;
                }
                fighter.Shots[shotID] = skillID;
                freeUses = fighter.SkillUses[skillID];
                fighter.PaidSkillUses.TryGetValue(skillID, out paidUses);
            }
            BattleMessages.SendToAll(session.Server, battle, FID.ScUserFire, r =>
            {
                foreach (float place in places)
                {
                    r.WriteFloat(place);
                }
                r.WriteByte(barrel).WriteInt(skillID).WriteString(shotID).WriteLong(fighter.Uid).WriteByte((byte)missiles.Count);
                foreach (byte[] missile in missiles)
                {
                    foreach (byte b in missile)
                    {
                        r.WriteByte(b);
                    }
                }
                r.WriteInt(freeUses).WriteInt(paidUses);
            });
        }

        /// <summary>
        /// Body: string shot id, int bullet index, explosion position (3 floats), long shooter, int
        /// count and per target: long user, int part hit (AttackPartMode), float distance. The
        /// targets hit by one of the shooter's shots are worked out by Hit.
        /// </summary>
        private static void hit(ClientSession session, RequestReader request)
        {
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            string shotID = request.ReadString();
            request.ReadInt();
            request.ReadFloat();
            request.ReadFloat();
            request.ReadFloat();
            request.ReadLong();
            int count = request.ReadInt();
            Fighter shooter = battle.Find(session.UserID);
            int skillID;
            if (!shooter.Shots.TryGetValue(shotID, out skillID))
            {
                session.Server.Log("hit of " + session.UserID + " refused: no shot " + shotID);
                return;
            }
            List<KeyValuePair<Fighter, AttackPartMode>> targets = new List<KeyValuePair<Fighter, AttackPartMode>>();
            for (int i = 0; i < count; i++)
            {
                long targetID = request.ReadLong();
                AttackPartMode part = (AttackPartMode)request.ReadInt();
                request.ReadFloat();
                Fighter target = battle.Find(targetID);
                if (target != null)
                {
                    targets.Add(new KeyValuePair<Fighter, AttackPartMode>(target, part));
                }
            }
            Hit(session.Server, battle, shooter, shotID, skillID, targets);
        }

        /// <summary>
        /// A shooter's skill hits these targets (each with the part hit): each live enemy of the
        /// shooter loses the skill's damage plus the shooter's tank attack, less the target's
        /// armour (all of it on the front, half on the side, none on the back), at least 1. Every
        /// player gets ScUserHit with the HPs left; a target brought to 0 dies (Kill). A shot that
        /// hurt counts once in the shooter's hits (HitShots).
        /// </summary>
        public static void Hit(GameServer server, Battle battle, Fighter shooter, string shotID, int skillID, List<KeyValuePair<Fighter, AttackPartMode>> targets)
        {
            GameData data = new GameData(server.BaseData);
            t_tank_skill_templete skill = data.Base.t_tank_skill_templete_List.First(s => s.id == skillID);
            int attack = data.Tank(shooter.TankID).p_attack;
            List<Fighter> hitFighters = new List<Fighter>();
            List<int> hurts = new List<int>();
            foreach (KeyValuePair<Fighter, AttackPartMode> targetPart in targets)
            {
                Fighter target = targetPart.Key;
                AttackPartMode part = targetPart.Value;
                if (target.Team == shooter.Team || hitFighters.Contains(target))
                {
                    continue;
                }
                int armor = data.Tank(target.TankID).p_armor;
                int hurt = Math.Max(1, skill.skill_damage + attack - (part == AttackPartMode.Back ? 0 : part == AttackPartMode.Side ? armor / 2 : armor));
                lock (battle.Lock)
                {
                    if (target.HP <= 0)
                    {
                        continue;
                    }
                    hurt = Math.Min(hurt, target.HP);
                    target.HP -= hurt;
                    target.HurtTaken += hurt;
                    shooter.HurtDone += hurt;
                    shooter.HitShots.Add(shotID);
                }
                hitFighters.Add(target);
                hurts.Add(hurt);
            }
            if (hitFighters.Count == 0)
            {
                return;
            }
            server.Log("battle " + battle.ID + ": " + shooter.Uid + " hit " + string.Join(", ", hitFighters.Select((f, i) => f.Uid + " -" + hurts[i] + " (" + f.HP + " left)")));
            BattleMessages.SendToAll(server, battle, FID.ScUserHit, r =>
            {
                r.WriteLong(shooter.Uid).WriteInt(hitFighters.Count);
                for (int i = 0; i < hitFighters.Count; i++)
                {
                    r.WriteLong(hitFighters[i].Uid).WriteInt(hitFighters[i].HP).WriteInt(hurts[i]).WriteByte(PlainHurt);
                }
            });
            foreach (Fighter target in hitFighters.Where(f => f.HP <= 0))
            {
                Kill(server, battle, shooter, target);
            }
        }

        /// <summary>
        /// A tank destroyed by another: its death and the killer's kill are counted, a player
        /// killer's account gets the kill's honor in a PVP battle (ScUpdateAttribute), every player
        /// gets ScUserKill (the killer with the kill's items, see killItems), then ScUserDeath (in
        /// Guard Glory the client drops a dead monster on its death, and the kill looks the dead
        /// up) and the sides' kills (ScKillCount), a Guard Glory monster pays its killer
        /// (BattleRobotMessages.KillMonster), and the dead player (not a robot) gets its record
        /// window (ScDeathShowRecordWindow) to revive or leave from.
        /// </summary>
        public static void Kill(GameServer server, Battle battle, Fighter killer, Fighter dead)
        {
            int[] sideKills;
            Dictionary<FighterPropsType, int> items;
            lock (battle.Lock)
            {
                items = killItems(new GameData(server.BaseData), battle, killer, dead);
                dead.HP = 0;
                dead.Deaths++;
                dead.KillStreak = 0;
                dead.LastKillerUid = killer.Uid;
                killer.Kills++;
                killer.KillStreak++;
                if (!killer.IsRobot && items.ContainsKey(FighterPropsType.Honor))
                {
                    killer.Account.Honor += items[FighterPropsType.Honor];
                }
                Dictionary<byte, int> kills = BattleEndMessages.SideKills(battle);
                sideKills = new[] { kills.GetValueOrDefault((byte)1), kills.GetValueOrDefault((byte)2) };
            }
            server.Log("battle " + battle.ID + ": " + killer.Uid + " killed " + dead.Uid + ", kills " + sideKills[0] + ":" + sideKills[1]
                + (killer.IsRobot ? string.Empty : ", " + string.Join(", ", items.Select(i => i.Key + " " + i.Value))));
            ClientSession killerSession = killer.IsRobot ? null : server.OnlineSessions.FirstOrDefault(s => s.Account == killer.Account);
            if (killerSession != null)
            {
                killerSession.Send(FID.ScUserKill, writeKill(killerSession.Reply(), killer, dead, items));
                if (items.ContainsKey(FighterPropsType.Honor))
                {
                    PlayerDataMessages.SendAttributeUpdate(killerSession, PlayerAttributeType.Honor);
                }
            }
            BattleMessages.SendToAll(server, battle, FID.ScUserKill, r => writeKill(r, killer, dead, new Dictionary<FighterPropsType, int>()), killerSession == null ? 0 : killer.Uid);
            BattleMessages.SendToAll(server, battle, FID.ScUserDeath, r => r.WriteLong(killer.Uid).WriteLong(dead.Uid));
            BattleMessages.SendToAll(server, battle, FID.ScKillCount, r => r.WriteInt(Success).WriteByte(1).WriteInt(sideKills[0]).WriteByte(2).WriteInt(sideKills[1]));
            SendLadderLives(server, battle);
            BattleRobotMessages.KillMonster(server, battle, killer.Uid, dead.Uid);
            RewardMessages.CountKill(server, killer.Account);
            ClientSession deadSession = dead.IsRobot ? null : server.OnlineSessions.FirstOrDefault(s => s.Account == dead.Account);
            if (deadSession != null)
            {
                ReplyWriter reply = deadSession.Reply().WriteInt(Success).WriteByte((byte)battle.Mode);
                WriteRecord(reply, battle);
                deadSession.Send(FID.ScDeathShowRecordWindow, reply);
            }
        }

        /// <summary>
        /// The items of a kill, before it is counted: the honor (battle_kill_honor) of a PVP battle
        /// or the score (battle_kill_score) of a PVE one, FirstBlood on the battle's first kill,
        /// ContinuousKilling with the killer's kills since its last death from its second on, and
        /// Revenge when the dead was the last to destroy the killer (taken once).
        /// </summary>
        private static Dictionary<FighterPropsType, int> killItems(GameData data, Battle battle, Fighter killer, Fighter dead)
        {
            Dictionary<FighterPropsType, int> items = new Dictionary<FighterPropsType, int>();
            if (battle.PlayMode == PlayModeType.PVPPlayMode)
            {
                items[FighterPropsType.Honor] = data.ParamInt("battle_kill_honor");
            }
            else if (battle.PlayMode == PlayModeType.PVEPlayMode)
            {
                items[FighterPropsType.Score] = data.ParamInt("battle_kill_score");
            }
            if (battle.Fighters.All(f => f.Kills == 0))
            {
                items[FighterPropsType.FirstBlood] = 1;
            }
            if (killer.KillStreak >= 1)
            {
                items[FighterPropsType.ContinuousKilling] = killer.KillStreak + 1;
            }
            if (killer.LastKillerUid == dead.Uid)
            {
                items[FighterPropsType.Revenge] = 1;
                killer.LastKillerUid = 0;
            }
            return items;
        }

        /// <summary>ScUserKill: success, the killer, the dead and the items (type, value, multiple: 10000 is x1).</summary>
        private static ReplyWriter writeKill(ReplyWriter reply, Fighter killer, Fighter dead, Dictionary<FighterPropsType, int> items)
        {
            reply.WriteInt(Success).WriteLong(killer.Uid).WriteLong(dead.Uid).WriteInt(items.Count);
            foreach (KeyValuePair<FighterPropsType, int> item in items)
            {
                reply.WriteByte((byte)item.Key).WriteInt(item.Value).WriteInt(10000);
            }
            return reply;
        }

        /// <summary>
        /// In a ladder battle, every player gets each tank's deaths (ScOnTiantiUserLifeChange, read
        /// by the ladder's panel as: the tank's index in the battle, its team, its deaths), from
        /// which the panel counts each side's lives left.
        /// </summary>
        public static void SendLadderLives(GameServer server, Battle battle)
        {
            if (battle.Mode != MatchMode.TianTiMatch)
            {
                return;
            }
            List<Fighter> fighters;
            lock (battle.Lock)
            {
                fighters = battle.Fighters.ToList();
            }
            BattleMessages.SendToAll(server, battle, FID.ScOnTiantiUserLifeChange, r =>
            {
                r.WriteByte((byte)fighters.Count);
                for (int i = 0; i < fighters.Count; i++)
                {
                    r.WriteByte((byte)i).WriteByte(fighters[i].Team).WriteInt(fighters[i].Deaths);
                }
            });
        }

        /// <summary>
        /// The battle's record as the record windows list it: a count, then each tank by kills; a
        /// dead Guard Glory monster, gone from the client's battle, is not listed.
        /// </summary>
        public static void WriteRecord(ReplyWriter reply, Battle battle)
        {
            List<Fighter> fighters;
            lock (battle.Lock)
            {
                Dictionary<long, int> monsters = BattleRobotMessages.RobotsOf(battle).Monsters;
                fighters = BattleEndMessages.RankOf(battle).Where(f => f.HP > 0 || !monsters.ContainsKey(f.Uid)).ToList();
            }
            BattleEndMessages.WriteRank(reply, fighters);
        }

        /// <summary>
        /// Body: int skill. A tank buys uses of one of its skills (not the common attack) in
        /// battle: the bug_skill_bag_num parameter's uses for the diamonds skill_battle_price asks
        /// for its buy count (its n-th buy in this battle; past the list, the lowest price, as the
        /// buy window shows). Answered with ScBuyBattleSkillCountComplate (skill, uses bought, the
        /// count of the next buy) and the diamonds (ScUpdateAttribute); refused (too few diamonds,
        /// no such skill) only logged.
        /// </summary>
        private static void buySkillCount(ClientSession session, RequestReader request)
        {
            int skillID = request.ReadInt();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            Fighter fighter = battle.Find(session.UserID);
            GameData data = new GameData(session.Server.BaseData);
            t_tank_skill_templete skill = data.Base.t_tank_skill_templete_List.FirstOrDefault(s => s.id == skillID);
            if (skill == null || !fighter.SkillUses.ContainsKey(skillID) || data.Tank(fighter.TankID).tank_common_skill == skillID)
            {
                session.Server.Log("skill buy of " + session.UserID + " refused: no skill " + skillID);
                return;
            }
            int buyCount = fighter.SkillBuys + 1;
            int price = skillPrice(skill, buyCount);
            int uses = data.ParamInt("bug_skill_bag_num");
            Account account = session.Account;
            if (account.Diamond < price)
            {
                session.Server.Log("skill buy of " + session.UserID + " refused: " + account.Diamond + " diamonds, price " + price);
                return;
            }
            account.Diamond -= price;
            lock (battle.Lock)
            {
                fighter.SkillBuys = buyCount;
                int paid;
                fighter.PaidSkillUses.TryGetValue(skillID, out paid);
                fighter.PaidSkillUses[skillID] = paid + uses;
            }
            session.Server.Log("battle " + battle.ID + ": " + session.UserID + " bought " + uses + " uses of skill " + skillID + " for " + price + " diamonds");
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            session.Send(FID.ScBuyBattleSkillCount, session.Reply().WriteInt(skillID).WriteByte((byte)uses).WriteInt(buyCount + 1));
        }

        /// <summary>The price of a skill's n-th buy: its skill_battle_price entry, past the list the lowest.</summary>
        private static int skillPrice(t_tank_skill_templete skill, int buyCount)
        {
            List<int[]> prices = skill.skill_battle_price.Split('|').Select(p => p.Split(',').Select(int.Parse).ToArray()).ToList();
            int[] price = prices.FirstOrDefault(p => p[0] == buyCount);
            return price != null ? price[1] : prices.Min(p => p[1]);
        }

        /// <summary>
        /// Body: bool immediately. A dead player revives at once for the alive_diamond
        /// parameter's diamonds (ScUpdateAttribute), or for free when its death screen's
        /// countdown ran out (false; in the ladder only while it has died fewer times than the
        /// ladder_life_times lives, after which it may only watch); every player then gets
        /// ScUserJoinBattle of its tank again, at full HP where it fell. Refused (alive, too few
        /// diamonds, no lives left) only logged.
        /// </summary>
        private static void requestRelive(ClientSession session, RequestReader request)
        {
            bool isImmediately = request.ReadBool();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            Fighter fighter = battle.Find(session.UserID);
            GameData data = new GameData(session.Server.BaseData);
            if (fighter.HP > 0)
            {
                session.Server.Log("relive of " + session.UserID + " refused: alive");
                return;
            }
            if (!isImmediately && battle.Mode == MatchMode.TianTiMatch && fighter.Deaths >= data.ParamInt("ladder_life_times"))
            {
                session.Server.Log("relive of " + session.UserID + " refused: no lives left");
                return;
            }
            int price = isImmediately ? data.ParamInt("alive_diamond") : 0;
            Account account = session.Account;
            if (account.Diamond < price)
            {
                session.Server.Log("relive of " + session.UserID + " refused: " + account.Diamond + " diamonds, price " + price);
                return;
            }
            account.Diamond -= price;
            lock (battle.Lock)
            {
                fighter.HP = fighter.MaxHP;
            }
            session.Server.Log("battle " + battle.ID + ": " + session.UserID + " revived" + (isImmediately ? " for " + price + " diamonds" : " after its countdown"));
            if (isImmediately)
            {
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            }
            foreach (ClientSession player in BattleMessages.SessionsOf(session.Server, battle))
            {
                BattleMessages.SendJoin(player, battle, new[] { fighter });
            }
        }
    }
}
