using System.Collections.Generic;

/// <summary>
/// Login push of the player's techs, grouped by tech type.
/// </summary>
public class ScGetTechInfoList : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int ResultCode;
    public List<TechDataItem> TechDataItemList = new List<TechDataItem>();

    /// <summary>
    /// Result int, an int count of types, then per type: tech type (int), an int count and per
    /// tech its id (int) and equip state (byte).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        int typeCount = ReadInt();
        for (int i = 0; i < typeCount; i++)
        {
            TechDataItem techDataItem = new TechDataItem();
            techDataItem.TechItemType = (TechItemType)ReadInt();
            int techCount = ReadInt();
            for (int j = 0; j < techCount; j++)
            {
                TechItemEquipInfo equipInfo = new TechItemEquipInfo();
                equipInfo.TechID = ReadInt();
                equipInfo.TechEquipState = (TechEquipState)ReadByte();
                techDataItem.TechItemEquipInfoList.Add(equipInfo);
            }
            TechDataItemList.Add(techDataItem);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.TechDataInfo.OnReceiveAllTankTechs(ResultCode, TechDataItemList);
        return true;
    }
}
