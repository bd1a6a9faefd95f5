/*
 * Reads the robot's UID and then the aimed player's UID, calls base.ReadData last, and passes both
 * to BattleController.OnRobotAimUser.
 */
using UnityEngine;
using Net.Model;

/// <summary>
/// 机器人瞄准某玩家
/// </summary>
public class ScRobotFollowAimTarget : NetMessageCommand
{
    public long RobotUid;
    public long AimedUid;

    public override void ReadData()
    {
        this.RobotUid = ReadLong();
        this.AimedUid = ReadLong();
        
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotAimUser(RobotUid,AimedUid);
        return true;
    }
}
