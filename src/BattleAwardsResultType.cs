/// <summary>
/// Values start at 1, so a default of 0 matches no result.
/// </summary>
public enum BattleAwardsResultType : int
{
    /// <summary>
    /// 胜利
    /// </summary>
    Victory = 1,

    /// <summary>
    /// 失败
    /// </summary>
    Failure = 2,
    /// <summary>
    /// 平局
    /// </summary>
    PingJu = 3,

}
