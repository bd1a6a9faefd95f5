// The battle's scene: the destructible items its map stands (data/SceneItems.txt; listed in
// ScTeamMatchComplete, broken by a shell: CsHitItem answered with ScHitItem and the items left,
// ScGetBattleSceneItems; an exploding item's blast, CsItemExplode, hurting the tanks it reaches
// with ScUserHit) and the flag of a capture-the-flag battle (CsOccupyStateChanged: the sides'
// occupation progress kept over time and pushed as ScOccupyStateChanged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.Model;

namespace GameServerStandIn
{
    /// <summary>One side's hold on the flag: its progress (ms held) and since when it holds it alone.</summary>
    public class FlagSide
    {
        public byte Team;
        public OccupyState State;
        public int Progress;
        public DateTime Since;
    }

    /// <summary>A battle's scene: the items standing, the explosions set off, the tanks in the flag area and the sides' holds.</summary>
    public class BattleScene
    {
        public List<int> Items = new List<int>();
        /// <summary>The exploding items broken, each with the tank whose shell broke it (its blast not reported yet).</summary>
        public Dictionary<int, long> Explosions = new Dictionary<int, long>();
        public HashSet<long> InFlagArea = new HashSet<long>();
        public FlagSide[] Sides = { new FlagSide { Team = 1 }, new FlagSide { Team = 2 } };
        public Timer FlagTimer;
    }

    public static class BattleSceneMessages
    {
        /// <summary>The hurt of an exploding item's blast at its centre, when the game parameter has none.</summary>
        public const int ExplodeHurt = 600;

