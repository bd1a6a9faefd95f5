// The in-memory state of one account on the game server.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    /// <summary>One part of an owned tank: its part-level template, state and upgrade end time.</summary>
    public class OwnedPart
    {
        public int PartID;
        public int State;
        public long EndTimeMs;
    }

    /// <summary>The upgrade state of one skill of one tank.</summary>
    public class OwnedSkill
    {
        public int TankID;
        public int SkillID;
        public byte State;
        public long ReceiveableTimeMs;
    }

    /// <summary>One technology (skin) of a technology type and its equip state.</summary>
    public class OwnedTech
    {
        public int TechType;
        public int TechID;
        public byte EquipState;
    }

    /// <summary>A battle record: battles, wins, MVPs, kills, deaths, shots and hits, damage dealt.</summary>
    public class BattleRecord
    {
        public int Battles;
        public int Wins;
        public int Mvps;
        public int Kills;
        public int Deaths;
        public int Shots;
        public int Hits;
        public int Damage;
    }

    /// <summary>One owned chip: its server id, template, load and lock states (1 no, 2 yes), slot (-1: none) and experience.</summary>
    public class OwnedChip
    {
        public const byte NotLoaded = 1;
        public const byte Loaded = 2;
        public const byte Unlocked = 1;
        public const byte Locked = 2;

        public int ServerID;
        public int ChipID;
        public byte Load = NotLoaded;
        public byte Lock = Unlocked;
        public int Index = -1;
        public int Exp;
    }

    public class Account
    {
        public Account(long uid, string openID)
        {
            Uid = uid;
            OpenID = openID;
        }

        public long Uid { get; private set; }

        /// <summary>The login id the client sent (the channel's account id or the device id).</summary>
        public string OpenID { get; private set; }

        public bool HasRole;

        /// <summary>The role's name; the default name made at role creation until the player names it.</summary>
        public string Name = string.Empty;

        /// <summary>True once the player chose a name (the newbie guide's naming step).</summary>
        public bool IsNamed;

        public int Level;
        public int Exp;
        public int Coin;
        public int Diamond;
        public int Oil;
        public int Honor;
        public int VipTemplateID;
        public int VipScore;
        public int CountryID;
        public int ServerArea = 1;

        /// <summary>The equipped tank (a t_player_tank_templete id).</summary>
        public int CurrentTankID;

        /// <summary>Owned tanks by t_player_tank_templete id, with their parts.</summary>
        public Dictionary<int, List<OwnedPart>> Tanks = new Dictionary<int, List<OwnedPart>>();

        public List<OwnedSkill> Skills = new List<OwnedSkill>();

        public List<OwnedTech> Techs = new List<OwnedTech>();

        /// <summary>Owned props (t_item_templete id → count).</summary>
        public Dictionary<int, int> Props = new Dictionary<int, int>();

        /// <summary>Equipped props by grid index (prop id, 0 for none).</summary>
        public Dictionary<byte, int> EquippedProps = new Dictionary<byte, int>();

        /// <summary>Skill props in the skill slot (PropPositionType.SkillPropction), one for each tank's skill.</summary>
        public List<int> EquippedSkillProps = new List<int>();
        /// <summary>
        /// Owned chips, the chip store's size (0: not extended yet), the next chip server id, the
        /// end of the free chip-core draw's cool down (Unix ms) and the draws since the last purple chip.
        /// </summary>
        public List<OwnedChip> Chips = new List<OwnedChip>();
        public int ChipStoreMax;
        public int NextChipServerID = 1;
        public long NextFreeChipBuyMs;
        public int ChipDrawsSincePurple;

        /// <summary>The newbie guide's completed status and the trigger steps done.</summary>
        public int GuideCompleteStatus;
        public List<int> GuideTriggers = new List<int>();

        /// <summary>Days logged in (the seven-day login's day) and the last day whose award was taken.</summary>
        public int LoginDays;
        public DateTime LastLoginDate;
        public int SevenLoginReceivedDay;

        /// <summary>Days left on the month card (0: none) and whether today's reward was taken.</summary>
        public int MonthCardDays;
        public bool MonthCardReceivedToday;

        /// <summary>Money paid in for goods (yuan); no purchase is ever paid here, so it stays as set.</summary>
        public int RechargeTotal;

        /// <summary>The bills created (bill id → shop template id); none is ever paid.</summary>
        public Dictionary<string, int> Bills = new Dictionary<string, int>();

        /// <summary>The day each activity's reward was last taken, by t_activity_templete id.</summary>
        public Dictionary<int, DateTime> ActivityRewardDates = new Dictionary<int, DateTime>();

        /// <summary>The modules closed to this player (every other module is open).</summary>
        public List<Module> ClosedModules = new List<Module>();

        /// <summary>Progress of daily tasks by template id, and of achievements by chain (achievement_id).</summary>
        public Dictionary<int, int> DailyTaskProgress = new Dictionary<int, int>();
        public Dictionary<int, int> AchievementProgress = new Dictionary<int, int>();

        /// <summary>The daily tasks whose reward was taken today, and the achievement steps taken.</summary>
        public List<int> DailyTasksReceived = new List<int>();
        public List<int> AchievementsReceived = new List<int>();

        /// <summary>The daily login awards taken (a round of days) and whether today's was.</summary>
        public int DailyAwardsTaken;
        public bool DailyAwardTakenToday;

        /// <summary>Today's oil purchases and coin exchanges (free and for diamonds).</summary>
        public int OilBoughtToday;
        public int FreeCoinExchangesToday;
        public int DiamondCoinExchangesToday;

        /// <summary>The time (ms since 1970 UTC) the next point of oil coming back counts from; 0: not counting.</summary>
        public long OilRecoveryStartMs;

        /// <summary>Ladder merit points (jungong).</summary>
        public int LadderJunGong;

        /// <summary>The battle record of all battles and that of ladder battles.</summary>
        public BattleRecord Record = new BattleRecord();
        public BattleRecord LadderRecord = new BattleRecord();

        /// <summary>The battles the player's tank joined (left early too), which open lobby modules.</summary>
        public int BattlesJoined;

        /// <summary>The legion the player is a member of (0: none).</summary>
        public long LegionID;

        /// <summary>Friends by UserID.</summary>
        public List<long> Friends = new List<long>();

        /// <summary>Players asking to be friends, and blocked players, by UserID.</summary>
        public List<long> FriendApplies = new List<long>();
        public List<long> Blocked = new List<long>();

        /// <summary>The mailbox, oldest first.</summary>
        public List<Mail> Mails = new List<Mail>();

        /// <summary>The team room the player is in (0: none).</summary>
        public int RoomID;

        /// <summary>The end of a chat ban (UTC); DateTime.MaxValue bans for ever.</summary>
        public DateTime ChatBanUntil;

        /// <summary>Counts a new day of login and starts the day's counts afresh.</summary>
        public void CountLoginDay(DateTime today)
        {
            if (LastLoginDate == today)
            {
                return;
            }
            LastLoginDate = today;
            LoginDays++;
            OilBoughtToday = 0;
            FreeCoinExchangesToday = 0;
            DiamondCoinExchangesToday = 0;
            MonthCardReceivedToday = false;
            DailyTaskProgress.Clear();
            DailyTasksReceived.Clear();
            DailyAwardTakenToday = false;
            GuardGloryJoinsUsed = 0;
            GuardGloryResetsUsed = 0;
        }

        /// <summary>Settings: accept friend applications, accept team invitations (1 on).</summary>
        public byte AddFriendState = 1;
        public byte TeamInvitedState = 1;

        /// <summary>The chosen language (a t_language_templete id), the feedback sent and the CD-keys used.</summary>
        public byte LanguageID = 6;
        public List<Feedback> Feedbacks = new List<Feedback>();
        public List<string> UsedCDKeys = new List<string>();

        /// <summary>Modes: a ladder promotion under way, Guard Glory joins and resets used today, delay-download rewards taken (MatchMode).</summary>
        public bool IsLadderPromotionActive;
        public int GuardGloryJoinsUsed;
        public int GuardGloryResetsUsed;
        public List<int> DelayDownloadRewardsTaken = new List<int>();
    }
}
