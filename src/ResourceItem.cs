using System.Collections.Generic;

/// <summary>
/// One entry of the resource list file (ResourseManager/Config/ResourseListInfo.json): a bundle
/// file with its place, size and fingerprint. The property names are the JSON keys.
/// </summary>
public class ResourceItem
{
    private List<string> _subAsset = new List<string>();

    public ResourceItem()
    {
    }

    /// <summary>
    /// Resource id, the key the data templates (res_id, res, ...) name a resource by.
    /// </summary>
    public string ID { get; set; }

    /// <summary>
    /// Path of the bundle file, relative to the platform folder of the resource server and to the
    /// persistent data folder; "StreamingAssets/..." for a file shipped inside the package.
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// Name the code looks the resource up by (also the scene name of a scene bundle).
    /// </summary>
    public string ResourceName { get; set; }

    /// <summary>
    /// Size of the bundle file in bytes.
    /// </summary>
    public int Length { get; set; }

    public string MD5 { get; set; }

    public string LastWriteTime { get; set; }

    /// <summary>
    /// Paths of the dependency bundles this bundle needs loaded first. Never null: a missing or
    /// null list reads as empty.
    /// </summary>
    public List<string> SubAsset
    {
        get { return _subAsset; }
        set { _subAsset = value ?? new List<string>(); }
    }
}
