using System.Collections.Generic;

/// <summary>
/// Login push of the parts of every owned tank, keyed by tank template id.
/// </summary>
public class ScGetTankPart : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int IsSuccess;
    public Dictionary<int, List<TankPartModel>> TankPartList = new Dictionary<int, List<TankPartModel>>();

    /// <summary>
    /// Result int, tank count int, then per tank: tank template id, part count (ints) and per part
    /// the part template id (int), the part state (int) and the upgrade end time (long, ms).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadInt();
        int tankCount = ReadInt();
        for (int i = 0; i < tankCount; i++)
        {
            int tankID = ReadInt();
            int partCount = ReadInt();
            List<TankPartModel> partList = new List<TankPartModel>();
            for (int j = 0; j < partCount; j++)
            {
                TankPartModel partModel = new TankPartModel();
                partModel.ID = ReadInt();
                partModel.PartState = (TankPartStateType)ReadInt();
                partModel.EndTime = ReadLong().MillisecondsToDateTime();
                partList.Add(partModel);
            }
            TankPartList[tankID] = partList;
        }
    }

    /// <summary>
    /// Each part gets its detail template before the player data takes the list.
    /// </summary>
    public override bool Execut()
    {
        foreach (var item in TankPartList)
        {
            foreach (TankPartModel partModel in item.Value)
            {
                int partID = partModel.ID;
                partModel.PartTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p => p.id == partID);
            }
        }
        GameSystem.Instance.PlayerInfo.OnReceiveTankParts(this);
        return true;
    }
}
