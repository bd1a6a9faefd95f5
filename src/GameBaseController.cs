using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component on the first scene's GameBaseManager object: builds the game's root, keeps the
/// object across scenes, runs the per-frame managers and timed tasks, and starts the game.
/// </summary>
public class GameBaseController : MonoBehaviour
{
    /// <summary>
    /// Writes each asset-loading step to the log (a tester switch).
    /// </summary>
    public static bool IsLogLoadAssetInfo;

    /// <summary>
    /// Server-state address to use instead of the configured one (set on the scene object for
    /// test servers).
    /// </summary>
    public string TestServerAddress;

    private HeartController _heartController;
    private SystemActivityMarqueeManager _systemActivityMarqueeManager;
    private ThreadTaskController _threadTaskController;
    private FrameRateController _frameRateController;
    private FeulRecoveryController _feulRecoveryController;

    /// <summary>
    /// Timed tasks of the current scene, stopped together by ClearCurrentSceneTask.
    /// </summary>
    private List<Coroutine> _sceneTasks = new List<Coroutine>();

    /// <summary>
    /// Work handed over from socket threads, run on the main thread.
    /// </summary>
    private Queue<Action> _mainThreadActions = new Queue<Action>();

    private string _pingFpsDataInfo = string.Empty;

    public HeartController HeartController
    {
        get { return _heartController; }
    }

    public SystemActivityMarqueeManager SystemActivityMarqueeManager
    {
        get { return _systemActivityMarqueeManager; }
    }

    public ThreadTaskController ThreadTaskController
    {
        get { return _threadTaskController; }
    }

    public FrameRateController FrameRateController
    {
        get { return _frameRateController; }
    }

