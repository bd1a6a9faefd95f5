/*
 * Decodes free-battle stats, which are a uid, a kill count and a ranking byte, present only when
 * the first int is 1. Execut hands the message to the battle hub's awards window.
 */
using NetWork;

public class ScFreedomBattleStatsUI : NetMessageCommand
{
    public bool IsSuccess;

    public long Uid;

    public int KillNumber;

    public byte Ranking;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadInt() == 1;
        if (IsSuccess)
        {
            Uid = ReadLong();
            KillNumber = ReadInt();
            Ranking = ReadByte();
        }
    }

    /// <summary>
    /// This requires the hub's AwardsWindowController to be a FreedomBattleAwardsWindowController;
    /// the direct cast throws InvalidCastException for any other type.
    /// </summary>
    public override bool Execut()
    {
        ((FreedomBattleAwardsWindowController)GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.
            AwardsWindowController).ReciveFreedomBattleStatsUI(this);
        return true;
    }

}
