using System.Collections.Generic;

/// <summary>
/// Reply to SendShowLadderInfo: a player's ladder rank and battle record for the player window.
/// </summary>
public class ScShowLadderInfo : ScPlayerInformation
{
    /// <summary>
    /// t_exploit_templete id of the current ladder rank.
    /// </summary>
    public int JunGongTemplateID;
    public int CurrentJunGongNum;
    public PromotionMode LadderUpgrateState;
    /// <summary>
    /// Results of the promotion battles played so far.
    /// </summary>
    public List<BattleAwardsResultType> LadderBattleResultState = new List<BattleAwardsResultType>();

    /// <summary>
    /// The IPlayerInformation part first, in interface order, then the ladder fields; the
    /// promotion state and each result are one byte, the result list has an int count.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        JunGongTemplateID = ReadInt();
        CurrentJunGongNum = ReadInt();
        LadderUpgrateState = (PromotionMode)ReadByte();
        int resultCount = ReadInt();
        for (int i = 0; i < resultCount; i++)
        {
            LadderBattleResultState.Add((BattleAwardsResultType)ReadByte());
        }
    }
}
