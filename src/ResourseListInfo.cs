using System.Collections.Generic;

/// <summary>
/// The resource list file (ResourseManager/Config/ResourseListInfo.json, JSON): the shared
/// dependency bundles and the resources themselves. The property names are the JSON keys.
/// </summary>
public class ResourseListInfo
{
    private List<ResourceItem> _resourceItemList = new List<ResourceItem>();
    private List<ResourceItem> _dependenceResourceItemList = new List<ResourceItem>();

    public ResourseListInfo()
    {
    }

    public List<ResourceItem> ResourceItemList
    {
        get { return _resourceItemList; }
        set { _resourceItemList = value ?? new List<ResourceItem>(); }
    }

    public List<ResourceItem> DependenceResourceItemList
    {
        get { return _dependenceResourceItemList; }
        set { _dependenceResourceItemList = value ?? new List<ResourceItem>(); }
    }
}
