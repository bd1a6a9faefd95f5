// The player's data: the pushes that answer GetPlayerInfo (ending with ScSendAttributeEnd) and
// the attribute update push.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class PlayerDataMessages
    {
        /// <summary>The tank parts push; FID names the id ScGetPartLevelUpInfo.</summary>
        private const ushort ScGetTankPart = 402;

        /// <summary>Chip purchases a purple chip is guaranteed after.</summary>
        public const int PurpleChipEvery = 10;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsGetPlayerInfo, getPlayerInfo);
        }

        /// <summary>Adds a tank with its parts at their first level, if the account lacks it.</summary>
        public static void GiveTank(Account account, GameData data, int tankID)
        {
            if (account.Tanks.ContainsKey(tankID))
            {
                return;
            }
            List<OwnedPart> parts = data.Base.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == tankID)
                .GroupBy(p => p.tank_part_type_id)
                .Select(g => g.OrderBy(p => p.level).First())
                .OrderBy(p => p.id)
                .Select(p => new OwnedPart { PartID = p.id, State = (int)TankPartStateType.EnableUpdate })
                .ToList();
            account.Tanks.Add(tankID, parts);
            // Each skill group of the tank starts at its first level, received: ready to upgrade.
            t_player_tank_templete tank = data.Tank(tankID);
            foreach (int group in splitInts(tank.skill_group_id, ','))
            {
                t_tank_skill_templete skill = data.Base.t_tank_skill_templete_List.Where(p => p.skill_group == group).OrderBy(p => p.skill_level).FirstOrDefault();
                if (skill != null)
                {
                    account.Skills.Add(new OwnedSkill { TankID = tankID, SkillID = skill.id, State = (byte)SkillUpgradeState.Received });
                }
            }
        }

        /// <summary>ScBattleWinNum: the account's wins and battles joined.</summary>
        public static void SendBattleWinNum(ClientSession session)
        {
            session.Send(FID.ScBattleWinNum, session.Reply().WriteInt(session.Account.Record.Wins).WriteInt(session.Account.BattlesJoined));
        }

        /// <summary>Sends the changed player attributes (ScUpdateAttribute).</summary>
        public static void SendAttributeUpdate(ClientSession session, params PlayerAttributeType[] attributes)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(0).WriteInt(attributes.Length);
            foreach (PlayerAttributeType attribute in attributes)
            {
                reply.WriteByte((byte)attribute).WriteInt(playerAttribute(account, attribute));
            }
            session.Send(FID.ScUpdateAttribute, reply);
        }

        /// <summary>ScTankChange: result 1, the tank and its parts (id, state, upgrade end in ms).</summary>
        public static void SendTankChange(ClientSession session, int tankID)
        {
            List<OwnedPart> parts = session.Account.Tanks[tankID];
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(tankID).WriteInt(parts.Count);
            foreach (OwnedPart part in parts)
            {
                reply.WriteInt(part.PartID).WriteInt(part.State).WriteLong(part.EndTimeMs);
            }
            session.Send(FID.ScTankChange, reply);
        }

        /// <summary>ScTankSkillsUpdate: the tank's skills (id, upgrade state, collect time in ms).</summary>
        public static void SendTankSkills(ClientSession session, int tankID)
        {
            List<OwnedSkill> skills = session.Account.Skills.Where(s => s.TankID == tankID).ToList();
            ReplyWriter reply = session.Reply().WriteInt(tankID).WriteInt(skills.Count);
            foreach (OwnedSkill skill in skills)
            {
                reply.WriteInt(skill.SkillID).WriteByte(skill.State).WriteLong(skill.ReceiveableTimeMs);
            }
            session.Send(FID.ScTankSkillsUpdate, reply);
        }

        /// <summary>ScUpdateAttribute with one tank's battle values (its type is the tank id).</summary>
        public static void SendTankAttributes(ClientSession session, GameData data, int tankID)
        {
            Dictionary<PlayerAttributeType, int> values = TankAttributes(data, tankID, session.Account.Tanks[tankID]);
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(tankID).WriteInt(values.Count);
            foreach (KeyValuePair<PlayerAttributeType, int> value in values)
            {
                reply.WriteByte((byte)value.Key).WriteInt(value.Value);
            }
            session.Send(FID.ScUpdateAttribute, reply);
        }

        /// <summary>The whole player, in the pushes the client waits for, then ScSendAttributeEnd.</summary>
        private static void getPlayerInfo(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            if (account == null || !account.HasRole)
            {
                session.Server.Log("player info asked before a role exists");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            sendAttributes(session, data);
            sendTankParts(session);
            sendSkills(session);
            sendTechs(session);
            sendProps(session);
            sendModuleStates(session);
            sendGuide(session);
            sendVip(session);
            SendMonthCard(session);
            RewardMessages.SendSevenLogin(session, data);
            RewardMessages.SendDailyAwardsNew(session);
            sendChips(session);
            RewardMessages.SendDailyTasks(session, data);
            RewardMessages.SendAchievements(session, data);
            SendBattleWinNum(session);
            sendFriends(session);
            MailFriendMessages.SendLoginPushes(session);
            SendActivities(session, data);
            RankNoticeMessages.SendLoginNotice(session);
            session.Send(FID.ScReceiveNationalFlag, session.Reply().WriteInt(1).WriteInt(account.CountryID));
            sendLadder(session, data);
            ModeMessages.SendLoginPushes(session, data);
            PlayerInfoMessages.SendHonorRank(session);
            SendExchangeCoin(session, data);
            ChipMessages.SendChipCoreBuyInfo(session);
            session.Send(FID.ScBuyOilCount, session.Reply().WriteInt(account.OilBoughtToday));
            SendBattleWinNum(session);
            session.Send(FID.ScSettingInfo, session.Reply().WriteByte(account.AddFriendState).WriteByte(account.TeamInvitedState));
            session.Send(FID.ScLoginBanShuOrDuiWai, session.Reply().WriteBool(false));
            session.Send(FID.ScSendAttributeEnd, session.Reply());
            LegionMessages.SendLegionOnLogin(session);
        }

        private static readonly PlayerAttributeType[] _playerAttributes =
        {
            PlayerAttributeType.Oil, PlayerAttributeType.Coin, PlayerAttributeType.Diamond,
            PlayerAttributeType.Exp, PlayerAttributeType.Honor, PlayerAttributeType.Level,
        };

        private static int playerAttribute(Account account, PlayerAttributeType attribute)
        {
            switch (attribute)
            {
                case PlayerAttributeType.Oil: return account.Oil;
                case PlayerAttributeType.Coin: return account.Coin;
                case PlayerAttributeType.Diamond: return account.Diamond;
                case PlayerAttributeType.Exp: return account.Exp;
                case PlayerAttributeType.Honor: return account.Honor;
                case PlayerAttributeType.Level: return account.Level;
                default: throw new ArgumentException("not a player attribute: " + attribute);
            }
        }

        /// <summary>
        /// ScGetAttribute: type 0 is the player, every other type is an owned tank (its template id)
        /// with the tank's values plus what its parts add.
        /// </summary>
        private static void sendAttributes(ClientSession session, GameData data)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(1 + account.Tanks.Count);
            reply.WriteInt(0).WriteInt(_playerAttributes.Length);
            foreach (PlayerAttributeType attribute in _playerAttributes)
            {
                reply.WriteByte((byte)attribute).WriteInt(playerAttribute(account, attribute));
            }
            foreach (KeyValuePair<int, List<OwnedPart>> tank in account.Tanks)
            {
                Dictionary<PlayerAttributeType, int> values = TankAttributes(data, tank.Key, tank.Value);
                reply.WriteInt(tank.Key).WriteInt(values.Count);
                foreach (KeyValuePair<PlayerAttributeType, int> value in values)
                {
                    reply.WriteByte((byte)value.Key).WriteInt(value.Value);
                }
            }
            session.Send(FID.ScGetAttribute, reply);
        }

        /// <summary>A tank's battle values: the template's plus its parts' additions.</summary>
        public static Dictionary<PlayerAttributeType, int> TankAttributes(GameData data, int tankID, List<OwnedPart> parts)
        {
            t_player_tank_templete tank = data.Tank(tankID);
            List<t_tank_part_details_templete> details = parts
                .Select(p => data.Base.t_tank_part_details_templete_List.First(d => d.id == p.PartID))
                .ToList();
            int hp = tank.p_hp + details.Sum(d => d.aa_hp);
            int attack = tank.p_attack + details.Sum(d => d.aa_attack);
            int armor = tank.p_armor + details.Sum(d => d.aa_armor);
            int move = tank.p_movement + details.Sum(d => d.aa_movement);
            int rpm = tank.p_rpm + details.Sum(d => d.aa_rpm);
            int crit = tank.p_crit_value + details.Sum(d => d.aa_crit_rate);
            int distance = tank.p_distance3 + details.Sum(d => d.aa_distance);
            return new Dictionary<PlayerAttributeType, int>
            {
                { PlayerAttributeType.MaxHP, hp },
                { PlayerAttributeType.CurrentHP, hp },
                { PlayerAttributeType.Attack, attack },
                { PlayerAttributeType.AttackSpeed, rpm },
                { PlayerAttributeType.MoveSpeed, move },
                { PlayerAttributeType.Ammor, armor },
                { PlayerAttributeType.Crit, crit },
                { PlayerAttributeType.AttackDistance, distance },
                { PlayerAttributeType.BattlePower, hp / 10 + attack + armor + crit },
            };
        }

        private static void sendTankParts(ClientSession session)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(account.Tanks.Count);
            foreach (KeyValuePair<int, List<OwnedPart>> tank in account.Tanks)
            {
                reply.WriteInt(tank.Key).WriteInt(tank.Value.Count);
                foreach (OwnedPart part in tank.Value)
                {
                    reply.WriteInt(part.PartID).WriteInt(part.State).WriteLong(part.EndTimeMs);
                }
            }
            session.Send(ScGetTankPart, reply);
        }

        private static void sendSkills(ClientSession session)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(account.Skills.Count);
            foreach (OwnedSkill skill in account.Skills)
            {
                reply.WriteInt(skill.TankID).WriteInt(skill.SkillID).WriteByte(skill.State).WriteLong(skill.ReceiveableTimeMs);
            }
            session.Send(FID.ScLoadSkillListAll, reply);
        }

        /// <summary>ScGetTechInfoList: result 1, then the owned technologies by type.</summary>
        private static void sendTechs(ClientSession session)
        {
            Account account = session.Account;
            List<IGrouping<int, OwnedTech>> types = account.Techs.GroupBy(t => t.TechType).ToList();
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(types.Count);
            foreach (IGrouping<int, OwnedTech> type in types)
            {
                reply.WriteInt(type.Key).WriteInt(type.Count());
                foreach (OwnedTech tech in type)
                {
                    reply.WriteInt(tech.TechID).WriteByte(tech.EquipState);
                }
            }
            session.Send(FID.ScGetTechInfoList, reply);
        }

        private static void sendProps(ClientSession session)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(account.Props.Count);
            foreach (KeyValuePair<int, int> prop in account.Props)
            {
                reply.WriteInt(prop.Key).WriteInt(prop.Value);
            }
            List<KeyValuePair<byte, int>> equipped = account.EquippedProps.Where(p => p.Value != 0)
                .Concat(account.EquippedSkillProps.Select(id => new KeyValuePair<byte, int>((byte)PropPositionType.SkillPropction, id))).ToList();
            reply.WriteInt(equipped.Count);
            foreach (KeyValuePair<byte, int> prop in equipped)
            {
                reply.WriteInt(prop.Value).WriteByte(prop.Key);
            }
            session.Send(FID.ScGetUserDaoJvList, reply);
        }

        /// <summary>Every module the server has is open, but those closed to the account.</summary>
        private static void sendModuleStates(ClientSession session)
        {
            Module[] modules = (Module[])Enum.GetValues(typeof(Module));
            ReplyWriter reply = session.Reply().WriteInt(modules.Length);
            foreach (Module module in modules)
            {
                reply.WriteInt((int)module).WriteInt((int)(session.Account.ClosedModules.Contains(module) ? ModuleState.Close : ModuleState.Open));
            }
            session.Send(FID.ScGetModuleStateInfo, reply);
        }

        private static void sendGuide(ClientSession session)
        {
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteBool(true).WriteInt(account.GuideCompleteStatus).WriteInt(account.GuideTriggers.Count);
            foreach (int trigger in account.GuideTriggers)
            {
                reply.WriteInt(trigger);
            }
            session.Send(FID.ScLoginNewbieGuideNumber, reply);
        }

        private static void sendVip(ClientSession session)
        {
            Account account = session.Account;
            session.Send(FID.ScVipInfo, session.Reply().WriteInt(1).WriteInt(account.VipTemplateID).WriteInt(account.VipScore));
        }

        public static void SendMonthCard(ClientSession session)
        {
            Account account = session.Account;
            MonthCardState state = account.MonthCardDays <= 0 ? MonthCardState.NotHave
                : account.MonthCardReceivedToday ? MonthCardState.AlreadyRecive : MonthCardState.NotRecive;
            session.Send(FID.ScPlayerMonthCardInfo, session.Reply().WriteInt((int)state).WriteInt(account.MonthCardDays));
        }

        /// <summary>The chip store: its size (the chip_store_add parameter until extended) and the owned chips.</summary>
        private static void sendChips(ClientSession session)
        {
            GameData data = new GameData(session.Server.BaseData);
            Account account = session.Account;
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(ChipMessages.StoreMax(account, data)).WriteInt(account.Chips.Count);
            foreach (OwnedChip chip in account.Chips)
            {
                ChipMessages.WriteChip(reply, chip);
            }
            session.Send(FID.ScReciveChipInfo, reply);
        }

        private static void sendFriends(ClientSession session)
        {
            Account account = session.Account;
            List<Account> friends = session.Server.Accounts.Where(a => account.Friends.Contains(a.Uid)).ToList();
            ReplyWriter reply = session.Reply().WriteInt(0).WriteShort((ushort)friends.Count);
            foreach (Account friend in friends)
            {
                MailFriendMessages.WriteFriendEntry(session.Server, reply, friend);
            }
            session.Send(FID.ScGetFriendsList, reply);
        }

        /// <summary>The activities of the data with their state for this account (ShopMessages.StateOf).</summary>
        public static void SendActivities(ClientSession session, GameData data)
        {
            List<t_activity_templete> activities = data.Base.t_activity_templete_List.ToList();
            ReplyWriter reply = session.Reply().WriteInt(activities.Count);
            foreach (t_activity_templete activity in activities)
            {
                reply.WriteInt(activity.id)
                    .WriteInt(activity.activity_group)
                    .WriteByte((byte)ShopMessages.StateOf(session.Account, data, activity, session.Server.Clock()))
                    .WriteString(activity.activity_content)
                    .WriteInt(0)
                    .WriteInt(activity.activity_time)
                    .WriteInt(activity.activity_notice);
            }
            session.Send(FID.ScSyncActivityState, reply);
        }

        /// <summary>The ladder rank (the first exploit row until the player has merit) and the promotion state.</summary>
        private static void sendLadder(ClientSession session, GameData data)
        {
            Account account = session.Account;
            t_exploit_templete rank = data.Base.t_exploit_templete_List
                .Where(p => p.exploit_num <= account.LadderJunGong)
                .OrderBy(p => p.exploit_num)
                .LastOrDefault();
            session.Send(FID.ScLadderTempIDAndUpgradeState, session.Reply()
                .WriteBool(rank != null)
                .WriteInt(rank != null ? 1 : 0)
                .WriteInt(rank == null ? 0 : rank.id)
                .WriteByte((byte)ModeMessages.LadderPromotionState(data, account))
                .WriteInt(account.LadderJunGong));
        }

        /// <summary>
        /// Coin exchanges left today: free ones (the FreeNumForCoin parameter) and for diamonds (the
        /// VIP level's exchange_coin_num); -1: no free-exchange cool down.
        /// </summary>
        public static void SendExchangeCoin(ClientSession session, GameData data)
        {
            Account account = session.Account;
            int free = Math.Max(0, data.ParamInt("FreeNumForCoin") - account.FreeCoinExchangesToday);
            int forDiamond = Math.Max(0, data.VipTemplate(account.VipTemplateID).exchange_coin_num - account.DiamondCoinExchangesToday);
            session.Send(FID.ScGetExchangeCoinInfo, session.Reply()
                .WriteInt(free)
                .WriteInt(forDiamond)
                .WriteLong(-1)
                .WriteInt(account.FreeCoinExchangesToday + account.DiamondCoinExchangesToday));
        }

        private static IEnumerable<int> splitInts(string text, char separator)
        {
            return (text ?? string.Empty).Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
        }
    }
}
