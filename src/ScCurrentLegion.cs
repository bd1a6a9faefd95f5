/// <summary>
/// 军团阶段
/// </summary>
public class ScCurrentLegion : NetMessageCommand
{
    private RankingSeasonInfo info = new RankingSeasonInfo();
    public ScCurrentLegion()
    {
    }
    /// <summary>
    /// Reads the season number and then begin and end times sent as milliseconds; Execut files the
    /// result in the ranking info under LegionRank.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        info.Season = ReadInt();
        info.BegionTime = ReadLong().MillisecondsToDateTime();
        info.EndTime = ReadLong().MillisecondsToDateTime();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.OnReceiveRankingSeasonInfo(RankMode.LegionRank, info);
        return true;
    }
}
