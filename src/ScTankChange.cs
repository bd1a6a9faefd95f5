using System.Collections.Generic;

/// <summary>
/// Push when a tank is added or changed: the tank and its whole part list.
/// </summary>
public class ScTankChange : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int IsSuccess;
    public int TankID;
    public List<TankPartModel> partList = new List<TankPartModel>();

    /// <summary>
    /// Result int, tank template id, part count, then per part the part template id (int), the
    /// part state (int) and the upgrade end time (long, ms).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadInt();
        TankID = ReadInt();
        int partCount = ReadInt();
        for (int i = 0; i < partCount; i++)
        {
            TankPartModel partModel = new TankPartModel();
            partModel.ID = ReadInt();
            partModel.PartState = (TankPartStateType)ReadInt();
            partModel.EndTime = ReadLong().MillisecondsToDateTime();
            partList.Add(partModel);
        }
    }

    public override bool Execut()
    {
        foreach (TankPartModel partModel in partList)
        {
            int partID = partModel.ID;
            partModel.PartTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p => p.id == partID);
        }
        GameSystem.Instance.PlayerInfo.OnReceiveTankChange(this);
        return true;
    }
}
