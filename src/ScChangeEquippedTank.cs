/// <summary>
/// 组队界面，更换装备坦克
/// </summary>
public class ScChangeEquippedTank : NetMessageCommand
{
    public int IsSuccess;
    public int TankId;

    public ScChangeEquippedTank() { }
    /// <summary>
    /// Only a status of exactly 1 is followed by a tank ID; for any other status TankId keeps its
    /// default 0, and the whole command still goes to the team controller.
    /// </summary>
    public override void ReadData()
    {
        IsSuccess = ReadInt();
        if (IsSuccess == 1)
        {
            TankId = ReadInt();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnChangeEquippedTank(this);
        return true;
    }
}
