/*
 * Reads the honor-rank season number, its end time, and the current and highest military IDs, and
 * files them in the ranking info under HonorRank.
 */
using UnityEngine;
/// <summary>
/// 军衔阶段
/// </summary>
public class ScCurrentHonorRankAndMilitaryID : NetMessageCommand
{
    private RankingSeasonInfo info = new RankingSeasonInfo();
    public ScCurrentHonorRankAndMilitaryID()
    {
        
    }
    public override void ReadData()
    {
        base.ReadData();
        info.Season = ReadInt();
        // The wire value is in milliseconds and is converted to a DateTime by the extension; no
        // begin time is sent in this message.
        info.EndTime = ReadLong().MillisecondsToDateTime();
        info.CurrentMilitaryID = ReadInt();
        info.MaxMilitaryID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingSeasonInfo(RankMode.HonorRank, info);
        return true;
    }
}
