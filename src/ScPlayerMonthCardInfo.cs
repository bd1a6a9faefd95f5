/// <summary>
/// Push of the month card state (MonthCardState value) and the days left.
/// </summary>
public class ScPlayerMonthCardInfo : NetMessageCommand
{
    public int MonthCardState;
    public int RemainDayNum;

    public override void ReadData()
    {
        base.ReadData();
        MonthCardState = ReadInt();
        RemainDayNum = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.OnReciveMonthCardInfo(this);
        return true;
    }
}
