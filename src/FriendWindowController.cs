/*
 * Runs the lobby friends window. Three tab toggles switch between the friends, apply and blocked
 * lists, and a search sub-window looks up a player and sends a friend request. Init caches every
 * control by path and wires the click handlers, so it must run before the window is first shown.
 * Each visit registers callbacks on the shared PlayerFriendInfo so that network results rebuild
 * the matching list or update the search panel; closeWindow clears the callbacks it names before
 * going back. Lists are rebuilt from scratch with one FriendListItem row per PlayerModel, and
 * CurrentList records which tab is built so that a repeat click does not rebuild it.
 */
using System;
using UnityEngine;
using Net.Model;
using System.Collections.Generic;

public class FriendWindowController : LobbyMenuBase
{
    public enum FriendListState
    {
        None,
        FriendsList,
        ApplyList,
        ShieldList
    }

    /// <summary>
    /// 好友列表
    /// </summary>
    private UIToggle _btnFriendsList;

    /// <summary>
    /// 申请列表
    /// </summary>
    private UIToggle _btnApplyList;

    /// <summary>
    /// 屏蔽列表
    /// </summary>
    private UIToggle _btnShieldFriend;

    /// <summary>
    /// 有新的申请
    /// </summary>
    private UISprite _spriteNewApply;

    /// <summary>
    /// 查找好友按钮
    /// </summary>
    private UIButton _btnSearchFriend;

    /// <summary>
    /// 查找好友窗口
    /// </summary>
    private Transform _searchWindow;

    /// <summary>
    /// 关闭查找窗口
    /// </summary>
    private UIButton _btnCloseSearchWindow;

    /// <summary>
    /// 搜索按钮
    /// </summary>
    private UIButton _btnSearch;

    /// <summary>
    /// 添加好友按钮
    /// </summary>
    private UIButton _btnAddFriend;

    /// <summary>
    /// 搜索输入框
    /// </summary>
    private UIInput _ipSearch;

    /// <summary>
    /// 查询不到好友的提示
    /// </summary>
    private Transform _resultFalse;

    /// <summary>
    /// 查询好友结果
    /// </summary>
    private Transform _resultTrue;

    /// <summary>
    /// 好友姓名
    /// </summary>
    private UILabel _lblResultName;

    /// <summary>
    /// 好友等级
    /// </summary>
    private UILabel _lblResultLevel;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton _btnCloseWindow;

    #region 好友列表控件
    private UIScrollView _scrollFriendsList;

    private UIGrid _gridFriendsList;
    #endregion

    #region 好友申请列表控件

    private UIScrollView _scrollApplyFriendsList;

    private UIGrid _gridApplyFriendsList;

    #endregion

    #region 好友屏蔽列表控件

    private UIScrollView _scrollShieldFriendList;

    private UIGrid _gridShieldFriendList;

    #endregion

    /// <summary>
    /// Tab whose list was last built. The show handlers compare against it so the tab already shown
    /// is not rebuilt, and OnNavigatedTo resets it to FriendsList.
    /// </summary>
    public FriendListState CurrentList = FriendListState.FriendsList;

    /// <summary>
    /// UID of the first player from the last search, or -1 when there is none. BtnAddFriend_Click
    /// sends a request only when it is above -1, then resets it.
    /// </summary>
    private long _currentSearchUID = -1;

