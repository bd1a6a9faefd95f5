
/// <summary>
/// Decodes one login reward into a DailyAwardsModel and passes it to the player's login reward
/// info.
/// </summary>
public class ScReceiveDailyAwards : NetMessageCommand
{
    private DailyAwardsModel info = new DailyAwardsModel();
    public override void ReadData()
    {
        base.ReadData();
        info.AwardsType = this.ReadInt();
        info.AwardsCount = this.ReadInt();
        // Read as type, count, then day; AwardsStats is not read and keeps its default.
        info.WhichDay = this.ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginReward(this.info);
        return true;
    }
}
