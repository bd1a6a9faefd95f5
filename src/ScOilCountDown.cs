/// <summary>
/// Push of the time (ms) at which the next oil point comes back.
/// </summary>
public class ScOilCountDown : NetMessageCommand
{
    public long OilTime;

    public override void ReadData()
    {
        base.ReadData();
        OilTime = ReadLong();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.RecevieBuyOilCountDown(this);
        return true;
    }
}
