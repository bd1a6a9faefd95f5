/*
 * Parses a ranking list reply. A header gives the rank mode, a flag for whether the player's own
 * entry is sent, a platform-name flag and a byte entry count. The entries that follow use a field
 * layout chosen by the mode, each mode with its own entry type, and some modes add a self entry
 * after the list. The list, the self entry (possibly null) and the platform flag go to the ranking
 * info.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 查看排行信息返回
/// </summary>
public class ScSeeChartsReturn : NetMessageCommand
{
    private RankMode _rankMode;
    /// <summary>
    /// Filled only by ReadData; it starts empty for every command instance.
    /// </summary>
    private List<RankDataItem> _rankDataItemList = new List<RankDataItem>();
    private RankDataItem _selfRankDataItem;
    private bool _isShowPlatformName;

    public ScSeeChartsReturn()
    {
    }
    public override void ReadData()
    {
        base.ReadData();
        _rankMode = (RankMode)ReadInt();
        // For both flags, any byte other than 1 counts as false.
        bool isPlayerInRank = ReadByte() == 1 ? true : false;
        _isShowPlatformName = ReadByte() == 1 ? true : false;
        // The count is a byte, so there are at most 255 entries; the byte loop counters below stop
        // at rankCount before they could wrap, even when the count is 255.
        byte rankCount = ReadByte();
        // A rank mode that has no case here reads nothing after the header, leaving the list empty
        // and the self entry null.
        switch (_rankMode)
        {
            case RankMode.LegionRank:
                for (byte i = 0; i < rankCount; i++)
                {
                    LegionRankDataItem rankItem = new LegionRankDataItem();
                    rankItem.RankingIndex = ReadInt();
                    rankItem.LegionID = ReadLong();
                    rankItem.LegionName = ReadString();
                    rankItem.Score = ReadLong();
                    rankItem.LegionMemberCount = ReadInt();
                    rankItem.LegionIcon = ReadString();
                    _rankDataItemList.Add(rankItem);
                }
                // For legions, the self entry is sent only when the player is in the ranking;
                // otherwise _selfRankDataItem stays null.
                if (isPlayerInRank)
                {
                    LegionRankDataItem playerSelfRankItem = new LegionRankDataItem();
                    playerSelfRankItem.RankingIndex = ReadInt();
                    playerSelfRankItem.LegionID = ReadLong();
                    playerSelfRankItem.LegionName = ReadString();
                    playerSelfRankItem.Score = ReadLong();
                    playerSelfRankItem.LegionMemberCount = ReadInt();
                    playerSelfRankItem.LegionIcon = ReadString();
                    _selfRankDataItem = playerSelfRankItem;
                }
                break;
            case RankMode.GlobalRank:
                for (byte i = 0; i < rankCount; i++)
                {
                    GlobalRankDataItem rankItem = new GlobalRankDataItem();
                    rankItem.RankingIndex = ReadInt();
                    rankItem.UserID = ReadLong();
                    rankItem.UserName = ReadString();
                    rankItem.Score = ReadLong();
                    rankItem.OnlineState = (OnlineState)ReadByte();
                    rankItem.Level = ReadInt();
                    rankItem.LegionName = ReadString();
                    // Platform names are present only when the header flag is set, in both list
                    // entries and the self entry; with 3 entries and the flag on, 3 names come
                    // inside the list and one more in the self entry.
                    if (_isShowPlatformName)
                    {
                        rankItem.PlatformName = ReadString();
                    }
                    _rankDataItemList.Add(rankItem);
                }
                // The self entry is read whether or not isPlayerInRank is set, so in global mode
                // the server has to send it every time or later reads go out of step.
                GlobalRankDataItem playerSelfGlobalItem = new GlobalRankDataItem();
                playerSelfGlobalItem.RankingIndex = ReadInt();
                playerSelfGlobalItem.UserID = ReadLong();
                playerSelfGlobalItem.UserName = ReadString();
                playerSelfGlobalItem.Score = ReadLong();
                playerSelfGlobalItem.OnlineState = (OnlineState)ReadByte();
                playerSelfGlobalItem.Level = ReadInt();
                playerSelfGlobalItem.LegionName = ReadString();
                if (_isShowPlatformName)
                {
                    playerSelfGlobalItem.PlatformName = ReadString();
                }
                _selfRankDataItem = playerSelfGlobalItem;
                break;
            // Honor mode sends no self entry, so _selfRankDataItem stays null.
            case RankMode.HonorRank:
                for (byte i = 0; i < rankCount; i++)
                {
                    HonorRankDataItem rankItem = new HonorRankDataItem();
                    rankItem.RankingIndex = ReadInt();
                    rankItem.UserID = ReadLong();
                    rankItem.UserName = ReadString();
                    rankItem.Score = ReadLong();
                    rankItem.OnlineState = (OnlineState)ReadByte();
                    rankItem.Level = ReadInt();
                    rankItem.LegionName = ReadString();
                    _rankDataItemList.Add(rankItem);
                }
                break;
            case RankMode.LadderRank:
                for (byte i = 0; i < rankCount; i++)
                {
                    LadderRankDataItem rankItem = new LadderRankDataItem();
                    rankItem.RankingIndex = ReadInt();
                    rankItem.UserID = ReadLong();
                    rankItem.UserName = ReadString();
                    // Ladder entries carry an exploit value and an exploit template ID where other
                    // modes carry score, online state and legion name.
                    rankItem.ExploitValue = ReadLong();
                    rankItem.ExploitTemplateID = ReadInt();
                    rankItem.UserLevel = ReadInt();
                    _rankDataItemList.Add(rankItem);
                }
                // As in global mode, the self entry is always read.
                LadderRankDataItem playerSelfLadderItem = new LadderRankDataItem();
                playerSelfLadderItem.RankingIndex = ReadInt();
                playerSelfLadderItem.UserID = ReadLong();
                playerSelfLadderItem.UserName = ReadString();
                playerSelfLadderItem.ExploitValue = ReadLong();
                playerSelfLadderItem.ExploitTemplateID = ReadInt();
                playerSelfLadderItem.UserLevel = ReadInt();
                _selfRankDataItem = playerSelfLadderItem;
                break;
            case RankMode.LevelRank:
                for (byte i = 0; i < rankCount; i++)
                {
                    LevelRankDataItem rankItem = new LevelRankDataItem();
                    rankItem.RankingIndex = ReadInt();
                    rankItem.UserID = ReadLong();
                    rankItem.UserName = ReadString();
                    rankItem.Level = ReadInt();
                    rankItem.LegionName = ReadString();
                    _rankDataItemList.Add(rankItem);
                }
                // Level mode likewise always ends with a self entry laid out like the list
                // entries.
                LevelRankDataItem playerSelfLevelItem = new LevelRankDataItem();
                playerSelfLevelItem.RankingIndex = ReadInt();
                playerSelfLevelItem.UserID = ReadLong();
                playerSelfLevelItem.UserName = ReadString();
                playerSelfLevelItem.Level = ReadInt();
                playerSelfLevelItem.LegionName = ReadString();
                _selfRankDataItem = playerSelfLevelItem;
                break;
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.ReceiveRankingList(_rankMode, _isShowPlatformName, _rankDataItemList, _selfRankDataItem);
        return true;
    }
}