    #region 初始化

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        GameSystem.Instance.GameBaseController = this;
        GameSystem.Instance.ExternalInteractionController = GetComponentInChildren<ExternalInteractionController>();
        GameSystem.Instance.UIController.GlobalUIWindowController = GetComponentInChildren<GlobalUIWindowController>();
        _heartController = new HeartController();
        _systemActivityMarqueeManager = new SystemActivityMarqueeManager();
        _threadTaskController = new ThreadTaskController();
        _frameRateController = new FrameRateController();
        _feulRecoveryController = new FeulRecoveryController();
    }

    void Start()
    {
        GameSystem.Instance.UserSettingManager.SetEnableLog(PlayerPrefs.GetInt("isSetEnableLog", 1) == 1);
        GameSystem.Instance.GameLoadingManager.Init();
        GameSystem.Instance.ExternalInteractionController.Init();
        GameSystem.Instance.TalkingDataInteraction.OnStart();
        _heartController.InitData();
        // The splash runs first; the platform SDK is started when it ends, and its init callback
        // starts the update check. A tester build instead starts from its server-select page,
        // which shows the login page and runs the game itself.
        MoviePlayer moviePlayer = new GameObject("MoviePlayer").AddComponent<MoviePlayer>();
        moviePlayer.OnPlayComplate = () =>
        {
            if (!GameSystem.Instance.UserSettingManager.IsShowLoginPage)
            {
                GameSystem.Instance.ExternalInteractionController.ExternalCaller.InitPlatform();
            }
        };
    }

    #endregion

    #region 帧循环

    void Update()
    {
        lock (_mainThreadActions)
        {
            while (_mainThreadActions.Count > 0)
            {
                _mainThreadActions.Dequeue().Execute();
            }
        }
        _threadTaskController.OnUpdate();
        _frameRateController.OnUpdate();
        _systemActivityMarqueeManager.OnUpdate();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            onBackKey();
        }
    }

    /// <summary>
    /// Android's back key: the top dialog goes back first, otherwise the lobby's menus do (from the
    /// first menu that is the exit notice).
    /// </summary>
    private void onBackKey()
    {
        WindowController windowController = GameSystem.Instance.UIController.GlobalUIWindowController.WindowController;
        UILobbyController lobbyController = GameSystem.Instance.UIController.LobbyController;
        if (windowController.IsCanGoBack)
        {
            windowController.GoBack();
        }
        else if (lobbyController != null && lobbyController.MainMenuController.IsCanGoBack)
        {
            lobbyController.MainMenuController.GoBack();
        }
    }

    void FixedUpdate()
    {
        GameSystem.Instance.SyncTimeManager.FixedUpdate();
        _heartController.OnFixedUpdate();
        _feulRecoveryController.OnFixedUpdate();
    }

    void OnApplicationQuit()
    {
        GameSystem.Instance.TalkingDataInteraction.OnDestory();
        GameSystem.Instance.NetworkProxy.CloseServer();
    }

    void OnGUI()
    {
        if (GameSystem.Instance.UserSettingManager.IsDebugMode)
        {
            GUI.Label(new Rect(10, 10, 300, 30), _pingFpsDataInfo);
        }
    }

    #endregion

    #region 定时任务

    /// <summary>
    /// Calls callBack once the seconds have passed.
    /// </summary>
    public void WaitCallBack(float seconds, Action callBack)
    {
        _sceneTasks.Add(StartCoroutine(waitCallBack(seconds, callBack)));
    }

    private IEnumerator waitCallBack(float seconds, Action callBack)
    {
        yield return new WaitForSeconds(seconds);
        callBack.Execute();
    }

    /// <summary>
    /// Calls callBack at the end of this frame, once the frame's changes have settled.
    /// </summary>
    public void WaitForEndOfFame(Action callBack)
    {
        _sceneTasks.Add(StartCoroutine(waitForEndOfFame(callBack)));
    }

    private IEnumerator waitForEndOfFame(Action callBack)
    {
        yield return new WaitForEndOfFrame();
        callBack.Execute();
    }

    /// <summary>
    /// Calls onStep every interval seconds with the share of duration passed (0 to 1), until the
    /// duration is over or isStop answers true.
    /// </summary>
    public void RunLoop(float interval, float duration, Action<float> onStep, Func<bool> isStop)
    {
        _sceneTasks.Add(StartCoroutine(runLoop(interval, duration, onStep, isStop)));
    }

    private IEnumerator runLoop(float interval, float duration, Action<float> onStep, Func<bool> isStop)
    {
        float passed = 0f;
        while (passed < duration && !isStop())
        {
            yield return new WaitForSeconds(interval);
            passed += interval;
            onStep.Execute(Mathf.Clamp01(passed / duration));
        }
    }

    /// <summary>
    /// Stops the timed tasks still waiting, so none of them fires into a scene being torn down.
    /// </summary>
    public void ClearCurrentSceneTask()
    {
        foreach (Coroutine task in _sceneTasks)
        {
            StopCoroutine(task);
        }
        _sceneTasks.Clear();
    }

    #endregion

    #region 游戏流程

    /// <summary>
    /// Back to the start: the connection and the player's data are dropped and the game runs its
    /// login flow again.
    /// </summary>
    public void RestartGame()
    {
        GameSystem.Instance.NetworkProxy.CloseServer();
        _heartController.Reset();
        _systemActivityMarqueeManager.Reset();
        // A guide's input lock belongs to the lobby that is left.
        UICamera.OnNotifyEvent = null;
        GameSystem.Instance.PlayerInfo = new PlayerInfo();
        GameSystem.Instance.GameLoadingManager.RunGame(true);
    }

    /// <summary>
    /// The server has sent all of the player's data after login: the lobby is loaded unless it
    /// already is (a player without a role loads it at login).
    /// </summary>
    public void OnUserBaseInfoReceiveComplate()
    {
        if (GameSystem.Instance.CurrentGameState == GameState.Login)
        {
            GameSystem.Instance.GameLoadingManager.BegionLoadGameLobbyByAttributeReceiveEnd();
        }
    }

    /// <summary>
    /// A message of the server, given as an error-code template id.
    /// </summary>
    public void OnReveiveSystemMessage(int errorCode)
    {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByErrorTemplateID(errorCode, DialogButtons.OK, dlgResult => { });
    }

    /// <summary>
    /// The battle could not be loaded in time on the server: the player goes back to the lobby.
    /// </summary>
    public void OnReceiveBattleLoadingTimeOut(int battleID)
    {
        Logger.LogError("battle loading time out:" + battleID);
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("NetWorkError".Translate(), "TiShi".Translate(), DialogButtons.OK, dlgResult =>
        {
            GameSystem.Instance.GameLoadingManager.BeginLoadGameLobbyFromBattle(false, 0f);
        });
    }

    /// <summary>
    /// Called from the socket thread when the connection broke: the player is told on the main
    /// thread and the game restarts.
    /// </summary>
    public void OnSocketReceiveError(Exception ex)
    {
        Logger.LogError("socket error:" + ex.Message);
        lock (_mainThreadActions)
        {
            _mainThreadActions.Enqueue(() =>
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("NetWorkError".Translate(), "TiShi".Translate(), DialogButtons.OK, dlgResult =>
                {
                    RestartGame();
                });
            });
        }
    }

    /// <summary>
    /// Refreshes the ping and frame-rate line shown in debug mode.
    /// </summary>
    public void UpdatePingFpsDataInfo()
    {
        _pingFpsDataInfo = string.Format("ping:{0:0}ms fps:{1:0}", _heartController.PingMillis, _frameRateController.FrameRate);
    }

    #endregion
}
