/*
 * Stores leaderboard data for each rank mode, including the player's own entry, the last time each
 * mode was updated, and season info keyed by mode. ReceiveRankingList replaces one mode's list,
 * casts the generic items to that mode's item type, records the server time and calls the listener
 * only when the charts screen is on that mode. RecieveMilitryChange updates the honor season's
 * current and highest military rank and queues a promotion tip built from the config rows for both
 * ranks. OnReceiveRankingSeasonInfo inserts or replaces season info per mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

public class PlayerRankingInfo
{
    /// <summary>
    /// Invoked only for the mode the charts screen is currently showing.
    /// </summary>
    public Action OnReceiveRankingList;

    public List<LegionRankDataItem> LegionRankDataItemList = new List<LegionRankDataItem>();

    public List<GlobalRankDataItem> GlobalRankDataItemList = new List<GlobalRankDataItem>();

    public List<HonorRankDataItem> HonorRankDataItemList = new List<HonorRankDataItem>();

    public List<LadderRankDataItem> LadderRankDataItemList = new List<LadderRankDataItem>();

    public List<LevelRankDataItem> LevelRankDataItemList = new List<LevelRankDataItem>();

    /// <summary>
    /// DateTime.MinValue marks a mode whose ranking has not been received yet.
    /// </summary>
    public DateTime LastHonorRankUpdateTime = DateTime.MinValue;

    public DateTime LastLegionRankUpdateTime = DateTime.MinValue;

    public DateTime LastGlobalRankUpdateTime = DateTime.MinValue;

    public DateTime LastLadderRankUpdateTime = DateTime.MinValue;

    public DateTime LastLevelRankUpdateTime = DateTime.MinValue;

    public int SeasonHonor;

    /// <summary>
    /// Holds at most one season entry per mode; the honor entry is the one military rank changes
    /// update.
    /// </summary>
    public Dictionary<RankMode, RankingSeasonInfo> DicRankingSeasonInfo = new Dictionary<RankMode, RankingSeasonInfo>();

    public LegionRankDataItem SelfLegionRankDataItem;

    public GlobalRankDataItem SelfGlobalRankDataItem;

    public LadderRankDataItem SelfLadderRankDataItem;

    public LevelRankDataItem SelfLevelRankDataItem;

    public bool IsLoadTianTiDescrition = false;

    /// <summary>
    /// Set from each ranking response, so it reflects the most recently received mode.
    /// </summary>
    private bool _isShowPlatformName;

    public bool IsShowPlatformName
    {
        get
        {
            return this._isShowPlatformName;
        }
        set
        {
            this._isShowPlatformName = value;
        }
    }

    public void ReceiveRankingList(RankMode rankMode, bool isShowPlatform, List<RankDataItem> rankDataItems, RankDataItem selfRankDataItem)
    {
        // The waiting indicator is ended first, for every mode.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        this.IsShowPlatformName = isShowPlatform;
        switch (rankMode)
        {
            case RankMode.LegionRank:
                this.LastLegionRankUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                // Each response builds a new list, so references taken earlier still see the old
                // data; items are cast with "as", so an item of another type becomes a null entry.
                this.LegionRankDataItemList = new List<LegionRankDataItem>();
                for (int index = 0; index < rankDataItems.Count; ++index)
                    this.LegionRankDataItemList.Add(rankDataItems[index] as LegionRankDataItem);
                // The player's own entry is cleared when none is sent; "as" also gives null if it
                // has another type.
                if (selfRankDataItem == null)
                    this.SelfLegionRankDataItem = (LegionRankDataItem)null;
                else
                    this.SelfLegionRankDataItem = selfRankDataItem as LegionRankDataItem;
                break;
            case RankMode.GlobalRank:
                this.GlobalRankDataItemList = new List<GlobalRankDataItem>();
                for (int index = 0; index < rankDataItems.Count; ++index)
                    this.GlobalRankDataItemList.Add(rankDataItems[index] as GlobalRankDataItem);
                if (selfRankDataItem == null)
                    this.SelfGlobalRankDataItem = (GlobalRankDataItem)null;
                else
                    this.SelfGlobalRankDataItem = selfRankDataItem as GlobalRankDataItem;
                this.LastGlobalRankUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                break;
            case RankMode.HonorRank:
                // Honor responses store no self entry and update only the list and its time.
                this.HonorRankDataItemList = new List<HonorRankDataItem>();
                for (int index = 0; index < rankDataItems.Count; ++index)
                    this.HonorRankDataItemList.Add(rankDataItems[index] as HonorRankDataItem);
                // Sorted by Score descending, so scores 50, 80, 70 end up as 80, 70, 50.
                this.HonorRankDataItemList.SortByCustom((Func<HonorRankDataItem, HonorRankDataItem, int>[])new Func<HonorRankDataItem, HonorRankDataItem, int>[1]
          {
            (Func<HonorRankDataItem, HonorRankDataItem, int>) ((x, y) => y.Score.CompareTo(x.Score))
          });
                this.LastHonorRankUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                break;
            case RankMode.LadderRank:
                this.LadderRankDataItemList = new List<LadderRankDataItem>();
                for (int index = 0; index < rankDataItems.Count; ++index)
                    this.LadderRankDataItemList.Add(rankDataItems[index] as LadderRankDataItem);
                if (selfRankDataItem == null)
                    this.SelfLadderRankDataItem = (LadderRankDataItem)null;
                else
                    this.SelfLadderRankDataItem = selfRankDataItem as LadderRankDataItem;
                this.LastLadderRankUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                break;
            case RankMode.LevelRank:
                this.LevelRankDataItemList = new List<LevelRankDataItem>();
                for (int index = 0; index < rankDataItems.Count; ++index)
                    this.LevelRankDataItemList.Add(rankDataItems[index] as LevelRankDataItem);
                if (selfRankDataItem == null)
                    this.SelfLevelRankDataItem = (LevelRankDataItem)null;
                else
                    this.SelfLevelRankDataItem = selfRankDataItem as LevelRankDataItem;
                this.LastLevelRankUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                break;
        }
        // Data is stored even when no listener is set or another mode is on screen; only the
        // notification is skipped.
        if (this.OnReceiveRankingList == null || GameSystem.Instance.UIController.LobbyController.MainMenuController.TheChartsController.CurrentRankMode != rankMode)
            return;
        this.OnReceiveRankingList();
    }

    public void RecieveMilitryChange(ScMilitryChange change)
    {
        // Without honor season info there is no rank to change, and the change is dropped.
        RankingSeasonInfo rankingSeasonInfo;
        if (!GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.TryGetValue(RankMode.HonorRank, out rankingSeasonInfo))
            return;
        // The tip is built from the old and new ids before the old id is overwritten, so this call
        // must stay ahead of the assignment.
        this.honorUpTip(rankingSeasonInfo.CurrentMilitaryID, change.CurrentMilitryID);
        rankingSeasonInfo.CurrentMilitaryID = change.CurrentMilitryID;
        rankingSeasonInfo.MaxMilitaryID = change.MaxMilitrayID;
    }

    public void SetSeasonHonor(int honor)
    {
        this.SeasonHonor = honor;
    }

    public void OnReceiveRankingSeasonInfo(RankMode type, RankingSeasonInfo info)
    {
        // Adds the entry for a new mode or replaces the existing one.
        if (this.DicRankingSeasonInfo.Keys.Contains<RankMode>(type))
            this.DicRankingSeasonInfo[type] = info;
        else
            this.DicRankingSeasonInfo.Add(type, info);
    }

    private void honorUpTip(int preMilitryID, int curMilitryID)
    {
        // A lower new id gives no tip; an equal id still produces one.
        if (preMilitryID > curMilitryID)
            return;
        t_military_rank_templete tMilitaryRankTemplete1 = GameSystem.Instance.ResourseManager.BaseData.t_military_rank_templete_List.Find((Predicate<t_military_rank_templete>)(p => p.id == preMilitryID));
        t_military_rank_templete tMilitaryRankTemplete2 = GameSystem.Instance.ResourseManager.BaseData.t_military_rank_templete_List.Find((Predicate<t_military_rank_templete>)(p => p.id == curMilitryID));
        // The rank percent fields are multiplied by 0.01 for display: add_hp_percent 150 becomes
        // 1.5; a missing template row for the previous rank gives 0.
        string info = string.Format(Extensions.Translate("CongratulationsJinSheng"), (object)Extensions.Translate(tMilitaryRankTemplete2.word_military),
            (object)Extensions.Translate("Label_Health1"), tMilitaryRankTemplete1 == null ? (object)0.0f : (object)((float)tMilitaryRankTemplete1.add_hp_percent * 0.01f),
            tMilitaryRankTemplete2 == null ? (object)0.0f : (object)((float)tMilitaryRankTemplete2.add_hp_percent * 0.01f),
            (object)Extensions.Translate("Label_GongJi1"), tMilitaryRankTemplete1 == null ? (object)0.0f : (object)((float)tMilitaryRankTemplete1.add_att_percent * 0.01f),
            tMilitaryRankTemplete2 == null ? (object)0.0f : (object)((float)tMilitaryRankTemplete2.add_att_percent * 0.01f));
        // The tip is only queued in AchievementTipInfoList here, not shown.
        GameSystem.Instance.PlayerInfo.AchievementTipInfoList.Add(new AchievementTipInfo()
        {
            Title = Extensions.Translate("HonorJinSheng"),
            Content = info
        });
    }
}

public class MilitrayChangeInfo
{
    public int ChangePre { get; set; }

    public int ChangeAfter { get; set; }

    public int ChangeMaxPre { get; set; }

    public int ChangeMaxAfter { get; set; }
}

/// <summary>
/// Season data for one rank mode; RecieveMilitryChange updates CurrentMilitaryID and MaxMilitaryID
/// in place on the honor entry.
/// </summary>
public class RankingSeasonInfo
{
    public int Season { get; set; }
    public DateTime BegionTime { get; set; }
    public DateTime EndTime { get; set; }
    public int CurrentMilitaryID { get; set; }
    public int MaxMilitaryID { get; set; }
}
