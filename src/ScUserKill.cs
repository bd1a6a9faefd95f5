/*
 * Decodes a kill reply whose first int is 1 on success. On success, the killer and dead IDs
 * follow, then an int-counted list of property entries (type byte, value int, multiple int) keyed
 * by type. Execut passes the whole message to the battle controller's OnUserKill.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;

public class ScUserKill : NetMessageCommand
{
    public bool IsSuccess;
    public int ErrorCode;

    public long KillerUserID;
    public long DeathUserID;

    public Dictionary<FighterPropsType, FighterPropInfo> FighterPropsDic = new Dictionary<FighterPropsType, FighterPropInfo>();

    public override void ReadData()
    {
        ErrorCode = ReadInt();
        // IsSuccess becomes true only for code 1. Any other code leaves the IDs at 0 and the map
        // empty, with ErrorCode holding the code.
        if (ErrorCode==1)
        {
            IsSuccess = true;
            KillerUserID = ReadLong();
            DeathUserID = ReadLong();
            int count = ReadInt();
            for (int i = 0; i < count; i++)
            {
                var propType = (FighterPropsType)ReadByte();
                var propInfo = new FighterPropInfo();
                propInfo.FighterPropValue = ReadInt();
                propInfo.FighterPropMultiple = ReadInt();
                // Dictionary.Add throws if a property type appears twice, so each type must be
                // unique in one message.
                FighterPropsDic.Add(propType,propInfo);

            }
        }

        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserKill(this);
        return true;
    }
}
