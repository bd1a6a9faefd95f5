/*
 * Drives the client update flow. It builds a server state record, picks an update mode by
 * comparing version numbers, fetches the server resource list and diffs it against the local list,
 * downloads changed items one at a time, then rewrites the local resource list. It also keeps a
 * lazily loaded DelayDownloadResourceManager, cached in a field and stored in a persistent file.
 * The file is passed through EncodeFile.EncryptXORAll before it is written and again after it is
 * read. UpdateGame ties these steps together through nested callbacks: the raw server list JSON
 * and the delay lists are both delivered before the download list, so the delay lists are saved
 * before any download starts.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using FileEncodingLib;

public class UpdateManager
{
    /// <summary>
    /// Relative path in persistent storage; the loading, deletion and saving of the delay download
    /// data all use this one path.
    /// </summary>
    private string _delayDownloadResourceManagerPath = "Setting/DelayDownloadResourceInfo.bin";

    /// <summary>
    /// Cache behind the DelayDownloadResourceManager property; it stays null until the property is
    /// first read, and saveDelayDownloadResourceManager replaces it with whatever instance it
    /// saves.
    /// </summary>
    private DelayDownloadResourceManager _delayDownloadResourceManager;

    public UpdateManager()
    {
    }

    public DelayDownloadResourceManager DelayDownloadResourceManager
    {
        get
        {
            // The file is read only on the first access; after that the cached instance is
            // returned, even if the file changes on disk.
            if (_delayDownloadResourceManager == null)
            {
                LoadBytesResult downLoadResult = GameSystem.Instance.ResourseManager.IOService.LoadPersistentFileBuffer(_delayDownloadResourceManagerPath);
                if (downLoadResult.IsSuccess)
                {
                    // This applies the same EncryptXORAll call that
                    // saveDelayDownloadResourceManager runs before writing, so bytes saved by this
                    // class pass through it once on the way out and once on the way back.
                    byte[] curBuffer = EncodeFile.EncryptXORAll(downLoadResult.Bytes);
                    try
                    {
                        _delayDownloadResourceManager = SerializeUtil.JsonDeserialize<DelayDownloadResourceManager>(curBuffer);
                    }
                    catch
                    {
                        // Deleting the unreadable file and writing a fresh default over it means
                        // the next start does not hit the same deserialize failure again.
                        GameSystem.Instance.ResourseManager.IOService.RemovePersistentFile(_delayDownloadResourceManagerPath);
                        _delayDownloadResourceManager = createDelayDownloadResourceManager();
                    }

                }
                else
                {
                    // A failed or missing read is treated the same as first use: a new default
                    // instance is created and written out at once.
                    _delayDownloadResourceManager = createDelayDownloadResourceManager();
                }
            }
            return _delayDownloadResourceManager;
        }
    }

    /// <summary>
    /// Saving right after construction means the persistent file exists from the first property
    /// access onward, even if nothing is ever added.
    /// </summary>
    private DelayDownloadResourceManager createDelayDownloadResourceManager()
    {
        DelayDownloadResourceManager result = new DelayDownloadResourceManager();
        saveDelayDownloadResourceManager(result);
        return result;
    }

    /// <summary>
    /// The steps run in this order: serialize to JSON bytes, apply EncryptXORAll, write to the
    /// persistent path, then make the saved instance the cached one so the property returns it.
    /// </summary>
    private void saveDelayDownloadResourceManager(DelayDownloadResourceManager delayDownloadResourceManager)
    {
        byte[] curBuffer = SerializeUtil.JsonSerializeToBuffer<DelayDownloadResourceManager>(delayDownloadResourceManager);
        curBuffer = EncodeFile.EncryptXORAll(curBuffer);
        GameSystem.Instance.ResourseManager.IOService.SavePersistentFile(_delayDownloadResourceManagerPath, curBuffer);
        _delayDownloadResourceManager = delayDownloadResourceManager;
    }

    public void SaveDelayDownloadResourceManager()
    {
        // Reading the property first means this may load or create the instance before saving it,
        // so it works even when nothing has been loaded yet.
        saveDelayDownloadResourceManager(DelayDownloadResourceManager);
    }

    /// <summary>
    /// 服务器状态
    /// </summary>
    public void LoadServerState(Action<bool, ServerStateInfo> onComplete)
    {
        // These three values are sent only in the non-debug query string; the debug branch ignores
        // them.
        int languageType = GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType;
        int channelType = (int)GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType;
        int auditNum = GameSystem.Instance.ExternalInteractionController.ExternalCaller.AuditNum;
        string serverStateConfigUrl = string.Empty;
        // Debug mode reads a plain text key:value file from the resource server under the platform
        // folder. Otherwise it queries the server state endpoint with query parameters.
        if (GameSystem.Instance.UserSettingManager.IsDebugMode)
        {
            serverStateConfigUrl = GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress + GameSystem.Instance.CommonService.PlatformString + "/ResourseManager/Config/ResourseState.html";
        }
        else
        {
            string serverStateBaseAddress = GameSystem.Instance.UserSettingManager.ServerStateBaseUrl;
            // A non-empty TestServerAddress replaces the configured base URL completely.
            if (!string.IsNullOrEmpty(GameSystem.Instance.GameBaseController.TestServerAddress))
                serverStateBaseAddress = GameSystem.Instance.GameBaseController.TestServerAddress;
            // The t parameter is the local time to the millisecond, so each request URL differs
            // from earlier ones, for example ...?lang=1&plat=2&t=<local time>&checkVer=0.
            serverStateConfigUrl = string.Format("{0}?lang={1}&plat={2}&t={3}&checkVer={4}", serverStateBaseAddress, languageType, channelType, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), auditNum);
        }
        Logger.Log("LoadServerState:" + serverStateConfigUrl);
        // onComplete gets (true, info) only when a ServerStateInfo was built. A download failure
        // or any exception while parsing gives (false, null).
        GameSystem.Instance.ResourseManager.WWWService.LoadUTF8String(serverStateConfigUrl, (LoadStringResult downLoadResult) =>
        {
            if (downLoadResult.IsSuccess)
            {
                try
                {
                    if (GameSystem.Instance.UserSettingManager.IsDebugMode)
                    {
                        ServerStateModel ssm = new ServerStateModel();
                        using (StringReader sr = new StringReader(downLoadResult.Text))
                        {
                            //一行一行读出txt文档内容
                            while (sr.Peek() != -1)
                            {
                                // Each line is matched by its key prefix and the value is the text
                                // after the first colon, e.g. "GameServerState:1" splits into
                                // ["GameServerState","1"] and parses to 1. A matching line with no
                                // colon, or a value that is not a number, throws and is reported
                                // as failure through the catch below. Lines that match none of the
                                // keys are ignored.
                                string einStr = sr.ReadLine();
                                if (einStr.StartsWith("ResourseVersion"))
                                    ssm.resourceVersion = einStr.Trim().Split(':')[1];
                                else if (einStr.StartsWith("ResouseServerState"))
                                    ssm.resourceServerState = int.Parse(einStr.Trim().Split(':')[1]);
                                else if (einStr.StartsWith("GameServerState"))
                                    ssm.gameServerState = int.Parse(einStr.Trim().Split(':')[1]);
                            }
                            // In debug mode the addresses and port come from local settings, not
                            // from the downloaded file, and isPass is always 1.
                            ssm.gameAddress = GameSystem.Instance.UserSettingManager.GameServerIP;
                            ssm.gamePort = GameSystem.Instance.UserSettingManager.GameServerPort;
                            ssm.resouseAddress = GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress;
                            ssm.gameNotice = "DebugMode:游戏服务器正在维护中，xxx年月日开放！";
                            ssm.resourceNotice = "DebugMode:资源服务器正在维护中，xxx年月日开放！";
                            ssm.platType = (int)GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType;
                            ssm.isPass = 1;
                            ServerStateInfo debugServerStateInfo = ServerStateInfo.Create(ssm);
                            onComplete(true, debugServerStateInfo);
                        }
                    }
                    else
                    {
                        // In release mode LitJson maps the JSON body straight onto
                        // ServerStateModel fields, so the JSON keys must match those field names.
                        ServerStateModel ssm = JsonMapper.ToObject<ServerStateModel>(downLoadResult.Text);
                        ServerStateInfo serverStateInfo = ServerStateInfo.Create(ssm);
                        Logger.Log("serverStateInfo json:" + downLoadResult.Text);
                        Logger.Log("ResourceServerAddress:" + serverStateInfo.ResourceServerAddress);
                        Logger.Log("GameServerIP:" + serverStateInfo.GameServerIP);
                        Logger.Log("GameServerPort:" + serverStateInfo.GameServerPort);
                        Logger.Log("isPass: " + serverStateInfo.IsPassAudit);
                        onComplete(true, serverStateInfo);
                    }
                }
                catch (Exception err)
                {
                    // Only the exception message is logged; the caller just sees false with a null
                    // info.
                    Logger.Log(err.Message);
                    onComplete(false, null);
                }
            }
            else
            {
                onComplete(false, null);
            }
        });
    }

    /// <summary>
    /// 检查更新
    /// </summary>
    public void CheckUpdate(System.Version serverVersion, Action<bool, UpdateMode> onComplete)
    {
        // Starts as None, and that is the value passed with false if an exception occurs before a
        // mode is chosen.
        UpdateMode result = UpdateMode.None;
        try
        {
            System.Version curApploaction = GameSystem.Instance.UserSettingManager.CurAppVersion;
            System.Version curResourseState = GameSystem.Instance.UserSettingManager.CurrentLocalResourceVersion;
            // When the downloaded resources are older than the installed app, the server version
            // is compared against the app version instead. UpdateNothing or UpdateResourse then
            // wipes the local assets and forces UpdateResourse. Example: app 1.2.0, resources
            // 1.1.5, server 1.2.3 gives UpdateResourse, so the assets are cleared and downloaded
            // again. A server at 1.3.0 gives UpdateApp, and nothing is cleared.
            if (curResourseState != null)
            {
                if (curResourseState < curApploaction)
                {
                    result = getUpdateMode(serverVersion, curApploaction);
                    switch (result)
                    {
                        case UpdateMode.None:
                            break;
                        case UpdateMode.UpdateNothing:
                        case UpdateMode.UpdateResourse:
                            GameSystem.Instance.ResourseManager.IOService.ClearLocalAsset();
                            result = UpdateMode.UpdateResourse;
                            break;
                        case UpdateMode.UpdateApp:
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // When the resources are at least as new as the app, the resource version
                    // alone decides the mode.
                    result = getUpdateMode(serverVersion, curResourseState);
                }
            }
            else
            {
                // With no local resource version recorded, the app version is compared instead,
                // and UpdateNothing is turned into UpdateResourse so that this case always
                // downloads resources.
                result = getUpdateMode(serverVersion, curApploaction);
                if (result == UpdateMode.UpdateNothing)
                    result = UpdateMode.UpdateResourse;
            }
            onComplete(true, result);
        }
        catch (Exception err)
        {
            // Any exception from the settings reads, the comparisons or ClearLocalAsset gives
            // false together with the mode chosen so far.
            Logger.Log(err.Message);
            onComplete(false, result);
        }
    }

    /// <summary>
    /// The checks run in order. If local is greater than server, the result is UpdateNothing.
    /// Otherwise a Major or Minor difference gives UpdateApp, a Build difference gives
    /// UpdateResourse, and anything else gives UpdateNothing. Example: server 2.0.0 against local
    /// 1.9.9 gives UpdateApp, and server 1.4.7 against local 1.4.5 gives UpdateResourse. Revision
    /// takes part only in the first greater-than test.
    /// </summary>
    private UpdateMode getUpdateMode(System.Version serverVersion, System.Version localVersion)
    {
        UpdateMode result = UpdateMode.None;
        if (localVersion > serverVersion)
        {
            result = UpdateMode.UpdateNothing;
        }
        else if (serverVersion.Major != localVersion.Major)
        {
            result = UpdateMode.UpdateApp;
        }
        else if (serverVersion.Minor != localVersion.Minor)
        {
            result = UpdateMode.UpdateApp;
        }
        else if (serverVersion.Build != localVersion.Build)
        {
            result = UpdateMode.UpdateResourse;
        }
        else
        {
            result = UpdateMode.UpdateNothing;
        }
        return result;
    }

    /// <summary>
    /// The steps are chained: server list, then local list, then the diff. A failure at either load
    /// calls onComplete with false, its error text and null lists, and the later steps never run.
    /// On success the delay lists arrive before onComplete, because the diff reports them first.
    /// </summary>
    private void loadUpdateResourseList(Action<string> onLoadServerResourcceXml, Action<bool, string, List<ResourseItemInfo>, List<ResourseItemInfo>> onComplete, Action<List<ResourseItemInfo>, List<ResourseItemInfo>> onGetDelayDownloadResItemList)
    {
        loadServerResourceList(onLoadServerResourcceXml, (isLoadServerResourceListSuccess, errorText, serverResourceList) =>
        {
            if (isLoadServerResourceListSuccess)
            {
                GameSystem.Instance.ResourseManager.LoadLocalResourceList((isLoadLocalResourceListSuccess, loadLocalErrorText, localResourceList) =>
                {
                    if (isLoadLocalResourceListSuccess)
                    {
                        analyzUpdateResourceList(localResourceList, serverResourceList, (needUpdateResItemList, finalResItemList) =>
                         {
                             onComplete(true, string.Empty, needUpdateResItemList, finalResItemList);
                         }, (duoqiResList, defenseResList) =>
                           {
                               onGetDelayDownloadResItemList(duoqiResList, defenseResList);
                           });
                    }
                    else
                    {
                        onComplete(false, loadLocalErrorText, null, null);
                    }
                });
            }
            else
            {
                onComplete(false, errorText, null, null);
            }
        });
    }

    /// <summary>
    /// Diffs the server list against the local list. It produces the items to download now, the
    /// full list to record locally, and the delay-download groups.
    /// </summary>
    private void analyzUpdateResourceList(List<ResourseItemInfo> localResourceList, List<ResourseItemInfo> serverResourceList, Action<List<ResourseItemInfo>, List<ResourseItemInfo>> onGetFinalResItemList, Action<List<ResourseItemInfo>, List<ResourseItemInfo>> onGetDelayDownloadResItemList)
    {
        List<ResourseItemInfo> needUpdateResItemList = new List<ResourseItemInfo>();
        // This is the same list object as localResourceList, not a copy, so the removals and
        // additions below change the caller's local list.
        List<ResourseItemInfo> finalResItemList = localResourceList;
        List<ResourseItemInfo> duoqiResList = new List<ResourseItemInfo>();
        List<ResourseItemInfo> defenseResList = new List<ResourseItemInfo>();
        for (int i = 0; i < serverResourceList.Count; i++)
        {
            ResourseItemInfo serverResourceItem = serverResourceList[i];
            // The StreamingAssets/ prefix marks items that are never downloaded; they are handled
            // in the else branch below.
            if (!serverResourceItem.ResoursePath.StartsWith("StreamingAssets/"))
            {
                // Dependence items are matched by path. The bare path is tried first, then the
                // same path under StreamingAssets/, so a built-in copy can also count as the local
                // version.
                if (serverResourceItem.IsDependence)
                {
                    ResourseItemInfo findInLocalList = finalResItemList.Find((p) => { return p.ResoursePath == serverResourceItem.ResoursePath; });
                    if (findInLocalList == null)
                        findInLocalList = finalResItemList.Find((p) => { return p.ResoursePath == "StreamingAssets/" + serverResourceItem.ResoursePath; });
                    // Whenever IsSame reports a difference, the local entry (if found) is swapped
                    // for the server entry and the item is queued for download.
                    if (!serverResourceItem.IsSame(findInLocalList))
                    {
                        if (findInLocalList != null)
                            finalResItemList.Remove(findInLocalList);
                        finalResItemList.Add(serverResourceItem);
                        needUpdateResItemList.Add(serverResourceItem);
                    }
                }
                else
                {
                    bool isDelayReplaceResource = false;
                    // The path test lowercases both sides, so "/scenesduoqi/" in any letter case
                    // matches. Matching items go into a delay list whether or not they changed.
                    if (serverResourceItem.ResoursePath.ToLower().Contains("/ScenesDuoqi/".ToLower()))
                    {
                        isDelayReplaceResource = true;
                        duoqiResList.Add(serverResourceItem);
                    }
                    else if (serverResourceItem.ResoursePath.ToLower().Contains("/ScenesDefense/".ToLower()))
                    {
                        isDelayReplaceResource = true;
                        defenseResList.Add(serverResourceItem);
                    }
                    // Non-dependence items are matched by ResourceID, not by path, so a moved file
                    // with the same ID replaces the old entry.
                    ResourseItemInfo findInLocalList = finalResItemList.Find((p) => { return p.ResourceID == serverResourceItem.ResourceID; });
                    if (!serverResourceItem.IsSame(findInLocalList))
                    {
                        if (findInLocalList != null)
                            finalResItemList.Remove(findInLocalList);
                        finalResItemList.Add(serverResourceItem);
                        // Changed delay items still replace their entry in the final list, but
                        // they are left out of the download list. Their download is handled
                        // through the delay lists instead.
                        if (!isDelayReplaceResource)
                        {
                            needUpdateResItemList.Add(serverResourceItem);
                        }
                    }
                }
            }
            else
            {
                //不会遇到这种情况，防止修改服务器配置出错，对StreamingAssets配置了更新。
                if (serverResourceItem.IsDependence)
                {
                    // For StreamingAssets entries the item is only added to the final list when
                    // nothing local matches; an existing entry is never replaced and nothing is
                    // downloaded.
                    ResourseItemInfo findInLocalList = finalResItemList.Find((p) => { return p.ResoursePath == serverResourceItem.ResoursePath; });
                    if (findInLocalList == null)
                        findInLocalList = finalResItemList.Find((p) => { return p.ResoursePath == "StreamingAssets/" + serverResourceItem.ResoursePath; });
                    if (findInLocalList == null)
                    {
                        finalResItemList.Add(serverResourceItem);
                    }
                }
                else
                {
                    ResourseItemInfo findInLocalList = finalResItemList.Find((p) => { return p.ResourceID == serverResourceItem.ResourceID; });
                    if (findInLocalList == null)
                    {
                        finalResItemList.Add(serverResourceItem);
                    }
                }
                Logger.Log("服务器资源是StreamingAssets资源，不支持这样更新，已忽略更新,但是本地资源列表已添加：" + serverResourceItem.ResoursePath);
            }
        }
        // The delay lists are reported before the final lists; UpdateGame depends on this order to
        // save them before downloads begin.
        onGetDelayDownloadResItemList(duoqiResList, defenseResList);
        // Distinct keeps the first of any items the comparer treats as equal and keeps the
        // original order, so each resource is downloaded once.
        needUpdateResItemList = needUpdateResItemList.Distinct(new ResourseItemInfoEqualityComparer()).ToList();

        onGetFinalResItemList(needUpdateResItemList, finalResItemList);
    }

    private void loadServerResourceList(Action<string> onLoadServerResourceXml, Action<bool, string, List<ResourseItemInfo>> onComplete)
    {
        // The list URL is the resource server base address, the platform string and a fixed config
        // path.
        string resourceListConfigUrl = GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress + GameSystem.Instance.CommonService.PlatformString + "/ResourseManager/Config/ResourseListInfo.json";
        Logger.Log("loadServerResourceList:" + resourceListConfigUrl);
        GameSystem.Instance.ResourseManager.WWWService.LoadUTF8String(resourceListConfigUrl, result =>
        {
            if (result.IsSuccess)
            {
                try
                {
                    string serverResourceJson = result.Text;
                    var resourceList = GameSystem.Instance.ResourseManager.GetResourseItemList(serverResourceJson);
                    // The raw JSON is handed over only after it parses, and before onComplete, so
                    // UpdateGame's captured string is set by the time its completion callback
                    // runs. An exception thrown by this callback is also reported as a failure.
                    onLoadServerResourceXml(serverResourceJson);
                    onComplete(true, string.Empty, resourceList);
                    
                }
                catch (Exception err)
                {
                    onComplete(false, err.Message, null);
                }
            }
            else
            {
                onComplete(false, result.ErrorText, null);
            }
        });
    }

    /// <summary>
    /// onCheckUserNetInfomation receives the total download size and a continuation, and downloads
    /// start only if the caller invokes that continuation. onComplete reports success, whether a
    /// restart is needed, and the error text.
    /// </summary>
    public void UpdateGame(Action<float, Action> onCheckUserNetInfomation, Action<float, float> onProgress, Action<bool, bool, string> onComplete)
    {
        // Filled in by the first callback before the completion callback reads it.
        string serverResourceJsonString = string.Empty;
        loadUpdateResourseList((serverResourceJson) =>
        {
            serverResourceJsonString = serverResourceJson;
        }, (isSuccess, errorText, needUpdateResItemList, finalResItemList) =>
        {
            if (isSuccess)
            {
                try
                {
                    // Example: items of length 100 and 300 give a total of 400, and every progress
                    // report is then (downloaded, 400).
                    float totalLength = needUpdateResItemList.Select(p => p.ResourceLength).Sum();
                    onCheckUserNetInfomation(totalLength, () =>
                    {
                        UpdateResourse(needUpdateResItemList, 0, (isItemSuc, resItem) =>
                       {
                           Logger.Log("update resItem complate:" + resItem.ResourseRelativePath + "  " + isItemSuc);
                       }, (downloadedLength) =>
                       {
                           onProgress(downloadedLength, totalLength);
                       }, (isUpdateSuccess, updateErrorText) =>
                       {
                           Logger.Log("是否更新成功:" + isUpdateSuccess);
                           Logger.Log("升级错误提示:" + updateErrorText);
                           if (isUpdateSuccess)
                           {
                               // The local resource list is rewritten only after every item has
                               // downloaded, so a failed update leaves the old list in place.
                               resetResourceJsonInfo(serverResourceJsonString, finalResItemList);
                               GameSystem.Instance.UIController.UILoadingController.ShowVersionInfo();
                               string platformString = string.Empty;
                               // Maps the running platform to the name that a downloaded item's
                               // ResourceName is compared against. Platforms not listed fall back
                               // to the enum's own name.
                               switch (UnityEngine.Application.platform)
                               {
                                   case UnityEngine.RuntimePlatform.Android:
                                       platformString = "Android";
                                       break;
                                   case UnityEngine.RuntimePlatform.IPhonePlayer:
                                       platformString = "IPhone";
                                       break;
                                   case UnityEngine.RuntimePlatform.WindowsEditor:
                                   case UnityEngine.RuntimePlatform.WindowsPlayer:
                                   case UnityEngine.RuntimePlatform.OSXEditor:
                                   case UnityEngine.RuntimePlatform.WindowsWebPlayer:
                                       platformString = "PC";
                                       break;
                                   default:
                                       platformString = UnityEngine.Application.platform.ToString();
                                       break;
                               }
                               //借用ResourseItemInfo.ResourceName,标记平台
                               ResourseItemInfo platformNameResourceItem = needUpdateResItemList.Find((p) => { return p.ResourceName == platformString; });
                               // Example: on Android, if one of the downloaded items has
                               // ResourceName "Android", isNeedReboot is true; the other items
                               // play no part in this flag.
                               bool isNeedReboot = platformNameResourceItem != null;
                               onComplete(true, isNeedReboot, string.Empty);

                           }
                           else
                           {
                               onComplete(false, false, updateErrorText);
                           }
                       });
                    });
                }
                catch (Exception err)
                {
                    onComplete(false, false, err.Message);
                }
            }
            else
            {
                onComplete(false, false, errorText);
            }
            
        }, (duoqiResList, defenseResList) =>
        {
            // The delay groups are merged into the manager and persisted right away, before the
            // main download list is processed.
            DelayDownloadResourceManager.UpdateDelayDownloadResList(duoqiResList, defenseResList);
            saveDelayDownloadResourceManager(DelayDownloadResourceManager);
        });
    }

    /// <summary>
    /// Downloads the items one at a time in list order. Each success calls this method again with
    /// the next index, and the first failure stops the chain and reports its error. An empty list,
    /// or an index past the end, completes with true at once.
    /// </summary>
    public void UpdateResourse(List<ResourseItemInfo> updateResourseItemList, int curUpdateIndex, Action<bool, ResourseItemInfo> onResItemUpdateComplate, Action<float> onProgress, Action<bool, string> onComplete)
    {
        if (curUpdateIndex < updateResourseItemList.Count)
        {
            float totalLength = updateResourseItemList.Select(p => p.ResourceLength).Sum();
            var curItem = updateResourseItemList[curUpdateIndex];
            updateResourse(curItem, (isSuccess, errorText) =>
            {
                if (isSuccess)
                {
                    // Reports progress in bytes, not as a fraction. Example: lengths 100 and 300
                    // give 100 after the first item and 400 after the second.
                    float downloadLength = updateResourseItemList.Take(curUpdateIndex + 1).Select(p => p.ResourceLength).Sum();
                    onProgress(downloadLength);
                    onResItemUpdateComplate.Execute(true, curItem);
                    UpdateResourse(updateResourseItemList, curUpdateIndex + 1, onResItemUpdateComplate, onProgress, onComplete);
                }
                else
                {
                    onResItemUpdateComplate.Execute(false, curItem);
                    onComplete(false, errorText);
                }
            }, (progress) =>
            {
                // Live progress is the total length of the finished items plus the current item's
                // length times its fraction, e.g. at index 1 with progress 0.5 it is 100 + 300*0.5
                // = 250.
                float curProgress = 0;
                if (curUpdateIndex > 0)
                {
                    curProgress += updateResourseItemList.Take(curUpdateIndex).Select(p => p.ResourceLength).Sum();
                }
                curProgress += updateResourseItemList[curUpdateIndex].ResourceLength * progress;
                onProgress(curProgress);
            });
        }
        else
        {
            onComplete(true, string.Empty);
        }
    }

    /// <summary>
    /// Downloads one item from its web path and stores it at its relative persistent path. Download
    /// errors and IO exceptions both reach onComplete as false with a message.
    /// </summary>
    private void updateResourse(ResourseItemInfo resourceItem, Action<bool, string> onComplete, Action<float> onProgress)
    {
        Logger.Log("updateResourse:" + resourceItem.ResourseWebPath);
        GameSystem.Instance.ResourseManager.WWWService.LoadBytes(resourceItem.ResourseWebPath, result =>
        {
            if (result.IsSuccess)
            {
                try
                {
                    // Any existing local file is removed before the new bytes are written to the
                    // same relative path.
                    if (resourceItem.IsLocalExist())
                    {
                        GameSystem.Instance.ResourseManager.IOService.RemovePersistentFile(resourceItem.ResourseRelativePath);
                    }
                    GameSystem.Instance.ResourseManager.IOService.SavePersistentFile(resourceItem.ResourseRelativePath, result.Bytes);
                    onComplete(true, string.Empty);
                }
                catch (Exception err)
                {
                    Logger.Log(err.Message);
                    onComplete(false, err.Message);
                    UnityEngine.Debug.LogError("UpdateFalse");

                }
            }
            else
            {
                onComplete(false, result.ErrorText);
            }
        }, progress =>
        {
            onProgress(progress);
        });
    }

    /// <summary>
    /// Rebuilds the local resource list file from the final list, then records the server version
    /// as the current version.
    /// </summary>
    private void resetResourceJsonInfo(string serverResourceJson, List<ResourseItemInfo> finalResItemList)
    {
        string localResourseJsonPath = "ResourseManager/Config/ResourseListInfo.json";
        ResourseListInfo rli = new ResourseListInfo();
        foreach (var resourceItemInfo in finalResItemList)
        {
            var localResourceItem = new ResourceItem()
            {
                ID = resourceItemInfo.ResourceID,
                LastWriteTime = resourceItemInfo.LastWriteTime,
                Length = resourceItemInfo.ResourceLength,
                MD5 = resourceItemInfo.MD5,
                Path = resourceItemInfo.ResoursePath,
                ResourceName = resourceItemInfo.ResourceName,
                SubAsset = resourceItemInfo.SubAssets
            };
            // Dependence items and ordinary items are written to separate lists in the output
            // file.
            if (resourceItemInfo.IsDependence)
            {
                rli.DependenceResourceItemList.Add(localResourceItem);

            }
            else
            {
                // Each sub-asset path is checked against the final list. If the plain path is
                // missing but a StreamingAssets/ version exists, the entry is rewritten, e.g.
                // "Prefabs/a" becomes "StreamingAssets/Prefabs/a". If neither exists, the path is
                // logged and left unchanged.
                for (int i = 0; i < localResourceItem.SubAsset.Count; i++)
                {
                    string subItem = localResourceItem.SubAsset[i];
                    ResourseItemInfo subItemInfo = finalResItemList.Find((p) => { return p.ResoursePath == subItem; });
                    if (subItemInfo == null)
                    {
                        string streamAssetSubItem = "StreamingAssets/" + subItem;
                        subItemInfo = finalResItemList.Find((p) => { return p.ResoursePath == streamAssetSubItem; });
                        if (subItemInfo != null)
                        {
                            localResourceItem.SubAsset[i] = streamAssetSubItem;
                        }
                        else
                        {
                            Logger.LogError("更新时，subItem地址变更失败：" + subItem);
                        }
                    }
                }
                rli.ResourceItemList.Add(localResourceItem);
            }
        }
        string localResourseJsonStr = SerializeUtil.JsonSerialize<ResourseListInfo>(rli);
        GameSystem.Instance.ResourseManager.IOService.WriteAllTextToPersistentFile(localResourseJsonPath, localResourseJsonStr);
        // The version is saved only after the list file has been written, so the recorded version
        // follows the list that was written.
        GameSystem.Instance.UserSettingManager.SaveCurrentServerVersionInfo();
    }

    /// <summary>
    /// CheckUpdate returns None at first and on errors. UpdateNothing means no change is needed,
    /// UpdateResourse means the Build numbers differ, and UpdateApp means the Major or Minor
    /// numbers differ.
    /// </summary>
    public enum UpdateMode
    {
        None,
        UpdateNothing,
        UpdateResourse,
        UpdateApp
    }
}
