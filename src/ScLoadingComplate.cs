/*
 * Reads a user ID and that user's loading progress as a byte (0–255) and passes them to the player
 * info.
 */
using UnityEngine;
/// <summary>
/// 玩家通知服务器此玩家加载完成
/// </summary>
public class ScLoadingComplate : NetMessageCommand
{
    public long UID;
    public byte LoadingProgress;

    public ScLoadingComplate()
    {
        
    }
    public override void ReadData()
    {
        base.ReadData();
        UID = ReadLong();
        LoadingProgress = ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnReceivePlayerLoadingComplate(UID, LoadingProgress);
        return true;
    }
}
