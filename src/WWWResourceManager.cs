/*
 * Loads Unity asset bundles described by a shared resource catalog, limits how many are read from
 * disk at once, and releases them again. Requests enter through the Load methods or
 * BeginLoadResource, which resolve catalog entries, register them and their sub-assets in
 * _loadingResourseItemList, and queue a WaitLoadItem for each non-dependence item.
 * loadResourceFromDisk keeps up to MaxIOLoadingCount bundles loading. Each finished read passes
 * through onResourseItemLoadFromDiskComplate into updateCurrentLoadingTaskList, which runs the
 * queued callbacks in queue order and fires the batch progress and completion callbacks. The
 * Unload methods release an entry only when no other registered item still lists it as a
 * sub-asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class WWWResourceManager
{
    internal const string ResourceNameBattleController = "BattleController";
    internal const string ResourceNameUIGameBattleHub = "UIGameBattleHub";
    internal const string ResourceNameSceneCangku = "jixiecangku01";
    internal const string ResourceNameUILobby = "UILobby";
	internal const string ResourceNameAudioSoursePref = "AudioSoursePref";
	internal const string ResourceNameWudiEffect = "fuhuo";
	internal const string ResourceNameN2OEffect = "yidongjiasu";
	internal const string ResourceNameMinusBloodCrit = "MinusHPCrit";
	internal const string ResourceNameMinusBloodNor = "MinusHPNormal";
	internal const string ResourceNamePlusBloodNor = "PlusHPNormal";
    /// <summary>
    /// Upper limit on items in the Loading state at once, starting at 5. When the count reaches it,
    /// loadResourceFromDisk stops starting new reads. Because the field is static and writable, a
    /// change applies to every instance.
    /// </summary>
    internal static int MaxIOLoadingCount = 5;


    /// <summary>
    /// Batch callbacks stored by BeginLoadResource. The progress callback receives a 0..1 fraction
    /// and the next item still waiting to start. Both callbacks are set to null when completion
    /// fires or on Reset, so each batch reports completion once.
    /// </summary>
    private Action<float, ResourseItemInfo> _onTotalProgress;
    private Action<bool> _onTotalComplete;

    /// <summary>
    /// Every item this manager has registered, top-level items and sub-assets alike. Entries are
    /// added only after a lookup by ResoursePath finds nothing, so there is at most one entry per
    /// path. Lookups, load state and unloading all go through this list.
    /// </summary>
    public List<ResourseItemInfo> _loadingResourseItemList=new List<ResourseItemInfo>();

    /// <summary>
    /// Queue of requester callbacks. Only tasks at the front are completed, so a finished bundle's
    /// callback waits until every task queued before it has also finished. The same path can appear
    /// more than once if it is requested again while still loading.
    /// </summary>
    public List<WaitLoadItem> _waitLoadTask = new List<WaitLoadItem>();

    /// <summary>
    /// Searches only registered items, not the catalog. It returns null for names never loaded
    /// through this manager, and for a null or empty name.
    /// </summary>
    public ResourseItemInfo GetResourseItemByName(string resourceName)
    {
        ResourseItemInfo retResItemInfo = null;
        if (_loadingResourseItemList != null)
        {
            retResItemInfo = _loadingResourseItemList.Find(p => p.ResourceName == resourceName && !string.IsNullOrEmpty(resourceName));
        }
        return retResItemInfo;
    }

    /// <summary>
    /// Answers through onComplate. An already registered item is returned immediately. Otherwise
    /// LoadResourceByID runs first and the list is searched again, so the callback gets null if the
    /// ID was unknown. Nothing is called back when _loadingResourseItemList is null.
    /// </summary>
    public void GetResourseItemByID(string resourceID, Action<ResourseItemInfo> onComplate)
    {
        if (_loadingResourseItemList != null)
        {
            ResourseItemInfo retResItemInfo = _loadingResourseItemList.Find(p => p.ResourceID == resourceID && !string.IsNullOrEmpty(resourceID));
            if (retResItemInfo == null)
            {
                LoadResourceByID(resourceID, null, (isSuc, obj) =>
                {
                    retResItemInfo = _loadingResourseItemList.Find(p => p.ResourceID == resourceID && !string.IsNullOrEmpty(resourceID));
                    onComplate.Execute(retResItemInfo);
                });
            }
            else
            {
                onComplate.Execute(retResItemInfo);
            }
        }
    }

    /// <summary>
    /// 清空加载队列
    /// </summary>
    public void Reset()
    {
        // Everything is unloaded first, while the old list is still in place. Then the item list
        // and wait queue start over empty and the batch callbacks are dropped, so a pending
        // BeginLoadResource batch never reports completion.
        UnloadResource();
        _loadingResourseItemList = new List<ResourseItemInfo>();
        _waitLoadTask.Clear();
        _onTotalComplete = null;
        _onTotalProgress = null;
    }

    /// <summary>
    /// 开始加载资源
    /// </summary>
    public void BeginLoadResource(List<ResourseItemInfo> resourseItemList, Action<float, ResourseItemInfo> onProgress, Action<bool> onComplete)
    {
        // Queues every item without per-item callbacks, so this batch reports progress and
        // completion only through the two callbacks stored next.
        for (int i = 0; i < resourseItemList.Count; i++)
        {
            addResourseLoadingQueue(resourseItemList[i], null, null);
        }
        _onTotalProgress = onProgress;
        _onTotalComplete = onComplete;
        // Starts up to MaxIOLoadingCount reads; the remaining items start as earlier reads finish.
        loadResourceFromDisk();
    }


    /// <summary>
    /// 添加资源加载队列
    /// </summary>
    private void addResourseLoadingQueue(ResourseItemInfo resItemInfo, Action<float> onProgress, Action<bool> onComplete)
    {
        // Only non-dependence items get a wait task, so dependence items never call back a
        // requester on their own; they only count toward progress and the all-loaded check. The
        // task is queued even when the path is already registered, which gives a repeat request
        // its own callback.
        if (!resItemInfo.IsDependence)
        {
            _waitLoadTask.Add(new WaitLoadItem(resItemInfo.ResoursePath, onProgress, (isSuc, obj) =>
            {
                onComplete.Execute(isSuc);
            }));
        }
        // Registers the item only if its path is new; the catalog list is needed to resolve
        // sub-asset paths that are not yet registered. Each sub-asset is reused from the list if
        // present, otherwise taken from the catalog and registered, and then linked to its parent
        // with AddSubResItemInfo. A path found in neither place is logged and skipped.
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((suc, err, resourseItemInfoList) =>
        {
            ResourseItemInfo preLoadItemInfo = _loadingResourseItemList.Find(p => p.ResoursePath == resItemInfo.ResoursePath);
            if (preLoadItemInfo == null)
            {
                _loadingResourseItemList.Add(resItemInfo);
                for (int i = 0; i < resItemInfo.SubAssets.Count; i++)
                {
                    string subAssetResourcePath = resItemInfo.SubAssets[i];
                    ResourseItemInfo subAssetResItemInfo = _loadingResourseItemList.Find(p => p.ResoursePath == subAssetResourcePath);
                    if (subAssetResItemInfo == null)
                    {
                        subAssetResItemInfo = resourseItemInfoList.Find(p => p.ResoursePath == subAssetResourcePath);
                        if (subAssetResItemInfo != null)
                        {
                            _loadingResourseItemList.Add(subAssetResItemInfo);
                        }
                    }
                    if (subAssetResItemInfo == null)
                    {
                        Logger.LogError("没找到资源:" + subAssetResourcePath);
                    }
                    else
                    {
                        resItemInfo.AddSubResItemInfo(subAssetResItemInfo);
                    }

                }
            }
        });

    }

    /// <summary>
    /// 开始从硬盘加载
    /// </summary>
    private void loadResourceFromDisk()
    {
        // Counts the reads in flight. At the cap this returns, and the next finished read calls
        // back in here to start another.
        int loadingCount = _loadingResourseItemList.CountEx(p => p.CurAssetLoadState == AssetLoadState.Loading);
        if (loadingCount >= MaxIOLoadingCount)
        {
            return;
        }
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, resourseItemInfoList) =>
        {
            // Picks the first registered item that IsCanBeginLoadFromDisk allows. Marking it
            // Loading right away keeps the next call from picking it again.
            ResourseItemInfo curResourceItemInfo = _loadingResourseItemList.Find(p => p.IsCanBeginLoadFromDisk());
            if (curResourceItemInfo != null)
            {
                curResourceItemInfo.CurAssetLoadState = AssetLoadState.Loading;
                // A failed read is still passed on, with a null bundle. The item therefore still
                // reaches a finished state, so the wait queue and the completion check can move
                // past it.
                GameSystem.Instance.ResourseManager.WWWService.LoadAssetBundle(curResourceItemInfo, (isSuccess1, errorInfo1, assetBundle) =>
                {
                    if (isSuccess1)
                    {
                        onResourseItemLoadFromDiskComplate(curResourceItemInfo, assetBundle);
                    }
                    else
                    {
                        Logger.LogError("加载资源失败：" + curResourceItemInfo.ResoursePath + "  " + errorInfo1);
                        onResourseItemLoadFromDiskComplate(curResourceItemInfo, null);
                    }
                    if (_onTotalProgress != null)
                    {
                        // Finished items divided by the distinct path count. Example: A lists
                        // sub-assets B and C, and only A and B are registered; getAssetCount gives
                        // 3, so two finished items report about 0.67. The int count is divided by
                        // a float, so the result is not truncated.
                        float progress = _loadingResourseItemList.CountEx(p => p.CurAssetLoadState == AssetLoadState.Loaded || p.CurAssetLoadState == AssetLoadState.LoadSuccessWaitCallback) / getAssetCount();

                        ResourseItemInfo tipResItemInfo = _loadingResourseItemList.Find(p => p.IsCanBeginLoadFromDisk());
                        _onTotalProgress(progress, tipResItemInfo);
                    }
                    // Fills the slot this read just freed.
                    loadResourceFromDisk();
                });
                // Called again right after starting a read, so reads start one after another until
                // the cap is reached or no item is ready to begin.
                loadResourceFromDisk();
            }
        });
    }

    private float getAssetCount()
    {
        // Counts the union of registered paths and every path any registered item lists as a
        // sub-asset, each once. A sub-asset that was not found in the catalog still counts here,
        // although no registered item exists for it.
        float assetCount = 0f;
        List<string> sameResourceList = _loadingResourseItemList.Select(p => p.ResoursePath).ToList();
        for (int i = 0; i < _loadingResourseItemList.Count; i++)
        {
            ResourseItemInfo curResInfo = _loadingResourseItemList[i];
            for (int j = 0; j < curResInfo.SubAssets.Count; j++)
            {
                string curSubAsset = curResInfo.SubAssets[j];
                sameResourceList.Add(curSubAsset);
            }
        }
        assetCount = sameResourceList.Distinct().Count();
        return assetCount;
    }

    /// <summary>
    /// 硬盘资源加载完成
    /// </summary>
    private void onResourseItemLoadFromDiskComplate(ResourseItemInfo resItemInfo, AssetBundle assetBundle)
    {
        // Dependence items go straight to Loaded because no wait task belongs to them. Other items
        // stop at LoadSuccessWaitCallback until updateCurrentLoadingTaskList runs their callback
        // and marks them Loaded.
        if (resItemInfo.IsDependence)
        {
            resItemInfo.AssetBundle = assetBundle;
            resItemInfo.CurAssetLoadState = AssetLoadState.Loaded;
            updateCurrentLoadingTaskList();
        }
        else
        {
            resItemInfo.AssetBundle = assetBundle;
            resItemInfo.CurAssetLoadState = AssetLoadState.LoadSuccessWaitCallback;
            updateCurrentLoadingTaskList();
        }
    }

    private void updateCurrentLoadingTaskList()
    {
        // Finds i, the first queued task whose path has not finished, and completes the i tasks
        // before it. Example: with queue A, B, C, where A and C are finished and B is still
        // loading, the loop stops at i = 1 and completes only A, so C waits for B. When every task
        // has finished, the loop reaches the last task and i is bumped past it, so all tasks are
        // completed.
        for (int i = 0; i < _waitLoadTask.Count; i++)
        {
            WaitLoadItem curWaitloadItem = _waitLoadTask[i];
            ResourseItemInfo curItemInfo = _loadingResourseItemList.Find(p => p.ResoursePath == curWaitloadItem.ResourcePath && (p.CurAssetLoadState == AssetLoadState.Loaded || p.CurAssetLoadState == AssetLoadState.LoadSuccessWaitCallback));
            if (curItemInfo == null || (curItemInfo != null && i + 1 == _waitLoadTask.Count))
            {
                if (curItemInfo != null && i + 1 == _waitLoadTask.Count)
                {
                    i++;
                }
                for (int j = 0; j < i; j++)
                {
                    // Always takes the front task, because each task is removed as soon as it
                    // completes.
                    WaitLoadItem task = _waitLoadTask[0];
                    ResourseItemInfo taskResItemInfo = _loadingResourseItemList.Find(p => p.ResoursePath == task.ResourcePath);
                    // The item is marked Loaded before the callback runs, so a callback that
                    // requests the same path takes the Loaded branch of LoadResourceByID.
                    taskResItemInfo.CurAssetLoadState = AssetLoadState.Loaded;

                    if (taskResItemInfo.AssetBundle != null)
                    {
                        // The flag passed is true in both branches. The wrappers queued by
                        // LoadResourceByID decide success from whether AssetBundle is null.
                        task.OnComplete.Execute(true, taskResItemInfo.AssetBundle.mainAsset);
                    }
                    else
                    {
                        task.OnComplete.Execute(true, null);
                    }
                    _waitLoadTask.Remove(task);
                }
                break;
            }
        }

        // The batch is complete when every registered item, sub-assets included, is Loaded. This
        // check also runs for loads outside a batch but does nothing unless BeginLoadResource
        // stored a callback. Clearing both callbacks makes completion fire once per batch.
        List<ResourseItemInfo> noLoadFinalResItemInfoList = _loadingResourseItemList.FindAll(p => p != null && p.CurAssetLoadState != AssetLoadState.Loaded);
        if (noLoadFinalResItemInfoList.Count == 0 && _onTotalComplete != null)
        {
            _onTotalComplete(true);
            _onTotalComplete = null;
            _onTotalProgress = null;
        }
    }



    /// <summary>
    /// 加载资源
    /// </summary>
    public void LoadResourceListByID(List<string> resourceIDList, Action onComplete, bool isAutoUnloadFalse = true)
    {
        // Loads the IDs one after another; each starts only when the previous callback fires,
        // whether it succeeded or not. onComplete runs once at the end, or straight away for an
        // empty list.
        loadResourceByID(resourceIDList, 0, onComplete, isAutoUnloadFalse);
    }

    private void loadResourceByID(List<string> resourceIDList, int curIndex, Action onComplete, bool isAutoUnloadFalse = true)
    {
        // curIndex tracks how far the chain has got; reaching Count ends it.
        if (resourceIDList.Count > curIndex)
        {
            LoadResourceByID(resourceIDList[curIndex], null,
                (isSuc, obj) =>
                {
                    curIndex++;
                    loadResourceByID(resourceIDList, curIndex, onComplete, isAutoUnloadFalse);
                }
                , isAutoUnloadFalse);
        }
        else
        {
            onComplete();
        }
    }

    /// <summary>
    /// Uses the same sequential chain as LoadResourceListByID, except that each entry is resolved
    /// by name first.
    /// </summary>
    public void LoadResource(List<string> resourseNameList, Action onComplete, bool isAutoUnloadFalse = true)
    {
        loadResource(resourseNameList, 0, onComplete, isAutoUnloadFalse);
    }

    private void loadResource(List<string> resourseNameList, int curIndex, Action onComplete, bool isAutoUnloadFalse = true)
    {
        if (resourseNameList.Count > curIndex)
        {
            LoadResource(resourseNameList[curIndex], null,
                (isSuc, obj) =>
                {
                    curIndex++;
                    loadResource(resourseNameList, curIndex, onComplete, isAutoUnloadFalse);
                }
                , isAutoUnloadFalse);
        }
        else
        {
            onComplete();
        }
    }


    /// <summary>
    /// Resolves the name to a ResourceID in the catalog and hands off to LoadResourceByID. An
    /// unknown, null or empty name reports (false, null).
    /// </summary>
    public void LoadResource(string resourseName, Action<float> onProgress, Action<bool, UnityEngine.Object> onComplete, bool isAutoUnloadFalse = true)
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, resourseItemInfoList) =>
        {
            ResourseItemInfo retResItemInfo = resourseItemInfoList.Find(p => p.ResourceName == resourseName && !string.IsNullOrEmpty(resourseName));
            if (retResItemInfo != null)
            {
                string resourceID = retResItemInfo.ResourceID;
                LoadResourceByID(resourceID, onProgress, onComplete, isAutoUnloadFalse);
            }
            else
            {
                onComplete(false, null);
            }
        });
    }

    /// <summary>
    /// Only resolves the name to its ResourceID, without loading anything. An unknown name gives
    /// (false, string.Empty).
    /// </summary>
    public void LoadResourceID(string resourceName, Action<bool, string> onComplete)
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, resourseItemInfoList) =>
        {
            ResourseItemInfo retResItemInfo = resourseItemInfoList.Find(p => p.ResourceName == resourceName && !string.IsNullOrEmpty(resourceName));
            if (retResItemInfo != null)
            {
                onComplete(true, retResItemInfo.ResourceID);
            }
            else
            {
                onComplete(false, string.Empty);
            }
        });
    }

    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="resourceID">资源ID</param>
    public void LoadResourceByID(string resourceID, Action<float> onProgress, Action<bool, UnityEngine.Object> onComplete, bool isAutoUnloadFalse = true)
    {
		GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, resourseItemInfoList) =>
        {
            // The catalog item found here is the object that addResourseLoadingQueue registers, so
            // the auto-unload flag set next is the one the Unload methods later read.
            ResourseItemInfo curItem = resourseItemInfoList.Find(p => p.ResourceID == resourceID && !string.IsNullOrEmpty(resourceID));
            if (curItem != null)
            {
                // Applied on every request, even for a path that is already registered.
                curItem.SetIsAutoUnloadAssetbundleFalse(isAutoUnloadFalse);

                ResourseItemInfo preLoadResItemInfo = _loadingResourseItemList.Find(p => p.ResoursePath == curItem.ResoursePath);
                // A new path is registered and queued, then the loader is kicked. The wrapper
                // finds the entry again by path and reports success as a non-null bundle.
                if (preLoadResItemInfo == null)
                {
                    addResourseLoadingQueue(curItem, onProgress, (isLoadSuccess) =>
                    {
                        ResourseItemInfo curLoadeditem = _loadingResourseItemList.Find(p => p.ResoursePath == curItem.ResoursePath);
                        onComplete(curLoadeditem.AssetBundle != null, curLoadeditem.AssetBundle != null ? curLoadeditem.AssetBundle.mainAsset : null);
                    });
                    loadResourceFromDisk();
                }
                else
                {
                    // For a known path the load state decides. None does nothing, so onComplete is
                    // never called. NotLoad, Loading and LoadSuccessWaitCallback add another wait
                    // task without registering the path twice, and that callback runs after the
                    // earlier ones. Loaded answers at once from the registered bundle.
                    switch (preLoadResItemInfo.CurAssetLoadState)
                    {
                        case AssetLoadState.None:
                            break;
                        case AssetLoadState.NotLoad:
                        case AssetLoadState.Loading:
                        case AssetLoadState.LoadSuccessWaitCallback:
                            addResourseLoadingQueue(curItem, onProgress, (isLoadSuccess) =>
                            {
                                ResourseItemInfo curLoadeditem = _loadingResourseItemList.Find(p => p.ResoursePath == curItem.ResoursePath);
                                onComplete(curLoadeditem.AssetBundle != null, curLoadeditem.AssetBundle != null ? curLoadeditem.AssetBundle.mainAsset : null);
                            });
                            loadResourceFromDisk();
                            break;
                        case AssetLoadState.Loaded:
                            onComplete.Execute(preLoadResItemInfo.AssetBundle != null, preLoadResItemInfo.AssetBundle != null ? preLoadResItemInfo.AssetBundle.mainAsset : null);
                            break;
                        default:
                            break;
                    }
                }

            }
            else
            {
                // An empty ID logs only a warning and an unknown ID logs an error; both report
                // (false, null).
                if (string.IsNullOrEmpty(resourceID))
                {
                    Logger.LogWarning("resourceID为空，没有加载:" + resourceID);
                }
                else
                {
                    Logger.LogError("没找到资源,resourceID:" + resourceID);
                }

                onComplete(false, null);
            }
        });
    }

    public void UnloadResource(string resourcePath, bool unloadAllLoadedObjects = true)
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuc, err, resItemList) =>
        {
            if (_loadingResourseItemList != null)
            {
                ResourseItemInfo curItem = _loadingResourseItemList.Find(p => p.ResoursePath == resourcePath);
                if (curItem != null)
                {
                    // Items that IsCanUnload refuses are kept and only logged.
                    if (curItem.IsCanUnload())
                    {
                        if (curItem.IsDependence == true)
                        {
                            // A dependence is released only when exactly one registered item lists
                            // it as a sub-asset and that item may also be unloaded. One shared by
                            // two or more items, or listed by none, is kept.
                            List<ResourseItemInfo> referSameAssetItemList = _loadingResourseItemList.Where(p => p.SubAssets.Contains(resourcePath)).ToList();
                            if (referSameAssetItemList.Count == 1)
                            {
                                if (referSameAssetItemList.CountEx(p => p.IsCanUnload() == false) == 0)
                                {
                                    curItem.ReleaseAsset(unloadAllLoadedObjects);

                                    _loadingResourseItemList.Remove(curItem);
                                }
                                else
                                {
                                    if (GameBaseController.IsLogLoadAssetInfo)
                                    {
                                        Logger.Log("pass>>>" + curItem.ResoursePath);
                                    }
                                }
                            }
                            else
                            {
                                if (GameBaseController.IsLogLoadAssetInfo)
                                {
                                    Logger.Log("pass>>>" + curItem.ResoursePath);
                                }
                            }
                        }
                        else
                        {
                            // Each sub-asset referenced only by this item is unloaded first, while
                            // this item is still registered; that is why the count must be exactly
                            // one and point back here. If this item were removed first, the count
                            // would drop to zero and the dependence branch would keep the
                            // sub-asset.
                            for (int i = 0; i < curItem.SubAssets.Count; i++)
                            {
                                string subAsset = curItem.SubAssets[i];
                                List<ResourseItemInfo> referenceList = _loadingResourseItemList.FindAll(p => p.SubAssets.Contains(subAsset));
                                if (referenceList.Count == 1 && referenceList[0].ResoursePath == resourcePath)
                                {
                                    UnloadResource(subAsset, unloadAllLoadedObjects);
                                }
                                else
                                {
                                    if (GameBaseController.IsLogLoadAssetInfo)
                                    {
                                        Logger.Log("pass>>>" + subAsset);
                                    }
                                }
                            }
                            // The item itself is released after its sub-assets, with
                            // unloadAllLoadedObjects passed on to ReleaseAsset.
                            curItem.ReleaseAsset(unloadAllLoadedObjects);

                            _loadingResourseItemList.Remove(curItem);
                        }
                    }
                    else
                    {
                        if (GameBaseController.IsLogLoadAssetInfo)
                        {
                            Logger.Log("pass unload:" + curItem.ResoursePath);
                        }
                    }
                }
            }
            if (GameBaseController.IsLogLoadAssetInfo)
            {
                Logger.Log("UnloadResource end:" + resourcePath);
            }
        });
    }



    public void UnloadCurAssetBundleFalse()
    {
        if (_loadingResourseItemList != null)
        {
            // Repeats until no candidate remains. Each candidate meets every condition
            // UnloadAssetbundleAsFalse checks and is not a dependence, so that call removes it and
            // the loop does not find it again.
            while (true)
            {
                ResourseItemInfo curItem = _loadingResourseItemList.Find(p => p.IsAutoUnloadAssetbundleFalse && !p.IsInObjectPool && !p.IsDependence && p.IsCanUnload() && p.CurAssetLoadState == AssetLoadState.Loaded);

                if (curItem != null)
                {
                    UnloadAssetbundleAsFalse(curItem.ResoursePath);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Applies the same reference rules as UnloadResource(string, bool), but runs synchronously and
    /// only on Loaded items that carry the auto-unload flag and are not in the object pool.
    /// ReleaseAsset is always called with false.
    /// </summary>
    public void UnloadAssetbundleAsFalse(string resourcePath)
    {
        if (_loadingResourseItemList != null)
        {
            ResourseItemInfo curItem = _loadingResourseItemList.Find(p => p.ResoursePath == resourcePath);
            if (curItem != null && curItem.IsAutoUnloadAssetbundleFalse && !curItem.IsInObjectPool && curItem.CurAssetLoadState == AssetLoadState.Loaded)
            {
                if (curItem.IsCanUnload())
                {
                    if (curItem.IsDependence == true)
                    {
                        List<ResourseItemInfo> referSameAssetItemList = _loadingResourseItemList.FindAll(p => p.SubAssets.Contains(resourcePath));
                        if (referSameAssetItemList.Count == 1)
                        {
                            if (referSameAssetItemList.CountEx(p => p.IsCanUnload() == false) == 0)
                            {
                                curItem.ReleaseAsset(false);

                                _loadingResourseItemList.Remove(curItem);
                            }
                            else
                            {
                                if (GameBaseController.IsLogLoadAssetInfo)
                                {
                                    Logger.Log("pass UnloadAssetbundleAsFalse>>> " + curItem.ResoursePath);
                                }
                            }
                        }
                        else
                        {
                            if (GameBaseController.IsLogLoadAssetInfo)
                            {
                                Logger.Log("pass UnloadAssetbundleAsFalse>>> " + curItem.ResoursePath);
                            }
                        }
                    }
                    else
                    {
                        // Sub-assets are unloaded while this item is still registered, so the
                        // single-referrer check matches. A sub-asset that lacks the flag, is
                        // pooled or is not Loaded stays registered.
                        for (int i = 0; i < curItem.SubAssets.Count; i++)
                        {
                            string subAsset = curItem.SubAssets[i];
                            List<ResourseItemInfo> referenceList = _loadingResourseItemList.FindAll(p => p.SubAssets.Contains(subAsset));
                            if (referenceList.Count == 1 && referenceList[0].ResoursePath == resourcePath)
                            {
                                UnloadAssetbundleAsFalse(subAsset);
                            }
                            else
                            {
                                if (GameBaseController.IsLogLoadAssetInfo)
                                {
                                    Logger.Log("pass UnloadAssetbundleAsFalse>>>" + subAsset);
                                }
                            }
                        }
                        curItem.ReleaseAsset(false);
                        _loadingResourseItemList.Remove(curItem);
                        curItem = null;
                        // A full collection follows each non-dependence release; dependence
                        // releases skip it.
                        GC.Collect();
                    }
                }
                else
                {
                    if (GameBaseController.IsLogLoadAssetInfo)
                    {
                        Logger.Log("pass UnloadAssetbundleAsFalse:" + curItem.ResoursePath);
                    }
                }
            }
        }
        if (GameBaseController.IsLogLoadAssetInfo)
        {
            Logger.Log("UnloadAssetbundleAsFalse end:" + resourcePath);
        }
    }

    public void UnloadResource()
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, resourseItemInfoList) =>
        {
            // Every catalog item gets the auto-unload flag, but only when the catalog loads
            // successfully.
            if (isSuccess)
            {
                for (int i = 0; i < resourseItemInfoList.Count; i++)
                {
                    resourseItemInfoList[i].IsAutoUnloadAssetbundleFalse = true;
                }
            }
        });
        if (GameBaseController.IsLogLoadAssetInfo)
        {
            Logger.Log("UnloadResource begin2");
        }

        if (_loadingResourseItemList != null)
        {
            if (GameBaseController.IsLogLoadAssetInfo)
            {
                Logger.Log("_resourseItemList.Count" + _loadingResourseItemList.Count);
            }
            // Paths are copied first because each UnloadResource(path) call can remove entries.
            // That includes sub-assets released by their parent, whose own turn then finds nothing
            // and does nothing.
            List<string> loadingResourseItemList = _loadingResourseItemList.Select(p => p.ResoursePath).ToList();
            for (int i = 0; i < loadingResourseItemList.Count; i++)
            {
                string resourcePath = loadingResourseItemList[i];
                UnloadResource(resourcePath, true);
            }
        }

        // After the registered bundles are unloaded, unused assets are freed,
        // ClearCurrentSceneTask is called and a collection is forced.
        Resources.UnloadUnusedAssets();
        GameSystem.Instance.GameBaseController.ClearCurrentSceneTask();
        GC.Collect();
        if (GameBaseController.IsLogLoadAssetInfo)
        {
            Logger.Log("UnloadResource end");
        }
    }

    /// <summary>
    /// Holds one requester's path and callbacks. updateCurrentLoadingTaskList matches the task to
    /// its registered item by ResourcePath and invokes OnComplete.
    /// </summary>
    public class WaitLoadItem
    {
        public string ResourcePath;
        public Action<float> OnProgress;
        public Action<bool, UnityEngine.Object> OnComplete;

        public WaitLoadItem() { }

        public WaitLoadItem(string resourcePath, Action<float> onProgress, Action<bool, UnityEngine.Object> onComplete)
        {
            ResourcePath = resourcePath;
            OnProgress = onProgress;
            OnComplete = onComplete;
        }
    }
}
