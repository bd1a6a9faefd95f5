using System.Collections.Generic;

/// <summary>
/// Push to the members: legion actions (log entries or applications) that no longer apply.
/// </summary>
public class ScDeleteLegionAction : NetMessageCommand
{
    public List<long> LegionActionIDList = new List<long>();

    /// <summary>
    /// A short count, then the legion action ids (longs).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = (short)ReadShort();
        for (int i = 0; i < count; i++)
        {
            LegionActionIDList.Add(ReadLong());
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnRemoveLegionAction(LegionActionIDList);
        return true;
    }
}
