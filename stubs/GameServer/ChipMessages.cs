// Chips: install, uninstall, replace, lock and unlock; upgrade by feeding material chips; extend
// the chip store; the chip core lottery (free, one, ten).
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class ChipMessages
    {
        /// <summary>Reply result codes of the chip messages (the client reads 1 as success).</summary>
        private const int Succeeded = 1;
        private const int Refused = 0;

        /// <summary>Equip slots of the client (PlayerChipInfo.LoadedChip) and the most that open by level.</summary>
        private const int SlotCount = 8;
        private const int MaxOpenSlotIndex = 7;

        /// <summary>Material chips one upgrade takes (PlayerChipInfo.ChipLevelUpFrameArr).</summary>
        private const int MaxMaterials = 5;

        /// <summary>The value_type of a chip core (an experience chip).</summary>
        private const string ChipCoreValueType = "-1";

        /// <summary>Chips of one ten-buy, and the hours until the next free draw.</summary>
        private const int TenBuyCount = 10;
        private const int FreeBuyCooldownHours = 24;

        private static readonly Random _random = new Random();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsReciveLoadChip, loadChip);
            table.Add(FID.CsReciveUnloadChip, unloadChip);
            table.Add(FID.CsRecivelockChip, lockChip);
            table.Add(FID.CsReciveUnlockChip, unlockChip);
            table.Add(FID.CsReciveReplaceChip, replaceChip);
            table.Add(FID.CsReciveChipUpgrade, chipUpgrade);
            table.Add(FID.CsReciveChipExpand, chipExpand);
            table.Add(FID.CsGetAwardResultOnBuyChipCore, buyChipCore);
        }

        /// <summary>The chip store's size: the account's, or the chip_store_add parameter until it is extended.</summary>
        public static int StoreMax(Account account, GameData data)
        {
            return account.ChipStoreMax > 0 ? account.ChipStoreMax : data.ParamInt("chip_store_add");
        }

        /// <summary>One owned chip as a store entry: template, load, lock, server id, slot, experience.</summary>
        public static void WriteChip(ReplyWriter reply, OwnedChip chip)
        {
            reply.WriteInt(chip.ChipID).WriteByte(chip.Load).WriteByte(chip.Lock).WriteInt(chip.ServerID).WriteInt(chip.Index).WriteInt(chip.Exp);
        }

        /// <summary>ScChipCoreBuyInfo: the end of the free draw's cool down (ms) and the draws left to a sure purple chip.</summary>
        public static void SendChipCoreBuyInfo(ClientSession session)
        {
            Account account = session.Account;
            session.Send(FID.ScChipCoreBuyInfo, session.Reply()
                .WriteInt(Succeeded)
                .WriteLong(account.NextFreeChipBuyMs)
                .WriteInt(PlayerDataMessages.PurpleChipEvery - account.ChipDrawsSincePurple));
        }

        /// <summary>
        /// Body: template id, slot, server id. Puts an unequipped chip in an open empty slot, unless
        /// it is a chip core, a chip of the same value type is equipped, or every open slot is taken
        /// (one slot opens every 5 player levels, as the client counts them).
        /// </summary>
        private static void loadChip(ClientSession session, RequestReader request)
        {
            int chipID = request.ReadInt();
            int slot = request.ReadInt();
            int serverID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedChip chip = find(account, serverID, chipID);
            int openIndex = Math.Min(account.Level / 5, MaxOpenSlotIndex);
            bool canLoad = chip != null
                && chip.Load == OwnedChip.NotLoaded
                && !isChipCore(data, chip)
                && !hasLoadedValueType(account, data, template(data, chip).value_type, null)
                && slot >= 0 && slot <= openIndex
                && !account.Chips.Any(c => c.Load == OwnedChip.Loaded && c.Index == slot);
            if (!canLoad)
            {
                session.Send(FID.ScReciveLoadChip, session.Reply().WriteInt(Refused));
                return;
            }
            chip.Load = OwnedChip.Loaded;
            chip.Index = slot;
            session.Send(FID.ScReciveLoadChip, writeSlotChange(session.Reply().WriteInt(Succeeded), chip));
        }

        /// <summary>Body: template id, slot, server id. Takes an equipped chip out of its slot.</summary>
        private static void unloadChip(ClientSession session, RequestReader request)
        {
            int chipID = request.ReadInt();
            request.ReadInt();
            int serverID = request.ReadInt();
            OwnedChip chip = find(session.Account, serverID, chipID);
            if (chip == null || chip.Load != OwnedChip.Loaded)
            {
                session.Send(FID.ScReciveUnloadChip, session.Reply().WriteInt(Refused));
                return;
            }
            chip.Load = OwnedChip.NotLoaded;
            chip.Index = -1;
            session.Send(FID.ScReciveUnloadChip, writeSlotChange(session.Reply().WriteInt(Succeeded), chip));
        }

        /// <summary>Body: template id, server id. Locks the chip (a locked chip is not used as material).</summary>
        private static void lockChip(ClientSession session, RequestReader request)
        {
            setLock(session, request, FID.ScRecivelockChip, OwnedChip.Locked);
        }

        /// <summary>Body: template id, server id. Unlocks the chip.</summary>
        private static void unlockChip(ClientSession session, RequestReader request)
        {
            setLock(session, request, FID.ScReciveUnlockChip, OwnedChip.Unlocked);
        }

        private static void setLock(ClientSession session, RequestReader request, ushort replyID, byte state)
        {
            int chipID = request.ReadInt();
            int serverID = request.ReadInt();
            OwnedChip chip = find(session.Account, serverID, chipID);
            if (chip == null || chip.Lock == state)
            {
                session.Send(replyID, session.Reply().WriteInt(Refused));
                return;
            }
            chip.Lock = state;
            session.Send(replyID, session.Reply().WriteInt(Succeeded).WriteInt(chip.ChipID).WriteInt(chip.ServerID).WriteByte(chip.Lock));
        }

        /// <summary>
        /// Body: old template id, old server id, slot, new template id, new server id. The chip in
        /// the slot goes back to the store and an unequipped chip takes its slot, unless the new one
        /// is a chip core or another equipped chip has its value type. Replies with both chips.
        /// </summary>
        private static void replaceChip(ClientSession session, RequestReader request)
        {
            int oldChipID = request.ReadInt();
            int oldServerID = request.ReadInt();
            int slot = request.ReadInt();
            int newChipID = request.ReadInt();
            int newServerID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedChip oldChip = find(account, oldServerID, oldChipID);
            OwnedChip newChip = find(account, newServerID, newChipID);
            bool canReplace = oldChip != null && newChip != null
                && oldChip.Load == OwnedChip.Loaded && oldChip.Index == slot
                && newChip.Load == OwnedChip.NotLoaded
                && !isChipCore(data, newChip)
                && !hasLoadedValueType(account, data, template(data, newChip).value_type, oldChip);
            if (!canReplace)
            {
                session.Send(FID.ScReciveReplaceChip, session.Reply().WriteInt(Refused));
                return;
            }
            oldChip.Load = OwnedChip.NotLoaded;
            oldChip.Index = -1;
            newChip.Load = OwnedChip.Loaded;
            newChip.Index = slot;
            ReplyWriter reply = session.Reply().WriteInt(Succeeded).WriteInt(2);
            foreach (OwnedChip chip in new[] { oldChip, newChip })
            {
                reply.WriteInt(chip.ChipID).WriteByte(chip.Load).WriteByte(chip.Lock).WriteInt(chip.ServerID).WriteInt(chip.Index);
            }
            session.Send(FID.ScReciveReplaceChip, reply);
        }

        /// <summary>
        /// Body: main chip server id, count, material server ids. The materials' experience (their
        /// give_exp plus their own) goes to the main chip, which rises level by level up to the
        /// player's level (and its maxlevel), where it fills up to that level's need; experience
        /// beyond is lost. Each level's part is paid at that level's coin per experience.
        /// Refused: no or too many materials, a chip core or a full chip as main chip, a material
        /// that is the main chip, equipped, locked or named twice, too few coins.
        /// </summary>
        private static void chipUpgrade(ClientSession session, RequestReader request)
        {
            int mainServerID = request.ReadInt();
            int count = request.ReadInt();
            List<int> materialIDs = new List<int>();
            for (int i = 0; i < count && i <= MaxMaterials; i++)
            {
                materialIDs.Add(request.ReadInt());
            }
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            OwnedChip main = account.Chips.FirstOrDefault(c => c.ServerID == mainServerID);
            List<OwnedChip> materials = account.Chips.Where(c => materialIDs.Contains(c.ServerID)).ToList();
            bool valid = main != null && !isChipCore(data, main)
                && count >= 1 && count <= MaxMaterials
                && materialIDs.Distinct().Count() == count && materials.Count == count
                && materials.All(m => m != main && m.Load == OwnedChip.NotLoaded && m.Lock == OwnedChip.Unlocked);
            if (!valid)
            {
                session.Send(FID.ScReciveChipUpgrade, session.Reply().WriteInt(Refused));
                return;
            }
            t_chip_templete row = template(data, main);
            int capLevel = Math.Min(account.Level, row.maxlevel);
            int toCap = expToCap(data, row, main.Exp, capLevel);
            int gained = materials.Sum(m => template(data, m).give_exp + m.Exp);
            int cost = upgradeCost(data, row, main.Exp, Math.Min(gained, toCap));
            if (toCap <= 0 || account.Coin < cost)
            {
                session.Server.Log("chip upgrade refused: " + (toCap <= 0 ? "the chip is full at level " + row.level : "coin " + account.Coin + " < " + cost));
                session.Send(FID.ScReciveChipUpgrade, session.Reply().WriteInt(Refused));
                return;
            }
            int exp = main.Exp + gained;
            while (row.level < capLevel && exp > row.need_exp)
            {
                t_chip_templete next = levelRow(data, row.chip_type, row.level + 1);
                if (next == null)
                {
                    break;
                }
                exp -= row.need_exp;
                row = next;
            }
            if (row.level >= capLevel)
            {
                exp = Math.Min(exp, row.need_exp);
            }
            main.ChipID = row.id;
            main.Exp = exp;
            account.Chips.RemoveAll(c => materials.Contains(c));
            account.Coin -= cost;
            ReplyWriter reply = session.Reply().WriteInt(Succeeded).WriteInt(main.ServerID).WriteInt(main.ChipID).WriteInt(main.Exp).WriteInt(materials.Count);
            foreach (OwnedChip material in materials)
            {
                reply.WriteInt(material.ServerID);
            }
            session.Send(FID.ScReciveChipUpgrade, reply);
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin);
        }

        /// <summary>
        /// Body: the steps to add, each chip_store_add slots for chip_store_add_diamond diamonds.
        /// Refused past chip_store_max_end or with too few diamonds. Replies with the new size.
        /// </summary>
        private static void chipExpand(ClientSession session, RequestReader request)
        {
            int steps = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int newMax = StoreMax(account, data) + steps * data.ParamInt("chip_store_add");
            int cost = steps * data.ParamInt("chip_store_add_diamond");
            if (steps < 1 || newMax > data.ParamInt("chip_store_max_end") || account.Diamond < cost)
            {
                session.Server.Log("chip store extension refused: " + steps + " step(s) to " + newMax + " for " + cost + " diamonds, " + account.Diamond + " owned");
                session.Send(FID.ScReciveChipExpand, session.Reply().WriteInt(Refused));
                return;
            }
            account.Diamond -= cost;
            account.ChipStoreMax = newMax;
            session.Send(FID.ScReciveChipExpand, session.Reply().WriteInt(Succeeded).WriteInt(newMax));
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
        }

        /// <summary>
        /// Body: the buy type (enumChipBuyType). Free: once the cool down is over, then again after
        /// FreeBuyCooldownHours; once: chip_lottery_diamond; ten: chip_lottery_diamond_tentimes.
        /// Each chip is a level 0 chip drawn at random; every PurpleChipEvery-th draw, and the last
        /// of a ten-buy without one, is a purple chip. Refused with a full store or too few
        /// diamonds. Sends the new chips (ScReciveGetChips), the buy info, the drawn ids, then the diamonds.
        /// </summary>
        private static void buyChipCore(ClientSession session, RequestReader request)
        {
            enumChipBuyType buyType = (enumChipBuyType)request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            int count = buyType == enumChipBuyType.BuyMore ? TenBuyCount : 1;
            int cost = buyType == enumChipBuyType.BuyMore ? data.ParamInt("chip_lottery_diamond_tentimes")
                : buyType == enumChipBuyType.BuyOnce ? data.ParamInt("chip_lottery_diamond") : 0;
            List<t_chip_templete> pool = data.Base.t_chip_templete_List.Where(p => p.level == 0).ToList();
            List<t_chip_templete> purplePool = pool.Where(p => p.color == (int)Pingji.purple).ToList();
            bool refused = (buyType == enumChipBuyType.BuyFree && now < account.NextFreeChipBuyMs)
                || account.Diamond < cost
                || account.Chips.Count >= StoreMax(account, data)
                || pool.Count == 0 || purplePool.Count == 0;
            if (refused)
            {
                session.Server.Log("chip core buy " + buyType + " refused");
                session.Send(FID.ScGetAwardResultOnBuyChipCore, session.Reply().WriteInt(Refused));
                return;
            }
            List<OwnedChip> drawn = new List<OwnedChip>();
            bool hasPurple = false;
            for (int i = 0; i < count; i++)
            {
                account.ChipDrawsSincePurple++;
                bool surePurple = account.ChipDrawsSincePurple >= PlayerDataMessages.PurpleChipEvery
                    || (buyType == enumChipBuyType.BuyMore && i == count - 1 && !hasPurple);
                t_chip_templete row;
                lock (_random)
                {
                    row = surePurple ? purplePool[_random.Next(purplePool.Count)] : pool[_random.Next(pool.Count)];
                }
                if (row.color == (int)Pingji.purple)
                {
                    hasPurple = true;
                    account.ChipDrawsSincePurple = 0;
                }
                OwnedChip chip = new OwnedChip { ServerID = account.NextChipServerID++, ChipID = row.id };
                account.Chips.Add(chip);
                drawn.Add(chip);
            }
            account.Diamond -= cost;
            if (buyType == enumChipBuyType.BuyFree)
            {
                account.NextFreeChipBuyMs = now + FreeBuyCooldownHours * 3600000L;
            }
            ReplyWriter chips = session.Reply().WriteInt(Succeeded).WriteInt(drawn.Count);
            foreach (OwnedChip chip in drawn)
            {
                WriteChip(chips, chip);
            }
            session.Send(FID.ScReciveGetChips, chips);
            SendChipCoreBuyInfo(session);
            ReplyWriter award = session.Reply().WriteInt(Succeeded).WriteInt(drawn.Count);
            foreach (OwnedChip chip in drawn)
            {
                award.WriteInt(chip.ChipID);
            }
            session.Send(FID.ScGetAwardResultOnBuyChipCore, award);
            // After the result: showing it stops every coroutine of GameBaseController, the top
            // bar's counting one too.
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
        }

        /// <summary>The load/unload reply's chip: template, slot, server id, load, lock.</summary>
        private static ReplyWriter writeSlotChange(ReplyWriter reply, OwnedChip chip)
        {
            return reply.WriteInt(chip.ChipID).WriteInt(chip.Index).WriteInt(chip.ServerID).WriteByte(chip.Load).WriteByte(chip.Lock);
        }

        private static OwnedChip find(Account account, int serverID, int chipID)
        {
            return account.Chips.FirstOrDefault(c => c.ServerID == serverID && c.ChipID == chipID);
        }

        private static t_chip_templete template(GameData data, OwnedChip chip)
        {
            return data.Base.t_chip_templete_List.First(p => p.id == chip.ChipID);
        }

        private static t_chip_templete levelRow(GameData data, int chipType, int level)
        {
            return data.Base.t_chip_templete_List.FirstOrDefault(p => p.chip_type == chipType && p.level == level);
        }

        private static bool isChipCore(GameData data, OwnedChip chip)
        {
            return template(data, chip).value_type.Trim() == ChipCoreValueType;
        }

        /// <summary>True when an equipped chip other than the one left out has the value type.</summary>
        private static bool hasLoadedValueType(Account account, GameData data, string valueType, OwnedChip leftOut)
        {
            return account.Chips.Any(c => c.Load == OwnedChip.Loaded && c != leftOut && template(data, c).value_type == valueType);
        }

        /// <summary>The experience that fills the chip up to the cap level's need (ChipUpgradeController.TakeExpTotle).</summary>
        private static int expToCap(GameData data, t_chip_templete row, int exp, int capLevel)
        {
            int total = 0;
            for (int level = row.level; level <= capLevel; level++)
            {
                t_chip_templete levelTemplate = levelRow(data, row.chip_type, level);
                total += levelTemplate == null ? 0 : levelTemplate.need_exp;
            }
            return total - exp;
        }

        /// <summary>The coins for the experience, each level's part at that level's coin (ChipUpgradeController.SpendCoin).</summary>
        private static int upgradeCost(GameData data, t_chip_templete row, int exp, int paidExp)
        {
            int cost = 0;
            int need = row.need_exp - exp;
            while (paidExp > 0 && row != null)
            {
                cost += row.coin * Math.Min(paidExp, need);
                paidExp -= need;
                row = levelRow(data, row.chip_type, row.level + 1);
                need = row == null ? 0 : row.need_exp;
            }
            return cost;
        }
    }
}
