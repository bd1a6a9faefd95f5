/*
 * Reads a robot's UID and three flat vectors, then passes the whole command to
 * BattleController.OnRobotStopMove.
 */
using UnityEngine;
using Net.Model;

/// <summary>
/// 机器人停止移动
/// </summary>
public class ScRobotStopMove : NetMessageCommand
{
    /// <summary>
    /// 机器人UID
    /// </summary>
    public long UID;
    /// <summary>
    /// 机器人位置
    /// </summary>
    public Vector3 TankPos;
    /// <summary>
    /// 机器人底盘朝向
    /// </summary>
    public Vector3 TankBottomForwardPos;
    /// <summary>
    /// 机器人炮塔朝向
    /// </summary>
    public Vector3 TankTurretForwardPos;

    public override void ReadData()
    {
        this.UID = ReadLong();

        // Each vector arrives as an x, z float pair with y set to 0, in the order position,
        // chassis facing, turret facing.
        var x = ReadFloat();
        var z = ReadFloat();
        this.TankPos = new Vector3(x, 0, z);

        x = ReadFloat();
        z = ReadFloat();
        this.TankBottomForwardPos = new Vector3(x, 0, z);

        x = ReadFloat();
        z = ReadFloat();
        this.TankTurretForwardPos = new Vector3(x, 0, z);

        // Called only after the vectors, as in the other robot messages.
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotStopMove(this);

        return true;
    }
}
