
/// <summary>
/// Decodes one chip after a load request and passes it to the player's chip info through
/// UpdateChipStore.
/// </summary>
public class ScReciveLoadChip : NetMessageCommand
{
    //0时失败；1：装载成功
    public int IsSuccess;
    public chipStoreModel _loadchip;
    public override void ReadData()
    {
       
        base.ReadData();
        IsSuccess = this.ReadInt();
        if (IsSuccess == 1)
        {
            _loadchip = new chipStoreModel();
            // The order here is chipId, ChipIndex, SeverID, isload, islock, unlike the store list;
            // on failure _loadchip stays null and is still handed on.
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
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.UpdateChipStore(_loadchip);
        return true;
    }

    #endregion
}
