/// <summary>
/// 设备操作系统类型
/// </summary>
public enum DeviceOSType : byte
{
    /// <summary>
    /// 无
    /// </summary>
    None=0,

    /// <summary>
    /// 未知操作系统
    /// </summary>
    Unknown=1,

    /// <summary>
    /// 苹果操作系统
    /// </summary>
    IOS=2,

    /// <summary>
    /// 安卓 操作系统
    /// </summary>
    Android=3,

    /// <summary>
    /// PC 操作系统 
    /// </summary>
    PC=4
}
