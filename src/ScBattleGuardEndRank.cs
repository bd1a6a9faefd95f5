/*
 * Decodes a battle-award message. It reads the result, the mode, normal and VIP experience and
 * coin, a counted list of typed awards and a counted list of award boxes. The player's kill, death
 * and damage totals come last. Execut passes the whole command to the battle hub's
 * AwardsWindowController.ReciveBattleAwards.
 */
using System.Collections.Generic;

public class ScBattleGuardEndRank : NetMessageCommand, IBattleAwards
{
    public bool IsSuccess
    {get;set;}
    public MatchMode BattleMode;
    public byte BattleResult;
    public int AwardNormalExp;
    public int AwardNormalCoin;
    public int AwardVipExp;
    public int AwardVipCoin;
    
    public int AwardTypeNum;
    public List<BattleAwardTypeItem> BattleAwardList;

    public int AwardBoxNum;
    public List<BattleAwardBox> BattleAwardBoxList;

    public int KillTankNum;
    public int DeathCount;
    public int TotalInflictHarm;
    public int TotalDamage;

    public override void ReadData()
    {
        base.ReadData();
        // Only 1 counts as success; otherwise every later field keeps its default and both lists
        // stay null.
        this.IsSuccess = (this.ReadInt() == 1);
        if (this.IsSuccess)
        {
            this.BattleMode = (MatchMode)this.ReadByte();
            this.BattleResult = this.ReadByte();
            this.AwardNormalExp = this.ReadInt();
            this.AwardNormalCoin = this.ReadInt();
            this.AwardVipExp = this.ReadInt();
            this.AwardVipCoin = this.ReadInt();
            this.AwardTypeNum = this.ReadInt();
            this.BattleAwardList = new List<BattleAwardTypeItem>();
            for (int i = 0; i < this.AwardTypeNum; i++)
            {
                // Object initializer assignments run in order, so Type is read as a byte before
                // Value as an int.
                this.BattleAwardList.Add(new BattleAwardTypeItem() { Type = (FighterPropsType)this.ReadByte(), Value = this.ReadInt() });
            }

            // Example: an AwardTypeNum of 2 consumes two byte-and-int pairs before this count; an
            // AwardBoxNum of 1 then consumes one template ID int and one count int.
            this.AwardBoxNum = this.ReadInt();
            this.BattleAwardBoxList = new List<BattleAwardBox>();
            for (int i = 0; i < this.AwardBoxNum; i++)
            {
                this.BattleAwardBoxList.Add(new BattleAwardBox() { AwardBoxTemplateID = this.ReadInt(), AwardBoxNum = this.ReadInt() });
            }

            this.KillTankNum = this.ReadInt();
            this.DeathCount = this.ReadInt();
            this.TotalInflictHarm = this.ReadInt();
            this.TotalDamage = this.ReadInt();
        }
    }

    #region IScFightAwards Members

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.ReciveBattleAwards(this);
        return true;
    }
 
    #endregion
}