    /// <summary>
    /// Finds each control by a fixed child path. A renamed child makes Transform.Find return null,
    /// and the GetComponent call on it fails. It also hides the search window and the add button,
    /// adds click sounds and hooks the handlers.
    /// </summary>
    public void Init()
    {
        _btnFriendsList = transform.Find("TabWindow/Tab/FriendList").GetComponent<UIToggle>();
        _btnApplyList = transform.Find("TabWindow/Tab/FriendRequest").GetComponent<UIToggle>();
        _btnShieldFriend = transform.Find("TabWindow/Tab/Ban").GetComponent<UIToggle>();
        _spriteNewApply = transform.Find("TabWindow/Tab/FriendRequest/SpriteNew").GetComponent<UISprite>();

        _scrollFriendsList = transform.Find("TabWindow/TabContent/FriendList/ScrollView").GetComponent<UIScrollView>();
        _gridFriendsList = transform.Find("TabWindow/TabContent/FriendList/ScrollView/Grid").GetComponent<UIGrid>();

        _scrollApplyFriendsList = transform.Find("TabWindow/TabContent/FriendRequest/ScrollView").GetComponent<UIScrollView>();
        _gridApplyFriendsList = transform.Find("TabWindow/TabContent/FriendRequest/ScrollView/Grid").GetComponent<UIGrid>();

        _scrollShieldFriendList = transform.Find("TabWindow/TabContent/Ban/ScrollView").GetComponent<UIScrollView>();
        _gridShieldFriendList = transform.Find("TabWindow/TabContent/Ban/ScrollView/Grid").GetComponent<UIGrid>();

        _btnSearchFriend = transform.Find("AddFriendBTN").GetComponent<UIButton>();

        _searchWindow = transform.Find("AddFriend");
        _searchWindow.gameObject.SetActive(false);

        _btnCloseSearchWindow = transform.Find("AddFriend/background/Close").GetComponent<UIButton>();
        _btnSearch = transform.Find("AddFriend/background/SearchBTN").GetComponent<UIButton>();
        _btnAddFriend = transform.Find("AddFriend/background/AddBTN").GetComponent<UIButton>();
        // The add button stays hidden until a search returns a player.
        _btnAddFriend.gameObject.SetActive(false);

        _ipSearch = transform.Find("AddFriend/background/Search").GetComponent<UIInput>();
        _resultFalse = transform.Find("AddFriend/background/TipsFalse");
        _resultTrue = transform.Find("AddFriend/background/TipsTure");
        _lblResultName = transform.Find("AddFriend/background/TipsTure/LabelName").GetComponent<UILabel>();
        _lblResultLevel = transform.Find("AddFriend/background/TipsTure/LabelLevel").GetComponent<UILabel>();

        _btnCloseWindow = transform.Find("Close").GetComponent<UIButton>();

        _btnFriendsList.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnApplyList.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnShieldFriend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnSearchFriend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCloseSearchWindow.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSearch.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnAddFriend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCloseWindow.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);


        UIEventListener.Get(_btnSearchFriend.gameObject).onClick = BtnSearchFriend_Click;
        UIEventListener.Get(_btnCloseSearchWindow.gameObject).onClick = BtnCloseSearchWindow_Click;
        UIEventListener.Get(_btnSearch.gameObject).onClick = BtnSearch_Click;
        UIEventListener.Get(_btnAddFriend.gameObject).onClick = BtnAddFriend_Click;
        UIEventListener.Get(_btnCloseWindow.gameObject).onClick = closeWindow;

        _btnFriendsList.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnApplyList.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnShieldFriend.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;

        UIEventListener.Get(_btnFriendsList.gameObject).onClick = showFriendsList;

        UIEventListener.Get(_btnApplyList.gameObject).onClick = showApplyFriendsList;

        UIEventListener.Get(_btnShieldFriend.gameObject).onClick = showShieldList;

        // The new-application marker starts hidden; showOrHideApplyNewMessage sets it from the
        // apply list on each visit.
        _spriteNewApply.gameObject.SetActive(false);
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // The friends toggle is switched on every time the window opens, and CurrentList follows it
        // so the friends list is the one rebuilt.
        _btnFriendsList.value = true;
        CurrentList = FriendListState.FriendsList;
        switch (CurrentList)
        {
            case FriendListState.FriendsList:
                updateFriendsList();
                break;
            case FriendListState.ApplyList:
                updateApplyList();
                break;
            case FriendListState.ShieldList:
                updateShieldList();
                break;
            default:
                break;
        }

        // These callbacks are plain assignments on the shared PlayerFriendInfo, so this window
        // replaces whatever handler was there. Each one points at the rebuild for the list its
        // event concerns.
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.DeleteFriendCallBack = updateFriendsList;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.DealApplyCallBack = updateApplyList;

        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.CancelSheildCallBack = updateShieldList;

        // New applications go to two slots: one only refreshes the marker, and the other rebuilds
        // the apply list.
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByFriendListOrSheildListCallBack = showOrHideApplyNewMessage;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByApplyListCallBack = updateApplyList;

        //查询接收回调处理
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.SearchPlayerCallBack = OnReviceSearchResult;

        //添加好友接收回调处理
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendCallBack = OnReviceAddFriendResult;

        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendByWindowCallBack = updateFriendsList;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByApplyListCallBack = updateApplyList;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateBySheildListCallBack = updateShieldList;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByFriendListCallBack = updateFriendsList;

