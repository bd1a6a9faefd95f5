/*
 * Plain data holders for the ranking lists, one class per kind of list, all deriving from
 * RankDataItem. Each constructor stamps its RankMode. Code that holds only a RankDataItem can
 * check that value before casting to the concrete class.
 */
using UnityEngine;
/// <summary>
/// 全服排名数据
/// </summary>
public class GlobalRankDataItem : RankDataItem
{
    /// <summary>
    /// Position in the list. The row views show medals for 1 to 3, and the self rows treat -1, -2
    /// and -3 as special display cases.
    /// </summary>
    public int RankingIndex;
    public long UserID;
    public string UserName;
    public long Score;
    public OnlineState OnlineState;
    public int Level;
    public string LegionName;
    public string PlatformName;

    public GlobalRankDataItem()
    {
        RankMode = RankMode.GlobalRank;
    }
}

/// <summary>
/// 荣誉排名数据
/// </summary>
public class HonorRankDataItem : RankDataItem
{
    public int RankingIndex;
    public long UserID;
    public string UserName;
    public long Score;
    public OnlineState OnlineState;
    public int Level;
    public string LegionName;

    public HonorRankDataItem()
    {
        RankMode = RankMode.HonorRank;
    }
}

/// <summary>
/// 天梯信息
/// </summary>
public class LadderRankDataItem : RankDataItem
{
    public int RankingIndex;
    public long UserID;
    public string UserName;
    public long ExploitValue;
    /// <summary>
    /// Matched against t_exploit_templete ids to produce the ladder tier text.
    /// </summary>
    public int ExploitTemplateID;
    public int UserLevel;

    public LadderRankDataItem()
    {
        RankMode = RankMode.LadderRank;
    }
}

/// <summary>
///  军团排名数据
/// </summary>
public class LegionRankDataItem : RankDataItem
{
    public int RankingIndex;
    /// <summary>
    /// A value of zero makes the self legion row hide its icon and legion name.
    /// </summary>
    public long LegionID;
    public string LegionName;
    public long Score;
    public int LegionMemberCount;
    public string LegionIcon;
        
    public LegionRankDataItem()
    {
        RankMode = RankMode.LegionRank;
    }
}

/// <summary>
/// 等级排名数据
/// </summary>
public class LevelRankDataItem : RankDataItem
{
    public int RankingIndex;
    public long UserID;
    public string UserName;
    public long Score;
    public OnlineState OnlineState;
    public int Level;
    public string LegionName;
    public string PlatformName;

    public LevelRankDataItem()
    {
        RankMode = RankMode.LevelRank;
    }
}


/// <summary>
/// Base for all ranking entries; RankMode is assigned only by the derived constructors here.
/// </summary>
public class RankDataItem
{
    public RankMode RankMode;
}
