/// <summary>
/// Broadcast of a new legion notice to the other members.
/// </summary>
public class ScModifyLegionNoticeToOtherUsers : NetMessageCommand
{
    public string LegionNotice;

    public override void ReadData()
    {
        base.ReadData();
        LegionNotice = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnModifyLegionNotice(LegionNotice);
        return true;
    }
}
