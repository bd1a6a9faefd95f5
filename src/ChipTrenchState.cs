/// <summary>
/// 卡槽状态
/// </summary>
public enum ChipTrenchState : int
{
    /// <summary>
    /// 开启
    /// </summary>
    Opened=0,
    /// <summary>
    /// 已镶嵌
    /// </summary>
    Loaded=1,
    /// <summary>
    /// 屏蔽
    /// </summary>
    Closed=2
}
