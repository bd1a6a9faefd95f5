/// <summary>
/// The player window's card replies (ScShowPlayerInfo, ScShowLadderInfo): the IPlayerInformation
/// part is read first, in interface order, then each reply's own fields. When ResultCode is not 1
/// it is an error-code template id and the other fields are zero.
/// </summary>
public abstract class ScPlayerInformation : NetMessageCommand, IPlayerInformation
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
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.ShowWindow(this);
        return true;
    }
}
