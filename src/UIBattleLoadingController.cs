/*
 * Runs the pre-battle loading screen. Init finds the NGUI nodes, sets the mode title and
 * description, starts the countdown and fills the slot layout for the current match mode with
 * PlayerLoadingItem components. After a delay, begionLoading hands the progress bar to the global
 * loading controller and runs the init callback. Each Update refreshes the countdown, sends the
 * local player's progress to the server at most every half second, mirrors it into the local
 * player's item and ticks every item. Other players' progress arrives through a registered
 * callback, and OnCurrentUserLoadFinished sends the one completion message.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIBattleLoadingController : MonoBehaviour
{
    /// <summary>
    /// _defendGloryWindow is hidden in Init and _guardWindow is shown for GuardGlory; both are
    /// looked up from the same path.
    /// </summary>
    Transform _hunZhanWindow;
    Transform _defendGloryWindow;
    Transform _guardWindow;
    Transform _vsWindow;

    /// <summary>
    /// 加载进度条
    /// </summary>
    UIProgressBar _loadingProgress;
    UILabel _loadingProgressDescription;
    UILabel _lblCountdownTime;
    UILabel _lblModelTitle;
    UILabel _lblModelDescription;
    /// <summary>
    /// 缩略图区域
    /// </summary>
    UITexture _thumbnailArea;

    Transform _hunZhanGrid;
    Transform _vsBenFangList;
    Transform _vsDiFangList;
    Animation _vsAnimation;

    /// <summary>
    /// Must be a non-null list before Init, because the init methods Add one item to it for each
    /// slot they fill.
    /// </summary>
    public List<PlayerLoadingItem> PlayerLoadingList { get { return _playerLoadingList; } set { _playerLoadingList = value; } }
    List<PlayerLoadingItem> _playerLoadingList;

    /// <summary>
    /// The matched roster that must be assigned before Init. Its count must not exceed the slot
    /// children of the chosen layout, or GetChild throws.
    /// </summary>
    public List<TeamMatchedUserItem> TeamMatchedUserItemList { get { return _teamMatchedUserItemList; } set { _teamMatchedUserItemList = value; } }
    List<TeamMatchedUserItem> _teamMatchedUserItemList;

    public int RoomID { get { return _roomID; } set { _roomID = value; } }
    int _roomID;

    /// <summary>
    /// showMapInfo reads this during Init, so it must be set before Init is called.
    /// </summary>
    public int MapID { get { return _mapID; } set { _mapID = value; } }
    int _mapID;

    /// <summary>
    /// A local wall-clock deadline of now plus the "loading_time" game parameter in seconds; a
    /// value of 30 ends the countdown 30 s after Init.
    /// </summary>
    DateTime _loadTime;

    /// <summary>
    /// Latched true by the first report that sees a full bar. After that, reports stop and the
    /// local item stays pinned at 1.
    /// </summary>
    bool _loadingIsMaxValue;
    /// <summary>
    /// Server time of the last progress report. It starts at DateTime's default minimum, so the
    /// first eligible frame reports at once.
    /// </summary>
    DateTime _perRequestTime;

    Action _onPlayerInitComplete;

    /// <summary>
    /// Ensures CompleteLoadBattle is sent only once, even if completion is signalled again.
    /// </summary>
    bool _isCompleteLoadBattle = false;


    /// <summary>
    /// Entry point, called once after PlayerLoadingList, TeamMatchedUserItemList and MapID are set.
    /// The callback runs later from begionLoading, not inside Init.
    /// </summary>
    public void Init(Action onPlayerInitComplete)
    {
        _onPlayerInitComplete = onPlayerInitComplete;

        _hunZhanWindow = transform.Find("Camera/MatchMode/Window/HunZhanMode");
        _defendGloryWindow = transform.Find("Camera/MatchMode/Window/GuardGloryMode");
        _guardWindow = transform.Find("Camera/MatchMode/Window/GuardGloryMode");
        _vsWindow = transform.Find("Camera/MatchMode/Window/VS");

        _loadingProgress = transform.Find("Camera/MatchMode/Window/Progress/UILoadingProgress").GetComponent<UIProgressBar>();
        _loadingProgressDescription = _loadingProgress.transform.Find("LabelPercent").GetComponent<UILabel>();

        _lblCountdownTime = transform.Find("Camera/MatchMode/Window/CountDown/LableRemainTime").GetComponent<UILabel>();
        Transform background = transform.Find("Camera/MatchMode/Mask");
        // Gives the full-screen mask a 2D collider and sizes it to the texture through NGUI's
        // autoResizeBoxCollider.
        background.gameObject.AddComponent<BoxCollider2D>();
        background.GetComponent<UITexture>().autoResizeBoxCollider = true;
        background.GetComponent<UITexture>().ResizeCollider();

        _lblModelTitle = transform.Find("Camera/MatchMode/Window/LableModeTitle").GetComponent<UILabel>();
        _lblModelDescription = transform.Find("Camera/MatchMode/Window/TaskDes/LableTaskDes").GetComponent<UILabel>();
        _thumbnailArea= transform.Find("Camera/MatchMode/Window/TextureThums").GetComponent<UITexture>();

        ///当前只有魂站会使用到，
        _hunZhanGrid = _hunZhanWindow.Find("Grid");
        _loadingProgress.value = 0;

        // All mode windows start hidden; initPlayerList turns on the one the current mode uses.
        _hunZhanWindow.gameObject.SetActive(false);
        _vsWindow.gameObject.SetActive(false);
        _defendGloryWindow.gameObject.SetActive(false);

        // Removing the NGUI UIGrid means that turning slot children on and off does not re-run
        // grid layout.
        UnityEngine.Object.Destroy(_hunZhanGrid.GetComponent<UIGrid>());

        // initData fills the slots and may schedule begionLoading; showMapInfo then starts the
        // asynchronous thumbnail load.
        initData();
        showMapInfo();
    }

    private void initData()
    {
        getModelTitleOrDescription();

        int toatlLoadingTime = GameSystem.Instance.ResourseManager.GetGameParamIntValue("loading_time");
        _loadTime = DateTime.Now.AddSeconds(toatlLoadingTime);
        initPlayerList();

        // Routes server-pushed progress for any player to OnReceivePlayerLoadingComplate.
        GameSystem.Instance.PlayerInfo.ReceivePlayerLoadingComplateCallBack = OnReceivePlayerLoadingComplate;
    }

    private void getModelTitleOrDescription()
    {
        // Modes not listed here leave the title and description labels as authored.
        switch (GameSystem.Instance.CurGameLevelInfo.MatchMode)
        {
            case MatchMode.GetFlagMatch:
                _lblModelTitle.text = "Mode_ZhanQi".Translate();
                _lblModelDescription.text = "Label_TaskDuoQiModel".Translate();
                break;
            case MatchMode.HunZhanMatch:
                _lblModelTitle.text = "Mode_HunZhan".Translate();
                _lblModelDescription.text = "Label_TaskHunZhanModel".Translate();
                break;
            case MatchMode.ZaoYuMatch:
                _lblModelTitle.text = "Mode_ShaLu".Translate();
                // Replaces the #killcount# placeholder with the "killcount" game parameter as a
                // string.
                _lblModelDescription.text = "Label_TaskShaLuModel".Translate().Replace("#killcount#", GameSystem.Instance.ResourseManager.GetGameParamStringValue("killcount"));
                break;
            case MatchMode.VirtualNewMatch:
                _lblModelTitle.text = "Mode_XinShou".Translate();
                _lblModelDescription.text = "Label_TaskGoal".Translate();
                break;
            case MatchMode.TianTiMatch:
                _lblModelTitle.text = "Mode_TianTi".Translate();
                _lblModelDescription.text = "Label_TaskTianTiModel".Translate();
                break;
            case MatchMode.GuardGlory:
                _lblModelTitle.text = "SimpleGuardGlory".Translate();
                // Moves the description 60 units right on x, for GuardGlory only. Since Init runs
                // once, the shift is applied once.
                _lblModelDescription.transform.localPosition = new Vector3(_lblModelDescription.transform.localPosition.x + 60, _lblModelDescription.transform.localPosition.y, _lblModelDescription.transform.localPosition.z);
                _lblModelDescription.text = "Label_TaskGloryModel".Translate();
                break;
        }
    }

    public void DestroySelf()
    {
        destroy(transform);
    }

    /// <summary>
    /// Depth-first: children are handled before their parent. Each node's UITexture and UISprite
    /// components are processed, and then its GameObject is destroyed, which Unity defers to the
    /// end of the frame.
    /// </summary>
    void destroy(Transform trans)
    {
        if (trans != null)
        {
            foreach (Transform item in trans)
            {
                destroy(item);
            }

            UIBasicSprite[] uiBasicSpritArr = trans.GetComponents<UIBasicSprite>();
            if (uiBasicSpritArr != null && uiBasicSpritArr.Length > 0)
            {
                for (int i = 0; i < uiBasicSpritArr.Length; i++)
                {
                    UIBasicSprite temp = uiBasicSpritArr[i];
                    if (temp is UITexture)
                    {
                        temp.mainTexture = null;
                        UnityEngine.Object.Destroy(temp.mainTexture);
                        temp = null;
                    }
                    else if (temp is UISprite)
                    {
                        UnityEngine.Object.Destroy(temp);
                        temp = null;
                    }
                }
            }
            UnityEngine.Object.Destroy(trans.gameObject);
        }
    }


    /// <summary>
    /// Finds the map template whose id equals MapID. The thumbnail loads asynchronously, while the
    /// map name and a random tip are set at once without waiting for it.
    /// </summary>
    public void showMapInfo()
    {
        var mapTemplate = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == MapID);

        if (mapTemplate != null)
        {
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(mapTemplate.map_thums, null, (isSuccess, mapThums) => {
                if(isSuccess) {
                    _thumbnailArea.mainTexture = mapThums as Texture2D;

                    // On success, the bundle is released through UnloadAssetbundleAsFalse, using
                    // the resource path looked up by the same thumbnail name.
                    var renItem = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(mapTemplate.map_thums); 
                    GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadAssetbundleAsFalse(renItem.ResoursePath);
                }
                else {
                    Logger.LogError("load map_thums faild:" + mapTemplate.map_thums);
                }
            }, true);

            _thumbnailArea.transform.Find("LableMapName").GetComponent<UILabel>().text = mapTemplate.map_name.Translate();
            GameSystem.Instance.GameLoadingManager.ShowLoadingRandomTip(_loadingProgress.transform.Find("LableTips").GetComponent<UILabel>());
        }
        else
        {
            Logger.LogError("could not get map template!");
        }
    }

    /// <summary>
    /// GetFlag, ZaoYu and VirtualNew share the two-sided team layout. A mode not listed creates no
    /// items and never schedules begionLoading, so the init callback never fires.
    /// </summary>
    private void initPlayerList()
    {
        switch (GameSystem.Instance.CurGameLevelInfo.MatchMode)
        {
            case MatchMode.GetFlagMatch:
            case MatchMode.ZaoYuMatch:
            case MatchMode.VirtualNewMatch:
                initTeamBattlePlayerList();
                break;
            case MatchMode.HunZhanMatch:
                initPersonalShaLuPlayerList();
                break;
            case MatchMode.TianTiMatch:
                initTianTiBattlePlayerList();
                break;
            case MatchMode.GuardGlory:
                initGuardGloryPlayerList();
                break;
        }
    }

    /// <summary>
    /// The same two-sided layout as the team battle, without the reduced view for the newbie guide.
    /// </summary>
    private void initTianTiBattlePlayerList()
    {
        _hunZhanWindow.gameObject.SetActive(false);
        _vsWindow.gameObject.SetActive(true);
        _vsAnimation = _vsWindow.GetComponent<Animation>();

        // IsSameTeam splits the roster into the local side and the opposing side, keeping the
        // roster's order within each side.
        var benFangMember = TeamMatchedUserItemList.Where(p => p.IsSameTeam).ToList();
        var diFangMember = TeamMatchedUserItemList.Where(p => !p.IsSameTeam).ToList();

        _vsBenFangList = _vsWindow.Find("Benfang/List");
        _vsDiFangList = _vsWindow.Find("Difang/List");

        UnityEngine.Object.Destroy(_vsBenFangList.GetComponent<UIGrid>());
        UnityEngine.Object.Destroy(_vsDiFangList.GetComponent<UIGrid>());

        // Every slot is hidden first; then slot i is shown for member i of each side, so unused
        // slots stay hidden.
        setVSListInVisible();

        for (int i = 0; i < benFangMember.Count; i++)
        {
            _vsBenFangList.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem playerLoadingItem = _vsBenFangList.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = benFangMember[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }

        for (int i = 0; i < diFangMember.Count; i++)
        {
            _vsDiFangList.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem playerLoadingItem = _vsDiFangList.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = diFangMember[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }

        // Waits one and a half times the VS clip length; a 2 s clip delays loading by 3 s.
        // begionLoading is called by name, so renaming it breaks these Invoke calls.
        Invoke("begionLoading", _vsAnimation.clip.length + _vsAnimation.clip.length / 2);
    }

    private void initTeamBattlePlayerList()
    {
        _hunZhanWindow.gameObject.SetActive(false);
        _vsWindow.gameObject.SetActive(true);
        _vsAnimation = _vsWindow.GetComponent<Animation>();

        var benFangMember = TeamMatchedUserItemList.Where(p => p.IsSameTeam).ToList();
        var diFangMember = TeamMatchedUserItemList.Where(p => !p.IsSameTeam).ToList();

        _vsBenFangList = _vsWindow.Find("Benfang/List");
        _vsDiFangList = _vsWindow.Find("Difang/List");

        UnityEngine.Object.Destroy(_vsBenFangList.GetComponent<UIGrid>());
        UnityEngine.Object.Destroy(_vsDiFangList.GetComponent<UIGrid>());

        setVSListInVisible();

        for (int i = 0; i < benFangMember.Count; i++)
        {
            _vsBenFangList.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem playerLoadingItem = _vsBenFangList.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = benFangMember[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }

        for (int i = 0; i < diFangMember.Count; i++)
        {
            _vsDiFangList.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem  playerLoadingItem = _vsDiFangList.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = diFangMember[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }

        ///新手战斗或者练习战斗时玩家加载界面内只能看到自己的战队信息.
        if (isNoviceOrCombat())
        {
            for (int i = 1; i < _vsDiFangList.transform.childCount; i++)
            {
                _vsDiFangList.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 1; i < _vsBenFangList.transform.childCount; i++)
            {
                _vsBenFangList.GetChild(i).gameObject.SetActive(false);
            }
        }

        Invoke("begionLoading", _vsAnimation.clip.length + _vsAnimation.clip.length / 2);
    }

    /// <summary>
    /// Puts every user in one grid with no team split; loading starts after a fixed 1 s.
    /// </summary>
    private void initPersonalShaLuPlayerList()
    {
        _hunZhanWindow.gameObject.SetActive(true);
        _vsWindow.gameObject.SetActive(false);
        for (int i = 0; i < _hunZhanGrid.childCount; i++)
        {
            _hunZhanGrid.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < TeamMatchedUserItemList.Count; i++)
        {
            _hunZhanGrid.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem playerLoadingItem = _hunZhanGrid.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = TeamMatchedUserItemList[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }
        Invoke("begionLoading", 1);
    }

    /// <summary>
    /// The same single-grid fill as the HunZhan layout, but in the guard window's own grid.
    /// </summary>
    private void initGuardGloryPlayerList()
    {
        _guardWindow.gameObject.SetActive(true);
        _vsWindow.gameObject.SetActive(false);
        _hunZhanWindow.gameObject.SetActive(false);
        Transform _guardGrid = _guardWindow.Find("Grid");
        for (int i = 0; i < _guardGrid.childCount; i++)
        {
            _guardGrid.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < TeamMatchedUserItemList.Count; i++)
        {
            _guardGrid.GetChild(i).gameObject.SetActive(true);
            PlayerLoadingItem playerLoadingItem = _guardGrid.GetChild(i).gameObject.AddComponent<PlayerLoadingItem>();
            playerLoadingItem.TeamMatchUser = TeamMatchedUserItemList[i];
            playerLoadingItem.InitData();
            PlayerLoadingList.Add(playerLoadingItem);
        }
        Invoke("begionLoading", 1);
    }

    /// <summary>
    /// Hands this screen's bar to the global loading controller, so whatever drives that controller
    /// fills it. The init callback is deferred to the end of the frame.
    /// </summary>
    private void begionLoading()
    {
        GameSystem.Instance.UIController.UILoadingController.UIProgressBar = _loadingProgress;
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(()=> _onPlayerInitComplete.Execute());
    }

    void Update()
    {
        loadBattleCountDown();
        // No progress is reported to the server during the newbie guide or battle teaching, so the
        // latch is never set then and the local item simply mirrors the bar.
        if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            // Throttled by server time: with a report at T, a frame at T+0.3 s is skipped and one
            // at T+0.6 s sends.
            if ((GameSystem.Instance.SyncTimeManager.ServerTimeNow - _perRequestTime).TotalSeconds > 0.5 && _loadingIsMaxValue == false)
            {
                // The latch is set before sending, so the report that sees a full bar still goes
                // out with 100, and later frames stop reporting.
                if (_loadingProgress.value >= 1)
                {
                    _loadingIsMaxValue = true;
                }
                _perRequestTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                // The byte percentage truncates: a value of 0.576 is sent as 57.
                GameSystem.Instance.NetworkProxy.CsLodingSpeed((byte)(_loadingProgress.value * 100), GameSystem.Instance.CurGameLevelInfo.BattleID);
            }
        }
        
        if (_loadingIsMaxValue)
        {
            setCurrentUserLoadingValue(1);
        }
        else
        {
            setCurrentUserLoadingValue(_loadingProgress.value);
        }

        // Ticks every item each frame, including slots hidden in the newbie guide view.
        for (int i = 0; i < PlayerLoadingList.Count; i++)
        {
            PlayerLoadingList[i].OnUpdate();
        }
    }

    /// <summary>
    /// Called when the local player has finished loading; marks their roster entry complete and
    /// tries to finish the battle load.
    /// </summary>
    public void OnCurrentUserLoadFinished()
    {
        var playerLoadingItem = PlayerLoadingList.Find(p => p.TeamMatchUser.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        playerLoadingItem.TeamMatchUser.LoadingState = PlayerLoadingState.LoadComplate;
        checkCompleteLoadBattle();
    }

    /// <summary>
    /// Proceeds only when the local player is in the list and marked complete. Any monster entries
    /// still loading are forced to full and complete, then CompleteLoadBattle is sent.
    /// </summary>
    void checkCompleteLoadBattle()
    {
        if (!_isCompleteLoadBattle)
        {
            var curUserLoadingItem = PlayerLoadingList.Find(p => p.TeamMatchUser.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
            if(curUserLoadingItem != null)
            {
                if (curUserLoadingItem.TeamMatchUser.LoadingState == PlayerLoadingState.LoadComplate)
                {
                    var _monsterLoadingItems = PlayerLoadingList.FindAll(p => p.TeamMatchUser.PlayerType == PlayerType.Monster && p.TeamMatchUser.LoadingState != PlayerLoadingState.LoadComplate);
                    for (int i = 0; i < _monsterLoadingItems.Count; i++)
                    {
                        var playerLoadItem = _monsterLoadingItems[i];
                        playerLoadItem.SetLoadingValue(1);
                        playerLoadItem.TeamMatchUser.LoadingState = PlayerLoadingState.LoadComplate;
                    }

                    // The map, room and battle IDs and the team come from CurGameLevelInfo, not
                    // from this controller's RoomID and MapID.
                    var battleUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
                    GameSystem.Instance.NetworkProxy.CompleteLoadBattle(GameSystem.Instance.CurGameLevelInfo.MapID, GameSystem.Instance.CurGameLevelInfo.RoomID, GameSystem.Instance.CurGameLevelInfo.BattleID, battleUserItem.UserTeam);

                    _isCompleteLoadBattle = true;
                }
            }
        }
    }

    /// <summary>
    /// Shows whole seconds left, truncated, so 12.8 s shows "12". After the deadline the label
    /// keeps its last value.
    /// </summary>
    void loadBattleCountDown()
    {
        if (DateTime.Now <= _loadTime)
        {
            int loadTimeShow = (int)(_loadTime - DateTime.Now).TotalSeconds;
            _lblCountdownTime.text = loadTimeShow.ToString();
        }
    }

    /// <summary>
    /// Progress pushed for another player; a uid with no item in the list is ignored.
    /// </summary>
    public void OnReceivePlayerLoadingComplate(long uid, byte loadingProgress)
    {
        var playerLoadingItem = PlayerLoadingList.Find(p => p.TeamMatchUser.UserID == uid);
        if (playerLoadingItem != null)
        {
            playerLoadingItem.LoadingComplate(loadingProgress);
        }
    }

    /// <summary>
    /// Does nothing when the local player has no item, as in layouts that created none.
    /// </summary>
    void setCurrentUserLoadingValue(float v)
    {
        PlayerLoadingItem playerLoadingItem = PlayerLoadingList.Find(p => p.TeamMatchUser.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        if (playerLoadingItem != null)
        {
            playerLoadingItem.SetLoadingValue(v);
        }
    }

    /// <summary>
    /// Hides every slot on both sides so that only filled slots are shown later.
    /// </summary>
    void setVSListInVisible()
    {
        for (int i = 0; i < _vsBenFangList.childCount; i++)
        {
            _vsBenFangList.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < _vsDiFangList.childCount; i++)
        {
            _vsDiFangList.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The same condition Update uses to skip progress reports; here it also selects the reduced
    /// team view.
    /// </summary>
    bool isNoviceOrCombat()
    {
        return GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching;
    }
}
