// Props (DaoJv): equip and unload on the tank's buff slots and the skill slot, buy from the
// quartermaster, sell, open a box.
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class PropMessages
    {
        /// <summary>Error codes (t_error_code_templete ids) of the equip and unload requests.</summary>
        public const int ErrorPropUnknown = 200;
        public const int ErrorPropNotOwned = 201;
        public const int ErrorPropNotEquipable = 202;
        public const int ErrorPropNotMatch = 203;
        public const int ErrorPropSlotInvalid = 204;
        public const int ErrorPropSlotTaken = 205;
        public const int ErrorPropNotEquipped = 206;

        /// <summary>The buff slots of the prop window (EquipmentGrid's GridPropContainer0..2).</summary>
        public const int BuffSlotCount = 3;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsDaoJvEquipment, equip);
            table.Add(FID.CsPropUnLoad, unload);
            table.Add(FID.CsDaoJvBuy, buy);
            table.Add(FID.CsDaoJvSale, sell);
            table.Add(FID.CsOpenProp, openBox);
        }

        /// <summary>
        /// Body: prop id, slot. A buff prop goes to a free buff slot (leaving the slot it was in); a
        /// skill prop to the skill slot, if it feeds the current tank's skill. Answered by
        /// ScDaoJvEquipmentInfo, with an error code when refused.
        /// </summary>
        private static void equip(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            byte slot = request.ReadByte();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("prop equip before a role exists");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == propID);
            int error = 0;
            if (item == null)
            {
                error = ErrorPropUnknown;
            }
            else if (owned(account, propID) <= 0)
            {
                error = ErrorPropNotOwned;
            }
            else if (item.item_type == (int)PropType.SkillProp)
            {
                if (slot != (byte)PropPositionType.SkillPropction)
                {
                    error = ErrorPropSlotInvalid;
                }
                else if (item.skill != currentTankSkillGroup(account, data))
                {
                    error = ErrorPropNotMatch;
                }
            }
            else if (item.item_type != (int)PropType.BuffProp)
            {
                error = ErrorPropNotEquipable;
            }
            else if (slot >= BuffSlotCount)
            {
                error = ErrorPropSlotInvalid;
            }
            else if (account.EquippedProps.ContainsKey(slot) && account.EquippedProps[slot] != propID)
            {
                error = ErrorPropSlotTaken;
            }
            if (error != 0)
            {
                sendEquipment(session, error, true, propID, slot);
                return;
            }
            if (item.item_type == (int)PropType.SkillProp)
            {
                if (!account.EquippedSkillProps.Contains(propID))
                {
                    account.EquippedSkillProps.Add(propID);
                }
            }
            else
            {
                foreach (byte oldSlot in account.EquippedProps.Where(p => p.Value == propID).Select(p => p.Key).ToList())
                {
                    account.EquippedProps.Remove(oldSlot);
                }
                account.EquippedProps[slot] = propID;
            }
            sendEquipment(session, 0, true, propID, slot);
        }

        /// <summary>
        /// Body: prop id, slot. Takes the prop out of that slot; answered by ScDaoJvEquipmentInfo
        /// with IsEquipment false.
        /// </summary>
        private static void unload(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            byte slot = request.ReadByte();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("prop unload before a role exists");
                return;
            }
            int error = 0;
            if (slot == (byte)PropPositionType.SkillPropction && account.EquippedSkillProps.Contains(propID))
            {
                account.EquippedSkillProps.Remove(propID);
            }
            else if (account.EquippedProps.ContainsKey(slot) && account.EquippedProps[slot] == propID)
            {
                account.EquippedProps.Remove(slot);
            }
            else
            {
                error = ErrorPropNotEquipped;
            }
            sendEquipment(session, error, false, propID, slot);
        }

        /// <summary>
        /// Body: prop id, count (whole packs of sell_num). A prop the quartermaster sells
        /// (sell_or_not 1) costs count times its price: coin when its coin price is the higher, as
        /// the buy window shows it, else diamond. Answered by ScDaoJvBuyInfo with the new count
        /// (success 0 when refused), then the money's update.
        /// </summary>
        private static void buy(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            int count = request.ReadInt();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("prop buy before a role exists");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == propID);
            string refusal = null;
            PlayerAttributeType money = PlayerAttributeType.Diamond;
            int cost = 0;
            if (item == null || item.sell_or_not != 1)
            {
                refusal = "not sold";
            }
            else if (count <= 0 || item.sell_num <= 0 || count % item.sell_num != 0)
            {
                refusal = "not whole packs";
            }
            else
            {
                bool isCoinPrice = item.coin > item.diamond;
                money = isCoinPrice ? PlayerAttributeType.Coin : PlayerAttributeType.Diamond;
                cost = (isCoinPrice ? item.coin : item.diamond) * count;
                if ((isCoinPrice ? account.Coin : account.Diamond) < cost)
                {
                    refusal = "not enough " + money;
                }
            }
            if (refusal != null)
            {
                session.Server.Log("prop " + propID + " x" + count + " not bought: " + refusal);
                session.Send(FID.ScDaoJvBuyInfo, session.Reply().WriteInt(0).WriteInt(propID).WriteInt(owned(account, propID)));
                return;
            }
            Rewards.AddAttribute(account, money, -cost);
            account.Props[propID] = owned(account, propID) + count;
            session.Send(FID.ScDaoJvBuyInfo, session.Reply().WriteInt(1).WriteInt(propID).WriteInt(account.Props[propID]));
            PlayerDataMessages.SendAttributeUpdate(session, money);
        }

        /// <summary>
        /// Body: prop id, count. Sells owned props for sell_coin each; a prop sold out leaves its
        /// slot. Answered by ScDaoJvSaleInfo with the new count (success 0 when refused), then the
        /// coin update.
        /// </summary>
        private static void sell(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            int count = request.ReadInt();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("prop sale before a role exists");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == propID);
            int left = owned(account, propID);
            if (item == null || count <= 0 || count > left)
            {
                session.Server.Log("prop " + propID + " x" + count + " not sold: " + left + " owned");
                session.Send(FID.ScDaoJvSaleInfo, session.Reply().WriteInt(0).WriteInt(propID).WriteInt(left));
                return;
            }
            left -= count;
            SetOwned(account, propID, left);
            account.Coin += item.sell_coin * count;
            session.Send(FID.ScDaoJvSaleInfo, session.Reply().WriteInt(1).WriteInt(propID).WriteInt(left));
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin);
        }

        /// <summary>
        /// Body: box prop id (CsOpenProp). Opens one owned box (item_type PropBox): it gives
        /// property_value of the attribute property_type. Answered by ScDaoJvChange with the boxes
        /// left, ScOpenProp with the awards (failure without awards), then the attribute update.
        /// </summary>
        private static void openBox(ClientSession session, RequestReader request)
        {
            int propID = request.ReadInt();
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("box opened before a role exists");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            t_item_templete item = data.Base.t_item_templete_List.FirstOrDefault(p => p.id == propID);
            int left = owned(account, propID);
            if (item == null || item.item_type != (int)PropType.PropBox || left <= 0)
            {
                session.Server.Log("prop " + propID + " not opened: not an owned box");
                session.Send(FID.ScOpenProp, session.Reply().WriteBool(false).WriteInt(propID).WriteInt(0));
                return;
            }
            left--;
            SetOwned(account, propID, left);
            List<PlayerAttributeType> changed = Rewards.Give(account, data, (int)AwardType.Property + "," + item.property_type + "," + item.property_value);
            session.Send(FID.ScDaoJvChange, session.Reply().WriteInt(1).WriteInt(1).WriteInt(propID).WriteInt(left));
            session.Send(FID.ScOpenProp, session.Reply()
                .WriteBool(true)
                .WriteInt(propID)
                .WriteInt(1)
                .WriteInt((int)AwardType.Property)
                .WriteInt(item.property_type)
                .WriteInt(item.property_value));
            PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
        }

        /// <summary>ScDaoJvEquipmentInfo: success (no error), error code, equip or unload, prop, slot.</summary>
        private static void sendEquipment(ClientSession session, int error, bool isEquipment, int propID, byte slot)
        {
            session.Send(FID.ScDaoJvEquipmentInfo, session.Reply()
                .WriteBool(error == 0)
                .WriteInt(error)
                .WriteBool(isEquipment)
                .WriteInt(propID)
                .WriteByte(slot));
        }

        private static int owned(Account account, int propID)
        {
            int count;
            account.Props.TryGetValue(propID, out count);
            return count;
        }

        /// <summary>Sets the count of a prop; a prop used up is dropped and leaves its slot.</summary>
        public static void SetOwned(Account account, int propID, int count)
        {
            if (count > 0)
            {
                account.Props[propID] = count;
                return;
            }
            account.Props.Remove(propID);
            account.EquippedSkillProps.Remove(propID);
            foreach (byte slot in account.EquippedProps.Where(p => p.Value == propID).Select(p => p.Key).ToList())
            {
                account.EquippedProps.Remove(slot);
            }
        }

        /// <summary>The skill a skill prop must feed: the current tank's first skill group, as the client reads it.</summary>
        private static int currentTankSkillGroup(Account account, GameData data)
        {
            string firstGroup = (data.Tank(account.CurrentTankID).skill_group_id ?? string.Empty).Split(',')[0];
            int group;
            return int.TryParse(firstGroup, out group) ? group : 0;
        }
    }
}
