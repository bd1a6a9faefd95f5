/*
 * Decodes the end-of-battle message into a mode, an optional mode byte and a per-player record
 * list, then hands the whole command to the battle hub record window's ReciveRecordAwards.
 * Decoding follows a fixed field order, so every read must stay in step with the stream.
 * BattleAwardTypeItem and BattleAwardBox are small holders that ScBattleGuardEndRank fills.
 */
using System.Collections.Generic;
using NetWork;

public class ScBattleEndRank : NetMessageCommand, IScRecordAgreement
{
    public bool IsSuccess;
    public MatchMode MatchMode;
    public byte HuoShengBiaoShi;
    public List<RecordItemInfo> RankList = new List<RecordItemInfo>();

    public override void ReadData()
    {
        base.ReadData();
        // Only an int of exactly 1 counts as success; any other value reads nothing more and
        // leaves RankList empty.
        this.IsSuccess = (this.ReadInt() == 1);
        if (this.IsSuccess)
        {
            this.MatchMode = (MatchMode)this.ReadByte();
            // GetFlagMatch, ZaoYuMatch, TianTiMatch and GuardGlory read one extra byte before the
            // player count; every other mode reads none, and HuoShengBiaoShi keeps 0.
            switch (this.MatchMode)
            {
                case MatchMode.GetFlagMatch:
                    this.HuoShengBiaoShi = this.ReadByte();
                    break;
                    
                case MatchMode.HunZhanMatch:
                    
                    break;
                case MatchMode.ZaoYuMatch:
                    HuoShengBiaoShi = this.ReadByte();
                    break;

                case MatchMode.TianTiMatch:
                    HuoShengBiaoShi = this.ReadByte();
                    break;
                case MatchMode.GuardGlory:
                    this.HuoShengBiaoShi = this.ReadByte();
                    break;
                case MatchMode.VirtualNewMatch://虚拟第一局，则无结算数据
                    break;
                
                default:
                    break;
            }

            // Example: GetFlagMatch with two players reads int 1, the mode byte, the
            // HuoShengBiaoShi byte, int 2, then two records.
            int playerNum = this.ReadInt();

            RecordItemInfo recordInfo = null;
            for (int i = 0; i < playerNum; i++)
            {
                // The record layout is shared with ScGetBattleRank and ScDeathShowRecordWindow, so
                // a change to it must be made in all three.
                recordInfo = new RecordItemInfo();
                recordInfo.UID = this.ReadLong();
                recordInfo.PlayerLevel = this.ReadInt();
                recordInfo.PlayerDuiWu = this.ReadByte();
                recordInfo.PlayerName = this.ReadString();
                recordInfo.TankTemplateID = this.ReadInt();
                recordInfo.TotalHurt = this.ReadInt();
                recordInfo.KillNum = this.ReadInt();
                recordInfo.DeathNum = this.ReadInt();
                recordInfo.TotalInfilctHarm = this.ReadInt();
                recordInfo.isShowPlatformName = this.ReadByte();
                recordInfo.PlatformName = this.ReadString();
                RankList.Add(recordInfo);
            }
        }
    }
    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.ReciveRecordAwards(this);
        return true;
    }
    #endregion
}


#region class
/// <summary>
/// Read in ScBattleGuardEndRank as a byte type followed by an int value.
/// </summary>
public class BattleAwardTypeItem
{
    public FighterPropsType Type;
    public int Value;
}
public class BattleAwardBox
{
    public int AwardBoxTemplateID;
    public int AwardBoxNum;
}
#endregion
