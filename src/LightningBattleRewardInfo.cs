using System.Collections.Generic;

/// <summary>
/// The result of one battle of a lightning (quick) battle run (ScBeginLightningBattle): its number
/// in the run, the rewards, and whether the player levelled up with it.
/// </summary>
public class LightningBattleRewardInfo
{
    private List<RewardInfo> _rewardList = new List<RewardInfo>();

    /// <summary>
    /// The battle's number in the run, from 1.
    /// </summary>
    public int BattleIndex { get; set; }

    public bool IsLevelUpgrade { get; set; }

    public List<RewardInfo> RewardList
    {
        get
        {
            return _rewardList;
        }
        set
        {
            _rewardList = value;
        }
    }
}
