/*
 * Reads the result of leaving a team room and passes both the success flag and the raw code, so
 * failure codes other than 1 still reach the handler.
 */
using UnityEngine;
/// <summary>
/// 退出房间返回
/// </summary>
public class ScExitTeamLobby : NetMessageCommand
{
    public bool IsSuccess;
    public int Result;

    public ScExitTeamLobby()
    {
        
    }
    public override void ReadData()
    {
        Result = ReadInt();
        if (Result == 1)
        {
            IsSuccess = true;
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnExitTeamLobby(IsSuccess, Result);
        return true;
    }
}
