/*
 * Decodes a byte-counted list of gained buffs. Each buff is a source UID, a target user ID, a buff
 * template ID and an end time in milliseconds, converted by MillisecondsToDateTime. Execut passes
 * the message to the battle controller's OnUserGetBuff.
 */
using System;
using System.Collections.Generic;
using NetWork;

public class ScUserGetBuff : NetMessageCommand
{
    public List<UserGetBuffItem> UserGetBuffList = new List<UserGetBuffItem>();

    public override void ReadData()
    {
        byte count  = ReadByte();
        for (int i = 0; i < count; i++)
        {
            var item = new UserGetBuffItem();
            item.BuffSourceUID = ReadLong();
            item.UserID = ReadLong();
            item.BuffTemplateID = ReadInt();
            long endTimeMilliSecond = ReadLong();
            // The raw milliseconds are converted immediately, so only the DateTime is kept on the
            // item.
            item.BuffEndTime = endTimeMilliSecond.MillisecondsToDateTime();
            UserGetBuffList.Add(item);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserGetBuff(this);
        return true;
    }

    /// <summary>
    /// One decoded buff entry. BuffEndTime holds the converted end time rather than the raw
    /// milliseconds.
    /// </summary>
    public class UserGetBuffItem
    {
        public long BuffSourceUID;
        public long UserID;
        public int BuffTemplateID; 
        public DateTime BuffEndTime;
    }

}
