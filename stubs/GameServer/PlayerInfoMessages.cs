// A player's info card (own or another's) and ladder card, a player's tank for the tank info
// window, and the honor rank push the tank window reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class PlayerInfoMessages
    {
        /// <summary>Answer code of a card that was found.</summary>
        public const int CardFound = 1;

        /// <summary>Error code (a t_error_code_templete id) of a card of no player with a role.</summary>
        public const int ErrorPlayerNotFound = 110;

        /// <summary>The honor season the server runs; it ends with the month.</summary>
        public const int HonorSeason = 1;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsShowPlayerInfo, showPlayerInfo);
            table.Add(FID.CsShowLadderInfo, showLadderInfo);
            table.Add(FID.CsViewTankInfo, viewTankInfo);
        }

        /// <summary>
        /// ScCurrentHonorRankAndMilitaryID: the honor season, its end and the military rank of the
        /// account's honor (the first rank whose end_honor is above it); the highest rank is the same,
        /// as honor is never lost.
        /// </summary>
        public static void SendHonorRank(ClientSession session)
        {
            GameData data = new GameData(session.Server.BaseData);
            DateTime now = DateTime.UtcNow;
            DateTime seasonEnd = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
            int rankID = militaryRank(data, session.Account).id;
            session.Send(FID.ScCurrentHonorRankAndMilitaryID, session.Reply()
                .WriteInt(HonorSeason)
                .WriteLong(new DateTimeOffset(seasonEnd).ToUnixTimeMilliseconds())
                .WriteInt(rankID)
                .WriteInt(rankID));
        }

        /// <summary>Body: the player's UserID. ScShowPlayerInfo: the card and the battle record of all battles.</summary>
        private static void showPlayerInfo(ClientSession session, RequestReader request)
        {
            Account shown = findRole(session.Server, request.ReadLong());
            ReplyWriter reply = session.Reply();
            writeCard(reply, shown, shown == null ? null : shown.Record);
            if (shown == null)
            {
                reply.WriteInt(0).WriteInt(0).WriteInt(0).WriteInt(0).WriteInt(0).WriteInt(0).WriteString(string.Empty);
            }
            else
            {
                reply.WriteInt(shown.Level)
                    .WriteInt(shown.Exp)
                    .WriteInt(shown.Honor)
                    .WriteInt(honorTop(session.Server, shown))
                    .WriteInt(shown.Honor)
                    .WriteInt(shown.CurrentTankID)
                    .WriteString(LegionMessages.LegionNameOf(session.Server, shown));
            }
            session.Send(FID.ScShowPlayerInfo, reply);
        }

        /// <summary>
        /// Body: the player's UserID. ScShowLadderInfo: the card, the record of ladder battles, the
        /// ladder rank of the player's merit (as in the login push), its promotion state.
        /// </summary>
        private static void showLadderInfo(ClientSession session, RequestReader request)
        {
            Account shown = findRole(session.Server, request.ReadLong());
            ReplyWriter reply = session.Reply();
            writeCard(reply, shown, shown == null ? null : shown.LadderRecord);
            if (shown == null)
            {
                reply.WriteInt(0).WriteInt(0);
            }
            else
            {
                GameData data = new GameData(session.Server.BaseData);
                t_exploit_templete rank = data.Base.t_exploit_templete_List
                    .Where(p => p.exploit_num <= shown.LadderJunGong)
                    .OrderBy(p => p.exploit_num)
                    .LastOrDefault();
                reply.WriteInt(rank == null ? 0 : rank.id).WriteInt(shown.LadderJunGong);
            }
            reply.WriteByte((byte)(shown == null ? PromotionMode.None : ModeMessages.LadderPromotionState(new GameData(session.Server.BaseData), shown))).WriteInt(0);
            session.Send(FID.ScShowLadderInfo, reply);
        }

        /// <summary>
        /// Body: the player's UserID. ScViewTankInfo: the player and the equipped tank with its values
        /// (the template's plus its parts'), its skills, the equipped techs, the owned tanks (a tank
        /// is at its top when it has three stars and its parts' levels reach their maximum), no chips
        /// (none are kept yet) and the tank's parts. A player without a role gets no answer.
        /// </summary>
        private static void viewTankInfo(ClientSession session, RequestReader request)
        {
            long uid = request.ReadLong();
            Account shown = findRole(session.Server, uid);
            if (shown == null)
            {
                session.Server.Log("tank of " + uid + " asked: no such role");
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            List<OwnedPart> parts = shown.Tanks[shown.CurrentTankID];
            Dictionary<PlayerAttributeType, int> values = PlayerDataMessages.TankAttributes(data, shown.CurrentTankID, parts);
            ReplyWriter reply = session.Reply()
                .WriteLong(shown.Uid)
                .WriteInt(shown.Level)
                .WriteString(shown.Name)
                .WriteInt(data.VipTemplate(shown.VipTemplateID).type)
                .WriteInt(shown.CurrentTankID)
                .WriteInt(partLevels(data, parts))
                .WriteInt(values[PlayerAttributeType.Attack])
                .WriteInt(values[PlayerAttributeType.MaxHP])
                .WriteInt(values[PlayerAttributeType.Crit])
                .WriteInt(values[PlayerAttributeType.AttackDistance])
                .WriteInt(values[PlayerAttributeType.MoveSpeed])
                .WriteInt(values[PlayerAttributeType.AttackSpeed])
                .WriteInt(values[PlayerAttributeType.BattlePower])
                .WriteInt(militaryRank(data, shown).id)
                .WriteInt(values[PlayerAttributeType.Ammor]);
            List<OwnedSkill> skills = shown.Skills.Where(s => s.TankID == shown.CurrentTankID).ToList();
            reply.WriteInt(skills.Count);
            foreach (OwnedSkill skill in skills)
            {
                reply.WriteInt(skill.SkillID);
            }
            List<OwnedTech> techs = shown.Techs.Where(t => t.EquipState == (byte)TechEquipState.Equiped).ToList();
            reply.WriteInt(techs.Count);
            foreach (OwnedTech tech in techs)
            {
                reply.WriteInt(tech.TechType).WriteInt(tech.TechID).WriteByte(tech.EquipState);
            }
            reply.WriteInt(shown.Tanks.Count);
            foreach (KeyValuePair<int, List<OwnedPart>> tank in shown.Tanks)
            {
                reply.WriteInt(tank.Key).WriteBool(isTopTank(data, tank.Key, tank.Value));
            }
            reply.WriteInt(0);
            reply.WriteInt(parts.Count);
            foreach (OwnedPart part in parts)
            {
                reply.WriteInt(part.PartID);
            }
            session.Send(FID.ScViewTankInfo, reply);
        }

        /// <summary>The IPlayerInformation part: result, player, VIP and the record; zeros for no player.</summary>
        private static void writeCard(ReplyWriter reply, Account shown, BattleRecord record)
        {
            if (shown == null)
            {
                reply.WriteInt(ErrorPlayerNotFound).WriteLong(0).WriteString(string.Empty).WriteInt(0);
                record = new BattleRecord();
            }
            else
            {
                reply.WriteInt(CardFound).WriteLong(shown.Uid).WriteString(shown.Name).WriteInt(shown.VipTemplateID);
            }
            // Rates in hundredths of a percent.
            reply.WriteInt(record.Battles)
                .WriteInt(record.Wins)
                .WriteInt(record.Battles == 0 ? 0 : record.Wins * 10000 / record.Battles)
                .WriteInt(record.Mvps)
                .WriteInt(record.Kills)
                .WriteInt(record.Deaths)
                .WriteInt(record.Shots == 0 ? 0 : record.Hits * 10000 / record.Shots)
                .WriteInt(record.Damage);
        }

        private static Account findRole(GameServer server, long uid)
        {
            return server.Accounts.FirstOrDefault(a => a.Uid == uid && a.HasRole);
        }

        /// <summary>The place of the player among the roles with honor, most first; 0 without honor.</summary>
        private static int honorTop(GameServer server, Account account)
        {
            if (account.Honor <= 0)
            {
                return 0;
            }
            return 1 + server.Accounts.Count(a => a.HasRole && a.Honor > account.Honor);
        }

        private static t_military_rank_templete militaryRank(GameData data, Account account)
        {
            List<t_military_rank_templete> ranks = data.Base.t_military_rank_templete_List.OrderBy(p => p.end_honor).ToList();
            return ranks.FirstOrDefault(p => p.end_honor > account.Honor) ?? ranks.Last();
        }

        private static int partLevels(GameData data, List<OwnedPart> parts)
        {
            return parts.Sum(p => data.Base.t_tank_part_details_templete_List.First(d => d.id == p.PartID).level);
        }

        /// <summary>Three stars or more and the parts' levels at the sum of their types' max_level.</summary>
        private static bool isTopTank(GameData data, int tankID, List<OwnedPart> parts)
        {
            t_player_tank_templete tank = data.Tank(tankID);
            t_tank_base_templete tankBase = data.Base.t_tank_base_templete_List.First(b => b.id == tank.res_id);
            if (tankBase.starlevel < 3)
            {
                return false;
            }
            int maxLevels = tank.starlevel_up_condition.Split('|')
                .Select(c => int.Parse(c.Split(',')[0]))
                .Sum(type => data.Base.t_tank_part_types_templete_List.First(t => t.detail_type_id == type).max_level);
            return partLevels(data, parts) >= maxLevels;
        }
    }
}
