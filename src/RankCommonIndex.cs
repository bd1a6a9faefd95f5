/// <summary>
/// Special ranking places the server sends instead of a place number.
/// </summary>
public enum RankCommonIndex
{
    /// <summary>
    /// Below the ranked places, shown as "10000+".
    /// </summary>
    MoreThanRank = -1,

    /// <summary>
    /// The ranked user no longer exists, shown as a dash.
    /// </summary>
    ArenaUserDeleted = -2,

    NotInRanking = -3
}
