/// <summary>
/// 删除好友
/// </summary>
public class ScDeleteFriend:NetMessageCommand
{
    public long DeleteUID;
    public override void ReadData()
    {
        // The only payload is the UID of the removed friend; PlayerFriendInfo reads it from this
        // message.
        DeleteUID = ReadLong();
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveDeleteFriend(this);
        return true;
    }
}
