/// <summary>
/// 处理好友申请
/// </summary>
public class ScDealApply : NetMessageCommand
{
    public long PlayerID;
    public override void ReadData()
    {
        // The only payload is the id of the player whose friend application was handled; the
        // handler reads it from the message.
        PlayerID = ReadLong();
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveDealApply(this);
        return true;
    }
}
