/// <summary>
/// 屏蔽好友申请
/// </summary>
public class ScShieldFriend : NetMessageCommand
{
    public PlayerModel ShieldPlayer;
    public override void ReadData()
    {
        // Same five-field layout as ScGetShieldList entries: level, name, legion name, tank, UID.
        ShieldPlayer = new PlayerModel();
        ShieldPlayer.PlayerLevel = ReadInt();
        ShieldPlayer.PlayerName = ReadString();
        ShieldPlayer.PlayerLegionName = ReadString();
        ShieldPlayer.PlayerCurrentUseTank = ReadInt(); ;
        ShieldPlayer.UID = ReadLong();
    }
    public override bool Execut()
    {
        // The handler receives the whole message and reads ShieldPlayer from it.
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveShieldFriend(this);
        return true;
    }
}
