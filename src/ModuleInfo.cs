/// <summary>
/// Whether a game module (shop, VIP, ...) is open or closed for this player, as the server reports
/// it (PlayerInfo.ModuleStateList).
/// </summary>
public class ModuleInfo
{
    public Module Module { get; set; }

    public ModuleState State { get; set; }
}
