
/// <summary>
/// Decodes the chip-core buy state and forwards the free-buy cooldown end time and the remaining
/// count to the player's chip-core buy info.
/// </summary>
public class ScChipCoreBuyInfo : NetMessageCommand
{
    private long _cdEndTimeToFreeBuy;
    private int _remainTimes;
    private int _resultCode;
    public override void ReadData()
    {
        base.ReadData();
        this._resultCode = this.ReadInt();
        // On any code other than 1 both values stay 0, and Execut still forwards those zeros.
        if (this._resultCode == 1)
        {
            this._cdEndTimeToFreeBuy = this.ReadLong();
            this._remainTimes = this.ReadInt();
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.OnReceiveChipBuyInfo(this._cdEndTimeToFreeBuy, this._remainTimes);
        return true;
    }

    #endregion
}
