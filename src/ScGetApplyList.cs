/*
 * Reads the pending friend application list: an unsigned 16-bit count, then one record per
 * applicant, handed whole to PlayerFriendInfo.
 */
using System.Collections.Generic;

/// <summary>
/// 拉取申请列表
/// </summary>
public class ScGetApplyList:NetMessageCommand
{
    public ushort Length;
    private PlayerModel[] Players;
    public List<PlayerModel> ApplyList = new List<PlayerModel>();
    public override void ReadData()
    {
        Length = ReadShort();
        PlayerModel player = null;
        for (int i = 0; i < Length; i++)
        {
            player = new PlayerModel();
            // Per-applicant order: level, name, legion name, tank, UID; there is no online state
            // or platform name.
            player.PlayerLevel = ReadInt();
            player.PlayerName = ReadString();
            player.PlayerLegionName = ReadString();
            player.PlayerCurrentUseTank = ReadInt(); ;
            player.UID = ReadLong();
            ApplyList.Add(player);
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReceiveFriendApplyList(this);
        return true;
    }
}
