/// <summary>
/// Backed by a byte, so values must fit in 0 to 255. Received is 1 and CanReceive is 2.
/// </summary>
public enum EnumAwardState : byte
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 已经领取
    /// </summary>
    Received=1,

    /// <summary>
    /// 可领取
    /// </summary>
    CanReceive=2,

    /// <summary>
    /// 未能领取
    /// </summary>
    NoReceive = 3,


}
