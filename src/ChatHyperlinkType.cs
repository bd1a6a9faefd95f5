/// <summary>
/// 聊天超链接类型
/// </summary>
public enum ChatHyperlinkType : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 普通文字超链接
    /// </summary>
    Normal = 1,

    /// <summary>
    /// 战车显示
    /// </summary>
    TankShowInfo = 2

 

}
