/// <summary>
/// 聊天禁言类型
/// </summary>
public enum ChatBanType:int
{
    /// <summary>
    /// 无
    /// </summary>
    None=0,

    /// <summary>
    /// 未禁言(1)
    /// </summary>
    NotBan=1,
    /// <summary>
    /// 禁言20分钟(2)
    /// </summary>
    Ban20Min=2,
    /// <summary>
    /// 永久禁言(3)
    /// </summary>
    BanForever=3
}
