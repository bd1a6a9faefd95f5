// The shop list and its bills (created, never paid), the activity rewards (first recharge, daily
// oil, ...) with the activity states, and the month card's daily reward.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class ShopMessages
    {
        /// <summary>Answer code of a request done.</summary>
        public const int Done = 1;

        /// <summary>Error codes (t_error_code_templete ids).</summary>
        public const int ErrorGoodsNotOnSale = 220;
        public const int ErrorWrongPrice = 221;
        public const int ErrorNoMonthCard = 222;
        public const int ErrorMonthCardTaken = 223;
        public const int ErrorNotInClaimTime = 243;
        public const int ErrorRewardTaken = 244;
        public const int ErrorRewardNotReached = 245;

        /// <summary>A shop item on sale (ShopItemTemplate.goods_state).</summary>
        private const int GoodsOnSale = 0;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsGetShopTemplateList, getShopTemplateList);
            table.Add(FID.CsCreateBillSpecial, createBillSpecial);
            table.Add(FID.CsCreateBill, createBill);
            table.Add(FID.CsReceiveActivityReward, receiveActivityReward);
            table.Add(FID.CsReciveMonthCardReward, receiveMonthCardReward);
        }

        /// <summary>
        /// The state of an activity for the account: Complete once its reward was taken (daily oil:
        /// today), reached while its time (t_time_templete, by the hour and minute of the day) runs
        /// and its condition is met (daily oil: none; first recharge: money paid in), else not reached.
        /// </summary>
        public static ActivityState StateOf(Account account, GameData data, t_activity_templete activity, DateTime now)
        {
            DateTime taken;
            if (account.ActivityRewardDates.TryGetValue(activity.id, out taken)
                && (activity.activity_group != (int)AvtivityGroupType.DailyOil || taken == now.Date))
            {
                return ActivityState.Complete;
            }
            bool isMet;
            switch ((AvtivityGroupType)activity.activity_group)
            {
                case AvtivityGroupType.DailyOil: isMet = true; break;
                case AvtivityGroupType.FirstRecharge: isMet = account.RechargeTotal > 0; break;
                default: isMet = false; break;
            }
            return isMet && isRunning(data, activity, now) ? ActivityState.TiaoJianReach : ActivityState.TiaoJianNoReach;
        }

        /// <summary>ScGetShopTemplateList: a byte count, then every shop row of the data.</summary>
        private static void getShopTemplateList(ClientSession session, RequestReader request)
        {
            GameData data = new GameData(session.Server.BaseData);
            List<t_shop_templete> goods = data.Base.t_shop_templete_List.ToList();
            ReplyWriter reply = session.Reply().WriteByte((byte)goods.Count);
            foreach (t_shop_templete item in goods)
            {
                reply.WriteInt(item.id)
                    .WriteInt(item.goods_price)
                    .WriteInt(item.goods_num)
                    .WriteInt(item.presented_num)
                    .WriteInt(item.goods_type)
                    .WriteInt(item.goods_state)
                    .WriteInt(item.hot_state)
                    .WriteString(item.goods_pic_name)
                    .WriteInt(item.order_num)
                    .WriteString(item.goods_des)
                    .WriteString(item.goods_name);
            }
            session.Send(FID.ScGetShopTemplateList, reply);
        }

        /// <summary>
        /// Body: shop template id, price, a count and that many strings. A bill of goods on sale at
        /// that price is kept (unpaid: payments never reach this server) and answered with
        /// ScCreateBillSpecial: 1, the platform type (not read by the client; 0), the bill id, the
        /// goods and the request's strings handed back. Otherwise the error code alone.
        /// </summary>
        private static void createBillSpecial(ClientSession session, RequestReader request)
        {
            int shopID = request.ReadInt();
            int price = request.ReadInt();
            int count = request.ReadInt();
            List<string> extras = new List<string>();
            for (int i = 0; i < count; i++)
            {
                extras.Add(request.ReadString());
            }
            Account account = session.Account;
            int result = billResult(session.Server, shopID, price);
            ReplyWriter reply = session.Reply().WriteInt(result);
            if (result == Done)
            {
                string billID = account.Uid + "-" + (account.Bills.Count + 1);
                account.Bills.Add(billID, shopID);
                session.Server.Log("bill " + billID + " of goods " + shopID + " at " + price + " created, unpaid");
                extras = platformOrder(session.Server.Platform, extras, billID, shopID, account, session.Server.Clock());
                reply.WriteInt(0).WriteString(billID).WriteInt(shopID).WriteInt(extras.Count);
                foreach (string extra in extras)
                {
                    reply.WriteString(extra);
                }
            }
            session.Send(FID.ScCreateBillSpecial, reply);
        }

        /// <summary>
        /// What the channel's payment platform answers when the bill is registered with it, for the
        /// channels whose callers pay with it: JL the submit time and its order id, KuPai its goods
        /// number, the open id and the login token, Vivo the access key, the bill and its order id;
        /// the other channels get the request's strings handed back.
        /// </summary>
        private static List<string> platformOrder(int platform, List<string> extras, string billID, int shopID, Account account, DateTime now)
        {
            switch ((OPPlatformType)platform)
            {
                case OPPlatformType.TankJL:
                    return new List<string> { now.ToString("yyyyMMddHHmmss"), "jl-" + billID };
                case OPPlatformType.TankKuPai:
                    return new List<string> { shopID.ToString(), account.OpenID, account.OpenID };
                case OPPlatformType.TankVivo:
                    return new List<string> { "key-" + billID, billID, "vivo-" + billID };
                default:
                    return extras;
            }
        }

        /// <summary>
        /// Body: shop template id, price. A bill of goods on sale at that price is kept (unpaid) and
        /// answered with ScCreateBill: 1, the bill id (a number: the uid's thousands and the bill's
        /// count), the goods. Otherwise the error code alone.
        /// </summary>
        private static void createBill(ClientSession session, RequestReader request)
        {
            int shopID = request.ReadInt();
            int price = request.ReadInt();
            Account account = session.Account;
            int result = billResult(session.Server, shopID, price);
            ReplyWriter reply = session.Reply().WriteInt(result);
            if (result == Done)
            {
                long billID = account.Uid * 1000 + account.Bills.Count + 1;
                account.Bills.Add(billID.ToString(), shopID);
                session.Server.Log("bill " + billID + " of goods " + shopID + " at " + price + " created, unpaid");
                reply.WriteLong(billID).WriteInt(shopID);
            }
            session.Send(FID.ScCreateBill, reply);
        }

        /// <summary>Done for goods on sale at that price; else why no bill is made.</summary>
        private static int billResult(GameServer server, int shopID, int price)
        {
            t_shop_templete goods = server.BaseData.t_shop_templete_List.FirstOrDefault(p => p.id == shopID);
            return goods == null || goods.goods_state != GoodsOnSale ? ErrorGoodsNotOnSale
                : goods.goods_price != price ? ErrorWrongPrice : Done;
        }

        /// <summary>
        /// Body: the t_activity_templete id. A reached activity gives its rewards (prop_reward
        /// "attribute:count", item_reward "prop:count", tank_reward with ScTankChange), is marked
        /// taken and answers ScReceiveActivityReward(true, id) after the attribute update; any other
        /// gets the reason (taken, a daily oil outside its claim time, not reached) and (false).
        /// The activity states follow.
        /// </summary>
        private static void receiveActivityReward(ClientSession session, RequestReader request)
        {
            int activityID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_activity_templete activity = data.Base.t_activity_templete_List.FirstOrDefault(p => p.id == activityID);
            DateTime now = session.Server.Clock();
            ActivityState state = activity == null ? ActivityState.None : StateOf(account, data, activity, now);
            if (state != ActivityState.TiaoJianReach)
            {
                int refusal = state == ActivityState.Complete ? ErrorRewardTaken
                    : activity != null && activity.activity_group == (int)AvtivityGroupType.DailyOil ? ErrorNotInClaimTime
                    : ErrorRewardNotReached;
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                session.Send(FID.ScReceiveActivityReward, session.Reply().WriteBool(false));
                return;
            }
            List<PlayerAttributeType> changed = Rewards.Give(account, data, rewardList(AwardType.Property, activity.prop_reward));
            Rewards.Give(account, data, rewardList(AwardType.DaoJv, activity.item_reward));
            if (activity.tank_reward > 0 && !account.Tanks.ContainsKey(activity.tank_reward))
            {
                PlayerDataMessages.GiveTank(account, data, activity.tank_reward);
                PlayerDataMessages.SendTankChange(session, activity.tank_reward);
            }
            account.ActivityRewardDates[activity.id] = now.Date;
            if (changed.Count > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            }
            session.Send(FID.ScReceiveActivityReward, session.Reply().WriteBool(true).WriteInt(activity.id));
            PlayerDataMessages.SendActivities(session, data);
        }

        /// <summary>
        /// No body. With a month card whose reward is not taken today, gives the
        /// month_card_per_day_reward ("attribute,count|..."), uses up a day of the card and sends the
        /// attribute update, the card state and ScReciveMonthCardReward(1); otherwise the error code.
        /// </summary>
        private static void receiveMonthCardReward(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            int result = account.MonthCardDays <= 0 ? ErrorNoMonthCard
                : account.MonthCardReceivedToday ? ErrorMonthCardTaken : Done;
            if (result == Done)
            {
                GameData data = new GameData(session.Server.BaseData);
                string rewards = string.Join("|", data.ParamString("month_card_per_day_reward")
                    .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => (int)AwardType.Property + "," + p));
                List<PlayerAttributeType> changed = Rewards.Give(account, data, rewards);
                account.MonthCardReceivedToday = true;
                account.MonthCardDays--;
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
                PlayerDataMessages.SendMonthCard(session);
            }
            session.Send(FID.ScReciveMonthCardReward, session.Reply().WriteInt(result));
        }

        /// <summary>An activity's "id:count|..." reward as a Rewards list of the award type.</summary>
        private static string rewardList(AwardType type, string reward)
        {
            return string.Join("|", (reward ?? string.Empty)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => (int)type + "," + p.Replace(':', ',')));
        }

        /// <summary>True while the activity's time row (by hour and minute of the day) holds now; no row: always.</summary>
        private static bool isRunning(GameData data, t_activity_templete activity, DateTime now)
        {
            t_time_templete time = data.Base.t_time_templete_List.FirstOrDefault(p => p.id == activity.activity_time);
            if (time == null)
            {
                return true;
            }
            int minute = now.Hour * 60 + now.Minute;
            return minute >= time.from_hour * 60 + time.from_minuter && minute <= time.to_hour * 60 + time.to_minuter;
        }
    }
}
