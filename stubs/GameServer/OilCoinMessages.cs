// Money and refills: coins exchanged for diamonds or for one of the day's free exchanges, oil
// bought with diamonds and oil coming back with time. The daily free oil is an activity reward
// (ShopMessages).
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

        /// <summary>ScExchangeCoin's crit multiplier of one exchange, in ten-thousandths: no crit (x1).</summary>
        private const int NoCritMultiplier = 10000;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsExchangeCoin, exchangeCoin);
            table.Add(FID.CsBuyOil, buyOil);
            table.Add(FID.CsOilReco, oilRecovery);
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
            RewardMessages.CountCoinExchanges(session, made);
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
            long now = new DateTimeOffset(session.Server.Clock()).ToUnixTimeMilliseconds();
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
