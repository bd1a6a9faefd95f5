/*
 * Runs the waiting screen a team sees while the server looks for a match. OnInitMenu looks up the
 * widgets and attaches a small chat window. OnNavigatedTo clears the previous match's rows, hides
 * the main menu, shows the cancel button only to the team leader and calls beginMatching; that
 * switches the game state to Matching and starts a coroutine showing the seconds elapsed since
 * _matchTime. Server updates arrive in OnReceiveMatchingUsersInfo, which rebuilds the grid when
 * the set of tank groups changes and otherwise rewrites only the counts. Cancelling sends
 * CancelMatch for RoomID, and OnCancelMatch returns to the main menu; leaving the screen restores
 * the Lobby state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

public class TeamMatchingController : LobbyMenuBase
{
    private UILabel _lblMatchTime;
    private UIButton _btnCancelMatching;
    private UILabel _lblGameTips;
    private UIGrid _gridMatching;
    private UIScrollView _scrollMatching;
    private MatchingSmallChatController _smallChatWindow;
    /// <summary>
    /// Read in OnNavigatedTo, so it must be set before navigating here.
    /// </summary>
    private bool _isTeamLeader;
    /// <summary>
    /// Keeps matchingCountdown looping; in this class the loop is ended by StopAllCoroutines in
    /// OnCancelMatch.
    /// </summary>
    private bool isMatching;
    private List<TeamUserItem> _teamUserItemList;
    private Int32 _roomID;
    private MatchModeInfo _matchModeInfo;
    /// <summary>
    /// Start of the wait, subtracted from server time on every countdown tick; the default value
    /// stays in use unless something assigns this public field before navigation.
    /// </summary>
    public DateTime _matchTime = new DateTime(1970, 1, 1, 1, 1, 1);
    private List<MatchingUserInfo> _matchingUserList;

    public bool IsTeamLeader
    {
        get { return _isTeamLeader; }
        set { _isTeamLeader = value; }
    }

    public List<TeamUserItem> TeamUserItemList
    {
        get
        {
            if (_teamUserItemList == null)
            {
                _teamUserItemList = new List<TeamUserItem>();
            }
            return _teamUserItemList;
        }
        set { _teamUserItemList = value; }
    }

    public Int32 RoomID
    {
        get { return _roomID; }
        set { _roomID = value; }
    }

    public MatchModeInfo MatchModeInfo
    {
        get { return _matchModeInfo; }
        set { _matchModeInfo = value; }
    }

    /// <summary>
    /// Row prefab looked up by the key MatchingUserItem; one instance is created per tank group on
    /// each rebuild.
    /// </summary>
    public UnityEngine.Object MatchingUserGo
    {
        get { return transform.GetGameParam("MatchingUserItem"); }
    }

    /// <summary>
    /// Holds the latest update sorted for display, so index i matches the i-th grid child built in
    /// the last rebuild; there is no setter, so the list object itself is never replaced.
    /// </summary>
    public List<MatchingUserInfo> MatchingUserList
    {
        get
        {
            if (_matchingUserList == null)
            {
                _matchingUserList = new List<MatchingUserInfo>();
            }
            return _matchingUserList;
        }
    }

    /// <summary>
    /// One-shot hook: OnNavigatedTo invokes it once after matching starts and then clears it.
    /// </summary>
    public Action OnGuideEnterBattle;

    public override void OnInitMenu()
    {
        _lblMatchTime = transform.Find("Window/UsedTime/lblTime").GetComponent<UILabel>();
        // Placeholder until the first countdown tick overwrites it.
        _lblMatchTime.text = "1";
        _btnCancelMatching = transform.Find("Window/BtnCancelMatching").GetComponent<UIButton>();
        _lblGameTips = transform.FindChild("Window/LabelGameTips").GetComponent<UILabel>();
        _btnCancelMatching.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _gridMatching = transform.Find("Window/MatchingUserInfo/ScrollView/Grid").GetComponent<UIGrid>();
        _scrollMatching = transform.Find("Window/MatchingUserInfo/ScrollView").GetComponent<UIScrollView>();
        _smallChatWindow = transform.Find("ChatWindow").gameObject.AddComponent<MatchingSmallChatController>();
        _smallChatWindow.Init();
        // The base call comes after all lookups, so the widgets exist before base initialisation
        // runs.
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // Clears the tank rows and groups left from a previous match before the first server
        // update comes in.
        _gridMatching.ClearChilddren();
        // With the list empty, the first update finds every tank group new, so isGridRePosition
        // returns true and the grid is fully built.
        MatchingUserList.Clear();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(false);
        if (IsTeamLeader)
        {
            _btnCancelMatching.gameObject.SetActive(true);
            // Set replaces earlier handlers, so returning to this screen does not stack cancel
            // callbacks.
            _btnCancelMatching.onClick.Set(cancelMatching);
        }
        else
        {
            _btnCancelMatching.gameObject.SetActive(false);
        }
        GameSystem.Instance.GameLoadingManager.ShowLoadingRandomTip(_lblGameTips);
        // Must run before any update is accepted, since OnReceiveMatchingUsersInfo and
        // cancelMatching both act only in the Matching state.
        beginMatching();
        //引导进入战场
        if (OnGuideEnterBattle != null)
        {
            OnGuideEnterBattle();
            OnGuideEnterBattle = null;
        }
    }

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        // Leaving resets the state to Lobby, so late matching updates and cancel clicks are
        // ignored from then on.
        GameSystem.Instance.CurrentGameState = GameState.Lobby;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        base.OnNavigatingFrom(onComplete);
    }

    /// <summary>
    /// 取消挑战
    /// </summary>
    private void cancelMatching()
    {
        // A cancel only counts while matching; the loading overlay stays up until OnCancelMatch
        // receives the server reply.
        if (GameSystem.Instance.CurrentGameState == GameState.Matching)
        {
            WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.CancelMatch(RoomID);
        }
    }

    /// <summary>
    /// 开始匹配
    /// </summary>
    private void beginMatching()
    {
        GameSystem.Instance.CurrentGameState = GameState.Matching;
        // A missing button, by the Unity object test, skips the countdown even though the state is
        // already Matching.
        if (_btnCancelMatching)
        {
            _btnCancelMatching.transform.parent.gameObject.SetActive(true);
            isMatching = true;
            StartCoroutine(matchingCountdown(_matchTime));
        }
    }

    /// <summary>
    /// 匹配倒计时
    /// </summary>
    private IEnumerator matchingCountdown(DateTime beginTime)
    {
        while (isMatching)
        {
            // Elapsed seconds are truncated and then offset by one: 12.5 s after beginTime gives
            // 12 + 1 = 13, so the display starts at 1.
            _lblMatchTime.text = ((int)(GameSystem.Instance.SyncTimeManager.ServerTimeNow - beginTime).TotalSeconds + 1).ToString();
            // Refreshing every 0.3 s keeps the whole-second display from lagging noticeably.
            yield return new UnityEngine.WaitForSeconds(0.3f);
        }
        yield return null;
    }

    /// <summary>
    /// 取消挑战回调
    /// </summary>
    public void OnCancelMatch(bool IsCancel, Int32 roomID)
    {
        // The overlay is closed on every reply, including refusals and replies for another room.
        WaitLoadingTask.EndLoading();
        // Only a confirmed cancel for this room leaves the screen; otherwise the wait continues.
        if (IsCancel && RoomID == roomID)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.SetActive(true);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
            // Ends the matchingCountdown loop.
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// 初始化匹配玩家信息
    /// </summary>
    /// <param name="matchingUsersList"></param>
    public void OnReceiveMatchingUsersInfo(List<MatchingUserInfo> matchingUsersList)
    {
        // Updates outside the Matching state, for example after leaving, are dropped.
        if (GameSystem.Instance.CurrentGameState == GameState.Matching)
        {
            // A full rebuild is needed only when tank groups appear or vanish; a change in counts
            // alone takes the cheaper branch below.
            if (isGridRePosition(matchingUsersList))
            {
                _gridMatching.ClearChilddren();
                initMatchingUsersList(matchingUsersList);
                // Sorts by descending tank_sequence: y is compared with x, so a group with
                // sequence 5 is listed before one with 3.
                MatchingUserList.SortByCustom(
                      (x, y) => getTankSequenceByGroup(y.TankGroup).CompareTo(getTankSequenceByGroup(x.TankGroup))
                    );

                for (int i = 0; i < MatchingUserList.Count; i++)
                {
                    MatchingUserInfo matchingUserInfo = MatchingUserList[i];
                    // Each row is parented to the grid and its local transform reset, so it lays
                    // out at the grid's own scale.
                    GameObject go = Instantiate(MatchingUserGo) as GameObject;
                    go.transform.parent = _gridMatching.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    go.transform.Find("LblTankName").GetComponent<UILabel>().text = GetTankNameByGroup(matchingUserInfo.TankGroup);
                    go.transform.Find("LblTankNum").GetComponent<UILabel>().text = matchingUserInfo.TankNum.ToString();
                    // The thumbnail is filled in later by callback and may arrive after the grid
                    // has repositioned; a group with no template never gets one.
                    GetTankThumbnailByGroup(matchingUserInfo.TankGroup, texture =>
                    {
                        go.transform.Find("TankTexture").GetComponent<UITexture>().mainTexture = texture;
                    });
                }

                // Resets the scroll view once the grid has repositioned the new rows.
                _gridMatching.BeginReposition(() => 
                {
                    _scrollMatching.ResetPosition();
                });
            }
            else
            {
                // The group set is unchanged, so the list is replaced and sorted with the same
                // comparison; index i then lines up with grid child i and only the count label is
                // rewritten.
                initMatchingUsersList(matchingUsersList);
                MatchingUserList.SortByCustom(
                     (x, y) => getTankSequenceByGroup(y.TankGroup).CompareTo(getTankSequenceByGroup(x.TankGroup))
                    );

                for (int i = 0; i < MatchingUserList.Count; i++)
                {
                    MatchingUserInfo matchingUserInfo = MatchingUserList[i];
                    Logger.Log("修改了： " + matchingUserInfo.TankGroup);
                    Transform item = _gridMatching.GetChild(i);
                    item.Find("LblTankNum").GetComponent<UILabel>().text = matchingUserInfo.TankNum.ToString();
                }
            }
        }
    }

    /// <summary>
    /// 判断0匹配界面是否需要重新排序，主要是增减坦克时，需要重新排序
    /// </summary>
    /// <param name="matchingUsersList"></param>
    /// <returns></returns>
    private bool isGridRePosition(List<MatchingUserInfo> matchingUsersList)
    {
        // Compares the two sets of tank groups in both directions and ignores counts. Example: old
        // {10, 20} and new {10, 20, 30} gives true, while old {10, 20} and new {20, 10} with other
        // counts gives false.
        bool isRePosition = false;
        for (int i = 0; i < matchingUsersList.Count; i++)
        {
            MatchingUserInfo matchingUserItem = matchingUsersList[i];
            if (!MatchingUserList.Exists(p => p.TankGroup == matchingUserItem.TankGroup))
            {
                Logger.Log("增加了: " + matchingUserItem.TankGroup);
                isRePosition = true;
            }
        }
        for (int i = 0; i < MatchingUserList.Count; i++)
        {
            MatchingUserInfo matchingUserItem = MatchingUserList[i];
            if (!matchingUsersList.Exists(p => p.TankGroup == matchingUserItem.TankGroup))
            {
                Logger.Log("减少了: " + matchingUserItem.TankGroup);
                isRePosition = true;
            }
        }
        return isRePosition;
    }

    /// <summary>
    /// 初始化用户列表
    /// </summary>
    /// <param name="matchingUsersList"></param>
    private void initMatchingUsersList(List<MatchingUserInfo> matchingUsersList)
    {
        // Copies the entries into the controller's own list, so sorting it later does not reorder
        // the caller's list.
        MatchingUserList.Clear();
        for (int i = 0; i < matchingUsersList.Count; i++)
        {
            MatchingUserList.Add(matchingUsersList[i]);
        }
    }

    /// <summary>
    /// 通过坦克组获取坦克序号
    /// </summary>
    /// <param name="tankGroup"></param>
    /// <returns></returns>
    private int getTankSequenceByGroup(int tankGroup)
    {
        // Stays 0 when either template lookup fails, so unknown groups sort as sequence 0.
        int sequence = 0;
        t_tank_base_templete tankBaseTemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.tank_group == tankGroup);
        if (tankBaseTemplete != null)
        {
            // A tank group maps to a base template, whose id is matched against res_id in the
            // player tank templates.
            t_player_tank_templete tankModel = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.res_id == tankBaseTemplete.id);
            if (tankModel != null)
            {
                sequence = tankModel.tank_sequence;
            }
        }
        else
        {
            Logger.LogError("tankBaseTemplete 中找不到" + tankGroup + "的坦克");
        }
        return sequence;
    }

    /// <summary>
    /// 通过坦克组获取坦克名字
    /// </summary>
    /// <param name="tankGroup"></param>
    /// <returns></returns>
    private string GetTankNameByGroup(int tankGroup)
    {
        // An unknown group yields an empty name and logs an error.
        string tankName = string.Empty;
        t_tank_base_templete tankBaseTemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.tank_group == tankGroup);
        if (tankBaseTemplete != null)
        {
            tankName = tankBaseTemplete.name.Translate();
        }
        else
        {
            Logger.LogError("tankBaseTemplete 中找不到" + tankGroup + "的坦克");
        }
        return tankName;
    }

    /// <summary>
    /// 通过坦克组获取坦克头像
    /// </summary>
    /// <param name="tankGroup"></param>
    public void GetTankThumbnailByGroup(int tankGroup, Action<Texture2D> onComplate)
    {
        t_tank_base_templete tankBaseTemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.tank_group == tankGroup);
        if (tankBaseTemplete == null)
        {
            // Returns without calling onComplate when either template is missing, so the caller's
            // texture is never set.
            return;
        }
        t_player_tank_templete tankModel = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.res_id == tankBaseTemplete.id);
        if (tankModel != null)
        {
            GameSystem.Instance.PlayerInfo.LoadTankIconTexture(tankModel.id, (isSucceed, tankIconTexture) => 
            {
                // The texture is forwarded without checking isSucceed.
                onComplate.Execute(tankIconTexture);
            }, false);
        }
    }
}

/// <summary>
/// One display row: a tank group and the number shown as its count.
/// </summary>
public class MatchingUserInfo
{
    private int _tankGroup;
    private int _tankNum;

    public int TankGroup
    {
        get { return _tankGroup; }
        set { _tankGroup = value; }
    }

    public int TankNum
    {
        get { return _tankNum; }
        set { _tankNum = value; }
    }
}
