// Tank parts (upgrade for coin, collect when the time is up, quick finish for diamonds) and the
// tank's star-up (evolution) with its part, skill, unlock and money checks.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class TankPartMessages
    {
        /// <summary>Error codes (t_error_code_templete ids) of the part and star-up requests.</summary>
        public const int ErrorPartNotOwned = 140;
        public const int ErrorPartBusy = 141;
        public const int ErrorPartMaxLevel = 142;
        public const int ErrorPlayerLevelTooLow = 143;
        public const int ErrorNotEnoughCoin = 144;
        public const int ErrorPartNotDone = 145;
        public const int ErrorTankNotOwned = 146;
        public const int ErrorTankMaxStar = 147;
        public const int ErrorPartsBelowNeed = 148;
        public const int ErrorSkillsBelowNeed = 149;

        /// <summary>Result code of a done star-up (ScTankEvolution).</summary>
        public const int EvolutionSucceeded = 1;

        /// <summary>
        /// The ends (seconds left) of the quick-finish price bands of the time_diamond_N game
        /// parameters, as the client's GetCostDiamondToEndTime prices them: the first five bands
        /// cost their parameter, a later band runs from the previous parameter to its own.
        /// </summary>
        private static readonly int[] _priceBandEnds = { 60, 120, 180, 240, 300, 600, 1800, 3600, 7200, 14400, 21600, 28800, 43200, 64800, 86400, 129600, 172800, 1728000 };
        private const int FlatPriceBands = 5;

        /// <summary>
        /// How early a collect may come: the client's part timers count whole seconds on a clock
        /// synced to half a heartbeat's round trip, so its countdown can end before the server's.
        /// </summary>
        private const long CollectLeewayMs = 2000;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsUpdateOrReceviceTankPart, optionTankPart);
            table.Add(FID.CsQuicklyComplateTankPart, quicklyComplateTankPart);
            table.Add(FID.CsTankEvolution, tankEvolution);
        }

        /// <summary>
        /// Body: part id (its level's t_tank_part_details_templete id), option (OptionTankPartType).
        /// Update starts the upgrade for the row's cost_cy_coin, ending after its cost_time_seconds;
        /// Get takes a finished upgrade, the part becoming the next level's row. Answers
        /// ScUpdateOrReceviecTankPart (success, option, part id now, next id).
        /// </summary>
        private static void optionTankPart(ClientSession session, RequestReader request)
        {
            int partID = request.ReadInt();
            OptionTankPartType option = (OptionTankPartType)request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int tankID;
            OwnedPart part = findPart(account, partID, out tankID);
            t_tank_part_details_templete next = part == null ? null : nextLevel(data, tankID, partID);
            int error = 0;
            if (part == null)
            {
                error = ErrorPartNotOwned;
            }
            else if (option == OptionTankPartType.Update)
            {
                t_tank_part_details_templete row = data.Base.t_tank_part_details_templete_List.First(p => p.id == partID);
                if (part.State != (int)TankPartStateType.EnableUpdate)
                {
                    error = ErrorPartBusy;
                }
                else if (next == null)
                {
                    error = ErrorPartMaxLevel;
                }
                else if (account.Level < row.req_level_template_id)
                {
                    error = ErrorPlayerLevelTooLow;
                }
                else if (account.Coin < row.cost_cy_coin)
                {
                    error = ErrorNotEnoughCoin;
                }
                else
                {
                    account.Coin -= row.cost_cy_coin;
                    part.State = (int)TankPartStateType.Updating;
                    part.EndTimeMs = nowMs() + row.cost_time_seconds * 1000L;
                }
            }
            else if (option == OptionTankPartType.Get)
            {
                if (part.State != (int)TankPartStateType.Updating || next == null)
                {
                    error = ErrorPartBusy;
                }
                else if (part.EndTimeMs - CollectLeewayMs > nowMs())
                {
                    error = ErrorPartNotDone;
                }
                else
                {
                    finishUpgrade(part, next);
                    RewardMessages.CountPartUpgrade(session);
                }
            }
            else
            {
                error = ErrorPartBusy;
            }
            if (error != 0)
            {
                session.Server.Log("tank part " + partID + " " + option + " refused: error " + error);
            }
            // The tank's new values come before the reply, whose handler shows them.
            if (error == 0 && option == OptionTankPartType.Get)
            {
                PlayerDataMessages.SendTankAttributes(session, data, tankID);
            }
            session.Send(FID.ScUpdateOrReceviecTankPart, session.Reply()
                .WriteBool(error == 0)
                .WriteInt((int)option)
                .WriteInt(partID)
                .WriteInt(next == null ? 0 : next.id));
            if (error == 0 && option == OptionTankPartType.Update)
            {
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin);
            }
        }

        /// <summary>
        /// Body: part id. Ends a running upgrade at once for the diamonds its time left costs (the
        /// time_diamond_N game parameters). Answers ScQuicklyComplateTankPart (success, part id, next id).
        /// </summary>
        private static void quicklyComplateTankPart(ClientSession session, RequestReader request)
        {
            int partID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int tankID;
            OwnedPart part = findPart(account, partID, out tankID);
            t_tank_part_details_templete next = part == null ? null : nextLevel(data, tankID, partID);
            int error = 0;
            int price = 0;
            if (part == null)
            {
                error = ErrorPartNotOwned;
            }
            else if (part.State != (int)TankPartStateType.Updating || next == null)
            {
                error = ErrorPartBusy;
            }
            else
            {
                price = QuickFinishDiamonds(data, (part.EndTimeMs - nowMs()) / 1000.0);
                if (account.Diamond < price)
                {
                    error = LoginMessages.ErrorNotEnoughDiamond;
                }
            }
            if (error == 0)
            {
                account.Diamond -= price;
                finishUpgrade(part, next);
                RewardMessages.CountPartUpgrade(session);
                PlayerDataMessages.SendTankAttributes(session, data, tankID);
            }
            else
            {
                session.Server.Log("tank part " + partID + " quick finish refused: error " + error);
            }
            session.Send(FID.ScQuicklyComplateTankPart, session.Reply()
                .WriteBool(error == 0)
                .WriteInt(partID)
                .WriteInt(next == null ? 0 : next.id));
            if (error == 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            }
        }

        /// <summary>The diamonds that end an upgrade with this many seconds left; 0 when none are left.</summary>
        public static int QuickFinishDiamonds(GameData data, double secondsLeft)
        {
            for (int i = 0; i < _priceBandEnds.Length && secondsLeft > 0; i++)
            {
                if (secondsLeft <= _priceBandEnds[i])
                {
                    int price = data.ParamInt("time_diamond_" + (i + 1));
                    if (i < FlatPriceBands)
                    {
                        return price;
                    }
                    int previous = data.ParamInt("time_diamond_" + i);
                    double span = _priceBandEnds[i] - _priceBandEnds[i - 1];
                    return (int)Math.Round((price - previous) / span * (secondsLeft - _priceBandEnds[i - 1]) + previous);
                }
            }
            return 0;
        }

        /// <summary>
        /// Body: tank template id. Star-up to next_star_id when the parts reach the levels of
        /// starlevel_up_condition and the tank's skills those of starlevel_up_skill_condition; the
        /// next star's coin price when its unlock condition is met, otherwise diamonds (the
        /// buy_tank_diamond of each level still missing plus its diamond price). The new star keeps
        /// the part levels and the skills. Pushes the new tank (ScTankChange, its attributes and
        /// skills), then answers ScTankEvolution (result code, the old tank id).
        /// </summary>
        private static void tankEvolution(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int error = 0;
            t_player_tank_templete tank = account.Tanks.ContainsKey(tankID) ? data.Tank(tankID) : null;
            t_player_tank_templete next = tank == null ? null : data.Base.t_player_tank_templete_List.FirstOrDefault(p => p.id == tank.next_star_id);
            int coin = 0;
            int diamond = 0;
            if (tank == null)
            {
                error = ErrorTankNotOwned;
            }
            else if (next == null)
            {
                error = ErrorTankMaxStar;
            }
            else if (!partsReach(data, account.Tanks[tankID], tank.starlevel_up_condition))
            {
                error = ErrorPartsBelowNeed;
            }
            else if (!skillsReach(data, account.Skills.Where(s => s.TankID == tankID), tank.starlevel_up_skill_condition))
            {
                error = ErrorSkillsBelowNeed;
            }
            else
            {
                t_tank_unlock_templete unlock = data.Base.t_tank_unlock_templete_List.First(p => p.id == next.id);
                if (isUnlocked(account, unlock))
                {
                    coin = next.cost_cy_coin;
                }
                else
                {
                    int needLevel = int.Parse(unlock.unlock_value);
                    diamond = data.Base.t_level_templete_List.Where(p => p.level > account.Level && p.level <= needLevel).Sum(p => p.buy_tank_diamond) + next.cost_cy_diamond;
                }
                if (account.Coin < coin)
                {
                    error = ErrorNotEnoughCoin;
                }
                else if (account.Diamond < diamond)
                {
                    error = LoginMessages.ErrorNotEnoughDiamond;
                }
            }
            if (error != 0)
            {
                session.Server.Log("tank " + tankID + " star-up refused: error " + error);
                session.Send(FID.ScTankEvolution, session.Reply().WriteInt(error));
                return;
            }
            account.Coin -= coin;
            account.Diamond -= diamond;
            evolve(account, data, tankID, next.id);
            PlayerDataMessages.SendTankChange(session, next.id);
            PlayerDataMessages.SendTankAttributes(session, data, next.id);
            PlayerDataMessages.SendTankSkills(session, next.id);
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin, PlayerAttributeType.Diamond);
            session.Send(FID.ScTankEvolution, session.Reply().WriteInt(EvolutionSucceeded).WriteInt(tankID));
        }

        /// <summary>Replaces the tank by its next star, with the same part levels and skills.</summary>
        private static void evolve(Account account, GameData data, int tankID, int nextID)
        {
            List<OwnedPart> parts = account.Tanks[tankID].Select(old =>
            {
                t_tank_part_details_templete row = data.Base.t_tank_part_details_templete_List.First(p => p.id == old.PartID);
                t_tank_part_details_templete same = data.Base.t_tank_part_details_templete_List
                    .Where(p => p.tank_template_id == nextID && p.tank_part_type_id == row.tank_part_type_id && p.level <= row.level)
                    .OrderBy(p => p.level)
                    .Last();
                return new OwnedPart { PartID = same.id, State = old.State, EndTimeMs = old.EndTimeMs };
            }).ToList();
            account.Tanks.Remove(tankID);
            account.Tanks.Add(nextID, parts);
            foreach (OwnedSkill skill in account.Skills.Where(s => s.TankID == tankID))
            {
                skill.TankID = nextID;
            }
            if (account.CurrentTankID == tankID)
            {
                account.CurrentTankID = nextID;
            }
        }

        /// <summary>True when every part type of the "type,level|..." condition is at that level or above.</summary>
        private static bool partsReach(GameData data, List<OwnedPart> parts, string condition)
        {
            List<t_tank_part_details_templete> rows = parts.Select(o => data.Base.t_tank_part_details_templete_List.First(p => p.id == o.PartID)).ToList();
            return pairs(condition).All(need => rows.Any(r => r.tank_part_type_id == need.Key && r.level >= need.Value));
        }

        /// <summary>True when no skill of a group in the "group,level|..." condition is below that level.</summary>
        private static bool skillsReach(GameData data, IEnumerable<OwnedSkill> skills, string condition)
        {
            Dictionary<int, int> needs = pairs(condition).ToDictionary(p => p.Key, p => p.Value);
            foreach (OwnedSkill skill in skills)
            {
                t_tank_skill_templete row = data.Base.t_tank_skill_templete_List.First(p => p.id == skill.SkillID);
                int need;
                if (needs.TryGetValue(row.skill_group, out need) && row.skill_level < need)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The next star's unlock condition, checked as the client's upgrade window checks it.</summary>
        private static bool isUnlocked(Account account, t_tank_unlock_templete unlock)
        {
            switch ((TankUnLockType)unlock.unlock_type)
            {
                case TankUnLockType.LevelUnlock:
                    return account.Level >= int.Parse(unlock.unlock_value);
                case TankUnLockType.TankUnlock:
                    return unlock.unlock_value.Split('|').Any(id => account.Tanks.ContainsKey(int.Parse(id)));
                default:
                    return false;
            }
        }

        private static IEnumerable<KeyValuePair<int, int>> pairs(string text)
        {
            return (text ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(','))
                .Select(p => new KeyValuePair<int, int>(int.Parse(p[0]), int.Parse(p[1])));
        }

        /// <summary>The owned part with this level id, and its tank; null when none.</summary>
        private static OwnedPart findPart(Account account, int partID, out int tankID)
        {
            foreach (KeyValuePair<int, List<OwnedPart>> tank in account.Tanks)
            {
                OwnedPart part = tank.Value.FirstOrDefault(p => p.PartID == partID);
                if (part != null)
                {
                    tankID = tank.Key;
                    return part;
                }
            }
            tankID = 0;
            return null;
        }

        /// <summary>The part's next level row, null at the tank's cap (tank_id_maxlevel) or past the last row.</summary>
        private static t_tank_part_details_templete nextLevel(GameData data, int tankID, int partID)
        {
            t_tank_part_details_templete row = data.Base.t_tank_part_details_templete_List.First(p => p.id == partID);
            t_tank_part_types_templete type = data.Base.t_tank_part_types_templete_List.First(p => p.detail_type_id == row.tank_part_type_id);
            KeyValuePair<int, int> cap = pairs(type.tank_id_maxlevel).FirstOrDefault(p => p.Key == tankID);
            if (row.level >= cap.Value)
            {
                return null;
            }
            return data.Base.t_tank_part_details_templete_List.FirstOrDefault(p => p.tank_template_id == tankID && p.tank_part_type_id == row.tank_part_type_id && p.level == row.level + 1);
        }

        private static void finishUpgrade(OwnedPart part, t_tank_part_details_templete next)
        {
            part.PartID = next.id;
            part.State = (int)TankPartStateType.EnableUpdate;
            part.EndTimeMs = 0;
        }

        private static long nowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
