
/// <summary>
/// Decodes a main chip's server and template IDs and a remaining-experience value. It then reads a
/// counted list of server IDs and passes the command to the player's chip info through ChipUpgrade.
/// </summary>
public class ScReciveChipUpgrade : NetMessageCommand
{
    //0时失败；1：成功
    public int IsSuccess;
    public int MainChipSeverId;
    public int MainChipChipId;
    public int ChipExpandCount;
    public int MainChipExpShengYu;

    public int[] expandedSeverIdArr;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
        if (IsSuccess == 1)
        {
            MainChipSeverId = this.ReadInt();
            MainChipChipId = this.ReadInt();
            MainChipExpShengYu = this.ReadInt();

            // ChipExpandCount is read after MainChipExpShengYu and sizes the array exactly;
            // example: a count of 2 fills expandedSeverIdArr[0] and [1].
            ChipExpandCount = this.ReadInt();
            expandedSeverIdArr = new int[ChipExpandCount];
            for (int i = 0; i < ChipExpandCount; i++)
            {
                expandedSeverIdArr[i] = this.ReadInt();
            }
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipUpgrade(this);
        return true;
    }

    #endregion
}
