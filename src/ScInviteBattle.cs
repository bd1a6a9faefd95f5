/// <summary>
/// 邀请上车
/// </summary>
public class ScInviteBattle : NetMessageCommand
{
    public int RoomID;
    public long InvitorUserID;
    public string InvitorUserName;
    MatchMode _matchMode;
    PlayModeType _playMode;
    int _vipLevel;
    int _tankTemplateID;
    public int Result;
    public bool IsSuccess;

    public ScInviteBattle()
    {
        
    }
    /// <summary>
    /// All invite details follow only when Result is 1; for other codes they keep their defaults.
    /// Play mode is read here as an int.
    /// </summary>
    public override void ReadData()
    {
        Result= ReadInt();
        if (Result == 1)
        {
            IsSuccess = true;
            RoomID = ReadInt();
            InvitorUserID = ReadLong();
            InvitorUserName = ReadString();
            _matchMode = (MatchMode)ReadInt();
            _playMode = (PlayModeType)ReadInt();
            _vipLevel = ReadInt();
            _tankTemplateID = ReadInt();
        }
    }

    public override bool Execut()
    {
        // The invite is passed to the team info only when it succeeded and the game is in the
        // lobby; a successful invite that arrives in any other state also takes the else branch
        // and is only logged.
        if (IsSuccess && GameSystem.Instance.CurrentGameState == GameState.Lobby)
        {
            GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnInvitedToJoinTeam(RoomID, InvitorUserID, InvitorUserName, _matchMode, _playMode, _vipLevel, _tankTemplateID);
        }
        else
        {
            Logger.Log("别人邀请加入房间，但是服务器 返回了失败的信息。忽略之....................");
        }
        return true;
    }
}
