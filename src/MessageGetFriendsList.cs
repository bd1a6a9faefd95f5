/*
 * Defines PlayerModel, the player record reused by the friend, search, application, shield and
 * referrer messages. Also reads the friend list reply: a platform-name display flag, a count, and
 * then one full record per friend. The handler receives the message itself and reads FriendList
 * and IsShowPlatformName from it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each message fills only the fields it reads; the rest stay at their defaults.
/// </summary>
public class PlayerModel
{
    /// <summary>
    /// UID
    /// </summary>
    public long UID { get; set; }
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string PlayerName { get; set; }
    /// <summary>
    /// 玩家等级
    /// </summary>
    public int PlayerLevel { get; set; }
    /// <summary>
    /// 军团名字
    /// </summary>
    public string PlayerLegionName { get; set; }
    /// <summary>
    /// 当前使用的坦克
    /// </summary>
    public int PlayerCurrentUseTank { get; set; }
    /// <summary>
    /// 玩家上线状态
    /// </summary>
    public byte PlayerOnlineState { get; set; }

    private string _platformName;
    public string PlatformName
    {
        get { return _platformName; }
        set { _platformName = value; }
    }
}

/// <summary>
/// 拉取好友列表
/// </summary>
public class ScGetFriendsList : NetMessageCommand
{
    public ushort Length;
    public List<PlayerModel> FriendList = new List<PlayerModel>();
    public bool IsShowPlatformName;
    public override void ReadData()
    {
        // Sent as an int; only 1 turns platform names on.
        IsShowPlatformName = ReadInt()==1;
        // Unsigned 16-bit count, so 0 to 65535 friends.
        Length = ReadShort();
        PlayerModel player = null;
        for (int i = 0; i < Length; i++)
        {
            player = new PlayerModel();
            // Per-friend order: level, name, legion name, tank, online state byte, UID, platform
            // name.
            player.PlayerLevel = ReadInt();
            player.PlayerName = ReadString();
            player.PlayerLegionName = ReadString();
            player.PlayerCurrentUseTank = ReadInt();
            player.PlayerOnlineState = ReadByte();
            player.UID = ReadLong();
            player.PlatformName = ReadString();
            FriendList.Add(player);
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveFriendsList(this);
        return true;
    }
}
