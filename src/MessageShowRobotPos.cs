/*
 * Reads a debug list of robot positions, turns each pair of ground coordinates into a Vector3, and
 * passes the list to the battle controller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 服务器使用调试接口将机器人位置全部写出来
/// </summary>
public class ScShowRobotPos : NetMessageCommand
{
    private List<UserPosItemInfo> _robotPosItemList = new List<UserPosItemInfo>();
    public override void ReadData()
    {
        // An int count; zero or less gives an empty list.
        int robotCount = ReadInt();
        for (int i = 0; i < robotCount; i++)
        {
            UserPosItemInfo robotPosItemInfo = new UserPosItemInfo();
            robotPosItemInfo.UserID = ReadLong();

            float posX = ReadFloat();
            float posZ = ReadFloat();
            // Only X and Z are sent; Y is fixed at 0, placing each robot on the ground plane.
            robotPosItemInfo.Pos = new Vector3(posX, 0, posZ);

            _robotPosItemList.Add(robotPosItemInfo);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnShowRobotPos(_robotPosItemList);
        return true;
    }
}

/// <summary>
/// Pairs one long user id with one world position.
/// </summary>
public class UserPosItemInfo
{
    private long _userID;
    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    private Vector3 _pos;
    public Vector3 Pos
    {
        get { return _pos; }
        set { _pos = value; }
    }
}
