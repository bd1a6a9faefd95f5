// Tank skill upgrades (apply for coin, collect when the timer is done, finish at once for
// diamonds) and the tech tree (unlock a tech type, equip, upgrade).
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class SkillTechMessages
    {
        /// <summary>Error codes (t_error_code_templete ids) of the skill and tech requests.</summary>
        public const int ErrorSkillNotOwned = 160;
        public const int ErrorSkillMaxLevel = 161;
        public const int ErrorSkillPartLevelLow = 162;
        public const int ErrorSkillUpgradeBusy = 163;
        public const int ErrorSkillNotWaiting = 164;
        public const int ErrorSkillNotReady = 165;
        public const int ErrorNotEnoughCoin = 166;
        public const int ErrorTechTypeUnlocked = 170;
        public const int ErrorTechPreconditionLocked = 171;
        public const int ErrorTechNotOwned = 172;
        public const int ErrorTechMaxLevel = 173;

        /// <summary>Ends of the quick-finish price bands in seconds; time_diamond_N is the price at the Nth end.</summary>
        private static readonly int[] _timeDiamondPoints =
        {
            60, 120, 180, 240, 300, 600, 1800, 3600, 7200, 14400, 21600, 28800, 43200, 64800, 86400, 129600, 172800, 1728000,
        };

        /// <summary>Bands up to this end cost their price flat; later bands run linearly from the previous price.</summary>
        private const int FlatTimeDiamondBands = 5;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsApplySkillUpgrade, applySkillUpgrade);
            table.Add(FID.CsReceiveSkillUpgrade, receiveSkillUpgrade);
            table.Add(FID.CsUnlockTechCell, unlockTechCell);
            table.Add(FID.CsChangeTechEquipState, changeTechEquipState);
            table.Add(FID.CsUpgradeTech, upgradeTech);
        }

        /// <summary>
        /// Body: tank template id, skill id. A received skill below its group's top level starts its
        /// upgrade timer (levelup_time) when the tank's parts reach the levels of tank_part
        /// ("part type:level,...") and the coin (or, without a coin price, the diamond) price is paid.
        /// Pushes ScTankSkillsUpdate and the attribute, then answers ScApplySkillUpgrade.
        /// </summary>
        private static void applySkillUpgrade(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            int skillID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedSkill skill = findSkill(account, tankID, skillID);
            t_tank_skill_upgrade_templete upgrade = data.Base.t_tank_skill_upgrade_templete_List.FirstOrDefault(p => p.id == skillID);
            int error = 0;
            PlayerAttributeType costType = PlayerAttributeType.Coin;
            int cost = 0;
            if (skill == null)
            {
                error = ErrorSkillNotOwned;
            }
            else if (upgrade == null || nextSkillLevel(data, skillID) == null)
            {
                error = ErrorSkillMaxLevel;
            }
            else if (skill.State != (byte)SkillUpgradeState.Received)
            {
                error = ErrorSkillUpgradeBusy;
            }
            else if (!arePartsHighEnough(account, data, tankID, upgrade.tank_part))
            {
                error = ErrorSkillPartLevelLow;
            }
            else
            {
                costType = upgrade.cy_coin != 0 ? PlayerAttributeType.Coin : PlayerAttributeType.Diamond;
                cost = upgrade.cy_coin != 0 ? upgrade.cy_coin : upgrade.cy_diamond;
                int owned = costType == PlayerAttributeType.Coin ? account.Coin : account.Diamond;
                if (owned < cost)
                {
                    error = costType == PlayerAttributeType.Coin ? ErrorNotEnoughCoin : LoginMessages.ErrorNotEnoughDiamond;
                }
            }
            if (error != 0)
            {
                session.Send(FID.ScApplySkillUpgrade, session.Reply().WriteInt(error));
                return;
            }
            Rewards.AddAttribute(account, costType, -cost);
            skill.State = (byte)SkillUpgradeState.Waiting;
            // In whole seconds, as the client's timers count (Extensions.GetTimestamp): with milliseconds
            // the lobby's timer would run out a fraction of a second before the skill is receivable.
            skill.ReceiveableTimeMs = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + upgrade.levelup_time) * 1000L;
            PlayerDataMessages.SendTankSkills(session, tankID);
            PlayerDataMessages.SendAttributeUpdate(session, costType);
            session.Send(FID.ScApplySkillUpgrade, session.Reply().WriteInt(1));
        }

        /// <summary>
        /// Body: tank template id, skill id, bool quickly. Collects a waiting upgrade: once its timer
        /// is done, or before for the diamonds the time left costs (the time_diamond_N parameters).
        /// The skill becomes its group's next level, received. Pushes ScTankSkillsUpdate (and the
        /// diamonds), then answers ScReceiveSkillUpgrade.
        /// </summary>
        private static void receiveSkillUpgrade(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            int skillID = request.ReadInt();
            bool isQuickly = request.ReadBool();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedSkill skill = findSkill(account, tankID, skillID);
            long msLeft = skill == null ? 0 : skill.ReceiveableTimeMs - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            int cost = isQuickly && msLeft > 0 ? costDiamondToEndTime(data, msLeft / 1000.0) : 0;
            int error = 0;
            if (skill == null)
            {
                error = ErrorSkillNotOwned;
            }
            else if (skill.State != (byte)SkillUpgradeState.Waiting && skill.State != (byte)SkillUpgradeState.Receiveable)
            {
                error = ErrorSkillNotWaiting;
            }
            else if (!isQuickly && msLeft > 0)
            {
                error = ErrorSkillNotReady;
            }
            else if (account.Diamond < cost)
            {
                error = LoginMessages.ErrorNotEnoughDiamond;
            }
            if (error != 0)
            {
                session.Send(FID.ScReceiveSkillUpgrade, session.Reply().WriteInt(error));
                return;
            }
            account.Diamond -= cost;
            skill.SkillID = nextSkillLevel(data, skillID).id;
            skill.State = (byte)SkillUpgradeState.Received;
            skill.ReceiveableTimeMs = 0;
            PlayerDataMessages.SendTankSkills(session, tankID);
            if (cost > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            }
            session.Send(FID.ScReceiveSkillUpgrade, session.Reply().WriteInt(1));
        }

        /// <summary>
        /// Body: int count, then tech types (ints). Each locked type, whose types of lower order_num
        /// are unlocked (or unlocked with it), is unlocked for the diamonds of its first template's
        /// unlock_price and starts with that template, not equipped. Answers ScUnlockTechCell.
        /// </summary>
        private static void unlockTechCell(ClientSession session, RequestReader request)
        {
            int count = request.ReadInt();
            List<int> types = new List<int>();
            for (int i = 0; i < count; i++)
            {
                types.Add(request.ReadInt());
            }
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int error = 0;
            int price = 0;
            foreach (int type in types)
            {
                t_skin_templete first = firstTech(data, type);
                if (first == null || account.Techs.Any(t => t.TechType == type))
                {
                    error = ErrorTechTypeUnlocked;
                    break;
                }
                bool earlierLocked = data.Base.t_skin_templete_List
                    .Where(p => p.order_num < first.order_num)
                    .Select(p => p.skin_type)
                    .Distinct()
                    .Any(t => !types.Contains(t) && !account.Techs.Any(o => o.TechType == t));
                if (earlierLocked)
                {
                    error = ErrorTechPreconditionLocked;
                    break;
                }
                price += first.unlock_price;
            }
            if (error == 0 && account.Diamond < price)
            {
                error = LoginMessages.ErrorNotEnoughDiamond;
            }
            if (error != 0)
            {
                session.Send(FID.ScUnlockTechCell, session.Reply().WriteInt(error).WriteInt(0));
                return;
            }
            account.Diamond -= price;
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(types.Count);
            foreach (int type in types)
            {
                OwnedTech tech = new OwnedTech { TechType = type, TechID = firstTech(data, type).id, EquipState = (byte)TechEquipState.NotEquiped };
                account.Techs.Add(tech);
                reply.WriteInt(tech.TechType).WriteInt(tech.TechID).WriteByte(tech.EquipState);
            }
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            session.Send(FID.ScUnlockTechCell, reply);
        }

        /// <summary>
        /// Body: tech id, equip state (byte). Equipping an owned tech takes off the other equipped
        /// tech of its type; answers ScChangeTechEquipState with every tech whose state changed.
        /// </summary>
        private static void changeTechEquipState(ClientSession session, RequestReader request)
        {
            int techID = request.ReadInt();
            TechEquipState state = (TechEquipState)request.ReadByte();
            Account account = session.Account;
            OwnedTech tech = account.Techs.FirstOrDefault(t => t.TechID == techID);
            if (tech == null || (state != TechEquipState.Equiped && state != TechEquipState.NotEquiped))
            {
                session.Send(FID.ScChangeTechEquipState, session.Reply().WriteInt(ErrorTechNotOwned).WriteInt(0));
                return;
            }
            List<OwnedTech> changed = new List<OwnedTech>();
            if (state == TechEquipState.Equiped)
            {
                foreach (OwnedTech other in account.Techs.Where(t => t.TechType == tech.TechType && t != tech && t.EquipState == (byte)TechEquipState.Equiped))
                {
                    other.EquipState = (byte)TechEquipState.NotEquiped;
                    changed.Add(other);
                }
            }
            tech.EquipState = (byte)state;
            changed.Add(tech);
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(changed.Count);
            foreach (OwnedTech one in changed)
            {
                reply.WriteInt(one.TechID).WriteByte(one.EquipState);
            }
            session.Send(FID.ScChangeTechEquipState, reply);
        }

        /// <summary>
        /// Body: tech id. An owned tech below the top level of its period becomes the next level's
        /// template for that template's skin_price in its cost_type (a PlayerAttributeType); reaching
        /// the top level opens the next period's first tech. Answers ScUpgradeTech.
        /// </summary>
        private static void upgradeTech(ClientSession session, RequestReader request)
        {
            int techID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedTech tech = account.Techs.FirstOrDefault(t => t.TechID == techID);
            t_skin_templete current = data.Base.t_skin_templete_List.FirstOrDefault(p => p.id == techID);
            t_skin_templete next = current == null ? null : data.Base.t_skin_templete_List.FirstOrDefault(
                p => p.skin_type == current.skin_type && p.skin_period == current.skin_period && p.skin_level == current.skin_level + 1);
            int error = 0;
            PlayerAttributeType costType = next == null ? PlayerAttributeType.Coin : (PlayerAttributeType)next.cost_type;
            if (tech == null)
            {
                error = ErrorTechNotOwned;
            }
            else if (next == null)
            {
                error = ErrorTechMaxLevel;
            }
            else if (costType == PlayerAttributeType.Coin ? account.Coin < next.skin_price : account.Diamond < next.skin_price)
            {
                error = costType == PlayerAttributeType.Coin ? ErrorNotEnoughCoin : LoginMessages.ErrorNotEnoughDiamond;
            }
            if (error != 0)
            {
                session.Send(FID.ScUpgradeTech, session.Reply().WriteInt(error).WriteInt(techID).WriteInt(techID).WriteBool(false).WriteInt(0));
                return;
            }
            Rewards.AddAttribute(account, costType, -next.skin_price);
            tech.TechID = next.id;
            bool isTopLevel = !data.Base.t_skin_templete_List.Any(
                p => p.skin_type == next.skin_type && p.skin_period == next.skin_period && p.skin_level > next.skin_level);
            t_skin_templete nextPeriod = !isTopLevel ? null : data.Base.t_skin_templete_List
                .Where(p => p.skin_type == next.skin_type && p.skin_period == next.skin_period + 1)
                .OrderBy(p => p.skin_level)
                .FirstOrDefault();
            if (nextPeriod != null)
            {
                account.Techs.Add(new OwnedTech { TechType = nextPeriod.skin_type, TechID = nextPeriod.id, EquipState = (byte)TechEquipState.NotEquiped });
            }
            PlayerDataMessages.SendAttributeUpdate(session, costType);
            session.Send(FID.ScUpgradeTech, session.Reply()
                .WriteInt(1)
                .WriteInt(techID)
                .WriteInt(next.id)
                .WriteBool(nextPeriod != null)
                .WriteInt(nextPeriod == null ? 0 : nextPeriod.id));
        }

        private static OwnedSkill findSkill(Account account, int tankID, int skillID)
        {
            return account == null ? null : account.Skills.FirstOrDefault(s => s.TankID == tankID && s.SkillID == skillID);
        }

        /// <summary>The skill of the same group one level up, or null at the top.</summary>
        private static t_tank_skill_templete nextSkillLevel(GameData data, int skillID)
        {
            t_tank_skill_templete skill = data.Base.t_tank_skill_templete_List.FirstOrDefault(p => p.id == skillID);
            return skill == null ? null : data.Base.t_tank_skill_templete_List.FirstOrDefault(
                p => p.skill_group == skill.skill_group && p.skill_level == skill.skill_level + 1);
        }

        /// <summary>True when each "part type:level" of the list is reached by the tank's part of that type.</summary>
        private static bool arePartsHighEnough(Account account, GameData data, int tankID, string partLevels)
        {
            List<OwnedPart> parts;
            if (!account.Tanks.TryGetValue(tankID, out parts))
            {
                return false;
            }
            foreach (string pair in (partLevels ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = pair.Split(':');
                int partType = int.Parse(cells[0]);
                int level = int.Parse(cells[1]);
                t_tank_part_details_templete part = parts
                    .Select(p => data.Base.t_tank_part_details_templete_List.First(d => d.id == p.PartID))
                    .FirstOrDefault(d => d.tank_part_type_id == partType);
                if (part == null || part.level < level)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The first template (lowest period and level) of a tech type, or null.</summary>
        private static t_skin_templete firstTech(GameData data, int techType)
        {
            return data.Base.t_skin_templete_List
                .Where(p => p.skin_type == techType)
                .OrderBy(p => p.skin_period)
                .ThenBy(p => p.skin_level)
                .FirstOrDefault();
        }

        /// <summary>
        /// The diamonds that end a timer with the seconds left, as the client prices it
        /// (ResourseManager.GetCostDiamondToEndTime): time_diamond_N flat up to five minutes, then
        /// linear between the band ends.
        /// </summary>
        private static int costDiamondToEndTime(GameData data, double secondsLeft)
        {
            for (int i = 0; i < _timeDiamondPoints.Length; i++)
            {
                if (secondsLeft > _timeDiamondPoints[i])
                {
                    continue;
                }
                int price = data.ParamInt("time_diamond_" + (i + 1));
                if (i < FlatTimeDiamondBands)
                {
                    return price;
                }
                int start = _timeDiamondPoints[i - 1];
                int startPrice = data.ParamInt("time_diamond_" + i);
                return (int)Math.Round((price - startPrice) / (double)(_timeDiamondPoints[i] - start) * (secondsLeft - start) + startPrice);
            }
            return 0;
        }
    }
}
