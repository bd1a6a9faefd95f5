/*
 * Reads one player's tank action (mode, move speed, position, hull and turret forward points, and
 * rotation speeds) and passes it to the current battle controller.
 */
using UnityEngine;
/// <summary>
/// 从服务器接受到其他玩家的操作
/// </summary>
public class ScSyncTankAction : NetMessageCommand
{
    public UserActionInfo UserActionInfo;
    public ScSyncTankAction()
    {
        
    }
    public override void ReadData()
    {
        // A new object is built for each message; position and both forward points come as X and Z
        // pairs only, with no height value.
        UserActionInfo = new UserActionInfo();
        UserActionInfo.UserID = ReadLong();
        UserActionInfo.TankActionMode = (TankActionMode)ReadByte();
        UserActionInfo.MoveSpeed = ReadFloat();
        UserActionInfo.PosX = ReadFloat();
        UserActionInfo.PosZ = ReadFloat();
        UserActionInfo.BottomForwardPosX = ReadFloat();
        UserActionInfo.BottomForwardPosZ = ReadFloat();
        UserActionInfo.TurretForwardPosX = ReadFloat();
        UserActionInfo.TurretForwardPosZ = ReadFloat();
        UserActionInfo.BottomRotateSpeed = ReadFloat();
        UserActionInfo.TurretYRotateSpeedTo = ReadFloat();
        
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnOtherUserSyncAction(UserActionInfo);
        return true;
    }
}
