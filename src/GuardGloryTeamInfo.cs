/*
 * Plain data holder for one team room: its ID, name, user count and PVE difficulty.
 * PlayerGuardGloryInfo stores a list of these objects, handed to it by
 * OnReceiveGuardGloryTeamInfo.
 */
using UnityEngine;

public class GuardGloryTeamInfo
{
    private int _roomID;
    public int RoomID
    {
        get { return _roomID; }
        set { _roomID = value; }
    }

    private string _roomName;
    public string RoomName
    {
        get { return _roomName; }
        set { _roomName = value; }
    }

    /// <summary>
    /// Stored as a byte, so the user count can only be 0 to 255.
    /// </summary>
    private byte _roomUsersNum;
    public byte RoomUsersNum
    {
        get { return _roomUsersNum; }
        set { _roomUsersNum = value; }
    }

    private PVEDifficultyLevel _difficultyLevel;
    public PVEDifficultyLevel DifficultyLevel
    {
        get { return _difficultyLevel; }
        set { _difficultyLevel = value; }
    }
}
