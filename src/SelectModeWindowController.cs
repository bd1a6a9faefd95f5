/*
 * Lobby menu for choosing a match mode, with one button per play-mode template. Every navigation
 * to the menu shows the shared back button, rebuilds the grid and runs the pending guide callback
 * once. The type of each button's component is picked from the template's pvType and modelType.
 * Navigating away hides the back button and clears the download listeners on the two modes whose
 * resources are downloaded later. OnInitMenu must run before the first navigation, because it
 * resolves the grid that the rebuild fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

using UnityEngine;

public class SelectModeWindowController : LobbyMenuBase
{
    /// <summary>
    /// One-shot hook: it runs on the next navigation to this menu and is then set to null, so a
    /// guide starts only once per assignment.
    /// </summary>
    public Action BeginGuideOnOpenSelectedModeWindow;

    private UIGrid _gridMode;
    private List<t_playmodel_templete> _matchModeList;
    /// <summary>
    /// Holds every mode component created by the rebuild, so that OnNavigatedFrom can detach their
    /// download listeners.
    /// </summary>
    private List<MatchModeBase> _matchModeBaseList = new List<MatchModeBase>();
    public List<t_playmodel_templete> MatchModeList
    {
        get 
        {
            // The getter filters and sorts the templates again on every access. In the loop in
            // updateMatchModeList it is read in both the condition and the body, so five shown
            // templates mean the list is rebuilt eleven times.
            _matchModeList = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List
                .Where(p => p.isShow == 1).OrderByCustom((x, y) => x.orderByNum.CompareTo(y.orderByNum)).ToList();
            return _matchModeList; 
        }
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);//设置返回按钮
        updateMatchModeList();

        if (BeginGuideOnOpenSelectedModeWindow != null)
        {
            BeginGuideOnOpenSelectedModeWindow.Execute();
            BeginGuideOnOpenSelectedModeWindow = null;
        }
    }

    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _gridMode = transform.Find("ModeGrid").GetComponent<UIGrid>();
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);

        for (int i = 0; i < _matchModeBaseList.Count; i++)
        {
            // Unity's overloaded equality makes destroyed components compare equal to null, so
            // entries whose objects are gone are skipped here.
            if (_matchModeBaseList[i]== null)
            {
                continue;
            }

            // Only the flag-capture PVP mode and the guard mode register download listeners, so
            // only these two have them reset to null.
            if(_matchModeBaseList[i] is UIPVPGetFlagMatchMode)
            {  
                _matchModeBaseList[i].SetPVPGetFlagMatchDownLoadListener(null, null);
            }
            else if (_matchModeBaseList[i] is UIGuardGloryMatchMode)
            {
               _matchModeBaseList[i].SetGuardGloryDownLoadListener(null, null);
            }
        }
    }

    void updateMatchModeList()
    {
        //清空
        _gridMode.ClearChilddren();

        // Every row is a copy of the "SelectModeItem" prefab.
        UnityEngine.Object modeItemPrefab = this.GetGameParam("SelectModeItem");
        for (int i = 0; i < MatchModeList.Count; i++)
        {
            t_playmodel_templete modeItemData = MatchModeList[i];

            GameObject matchModeItem = Instantiate(modeItemPrefab) as GameObject;
            // After reparenting, the local transform is reset so each item starts at the grid
            // origin with unit scale; the grid arranges the items afterwards.
            matchModeItem.transform.parent = _gridMode.transform;
            //设置Item 的transform
            matchModeItem.transform.localPosition = Vector3.zero;
            matchModeItem.transform.localRotation = Quaternion.identity;
            matchModeItem.transform.localScale = Vector3.one;

            MatchModeBase matchModeBtn = null;

            // A pvType of None, or a modelType missing from the inner switch, leaves matchModeBtn
            // null. The instantiated item then stays in the grid without a mode component and is
            // not registered.
            switch ((PlayModeType)modeItemData.pvType)
            {
                case PlayModeType.None:
                    break;
                case PlayModeType.PVPPlayMode:
                    {
                        switch ((MatchMode)modeItemData.modelType)
                        {
                            case MatchMode.GetFlagMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIPVPGetFlagMatchMode>();
                                matchModeBtn.curActivityGroup = AvtivityGroupType.MultifoldProfit; //组别   
                                matchModeBtn.curModeOpenState = AvtivityGroupType.GetFlagActity; //状态                            

                                // Flag capture needs resources that are downloaded later, so its
                                // downloading and fully-downloaded states are read from the
                                // delayed download manager when the item is created.
                                matchModeBtn.thisModeNeedDownload = true;

                                matchModeBtn.thisModeisDownLoading = GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDuoqiResDownloading();
                                matchModeBtn.thisModeNeedDownLoadResourceFully = GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDupqiResourceFully();
                                break;
                            case MatchMode.HunZhanMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIHunZhanMatchMode>();
                                matchModeBtn.curModeOpenState = AvtivityGroupType.ShaLuActity;//状态
                                matchModeBtn.curActivityGroup = AvtivityGroupType.MultifoldProfit; //组别
                                break;
                            case MatchMode.ZaoYuMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIPVPZaoYuMatchMode>();
                                matchModeBtn.curActivityGroup = AvtivityGroupType.MultifoldProfit; //组别
                                break;
                            case MatchMode.TianTiMatch:
                                matchModeBtn = matchModeItem.AddComponent<UITianTiMatchMode>();
                                matchModeBtn.curModeOpenState = AvtivityGroupType.TianTiActity;//状态
                                matchModeBtn.curActivityGroup = AvtivityGroupType.MultifoldProfit; //组别
                                break;
                        }
                    }
                    break;
                case PlayModeType.PVEPlayMode:
                    {
                        switch ((MatchMode)modeItemData.modelType)
                        {
                            case MatchMode.GetFlagMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIPVEGetFlagMtchMode>();
                                break;
                            case MatchMode.ZaoYuMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIPVEZaoYuMatchMode>();
                                break;

                            case MatchMode.GuardGlory:
                                matchModeBtn = matchModeItem.AddComponent<UIGuardGloryMatchMode>();
                                matchModeBtn.thisModeNeedDownload = true;
                                // The guard mode follows the same download pattern, but reads the
                                // defense resource checks.
                                matchModeBtn.thisModeisDownLoading = GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDefenseResDownloading();
                                matchModeBtn.thisModeNeedDownLoadResourceFully = GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsDefenseResourceFully();
                                break;

                            case MatchMode.ShanDianMatch:
                                matchModeBtn = matchModeItem.AddComponent<UIShanDianMatchMode>();
                                break;
                        }
                    }
                    break;
            }

            // The template is assigned before InitUI runs, so the component has its data by the
            // time it builds its UI.
            if (matchModeBtn != null)
            {
                _matchModeBaseList.Add(matchModeBtn);
                matchModeBtn.MatchModeTemplete = modeItemData;
                matchModeBtn.InitUI();
            }
        }

        // Repositioning runs once, after all items are parented to the grid.
        _gridMode.BeginReposition();
    }
}
