/// <summary>
/// 创建组队房间
/// </summary>
public class ScCreateRoom : NetMessageCommand
{
    private int _isSuccess;
    private int _roomID;
    private MatchMode _matchMode;
    private PVEDifficultyLevel _difficultyLevel;
    private PlayModeType _playModeType;

    public ScCreateRoom() { }
    public override void ReadData()
    {
        // Room ID, mode, play type and difficulty are present only after a status of 1, and are
        // read in that order.
        _isSuccess = ReadInt();
        if (_isSuccess == 1)
        {
            _roomID = ReadInt();
            _matchMode = (MatchMode)ReadInt();
            _playModeType = (PlayModeType)ReadByte();
            _difficultyLevel = (PVEDifficultyLevel)ReadByte();
        }
    }

    public override bool Execut()
    {
        // A failed creation reaches no handler; only status 1 forwards the room details to the
        // player's team info.
        if (_isSuccess == 1)
        {
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnCreateRoomComplate(_roomID, _matchMode, _playModeType, _difficultyLevel);
        }
        return true;
    }
}
