
/// <summary>
/// Decodes a result code and, on code 1, a tank ID, then passes the command to the tank library
/// menu's OnReceiveBuyTank.
/// </summary>
public class ScBuyTank : NetMessageCommand
{
    public bool IsSuccess;
    public int ResultCode;
    public int TankID;

    public override void ReadData()
    {
        base.ReadData();
        this.ResultCode = this.ReadInt();
        // Only code 1 sets IsSuccess and reads TankID; other codes leave TankID 0, and the handler
        // still receives the raw code.
        if (ResultCode == 1)
        {
            IsSuccess = true;
            this.TankID = this.ReadInt();
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankLibraryMenuController.OnReceiveBuyTank(this);
        return true;
    }

    #endregion
}
