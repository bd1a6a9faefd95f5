// The tank library: buying a tank, equipping one, and recycling (selling back) a tank.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class TankLibraryMessages
    {
        /// <summary>Answer code for success (ScBuyTank, ScPutOnTank).</summary>
        public const int Succeeded = 1;

        /// <summary>Error codes (t_error_code_templete ids) of the tank library's requests.</summary>
        public const int ErrorTankNotFound = 120;
        public const int ErrorTankOwned = 121;
        public const int ErrorTankLocked = 122;
        public const int ErrorNotEnoughCoin = 123;
        public const int ErrorTankNotOwned = 124;
        public const int ErrorTankEquipped = 125;
        public const int ErrorLastTank = 126;

        /// <summary>The recycle modes in the order of the tank_recycle_rate and tank_recycle_diamond parameters.</summary>
        private static readonly RecycleMode[] _recycleModes = { RecycleMode.Normal, RecycleMode.Advance, RecycleMode.Perfect };

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsBuyTank, buyTank);
            table.Add(FID.CsPutOnTank, putOnTank);
            table.Add(FID.CsGetTankRecycleInfo, getTankRecycleInfo);
            table.Add(FID.CsRecycleTank, recycleTank);
        }

        /// <summary>
        /// Body: tank id, buy type (BuyTankType). Before the tank's unlock condition is met it can be
        /// bought only if its unlock row allows buying while locked, paid in UnlockPreCostType;
        /// afterwards in UnlockLaterCostType. The price is the tank's cost in that money times its
        /// t_discount_templete discount. A bought tank comes with its parts and skills at their first
        /// level (ScTankChange, ScTankSkillsUpdate) and its battle values (ScUpdateAttribute).
        /// </summary>
        private static void buyTank(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            int buyType = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_player_tank_templete tank = data.Base.t_player_tank_templete_List.FirstOrDefault(p => p.id == tankID && p.enabled == 1);
            t_tank_unlock_templete unlock = data.Base.t_tank_unlock_templete_List.FirstOrDefault(p => p.id == tankID);
            int result = Succeeded;
            UnlockCostType costType = UnlockCostType.None;
            int price = 0;
            if (account == null || !account.HasRole)
            {
                result = LoginMessages.ErrorNoRole;
            }
            else if (tank == null || unlock == null)
            {
                result = ErrorTankNotFound;
            }
            else if (account.Tanks.ContainsKey(tankID))
            {
                result = ErrorTankOwned;
            }
            else
            {
                bool unlocked = isUnlocked(account, data, unlock);
                if (buyType == (int)BuyTankType.LaterUnlockBuy && unlocked)
                {
                    costType = (UnlockCostType)unlock.UnlockLaterCostType;
                }
                else if (buyType == (int)BuyTankType.PreUnlockBuy && (unlocked || unlock.can_buy_with_lock == (int)UnlockBuyType.AllowBuy))
                {
                    costType = (UnlockCostType)unlock.UnlockPreCostType;
                }
                else
                {
                    result = ErrorTankLocked;
                }
                price = tankPrice(data, tank, costType);
                if (result == Succeeded && costType == UnlockCostType.Coin && account.Coin < price)
                {
                    result = ErrorNotEnoughCoin;
                }
                else if (result == Succeeded && costType == UnlockCostType.Diamond && account.Diamond < price)
                {
                    result = LoginMessages.ErrorNotEnoughDiamond;
                }
            }
            if (result != Succeeded)
            {
                session.Send(FID.ScBuyTank, session.Reply().WriteInt(result));
                return;
            }
            PlayerAttributeType paid = costType == UnlockCostType.Diamond ? PlayerAttributeType.Diamond : PlayerAttributeType.Coin;
            if (costType == UnlockCostType.Diamond)
            {
                account.Diamond -= price;
            }
            else if (costType == UnlockCostType.Coin)
            {
                account.Coin -= price;
            }
            PlayerDataMessages.GiveTank(account, data, tankID);
            session.Server.Log("tank " + tankID + " bought for " + price + " " + costType);
            PlayerDataMessages.SendTankChange(session, tankID);
            PlayerDataMessages.SendTankSkills(session, tankID);
            PlayerDataMessages.SendTankAttributes(session, data, tankID);
            PlayerDataMessages.SendAttributeUpdate(session, paid);
            session.Send(FID.ScBuyTank, session.Reply().WriteInt(Succeeded).WriteInt(tankID));
            RewardMessages.CountTankBought(session);
        }

        /// <summary>Body: tank id. Equips an owned tank.</summary>
        private static void putOnTank(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            Account account = session.Account;
            if (account == null || !account.HasRole || !account.Tanks.ContainsKey(tankID))
            {
                session.Send(FID.ScPutOnTank, session.Reply().WriteInt(ErrorTankNotOwned));
                return;
            }
            account.CurrentTankID = tankID;
            session.Send(FID.ScPutOnTank, session.Reply().WriteInt(Succeeded).WriteInt(tankID));
        }

        /// <summary>
        /// Body: tank id. For an owned tank: per recycle mode, the diamonds it costs (the
        /// tank_recycle_diamond parameter) and the coins it gives back, the mode's share (the
        /// tank_recycle_rate parameter, in ten-thousandths) of the tank's coin price and of the coins
        /// spent on its parts.
        /// </summary>
        private static void getTankRecycleInfo(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            bool owned = account != null && account.HasRole && account.Tanks.ContainsKey(tankID);
            ReplyWriter reply = session.Reply().WriteBool(owned).WriteInt(tankID).WriteInt(owned ? _recycleModes.Length : 0);
            if (owned)
            {
                foreach (RecycleMode mode in _recycleModes)
                {
                    reply.WriteByte((byte)mode).WriteInt(recycleDiamond(data, mode)).WriteInt(recycleCoin(data, account, tankID, mode));
                }
            }
            session.Send(FID.ScGetTankRecycleInfo, reply);
        }

        /// <summary>
        /// Body: tank id, recycle mode. Takes back an owned tank that is neither the equipped one nor
        /// the last one, for the mode's diamonds, and gives the mode's coins. ScRecycleTank has no
        /// result code, so a refused recycle gets no answer (the server logs the reason).
        /// </summary>
        private static void recycleTank(ClientSession session, RequestReader request)
        {
            int tankID = request.ReadInt();
            RecycleMode mode = (RecycleMode)request.ReadByte();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int result = Succeeded;
            if (account == null || !account.HasRole || !account.Tanks.ContainsKey(tankID) || !_recycleModes.Contains(mode))
            {
                result = ErrorTankNotOwned;
            }
            else if (account.CurrentTankID == tankID)
            {
                result = ErrorTankEquipped;
            }
            else if (account.Tanks.Count <= 1)
            {
                result = ErrorLastTank;
            }
            else if (account.Diamond < recycleDiamond(data, mode))
            {
                result = LoginMessages.ErrorNotEnoughDiamond;
            }
            if (result != Succeeded)
            {
                session.Server.Log("recycle of tank " + tankID + " refused: " + result);
                return;
            }
            int coin = recycleCoin(data, account, tankID, mode);
            account.Diamond -= recycleDiamond(data, mode);
            account.Coin += coin;
            account.Tanks.Remove(tankID);
            account.Skills.RemoveAll(s => s.TankID == tankID);
            session.Server.Log("tank " + tankID + " recycled (" + mode + ") for " + coin + " coin");
            session.Send(FID.ScRecycleTank, session.Reply().WriteInt(tankID));
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin, PlayerAttributeType.Diamond);
        }

        /// <summary>Whether the account meets the tank's unlock condition (TankUnLockType).</summary>
        private static bool isUnlocked(Account account, GameData data, t_tank_unlock_templete unlock)
        {
            switch ((TankUnLockType)unlock.unlock_type)
            {
                case TankUnLockType.None:
                    return true;
                case TankUnLockType.LevelUnlock:
                    return account.Level >= int.Parse(unlock.unlock_value);
                case TankUnLockType.HonourUnlock:
                    return account.Honor > int.Parse(unlock.unlock_value);
                case TankUnLockType.VIPUnlock:
                    return data.VipTemplate(account.VipTemplateID).type >= int.Parse(unlock.unlock_value);
                case TankUnLockType.TankUnlock:
                    return unlock.unlock_value.Split('|').Any(id => account.Tanks.ContainsKey(int.Parse(id)));
                default:
                    return false;
            }
        }

        /// <summary>The tank's price in the money: its cost times its discount (ten-thousandths).</summary>
        private static int tankPrice(GameData data, t_player_tank_templete tank, UnlockCostType costType)
        {
            t_discount_templete discount = data.Base.t_discount_templete_List.FirstOrDefault(p => p.discount_id == tank.id);
            int cost = costType == UnlockCostType.Coin ? tank.cost_cy_coin : costType == UnlockCostType.Diamond ? tank.cost_cy_diamond : 0;
            return (int)(cost * (discount == null ? 10000 : discount.discount) / 10000L);
        }

        private static int recycleDiamond(GameData data, RecycleMode mode)
        {
            return recycleParam(data, "tank_recycle_diamond", mode);
        }

        /// <summary>The mode's share of the tank's coin price plus the coins spent on its parts' levels.</summary>
        private static int recycleCoin(GameData data, Account account, int tankID, RecycleMode mode)
        {
            int spent = data.Tank(tankID).cost_cy_coin;
            foreach (OwnedPart part in account.Tanks[tankID])
            {
                t_tank_part_details_templete owned = data.Base.t_tank_part_details_templete_List.First(p => p.id == part.PartID);
                spent += data.Base.t_tank_part_details_templete_List
                    .Where(p => p.tank_template_id == tankID && p.tank_part_type_id == owned.tank_part_type_id && p.level < owned.level)
                    .Sum(p => p.cost_cy_coin);
            }
            return (int)((long)spent * recycleParam(data, "tank_recycle_rate", mode) / 10000);
        }

        /// <summary>The mode's value in a game parameter holding one value a mode, separated by '|'.</summary>
        private static int recycleParam(GameData data, string name, RecycleMode mode)
        {
            return int.Parse(data.ParamString(name).Split('|')[Array.IndexOf(_recycleModes, mode)]);
        }
    }
}
