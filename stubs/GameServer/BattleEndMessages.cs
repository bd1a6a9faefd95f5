// The end of a battle: a player leaving early (ApplyExitBattle answered with ScApplyExitGame
// BattleForceQuit to every player of the battle), the end the server decides (at the battle's
// EndTime, when a side of an encounter or ladder battle reaches the killcount parameter, or
// when a side occupies the flag) with the
// awards (ScApplyExitGame BattleFinishedQuit, ScBattleEndRank, ScBattleAwards or the ladder's
// ScTiantiBattleAwards) given to the accounts, the battle's rank (GetBattleRank), the control mode
// reported at the end and the return to the lobby (GotoLobbyTeamComplate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Net.Model;

namespace GameServerStandIn
{
    public static class BattleEndMessages
    {
        /// <summary>How often a battle's end (its EndTime, the kills of its sides) is checked.</summary>
        private const int CheckMilliseconds = 500;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsApplyExitGame, applyExitGame);
            table.Add(FID.CsGetBattleRank, getBattleRank);
            table.Add(FID.CsSendTankControlMode, sendTankControlMode);
            table.Add(FID.CsGotoLobbyTeamComplate, gotoLobbyTeamComplate);
        }

        /// <summary>Starts checking the battle's end, until it is ended.</summary>
        public static void WatchEnd(GameServer server, Battle battle)
        {
            battle.EndTimer = new Timer(state => checkEnd(server, battle), null, CheckMilliseconds, CheckMilliseconds);
        }

        /// <summary>
        /// Ends the battle when a side has occupied the flag (a GetFlag battle: that side wins), when
        /// its EndTime is past, or when a side of an encounter or ladder battle (ZaoYu, TianTi) has
        /// destroyed the killcount parameter's tanks; the side with more kills wins. A Guard Glory
        /// battle ends by its waves (BattleRobotMessages).
        /// </summary>
        private static void checkEnd(GameServer server, Battle battle)
        {
            if (battle.IsEnded || battle.Mode == MatchMode.GuardGlory)
            {
                battle.EndTimer.Dispose();
                return;
            }
            int target = battle.Mode == MatchMode.ZaoYuMatch || battle.Mode == MatchMode.TianTiMatch ? new GameData(server.BaseData).ParamInt("killcount") : 0;
            Dictionary<byte, int> kills = SideKills(battle);
            FlagSide flag = BattleSceneMessages.SceneOf(battle).Sides.FirstOrDefault(s => s.State == OccupyState.OccupySuccess);
            if (flag != null)
            {
                EndBattle(server, battle, flag.Team);
            }
            else if (server.Clock() >= battle.EndTime || (target > 0 && kills.Values.Any(k => k >= target)))
            {
                EndBattle(server, battle, winnerByKills(kills));
            }
        }

        /// <summary>The kills of each side of the battle.</summary>
        public static Dictionary<byte, int> SideKills(Battle battle)
        {
            lock (battle.Lock)
            {
                return battle.Fighters.GroupBy(f => f.Team).ToDictionary(g => g.Key, g => g.Sum(f => f.Kills));
            }
        }

        /// <summary>The side with the most kills; 0 (a draw) when the most are shared.</summary>
        private static byte winnerByKills(Dictionary<byte, int> kills)
        {
            int most = kills.Values.DefaultIfEmpty(0).Max();
            List<byte> sides = kills.Where(k => k.Value == most).Select(k => k.Key).ToList();
            return sides.Count == 1 ? sides[0] : (byte)0;
        }

        /// <summary>
        /// Ends the battle (once): the winning side given wins, the others lose (0: a draw). Each
        /// player's account gets the mode's exp and coin for its result (the battle_award_MODE
        /// parameter), for its kills (battle_kill_award), as the MVP (battle_mvp_award: the most
        /// kills, fewest deaths) and its VIP's rates, levels up, and counts the battle in its
        /// record (a ladder battle: the ladder record and exploit instead). Each player online gets
        /// ScApplyExitGame BattleFinishedQuit, ScBattleEndRank, its awards, ScUpdateAttribute and
        /// ScBattleWinNum (wins and battles joined).
        /// </summary>
        public static void EndBattle(GameServer server, Battle battle, byte winningTeam)
        {
            List<Fighter> rank;
            lock (battle.Lock)
            {
                if (battle.IsEnded)
                {
                    return;
                }
                battle.IsEnded = true;
                rank = RankOf(battle);
            }
            if (battle.EndTimer != null)
            {
                battle.EndTimer.Dispose();
            }
            server.Log("battle " + battle.ID + " ended: " + (winningTeam == 0 ? "a draw" : "side " + winningTeam + " won"));
            GameData data = new GameData(server.BaseData);
            Fighter mvp = rank.FirstOrDefault(f => f.Kills > 0);
            List<ClientSession> sessions = BattleMessages.SessionsOf(server, battle);
            foreach (Fighter fighter in rank.Where(f => !f.IsRobot))
            {
                BattleAwardsResultType result = winningTeam == 0 ? BattleAwardsResultType.PingJu : fighter.Team == winningTeam ? BattleAwardsResultType.Victory : BattleAwardsResultType.Failure;
                ClientSession session = sessions.FirstOrDefault(s => s.Account == fighter.Account);
                ReplyWriter awards = session == null ? new ReplyWriter(fighter.Uid) : session.Reply();
                if (battle.Mode == MatchMode.TianTiMatch)
                {
                    giveLadderAwards(data, battle, fighter, result, fighter == mvp, awards);
                }
                else
                {
                    giveAwards(data, battle, rank, fighter, result, fighter == mvp, awards);
                }
                RewardMessages.CountBattleEnd(server, fighter.Account, result == BattleAwardsResultType.Victory);
                if (session == null)
                {
                    continue;
                }
                ReplyWriter endRank = session.Reply().WriteInt(1).WriteByte((byte)battle.Mode);
                if (battle.Mode != MatchMode.HunZhanMatch && battle.Mode != MatchMode.VirtualNewMatch)
                {
                    endRank.WriteByte(winningTeam);
                }
                WriteRank(endRank, rank);
                try
                {
                    session.Send(FID.ScApplyExitGame, session.Reply().WriteLong(fighter.Uid).WriteByte((byte)ScApplyExitGame.GameExitMode.BattleFinishedQuit));
                    session.Send(FID.ScBattleEndRank, endRank);
                    session.Send(battle.Mode == MatchMode.TianTiMatch ? FID.ScTiantiBattleAwards : FID.ScBattleAwards, awards);
                    PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Coin, PlayerAttributeType.Exp, PlayerAttributeType.Level);
                    PlayerDataMessages.SendBattleWinNum(session);
                }
                catch (Exception ex)
                {
                    server.Log("battle end not sent to " + fighter.Uid + ": " + ex.Message);
                }
            }
        }

        /// <summary>The battle's fighters by rank: the most kills first, then the fewest deaths.</summary>
        public static List<Fighter> RankOf(Battle battle)
        {
            return battle.Fighters.OrderByDescending(f => f.Kills).ThenBy(f => f.Deaths).ToList();
        }

        /// <summary>
        /// Gives a player its awards and writes them as ScBattleAwards reads them: the result (an
        /// encounter or flag battle) or the place (a free battle), the MVP flag, the exp and coin
        /// for the result, as the MVP and of the VIP, the kills' exp and coin as award items, its
        /// side's flag progress (a flag battle; ms, as ScOccupyStateChanged), the fight's counts
        /// (shots, hit rate, damage done) and no multipliers or boxes.
        /// </summary>
        private static void giveAwards(GameData data, Battle battle, List<Fighter> rank, Fighter fighter, BattleAwardsResultType result, bool isMvp, ReplyWriter reply)
        {
            Account account = fighter.Account;
            int[] normal = pair(data.ParamString("battle_award_" + (int)battle.Mode).Split('|')[(int)result - 1]);
            int[] perKill = pair(data.ParamString("battle_kill_award"));
            int[] mvp = isMvp ? pair(data.ParamString("battle_mvp_award")) : new int[2];
            t_vip_templete vip = data.VipTemplate(account.VipTemplateID);
            int vipExp = normal[0] * vip.exp_rate / 10000;
            int vipCoin = normal[1] * vip.money_rate / 10000;
            int killExp = fighter.Kills * perKill[0];
            int killCoin = fighter.Kills * perKill[1];
            account.Exp += normal[0] + mvp[0] + vipExp + killExp;
            account.Coin += normal[1] + mvp[1] + vipCoin + killCoin;
            ModeMessages.LevelUp(account, data);
            countRecord(account.Record, fighter, result, isMvp);
            reply.WriteInt(1).WriteByte((byte)battle.Mode);
            if (battle.Mode == MatchMode.ZaoYuMatch || battle.Mode == MatchMode.GetFlagMatch)
            {
                reply.WriteByte((byte)result);
            }
            if (battle.Mode == MatchMode.HunZhanMatch)
            {
                reply.WriteByte((byte)(rank.IndexOf(fighter) + 1));
            }
            reply.WriteBool(isMvp)
                .WriteInt(normal[0]).WriteInt(normal[1])
                .WriteInt(mvp[0]).WriteInt(mvp[1])
                .WriteInt(vipExp).WriteInt(vipCoin)
                .WriteInt(2)
                .WriteByte((byte)FighterPropsType.Experience).WriteInt(killExp)
                .WriteByte((byte)FighterPropsType.Coin).WriteInt(killCoin)
                .WriteInt(battle.Mode == MatchMode.GetFlagMatch ? BattleSceneMessages.SceneOf(battle).Sides.First(s => s.Team == fighter.Team).Progress : 0)
                .WriteInt(fighter.Kills).WriteInt(fighter.Deaths)
                .WriteInt(fighter.Shots.Count).WriteInt(hitRate(fighter)).WriteInt(fighter.HurtDone)
                .WriteInt(0)
                .WriteInt(0);
        }

        /// <summary>
        /// Gives a ladder player its exploit (ladder_battle_exploit: won on a win, lost on a loss,
        /// never below 0) and writes ScTiantiBattleAwards: the result, the MVP flag, the promotion
        /// state, the rank and exploit, the change (or, in a promotion, this battle's result), the
        /// fight's counts.
        /// </summary>
        private static void giveLadderAwards(GameData data, Battle battle, Fighter fighter, BattleAwardsResultType result, bool isMvp, ReplyWriter reply)
        {
            Account account = fighter.Account;
            int[] exploit = pair(data.ParamString("ladder_battle_exploit"));
            int before = account.LadderJunGong;
            account.LadderJunGong = Math.Max(0, before + (result == BattleAwardsResultType.Victory ? exploit[0] : result == BattleAwardsResultType.Failure ? -exploit[1] : 0));
            countRecord(account.LadderRecord, fighter, result, isMvp);
            countRecord(account.Record, fighter, result, isMvp);
            PromotionMode promotion = ModeMessages.LadderPromotionState(data, account);
            t_exploit_templete ladderRank = ModeMessages.LadderRank(data, account);
            reply.WriteInt(1).WriteByte((byte)battle.Mode).WriteByte((byte)result).WriteBool(isMvp)
                .WriteByte((byte)promotion)
                .WriteInt(ladderRank == null ? 0 : ladderRank.id)
                .WriteInt(account.LadderJunGong);
            if (promotion == PromotionMode.Actived)
            {
                reply.WriteInt(1).WriteByte((byte)result);
            }
            else
            {
                reply.WriteInt(account.LadderJunGong - before);
            }
            reply.WriteInt(fighter.Kills).WriteInt(fighter.Deaths).WriteInt(fighter.Shots.Count).WriteInt(hitRate(fighter)).WriteInt(fighter.HurtDone);
        }

        /// <summary>The share of the fighter's shots that hit, in hundredths of a percent (the awards show 4250 as 42.5%).</summary>
        private static int hitRate(Fighter fighter)
        {
            return fighter.Shots.Count == 0 ? 0 : fighter.HitShots.Count * 10000 / fighter.Shots.Count;
        }

        /// <summary>Counts the battle in a record: battles, wins, MVPs, kills and deaths.</summary>
        private static void countRecord(BattleRecord record, Fighter fighter, BattleAwardsResultType result, bool isMvp)
        {
            record.Battles++;
            record.Wins += result == BattleAwardsResultType.Victory ? 1 : 0;
            record.Mvps += isMvp ? 1 : 0;
            record.Kills += fighter.Kills;
            record.Deaths += fighter.Deaths;
        }

        /// <summary>An "a,b" parameter as two ints.</summary>
        private static int[] pair(string value)
        {
            return value.Split(',').Select(int.Parse).ToArray();
        }

        /// <summary>
        /// The rank rows as ScGetBattleRank, ScBattleEndRank and the death window's record read them:
        /// a count, then each fighter with its damage done, kills, deaths and damage taken.
        /// </summary>
        public static void WriteRank(ReplyWriter reply, List<Fighter> rank)
        {
            reply.WriteInt(rank.Count);
            foreach (Fighter fighter in rank)
            {
                reply.WriteLong(fighter.Uid)
                    .WriteInt(fighter.Level)
                    .WriteByte(fighter.Team)
                    .WriteString(fighter.Name)
                    .WriteInt(fighter.TankID)
                    .WriteInt(fighter.HurtDone)
                    .WriteInt(fighter.Kills)
                    .WriteInt(fighter.Deaths)
                    .WriteInt(fighter.HurtTaken)
                    .WriteByte(0)
                    .WriteString(string.Empty);
            }
        }

        /// <summary>
        /// No body. The player leaves its battle before the end, without awards (LeaveBattle).
        /// Refused (logged, no answer) when the player is in no battle.
        /// </summary>
        private static void applyExitGame(ClientSession session, RequestReader request)
        {
            if (!LeaveBattle(session.Server, session.UserID))
            {
                session.Server.Log("exit of " + session.UserID + " refused: in no battle");
            }
        }

        /// <summary>
        /// The player leaves its battle (its exit, or its client gone): every player of the battle
        /// (the leaver too) gets ScApplyExitGame BattleForceQuit with the leaver's id, and its tank
        /// is taken out; a battle left with no player ends. False when it is in no battle.
        /// </summary>
        public static bool LeaveBattle(GameServer server, long uid)
        {
            Battle battle = BattleMessages.BattleOf(server, uid);
            if (battle == null)
            {
                return false;
            }
            BattleMessages.SendToAll(server, battle, FID.ScApplyExitGame, r => r.WriteLong(uid).WriteByte((byte)ScApplyExitGame.GameExitMode.BattleForceQuit));
            bool isEmpty;
            lock (battle.Lock)
            {
                battle.Fighters.Remove(battle.Fighters.First(f => f.Uid == uid));
                isEmpty = battle.Fighters.All(f => f.IsRobot);
                battle.IsEnded |= isEmpty;
            }
            server.Log("battle " + battle.ID + ": " + uid + " left" + (isEmpty ? ", no player is left" : string.Empty));
            return true;
        }

        /// <summary>
        /// Body: the battle id. ScGetBattleRank: 1, the mode and the battle's fighters by rank (also
        /// after its end); 0 when the player is not in that battle.
        /// </summary>
        private static void getBattleRank(ClientSession session, RequestReader request)
        {
            int battleID = request.ReadInt();
            BattleList list = BattleMessages.BattlesOf(session.Server);
            Battle battle;
            lock (list.Lock)
            {
                list.Battles.TryGetValue(battleID, out battle);
            }
            if (battle == null || battle.Find(session.UserID) == null)
            {
                session.Send(FID.ScGetBattleRank, session.Reply().WriteInt(0));
                return;
            }
            ReplyWriter reply = session.Reply().WriteInt(1).WriteByte((byte)battle.Mode);
            lock (battle.Lock)
            {
                WriteRank(reply, RankOf(battle));
            }
            session.Send(FID.ScGetBattleRank, reply);
        }

        /// <summary>Body: control mode (1 driving, 2 the other), nickname, platform. Logged; no answer.</summary>
        private static void sendTankControlMode(ClientSession session, RequestReader request)
        {
            byte controlMode = request.ReadByte();
            string nickname = request.ReadString();
            int platform = request.ReadInt();
            session.Server.Log("control mode of " + nickname + ": " + controlMode + " (platform " + platform + ")");
        }

        /// <summary>
        /// Body: the room (-1: none). The player is back in the lobby from a battle:
        /// ScGotoLobbyTeamComplate 1 when it is in no battle and in that room (or none), else 0.
        /// </summary>
        private static void gotoLobbyTeamComplate(ClientSession session, RequestReader request)
        {
            int roomID = request.ReadInt();
            Room room = RoomMessages.RoomOf(session.Server, session.Account);
            bool isBack = BattleMessages.BattleOf(session.Server, session.UserID) == null && (roomID == -1 ? room == null : room != null && room.ID == roomID);
            session.Send(FID.ScGotoLobbyTeamComplate, session.Reply().WriteInt(isBack ? 1 : 0));
        }
    }
}
