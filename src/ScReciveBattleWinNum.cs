/// <summary>
/// Push of the player's total battle win count and battles joined.
/// </summary>
public class ScReciveBattleWinNum : NetMessageCommand
{
    public int WinCount;

    public int JoinBattleCount;

    public override void ReadData()
    {
        base.ReadData();
        WinCount = ReadInt();
        JoinBattleCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.WinCount = WinCount;
        GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount = JoinBattleCount;
        return true;
    }
}
