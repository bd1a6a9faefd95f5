/*
 * Decodes the end-of-battle award message. When the leading int is 1, ReadData reads the following
 * fields in a fixed wire order: match mode, a result byte or a rank byte depending on the mode,
 * the MVP flag, three exp/coin pairs and a counted list of award items. After those come the
 * battle stats, a counted list of per-type multipliers and a counted list of award boxes. Execut
 * then hands the whole object to the battle hub controller's OnReceiveBattleAwards, so it relies
 * on ReadData having run first.
 */
using System.Collections.Generic;
using NetWork;

/// <summary>
/// One decoded award entry, read from the wire as a type byte followed by an int value.
/// </summary>
public class GetAwardsItem
{
    public byte BattleAwardType { get; set; }
    public int AwardValue { get; set; }
}
public class ScBattleAwards : NetMessageCommand, IBattleAwards
{
    public bool IsSuccess { get; set; }

    public MatchMode MatchMode;

    public byte BattleRank;

    public BattleAwardsResultType BattleResult;

    public bool IsMvp;

    public int NormalExp;
    public int NormalCoin;

    public int MVPExp;
    public int MVPCoin;

    public int VIPExp;
    public int VIPCoin;

    private int awardsCount;//战斗获得奖励Item的数量

    public List<GetAwardsItem> AwardsList = new List<GetAwardsItem>();

    public int ExpMultifoldNum;

    public int CoinMultifoldNum;

    public int DiamondMultifoldNum;

    public int HonourMultifoldNum;

    public int OilMultifoldNum;

    public int ZhanQiProgress;

    public int KillTankCount;

    public int DeathCount;

    public int FireCount;

    public int HitRate;

    public int TotalHurt;

    public int TotalInfilctHarm;
    
    public List<BattleAwardBox> AwardBoxList = new List<BattleAwardBox>(); 

    public override void ReadData()
    {
        base.ReadData();
        // Only an int equal to 1 counts as success. Any other value skips the rest, so every field
        // stays at its default and every list stays empty.
        IsSuccess = ReadInt() == 1 ? true : false;
        if (IsSuccess)
        {
            this.MatchMode = (MatchMode)ReadByte();
            // The mode must be read first because it decides which bytes follow. ZaoYuMatch and
            // GetFlagMatch carry a result byte, and HunZhanMatch carries a rank byte. Other modes
            // carry neither, so BattleResult and BattleRank keep their defaults.
            if (this.MatchMode == global::MatchMode.ZaoYuMatch || this.MatchMode == global::MatchMode.GetFlagMatch)
            {
                BattleResult = (BattleAwardsResultType)ReadByte();
            }
            if (this.MatchMode == global::MatchMode.HunZhanMatch)
            {
                BattleRank = ReadByte();
            }
            IsMvp = ReadByte() == 1 ? true : false;
            NormalExp = ReadInt();
            NormalCoin = ReadInt();

            MVPExp = ReadInt();
            MVPCoin = ReadInt();

            VIPExp = ReadInt();
            VIPCoin = ReadInt();

            // Each entry is a byte type followed by an int value. A count of zero or less reads
            // nothing and leaves AwardsList empty.
            awardsCount = ReadInt();
            GetAwardsItem awardItem; 
            for (int i = 0; i < awardsCount; i++)
            {
                awardItem = new GetAwardsItem();
                awardItem.BattleAwardType = ReadByte();
                awardItem.AwardValue = ReadInt();
                AwardsList.Add(awardItem);
            }

            ZhanQiProgress = ReadInt();

            KillTankCount = ReadInt();

            DeathCount = ReadInt();

            FireCount = ReadInt();

            HitRate = ReadInt();

            TotalHurt = ReadInt();

            // Each entry is a type byte followed by an int. A repeated type overwrites the earlier
            // value, and types that never appear leave their field at 0. For example, count 2 with
            // (Coin, 2) and (Experience, 3) gives CoinMultifoldNum 2 and ExpMultifoldNum 3.
            int multifoldCount = ReadInt();
            for (int i = 0; i < multifoldCount; i++)
            {
                var type = (FighterPropsType)ReadByte();
                switch (type)
                {
                    case FighterPropsType.OilCount:
                        OilMultifoldNum = ReadInt();
                        break;
                    case FighterPropsType.Coin:
                        CoinMultifoldNum = ReadInt();
                        break;
                    case FighterPropsType.Diamond:
                        DiamondMultifoldNum = ReadInt();
                        break;
                    case FighterPropsType.Experience:
                        ExpMultifoldNum = ReadInt();
                        break;
                    case FighterPropsType.Honor:
                        HonourMultifoldNum = ReadInt();
                        break;
                    // An unknown type still has its int read, so the rest of the stream stays in step.
                    default:
                        ReadInt();
                        break;
                }
            }

            int awardBoxCount = ReadInt();
            for (int i = 0; i < awardBoxCount; i++)
            {
                var awardBox = new BattleAwardBox();
                // Each box is two ints, read as the template ID and then the count.
                awardBox.AwardBoxTemplateID = ReadInt();
                awardBox.AwardBoxNum = ReadInt();
                AwardBoxList.Add(awardBox);
            }
        }
    }

    /// <summary>
    /// Always returns true once the award object has been passed to the current level's battle hub.
    /// </summary>
    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OnReceiveBattleAwards(this);
        return true;
    }
}
