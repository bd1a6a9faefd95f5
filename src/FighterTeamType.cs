/// <summary>
/// 战斗队伍类型
/// </summary>
public enum FighterTeamType:int
{
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,

    /// <summary>
    /// 队友
    /// </summary>
    Teammate = 1,

    /// <summary>
    /// 敌人
    /// </summary>
    Enemy = 2,

    /// <summary>
    /// 中立
    /// </summary>
    Neutrality = 3,
}
