/// <summary>
/// The player's battle counts, which unlock lobby modules and match modes: battles joined and
/// battles won. The server's push (ScReciveBattleWinNum) sets both; the client counts on between
/// pushes.
/// </summary>
public class PlayerBattleDataInfo
{
    public int JoinBattleCount { get; set; }

    public int WinCount { get; set; }

    /// <summary>
    /// Counts one more battle joined (called when a real battle starts).
    /// </summary>
    public void UpdateJoinBattleNum()
    {
        JoinBattleCount++;
    }

    /// <summary>
    /// Counts one more battle won (called by the awards windows on victory).
    /// </summary>
    public void UpdateWinCount()
    {
        WinCount++;
    }
}
