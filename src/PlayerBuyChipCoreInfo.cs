using System;

/// <summary>
/// Chip-core buying state from the server (ScChipCoreBuyInfo): when the next free draw is allowed
/// and how many draws are left until a purple chip is certain.
/// </summary>
public class PlayerBuyChipCoreInfo
{
    /// <summary>
    /// Called after new buy info arrived.
    /// </summary>
    public Action OnChipBuyInfoChange;

    /// <summary>
    /// Server time, in Unix milliseconds, at which the free draw's cooldown ends.
    /// </summary>
    public long NextFreeBuyTime { get; private set; }

    /// <summary>
    /// Draws left before a purple chip is guaranteed.
    /// </summary>
    public int RemainTimesToGetPurpleChip { get; private set; }

    public void OnReceiveChipBuyInfo(long nextFreeBuyTime, int remainTimesToGetPurpleChip)
    {
        NextFreeBuyTime = nextFreeBuyTime;
        RemainTimesToGetPurpleChip = remainTimesToGetPurpleChip;
        OnChipBuyInfoChange.Execute();
    }
}
