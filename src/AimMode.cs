/// <summary>
/// 辅助瞄准类型
/// </summary>
public enum AimMode : int
{
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,

    /// <summary>
    /// 常规辅助瞄准,Axis=X
    /// </summary>
    NormalAim = 1,

    /// <summary>
    /// 中等辅助瞄准,Axis=XZ
    /// </summary>
    MediumAim = 2,
}
