/// <summary>
/// 聊天频道类型
/// </summary>
public enum ChatChannelType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 世界(1)
    /// </summary>
    World = 1,
    /// <summary>
    /// 军团(2)
    /// </summary>
    Legion = 2,
    /// <summary>
    /// 队伍(3)
    /// </summary>
    Team = 3,
    /// <summary>
    /// 私人(4)
    /// </summary>
    Private = 4,
    /// <summary>
    /// 招募
    /// </summary>
    Recruitment = 5
}
