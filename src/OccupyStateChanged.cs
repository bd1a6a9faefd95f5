/*
 * Decodes an occupation update. ReadData reads exactly two OccupyInfo records, each a team byte, a
 * state byte, a millisecond timestamp converted by MillisecondsToDateTime, and a progress int.
 * Execut forwards the pair to the stats UI's SetDuoQiProgress only when the current level's match
 * mode is GetFlagMatch.
 */
using System;
using System.Collections.Generic;
using NetWork;

/// <summary>
/// Plain holder for one team's occupation state, success time and progress.
/// </summary>
public class OccupyInfo
{
    private byte _teamID;
    private OccupyState _state;
    private DateTime _occupySucessTime;
    private int _occupyProgress;

    public byte TeamID { get { return _teamID; } set { _teamID = value; } }
    public OccupyState State { get { return _state; } set { _state = value; } }
    public DateTime OccupySucessTime { get { return _occupySucessTime; } set { _occupySucessTime = value; } }
    public int OccupyProgress { get { return _occupyProgress; } set { _occupyProgress = value; } }
}
public class ScOccupyStateChanged : NetMessageCommand
{
    public List<OccupyInfo> OccupyInfoList = new List<OccupyInfo>();

    public override void ReadData()
    {
        base.ReadData();
        // The loop runs for i = 0 and i = 1, so the message carries exactly two records and no
        // count prefix.
        for (int i = 0; i <= 1; i++)
        {
            OccupyInfo occupyInfo = new OccupyInfo();
            occupyInfo.TeamID = ReadByte();
            occupyInfo.State = (OccupyState)ReadByte();
            occupyInfo.OccupySucessTime = ReadLong().MillisecondsToDateTime();
            occupyInfo.OccupyProgress = ReadInt();
            OccupyInfoList.Add(occupyInfo);
        }
    }

    public override bool Execut()
    {
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GetFlagMatch)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController.SetDuoQiProgress(OccupyInfoList);
        }
        return true;
    }
}
