/// <summary>
/// 延迟下载资源项
/// </summary>
public class DelayDownloadResourceItem
{
    ResourseItemInfo _resourceItem; //资源信息
    /// <summary>
    /// The manager sets this after the item's download succeeds. UpdateDelayDownloadResList keeps
    /// it only when the resource is unchanged.
    /// </summary>
    bool _isDownloaded; //是否已下载

    public ResourseItemInfo ResourceItem
    {
        get { return _resourceItem; }
        set { _resourceItem = value; }
    }

    public bool IsDownloaded
    {
        get { return _isDownloaded; }
        set { _isDownloaded = value; }
    }
}
