/// <summary>
/// Each member names a set of buttons rather than one button. YesNoToggle adds a "do not show
/// again" toggle.
/// </summary>
public enum DialogButtons : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    ///  确定
    /// </summary>
    OK = 1,

    /// <summary>
    /// 确定 取消
    /// </summary>
    OKCancel = 2,

    /// <summary>
    /// 是
    /// </summary>
    Yes = 3,

    /// <summary>
    /// 是 否
    /// </summary>
    YesNo = 4,

    /// <summary>
    /// 关闭
    /// </summary>
    Close = 5,

    /// <summary>
    /// 升级提示
    /// </summary>
    UpgradeTip = 6,

    /// <summary>
    /// 是 否 带下一次不再提示
    /// </summary>
    YesNoToggle = 7,
}
