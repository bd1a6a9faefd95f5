/// <summary>
/// Reply to GetTankRecycleInfo: what each recycle mode of the tank costs and pays.
/// </summary>
public class ScGetTankRecycleInfo : NetMessageCommand
{
    public bool IsSuccess;
    public int TankID;
    public RecycleTankInfo[] RecycleTankInfoAry;

    /// <summary>
    /// Success flag, tank template id, an int count, then per mode: the mode (byte), the diamond
    /// cost and the coins received (ints).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        TankID = ReadInt();
        int count = ReadInt();
        RecycleTankInfoAry = new RecycleTankInfo[count];
        for (int i = 0; i < count; i++)
        {
            RecycleTankInfo recycleTankInfo = new RecycleTankInfo();
            recycleTankInfo.RecycleMode = (RecycleMode)ReadByte();
            recycleTankInfo.RecycleCostDiamond = ReadInt();
            recycleTankInfo.RecycleGetCoin = ReadInt();
            RecycleTankInfoAry[i] = recycleTankInfo;
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankRecycleController.OnReceiveTankRecycleInfo(this);
        return true;
    }
}
