using System.Collections.Generic;

/// <summary>
/// Reply to UnlockTechCell: the tech types unlocked and the tech each one starts with.
/// </summary>
public class ScUnlockTechCell : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int ResultCode;
    public List<TechCellUnlockResult> TechCellUnlockResultList = new List<TechCellUnlockResult>();

    /// <summary>
    /// Result int, an int count, then per cell: tech type (int), unlocked tech id (int), equip
    /// state (byte).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            TechCellUnlockResult unlockResult = new TechCellUnlockResult();
            unlockResult.TechItemType = (TechItemType)ReadInt();
            unlockResult.UnlockedTechID = ReadInt();
            unlockResult.TechEquipState = (TechEquipState)ReadByte();
            TechCellUnlockResultList.Add(unlockResult);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.OnUnlockTechCellComplate(ResultCode, TechCellUnlockResultList);
        return true;
    }
}
