/*
 * Reads the ladder season number with its begin and end times, which are sent as milliseconds and
 * converted to DateTime, and files them in the ranking info under LadderRank.
 */
using UnityEngine;
/// <summary>
/// 天梯阶段
/// </summary>
public class ScCurrentLadder : NetMessageCommand
{
    private RankingSeasonInfo info = new RankingSeasonInfo();
    public ScCurrentLadder()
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
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingSeasonInfo(RankMode.LadderRank, info);
        return true;
    }
}
