/// <summary>
/// Members follow the order of loading, from NotLoad through Loading to Loaded.
/// </summary>
public enum AssetLoadState : int
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 未加载
    /// </summary>
    NotLoad = 1,

    /// <summary>
    /// 正在加载
    /// </summary>
    Loading = 2,

    /// <summary>
    /// 加载成功（等待回调）
    /// </summary>
    LoadSuccessWaitCallback = 3,

    /// <summary>
    /// 已加载
    /// </summary>
    Loaded = 4
}
