/*
 * During matching, reads a count and then that many tank group and tank number pairs, and passes
 * the list to the team matching controller.
 */
using System.Collections.Generic;
/// <summary>
/// 匹配等待过程中不断更新地图已配对的玩家坦克类型
/// </summary>
public class ScUpdateUsersInfoOnMatching : NetMessageCommand
{
    List<MatchingUserInfo> _matchingUsersList;
    int _userNum;
    public ScUpdateUsersInfoOnMatching()
    {
    }
    public override void ReadData()
    {
        base.ReadData();
        _matchingUsersList = new List<MatchingUserInfo>();
        // The count is also kept in _userNum; zero or a negative value gives an empty list.
        _userNum = ReadInt();
        for (int i = 0; i < _userNum; i++)
        {
            MatchingUserInfo userInfo = new MatchingUserInfo();
            userInfo.TankGroup = ReadInt();
            userInfo.TankNum = ReadInt();
            _matchingUsersList.Add(userInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController.OnReceiveMatchingUsersInfo(_matchingUsersList);
        return true;
    }
}
