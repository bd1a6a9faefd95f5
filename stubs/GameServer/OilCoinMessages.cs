// Money and refills: coins exchanged for diamonds or for one of the day's free exchanges, oil
// bought with diamonds and oil coming back with time, and the daily free oil of the activities
// inside their claim windows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class OilCoinMessages
    {
        /// <summary>Error codes (t_error_code_templete ids) of the refusals.</summary>
        public const int ErrorNoExchangeLeft = 240;
        public const int ErrorNoOilBuyLeft = 241;
        public const int ErrorOilFull = 242;
        public const int ErrorNotInClaimTime = 243;
        public const int ErrorRewardTaken = 244;
        public const int ErrorRewardNotReached = 245;

        /// <summary>ScExchangeCoin's crit multiplier of one exchange, in ten-thousandths: no crit (x1).</summary>
        private const int NoCritMultiplier = 10000;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsExchangeCoin, exchangeCoin);
            table.Add(FID.CsBuyOil, buyOil);
            table.Add(FID.CsOilReco, oilRecovery);
            table.Add(FID.CsReceiveActivityReward, receiveActiveReward);
        }

        /// <summary>
        /// The account's state in an activity: a daily oil activity is complete once taken today,
        /// reached inside its claim window (its t_time_templete row, by the server's clock) and not
        /// reached outside it; the other activities are not reached.
        /// </summary>
        public static ActivityState ActivityStateOf(GameServer server, Account account, t_activity_templete activity)
        {
            if (activity.activity_group != (int)AvtivityGroupType.DailyOil)
            {
                return ActivityState.TiaoJianNoReach;
            }
            DateTime now = server.Clock();
            DateTime takenOn;
            if (account.ActivityRewardTakenOn.TryGetValue(activity.id, out takenOn) && takenOn == now.Date)
            {
                return ActivityState.Complete;
            }
            t_time_templete time = server.BaseData.t_time_templete_List.FirstOrDefault(p => p.id == activity.activity_time);
            return time != null && isInDailyWindow(time, now) ? ActivityState.TiaoJianReach : ActivityState.TiaoJianNoReach;
        }

        /// <summary>
        /// Body: short count, int ExchangeCoinType. Each exchange gives the coins of the player's
        /// level (exchange_coin_base). A free one takes one of the day's FreeNumForCoin exchanges; a
        /// paid one one of the VIP level's exchange_coin_num and the diamonds of its number among the
        /// day's exchanges (DiamondToExchangeNum). The exchanges stop at the first that cannot be
        /// made; when none was made, ScExchangeCoin false and the reason. Otherwise ScExchangeCoin
        /// (count, coins, no crit), the changed coin and diamond and the new exchange info.
        /// </summary>
        private static void exchangeCoin(ClientSession session, RequestReader request)
        {
            short count = request.ReadShort();
            ExchangeCoinType type = (ExchangeCoinType)request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int coinsEach = data.Base.t_level_tili_templete_List.First(p => p.level == account.Level).exchange_coin_base;
            int made = 0;
            int refusal = 0;
            while (made < count)
            {
                if (type == ExchangeCoinType.Free)
                {
                    if (account.FreeCoinExchangesToday >= data.ParamInt("FreeNumForCoin"))
                    {
                        refusal = ErrorNoExchangeLeft;
                        break;
                    }
                    account.FreeCoinExchangesToday++;
                }
                else
                {
                    if (account.DiamondCoinExchangesToday >= data.VipTemplate(account.VipTemplateID).exchange_coin_num)
                    {
                        refusal = ErrorNoExchangeLeft;
                        break;
                    }
                    int price = exchangePrice(data, account.FreeCoinExchangesToday + account.DiamondCoinExchangesToday + 1);
                    if (account.Diamond < price)
                    {
                        refusal = LoginMessages.ErrorNotEnoughDiamond;
                        break;
                    }
                    account.Diamond -= price;
                    account.DiamondCoinExchangesToday++;
                }
                account.Coin += coinsEach;
                made++;
            }
            if (made == 0)
            {
                session.Send(FID.ScExchangeCoin, session.Reply().WriteBool(false));
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                return;
            }
            ReplyWriter reply = session.Reply().WriteBool(true).WriteShort((ushort)made).WriteInt(made * coinsEach);
            if (made > 1)
            {
                reply.WriteShort(0);
            }
            else
            {
                reply.WriteInt(NoCritMultiplier);
            }
            session.Send(FID.ScExchangeCoin, reply);
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin, PlayerAttributeType.Diamond);
            PlayerDataMessages.SendExchangeCoin(session, data);
        }

        /// <summary>
        /// No body. Fills the oil up to the limit for the diamonds of the day's next purchase
        /// (oil_price "number,price|...", its last price past the end). Refused (ScBuyOil false and
        /// the reason) when the VIP level's buy_oil_times are used up, the oil is full or the
        /// diamonds are too few. Success: the changed oil and diamond, the day's purchase count and
        /// ScBuyOil true.
        /// </summary>
        private static void buyOil(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int maxOil = data.MaxOil(account);
            int price = oilPrice(data, account.OilBoughtToday + 1);
            int refusal = 0;
            if (account.OilBoughtToday >= data.VipTemplate(account.VipTemplateID).buy_oil_times)
            {
                refusal = ErrorNoOilBuyLeft;
            }
            else if (account.Oil >= maxOil)
            {
                refusal = ErrorOilFull;
            }
            else if (account.Diamond < price)
            {
                refusal = LoginMessages.ErrorNotEnoughDiamond;
            }
            if (refusal != 0)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                session.Send(FID.ScBuyOil, session.Reply().WriteBool(false));
                return;
            }
            account.Diamond -= price;
            account.Oil = maxOil;
            account.OilBoughtToday++;
            account.OilRecoveryStartMs = 0;
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Oil, PlayerAttributeType.Diamond);
            session.Send(FID.ScBuyOilCount, session.Reply().WriteInt(account.OilBoughtToday));
            session.Send(FID.ScBuyOil, session.Reply().WriteBool(true));
        }

        /// <summary>
        /// No body. Below the limit, one point of oil comes back each oil_time seconds, counted from
        /// the first recovery request after the oil fell below it; the points due are added (up to
        /// the limit) and sent. Then ScOilCountDown: when the next point is due.
        /// </summary>
        private static void oilRecovery(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int maxOil = data.MaxOil(account);
            long period = data.ParamInt("oil_time") * 1000L;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (account.Oil >= maxOil)
            {
                account.OilRecoveryStartMs = 0;
            }
            else
            {
                if (account.OilRecoveryStartMs == 0)
                {
                    account.OilRecoveryStartMs = now;
                }
                long points = (now - account.OilRecoveryStartMs) / period;
                int added = (int)Math.Min(points, maxOil - account.Oil);
                account.Oil += added;
                account.OilRecoveryStartMs = account.Oil >= maxOil ? 0 : account.OilRecoveryStartMs + points * period;
                if (added > 0)
                {
                    PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Oil);
                }
            }
            long nextPoint = (account.OilRecoveryStartMs == 0 ? now : account.OilRecoveryStartMs) + period;
            session.Send(FID.ScOilCountDown, session.Reply().WriteLong(nextPoint));
        }

        /// <summary>
        /// Body: int t_activity_templete id. A reached activity (ActivityStateOf: a daily oil one
        /// inside its claim window, not taken today) gives its prop_reward ("attribute:count|...")
        /// and is taken for the day. Refused (ScReceiveActivityReward false and the reason)
        /// otherwise. Success: the changed attributes, then ScReceiveActivityReward true and the id.
        /// </summary>
        private static void receiveActiveReward(ClientSession session, RequestReader request)
        {
            int activityID = request.ReadInt();
            Account account = session.Account;
            GameServer server = session.Server;
            t_activity_templete activity = server.BaseData.t_activity_templete_List.FirstOrDefault(p => p.id == activityID);
            ActivityState state = activity == null ? ActivityState.None : ActivityStateOf(server, account, activity);
            if (state != ActivityState.TiaoJianReach)
            {
                int refusal = state == ActivityState.Complete ? ErrorRewardTaken
                    : activity != null && activity.activity_group == (int)AvtivityGroupType.DailyOil ? ErrorNotInClaimTime
                    : ErrorRewardNotReached;
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                session.Send(FID.ScReceiveActivityReward, session.Reply().WriteBool(false));
                return;
            }
            List<PlayerAttributeType> changed = new List<PlayerAttributeType>();
            foreach (string entry in (activity.prop_reward ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = entry.Split(':');
                PlayerAttributeType attribute = (PlayerAttributeType)int.Parse(cells[0], CultureInfo.InvariantCulture);
                Rewards.AddAttribute(account, attribute, int.Parse(cells[1], CultureInfo.InvariantCulture));
                changed.Add(attribute);
            }
            account.ActivityRewardTakenOn[activity.id] = server.Clock().Date;
            PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            session.Send(FID.ScReceiveActivityReward, session.Reply().WriteBool(true).WriteInt(activity.id));
        }

        /// <summary>True when the time of day lies from the row's from hour:minute to its to hour:minute (whole minute).</summary>
        private static bool isInDailyWindow(t_time_templete time, DateTime now)
        {
            int minute = now.Hour * 60 + now.Minute;
            return minute >= time.from_hour * 60 + time.from_minuter && minute <= time.to_hour * 60 + time.to_minuter;
        }

        /// <summary>The diamonds of the day's exchange of that number: the DiamondToExchangeNum range "from,to,diamonds" holding it, else 0.</summary>
        private static int exchangePrice(GameData data, int number)
        {
            foreach (string range in data.ParamString("DiamondToExchangeNum").Split('|'))
            {
                int[] cells = range.Split(',').Select(int.Parse).ToArray();
                if (number >= cells[0] && number <= cells[1])
                {
                    return cells[2];
                }
            }
            return 0;
        }

        /// <summary>The diamonds of the day's oil purchase of that number (oil_price), the last price past the end.</summary>
        private static int oilPrice(GameData data, int number)
        {
            string[] prices = data.ParamString("oil_price").Split('|');
            foreach (string price in prices)
            {
                string[] cells = price.Split(',');
                if (int.Parse(cells[0]) == number)
                {
                    return int.Parse(cells[1]);
                }
            }
            return int.Parse(prices.Last().Split(',')[1]);
        }
    }
}
