/// <summary>
/// Reply to UpgradeTechItem: the tech id before and after, and the next-period tech it unlocked.
/// </summary>
public class ScUpgradeTech : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int ResultCode;
    public int UpgradeTechID;
    public int UpgradeToTechID;
    public bool IsUnlockNextPeriodTech;
    public int UnlockNextPeriodTechID;

    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        UpgradeTechID = ReadInt();
        UpgradeToTechID = ReadInt();
        IsUnlockNextPeriodTech = ReadBool();
        UnlockNextPeriodTechID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.OnUpgradeTechItemComplate(ResultCode, UpgradeTechID, UpgradeToTechID, IsUnlockNextPeriodTech, UnlockNextPeriodTechID);
        return true;
    }
}
