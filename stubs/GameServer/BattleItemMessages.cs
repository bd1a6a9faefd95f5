// Items in battle: the props a player equipped in the lobby used (UseDaoJv answered by ScUseDaoJv,
// ScPlayUseEffect to the others), the buffs props and drops give (ScUserGetBuff with the stats
// they change as ScUpdateFighterInfo, ScRemoveBuff and the stats back once they run out), the
// items the server drops by parachute near a tank on a timer (ScSystemDropProp), picked up
// (PickUPProp answered by ScPickUPPropReturn, ScDeleteDropProp to all) and the N2O boost used
// (UseDropProp answered by ScUseDropPropReturn, refused while its cooldown runs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.Model;

namespace GameServerStandIn
{
    /// <summary>What a fighter has of the battle's items: props used, cooldowns, buffs, N2O boosts.</summary>
    public class FighterItems
    {
        /// <summary>The uses of each prop in this battle.</summary>
        public Dictionary<int, int> PropUses = new Dictionary<int, int>();

        /// <summary>When each prop's cooldown (its skill's skill_CD) ends.</summary>
        public Dictionary<int, DateTime> PropReadyTimes = new Dictionary<int, DateTime>();

        /// <summary>The buffs on the fighter and when each ends.</summary>
        public Dictionary<int, DateTime> Buffs = new Dictionary<int, DateTime>();

        /// <summary>N2O boosts left (null: the N2O_num a battle starts with).</summary>
        public int? N2OCount;

        /// <summary>When the N2O boost's cooldown (its buff's time) ends.</summary>
        public DateTime N2OReadyTime;
    }

    /// <summary>What a battle has of items: the drops lying on its map and its drop timer.</summary>
    public class BattleItems
    {
        public List<DroppedItem> Drops = new List<DroppedItem>();
        public long LastDropID;
        public int DropCount;
        public Timer DropTimer;

        /// <summary>The timers that end the buffs (kept so they run).</summary>
        public List<Timer> BuffTimers = new List<Timer>();
    }

    /// <summary>An item dropped on a battle's map: its drop template (t_drop_res_templete id, the item's id) and place.</summary>
    public class DroppedItem
    {
        public long DropID;
        public int TemplateID;
        public float X, Z;
    }

    /// <summary>The drop settings of one server.</summary>
    public class DropSettings
    {
        /// <summary>Seconds between two drops of a battle, from the moment all its players joined.</summary>
        public double DropSeconds = 30;

        /// <summary>How far (in x) from the tank it falls near an item is dropped.</summary>
        public float DropDistance = 8;
    }

    public static class BattleItemMessages
    {
        /// <summary>Error codes of ScUseDaoJv (the client logs them).</summary>
        public const int ErrorNoBattle = 6200;
        public const int ErrorDead = 6201;
        public const int ErrorNotEquipped = 6202;
        public const int ErrorNoneLeft = 6203;
        public const int ErrorInCD = 6204;

