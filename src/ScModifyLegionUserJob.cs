/// <summary>
/// Reply to ModifyLegionUserJobTitle: success flag, the member and the member's new job.
/// </summary>
public class ScModifyLegionUserJob : NetMessageCommand
{
    public bool IsSucceed;
    public long LegionUserID;
    public LegionJobType LegionJobType;

    public override void ReadData()
    {
        base.ReadData();
        IsSucceed = ReadBool();
        LegionUserID = ReadLong();
        LegionJobType = (LegionJobType)ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnModifyLegionUserJobComplate(IsSucceed, LegionUserID, LegionJobType);
        return true;
    }
}
