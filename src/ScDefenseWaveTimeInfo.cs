/*
 * Reads a list of defense waves, each with an index and a begin time, sorts the list by index, and
 * gives it to the current level's wave manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 服务器发送来的波次信息
/// </summary>
public class ScDefenseWaveTimeInfo : NetMessageCommand
{
    private List<DefenseWaveTimeInfo> _defenseWaveTimeInfoList;
    public ScDefenseWaveTimeInfo()
    {
        
    }
    public override void ReadData()
    {
        _defenseWaveTimeInfoList = new List<DefenseWaveTimeInfo>();
        // A count of zero or less gives an empty list.
        int waveCount = ReadInt();
        for (int i = 0; i < waveCount; i++)
        {
            DefenseWaveTimeInfo waveTimeInfo = new DefenseWaveTimeInfo();
            waveTimeInfo.WaveIndex = ReadInt();
            waveTimeInfo.WaveBeginTimeSeccond = ReadInt();
            _defenseWaveTimeInfoList.Add(waveTimeInfo);
        }
        // Sorted by WaveIndex in ascending order whatever the arrival order, so waves sent as 3,
        // 1, 2 reach the manager as 1, 2, 3.
        _defenseWaveTimeInfoList = _defenseWaveTimeInfoList.SortByCustom((x, y) => x.WaveIndex.CompareTo(y.WaveIndex));
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.SetDefenseWaveTimeInfo(_defenseWaveTimeInfoList);
        return true;
    }
}
