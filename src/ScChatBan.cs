
/// <summary>
/// Decodes a chat-ban notice and hands it to the player's chat info through OnReceiveChatBan.
/// </summary>
public class ScChatBan : NetMessageCommand
{
    public ChatBanType BanType;
    public System.DateTime EndTime;
    public override void ReadData()
    {
        base.ReadData();
        this.BanType = (ChatBanType)this.ReadByte();
        // Only Ban20Min carries an end time; other types leave EndTime at the default DateTime
        // value.
        if (this.BanType == ChatBanType.Ban20Min)
        {
            this.EndTime = this.ReadLong().MillisecondsToDateTime();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.OnReceiveChatBan(this);
        return true;
    }
}
