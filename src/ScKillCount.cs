/*
 * Decodes kill totals for two teams, each a team byte followed by a kill int, present only when
 * the first int is 1. Execut hands the message to the battle hub's ShowKillCount.
 */
using NetWork;
using UnityEngine;

public class ScKillCount : NetMessageCommand
{

    public int IsSuccess;
    public byte TeamID1;
    public int TeamID1KillCount;
    public byte TeamID2;
    public int TeamID2KillCount;

    public override void ReadData()
    {
        base.ReadData();
        // Execut forwards the message even when IsSuccess is not 1; in that case every team field
        // is 0.
        IsSuccess = ReadInt();
        if (IsSuccess == 1)
        {
            TeamID1 = ReadByte();             //队伍ID
            TeamID1KillCount = ReadInt();      //队伍击杀数
            TeamID2 = ReadByte();
            TeamID2KillCount = ReadInt();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowKillCount(this);
        return true;
    }

}
