/*
 * Decodes the ranked battle award reply. When the result code is 1, it reads the mode, result, MVP
 * flag, promotion mode, exploit template and exploit value, then a block that depends on the
 * promotion mode, then five battle stats. Execut hands the object to the battle hub's
 * OnReceiveBattleAwards, the same entry point ScBattleAwards calls.
 */
using System.Collections.Generic;
using NetWork;

public class ScTiantiBattleAwards : NetMessageCommand, IBattleAwards
{
    public bool IsSuccess
    {
        get;
        set;
    }
    /*结果码*/
    public int ResultCode;

    /*匹配模式*/
    public MatchMode MatchMode;
    /*战报结果枚举*/
    public BattleAwardsResultType BattleResult;
    /*是否Mvp*/
    public bool IsMvp;
    /*晋级模式*/
    public PromotionMode PromotionMode;
    /*军衔模版ID*/
    public int ExploitTemplateID;
    /*军衔活动值*/
    public int ExploitValue;
    /*军衔值变化*/
    public int ExploitValueChanged;
    /*击杀坦克数量*/
    public int KillTankCount;
    /*死亡数量*/
    public int DeathCount;
    /*开炮数量*/
    public int FireCount;
    /*命中率*/
    public int HitRate;
    /*总造成伤害*/
    public int TotalHurt;
    /*历史战局结果*/
    public List<BattleAwardsResultType> BattleResultHisList = new List<BattleAwardsResultType>();

    public override void ReadData()
    {
        ResultCode = ReadInt();
        // IsSuccess becomes true only for code 1. Any other code leaves every field at its
        // default, and only base.ReadData runs afterwards.
        if (ResultCode == 1)
        {
            IsSuccess = true;
            this.MatchMode = (MatchMode)ReadByte();
            BattleResult = (BattleAwardsResultType)ReadByte();
            IsMvp = ReadByte() == 1;
            this.PromotionMode = (PromotionMode)ReadByte();
            ExploitTemplateID = ReadInt();
            ExploitValue = ReadInt();

            // The promotion mode decides what comes next. None reads nothing, while UnActive and
            // CanActive read one ExploitValueChanged int. Actived, PromotionSuccess and
            // PromotionFaield read a counted list of result bytes instead. So with UnActive,
            // KillTankCount is read after one extra int.
            switch (this.PromotionMode)
            {
                case global::PromotionMode.None:
                    break;
                case global::PromotionMode.UnActive:
                case global::PromotionMode.CanActive:
                    ExploitValueChanged = ReadInt();
                    break;
                case global::PromotionMode.Actived:
                case global::PromotionMode.PromotionSuccess:
                case global::PromotionMode.PromotionFaield:
                    int historyBattleResultCount = ReadInt();
                    // A history count of zero or less leaves BattleResultHisList empty.
                    for (int i = 0; i < historyBattleResultCount; i++)
                    {
                        BattleAwardsResultType result = (BattleAwardsResultType)ReadByte();
                        BattleResultHisList.Add(result);
                    }
                    break;
                default:
                    break;
            }
            KillTankCount = ReadInt();
            DeathCount = ReadInt();
            FireCount = ReadInt();
            HitRate = ReadInt();
            TotalHurt = ReadInt();
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OnReceiveBattleAwards(this);
        return true;
    }
}
