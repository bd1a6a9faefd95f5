/// <summary>
/// What recycling a tank in one mode costs and gives (ScGetTankRecycleInfo).
/// </summary>
public class RecycleTankInfo
{
    public RecycleMode RecycleMode { get; set; }

    /// <summary>
    /// Diamonds the mode costs (0 for the normal mode).
    /// </summary>
    public int RecycleCostDiamond { get; set; }

    /// <summary>
    /// Coins the mode gives back.
    /// </summary>
    public int RecycleGetCoin { get; set; }
}
