/*
 * Decodes a hit result: the shooter's user ID, then an int-counted list of hit users, each with
 * HP, hurt amount and a hurt type byte. Execut forwards the shooter and the list to the battle
 * controller's OnUserHit.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;

public class ScUserHit : NetMessageCommand
{
    public long ShotUserID;
    public List<UserHitResultItemInfo> UserHitResultItemList = new List<UserHitResultItemInfo>();

    public override void ReadData()
    {
        ShotUserID = ReadLong();
        // The count is an int; a value of zero or less leaves the list empty.
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            var item = new UserHitResultItemInfo();
            item.UserID = ReadLong();
            item.HP = ReadInt();
            item.Hurt = ReadInt();
            item.HurtType = ReadByte();
            UserHitResultItemList.Add(item);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserHit(ShotUserID, UserHitResultItemList);
        return true;
    }
}
