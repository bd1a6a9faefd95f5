using System.Collections.Generic;

/// <summary>
/// The open/closed state of the purchasable modules (shop, VIP, oil, first charge); the list
/// replaces the player's module states.
/// </summary>
public class ScGetModuleStateInfo : NetMessageCommand
{
    public List<ModuleInfo> ModuleStateList = new List<ModuleInfo>();

    /// <summary>
    /// An int count, then per module the module and its state, an int each.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            ModuleInfo moduleInfo = new ModuleInfo();
            moduleInfo.Module = (Module)ReadInt();
            moduleInfo.State = (ModuleState)ReadInt();
            ModuleStateList.Add(moduleInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.ModuleStateList = ModuleStateList;
        return true;
    }
}
