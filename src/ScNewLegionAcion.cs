using System.Collections.Generic;

/// <summary>
/// Push to the members: new legion actions (applications go to the request list, the rest to the
/// activity log).
/// </summary>
public class ScNewLegionAcion : NetMessageCommand
{
    public List<LegionActionInfo> LegionActionList = new List<LegionActionInfo>();

    /// <summary>
    /// A short count, then each action in the layout of ScGetLegionAction: action id, time (longs),
    /// action mode (byte), operator id (long) and name, the extra fields of the mode (old/new job
    /// bytes for promotion and demotion, old/new join mode bytes, old/new legion names), the
    /// operated user id (long) and, unless that id is -1, the operated user's name.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = (short)ReadShort();
        for (int i = 0; i < count; i++)
        {
            LegionActionInfo legionActionInfo = new LegionActionInfo();
            legionActionInfo.LegionAcitonID = ReadLong();
            legionActionInfo.LegionActionTime = ReadLong();
            legionActionInfo.LegionActionMode = (LegionActionMode)ReadByte();
            legionActionInfo.OperateUserID = ReadLong();
            legionActionInfo.OperateUserName = ReadString();
            switch (legionActionInfo.LegionActionMode)
            {
                case LegionActionMode.升职:
                case LegionActionMode.降职:
                    legionActionInfo.OldJobType = (LegionJobType)ReadByte();
                    legionActionInfo.NewJobType = (LegionJobType)ReadByte();
                    break;
                case LegionActionMode.修改军团加入模式:
                    legionActionInfo.OldJoinMode = (LegionJoinMode)ReadByte();
                    legionActionInfo.NewJoinMode = (LegionJoinMode)ReadByte();
                    break;
                case LegionActionMode.修改军团名:
                    legionActionInfo.OldLegionName = ReadString();
                    legionActionInfo.NewLegionName = ReadString();
                    break;
                default:
                    break;
            }
            legionActionInfo.OperatedUserID = ReadLong();
            if (legionActionInfo.OperatedUserID != -1)
            {
                legionActionInfo.OperatedUserName = ReadString();
            }
            LegionActionList.Add(legionActionInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnReceiveNewLegionAcion(LegionActionList);
        return true;
    }
}