        private static readonly ConditionalWeakTable<GameServer, DropSettings> _settings = new ConditionalWeakTable<GameServer, DropSettings>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsUseDaoJv, useProp);
            table.Add(FID.CsPickUpProp, pickUp);
            table.Add(FID.CsUseDropProp, useDropProp);
        }

        public static DropSettings SettingsOf(GameServer server)
        {
            return _settings.GetValue(server, s => new DropSettings());
        }

        /// <summary>Starts the battle's drops, once all its players joined: one every DropSeconds.</summary>
        public static void StartDrops(GameServer server, Battle battle)
        {
            TimeSpan period = TimeSpan.FromSeconds(SettingsOf(server).DropSeconds);
            battle.Items.DropTimer = new Timer(state => drop(server, battle), null, period, period);
        }

        /// <summary>
        /// Drops the next item (the drop templates in turn) by parachute near the next living
        /// player's tank (players in turn), to every player of the battle.
        /// </summary>
        private static void drop(GameServer server, Battle battle)
        {
            t_drop_res_templete[] templates = server.BaseData.t_drop_res_templete_List;
            List<Fighter> players = battle.Players.Where(f => f.HP > 0).ToList();
            if (battle.IsEnded || BattleMessages.SessionsOf(server, battle).Count == 0)
            {
                battle.Items.DropTimer.Dispose();
                return;
            }
            if (templates == null || templates.Length == 0 || players.Count == 0)
            {
                return;
            }
            DroppedItem item;
            lock (battle.Lock)
            {
                Fighter near = players[battle.Items.DropCount % players.Count];
                item = new DroppedItem
                {
                    DropID = ++battle.Items.LastDropID,
                    TemplateID = templates[battle.Items.DropCount % templates.Length].id,
                    X = near.PosX + SettingsOf(server).DropDistance,
                    Z = near.PosZ,
                };
                battle.Items.DropCount++;
                battle.Items.Drops.Add(item);
            }
            server.Log("battle " + battle.ID + ": drop " + item.DropID + " of " + item.TemplateID + " at " + item.X + "," + item.Z);
            BattleMessages.SendToAll(server, battle, FID.ScSystemDropProp, r => r
                .WriteByte(1)
                .WriteByte(1)
                .WriteLong(item.DropID)
                .WriteInt(item.TemplateID)
                .WriteFloat(item.X)
                .WriteFloat(item.Z));
        }

        /// <summary>
        /// Body: prop id, target count (int), target uids. A living fighter uses a prop it equipped
        /// and owns, at most propUpper_BaseLimit plus its VIP's item_use_times a battle, not
        /// within its skill's skill_CD: one is taken from the account, ScUseDaoJv answers with the
        /// uses left, the others get ScPlayUseEffect, and the prop's skill heals (medical props:
        /// skill_damage, to the user and its targets) and gives its buffs (a jammer's to its targets only).
        /// </summary>
        private static void useProp(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            int targetCount = request.ReadInt();
            List<long> targetIDs = Enumerable.Range(0, targetCount).Select(i => request.ReadLong()).ToList();
            GameServer server = session.Server;
            Battle battle = BattleOf(session);
            Fighter fighter = battle == null ? null : battle.Find(session.UserID);
            Account account = session.Account;
            GameData data = new GameData(server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == propID);
            t_tank_skill_templete skill = item == null ? null : data.Base.t_tank_skill_templete_List.FirstOrDefault(s => s.id == item.skill);
            DateTime now = server.Clock();
            if (fighter == null || skill == null)
            {
                server.Log("prop " + propID + " of " + session.UserID + " not used: no battle or no skill");
                session.Send(FID.ScUseDaoJv, session.Reply().WriteBool(false).WriteInt(ErrorNoBattle).WriteInt(propID).WriteInt(0));
                return;
            }
            int limit = data.ParamInt("propUpper_BaseLimit") + data.VipTemplate(account.VipTemplateID).item_use_times;
            int error = 0;
            int left;
            lock (battle.Lock)
            {
                int uses = fighter.Items.PropUses.GetValueOrDefault(propID);
                int owned = account.Props.GetValueOrDefault(propID);
                left = Math.Min(owned, limit - uses);
                if (fighter.HP <= 0)
                {
                    error = ErrorDead;
                }
                else if (!account.EquippedProps.ContainsValue(propID))
                {
                    error = ErrorNotEquipped;
                }
                else if (left <= 0)
                {
                    error = ErrorNoneLeft;
                }
                else if (fighter.Items.PropReadyTimes.GetValueOrDefault(propID) > now)
                {
                    error = ErrorInCD;
                }
                else
                {
                    fighter.Items.PropUses[propID] = uses + 1;
                    fighter.Items.PropReadyTimes[propID] = now.AddMilliseconds(skill.skill_CD);
                    PropMessages.SetOwned(account, propID, owned - 1);
                    left--;
                }
            }
            if (error != 0)
            {
                server.Log("prop " + propID + " of " + session.UserID + " not used: error " + error);
                session.Send(FID.ScUseDaoJv, session.Reply().WriteBool(false).WriteInt(error).WriteInt(propID).WriteInt(Math.Max(left, 0)));
                return;
            }
            server.Log("prop " + propID + " used by " + session.UserID + ", " + left + " left");
            session.Send(FID.ScUseDaoJv, session.Reply().WriteBool(true).WriteInt(0).WriteInt(propID).WriteInt(left));
            BattleMessages.SendToAll(server, battle, FID.ScPlayUseEffect, r => r.WriteLong(fighter.Uid).WriteInt(skill.id), fighter.Uid);
            SkillType type = (SkillType)skill.skill_expression_type;
            List<Fighter> targets = new[] { fighter }.Where(f => type != SkillType.Daojv_DianCiGanRaoQi).Concat(targetIDs.Select(battle.Find).Where(f => f != null && f != fighter && f.HP > 0)).ToList();
            if (type == SkillType.Daojv_YiLiaoXiang || type == SkillType.Daojv_YiLiaoGuangZhen)
            {
                heal(server, battle, fighter, targets, skill.skill_damage);
            }
            giveBuffs(server, battle, fighter, targets, skill);
        }

        /// <summary>
        /// Body: drop id. A living fighter picks up an item still lying there: a blood item heals
        /// property_value, an N2O item adds boosts, the others give their skill's buffs. Answered by
        /// ScPickUPPropReturn (the item, the N2O boosts it has, multiple 1; failure 0 alone), and
        /// every player gets ScDeleteDropProp.
        /// </summary>
        private static void pickUp(ClientSession session, RequestReader request)
        {
            long dropID = request.ReadLong();
            GameServer server = session.Server;
            Battle battle = BattleOf(session);
            Fighter fighter = battle == null ? null : battle.Find(session.UserID);
            DroppedItem drop = null;
            if (fighter != null)
            {
                lock (battle.Lock)
                {
                    drop = fighter.HP > 0 ? battle.Items.Drops.FirstOrDefault(d => d.DropID == dropID) : null;
                    battle.Items.Drops.Remove(drop);
                }
            }
            GameData data = new GameData(server.BaseData);
            t_item_templete item = drop == null ? null : data.Base.t_item_templete_List.FirstOrDefault(p => p.id == drop.TemplateID);
            if (item == null)
            {
                server.Log("drop " + dropID + " not picked up by " + session.UserID);
                session.Send(FID.ScPickUPPropReturn, session.Reply().WriteInt(0));
                return;
            }
            server.Log("drop " + dropID + " of " + item.id + " picked up by " + session.UserID);
            if (item.property_type == (int)PropertyType.blood)
            {
                heal(server, battle, fighter, new List<Fighter> { fighter }, item.property_value);
            }
            else if (item.property_type == (int)PropertyType.n2o)
            {
                fighter.Items.N2OCount = n2oCount(data, fighter) + Math.Max(item.property_value, 1);
            }
            else
            {
                giveBuffs(server, battle, fighter, new List<Fighter> { fighter }, data.Base.t_tank_skill_templete_List.FirstOrDefault(s => s.id == item.skill));
            }
            session.Send(FID.ScPickUPPropReturn, session.Reply().WriteInt(1).WriteInt(item.id).WriteByte((byte)n2oCount(data, fighter)).WriteInt(1));
            BattleMessages.SendToAll(server, battle, FID.ScDeleteDropProp, r => r.WriteLong(dropID));
        }

        /// <summary>
        /// Body: item id, target count (byte), target uids. A living fighter with N2O boosts left
        /// uses one, not before the last one's cooldown (its buff's time) ended: it gets the
        /// boost's buffs, and ScUseDropPropReturn answers with the boosts left (failure 0 alone).
        /// </summary>
        private static void useDropProp(ClientSession session, RequestReader request)
        {
            int itemID = request.ReadInt();
            request.ReadByte();
            GameServer server = session.Server;
            Battle battle = BattleOf(session);
            Fighter fighter = battle == null ? null : battle.Find(session.UserID);
            GameData data = new GameData(server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == itemID && p.property_type == (int)PropertyType.n2o);
            t_tank_skill_templete skill = item == null ? null : data.Base.t_tank_skill_templete_List.FirstOrDefault(s => s.id == item.skill);
            DateTime now = server.Clock();
            string refusal = null;
            if (fighter == null || skill == null)
            {
                refusal = "no battle or not an N2O item";
            }
            else
            {
                lock (battle.Lock)
                {
                    if (fighter.HP <= 0)
                    {
                        refusal = "dead";
                    }
                    else if (n2oCount(data, fighter) <= 0)
                    {
                        refusal = "none left";
                    }
                    else if (fighter.Items.N2OReadyTime > now)
                    {
                        refusal = "in cooldown";
                    }
                    else
                    {
                        fighter.Items.N2OCount = n2oCount(data, fighter) - 1;
                        fighter.Items.N2OReadyTime = now.AddMilliseconds(buffsOf(data, skill).Select(b => b.buff_time).DefaultIfEmpty(0).Max());
                    }
                }
            }
            if (refusal != null)
            {
                server.Log("N2O of " + session.UserID + " not used: " + refusal);
                session.Send(FID.ScUseDropPropReturn, session.Reply().WriteInt(0));
                return;
            }
            server.Log("N2O used by " + session.UserID + ", " + fighter.Items.N2OCount + " left");
            session.Send(FID.ScUseDropPropReturn, session.Reply().WriteInt(1).WriteInt(itemID).WriteByte((byte)fighter.Items.N2OCount));
            giveBuffs(server, battle, fighter, new List<Fighter> { fighter }, skill);
        }

        private static Battle BattleOf(ClientSession session)
        {
            return session.Account == null ? null : BattleMessages.BattleOf(session.Server, session.UserID);
        }

        private static int n2oCount(GameData data, Fighter fighter)
        {
            return fighter.Items.N2OCount ?? data.ParamInt("N2O_num");
        }

        /// <summary>The buffs a skill gives (its buff_id list).</summary>
        private static List<t_buff_templete> buffsOf(GameData data, t_tank_skill_templete skill)
        {
            List<int> ids = (skill == null ? string.Empty : skill.buff_id ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            return data.Base.t_buff_templete_List.Where(b => ids.Contains(b.id)).ToList();
        }

        /// <summary>Heals the targets by the amount (up to their full HP); every player gets their new HP.</summary>
        private static void heal(GameServer server, Battle battle, Fighter source, List<Fighter> targets, int amount)
        {
            List<KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>> updates = new List<KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>>();
            lock (battle.Lock)
            {
                foreach (Fighter target in targets)
                {
                    target.HP = Math.Min(target.MaxHP, target.HP + amount);
                    updates.Add(new KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>(target, new Dictionary<FighterPropsType, int> { { FighterPropsType.HPCurrent, target.HP } }));
                }
            }
            sendFighterInfo(server, battle, source, updates);
        }

        /// <summary>
        /// Puts the skill's buffs on the targets until now plus their buff_time: every player gets
        /// ScUserGetBuff and the stats they change; when a buff's time is up (and it was not given
        /// again meanwhile) every player gets ScRemoveBuff and the stats back.
        /// </summary>
        private static void giveBuffs(GameServer server, Battle battle, Fighter source, List<Fighter> targets, t_tank_skill_templete skill)
        {
            GameData data = new GameData(server.BaseData);
            List<t_buff_templete> buffs = buffsOf(data, skill).Where(b => b.buff_time > 0).ToList();
            if (buffs.Count == 0)
            {
                return;
            }
            DateTime end = server.Clock();
            lock (battle.Lock)
            {
                foreach (t_buff_templete buff in buffs)
                {
                    foreach (Fighter target in targets)
                    {
                        target.Items.Buffs[buff.id] = end.AddMilliseconds(buff.buff_time);
                    }
                }
            }
            BattleMessages.SendToAll(server, battle, FID.ScUserGetBuff, r =>
            {
                r.WriteByte((byte)(buffs.Count * targets.Count));
                foreach (t_buff_templete buff in buffs)
                {
                    foreach (Fighter target in targets)
                    {
                        r.WriteLong(source.Uid).WriteLong(target.Uid).WriteInt(buff.id).WriteLong(new DateTimeOffset(end.AddMilliseconds(buff.buff_time)).ToUnixTimeMilliseconds());
                    }
                }
            });
            sendFighterInfo(server, battle, source, targets.Select(t => new KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>(t, stats(data, t, buffs))).ToList());
            foreach (t_buff_templete buff in buffs)
            {
                DateTime buffEnd = end.AddMilliseconds(buff.buff_time);
                lock (battle.Lock)
                {
                    battle.Items.BuffTimers.Add(new Timer(state => endBuff(server, battle, source, targets, buff, buffEnd), null, buff.buff_time, Timeout.Infinite));
                }
            }
        }

        /// <summary>Takes the buff off the targets it still ends on at that time, and sends its removal and their stats.</summary>
        private static void endBuff(GameServer server, Battle battle, Fighter source, List<Fighter> targets, t_buff_templete buff, DateTime end)
        {
            List<Fighter> ended;
            lock (battle.Lock)
            {
                ended = targets.Where(t => t.Items.Buffs.GetValueOrDefault(buff.id) == end).ToList();
                foreach (Fighter target in ended)
                {
                    target.Items.Buffs.Remove(buff.id);
                }
            }
            if (ended.Count == 0 || battle.IsEnded)
            {
                return;
            }
            server.Log("battle " + battle.ID + ": buff " + buff.id + " ended on " + string.Join(",", ended.Select(f => f.Uid)));
            BattleMessages.SendToAll(server, battle, FID.ScRemoveBuff, r =>
            {
                r.WriteByte((byte)ended.Count);
                foreach (Fighter target in ended)
                {
                    r.WriteLong(target.Uid).WriteInt(buff.id);
                }
            });
            GameData data = new GameData(server.BaseData);
            sendFighterInfo(server, battle, source, ended.Select(t => new KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>(t, stats(data, t, new List<t_buff_templete> { buff }))).ToList());
        }

        /// <summary>
        /// The fighter's stats that the buffs change (by buff_type: fire rate, move speed, attack,
        /// crit), from its tank's with every buff it has of that type added (value_type 1 a plain
        /// value, otherwise hundredths of a percent).
        /// </summary>
        private static Dictionary<FighterPropsType, int> stats(GameData data, Fighter fighter, List<t_buff_templete> changed)
        {
            t_player_tank_templete tank = data.Tank(fighter.TankID);
            Dictionary<FighterPropsType, int> values = new Dictionary<FighterPropsType, int>();
            foreach (t_buff_templete buff in changed)
            {
                FighterPropsType type;
                int value;
                switch ((BuffType)buff.buff_type)
                {
                    case BuffType.GongSu:
                        type = FighterPropsType.FireRPM;
                        value = tank.p_rpm;
                        break;
                    case BuffType.YiSu:
                        type = FighterPropsType.MoveSpeed;
                        value = tank.p_movement;
                        break;
                    case BuffType.GongJiLi:
                        type = FighterPropsType.Attack;
                        value = tank.p_attack;
                        break;
                    case BuffType.BaoJi:
                        type = FighterPropsType.CritRate;
                        value = tank.p_crit_value;
                        break;
                    default:
                        continue;
                }
                int baseValue = value;
                foreach (t_buff_templete held in data.Base.t_buff_templete_List.Where(b => b.buff_type == buff.buff_type && fighter.Items.Buffs.ContainsKey(b.id)))
                {
                    value += held.value_type == 1 ? held.buff_value : baseValue * held.buff_value / 10000;
                }
                values[type] = value;
            }
            return values;
        }

        /// <summary>ScUpdateFighterInfo to every player: each fighter's changed stats, from the source.</summary>
        private static void sendFighterInfo(GameServer server, Battle battle, Fighter source, List<KeyValuePair<Fighter, Dictionary<FighterPropsType, int>>> updates)
        {
            updates = updates.Where(u => u.Value.Count > 0).ToList();
            if (updates.Count == 0)
            {
                return;
            }
            BattleMessages.SendToAll(server, battle, FID.ScUpdateFighterInfo, r =>
            {
                r.WriteByte((byte)updates.Count);
                foreach (KeyValuePair<Fighter, Dictionary<FighterPropsType, int>> update in updates)
                {
                    r.WriteLong(update.Key.Uid).WriteByte((byte)update.Value.Count);
                    foreach (KeyValuePair<FighterPropsType, int> stat in update.Value)
                    {
                        r.WriteByte((byte)stat.Key).WriteInt(stat.Value).WriteLong(source.Uid);
                    }
                }
            });
        }
    }
}
