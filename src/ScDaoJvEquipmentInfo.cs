/// <summary>
/// Reply to SendPropEquipment and SendPropUnLoad: the prop and the slot it was put in or taken
/// from.
/// </summary>
public class ScDaoJvEquipmentInfo : NetMessageCommand
{
    public bool IsSuccess;
    /// <summary>
    /// Error-code template id shown when IsSuccess is false.
    /// </summary>
    public int ResultCode;
    /// <summary>
    /// True for an equip, false for an unload.
    /// </summary>
    public bool IsEquipment;
    public int DaojvTempleteID;
    public int DaoJvGridIndex;

    /// <summary>
    /// Success flag, result code (int), equip flag, prop template id (int), slot (byte).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadBool();
        ResultCode = ReadInt();
        IsEquipment = ReadBool();
        DaojvTempleteID = ReadInt();
        DaoJvGridIndex = ReadByte();
    }

    /// <summary>
    /// The player's prop data is updated before the prop window redraws from it.
    /// </summary>
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerPropInfo.OnReceiveDaoJvEquipment(this);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.OnReceiveDaoJvEquipment(this);
        return true;
    }
}
