/// <summary>
/// Broadcast to the other members after the leader changed the legion icon and join mode.
/// </summary>
public class ScModifyLegionIconToOtherUsers : NetMessageCommand
{
    public string LegionIcon;
    public LegionJoinMode LegionJoinMode;

    public override void ReadData()
    {
        base.ReadData();
        LegionIcon = ReadString();
        LegionJoinMode = (LegionJoinMode)ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnModifyLegionIcon(LegionIcon, LegionJoinMode);
        return true;
    }
}
