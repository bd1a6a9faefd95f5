/*
 * Reads one robot UID, calls base.ReadData afterwards, and tells
 * BattleController.OnRobotStopAimUser to end that robot's aim.
 */
using UnityEngine;
using Net.Model;

/// <summary>
/// 取消AI瞄准 
/// </summary>
public class ScRobotStopFollowAimTarget : NetMessageCommand
{
    public long RobotUid;


    public override void ReadData()
    {
        RobotUid = ReadLong();

        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotStopAimUser(RobotUid);

        return true;
    }
}
