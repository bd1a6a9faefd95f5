/// <summary>
/// Push of the player's total battle win count.
/// </summary>
public class ScReciveBattleWinNum : NetMessageCommand
{
    public int WinCount;

    public override void ReadData()
    {
        base.ReadData();
        WinCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.WinCount = WinCount;
        return true;
    }
}
