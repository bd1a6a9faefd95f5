using System.Collections.Generic;

/// <summary>
/// Push to the members: new legion actions (applications go to the request list, the rest to the
/// activity log).
/// </summary>
public class ScNewLegionAcion : NetMessageCommand
{
    public List<LegionActionInfo> LegionActionList = new List<LegionActionInfo>();

    /// <summary>
    /// A short count, then each action in the layout of ScGetLegionAction.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = (short)ReadShort();
        for (int i = 0; i < count; i++)
        {
            LegionActionList.Add(ScGetLegionAction.ReadLegionAction(this));
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnReceiveNewLegionAcion(LegionActionList);
        return true;
    }
}
