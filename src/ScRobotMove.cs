/*
 * Reads a robot's UID, speed and path, then passes them to BattleController.OnRobotMove.
 */
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

/// <summary>
/// 机器人移动
/// </summary>
public class ScRobotMove : NetMessageCommand
{
    public long UID;

    public float MoveSpeed;

    public List<Vector3> MoveTargeList = new List<Vector3>();

    public override void ReadData()
    {
        this.UID = ReadLong();
        // The speed arrives as an int and is widened to float, so 5 becomes 5.0f.
        this.MoveSpeed = ReadInt();

        var length = ReadByte();
        for (var i = 0; i < length; i++)
        {
            var x = ReadFloat();
            var z = ReadFloat();
            // Each waypoint carries only x and z; y is fixed at 0.
            this.MoveTargeList.Add(new Vector3(x, 0, z));
        }

        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotMove(UID, MoveSpeed, MoveTargeList);

        return true;
    }
}
