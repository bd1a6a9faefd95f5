// Rewards of what the player does and of logging in: the daily tasks with their activeness
// boxes, the achievements, the daily login awards and the seven-day login rewards, with the
// login pushes of their state and the counting of the actions that tasks and achievements
// follow (a coin exchange, a battle's end, a kill, a part upgrade, a flag win, a tank bought).
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

namespace GameServerStandIn
{
    public static class RewardMessages
    {
        /// <summary>Answer code of a request done.</summary>
        public const int Done = 1;

        /// <summary>The kind (task_id) of the activeness boxes, which count the day's finished tasks.</summary>
        public const int TaskActiveness = 3001;

        /// <summary>The kind of daily task, and the operation of achievement, that counts coin exchanges.</summary>
        public const int TaskExchangeCoin = 1004;
        public const string OperationExchangeCoin = "exchange_coin";

        /// <summary>The kinds of daily task that count battles ended, kills, part upgrades and flag wins.</summary>
        public const int TaskBattle = 1001;
        public const int TaskKill = 1002;
        public const int TaskPartUpgrade = 1003;
        public const int TaskFlagWin = 1005;

        /// <summary>
        /// The operations of achievement that count battles won, and that are the tanks owned (the
        /// account's tanks at the time, not a count).
        /// </summary>
        public const string OperationWinBattle = "win_battle";
        public const string OperationOwnTank = "own_tank";

        /// <summary>The daily login awards, "DailyAwardType,count|..." a day of their round.</summary>
        public const string DailyLoginAwardParam = "daily_login_award";

