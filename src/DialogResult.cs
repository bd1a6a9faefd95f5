/// <summary>
/// Dialog 回调
/// </summary>
public enum DialogResult : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 是
    /// </summary>
    Yes = 1,

    /// <summary>
    /// 否
    /// </summary>
    No = 2,

    /// <summary>
    /// 确定
    /// </summary>
    OK = 3,

    /// <summary>
    /// 取消
    /// </summary>
    Cancel = 4,

    /// <summary>
    /// 关闭
    /// </summary>
    Close = 5,

    /// <summary>
    /// 购买
    /// </summary>
    Buy = 6
}
