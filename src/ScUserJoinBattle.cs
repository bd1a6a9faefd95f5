/*
 * Reads the battle end time and the state of every fighter in the battle (tank, position, facing,
 * speeds, health and attack distance) and passes both to the current battle controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家进入战局
/// </summary>
public class ScUserJoinBattle : NetMessageCommand
{
    public DateTime battleEndTime;
    /// <summary>
    /// Created with the instance; ReadData only appends to it.
    /// </summary>
    public List<UserFighterInfo> UserFighterInfoList = new List<UserFighterInfo>();

    public ScUserJoinBattle()
    {
    }
    public override void ReadData()
    {
        // Sent as milliseconds and converted to a DateTime by the extension.
        battleEndTime = ReadLong().MillisecondsToDateTime();
        // The fighter count is a byte, so at most 255 fighters are read.
        byte userNum = ReadByte();
        for (int i = 0; i < userNum; i++)
        {

            UserFighterInfo userInfo = new UserFighterInfo();
            // Each fighter's layout starts like the tank action sync message, but adds tank
            // template IDs after the action mode and health and attack distance at the end.
            userInfo.UserID = ReadLong();
            userInfo.TankActionMode = (TankActionMode)ReadByte();
            userInfo.TankTemplateID = ReadInt();
            userInfo.TankResTemplateID = ReadInt();
            userInfo.MoveSpeed = ReadFloat();
            userInfo.PosX = ReadFloat();
            userInfo.PosZ = ReadFloat();
            userInfo.BottomForwardPosX = ReadFloat();
            userInfo.BottomForwardPosZ = ReadFloat();
            userInfo.TurretForwardPosX = ReadFloat();
            userInfo.TurretForwardPosZ = ReadFloat();
            userInfo.BottomRotateSpeed = ReadFloat();
            userInfo.TurretYRotateSpeedTo = ReadFloat();
            userInfo.CurrentHP = ReadInt();
            userInfo.UserMaxHP = ReadInt();
            userInfo.AttackDistance = ReadInt();
            UserFighterInfoList.Add(userInfo);

        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnJoinBattle(battleEndTime, UserFighterInfoList);
        return true;
    }
}