        /// <summary>ScOnRecevieAchievementReward's template id when the chain has no next step.</summary>
        private const int NoNextStep = -1;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsDailyTasksReward, dailyTasksReward);
            table.Add(FID.CsReceiveAchievementReward, receiveAchievementReward);
            table.Add(FID.CsDailyAwardsList, dailyAwardsList);
            table.Add(FID.CsReceiveDailyAwards, receiveDailyAwards);
            table.Add(FID.CsGetSevenLogionReward, getSevenLoginReward);
        }

        /// <summary>
        /// ScDailyTasksInfo: 1, the day's finished tasks, then every daily task with its progress
        /// today and its state (an activeness box's progress is the finished tasks).
        /// </summary>
        public static void SendDailyTasks(ClientSession session, GameData data)
        {
            Account account = session.Account;
            List<t_daily_quest_templete> tasks = data.Base.t_daily_quest_templete_List.ToList();
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(finishedTasks(account, data)).WriteInt(tasks.Count);
            foreach (t_daily_quest_templete task in tasks)
            {
                reply.WriteInt(task.id).WriteInt(taskProgress(account, data, task)).WriteByte((byte)taskState(account, data, task));
            }
            session.Send(FID.ScDailyTasksInfo, reply);
        }

        /// <summary>The current step of every achievement chain not yet done, with the chain's count.</summary>
        public static void SendAchievements(ClientSession session, GameData data)
        {
            Account account = session.Account;
            List<t_achievement_templete> steps = data.Base.t_achievement_templete_List
                .Select(p => p.achievement_id)
                .Distinct()
                .Select(chain => currentStep(account, data, chain))
                .Where(p => p != null)
                .ToList();
            ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(steps.Count);
            foreach (t_achievement_templete step in steps)
            {
                writeAchievement(reply, account, step);
            }
            session.Send(FID.ScAchievementInfo, reply);
        }

        /// <summary>
        /// The seven-day login: running (1) while fewer than seven awards were taken, with the award
        /// of the current day and whether it is still to take (1).
        /// </summary>
        public static void SendSevenLogin(ClientSession session, GameData data)
        {
            Account account = session.Account;
            int day = sevenLoginDay(account);
            t_seven_login_templete award = data.Base.t_seven_login_templete_List.FirstOrDefault(p => p.day_index == day);
            bool running = account.SevenLoginReceivedDay < 7 && award != null;
            session.Send(FID.ScSevenLoginInfo, session.Reply()
                .WriteInt(1)
                .WriteByte(running ? (byte)1 : (byte)0)
                .WriteInt(award == null ? 0 : award.id)
                .WriteByte(account.SevenLoginReceivedDay < day ? (byte)1 : (byte)0));
        }

        /// <summary>Counts coin exchanges for the daily tasks and achievements that follow them.</summary>
        public static void CountCoinExchanges(ClientSession session, int count)
        {
            countAction(session.Server, session.Account, TaskExchangeCoin, OperationExchangeCoin, count);
        }

        /// <summary>Counts a player's battle that ended, and its win, for the tasks and achievements that follow them.</summary>
        public static void CountBattleEnd(GameServer server, Account account, bool isWin)
        {
            countAction(server, account, TaskBattle, isWin ? OperationWinBattle : null, 1);
        }

        /// <summary>Counts a player's kill in battle (a robot's is not counted).</summary>
        public static void CountKill(GameServer server, Account account)
        {
            if (account != null)
            {
                countAction(server, account, TaskKill, null, 1);
            }
        }

        /// <summary>Counts a tank part's upgrade done (its next level reached).</summary>
        public static void CountPartUpgrade(ClientSession session)
        {
            countAction(session.Server, session.Account, TaskPartUpgrade, null, 1);
        }

        /// <summary>Counts the flag won for each player of the side that occupied it.</summary>
        public static void CountFlagWin(GameServer server, Battle battle, byte team)
        {
            foreach (Fighter fighter in battle.Players.Where(f => f.Team == team))
            {
                countAction(server, fighter.Account, TaskFlagWin, null, 1);
            }
        }

        /// <summary>Pushes the tanks-owned achievements that a tank bought moved.</summary>
        public static void CountTankBought(ClientSession session)
        {
            countAction(session.Server, session.Account, 0, OperationOwnTank, 1);
        }

        /// <summary>
        /// Adds the count to the day's progress of the tasks of the kind and to the achievement
        /// chains of the operation (a tanks-owned chain has moved with the account's tanks), and
        /// pushes what moved to the account's player online: ScDailyTasksStateChange for each task
        /// whose progress changed (the activeness boxes with the finished tasks), ScAchievementState
        /// for each chain's current step that was not yet reached.
        /// </summary>
        private static void countAction(GameServer server, Account account, int taskKind, string operation, int count)
        {
            ClientSession session = server.OnlineSessions.FirstOrDefault(s => s.Account == account);
            GameData data = new GameData(server.BaseData);
            Dictionary<int, int> before = data.Base.t_daily_quest_templete_List.ToDictionary(p => p.id, p => taskProgress(account, data, p));
            foreach (t_daily_quest_templete task in data.Base.t_daily_quest_templete_List.Where(p => p.task_id == taskKind))
            {
                account.DailyTaskProgress[task.id] = Math.Min(task.threshold, progress(account.DailyTaskProgress, task.id) + count);
            }
            int finished = finishedTasks(account, data);
            foreach (t_daily_quest_templete task in data.Base.t_daily_quest_templete_List.Where(p => session != null && taskProgress(account, data, p) != before[p.id]))
            {
                session.Send(FID.ScDailyTasksStateChange, session.Reply()
                    .WriteInt(1)
                    .WriteInt(finished)
                    .WriteInt(task.id)
                    .WriteInt(taskProgress(account, data, task))
                    .WriteByte((byte)taskState(account, data, task)));
            }
            foreach (int chain in data.Base.t_achievement_templete_List.Where(p => p.operation == operation).Select(p => p.achievement_id).Distinct())
            {
                t_achievement_templete step = currentStep(account, data, chain);
                if (operation != OperationOwnTank)
                {
                    account.AchievementProgress[chain] = progress(account.AchievementProgress, chain) + count;
                }
                if (session != null && step != null && achievementProgress(account, step) - count < step.threshold)
                {
                    session.Send(FID.ScAchievementState, writeAchievement(session.Reply().WriteInt(1), account, step));
                }
            }
        }

        /// <summary>
        /// Body: the t_daily_quest_templete id. A finished task (an activeness box: enough tasks
        /// finished) not taken today gives its rewards (prop_rewards "attribute,count", item_rewards
        /// "prop,count"), the attribute update and ScDailyTasksRewardReturn(1, id); otherwise the
        /// reason (taken, not finished) and ScDailyTasksRewardReturn(0).
        /// </summary>
        private static void dailyTasksReward(ClientSession session, RequestReader request)
        {
            int taskID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_daily_quest_templete task = data.Base.t_daily_quest_templete_List.FirstOrDefault(p => p.id == taskID);
            DailyTaskState state = task == null ? DailyTaskState.Nono : taskState(account, data, task);
            if (state != DailyTaskState.NoReceive)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(state == DailyTaskState.Receive ? ShopMessages.ErrorRewardTaken : ShopMessages.ErrorRewardNotReached));
                session.Send(FID.ScDailyTasksRewardReturn, session.Reply().WriteInt(0));
                return;
            }
            account.DailyTasksReceived.Add(task.id);
            giveRewards(session, data, task.prop_rewards, task.item_rewards);
            session.Send(FID.ScDailyTasksRewardReturn, session.Reply().WriteInt(Done).WriteInt(task.id));
        }

        /// <summary>
        /// Body: the t_achievement_templete id. The current step of its chain, once the chain's
        /// count reaches its threshold, gives its rewards and answers ScOnRecevieAchievementReward
        /// (1, id, the chain's next step with its state, or -1); otherwise the reason (taken, not
        /// reached) and ScOnRecevieAchievementReward(0).
        /// </summary>
        private static void receiveAchievementReward(ClientSession session, RequestReader request)
        {
            int stepID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_achievement_templete step = data.Base.t_achievement_templete_List.FirstOrDefault(p => p.id == stepID);
            int refusal = step == null ? ShopMessages.ErrorRewardNotReached
                : account.AchievementsReceived.Contains(step.id) ? ShopMessages.ErrorRewardTaken
                : currentStep(account, data, step.achievement_id) != step || achievementState(account, step) != AchievementState.NoReceive ? ShopMessages.ErrorRewardNotReached
                : Done;
            if (refusal != Done)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                session.Send(FID.ScOnRecevieAchievementReward, session.Reply().WriteInt(0));
                return;
            }
            account.AchievementsReceived.Add(step.id);
            giveRewards(session, data, step.prop_rewards, step.item_rewards);
            ReplyWriter reply = session.Reply().WriteInt(Done).WriteInt(step.id);
            t_achievement_templete next = currentStep(account, data, step.achievement_id);
            if (next == null)
            {
                reply.WriteInt(NoNextStep).WriteInt(0).WriteByte(0);
            }
            else
            {
                writeAchievement(reply, account, next);
            }
            session.Send(FID.ScOnRecevieAchievementReward, reply);
        }

        /// <summary>ScDailyAwardsNewMessage: 1 while today's daily login award is to take (a login push too).</summary>
        public static void SendDailyAwardsNew(ClientSession session)
        {
            session.Send(FID.ScDailyAwardsNewMessage, session.Reply().WriteByte(session.Account.DailyAwardTakenToday ? (byte)0 : (byte)1));
        }

        /// <summary>
        /// No body. First ScDailyAwardsNewMessage (1 while today's award is to take), then
        /// ScDailyAwardsList: the round of days of the daily_login_award parameter that holds the
        /// next award, each day with its award (DailyAwardType, count) and state (taken, to take
        /// today, later), and the state of today's.
        /// </summary>
        private static void dailyAwardsList(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            List<int[]> awards = dailyLoginAwards(data);
            SendDailyAwardsNew(session);
            int roundStart = (account.DailyAwardTakenToday ? account.DailyAwardsTaken - 1 : account.DailyAwardsTaken) / awards.Count * awards.Count;
            ReplyWriter reply = session.Reply().WriteByte((byte)awards.Count);
            for (int i = 0; i < awards.Count; i++)
            {
                int day = roundStart + i + 1;
                EnumAwardState state = day <= account.DailyAwardsTaken ? EnumAwardState.Received
                    : day == account.DailyAwardsTaken + 1 && !account.DailyAwardTakenToday ? EnumAwardState.CanReceive
                    : EnumAwardState.NoReceive;
                reply.WriteInt(i + 1).WriteInt(awards[i][0]).WriteInt(awards[i][1]).WriteByte((byte)state);
            }
            reply.WriteByte(account.DailyAwardTakenToday ? (byte)EnumAwardState.Received : (byte)EnumAwardState.CanReceive);
            session.Send(FID.ScDailyAwardsList, reply);
        }

        /// <summary>
        /// No body. Once a day: gives the next day's award of the round (coin or diamond), the
        /// attribute update and ScReceiveDailyAwards (type, count, day of the round); taken today:
        /// the reason alone.
        /// </summary>
        private static void receiveDailyAwards(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            if (account.DailyAwardTakenToday)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(ShopMessages.ErrorRewardTaken));
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            List<int[]> awards = dailyLoginAwards(data);
            int dayOfRound = account.DailyAwardsTaken % awards.Count + 1;
            int[] award = awards[dayOfRound - 1];
            PlayerAttributeType attribute = (DailyAwardType)award[0] == DailyAwardType.Coin ? PlayerAttributeType.Coin : PlayerAttributeType.Diamond;
            Rewards.AddAttribute(account, attribute, award[1]);
            account.DailyAwardsTaken++;
            account.DailyAwardTakenToday = true;
            PlayerDataMessages.SendAttributeUpdate(session, attribute);
            session.Send(FID.ScReceiveDailyAwards, session.Reply().WriteInt(award[0]).WriteInt(award[1]).WriteInt(dayOfRound));
        }

        /// <summary>
        /// Body: the t_seven_login_templete id. The award of a day reached (the days logged in, up to
        /// seven) and not yet taken gives its rewards and answers ScGetSevenLogionReward(1, 1 while
        /// awards are left to take, id); otherwise the reason (taken, not reached) and (0).
        /// </summary>
        private static void getSevenLoginReward(ClientSession session, RequestReader request)
        {
            int awardID = request.ReadInt();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            t_seven_login_templete award = data.Base.t_seven_login_templete_List.FirstOrDefault(p => p.id == awardID);
            int refusal = award == null || award.day_index > sevenLoginDay(account) ? ShopMessages.ErrorRewardNotReached
                : award.day_index <= account.SevenLoginReceivedDay ? ShopMessages.ErrorRewardTaken
                : Done;
            if (refusal != Done)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(refusal));
                session.Send(FID.ScGetSevenLogionReward, session.Reply().WriteInt(0).WriteByte(0).WriteInt(awardID));
                return;
            }
            account.SevenLoginReceivedDay = award.day_index;
            giveRewards(session, data, award.prop_rewards, award.item_rewards);
            session.Send(FID.ScGetSevenLogionReward, session.Reply()
                .WriteInt(Done)
                .WriteByte(account.SevenLoginReceivedDay < 7 ? (byte)1 : (byte)0)
                .WriteInt(award.id));
        }

        /// <summary>
        /// Gives "attribute,count|..." and "prop,count|..." rewards and sends the changed
        /// attributes and props (ScDaoJvChange: the props' new counts).
        /// </summary>
        private static void giveRewards(ClientSession session, GameData data, string propRewards, string itemRewards)
        {
            Account account = session.Account;
            List<PlayerAttributeType> changed = Rewards.Give(account, data, withType(AwardType.Property, propRewards));
            string props = withType(AwardType.DaoJv, itemRewards);
            Rewards.Give(account, data, props);
            if (changed.Count > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            }
            List<int> propIDs = props.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(p => int.Parse(p.Split(',')[1])).Distinct().ToList();
            if (propIDs.Count > 0)
            {
                ReplyWriter reply = session.Reply().WriteInt(1).WriteInt(propIDs.Count);
                foreach (int propID in propIDs)
                {
                    reply.WriteInt(propID).WriteInt(account.Props[propID]);
                }
                session.Send(FID.ScDaoJvChange, reply);
            }
        }

        /// <summary>"id,count|..." as a Rewards list of the award type.</summary>
        private static string withType(AwardType type, string rewards)
        {
            return string.Join("|", (rewards ?? string.Empty)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => (int)type + "," + p));
        }

        /// <summary>The day's finished tasks (activeness boxes not counted).</summary>
        private static int finishedTasks(Account account, GameData data)
        {
            return data.Base.t_daily_quest_templete_List
                .Count(p => p.task_id != TaskActiveness && progress(account.DailyTaskProgress, p.id) >= p.threshold);
        }

        private static int taskProgress(Account account, GameData data, t_daily_quest_templete task)
        {
            return task.task_id == TaskActiveness ? finishedTasks(account, data) : progress(account.DailyTaskProgress, task.id);
        }

        private static DailyTaskState taskState(Account account, GameData data, t_daily_quest_templete task)
        {
            return account.DailyTasksReceived.Contains(task.id) ? DailyTaskState.Receive
                : taskProgress(account, data, task) >= task.threshold ? DailyTaskState.NoReceive
                : DailyTaskState.Unfinished;
        }

        /// <summary>The first step of the chain (by seq_index) whose reward is not taken; null when all are.</summary>
        private static t_achievement_templete currentStep(Account account, GameData data, int chain)
        {
            return data.Base.t_achievement_templete_List
                .Where(p => p.achievement_id == chain && !account.AchievementsReceived.Contains(p.id))
                .OrderBy(p => p.seq_index)
                .FirstOrDefault();
        }

        private static AchievementState achievementState(Account account, t_achievement_templete step)
        {
            return achievementProgress(account, step) >= step.threshold ? AchievementState.NoReceive : AchievementState.Unfinished;
        }

        /// <summary>The count of the step's chain: the account's tanks for a tanks-owned chain, else what was counted.</summary>
        private static int achievementProgress(Account account, t_achievement_templete step)
        {
            return step.operation == OperationOwnTank ? account.Tanks.Count : progress(account.AchievementProgress, step.achievement_id);
        }

        /// <summary>An achievement step: its id, the chain's count and the step's state.</summary>
        private static ReplyWriter writeAchievement(ReplyWriter reply, Account account, t_achievement_templete step)
        {
            return reply.WriteInt(step.id)
                .WriteInt(achievementProgress(account, step))
                .WriteByte((byte)achievementState(account, step));
        }

        /// <summary>The seven-day login's current day: the days logged in, at least 1 and at most 7.</summary>
        private static int sevenLoginDay(Account account)
        {
            return Math.Min(Math.Max(account.LoginDays, 1), 7);
        }

        /// <summary>The daily_login_award parameter as (DailyAwardType, count) a day.</summary>
        private static List<int[]> dailyLoginAwards(GameData data)
        {
            return data.ParamString(DailyLoginAwardParam)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(',').Select(int.Parse).ToArray())
                .ToList();
        }

        private static int progress(Dictionary<int, int> progress, int id)
        {
            int value;
            progress.TryGetValue(id, out value);
            return value;
        }
    }
}
