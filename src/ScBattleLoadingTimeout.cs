/*
 * Reads the ID of a battle whose loading timed out and passes it to the base game controller's
 * timeout handler.
 */
using UnityEngine;
/// <summary>
/// 某场加载不出来，超时的话，客户端就退出来
/// </summary>
public class ScBattleLoadingTimeout : NetMessageCommand
{
    private int _battleID;
    public ScBattleLoadingTimeout()
    {
        
    }
    public override void ReadData()
    {
        base.ReadData();
        _battleID = ReadInt();

    }

    public override bool Execut()
    {
        GameSystem.Instance.GameBaseController.OnReceiveBattleLoadingTimeOut(_battleID);
        return true;
    }
}
