/*
 * Reads the shield list: an unsigned 16-bit count, then one record per shielded player, handed
 * whole to PlayerFriendInfo.
 */
using System.Collections.Generic;

/// <summary>
/// 拉取屏蔽列表
/// </summary>
public class ScGetShieldList : NetMessageCommand
{
    public ushort Length;
    private PlayerModel[] Players;
    public List<PlayerModel> ShieldList = new List<PlayerModel>();
    public override void ReadData()
    {
        Length = ReadShort();
        PlayerModel player = null;
        for (int i = 0; i < Length; i++)
        {
            player = new PlayerModel();
            // Same five-field order as friend applications: level, name, legion name, tank, UID.
            player.PlayerLevel = ReadInt();
            player.PlayerName = ReadString();
            player.PlayerLegionName = ReadString();
            player.PlayerCurrentUseTank = ReadInt(); ;
            player.UID = ReadLong();
            ShieldList.Add(player);
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveFriendShieldList(this);
        return true;
    }
}
