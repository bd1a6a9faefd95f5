/*
 * Decodes a per-player record list, using the same record layout as ScGetBattleRank. Execut first
 * refreshes the current player's HP info through the battle controller. It then hands the command
 * to the record window's ReciveRecordDeath.
 */
using System.Collections.Generic;
using NetWork;

	public class ScDeathShowRecordWindow : NetMessageCommand, IScRecordAgreement
{
    public bool IsSuccess;
    public MatchMode MatchMode;
    public int PlayerCount;
    public List<RecordItemInfo> RecordItemInfoList = new List<RecordItemInfo>();

    public override void ReadData()
    {
        base.ReadData();
        // Unlike ScGetBattleRank, the mode and the player count are read whatever the success flag
        // holds.
        this.IsSuccess = (this.ReadInt() == 1);
        this.MatchMode= (MatchMode)this.ReadByte();
        this.PlayerCount = this.ReadInt();
		RecordItemInfo itemInfo = null;
        for (int i = 0; i < this.PlayerCount; i++)
        {
			itemInfo = new RecordItemInfo();
			// Record fields are read in this order: UID, level, PlayerDuiWu byte, name, tank
			// template, TotalHurt, kills, deaths, TotalInfilctHarm, the platform-name flag byte
			// and the platform name.
			itemInfo.UID=this.ReadLong();
			itemInfo.PlayerLevel=this.ReadInt();
            itemInfo.PlayerDuiWu = this.ReadByte();
			itemInfo.PlayerName=this.ReadString();
			itemInfo.TankTemplateID=this.ReadInt();
			itemInfo.TotalHurt=this.ReadInt();
			itemInfo.KillNum=this.ReadInt();
			itemInfo.DeathNum=this.ReadInt();
            itemInfo.TotalInfilctHarm = this.ReadInt();
            itemInfo.isShowPlatformName = this.ReadByte();
            itemInfo.PlatformName = this.ReadString();
            RecordItemInfoList.Add(itemInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UpdateHPInfo();
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.ReciveRecordDeath (this);
        return true;
    }
}
