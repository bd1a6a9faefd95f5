/*
 * Handles the replies for the guard-glory team mode: the open team list, the player's remaining
 * entries, reset count and difficulty, and a quick-join result. Each uses an int status where only
 * 1 means the payload follows. Team list and data go to PlayerGuardGloryInfo; quick join goes to
 * the UI controller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 获取组队信息服务器返回
/// </summary>
public class ScGetGuardGloryTeamInfo : NetMessageCommand
{
    private int _isSucceed;
    private int _teamNum;
    /// <summary>
    /// Created with the field, so a failed request forwards an empty list rather than null.
    /// </summary>
    private List<GuardGloryTeamInfo> _guardGloryTeamList = new List<GuardGloryTeamInfo>();

    public override void ReadData()
    {
        base.ReadData();

        _isSucceed = ReadInt();
        if (_isSucceed == 1)
        {
            _teamNum = ReadInt();
            for (int i = 0; i < _teamNum; i++)
            {
                GuardGloryTeamInfo guardGloryTeamInfo = new GuardGloryTeamInfo();
                guardGloryTeamInfo.RoomID = ReadInt();
                guardGloryTeamInfo.RoomName = ReadString();
                // Difficulty and member count are single bytes.
                guardGloryTeamInfo.DifficultyLevel = (PVEDifficultyLevel)ReadByte();
                guardGloryTeamInfo.RoomUsersNum = ReadByte();
                _guardGloryTeamList.Add(guardGloryTeamInfo);
            }
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryTeamInfo(_guardGloryTeamList);
        return true;
    }
}

/// <summary>
/// 获取守卫荣耀数据
/// </summary>
public class ScGetGuardGloryData : NetMessageCommand
{
    private int _isSucceed;
    private int _difficultyLevel;
    private int _remainJoinTeamNum;
    private int _resetCounts;
    public override void ReadData()
    {
        base.ReadData();

        _isSucceed = ReadInt();
        if (_isSucceed == 1)
        {
            _remainJoinTeamNum = ReadInt();
            _resetCounts = ReadInt();
            // Difficulty is read last but passed first; on failure all three stay 0 and are still
            // forwarded.
            _difficultyLevel = ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnReceiveGuardGloryDataInfo(_difficultyLevel, _remainJoinTeamNum, _resetCounts);
        return true;
    }
}

/// <summary>
/// 快速加入组队
/// </summary>
public class ScQuickJoinTeam : NetMessageCommand
{
    private int _isSucceed;
    private int _roomID;

    public override void ReadData()
    {
        base.ReadData();

        _isSucceed = ReadInt();
        if (_isSucceed == 1)
            _roomID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryController.OnReceiveQuickJoinTeam(_isSucceed, _roomID);
        return true;
    }
}