        // Sets the marker from the current apply count, even when no callback fires.
        showOrHideApplyNewMessage();
    }

    /// <summary>
    /// Leaving by any route hides the search sub-window and closes any popup menu a row opened.
    /// Callbacks stay registered here; they are cleared only in closeWindow.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        _searchWindow.gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }

    /// <summary>
    /// Clears the callbacks listed below so PlayerFriendInfo stops calling into this window, then
    /// goes back through the main menu.
    /// </summary>
    private void closeWindow(GameObject go)
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.DeleteFriendCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.DealApplyCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.CancelSheildCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByFriendListOrSheildListCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.NewApplyByApplyListCallBack = null;

        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.SearchPlayerCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendCallBack = null;

        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByApplyListCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateBySheildListCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendChangeStateByFriendListCallBack = null;

        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// Sends the request only when a search has produced a UID. The UID is reset either way, so
    /// another add needs a new search.
    /// </summary>
    private void BtnAddFriend_Click(GameObject go)
    {
        if (_currentSearchUID > -1)
        {
            GameSystem.Instance.NetworkProxy.SendAddFriend(_currentSearchUID);
            _searchWindow.gameObject.SetActive(false);
        }
        _currentSearchUID = -1;
    }

    /// <summary>
    /// Hides the previous result and the add button before asking. An empty input sends no query
    /// and leaves both hidden. The answer arrives through OnReviceSearchResult.
    /// </summary>
    private void BtnSearch_Click(GameObject go)
    {
        _btnAddFriend.gameObject.SetActive(false);
        _resultTrue.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(_ipSearch.value))
        {
            GameSystem.Instance.NetworkProxy.SreachFriend(_ipSearch.value);
        }
    }

    private void BtnCloseSearchWindow_Click(GameObject go)
    {
        _searchWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the search window in a reset state: both result panels hidden, input emptied and add
    /// button hidden.
    /// </summary>
    private void BtnSearchFriend_Click(GameObject go)
    {
        _resultFalse.gameObject.SetActive(false);
        _resultTrue.gameObject.SetActive(false);
        _ipSearch.value = string.Empty;
        _searchWindow.gameObject.SetActive(true);

        _btnAddFriend.gameObject.SetActive(false);
    }

    #region 列表更新

    /// <summary>
    /// 更新好友列表
    /// </summary>
    private void updateFriendsList()
    {
        // Refreshes the new-application marker, then clears the grid and makes one row per friend.
        showOrHideApplyNewMessage();

        _gridFriendsList.ClearChilddren();

        List<PlayerModel> friends = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendsList;
        if (friends.Count > 0)
        {
            // The row prefab is fetched once through GetGameParam and instantiated for each entry.
            var friendsListItem = transform.GetGameParam("FriendListItem");
            foreach (var friend in friends)
            {
                var goFriends = (GameObject)Instantiate(friendsListItem);
                // Assigning the parent keeps the world transform, so local position, scale and
                // rotation are reset to place the row at the grid's origin before layout.
                goFriends.transform.parent = _gridFriendsList.transform;
                goFriends.transform.localPosition = Vector3.zero;
                goFriends.transform.localScale = Vector3.one;
                goFriends.transform.rotation = Quaternion.identity;

                // Player and ItemState must be set before InitData, which reads both.
                FriendListItem item = goFriends.AddComponent<FriendListItem>();
                item.Player = friend;
                item.ItemState = FriendListItem.ItemStateType.FriendList;
                item.InitData();
            }
        }
        // Runs on every path, including an empty list. Reposition and scroll reset come after the
        // rows are added, so the layout covers them.
        WaitLoadingTask.EndLoading();
        _gridFriendsList.BeginReposition();
        _scrollFriendsList.BeginResetUIScrollViewPosition();
    }

    private void updateShieldList()
    {
        // Same rebuild as updateFriendsList, using the FriendShieldList source and ItemState
        // ShieldList.
        _gridShieldFriendList.ClearChilddren();

        List<PlayerModel> friends = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendShieldList;
        if (friends.Count > 0)
        {
            var friendsListItem = transform.GetGameParam("FriendListItem");

            foreach (var friend in friends)
            {
                var goFriends = (GameObject)Instantiate(friendsListItem);
                goFriends.transform.parent = _gridShieldFriendList.transform;
                goFriends.transform.localPosition = Vector3.zero;
                goFriends.transform.localScale = Vector3.one;
                goFriends.transform.rotation = Quaternion.identity;

                FriendListItem item = goFriends.AddComponent<FriendListItem>();
                item.Player = friend;
                item.ItemState = FriendListItem.ItemStateType.ShieldList;
                item.InitData();
            }
        }
        WaitLoadingTask.EndLoading();
        _gridShieldFriendList.BeginReposition();
        _scrollShieldFriendList.BeginResetUIScrollViewPosition();
    }

    /// <summary>
    /// 更新好友申请列表
    /// </summary>
    private void updateApplyList()
    {
        showOrHideApplyNewMessage();

        _gridApplyFriendsList.ClearChilddren();

        // When there are no applications, NewFriendsMessage is also set to 0 and the grid is left
        // empty.
        List<PlayerModel> friends = GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendApplyList;
        if (friends.Count > 0)
        {
            var friendsListItem = transform.GetGameParam("FriendListItem");

            foreach (var friend in friends)
            {
                var goFriends = (GameObject)Instantiate(friendsListItem);
                goFriends.transform.parent = _gridApplyFriendsList.transform;
                goFriends.transform.localPosition = Vector3.zero;
                goFriends.transform.localScale = Vector3.one;
                goFriends.transform.rotation = Quaternion.identity;

                FriendListItem item = goFriends.AddComponent<FriendListItem>();
                item.Player = friend;
                item.ItemState = FriendListItem.ItemStateType.ApplyList;
                item.InitData();
            }
        }
        else GameSystem.Instance.PlayerInfo.NewFriendsMessage = 0;//直接顶掉小红点
        WaitLoadingTask.EndLoading();
        _gridApplyFriendsList.BeginReposition();
        _scrollApplyFriendsList.BeginResetUIScrollViewPosition();
    }
    #endregion

    /// <summary>
    /// 好友列表按钮点击事件
    /// </summary>
    private void showFriendsList(GameObject go)
    {
        // Acts only when the toggle is on after the click and another tab was built. Clicking
        // Friends while CurrentList is ApplyList rebuilds the friends list; clicking it again does
        // nothing.
        if (_btnFriendsList.value)
        {
            if (CurrentList != FriendListState.FriendsList)
            {
                CurrentList = FriendListState.FriendsList;
                updateFriendsList();
            }
        }
    }

    /// <summary>
    /// 屏蔽列表按钮点击事件
    /// </summary>
    private void showShieldList(GameObject go)
    {
        // Same rule for the blocked tab.
        if (_btnShieldFriend.value)
        {
            if (CurrentList != FriendListState.ShieldList)
            {
                CurrentList = FriendListState.ShieldList;
                updateShieldList();
            }
        }
    }

    /// <summary>
    /// 好友申请按钮点击事件
    /// </summary>
    private void showApplyFriendsList(GameObject go)
    {
        // Same rule for the apply tab.
        if (_btnApplyList.value)
        {
            if (CurrentList != FriendListState.ApplyList)
            {
                CurrentList = FriendListState.ApplyList;
                updateApplyList();
            }
        }
    }

    #region 接收信息处理

    /// <summary>
    /// 接收查询处理
    /// </summary>
    /// <param name="playerList"></param>
    public void OnReviceSearchResult(List<PlayerModel> playerList)
    {
        // An empty result shows the not-found tip and hides both the result panel and the add
        // button.
        if (playerList.Count <= 0)
        {
            _resultFalse.gameObject.SetActive(true);
            _resultTrue.gameObject.SetActive(false);
            _btnAddFriend.gameObject.SetActive(false);
        }
        else
        {
            // Only the first match is used. For example, a player at level 12 shows as "LV.12",
            // and its UID is kept for BtnAddFriend_Click.
            _currentSearchUID = playerList[0].UID;
            _lblResultName.text = playerList[0].PlayerName;
            _lblResultLevel.text = "LV." + playerList[0].PlayerLevel;

            _resultFalse.gameObject.SetActive(false);
            _resultTrue.gameObject.SetActive(true);
            _btnAddFriend.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 接收添加好友处理
    /// </summary>
    /// <param name="isSuccess"></param>
    public void OnReviceAddFriendResult(bool isSuccess)
    {
        // Success shows a message dialog; failure is only logged, with no notice shown on screen.
        if (isSuccess)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message11".Translate(), DialogButtons.OK);
        }
        else Logger.Log("好友申请发送失败");
    }
    #endregion

    private void showOrHideApplyNewMessage()
    {
        // The marker is visible exactly when the apply list is non-empty: 3 entries show it, 0
        // hide it.
        _spriteNewApply.gameObject.SetActive(GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendApplyList.Count > 0);
    }
}
