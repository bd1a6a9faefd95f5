/*
 * Reads the recommended-player list. Only a result of 1 brings a platform-name flag, a count and
 * full player records. The result, flag and list are always forwarded to PlayerReferrerInfo.
 */
using System.Collections.Generic;

/// <summary>
/// 拉取推荐玩家列表
/// </summary>
public class ScGetPlyerReferrerList:NetMessageCommand
{
    public int _length;
    private int _result;
    private bool _isShowPlatformName;
    public List<PlayerModel> _referrerList = new List<PlayerModel>();
    public override void ReadData()
    {
        _result = ReadInt();
        if (_result == 1)
        {
            // Unlike the int flag in ScGetFriendsList, this flag is a byte; only 1 turns platform
            // names on.
            _isShowPlatformName = ReadByte() == 1;
            // Count is an int here; zero or less leaves the list empty.
            _length = ReadInt();
            PlayerModel player = null;
            for (int i = 0; i < _length; i++)
            {
                player = new PlayerModel();
                player.PlayerLevel = ReadInt();
                player.PlayerName = ReadString();
                player.PlayerLegionName = ReadString();
                player.PlayerCurrentUseTank = ReadInt();
                player.PlayerOnlineState = ReadByte();
                player.UID = ReadLong();
                player.PlatformName = ReadString();
                _referrerList.Add(player);
            }
        }
    }
    public override bool Execut()
    {
        // On failure the list is empty and the flag false, and the result code tells the handler
        // why.
        GameSystem.Instance.PlayerInfo.PlayerReferrerInfo.OnReceiveReferrerList(_result, _isShowPlatformName, _referrerList);
        return true;
    }
}
