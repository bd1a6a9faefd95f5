using System.Collections.Generic;

/// <summary>
/// Reply to BeginLightningBattle: the rewards of each battle of the batch.
/// </summary>
public class ScBeginLightningBattle : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int Result;
    public List<LightningBattleRewardInfo> LightningRewardList = new List<LightningBattleRewardInfo>();

    /// <summary>
    /// Result int, an int count of battles, then per battle: battle index (int), level-up flag
    /// (bool), an int count of rewards and per reward its sprite name (string) and number (int).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        Result = ReadInt();
        int battleCount = ReadInt();
        for (int i = 0; i < battleCount; i++)
        {
            LightningBattleRewardInfo battleReward = new LightningBattleRewardInfo();
            battleReward.BattleIndex = ReadInt();
            battleReward.IsLevelUpgrade = ReadBool();
            battleReward.RewardList = new List<RewardInfo>();
            int rewardCount = ReadInt();
            for (int j = 0; j < rewardCount; j++)
            {
                RewardInfo reward = new RewardInfo();
                reward.RewardSpriteName = ReadString();
                reward.RewardNum = ReadInt();
                battleReward.RewardList.Add(reward);
            }
            LightningRewardList.Add(battleReward);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LightningBattleController.OnReceiceLightningBattleReward(Result, LightningRewardList);
        return true;
    }
}
