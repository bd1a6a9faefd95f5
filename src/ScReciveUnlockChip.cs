
/// <summary>
/// Decodes one chip's template ID, server ID and lock byte, then passes it to the player's chip
/// info through UnLockChip.
/// </summary>
public class ScReciveUnlockChip : NetMessageCommand
{
    //0时失败；1：解锁成功
    public int IsSuccess;
    public chipStoreModel _loadchip;
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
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
        // On failure _loadchip stays null and is passed on as it is.
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.UnLockChip(_loadchip);
        return true;
    }

    #endregion
}