        private static readonly ConditionalWeakTable<Battle, BattleScene> _scenes = new ConditionalWeakTable<Battle, BattleScene>();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsHitItem, hitItem);
            table.Add(FID.CsItemExplode, itemExplode);
            table.Add(FID.CsOccupyStateChanged, occupyStateChanged);
        }

        public static BattleScene SceneOf(Battle battle)
        {
            return _scenes.GetValue(battle, b => new BattleScene());
        }

        /// <summary>
        /// The items of a map (data/SceneItems.txt: map id, then the placed items' ids), those the
        /// base data places.
        /// </summary>
        public static List<int> MapItems(GameServer server, int mapID)
        {
            string path = Path.Combine(server.DataFolder, "SceneItems.txt");
            List<int> items = new List<int>();
            if (!File.Exists(path))
            {
                return items;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] cells = line.Split('\t');
                if (line.StartsWith("#") || cells.Length < 2 || int.Parse(cells[0], CultureInfo.InvariantCulture) != mapID)
                {
                    continue;
                }
                items.AddRange(cells[1].Split(',').Select(int.Parse).Where(id => server.BaseData.t_scence_item_details_templete_List.Any(d => d.id == id)));
            }
            return items;
        }

        /// <summary>
        /// The battle's items, as ScTeamMatchComplete lists them last (a count, then the ids); asked
        /// first, the battle stands its map's items.
        /// </summary>
        public static void WriteSceneItems(ReplyWriter reply, GameServer server, Battle battle)
        {
            BattleScene scene;
            lock (battle.Lock)
            {
                if (!_scenes.TryGetValue(battle, out scene))
                {
                    scene = SceneOf(battle);
                    scene.Items.AddRange(MapItems(server, battle.MapID));
                }
                reply.WriteByte((byte)scene.Items.Count);
                scene.Items.ForEach(id => reply.WriteInt(id));
            }
        }

        /// <summary>The kind of a placed item (t_scence_item_templete of its details row).</summary>
        private static t_scence_item_templete itemKind(GameServer server, int itemID)
        {
            t_scence_item_details_templete details = server.BaseData.t_scence_item_details_templete_List.First(d => d.id == itemID);
            return server.BaseData.t_scence_item_templete_List.First(t => t.id == details.type_id);
        }

        /// <summary>
        /// Body: the shot's id, the item. A shell of the player broke an item still standing: every
        /// player gets ScHitItem (item, shooter) and the items left (ScGetBattleSceneItems); an
        /// exploding item waits for the shooter's report of its blast. Sent under the battle's lock,
        /// as the scene's other pushes, so they go out in the order the server made them.
        /// </summary>
        private static void hitItem(ClientSession session, RequestReader request)
        {
            request.ReadString();
            int itemID = request.ReadInt();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            BattleScene scene = SceneOf(battle);
            List<int> left;
            lock (battle.Lock)
            {
                if (!scene.Items.Remove(itemID))
                {
                    session.Server.Log("hit of item " + itemID + " refused: not standing in battle " + battle.ID);
                    return;
                }
                if (itemKind(session.Server, itemID).type == (int)SceneItemType.CrackExplode)
                {
                    scene.Explosions[itemID] = session.UserID;
                }
                left = scene.Items.ToList();
                session.Server.Log("battle " + battle.ID + ": item " + itemID + " broken by " + session.UserID);
                BattleMessages.SendToAll(session.Server, battle, FID.ScHitItem, r => r.WriteInt(itemID).WriteLong(session.UserID));
                BattleMessages.SendToAll(session.Server, battle, FID.ScGetBattleSceneItems, r =>
                {
                    r.WriteByte((byte)left.Count);
                    left.ForEach(id => r.WriteInt(id));
                });
            }
        }

        /// <summary>
        /// Body: the item, a count, then per tank its id, the part nearest and its distance. The blast
        /// of an item the player's shell broke hurts each tank of the battle within the item's radius,
        /// less the farther it is (scene_item_explode_hurt at the centre); every player gets
        /// ScUserHit, and the kill (BattleFireMessages.Kill) of a tank it destroys.
        /// </summary>
        private static void itemExplode(ClientSession session, RequestReader request)
        {
            int itemID = request.ReadInt();
            int count = request.ReadInt();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            BattleScene scene = SceneOf(battle);
            long shooter;
            lock (battle.Lock)
            {
                if (!scene.Explosions.TryGetValue(itemID, out shooter) || shooter != session.UserID)
                {
                    session.Server.Log("blast of item " + itemID + " refused: not set off by " + session.UserID);
                    return;
                }
                scene.Explosions.Remove(itemID);
            }
            t_scence_item_templete kind = itemKind(session.Server, itemID);
            int hurtAtCentre = new GameData(session.Server.BaseData).ParamInt("scene_item_explode_hurt");
            hurtAtCentre = hurtAtCentre > 0 ? hurtAtCentre : ExplodeHurt;
            List<Fighter> hurt = new List<Fighter>();
            List<int> hurts = new List<int>();
            List<Fighter> destroyed = new List<Fighter>();
            lock (battle.Lock)
            {
                for (int i = 0; i < count; i++)
                {
                    long uid = request.ReadLong();
                    Fighter fighter = battle.Fighters.FirstOrDefault(f => f.Uid == uid);
                    request.ReadInt();
                    float distance = request.ReadFloat();
                    if (fighter == null || fighter.HP <= 0 || hurt.Contains(fighter) || distance > kind.radius)
                    {
                        continue;
                    }
                    int points = Math.Min(fighter.HP, (int)Math.Round(hurtAtCentre * (1 - distance / kind.radius)));
                    fighter.HP -= points;
                    hurt.Add(fighter);
                    hurts.Add(points);
                    if (fighter.HP == 0)
                    {
                        destroyed.Add(fighter);
                    }
                }
                session.Server.Log("battle " + battle.ID + ": item " + itemID + " exploded, " + hurt.Count + " tanks hurt");
                BattleMessages.SendToAll(session.Server, battle, FID.ScUserHit, r =>
                {
                    r.WriteLong(shooter).WriteInt(hurt.Count);
                    for (int i = 0; i < hurt.Count; i++)
                    {
                        r.WriteLong(hurt[i].Uid).WriteInt(hurt[i].HP).WriteInt(hurts[i]).WriteByte(1);
                    }
                });
            }
            foreach (Fighter fighter in destroyed)
            {
                BattleFireMessages.Kill(session.Server, battle, battle.Find(shooter), fighter);
            }
        }

        /// <summary>
        /// Body: whether the player's tank is in the flag area. The side holding the area alone gains
        /// progress (ms) until it reaches battle_flag_win; a side that stops holding it (left, or
        /// contested) keeps its progress. Every change is pushed to the battle (ScOccupyStateChanged).
        /// </summary>
        private static void occupyStateChanged(ClientSession session, RequestReader request)
        {
            bool isIn = request.ReadBool();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null || battle.Mode != MatchMode.GetFlagMatch)
            {
                return;
            }
            BattleScene scene = SceneOf(battle);
            lock (battle.Lock)
            {
                if (isIn)
                {
                    scene.InFlagArea.Add(session.UserID);
                }
                else
                {
                    scene.InFlagArea.Remove(session.UserID);
                }
            }
            updateFlag(session.Server, battle);
        }

        /// <summary>
        /// The sides' holds recomputed at the server's clock: the side with tanks alive in the area
        /// and no enemy there holds it; its success time is when its progress would reach
        /// battle_flag_win. Pushes the holds when one changed.
        /// </summary>
        private static void updateFlag(GameServer server, Battle battle)
        {
            BattleScene scene = SceneOf(battle);
            int win = new GameData(server.BaseData).ParamInt("battle_flag_win");
            DateTime now = server.Clock();
            bool isChanged = false;
            FlagSide occupier = null;
            lock (battle.Lock)
            {
                List<byte> inArea = battle.Fighters.Where(f => scene.InFlagArea.Contains(f.Uid) && f.HP > 0).Select(f => f.Team).Distinct().ToList();
                foreach (FlagSide side in scene.Sides)
                {
                    if (side.State == OccupyState.OccupySuccess)
                    {
                        continue;
                    }
                    if (side.State == OccupyState.BeginOccupy)
                    {
                        side.Progress = Math.Min(win, side.Progress + (int)(now - side.Since).TotalMilliseconds);
                    }
                    OccupyState state = side.Progress >= win ? OccupyState.OccupySuccess
                        : inArea.Count == 1 && inArea[0] == side.Team ? OccupyState.BeginOccupy
                        : side.State == OccupyState.None ? OccupyState.None : OccupyState.PauseOccupy;
                    isChanged |= state != side.State;
                    occupier = state == OccupyState.OccupySuccess ? side : occupier;
                    side.State = state;
                    side.Since = now;
                }
                FlagSide holder = scene.Sides.FirstOrDefault(s => s.State == OccupyState.BeginOccupy);
                if (scene.FlagTimer != null)
                {
                    scene.FlagTimer.Dispose();
                    scene.FlagTimer = null;
                }
                if (holder != null)
                {
                    scene.FlagTimer = new Timer(state => updateFlag(server, battle), null, TimeSpan.FromMilliseconds(win - holder.Progress), Timeout.InfiniteTimeSpan);
                }
                if (isChanged && !battle.IsEnded)
                {
                    server.Log("battle " + battle.ID + ": flag " + string.Join(", ", scene.Sides.Select(s => s.Team + " " + s.State + " " + s.Progress)));
                    BattleMessages.SendToAll(server, battle, FID.ScOccupyStateChanged, r =>
                    {
                        foreach (FlagSide side in scene.Sides)
                        {
                            DateTime success = side.State == OccupyState.BeginOccupy ? now.AddMilliseconds(win - side.Progress) : now;
                            r.WriteByte(side.Team).WriteByte((byte)side.State).WriteLong(new DateTimeOffset(success).ToUnixTimeMilliseconds()).WriteInt(side.Progress);
                        }
                    });
                }
            }
            if (occupier != null)
            {
                RewardMessages.CountFlagWin(server, battle, occupier.Team);
            }
        }
    }
}
