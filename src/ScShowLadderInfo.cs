using System.Collections.Generic;

/// <summary>
/// Reply to SendShowLadderInfo: a player's ladder rank and battle record for the player window.
/// When ResultCode is not 1 it is an error-code template id and the other fields are zero.
/// </summary>
public class ScShowLadderInfo : NetMessageCommand, IPlayerInformation
{
    public int ResultCode { get; set; }
    public long ShowUID { get; set; }
    public string Name { get; set; }
    public int VipTemplateID { get; set; }
    public int BattleNum { get; set; }
    public int WinNum { get; set; }
    public int WinRate { get; set; }
    public int MVPNum { get; set; }
    public int KillTankNum { get; set; }
    public int DeathNum { get; set; }
    public int HitRate { get; set; }
    public int TotalDamage { get; set; }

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
        ResultCode = ReadInt();
        ShowUID = ReadLong();
        Name = ReadString();
        VipTemplateID = ReadInt();
        BattleNum = ReadInt();
        WinNum = ReadInt();
        WinRate = ReadInt();
        MVPNum = ReadInt();
        KillTankNum = ReadInt();
        DeathNum = ReadInt();
        HitRate = ReadInt();
        TotalDamage = ReadInt();
        JunGongTemplateID = ReadInt();
        CurrentJunGongNum = ReadInt();
        LadderUpgrateState = (PromotionMode)ReadByte();
        int resultCount = ReadInt();
        for (int i = 0; i < resultCount; i++)
        {
            LadderBattleResultState.Add((BattleAwardsResultType)ReadByte());
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.ShowWindow(this);
        return true;
    }
}
