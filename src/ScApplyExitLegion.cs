/// <summary>
/// Reply to ApplyExitLegion.
/// </summary>
public class ScApplyExitLegion : NetMessageCommand
{
    public bool IsSucceed;

    public override void ReadData()
    {
        base.ReadData();
        // Read right after the base message fields; moving it changes the wire layout.
        IsSucceed = ReadBool();
    }

    public override bool Execut()
    {
        // Forwards the flag as is, and the method returns true whether or not the exit succeeded.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnApplyExitLegionComplate(IsSucceed);
        return true;
    }
}
