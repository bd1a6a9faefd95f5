/// <summary>
/// 聊天下拉菜单选项类型
/// </summary>
public enum ChatOptionType:int
{
    /// <summary>
    /// 查看个人信息(0)
    /// </summary>
    PersonalInfo=0,
    /// <summary>
    /// 招募
    /// </summary>
    Recruitment=1,
    /// <summary>
    /// 私聊(2)
    /// </summary>
    PrivateChat=2,
    /// <summary>
    /// 屏蔽(3)
    /// </summary>
    Shield=3 
}
