/*
 * Reads the friend-search results and the reply to an add-friend request; both are handed whole to
 * PlayerFriendInfo.
 */
using System.Collections.Generic;

/// <summary>
/// 搜索好友
/// </summary>
public class ScSearchFriend:NetMessageCommand
{
    public ushort Length;
    /// <summary>
    /// 搜索好友列表
    /// </summary>
    public List<PlayerModel> SearchFriendPlayerList = new List<PlayerModel>();

    public override void ReadData()
    {
        Length = ReadShort();
        PlayerModel p= null;
        for (int i = 0; i < Length; i++)
        {
            p = new PlayerModel();
            // Search entries are minimal: name before level, then UID; the other PlayerModel
            // fields stay at their defaults.
            p.PlayerName = ReadString();
            p.PlayerLevel = ReadInt();
            p.UID = ReadLong();
            SearchFriendPlayerList.Add(p);
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveSearchPlayer(this);
        return true;
    }
}

/// <summary>
/// 添加申请
/// </summary>
public class ScSendAddFriend : NetMessageCommand
{
    public bool IsSuccess;
    public override void ReadData()
    {
        // A single bool is the whole payload.
        IsSuccess = ReadBool();
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveAddFriend(this);
        return true;
    }
}
