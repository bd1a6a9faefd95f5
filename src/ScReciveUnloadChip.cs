
/// <summary>
/// Decodes one chip in the same field order as ScReciveLoadChip and passes it to the player's chip
/// info through UnloadChip.
/// </summary>
public class ScReciveUnloadChip : NetMessageCommand
{
    //0时失败；1：卸载成功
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
            _loadchip.ChipIndex = this.ReadInt();
            _loadchip.SeverID = this.ReadInt();
            _loadchip.isload = this.ReadByte();
            _loadchip.islock = this.ReadByte();
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        // _loadchip is null unless IsSuccess was 1, so a failed reply calls nothing.
        if (_loadchip != null)
        {
            GameSystem.Instance.PlayerInfo.PlayerchipInfo.UnloadChip(_loadchip);
        }
        return true;
    }

    #endregion
}
