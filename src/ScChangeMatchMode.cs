/*
 * Parses the server's reply to a match-mode change and passes it, with its status code, to the
 * player's team info.
 */
using UnityEngine;
/// <summary>
/// 更改选择的模式，服务器返回信现给客户端
/// </summary>
public class ScChangeMatchMode : NetMessageCommand
{
    private int _roomID;
    private MatchMode _matchMode;
    private int _isSucceed;
    private byte _difficultyLevel;
    private PlayModeType _playModeType;

    public ScChangeMatchMode()
    {

    }
    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadInt();
        // Room, mode, play type and difficulty follow only on status 1; otherwise they keep their
        // defaults and are still passed along with the failing status.
        if (_isSucceed == 1)
        {
            _roomID = ReadInt();
            _matchMode = (MatchMode)ReadInt();
            _playModeType = (PlayModeType)ReadByte();
            _difficultyLevel = ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.UpdateMatchModeInfo(_isSucceed, _roomID, _matchMode, _playModeType, _difficultyLevel);
        return true;
    }
}
