/*
 * Reads the current and highest military IDs from a battle notice and passes the whole command to
 * the ranking info.
 */
using UnityEngine;
/// <summary>
/// 战场军衔变更
/// </summary>
public class ScMilitryChange : NetMessageCommand
{
    public int CurrentMilitryID;
    public int MaxMilitrayID;
    public ScMilitryChange()
    {
        
    }
    public override void ReadData()
    {
        base.ReadData();
        CurrentMilitryID = ReadInt();
        MaxMilitrayID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerRankingInfo.RecieveMilitryChange(this);
        return true;
    }
}
