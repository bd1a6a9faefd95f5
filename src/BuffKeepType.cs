/// <summary>
/// Instant buffs are 1 and lasting buffs are 2. The value 0 means none.
/// </summary>
public enum BuffKeepType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 瞬时(1)
    /// </summary>
    ShunShiBuff = 1,

    /// <summary>
    /// 持续(2)
    /// </summary>
    ChiXuBuff = 2,
}
