/*
 * Drives the legion search window: it lists legions page by page from the server or by keyword
 * search, and lets the player apply to join one or open legion creation. Navigating into the
 * window requests the current page. OnPagingLegionComplete and OnSeachLegionComplate take the
 * replies, and both rebuild the grid through showLegionList. Paging is cursor based: each
 * completed page stores a LegionPageInfo, and its MaxLegionID is sent as the cursor when the
 * following page is requested. _curPage and the stored page list persist across visits, but
 * leaving the window resets _curPage to 1.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegionSearchWindowController : LobbyMenuBase
{
    private UIButton _btnCreateLegion;
    private UIButton _btnSearchLegion;
    private UIInput _inputSearchKeywords;

    private UIButton _btnPageDown;
    private UIButton _btnNextPage;
    private UILabel _lblCurPageIndex;
    /// <summary>
    /// One-based page number; getPrePage keeps it at 1 or above, and OnNavigatedFrom resets it to
    /// 1.
    /// </summary>
    private int _curPage = 1;
    
    private UIGrid _gridLegion;
    private UIScrollView _scrollLegion;
    /// <summary>
    /// Read from the SearchLegionCountPerPage game parameter on each navigation;
    /// OnPagingLegionComplete compares the received count against it to decide whether a next page
    /// exists.
    /// </summary>
    private int legionCountPerPage;

    /// <summary>
    /// One entry is added for each non-empty page received, and nothing in this class removes
    /// entries, so they survive leaving and re-entering the window.
    /// </summary>
    private List<LegionPageInfo> _legionPageList;

    public List<LegionPageInfo> LegionPageList
    {
        get 
        {
            // Created on first access so callers never see null.
            if (_legionPageList == null)
            {
                _legionPageList = new List<LegionPageInfo>();
            }
            return _legionPageList;
        }
    }

    /// <summary>
    /// Caches the child widgets by hierarchy path and wires click sounds and handlers; it must run
    /// before navigation, since the other methods use these fields. The window starts hidden.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
        _btnCreateLegion = transform.Find("SearchTools/BtnCreateLegion").GetComponent<UIButton>();
        _btnSearchLegion = transform.Find("SearchTools/BtnSearchLegion").GetComponent<UIButton>();
        _inputSearchKeywords = transform.Find("SearchTools/Input").GetComponent<UIInput>();
        _btnPageDown = transform.Find("Pages/BtnPageUp").GetComponent<UIButton>();
        _btnNextPage = transform.Find("Pages/BtnPageDown").GetComponent<UIButton>();
        _lblCurPageIndex = transform.Find("Pages/LabelPageNum").GetComponent<UILabel>();
        _gridLegion = transform.Find("ScrollViewClip/ScrollView/Grid").GetComponent<UIGrid>();
        _scrollLegion = transform.Find("ScrollViewClip/ScrollView").GetComponent<UIScrollView>();
        _inputSearchKeywords.value = string.Empty;
        _btnCreateLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSearchLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPageDown.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnNextPage.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnPageDown.gameObject.AddComponent<UIEventFilterGroup>();
        _btnNextPage.gameObject.AddComponent<UIEventFilterGroup>();

        EventDelegate.Set(_btnCreateLegion.onClick, new EventDelegate.Callback(gotoCreateLegion));
        EventDelegate.Set(_btnSearchLegion.onClick, new EventDelegate.Callback(beginSearch));
        EventDelegate.Set(_btnPageDown.onClick, new EventDelegate.Callback(getPrePage));
        EventDelegate.Set(_btnNextPage.onClick, new EventDelegate.Callback(getNextPage));
    }

    /// <summary>
    /// Steps back one page, never below 1; on page 1 the request is still sent for page 1.
    /// </summary>
    private void getPrePage()
    {
        WaitLoadingTask.BeginLoading(true);
        _curPage--;
        if (_curPage < 1)
        {
            _curPage = 1;
        }
        beginLegionPage(_curPage);
    }

    /// <summary>
    /// No upper bound here; OnPagingLegionComplete hides the next button when a page comes back
    /// short.
    /// </summary>
    private void getNextPage()
    {
        WaitLoadingTask.BeginLoading(true);
        _curPage++;
        beginLegionPage(_curPage);
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // Hides the previous-page button on the first page before the reply arrives;
        // OnPagingLegionComplete sets it again.
        if (_curPage == 1)
        {
            _btnPageDown.gameObject.SetActive(false);
        }
        else
        {
            _btnPageDown.gameObject.SetActive(true);
        }

       
        // Read before beginLegionPage so the page-size check on the reply uses a current value.
        legionCountPerPage = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SearchLegionCountPerPage");
        bool isHasLegion = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion();
        _btnCreateLegion.gameObject.SetActive(!isHasLegion);

        beginLegionPage(_curPage);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.ShowLegionBg();
        base.OnNavigatedTo(navigateFromArgs);
    }

    /// <summary>
    /// Builds the cursor for the page: the MaxLegionID stored for the page before it, or 0 when
    /// none is stored. Example: for page 3 it looks up PageIndex 2; for page 1 it looks up
    /// PageIndex 0, which is never stored, so 0 is sent. List.Find returns the first match, so if a
    /// page was stored twice the earlier entry is used.
    /// </summary>
    private void beginLegionPage(int pageIndex)
    {
        long legionID = 0;
        LegionPageInfo legionPage = LegionPageList.Find(p => p.PageIndex == pageIndex - 1);
        if (legionPage != null)
        {
            legionID = legionPage.MaxLegionID;
        }
        else
        {
            legionID = 0;
        }

        WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.PageLegion(legionID);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Resets to the first page for the next visit; LegionPageList is kept.
        _curPage = 1;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.HideLegionBg();
        base.OnNavigatedFrom(navigateToArgs);
    }

    private void beginSearch()
    {
        WaitLoadingTask.BeginLoading(true);
        StartCoroutine(begionSearchLegion());
    }

    /// <summary>
    /// Waits half a second before reading the input, then uses the keywords as they are at that
    /// moment.
    /// </summary>
    private IEnumerator begionSearchLegion()
    {
        yield return new WaitForSeconds(0.5f);
        string keywords = _inputSearchKeywords.value;
        if (string.IsNullOrEmpty(keywords))
        {
            // An empty keyword falls back to paging, using the stored boundary for the current page.
            beginLegionPage(_curPage);
        }
        else
        {
            GameSystem.Instance.NetworkProxy.SearchLegion(keywords);
        }
    }

    /// <summary>
    /// Closes the loading indicator in both outcomes. On success it hides all paging controls
    /// because keyword results are shown as one list, and OnPagingLegionComplete shows them again.
    /// On failure the current list stays.
    /// </summary>
    public void OnSeachLegionComplate(bool isSucceed, List<LegionInfoModel> legionInfoList)
    {
        WaitLoadingTask.EndLoading();
        if (isSucceed)
        {
            Logger.Log("OnSeachLegionComplate:" + legionInfoList.Count);
            _btnNextPage.gameObject.SetActive(false);
            _btnPageDown.gameObject.SetActive(false);
            _lblCurPageIndex.gameObject.SetActive(false);
            showLegionList(legionInfoList);
        }
    }

    public void OnPagingLegionComplete(List<LegionInfoModel> legionInfoList)
    {
        _btnNextPage.gameObject.SetActive(true);
        _btnPageDown.gameObject.SetActive(true);
        _lblCurPageIndex.gameObject.SetActive(true);
        _lblCurPageIndex.text = _curPage.ToString();
        if (_curPage == 1)
        {
            _btnPageDown.gameObject.SetActive(false);
        }
        else
        {
            _btnPageDown.gameObject.SetActive(true);
        }

        // A full page means more may follow, so the next button is shown and the last element as
        // received is dropped from display. Example: with 10 per page, 10 results show 9 rows with
        // next enabled, while 7 results show all 7 with next hidden.
        if (legionInfoList.Count >= legionCountPerPage)
        {
            _btnNextPage.gameObject.SetActive(true);
            legionInfoList.RemoveAt(legionInfoList.Count - 1);
        }
        else
        {
            _btnNextPage.gameObject.SetActive(false);
        }

        // Sorted by LegionID descending so First() below is the highest ID on the page, which is
        // stored as this page's MaxLegionID.
        legionInfoList.SortByCustom(
           (x, y) => { return y.LegionID.CompareTo(x.LegionID); }
           );

        // An empty page stores no entry, so a later request for the following page finds no cursor
        // and sends 0.
        if (legionInfoList.Count > 0)
        {
            LegionPageList.Add(new LegionPageInfo() { PageIndex = _curPage, MaxLegionID = legionInfoList.First().LegionID });
        }
        showLegionList(legionInfoList);
    }

    /// <summary>
    /// Replaces the grid's rows with one instantiated LegionListItem per legion, in descending
    /// LegionTotalHonor order, each wired to applyJoinLegion. The loading indicator stays up until
    /// the grid finishes repositioning.
    /// </summary>
    private void showLegionList(List<LegionInfoModel> legionInfoList)
    {
        _gridLegion.ClearChilddren();
        UnityEngine.Object obj = transform.GetGameParam("LegionListItem");
        foreach (var item in legionInfoList.SortByCustom(
            (x, y) => { return y.LegionTotalHonor.CompareTo(x.LegionTotalHonor); }
            ))
        {
            GameObject go = Instantiate(obj) as GameObject;
            // Reset after parenting so each row sits at the grid origin with unit scale; the grid
            // reposition then lays the rows out.
            go.transform.parent = _gridLegion.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            LegionSearchItemInfo legionSearchItemInfo = go.AddComponent<LegionSearchItemInfo>();
            legionSearchItemInfo.LegionInfoModel = item;
            legionSearchItemInfo.OnApplyJoinLegion = applyJoinLegion;
            legionSearchItemInfo.Init();
        }

        WaitLoadingTask.BeginLoading(true);
        _scrollLegion.ResetPosition();
        _gridLegion.BeginReposition(() => { WaitLoadingTask.EndLoading(); });
    }

    /// <summary>
    /// Checks the player's level against the legion__need_level parameter before sending a join
    /// request. Example: with 10 required, a level 9 player gets a dialog with 10 formatted into
    /// the translated text and no request is sent; level 10 or higher sends the selected legion's
    /// ID.
    /// </summary>
    private void applyJoinLegion(LegionSearchItemInfo legionSearchItemInfo)
    {
        int needLevel = GameSystem.Instance.ResourseManager.GetGameParamIntValue("legion__need_level");
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level >= needLevel)
        {
            WaitLoadingTask.BeginLoading(true);
            long legionID = legionSearchItemInfo.LegionInfoModel.LegionID;
            GameSystem.Instance.NetworkProxy.ApplyJoinLegion(legionID);
        }
        else
        {
            string applyNotReachLevel = string.Format("LEGION_APPLY_NOT_REACH_LEVEL".Translate(), needLevel);
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(applyNotReachLevel, DialogButtons.OK);
        }
    }

    /// <summary>
    /// Ends the loading started in applyJoinLegion; when joined it opens the legion detail view,
    /// otherwise the window stays as it is.
    /// </summary>
    public void OnApplyJoinLegionComplate(bool isJoined)
    {
        WaitLoadingTask.EndLoading();
        if (isJoined)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.NavigateTo();
        }
    }

    private void gotoCreateLegion()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.CreateLegionController.NavigateTo();
    }
}

/// <summary>
/// Pairs a one-based page number with the LegionID that beginLegionPage sends as the cursor when
/// the next page is requested.
/// </summary>
public class LegionPageInfo
{
    private int _pageIndex;

    public int PageIndex
    {
        get { return _pageIndex; }
        set { _pageIndex = value; }
    }
    private long _maxLegionID;

    public long MaxLegionID
    {
        get { return _maxLegionID; }
        set { _maxLegionID = value; }
    }
}
