// The match modes beside the team rooms: the ladder promotion, Guard Glory (its team list, quick
// join and the reset of its joins), the lightning battle and the rewards of the delay download.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class ModeMessages
    {
        /// <summary>Answer code of a request done.</summary>
        public const int Done = 1;

        /// <summary>Error codes (t_error_code_templete ids).</summary>
        public const int ErrorDelayRewardTaken = 430;
        public const int ErrorNoGuardGloryTeam = 431;
        public const int ErrorNoGuardGloryJoins = 432;
        public const int ErrorLightningCount = 433;
        public const int ErrorNotEnoughOil = 434;
        public const int ErrorNotEnoughProps = 435;
        public const int ErrorVipTooLow = 436;

        /// <summary>The most players of a Guard Glory team.</summary>
        public const int GuardGloryTeamSize = 4;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsActiveTiantiPromotion, activeTiantiPromotion);
            table.Add(FID.CsGetGuardGloryTeamInfo, getGuardGloryTeam);
            table.Add(FID.CsQuickJoinTeam, quickJoinTeam);
            table.Add(FID.CsResetCountsForGuardGlory, resetCountsForGuardGlory);
            table.Add(FID.CsBeginLightningBattle, beginLightningBattle);
            table.Add(FID.CsDelayDownload, delayDownload);
        }

        /// <summary>The login pushes of the modes: the Guard Glory counts and the delay-download rewards.</summary>
        public static void SendLoginPushes(ClientSession session, GameData data)
        {
            sendGuardGloryData(session, data);
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(Done).WriteInt(2);
            writeDelayReward(reply, account, data, MatchMode.GetFlagMatch, PlayModeType.PVPPlayMode);
            writeDelayReward(reply, account, data, MatchMode.GuardGlory, PlayModeType.PVEPlayMode);
            session.Send(FID.ScOnGetDelayDownloadRewardInfo, reply);
        }

        /// <summary>The ladder rank of the player's merit: the last exploit row it reaches.</summary>
        public static t_exploit_templete LadderRank(GameData data, Account account)
        {
            return data.Base.t_exploit_templete_List
                .Where(p => p.exploit_num <= account.LadderJunGong)
                .OrderBy(p => p.exploit_num)
                .LastOrDefault();
        }

        /// <summary>
        /// Actived while a promotion is under way. Else a promotion can start when a rank follows the
        /// player's (in the table's order) and the merit is at the rank's exploit_num (the card's
        /// "merit/need"); a player without merit has none to promote with.
        /// </summary>
        public static PromotionMode LadderPromotionState(GameData data, Account account)
        {
            if (account.IsLadderPromotionActive)
            {
                return PromotionMode.Actived;
            }
            t_exploit_templete rank = LadderRank(data, account);
            List<t_exploit_templete> ranks = data.Base.t_exploit_templete_List.ToList();
            bool hasNext = rank != null && ranks.IndexOf(rank) + 1 < ranks.Count;
            return hasNext && account.LadderJunGong > 0 && account.LadderJunGong >= rank.exploit_num ? PromotionMode.CanActive : PromotionMode.UnActive;
        }

        /// <summary>
        /// No body. ScActiveTiantiPromotion: whether the promotion started (it can start, see
        /// LadderPromotionState); when it did, ScLadderTempIDAndUpgradeState pushes the rank with the
        /// promotion under way.
        /// </summary>
        private static void activeTiantiPromotion(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            bool isActive = LadderPromotionState(data, account) == PromotionMode.CanActive;
            account.IsLadderPromotionActive = account.IsLadderPromotionActive || isActive;
            session.Send(FID.ScActiveTiantiPromotion, session.Reply().WriteBool(isActive));
            if (isActive)
            {
                session.Send(FID.ScLadderTempIDAndUpgradeState, session.Reply()
                    .WriteBool(true)
                    .WriteInt(Done)
                    .WriteInt(LadderRank(data, account).id)
                    .WriteByte((byte)PromotionMode.Actived)
                    .WriteInt(account.LadderJunGong));
            }
        }

        /// <summary>
        /// No body. ScGetGuardGloryData (the joins left and resets used), then ScGetGuardGloryTeamInfo:
        /// the open Guard Glory rooms (openGuardGloryRooms), each with its id, leader's name,
        /// difficulty and number of players.
        /// </summary>
        private static void getGuardGloryTeam(ClientSession session, RequestReader request)
        {
            GameData data = new GameData(session.Server.BaseData);
            sendGuardGloryData(session, data);
            ReplyWriter reply = session.Reply().WriteInt(Done);
            lock (RoomMessages.RoomsOf(session.Server).Lock)
            {
                List<Room> rooms = openGuardGloryRooms(session.Server);
                reply.WriteInt(rooms.Count);
                foreach (Room room in rooms)
                {
                    reply.WriteInt(room.ID)
                        .WriteString(room.Leader.Name)
                        .WriteByte((byte)room.Difficulty)
                        .WriteByte((byte)room.Members.Count);
                }
            }
            session.Send(FID.ScGetGuardGloryTeamInfo, reply);
        }

        /// <summary>
        /// No body. ScQuickJoinTeam: the fullest open Guard Glory room the player is not in (the
        /// client then joins it), or an error when no joins are left or no room has a place.
        /// </summary>
        private static void quickJoinTeam(ClientSession session, RequestReader request)
        {
            GameData data = new GameData(session.Server.BaseData);
            Room team;
            lock (RoomMessages.RoomsOf(session.Server).Lock)
            {
                team = openGuardGloryRooms(session.Server)
                    .Where(r => r.Find(session.Account.Uid) == null)
                    .OrderByDescending(r => r.Members.Count)
                    .FirstOrDefault();
            }
            if (guardGloryJoinsLeft(data, session.Account) <= 0)
            {
                session.Send(FID.ScQuickJoinTeam, session.Reply().WriteInt(ErrorNoGuardGloryJoins));
            }
            else if (team == null)
            {
                session.Send(FID.ScQuickJoinTeam, session.Reply().WriteInt(ErrorNoGuardGloryTeam));
            }
            else
            {
                session.Send(FID.ScQuickJoinTeam, session.Reply().WriteInt(Done).WriteInt(team.ID));
            }
        }

        /// <summary>
        /// The Guard Glory rooms players made that are open to join: not matching, with fewer than
        /// GuardGloryTeamSize players, by room id. Called under the room list's lock.
        /// </summary>
        private static List<Room> openGuardGloryRooms(GameServer server)
        {
            return RoomMessages.RoomsOf(server).Rooms.Values
                .Where(r => r.Mode == MatchMode.GuardGlory && !r.IsMatching && r.Members.Count < GuardGloryTeamSize)
                .OrderBy(r => r.ID)
                .ToList();
        }

        /// <summary>
        /// No body, no reply of its own. With a reset left (the VIP level's buy_glory_times) and the
        /// diamonds of the next one (glory_times_diamond, by resets used; the last price past its
        /// end), the joins are all given back. ScGetGuardGloryData pushes the counts either way.
        /// </summary>
        private static void resetCountsForGuardGlory(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            string[] prices = data.ParamString("glory_times_diamond").Split('|');
            int price = int.Parse(prices[Math.Min(account.GuardGloryResetsUsed, prices.Length - 1)].Split(',')[1]);
            int resetsLeft = data.VipTemplate(account.VipTemplateID).buy_glory_times - account.GuardGloryResetsUsed;
            if (resetsLeft > 0 && account.Diamond >= price)
            {
                account.Diamond -= price;
                account.GuardGloryResetsUsed++;
                account.GuardGloryJoinsUsed = 0;
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            }
            else
            {
                session.Server.Log("Guard Glory reset refused: " + resetsLeft + " resets left, " + account.Diamond + " diamonds of " + price);
            }
            sendGuardGloryData(session, data);
        }

        /// <summary>
        /// Body: byte number of battles, byte difficulty. The number is LeftLightningBattleNum, or
        /// RightLightningBattleNum from VIP BeginLightningVIPLevel. The lightning mode's row
        /// (t_playmodel_templete modelType 7) costs oil_need oil and need_item "item,count" props a
        /// battle, the props times the difficulty's lighting_difflevel_consume_rate. Each battle gives
        /// the row's reward_type rewards, its experience raising the level. ScBeginLightningBattle:
        /// the rewards of each battle, or an error code.
        /// </summary>
        private static void beginLightningBattle(ClientSession session, RequestReader request)
        {
            int count = request.ReadByte();
            int difficulty = request.ReadByte();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_playmodel_templete mode = data.Base.t_playmodel_templete_List.First(p => p.modelType == (sbyte)MatchMode.ShanDianMatch);
            string[] rates = data.ParamString("lighting_difflevel_consume_rate").Split(',');
            string[] needItem = mode.need_item.Split(',');
            int propID = int.Parse(needItem[0]);
            int props = difficulty >= 1 && difficulty <= rates.Length ? int.Parse(rates[difficulty - 1], CultureInfo.InvariantCulture) * int.Parse(needItem[1]) * count : -1;
            int owned;
            account.Props.TryGetValue(propID, out owned);
            int result = Done;
            if ((count != data.ParamInt("LeftLightningBattleNum") && count != data.ParamInt("RightLightningBattleNum")) || props < 0)
            {
                result = ErrorLightningCount;
            }
            else if (count == data.ParamInt("RightLightningBattleNum") && data.VipTemplate(account.VipTemplateID).type < data.ParamInt("BeginLightningVIPLevel"))
            {
                result = ErrorVipTooLow;
            }
            else if (account.Oil < mode.oil_need * count)
            {
                result = ErrorNotEnoughOil;
            }
            else if (owned < props)
            {
                result = ErrorNotEnoughProps;
            }
            if (result != Done)
            {
                session.Send(FID.ScBeginLightningBattle, session.Reply().WriteInt(result).WriteInt(0));
                return;
            }
            account.Oil -= mode.oil_need * count;
            if (owned - props > 0)
            {
                account.Props[propID] = owned - props;
            }
            else
            {
                account.Props.Remove(propID);
            }
            ReplyWriter reply = session.Reply().WriteInt(Done).WriteInt(count);
            string[] rewards = mode.reward_type.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i <= count; i++)
            {
                int level = account.Level;
                Rewards.Give(account, data, mode.reward_type);
                LevelUp(account, data);
                reply.WriteInt(i).WriteBool(account.Level > level).WriteInt(rewards.Length);
                foreach (string reward in rewards)
                {
                    string[] cells = reward.Split(',');
                    reply.WriteString(((PlayerAttributeType)int.Parse(cells[1])).ToString()).WriteInt(int.Parse(cells[2]));
                }
            }
            session.Send(FID.ScBeginLightningBattle, reply);
            session.Send(FID.ScDaoJvChange, session.Reply().WriteInt(1).WriteInt(1).WriteInt(propID).WriteInt(owned - props));
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Oil, PlayerAttributeType.Coin, PlayerAttributeType.Exp, PlayerAttributeType.Level);
        }

        /// <summary>
        /// Body: int match mode, int play mode. The first time for Guard Glory or the flag battle,
        /// the download's diamonds (the defense_download_reward or duoqi_download_reward parameter);
        /// ScDelayDownload: the mode with the reward taken, or an error code when it was taken before.
        /// </summary>
        private static void delayDownload(ClientSession session, RequestReader request)
        {
            MatchMode matchMode = (MatchMode)request.ReadInt();
            PlayModeType playMode = (PlayModeType)request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            bool isDelayed = matchMode == MatchMode.GetFlagMatch || matchMode == MatchMode.GuardGlory;
            if (!isDelayed || account.DelayDownloadRewardsTaken.Contains((int)matchMode))
            {
                session.Send(FID.ScDelayDownload, session.Reply().WriteInt(ErrorDelayRewardTaken));
                return;
            }
            account.DelayDownloadRewardsTaken.Add((int)matchMode);
            account.Diamond += delayReward(data, matchMode);
            session.Send(FID.ScDelayDownload, session.Reply().WriteInt(Done).WriteInt((int)matchMode).WriteInt((int)playMode).WriteByte(2));
            PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
        }

        /// <summary>ScGetGuardGloryData: the joins left today, the resets used and the highest difficulty.</summary>
        private static void sendGuardGloryData(ClientSession session, GameData data)
        {
            session.Send(FID.ScGetGuardGloryData, session.Reply()
                .WriteInt(Done)
                .WriteInt(guardGloryJoinsLeft(data, session.Account))
                .WriteInt(session.Account.GuardGloryResetsUsed)
                .WriteByte((byte)PVEDifficultyLevel.Advanced));
        }

        private static int guardGloryJoinsLeft(GameData data, Account account)
        {
            return data.ParamInt("max_join_num_guardglory") - account.GuardGloryJoinsUsed;
        }

        /// <summary>One delay-download entry: mode, play mode, state (1 to take, 2 taken), diamonds.</summary>
        private static void writeDelayReward(ReplyWriter reply, Account account, GameData data, MatchMode matchMode, PlayModeType playMode)
        {
            reply.WriteInt((int)matchMode)
                .WriteInt((int)playMode)
                .WriteByte((byte)(account.DelayDownloadRewardsTaken.Contains((int)matchMode) ? 2 : 1))
                .WriteInt(delayReward(data, matchMode));
        }

        private static int delayReward(GameData data, MatchMode matchMode)
        {
            return data.ParamInt(matchMode == MatchMode.GuardGlory ? "defense_download_reward" : "duoqi_download_reward");
        }

        /// <summary>Takes each level's level_up_req_exp off the experience while it reaches it.</summary>
        public static void LevelUp(Account account, GameData data)
        {
            t_level_templete level = data.Base.t_level_templete_List.FirstOrDefault(l => l.level == account.Level);
            while (level != null && level.level_up_req_exp > 0 && account.Exp >= level.level_up_req_exp
                && data.Base.t_level_templete_List.Any(l => l.level == account.Level + 1))
            {
                account.Exp -= level.level_up_req_exp;
                account.Level++;
                level = data.Base.t_level_templete_List.FirstOrDefault(l => l.level == account.Level);
            }
        }
    }
}
