
/// <summary>
/// Decodes the same three fields as ScReciveUnlockChip and passes the chip to the player's chip
/// info through LockChip.
/// </summary>
public class ScRecivelockChip : NetMessageCommand
{
    //0时失败；1：锁定成功
    public int IsSuccess;
    public chipStoreModel _loadchip;
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
        // Only a result of 1 creates the chip; otherwise null is handed to LockChip.
        if (IsSuccess == 1)
        {
            _loadchip = new chipStoreModel();
            _loadchip.chipId = this.ReadInt();
            _loadchip.SeverID = this.ReadInt();
            _loadchip.islock = this.ReadByte();
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.LockChip(_loadchip);
        return true;
    }

    #endregion
}
