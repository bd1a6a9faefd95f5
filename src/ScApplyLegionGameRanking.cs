/// <summary>
/// Reply to ApplyLegionGameRanking: the legion's season ranking.
/// </summary>
public class ScApplyLegionGameRanking : NetMessageCommand
{
    public int LegionGameRanking;

    public override void ReadData()
    {
        base.ReadData();
        LegionGameRanking = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnApplyLegionGameRankingComplate(LegionGameRanking);
        return true;
    }
}
