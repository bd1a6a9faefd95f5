/*
 * Reads a season number and its begin and end times, sent as milliseconds and converted to
 * DateTime, and files them in the ranking info under GlobalRank.
 */
using UnityEngine;

/// <summary>
/// 全区阶段
/// </summary>
public class ScCurrentQuanqu : NetMessageCommand
{
    private RankingSeasonInfo info = new RankingSeasonInfo();
    public ScCurrentQuanqu()
    {
        
    }
    public override void ReadData()
    {
        base.ReadData();
        info.Season = ReadInt();
        info.BegionTime = ReadLong().MillisecondsToDateTime();
        info.EndTime = ReadLong().MillisecondsToDateTime();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingSeasonInfo(RankMode.GlobalRank, info);
        return true;
    }
}
