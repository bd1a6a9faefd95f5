using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One resource of the resource list (a regular bundle or a shared dependency bundle) with its
/// state at run time: where its file lives, whether its bundle is loaded, and how it is pooled and
/// unloaded. Saved as JSON inside the delayed-download state, so its public properties are data;
/// the loaded bundle is written as null (see SerializeUtil).
/// </summary>
public class ResourseItemInfo
{
    /// <summary>
    /// Paths of files shipped inside the package start with this folder name.
    /// </summary>
    private const string StreamingAssetsFolderPrefix = "StreamingAssets/";

    private List<string> _subAssets = new List<string>();

    /// <summary>
    /// The dependency items of SubAssets that are tracked for loading with this item.
    /// </summary>
    private List<ResourseItemInfo> _subResItemInfoList = new List<ResourseItemInfo>();

    private AssetLoadState _curAssetLoadState = AssetLoadState.NotLoad;
    private bool _isAutoUnloadAssetbundleFalse = true;
    private int _objectPoolMinSize = 2;
    private int _objectPoolMaxSize = 5;

    public ResourseItemInfo()
    {
    }

    public string ResourceID { get; set; }

    public string ResourceName { get; set; }

    /// <summary>
    /// Path of the bundle as the resource list gives it: relative to the platform folder of the
    /// resource server and to the persistent data folder, or "StreamingAssets/..." for a file
    /// shipped inside the package.
    /// </summary>
    public string ResoursePath { get; set; }

    /// <summary>
    /// Path of the file relative to its folder: the persistent data folder, or the
    /// StreamingAssets folder for a shipped file (ResoursePath without "StreamingAssets/").
    /// </summary>
    public string ResourseRelativePath
    {
        get
        {
            if (ResoursePath != null && ResoursePath.StartsWith(StreamingAssetsFolderPrefix))
            {
                return ResoursePath.Substring(StreamingAssetsFolderPrefix.Length);
            }
            return ResoursePath;
        }
    }

    /// <summary>
    /// Download address: resource server base address + platform folder + "/" + ResoursePath,
    /// beside ResourseManager/Config/ResourseListInfo.json on the server.
    /// </summary>
    public string ResourseWebPath
    {
        get
        {
            return GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress
                   + GameSystem.Instance.CommonService.PlatformString + "/" + ResoursePath;
        }
    }

    public string MD5 { get; set; }

    public string LastWriteTime { get; set; }

    /// <summary>
    /// Size of the bundle file in bytes.
    /// </summary>
    public int ResourceLength { get; set; }

    /// <summary>
    /// Paths of the dependency bundles this bundle needs. Never null.
    /// </summary>
    public List<string> SubAssets
    {
        get { return _subAssets; }
        set { _subAssets = value ?? new List<string>(); }
    }

    /// <summary>
    /// A shared dependency bundle (from DependenceResourceItemList) rather than a resource asked
    /// for by name or id.
    /// </summary>
    public bool IsDependence { get; set; }

    /// <summary>
    /// The loaded bundle; null until loaded and after ReleaseAsset.
    /// </summary>
    public AssetBundle AssetBundle { get; set; }

    public AssetLoadState CurAssetLoadState
    {
        get { return _curAssetLoadState; }
        set { _curAssetLoadState = value; }
    }

    /// <summary>
    /// The bundle may be unloaded with Unload(false) (the objects taken from it stay) by
    /// WWWResourceManager.UnloadCurAssetBundleFalse; false keeps it loaded.
    /// </summary>
    public bool IsAutoUnloadAssetbundleFalse
    {
        get { return _isAutoUnloadAssetbundleFalse; }
        set { _isAutoUnloadAssetbundleFalse = value; }
    }

    /// <summary>
    /// Instances of this prefab are kept in the ObjectPoolManager.
    /// </summary>
    public bool IsInObjectPool { get; set; }

    /// <summary>
    /// Instances the object pool builds in advance.
    /// </summary>
    public int ObjectPoolMinSize
    {
        get { return _objectPoolMinSize; }
        set { _objectPoolMinSize = value; }
    }

    /// <summary>
    /// Idle instances the object pool keeps at most; more given back are destroyed.
    /// </summary>
    public int ObjectPoolMaxSize
    {
        get { return _objectPoolMaxSize; }
        set { _objectPoolMaxSize = value; }
    }

    /// <summary>
    /// Links a dependency item tracked for loading with this one; an item of the same path is
    /// replaced.
    /// </summary>
    public void AddSubResItemInfo(ResourseItemInfo subResItemInfo)
    {
        int index = _subResItemInfoList.FindIndex(p => p.ResoursePath == subResItemInfo.ResoursePath);
        if (index >= 0)
        {
            _subResItemInfoList[index] = subResItemInfo;
        }
        else
        {
            _subResItemInfoList.Add(subResItemInfo);
        }
    }

    /// <summary>
    /// Ends the hold on this bundle once the objects made from it exist: from now on it follows
    /// the given auto-unload rule (true: UnloadCurAssetBundleFalse may unload it with
    /// Unload(false), keeping those objects).
    /// </summary>
    public void EndRetain(bool isAutoUnloadAssetbundleFalse)
    {
        SetIsAutoUnloadAssetbundleFalse(isAutoUnloadAssetbundleFalse);
    }

    public void SetIsAutoUnloadAssetbundleFalse(bool isAutoUnloadAssetbundleFalse)
    {
        _isAutoUnloadAssetbundleFalse = isAutoUnloadAssetbundleFalse;
    }

    /// <summary>
    /// Not loaded yet, and every linked dependency bundle is already in memory (dependencies are
    /// read before the bundles that use them).
    /// </summary>
    public bool IsCanBeginLoadFromDisk()
    {
        if (_curAssetLoadState != AssetLoadState.NotLoad)
        {
            return false;
        }
        return _subResItemInfoList.TrueForAll(p => p.CurAssetLoadState == AssetLoadState.Loaded
                                                   || p.CurAssetLoadState == AssetLoadState.LoadSuccessWaitCallback);
    }

    /// <summary>
    /// Only a bundle that is loaded and whose callers have been answered may be unloaded; one
    /// still waiting, reading or answering stays, as does one that a queued load of its path
    /// (WWWResourceManager._waitLoadTask) still waits to be given.
    /// </summary>
    public bool IsCanUnload()
    {
        return _curAssetLoadState == AssetLoadState.Loaded
               && !GameSystem.Instance.ResourseManager.WWWResourceManager._waitLoadTask.Exists(p => p.ResourcePath == ResoursePath);
    }

    /// <summary>
    /// The file is in the persistent data folder (downloaded before).
    /// </summary>
    public bool IsLocalExist()
    {
        return GameSystem.Instance.ResourseManager.IOService.IsPersistentFileExist(ResourseRelativePath);
    }

    /// <summary>
    /// Same file content as the other entry: same MD5, last write time and length. Null is never
    /// the same.
    /// </summary>
    public bool IsSame(ResourseItemInfo other)
    {
        if (other == null)
        {
            return false;
        }
        return MD5 == other.MD5
               && LastWriteTime == other.LastWriteTime
               && ResourceLength == other.ResourceLength;
    }

    /// <summary>
    /// Unloads the bundle (unloadAllLoadedObjects: also destroy the objects loaded from it) and
    /// puts the item back to not loaded, so the next request reads the file again.
    /// </summary>
    public void ReleaseAsset(bool unloadAllLoadedObjects)
    {
        if (AssetBundle != null)
        {
            AssetBundle.Unload(unloadAllLoadedObjects);
        }
        AssetBundle = null;
        _curAssetLoadState = AssetLoadState.NotLoad;
    }
}
