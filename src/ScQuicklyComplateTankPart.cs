/// <summary>
/// Reply to QuicklyComplateTankPart: the upgrade was finished at once, with the part id and the
/// id it becomes.
/// </summary>
public class ScQuicklyComplateTankPart : NetMessageCommand
{
    public bool IsSuccess;
    public int TankPartID;
    public int TankPart_NextID;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        TankPartID = ReadInt();
        TankPart_NextID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.OnReceiveQuicklyComplateTankPart(this);
        return true;
    }
}
