/*
 * Reads the result of removing a user from the team room and, only in the lobby, tells the team
 * controller which user was removed.
 */
using UnityEngine;
/// <summary>
/// 从房间剔除出去一个User
/// </summary>
public class ScKickTeamUser : NetMessageCommand
{
    public long KickedUserID;
    public bool IsSuccess;
    public int Result;

    public ScKickTeamUser()
    {
        
    }
    public override void ReadData()
    {
        Result = ReadInt();
        if (Result == 1)
        {
            IsSuccess = true;
            KickedUserID = ReadLong();
        }
    }

    public override bool Execut()
    {
        // This call requires Result to be 1, so the IsSuccess passed is always true; a kick reply
        // that arrives outside the lobby is dropped.
        if (Result == 1 && GameSystem.Instance.CurrentGameState == GameState.Lobby)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnKickedUser(IsSuccess, KickedUserID);
        }
        return true;
    }
}
