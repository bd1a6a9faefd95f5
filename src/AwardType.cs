/// <summary>
/// 奖励类型
/// </summary>
public enum AwardType : int
{
    /// <summary>
    /// 属性1
    /// </summary>
    Property = 1,
    /// <summary>
    /// 道具2
    /// </summary>
    DaoJv = 2,
    /// <summary>
    /// 战车3
    /// </summary>
    Tank = 3,

    /// <summary>
    /// 碎片
    /// </summary>
    Chip = 4,
    
    /// <summary>
    /// 解锁科技
    /// </summary>
    UnlockTechItem = 5

}
