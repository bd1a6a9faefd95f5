/*
 * Decodes fighter property updates for a byte-counted list of users. Each user has a byte-counted
 * list of entries, each a property type byte, an int value and a long source UID. These are built
 * into a map from user ID to a per-type FighterInfoModel, which Execut passes to the battle
 * controller's OnUpdateFighterInfo.
 */
using NetWork;
using System.Collections.Generic;

public class ScUpdateFighterInfo : NetMessageCommand
{
    public Dictionary<long, Dictionary<FighterPropsType, FighterInfoModel>> FighterPropsDic = new Dictionary<long, Dictionary<FighterPropsType, FighterInfoModel>>();

    public override void ReadData()
    {
        byte count = ReadByte();
        for (int i = 0; i < count; i++)
        {
            var valueDic = new Dictionary<FighterPropsType, FighterInfoModel>();

            long userID = ReadLong();
            byte propCount = ReadByte();
            for (int j = 0; j < propCount; j++)
            {
                FighterPropsType type = (FighterPropsType)ReadByte();
                FighterInfoModel info = new FighterInfoModel();
                info.Value = ReadInt();
                info.SourceUID = ReadLong();
                // Dictionary.Add throws on a repeated type within one user, and likewise on a
                // repeated user ID when the user is added to FighterPropsDic.
                valueDic.Add(type, info);
            }
            FighterPropsDic.Add(userID, valueDic);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUpdateFighterInfo(this);
        return true;
    }

}
