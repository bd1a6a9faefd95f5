/// <summary>
/// 坦克升级
/// </summary>
public class ScTankEvolution : NetMessageCommand
{
    public int ResultCode;
    public bool IsSuccess;
    public int TankTemplateID;

    public ScTankEvolution()
    {
        
    }
    /// <summary>
    /// IsSuccess is true only for a code of 1, and only then does a tank template ID follow;
    /// otherwise TankTemplateID stays 0 when the command is passed whole to the upgrade menu
    /// controller.
    /// </summary>
    public override void ReadData()
    {
        ResultCode = ReadInt();
        IsSuccess = ResultCode == 1;
        if (ResultCode == 1)
        {
            TankTemplateID = ReadInt();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankUpgradeMenuController.OnReceiveTankEvolution(this);
        
        return true;
    }
}
