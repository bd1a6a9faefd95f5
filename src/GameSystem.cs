using NewbieGuide;

/// <summary>
/// The game's single root: holds the managers, the player's data and the current level for every
/// part of the game. The first scene's GameBaseController creates it at start-up.
/// </summary>
public class GameSystem
{
    private static GameSystem _instance;

    public static GameSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSystem();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Drops the root, so the next access builds a fresh one (a restart from the first scene).
    /// </summary>
    public static void ReleaseInstance()
    {
        _instance = null;
    }

    private GameLevelInfo _curGameLevelInfo;

    public GameSystem()
    {
        // Set first, so managers that reach GameSystem.Instance while being built find this one.
        _instance = this;
        CurrentGameState = GameState.Login;
        UIController = new UIController();
        ResourseManager = new ResourseManager();
        UserSettingManager = new UserSettingManager();
        CommonService = new CommonService();
        SyncTimeManager = new SyncTimeManager();
        TalkingDataInteraction = new TalkingDataInteraction();
        GameLoadingManager = new GameLoadingManager();
        LegionRightManager = new LegionRightManager();
        NewbieGuideManager = new NewbieGuideManager();
        NetworkProxy = new NetworkProxy();
        SoundManager = new SoundManager();
        ObjectPoolManager = new ObjectPoolManager();
        BattleCallbackLobbyManager = new BattleCallbackLobbyManager();
        PlayerInfo = new PlayerInfo();
    }

    public GameState CurrentGameState { get; set; }

    /// <summary>
    /// Whether the once-per-start setup has run; cleared each time the game (re)starts its flow.
    /// </summary>
    public bool IsInitedOnApplicationStarted { get; set; }

    public GameBaseController GameBaseController { get; set; }

    public ExternalInteractionController ExternalInteractionController { get; set; }

    public UIController UIController { get; private set; }

    public ResourseManager ResourseManager { get; private set; }

    public UserSettingManager UserSettingManager { get; private set; }

    public CommonService CommonService { get; private set; }

    public SyncTimeManager SyncTimeManager { get; private set; }

    public TalkingDataInteraction TalkingDataInteraction { get; private set; }

    public GameLoadingManager GameLoadingManager { get; private set; }

    public LegionRightManager LegionRightManager { get; private set; }

    public NewbieGuideManager NewbieGuideManager { get; private set; }

    public NetworkProxy NetworkProxy { get; private set; }

    public SoundManager SoundManager { get; private set; }

    public ObjectPoolManager ObjectPoolManager { get; private set; }

    public BattleCallbackLobbyManager BattleCallbackLobbyManager { get; private set; }

    /// <summary>
    /// The logged-in player's data; replaced by a fresh one when the game restarts its login.
    /// </summary>
    public PlayerInfo PlayerInfo { get; set; }

    /// <summary>
    /// The battle being entered or played; made on first use and set to null once the lobby is
    /// back, so the next battle starts from a fresh one.
    /// </summary>
    public GameLevelInfo CurGameLevelInfo
    {
        get
        {
            if (_curGameLevelInfo == null)
            {
                _curGameLevelInfo = new GameLevelInfo();
            }
            return _curGameLevelInfo;
        }
        set { _curGameLevelInfo = value; }
    }
}
