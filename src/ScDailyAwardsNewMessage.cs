
/// <summary>
/// Decodes one login-reward flag and forwards it to the player's login reward info.
/// </summary>
public class ScDailyAwardsNewMessage : NetMessageCommand
{
    private bool isReward;
    public override void ReadData()
    {
        base.ReadData();
        // A byte of 1 means true; any other value means false.
        this.isReward = this.ReadByte() == 1 ? true : false;
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardMessage(this.isReward);
        return true;
    }
}
