/*
 * Decodes a ranking reply into a mode and a per-player record list, then hands the command to the
 * battle hub record window's ReciveRecordData. The record layout matches ScBattleEndRank and
 * ScDeathShowRecordWindow. A change to it must therefore be made in all three readers.
 */
using System.Collections.Generic;
using NetWork;

public class ScGetBattleRank : NetMessageCommand, IScRecordAgreement
{
    public bool IsSuccess;
    public int ResultCode;
    public MatchMode MatchMode;
    public int PlayerNum;
    public List<RecordItemInfo> RankList = new List<RecordItemInfo>();

    public override void ReadData()
    {
        base.ReadData();
        this.ResultCode = this.ReadInt();
        // ResultCode keeps the raw value for the handler; only a value of 1 leads to reading the
        // mode, the count and the records.
        this.IsSuccess = (ResultCode == 1);
        if (this.IsSuccess)
        {
            this.MatchMode = (MatchMode)this.ReadByte();
            this.PlayerNum = this.ReadInt();
            RecordItemInfo recordInfo = null;
            // A PlayerNum of 0 or less leaves RankList empty.
            for (int i = 0; i < this.PlayerNum; i++)
            {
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
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.ReciveRecordData(this);
        return true;
    }

    #endregion
}
