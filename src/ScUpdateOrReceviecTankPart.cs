/// <summary>
/// Reply to OptionTankPart: an upgrade was started (Update) or a finished upgrade collected (Get),
/// with the part id now and the id it becomes.
/// </summary>
public class ScUpdateOrReceviecTankPart : NetMessageCommand
{
    public bool IsSuccess;
    public OptionTankPartType OptionType;
    public int TankPartID_Now;
    public int TankPartID_Next;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        OptionType = (OptionTankPartType)ReadInt();
        TankPartID_Now = ReadInt();
        TankPartID_Next = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.OnReceiveTankPartOption(this);
        return true;
    }
}
