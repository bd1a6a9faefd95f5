/// <summary>
/// Reply to RecycleTank: the tank that was recycled.
/// </summary>
public class ScRecycleTank : NetMessageCommand
{
    public int TankID;

    public override void ReadData()
    {
        base.ReadData();
        TankID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankRecycleController.OnRecycleTankComplete(this);
        return true;
    }
}
