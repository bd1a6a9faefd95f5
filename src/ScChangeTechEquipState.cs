using System.Collections.Generic;

/// <summary>
/// Reply to UpdateTechItemEquipState: every tech whose equip state changed.
/// </summary>
public class ScChangeTechEquipState : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int ResultCode;
    public List<TechItemEquipInfo> TechItemEquipInfoList = new List<TechItemEquipInfo>();

    /// <summary>
    /// Result int, an int count, then per tech: tech id (int), equip state (byte).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            TechItemEquipInfo equipInfo = new TechItemEquipInfo();
            equipInfo.TechID = ReadInt();
            equipInfo.TechEquipState = (TechEquipState)ReadByte();
            TechItemEquipInfoList.Add(equipInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.OnChangeTechEquipStateComplate(ResultCode, TechItemEquipInfoList);
        return true;
    }
}
