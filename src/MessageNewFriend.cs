/// <summary>
/// 新加好友
/// </summary>
public class ScNewFriendJoin : NetMessageCommand
{
    /// <summary>
    /// Full friend record, in the same field order as each entry of ScGetFriendsList.
    /// </summary>
    public PlayerModel NewFriend;
    public override void ReadData()
    {
        base.ReadData();
        NewFriend = new PlayerModel();
        NewFriend.PlayerLevel = ReadInt();
        NewFriend.PlayerName = ReadString();
        NewFriend.PlayerLegionName = ReadString();
        NewFriend.PlayerCurrentUseTank = ReadInt();
        NewFriend.PlayerOnlineState = ReadByte();
        NewFriend.UID = ReadLong();
        NewFriend.PlatformName = ReadString();
    }
    public override bool Execut()
    {
        // The handler receives the whole message and reads NewFriend from it.
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveNewFriend(this);
        return true;
    }
}

/// <summary>
/// 新加好友申请
/// </summary>
public class ScNewApplyFriend : NetMessageCommand
{
    public PlayerModel NewApplyPlayer;
    public override void ReadData()
    {
        base.ReadData();
        // The applicant record has no online state or platform name; those keep their defaults.
        NewApplyPlayer = new PlayerModel();
        NewApplyPlayer.PlayerLevel = ReadInt();
        NewApplyPlayer.PlayerName = ReadString();
        NewApplyPlayer.PlayerLegionName = ReadString();
        NewApplyPlayer.PlayerCurrentUseTank = ReadInt();
        // UID comes last here, right after the tank id.
        NewApplyPlayer.UID = ReadLong();
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveNewApply(this);
        return true;
    }
}
