/// <summary>
/// 战斗模式
/// </summary>
public enum BattleMode : int
{
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,

    /// <summary>
    /// 团队模式
    /// </summary>
    TeamBattle = 1,

    /// <summary>
    /// 资源占领模式
    /// </summary>
    OccupyBattle = 2,

    /// <summary>
    /// 大混战模式
    /// </summary>
    FreedomBattle = 3,

    /// <summary>
    /// 屠杀模式
    /// </summary>
    SlaughterBattle = 4,

    /// <summary>
    /// 防卫模式
    /// </summary>
    DefenseBattle = 5,

    /// <summary>
    /// 新手引导任务战斗模式
    /// </summary>
    GuideBattle=100
}
