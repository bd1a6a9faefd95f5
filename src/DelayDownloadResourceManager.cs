/*
 * Tracks two lists of resources that are downloaded after install. The Duoqi list belongs to
 * MatchMode.GetFlagMatch with PVP, and the Defense list belongs to MatchMode.GuardGlory with PVE.
 * Each item is marked downloaded or not. A Begin method sums the sizes of the pending items and
 * asks checkUserNetInfomation whether to go on. It then hands the items to the update manager,
 * which marks and saves each item as it finishes. When the whole batch succeeds, completion is
 * reported through SendDelayDownloadInfo and a prompt is shown, or the prompt is stored until
 * CheckDelayDownloadState when the game is outside the lobby. UpdateDelayDownloadResList rebuilds
 * both lists from a new resource list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///延迟下载资源管理类
/// </summary>
public class DelayDownloadResourceManager
{
    List<DelayDownloadResourceItem> _defenseResourceItemList;   //守护地图资源列表
    List<DelayDownloadResourceItem> _duoqiResourceItemList;    //夺旗地图资源列表
    /// <summary>
    /// Stops BeginDownloadDuoqiRes from starting a second batch. It is set only after the network
    /// check agrees and is cleared in the completion callback.
    /// </summary>
    bool _isDuoqiResDownloading; //是否正在下载夺旗资源
    bool _isReceivedDuoqiDownloadReward;//是否领取了下载夺旗资源奖励
    bool _isReceivedDefenseDownloadReward;//是否领取了下载守护资源奖励

    int _downloadDuoqiResRewardDiamond; //下载夺旗资源的奖励钻石
    int _downloadDefenseResRewardDiamond; //下载守护资源的奖励钻石

    /// <summary>
    /// Progress and completion listeners are cleared when a download finishes, so they must be set
    /// again before each new download.
    /// </summary>
    Action<float, float> _onDuoqiProgress = null;//下载夺旗资源进度的监听
    Action<bool, string> _onDuoqiComplete = null;//下载夺旗资源完成的监听

    Action<float, float> _onDefenseProgress = null;//下载守护资源进度的监听
    Action<bool, string> _onDefenseComplete = null;//下载守护资源完成的监听

    bool _isDefenseResDownloading; //是否正在下载守护资源

    /// <summary>
    /// Holds at most one deferred prompt. A second success outside the lobby replaces an earlier
    /// one that was not yet shown.
    /// </summary>
    Action _checkDelayDownloadState; //检查延迟下载状态的回调

    public List<DelayDownloadResourceItem> DefenseResourceItemList
    {
        get
        {
            // The list is created lazily, so callers never get null. Even after the setter assigns
            // null, the next read returns a new empty list.
            if (_defenseResourceItemList == null)
            {
                _defenseResourceItemList = new List<DelayDownloadResourceItem>();
            }

            return _defenseResourceItemList;
        }

        set { _defenseResourceItemList = value; }
    }

    public List<DelayDownloadResourceItem> DuoqiResourceItemList
    {
        get
        {
            if (_duoqiResourceItemList == null)
            {
                _duoqiResourceItemList = new List<DelayDownloadResourceItem>();
            }

            return _duoqiResourceItemList;
        }

        set { _duoqiResourceItemList = value; }
    }

    /// <summary>
    /// 如果资源已下载完毕，发送资源下载完毕的协议
    /// </summary>
    public void SendDelayDownloadInfo()
    {
        // Completion is reported only for a mode whose items are all downloaded and whose reward
        // is not yet marked as received. The two modes are checked independently, so one call can
        // send two reports.
        if (IsDefenseResourceFully() && !_isReceivedDefenseDownloadReward)
        {
            GameSystem.Instance.NetworkProxy.DelayDownloadComplate(MatchMode.GuardGlory, PlayModeType.PVEPlayMode);
        }

        if (IsDupqiResourceFully() && !_isReceivedDuoqiDownloadReward)
        {
            GameSystem.Instance.NetworkProxy.DelayDownloadComplate(MatchMode.GetFlagMatch, PlayModeType.PVPPlayMode);
        }
    }

    public void OnGetDelayDownloadDuoqiRewardInfo(int duoqiDownloadReward, bool isReceivedReward)
    {
        // These values come from outside this class. They decide whether SendDelayDownloadInfo
        // reports a mode and which prompt text prompDelayDownloadSuc picks.
        _downloadDuoqiResRewardDiamond = duoqiDownloadReward;
        _isReceivedDuoqiDownloadReward = isReceivedReward;
    }

    public void OnGetDelayDownloadDefenseRewardInfo(int defenseDownloadReward, bool isReceivedReward)
    {
        _downloadDefenseResRewardDiamond = defenseDownloadReward;
        _isReceivedDefenseDownloadReward = isReceivedReward;
    }

    public bool IsDuoqiResDownloading()
    {
        return _isDuoqiResDownloading;
    }

    public bool IsReceivedDuoqiDownloadReward
    {
        get { return _isReceivedDuoqiDownloadReward; }
    }

    public bool IsReceivedDefenseDownloadReward
    {
        get { return _isReceivedDefenseDownloadReward; }
    }

    public int DownloadDuoqiResRewardDiamond
    {
        get { return _downloadDuoqiResRewardDiamond; }
    }

    public int DownloadDefenseResRewardDiamond
    {
        get { return _downloadDefenseResRewardDiamond; }
    }

    /// <summary>
    /// 设置下载夺旗资源的监听
    /// </summary>
    /// <param name="onProgress"></param>
    /// <param name="onComplete"></param>
    public void SetDuoqiResDownloadListener(Action<float, float> onProgress, Action<bool, string> onComplete)
    {
        _onDuoqiProgress = onProgress;
        _onDuoqiComplete = onComplete;
    }

    /// <summary>
    /// 开始下载夺旗资源
    /// </summary>
    /// <param name="onCheckNetComplate">检查网络完毕，是否继续下载</param>
    public void BeginDownloadDuoqiRes(Action<bool> onCheckNetComplate = null)
    {
        // Neither this early return nor the finished-resources return calls onCheckNetComplate, so
        // the caller gets no answer in those cases.
        if (_isDuoqiResDownloading)
        {
            return;
        }

        if (IsDupqiResourceFully())
        {
            Logger.Log("夺旗资源已经下载完毕，不能再下载了！");
            return;
        }

        // Only items not yet downloaded are taken. Items with a null ResourceItem are left out of
        // both the size sum and the download list, so pending sizes of 100, 200 and a null item
        // give a totalLength of 300.
        List<DelayDownloadResourceItem> resItems =
            DuoqiResourceItemList.FindAll((DelayDownloadResourceItem p) => { return !p.IsDownloaded; });
        int totalLength = resItems.FindAll((DelayDownloadResourceItem p) => { return p.ResourceItem != null; }).Select((DelayDownloadResourceItem p) => { return p.ResourceItem.ResourceLength; }).Sum();

        // If the pending size is 0, no prompt or download happens and the downloading flag stays
        // false.
        if (totalLength > 0)
        {
            checkUserNetInfomation(totalLength, (isContinue) =>
            {
                onCheckNetComplate.Execute(isContinue);

                if (isContinue)
                {
                    // The flag is set only after the user agrees, so a cancelled prompt leaves the
                    // download free to start again.
                    _isDuoqiResDownloading = true;

                    //触发进度显示
                    _onDuoqiProgress.Execute(0, totalLength);

                    List<ResourseItemInfo> resItemInfos = resItems.FindAll((DelayDownloadResourceItem p) => { return p.ResourceItem != null; }).Select(p => p.ResourceItem).ToList();

                    // UpdateResourse receives the pending items, a 0 argument, a callback for each
                    // item, a progress callback and a callback for the end of the batch.
                    GameSystem.Instance.ResourseManager.UpdateManager.UpdateResourse(resItemInfos, 0,
                        (isItemSuc, resItemUpdateComplate) =>
                        {
                            Logger.Log("onResItemUpdateComplate:" + resItemUpdateComplate.ResourceName + "   " + isItemSuc);
                            if (isItemSuc)
                            {
                                // The lookup compares ResourseItemInfo references, so an item is
                                // marked only if the update manager returns the same instance it
                                // was given.
                                DelayDownloadResourceItem curResItem = resItems.Find((DelayDownloadResourceItem p) => { return p.ResourceItem == resItemUpdateComplate; });
                                if (curResItem != null)
                                {
                                    // Each item is marked and saved as soon as it succeeds, so
                                    // items finished before an interruption stay recorded. A
                                    // failed save is only logged, and the item stays marked in
                                    // memory.
                                    curResItem.IsDownloaded = true;
                                    try
                                    {
                                        GameSystem.Instance.ResourseManager.UpdateManager.SaveDelayDownloadResourceManager();
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.LogError("SaveDelayDownloadResourceManager failed:" + e.Message);
                                    }
                                }
                            }
                        },
                        (progress) =>
                        {
                            // Every progress report uses the batch total that was computed before
                            // the download started.
                            _onDuoqiProgress.Execute(progress, totalLength);
                        },
                        (isSuc, errorInfo) =>
                        {
                            // The flag is cleared on both success and failure, so a failed batch
                            // can be started again.
                            _isDuoqiResDownloading = false;
                            if (isSuc)
                            {
                                // The report goes through the manager instance held by
                                // UpdateManager, and only on overall success.
                                GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SendDelayDownloadInfo();
                                onDelayDownloadSuc(MatchMode.GetFlagMatch, PlayModeType.PVPPlayMode);
                            }

                            // The listener is copied to a local and the fields are cleared before
                            // it runs. A listener that registers new listeners or starts another
                            // download inside the callback therefore keeps them.
                            Action<bool, string> onComplete = _onDuoqiComplete;

                            _onDuoqiProgress = null;
                            _onDuoqiComplete = null;

                            onComplete.Execute(isSuc, errorInfo);
                        });
                }
            });
        }
    }

    /// <summary>
    /// 设置下载守护资源的监听
    /// </summary>
    /// <param name="onProgress"></param>
    /// <param name="onComplete"></param>
    public void SetDefenseResDownloadListener(Action<float, float> onProgress, Action<bool, string> onComplete)
    {
        _onDefenseProgress = onProgress;
        _onDefenseComplete = onComplete;
    }

    public bool IsDefenseResDownloading()
    {
        return _isDefenseResDownloading;
    }

    /// <summary>
    /// 开始下载守护资源
    /// </summary>
    /// <param name="onCheckNetComplate">检查网络完毕，是否继续下载</param>
    public void BeginDownloadDefenseRes(Action<bool> onCheckNetComplate = null)
    {
        // This follows the same steps as BeginDownloadDuoqiRes, but uses the Defense list, its own
        // flag and listeners, and MatchMode.GuardGlory with PVE.
        if (_isDefenseResDownloading)
        {
            return;
        }

        if (IsDefenseResourceFully())
        {
            Logger.Log("守卫地图资源已经下载完毕，不能再下载了！");
            return;
        }

        List<DelayDownloadResourceItem> resItems =
            DefenseResourceItemList.FindAll((DelayDownloadResourceItem p) => { return !p.IsDownloaded; });
        // Only pending items with a non-null ResourceItem count toward the size that decides
        // whether anything starts.
        int totalLength = resItems.FindAll((DelayDownloadResourceItem p) => { return p.ResourceItem != null; }).Select((DelayDownloadResourceItem p) => { return p.ResourceItem.ResourceLength; }).Sum();

        if (totalLength > 0)
        {
            checkUserNetInfomation(totalLength, (isContinue) =>
            {
                onCheckNetComplate.Execute(isContinue);

                if (isContinue)
                {
                    _isDefenseResDownloading = true;

                    //触发进度显示
                    _onDefenseProgress.Execute(0, totalLength);

                    List<ResourseItemInfo> resItemInfos = resItems.FindAll((DelayDownloadResourceItem p) => { return p.ResourceItem != null; }).Select(p => p.ResourceItem).ToList();

                    GameSystem.Instance.ResourseManager.UpdateManager.UpdateResourse(resItemInfos, 0,
                        (isItemSuc, resItemUpdateComplate) =>
                        {
                            Logger.Log("onResItemUpdateComplate:" + resItemUpdateComplate.ResourceName + "   " + isItemSuc);
                            if (isItemSuc)
                            {
                                DelayDownloadResourceItem curResItem = resItems.Find((DelayDownloadResourceItem p) => { return p.ResourceItem == resItemUpdateComplate; });
                                if (curResItem != null)
                                {
                                    curResItem.IsDownloaded = true;
                                    try
                                    {
                                        GameSystem.Instance.ResourseManager.UpdateManager.SaveDelayDownloadResourceManager();
                                    }
                                    catch(Exception e)
                                    {
                                        Logger.LogError("SaveDelayDownloadResourceManager failed:" + e.Message);
                                    }
                                }
                            }
                        },
                        (progress) =>
                        {
                            _onDefenseProgress.Execute(progress, totalLength);
                        },
                        (isSuc, errorInfo) =>
                        {
                            // Clearing this on every outcome lets a failed Defense download be
                            // retried.
                            _isDefenseResDownloading = false;
                            if (isSuc)
                            {
                                GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SendDelayDownloadInfo();
                                onDelayDownloadSuc(MatchMode.GuardGlory, PlayModeType.PVEPlayMode);
                            }

                            // The Defense completion listener is taken before the fields are
                            // cleared, as in the Duoqi path.
                            Action<bool, string> onComplete = _onDefenseComplete;

                            _onDefenseProgress = null;
                            _onDefenseComplete = null;

                            onComplete.Execute(isSuc, errorInfo);
                        });
                }
            });
        }
    }

    public void CheckDelayDownloadState()
    {
        // The deferred prompt runs at most once and is then discarded. With nothing stored, the
        // call does nothing.
        if (_checkDelayDownloadState != null)
        {
            _checkDelayDownloadState.Execute();
            _checkDelayDownloadState = null;
        }
    }

    /// <summary>
    /// 延迟下载成功后的处理
    /// </summary>
    private void onDelayDownloadSuc(MatchMode matchMode, PlayModeType pvType)
    {
        // In the lobby the prompt shows at once. In any other state it is stored and waits for
        // CheckDelayDownloadState.
        if (GameSystem.Instance.CurrentGameState == GameState.Lobby)
        {
            prompDelayDownloadSuc(matchMode, pvType);
        }
        else
        {
            _checkDelayDownloadState = () =>
            {
                prompDelayDownloadSuc(matchMode, pvType);
            };
        }
    }

    private void prompDelayDownloadSuc(MatchMode matchMode, PlayModeType pvType)
    {
        string dlgMsg = string.Empty;

        // DelayDownloadComplateTips is used while the mode's reward is not marked as received, and
        // DelayDownloadComplateTips2 once it is. Each is formatted with the mode's translated
        // name. Any other mode leaves the message empty, and the dialog is still shown.
        if (matchMode == MatchMode.GetFlagMatch)
        {
            if (!IsReceivedDuoqiDownloadReward)
            {
                dlgMsg = string.Format("DelayDownloadComplateTips".Translate(), "Mode_ZhanQi".Translate());
            }
            else
            {
                dlgMsg = string.Format("DelayDownloadComplateTips2".Translate(), "Mode_ZhanQi".Translate());
            }
        }
        else if (matchMode == MatchMode.GuardGlory)
        {
            if (!IsReceivedDefenseDownloadReward)
            {
                dlgMsg = string.Format("DelayDownloadComplateTips".Translate(), "Mode_GuardGlory".Translate());
            }
            else
            {
                dlgMsg = string.Format("DelayDownloadComplateTips2".Translate(), "Mode_GuardGlory".Translate());
            }
        }

        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(dlgMsg, "TiShi".Translate(), DialogButtons.YesNo, (result) =>
        {
            // Only Yes opens a window: the flag match window for GetFlagMatch, or the GuardGlory
            // room window. Any other answer just closes the dialog.
            if (result == DialogResult.Yes)
            {
                if (matchMode == MatchMode.GetFlagMatch)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(WindowType.PVPGetFlag_Match);
                }
                else if (matchMode == MatchMode.GuardGlory)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(WindowType.PVEGuardGlory_Room);
                }
            }
        });
    }

    private void checkUserNetInfomation(float updateTotelLength, Action<bool> onComplate)
    {
        NetworkReachability status = Application.internetReachability;

        Logger.Log("Application.internetReachability:" + status);

        // Only a carrier data network asks the user. Any other reachability value, including not
        // reachable, goes straight on with true.
        bool isCarrierNetwork = status == NetworkReachability.ReachableViaCarrierDataNetwork;

        // The size check cannot fire from the two Begin methods, because they call this only when
        // totalLength is above 0.
        if (!isCarrierNetwork || updateTotelLength == 0) //如果不是移动数据网络或可更新资源大小为0,直接更新
        {
            onComplate.Execute(true);
        }
        else
        {
            // The size goes into the DelayDownloadTips text through GetFileSizeString. OK
            // continues with true and any other result gives false.
            string tips = string.Format("DelayDownloadTips".Translate(), updateTotelLength.GetFileSizeString());

            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OKCancel, (dlgResult) =>
            {
                if (dlgResult == DialogResult.OK)
                {
                    onComplate.Execute(true);
                }
                else
                {
                    onComplate.Execute(false);
                }

            });
        }
    }

    /// <summary>
    /// 是否夺旗资源已下载完毕
    /// </summary>
    public bool IsDupqiResourceFully()
    {
        bool isFully = false;
        // The list counts as complete when CountEx finds no item that is still not downloaded.
        isFully = DuoqiResourceItemList.CountEx((p) => { return !p.IsDownloaded; }) == 0;

        return isFully;
    }

    /// <summary>
    /// 是否守护资源已下载完毕
    /// </summary>
    public bool IsDefenseResourceFully()
    {
        bool isFully = false;
        isFully = DefenseResourceItemList.CountEx((p) => { return !p.IsDownloaded; }) == 0;

        return isFully;
    }

    /// <summary>
    ///更新延迟下载资源列表 
    /// </summary>
    /// <param name="duoqiResList"></param>
    /// <param name="defenseResList"></param>
    public void UpdateDelayDownloadResList(List<ResourseItemInfo> duoqiResList, List<ResourseItemInfo> defenseResList)
    {
        // A fresh item is built for every entry in the new list, and each starts as not
        // downloaded.
        List<DelayDownloadResourceItem> curDuoqiResList = new List<DelayDownloadResourceItem>();
        for (int i = 0; i < duoqiResList.Count; i++)
        {
            ResourseItemInfo resItem = duoqiResList[i];
            DelayDownloadResourceItem delayDownloadResItem = new DelayDownloadResourceItem();
            delayDownloadResItem.ResourceItem = resItem;
            delayDownloadResItem.IsDownloaded = false;

            // The old entry is found by ResourceID. Its downloaded flag carries over only if
            // IsSame accepts the new info. For example, a downloaded ID 5 with an unchanged entry
            // stays downloaded, while a changed entry must be downloaded again.
            DelayDownloadResourceItem oldDelayDownloadResItem = DuoqiResourceItemList.Find((p) => { return p.ResourceItem != null && p.ResourceItem.ResourceID == resItem.ResourceID; });
            if (oldDelayDownloadResItem != null
                && oldDelayDownloadResItem.ResourceItem.IsSame(resItem)
                && oldDelayDownloadResItem.IsDownloaded)
            {
                delayDownloadResItem.IsDownloaded = true;
            }

            curDuoqiResList.Add(delayDownloadResItem);
        }

        List<DelayDownloadResourceItem> curDefenseResList = new List<DelayDownloadResourceItem>();
        for (int i = 0; i < defenseResList.Count; i++)
        {
            ResourseItemInfo resItem = defenseResList[i];
            DelayDownloadResourceItem delayDownloadResItem = new DelayDownloadResourceItem();
            delayDownloadResItem.ResourceItem = resItem;
            delayDownloadResItem.IsDownloaded = false;

            // Defense entries follow the same rule. Any ID missing from the new list is dropped.
            DelayDownloadResourceItem oldDelayDownloadResItem = DefenseResourceItemList.Find((p) => { return p.ResourceItem != null && p.ResourceItem.ResourceID == resItem.ResourceID; });
            if (oldDelayDownloadResItem != null && oldDelayDownloadResItem.ResourceItem.IsSame(resItem) && oldDelayDownloadResItem.IsDownloaded)
            {
                delayDownloadResItem.IsDownloaded = true;
            }

            curDefenseResList.Add(delayDownloadResItem);
        }

        // Both lists are replaced only after both are built, so the old lists remain available to
        // the lookups above.
        _defenseResourceItemList = curDefenseResList;
        _duoqiResourceItemList = curDuoqiResList;
    }
}
