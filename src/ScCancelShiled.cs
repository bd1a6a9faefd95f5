/// <summary>
/// Reads the long id of the player whose shield was cancelled and hands the message to
/// PlayerFriendInfo.
/// </summary>
public class ScCancelShiled : NetMessageCommand
{
    public long PlayerID;
    public override void ReadData()
    {
        PlayerID = ReadLong();
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveCancelSheild(this);
        return true;
    }
}
