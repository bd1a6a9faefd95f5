/// <summary>
/// Reply to SendShowPlayerInfo: a player's profile and battle record for the player window. When
/// ResultCode is not 1 it is an error-code template id and the other fields are zero.
/// </summary>
public class ScShowPlayerInfo : NetMessageCommand, IPlayerInformation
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

    public int UserLevel;
    public int UserExp;
    public int SeasonHonor;
    /// <summary>
    /// Season rank; 0 or below means unranked.
    /// </summary>
    public int SeasonTop;
    public int TotalHonor;
    public int TankID;
    /// <summary>
    /// Legion name, empty without a legion.
    /// </summary>
    public string JunTuan;

    /// <summary>
    /// The IPlayerInformation part first, in interface order, then the profile fields.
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
        UserLevel = ReadInt();
        UserExp = ReadInt();
        SeasonHonor = ReadInt();
        SeasonTop = ReadInt();
        TotalHonor = ReadInt();
        TankID = ReadInt();
        JunTuan = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.ShowWindow(this);
        return true;
    }
}
