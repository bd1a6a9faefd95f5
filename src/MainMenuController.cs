/*
 * Builds the lobby's main menu and keeps its top bar of name, level, experience, coins, oil and
 * diamonds in step with the player's data. Start records the current currency values, then
 * initMenus finds the lobby windows among the parent's children, attaches their controller
 * components, sets up and hides most of them, and exposes them through properties. initMenus also
 * points the player attribute change callback at InitMainMenu. When a refresh finds a changed
 * currency, a coroutine floats the change toward the counter, then sets a flag that Update polls
 * so animationUpdate can step the shown number toward the real value each frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Net.Model;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Each of these properties returns a controller that initMenus attaches or creates, so they
    /// hold null until Start has run initMenus.
    /// </summary>
    public DialogBuyController DialogBuy { get { return _dialogBuyController; } }
    public FriendWindowController FriendWindow { get { return _friendWindow; } }
    public StartMenuController StartMenuController { get { return _startMenuController; } }
    public TankPartMenuController TankPartMenuController { get { return _tankPartMenuController; } }
    public TeamMatchingController TeamMatchingController { get { return _teamMatchingController; } }
    

    public TankLibraryMenuController TankLibraryMenuController { get { return _tankLibraryMenuController; } }
    public MailMenuController MailMenuController { get { return _mailMenuController; } }
    public FeulOilMenuController FeulOilMenuController { get { return _feulOilMenuController; } }
    public ShopWindowController ShopWindowController { get { return _shopWindowController; } }
    public VipContorller VipController { get { return _vipController; } }
    public DailyAwardsController DailyAwardsController { get { return _dailyAwardsController; } }
    public GuideTipsWindowController GuideTipsWindowController { get { return _guideTipsWindowController; } }
    /// <summary>
    /// Created on first read by adding the component to the AppStoreAccountMgrWindow sibling; the
    /// Unity bool check also treats a destroyed component as missing, so a later read adds a fresh
    /// one.
    /// </summary>
    public AppstoreAccountManagerController AppstoreAccountManagerController
    {
        get
        {
            if (!_appstoreAccountManagerController)
                _appstoreAccountManagerController = transform.parent.Find("AppStoreAccountMgrWindow").gameObject.AddComponent<AppstoreAccountManagerController>();
            return _appstoreAccountManagerController;
        }
    }
    public DailyTaskController DailyTaskController { get { return _dailyTaskController; } }
    public TheChartsController TheChartsController { get { return _theChartsController; } }
    public FirstRechargeController FirstRechargeController { get { return _firstRechargeController; } }


    public SkillUpgradeController SkillUpgradeController { get { return _skillUpgradeController; } }

    public ChipSystemController chipSystemController { get { return _chipController; } }
    public ChipStoreController ChipStoreControler { get { return _chipStoreControler; } }
    public ChipUpgradeController ChipUpgradeController { get { return _chipUpgradeController; } }
    public TechWindowController TechWindowController { get { return _techWindowController; } }
    public CreateRoleMenuController CreateRoleMenuController { get { return _createMenuController; } }
    public TankUpgradeMenuController TankUpgradeMenuController { get { return _tankUpgradeMenuController; } }

    public DaoJvWindowController DaoJvWindowController { get { return _daoJvWindowController; } }
    public TankInfoController TankInfoWindw { get { return _tankInfoWindw; } }
    public ChatMenuController ChatWindow { get { return _chatWindow; } }
    public SettingWindowContorller SettingWindowController { get { return _settingWindowController; } }
    public LegionWindowController LegionWindowController { get { return _legionWindowController; } }
    public AchievementTipController AchievementTipController { get { return _achievementTipController; } }

    public PropertyStateController PropertyStateController { get { return _propertyStateController; } }
    public ZengFuController ZengfuController { get { return _zengfuController; } }
    public PopupListMenuController PopupListMenuContoller { get { return _popupListMenuContoller; } }
    public ChangeNameController ChangeNameController { get { return _changeNameController; } }
    /// <summary>
    /// DailyOilWindowController, AwardsWindowLobbyController, DescriptionContoller and
    /// WindowRelationShipController have setters, so other code can replace what initMenus stored
    /// for them.
    /// </summary>
    public DailyOilWindowController DailyOilWindowController { get { return _dailyOilWindowController; } set { _dailyOilWindowController = value; } }
    public GameNoticeController GameNoticeController { get { return _gameNoticeController; } }
    public AwardsWindowLobbyController AwardsWindowLobbyController { get { return _awardsWindowLobbyController; } set { _awardsWindowLobbyController = value; } }
    public ExitGameNoticeController ExitGameNoticeController { get { return _exitGameNoticeController; } }
    public FeedBackController FeedBackController { get { return _feedBackController; } }
    public TankPreviewController TankPreviewController { get { return _tankPreviewController; } }
    public TankGrowthLineController TankGrowthLineController { get { return _tankGrowthLineController; } }
    public PlayerInformation PlayerInformation { get { return _playerInformation; } }
    public TankRecycleController TankRecycleController { get { return _tankRecycleController; } }
    public DescriptionController DescriptionContoller { get { return _descriptionContoller; } set { _descriptionContoller = value; } }
    public SevenLoginAwardController SevenLoginAwardController { get { return _sevenLoginAwardController; } }
    public GuardGloryController GuardGloryController { get { return _guardGloryController; } }
    public GuardGloryResetController GuardGloryResetController { get { return _guardGloryResetController; } }
    /// <summary>
    /// Looked up by path under the parent on first read and cached after that; initMenus reads it
    /// to hide the team window, so the lookup happens during startup.
    /// </summary>
    public Transform TeamWindow
    {
        get
        {
            if (_teamWindow == null)
            {
                _teamWindow = transform.parent.Find("TeamMatch2");
            }
            return _teamWindow;
        }
    }
    public TeamBase TeamBaseController
    {
        get
        {
            // The getter re-reads the TeamBase component from TeamWindow on every access and
            // stores it, so it reflects whatever component that window carries at the time of the
            // read.
            _teamBaseController = TeamWindow.GetComponent<TeamBase>();
            return _teamBaseController;
        }
        set
        {
            _teamBaseController = value;
        }
    }

    public SelectModeWindowController SelectModeWindowController { get { return _selectModeWindowController; } }

    public LightningBattleController LightningBattleController { get { return _lightningBattleController; } }
    public ExchangeCoinController ExchangeCoinController { get { return _exchangeCoinController; } }
    public MonthCardWindowController MonthCardWindowController { get { return _monthCardWindowController; } }
    public ItemTipsController ItemTipsController { get { return _itemTipsController; } }
    public WindowRelationShipController WindowRelationShipController {
        get {
            return _windowRelationShipController;
        }
        set
        {
            _windowRelationShipController = value;
        }
    }
    public ChipCoreBuyController ChipCoreBuyController { get { return _chipCoreBuyController; } }
    /// <summary>
    /// Exposes the top bar VIP button, which initMenus binds to showVipWindow.
    /// </summary>
    public UIButton _BtnTopBarVip { get { return _btnTopBarVip; } }

    #region tmpData
    /// <summary>
    /// Divisors for the coin and diamond count-up: the step per frame is the total gain divided by
    /// 3 and then by 22, so a large rise finishes in about 66 frames.
    /// </summary>
    private const int animationTime = 3;
    private const int fixedTime = 22;

    /// <summary>
    /// Top bar widgets found under leftTolls in initMenus and rewritten by InitMainMenu and
    /// animationUpdate.
    /// </summary>
    private UILabel _lblName;
    private UILabel _lblOil;
    private UIButton _btnOilAdd;
    private UIButton _btnMoneyAdd;
    private UILabel _lblCoin;
    private UILabel _lblDiamond;
    private UILabel _lblLevel;
    private UIProgressBar _UIProgressBar;
    private UILabel _lblExp;

    private DialogBuyController _dialogBuyController;
    private FriendWindowController _friendWindow;
    private StartMenuController _startMenuController;
    private TankPartMenuController _tankPartMenuController;
    private TeamMatchingController _teamMatchingController;
    
    private TankLibraryMenuController _tankLibraryMenuController;
    private MailMenuController _mailMenuController;
    private FeulOilMenuController _feulOilMenuController;
    private ShopWindowController _shopWindowController;
    private VipContorller _vipController;
    private DailyAwardsController _dailyAwardsController;
    private GuideTipsWindowController _guideTipsWindowController;
    private AppstoreAccountManagerController _appstoreAccountManagerController;
    private DailyTaskController _dailyTaskController;
    private TheChartsController _theChartsController;
    private FirstRechargeController _firstRechargeController;

    private SkillUpgradeController _skillUpgradeController;
    private ChipSystemController _chipController;
    private ChipStoreController _chipStoreControler;
    private ChipUpgradeController _chipUpgradeController;
    private TechWindowController _techWindowController;
    private CreateRoleMenuController _createMenuController;
    private TankUpgradeMenuController _tankUpgradeMenuController;
    private DaoJvWindowController _daoJvWindowController;
    private TankInfoController _tankInfoWindw;
    private ChatMenuController _chatWindow;
    private SettingWindowContorller _settingWindowController;
    private LegionWindowController _legionWindowController;
    private AchievementTipController _achievementTipController;
    private PropertyStateController _propertyStateController;
    private ZengFuController _zengfuController;
    private PopupListMenuController _popupListMenuContoller;
    private ChangeNameController _changeNameController;
    private DailyOilWindowController _dailyOilWindowController;
    private GameNoticeController _gameNoticeController;
    private AwardsWindowLobbyController _awardsWindowLobbyController;
    private ExitGameNoticeController _exitGameNoticeController;
    private FeedBackController _feedBackController;
    private TankPreviewController _tankPreviewController;
    private TankGrowthLineController _tankGrowthLineController;
    private PlayerInformation _playerInformation;
    private TankRecycleController _tankRecycleController;
    private DescriptionController _descriptionContoller;
    private SevenLoginAwardController _sevenLoginAwardController;
    private GuardGloryController _guardGloryController;
    private GuardGloryResetController _guardGloryResetController;
    private Transform _teamWindow;
    private TeamBase _teamBaseController;
    private SelectModeWindowController _selectModeWindowController;
    private LightningBattleController _lightningBattleController;
    private ExchangeCoinController _exchangeCoinController;
    private MonthCardWindowController _monthCardWindowController;
    private ItemTipsController _itemTipsController;
    private WindowRelationShipController _windowRelationShipController;
    private ChipCoreBuyController _chipCoreBuyController;
    #endregion

    /// <summary>
    /// Selects which currency animationStart and animationUpdate act on; each member maps to its
    /// own floating label, rest position and flags.
    /// </summary>
    public enum AnimationType{
        money,oil,diamonds,
    }

    private UIButton _btnTopBarVip;
    private UIButton _btnBack;
    private UIButton _btnPlayerInfo;
    private UISprite _spritePlayerVip;

    private Transform _transPlayerInfo;
    private UILabel _lblNickName;
    private UISprite _spriteVip;

    private UIButton _btnAddFriend;
    private UIButton _btnChangeName;
    private UILabel _lblUserLevel;
    private UILabel _lblUserExp;
    private UILabel _lblSeasonHonor;
    private UILabel _lblTop;
    private UILabel _lblTatolHonor;
    private UILabel _lblJunTuanName;
    private UILabel _lblEquippedTankName;

    private UIGrid _gridTankStar;
    private UILabel _lblBattleCount;
    private UILabel _lblWinCount;
    private UILabel _lblWinPercent;
    private UILabel _lblMVP;
    private UILabel _lblKillCount;
    private UILabel _lblDeathCount;
    private UILabel _lblHitRate;
    private UILabel _lblTotalDamage;

    private Transform _moneyInfo ;
    private UIButton _btnDiamondAdd;
    private Transform _changeNameWindow;
    private Transform _oilInfo;
    private Transform _diamondInfo;
    private Transform _moneyAnimation;
    private Transform _oilAnimation;
    private Transform _diamondAnimation;
    /// <summary>
    /// Local rest positions of the floating delta labels, captured once in initMenus;
    /// animationStart moves the label back to these before and after each tween.
    /// </summary>
    private Vector3 _moneyPosition;
    private Vector3 _oilPosition;
    private Vector3 _diamondPosition;
    /// <summary>
    /// Values currently shown on the counters; they lag behind the player's real values while a
    /// count-up runs.
    /// </summary>
    private int _preMoney;
    private int _preOil;
    private int _preDiamonds;
    /// <summary>
    /// Set by animationStart when its float ends; while true, Update calls animationUpdate every
    /// frame until the shown value reaches the real one.
    /// </summary>
    private bool _isUpdateMoney;
    private bool _isUpdateOil;
    private bool _isUpdateDiamonds;
    /// <summary>
    /// Baseline of the current count-up, so the per-frame step stays the same for the whole run
    /// instead of shrinking as the gap closes; set to the real value when counting ends.
    /// </summary>
    private int _tepPreMoney;
    private int _tepPreOil;
    private int _tepPreDiamonds;
    /// <summary>
    /// Real values as of the previous InitMainMenu call; the new real value minus this is the
    /// number printed on the floating label.
    /// </summary>
    private int _computeMoney;
    private int _computeOil;
    private int _computeDiamonds;
    private UIButton _btnClosePlayerInfo;
    void Start()
    {
        // All three value groups are seeded with the current real values before initMenus runs,
        // because initMenus ends by calling InitMainMenu, and equal values there mean the first
        // refresh starts no animation.
        _preMoney = GameSystem.Instance.PlayerInfo.Coin;
        _preOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        _preDiamonds = GameSystem.Instance.PlayerInfo.Diamond;

        _tepPreMoney = GameSystem.Instance.PlayerInfo.Coin;
        _tepPreOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        _tepPreDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
        _computeMoney = GameSystem.Instance.PlayerInfo.Coin;
        _computeOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        _computeDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
        initMenus();
        // Applies the user's saved music and effect volumes once the lobby has been built.
        GameSystem.Instance.SoundManager.ChangeBGMVolume(GameSystem.Instance.UserSettingManager.UserSettingInfo.MusicValue);
        GameSystem.Instance.SoundManager.SFXVolume = GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue;
    }

    void OnDestroy()
    {
        // Clears the callback that initMenus pointed at InitMainMenu, so later player data changes
        // no longer reach this destroyed menu's labels.
        GameSystem.Instance.PlayerInfo.OnPlayerAttributeChanged = null;
    }

    private void initMenus()
    {
        // Every lookup uses a fixed path; if one is missing, Find returns null and the following
        // member access throws, which stops the rest of the setup.
        _lblName = transform.Find("leftTolls/PlayerInfo/LabelPlayerName").GetComponent<UILabel>();
        _lblCoin = transform.Find("leftTolls/MoneyInfo/LabelMoneyValue").GetComponent<UILabel>();
        _lblDiamond = transform.Find("leftTolls/DiamondInfo/LabelDiamondValue").GetComponent<UILabel>();
        _lblOil = transform.Find("leftTolls/OilInfo/LabelOilValue").GetComponent<UILabel>();
        _lblLevel = transform.Find("leftTolls/PlayerInfo/Level/LabelLevel").GetComponent<UILabel>();
        _lblExp = transform.Find("leftTolls/PlayerInfo/PlayerEXP/LabelPlayerExpValue").GetComponent<UILabel>();
        _UIProgressBar = transform.Find("leftTolls/PlayerInfo/PlayerEXP").GetComponent<UIProgressBar>();

        // The player info panel itself acts as a button; EventDelegate.Set replaces any existing
        // click handlers, while the Add calls further down append to them.
        _btnPlayerInfo = transform.FindChild("leftTolls/PlayerInfo").gameObject.GetComponent<UIButton>();
        _btnPlayerInfo.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnPlayerInfo.onClick, showPlayerInformation);

        _btnTopBarVip = transform.Find("leftTolls/PlayerInfo/Vip").GetComponent<UIButton>();
        _btnTopBarVip.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnTopBarVip.onClick, showVipWindow);

        _spritePlayerVip = transform.FindChild("leftTolls/PlayerInfo/Vip/SpriteVip").gameObject.GetComponent<UISprite>();

        // Each currency has a floating Animation child; its local position is stored as the rest
        // point and the child is hidden until animationStart shows it.
        _moneyInfo = transform.Find("leftTolls/MoneyInfo");
        _moneyAnimation = transform.Find("leftTolls/MoneyInfo/Animation");
        _moneyPosition = _moneyAnimation.transform.localPosition;
        _moneyAnimation.gameObject.SetActive(false);

        _oilInfo = transform.Find("leftTolls/OilInfo");
        _oilAnimation = transform.Find("leftTolls/OilInfo/Animation");
        _oilPosition = _oilAnimation.transform.localPosition;
        _oilAnimation.gameObject.SetActive(false);

        _diamondInfo = transform.Find("leftTolls/DiamondInfo");
        _diamondAnimation = transform.Find("leftTolls/DiamondInfo/Animation");
        _diamondPosition = _diamondAnimation.transform.localPosition;
        _diamondAnimation.gameObject.SetActive(false);

        // The player info panel is set up and hidden here, and its ChangNameWindow child is kept
        // so ChangeNameController can be attached to it further down.
        _playerInformation = transform.parent.Find("PlayerInfo").gameObject.AddComponent<PlayerInformation>();
        _playerInformation.InitUI();
        _playerInformation.gameObject.SetActive(false);
        _changeNameWindow = _playerInformation.transform.Find("ChangNameWindow");

        _startMenuController = transform.parent.Find("StartMenu").gameObject.AddComponent<StartMenuController>();
        _friendWindow = transform.parent.Find("FriendWindow").gameObject.AddComponent<FriendWindowController>();
        _friendWindow.Init();
        _tankPartMenuController = transform.parent.Find("ZujianWindow").gameObject.AddComponent<TankPartMenuController>();
        _tankLibraryMenuController = transform.parent.Find("TankLibraryWindow").gameObject.AddComponent<TankLibraryMenuController>();
        _tankLibraryMenuController.Init();
        _mailMenuController = transform.parent.Find("MailWindow").gameObject.AddComponent<MailMenuController>();
        _chatWindow = transform.parent.Find("ChatWindow").gameObject.AddComponent<ChatMenuController>();
        _chatWindow.Init();
        _chatWindow.gameObject.SetActive(false);
        // These two are plain objects created with new rather than components attached to a
        // window.
        _dialogBuyController = new DialogBuyController();
        _windowRelationShipController = new WindowRelationShipController();

        _skillUpgradeController = transform.parent.Find("SkillUpgradeWindow").gameObject.AddComponent<SkillUpgradeController>();
        _skillUpgradeController.gameObject.SetActive(false);

        _chipController = transform.parent.Find("ChipSystemWindow").gameObject.AddComponent<ChipSystemController>();
        _chipStoreControler = transform.parent.Find("ChipLibrary").gameObject.AddComponent<ChipStoreController>();
        _chipUpgradeController = transform.parent.Find("ChipUpgrade").gameObject.AddComponent<ChipUpgradeController>();

        _techWindowController = transform.parent.Find("KejiWindow").gameObject.AddComponent<TechWindowController>();
        _createMenuController = transform.parent.Find("RegisterWindow").gameObject.AddComponent<CreateRoleMenuController>();
        _tankUpgradeMenuController = transform.parent.Find("TankUpgradeWindow").gameObject.AddComponent<TankUpgradeMenuController>();
        _tankUpgradeMenuController.Init();
        _daoJvWindowController = transform.parent.FindChild("PropWindows").gameObject.AddComponent<DaoJvWindowController>();
        _daoJvWindowController.Init();



        _btnBack = transform.Find("TopBar/BtnBack").GetComponent<UIButton>();
        _btnBack.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _tankInfoWindw = transform.parent.FindChild("TankInfoWindow").gameObject.AddComponent<TankInfoController>();
        _tankInfoWindw.InitUI();
        _tankInfoWindw.gameObject.SetActive(false);
        _feulOilMenuController = transform.parent.Find("OilWindow").gameObject.AddComponent<FeulOilMenuController>();
        _btnOilAdd = transform.Find("leftTolls/OilInfo/BtnOilAdd").GetComponent<UIButton>();
        _btnOilAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnOilAdd.onClick, OpenOilWindow);
        _btnMoneyAdd = transform.Find("leftTolls/MoneyInfo/BtnMoneyAdd").GetComponent<UIButton>();
        _btnMoneyAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        // The lambda resolves the exchange window through GameSystem when the button is clicked,
        // not at setup time.
        EventDelegate.Add(_btnMoneyAdd.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ExchangeCoinController.NavigateTo();
        });

        _btnDiamondAdd = transform.FindChild("leftTolls/DiamondInfo/BtnDiamondAdd").GetComponent<UIButton>();
        _btnDiamondAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Add(_btnDiamondAdd.onClick, () =>
        {
            // ShopWindowController is read only when the button is clicked, so assigning
            // _shopWindowController a few lines later is enough; the tab is set before NavigateTo
            // so the shop opens on diamonds.
            this.ShopWindowController.TabType = ShopTabType.Diamond;
            this.ShopWindowController.NavigateTo();
        });
        _shopWindowController = transform.parent.FindChild("ShopWindow").gameObject.AddComponent<ShopWindowController>();
        _shopWindowController.gameObject.SetActive(false);
        _dailyTaskController = transform.parent.Find("DailyTask").gameObject.AddComponent<DailyTaskController>();
        _vipController = transform.parent.Find("VIPWindows").gameObject.AddComponent<VipContorller>();
        _vipController.initUI();

        _feedBackController = transform.parent.Find("FeedbackWindow").gameObject.AddComponent<FeedBackController>();
        _guideTipsWindowController = transform.parent.Find("TipsWindow").gameObject.AddComponent<GuideTipsWindowController>();
        _guideTipsWindowController.InitUI();
        _tankGrowthLineController = transform.parent.Find("TankGrowthLine").gameObject.AddComponent<TankGrowthLineController>();
        _tankGrowthLineController.gameObject.SetActive(false);
        _tankPreviewController = transform.parent.Find("TankPreviewWindow").gameObject.AddComponent<TankPreviewController>();

        _gameNoticeController = transform.parent.Find("Announcement").gameObject.AddComponent<GameNoticeController>();
        _dailyAwardsController = transform.parent.FindChild("DailyAwards").gameObject.AddComponent<DailyAwardsController>();
        _theChartsController = transform.parent.Find("RankListWindow").gameObject.AddComponent<TheChartsController>();
        _settingWindowController = transform.parent.Find("SettingWindow").gameObject.AddComponent<SettingWindowContorller>();
        _achievementTipController = transform.parent.Find("AchievementTipWindow").gameObject.AddComponent<AchievementTipController>();
        _achievementTipController.Init();
        _propertyStateController = transform.parent.Find("PropertyState").gameObject.AddComponent<PropertyStateController>();
        _propertyStateController.Init();

        _zengfuController = transform.parent.Find("TankZengFuWindow").gameObject.AddComponent<ZengFuController>();
        _zengfuController.Init();
        _popupListMenuContoller = transform.parent.Find("PopuplistMenu").gameObject.AddComponent<PopupListMenuController>();
        _popupListMenuContoller.Init();
        _awardsWindowLobbyController = transform.parent.Find("AwardsWindow").gameObject.AddComponent<AwardsWindowLobbyController>();
        _awardsWindowLobbyController.Init();
        _dailyOilWindowController = transform.parent.Find("DailyOilWindow").gameObject.AddComponent<DailyOilWindowController>();
        _dailyOilWindowController.gameObject.SetActive(false);
        _firstRechargeController = transform.parent.Find("FirstRechargeWindow").gameObject.AddComponent<FirstRechargeController>();
        _monthCardWindowController = transform.parent.Find("MonthCardWindow").gameObject.AddComponent<MonthCardWindowController>();
        _itemTipsController = transform.parent.Find("ItemTips").gameObject.AddComponent<ItemTipsController>();
        _exitGameNoticeController = transform.parent.Find("ExitWindow").gameObject.AddComponent<ExitGameNoticeController>();
        _guardGloryController = transform.parent.Find("GuardGloryTeamWindow").gameObject.AddComponent<GuardGloryController>();
        _guardGloryResetController = transform.parent.Find("ResetGuardGloryCountsWindow").gameObject.AddComponent<GuardGloryResetController>();

        EventDelegate.Add(_btnBack.onClick, GoBack);
        _teamMatchingController = transform.parent.Find("TeamMatching").gameObject.AddComponent<TeamMatchingController>();
        _legionWindowController = transform.parent.Find("LegionWindowContainer/LegionWindow").gameObject.AddComponent<LegionWindowController>();
        LegionWindowController.Init();
        // Attached to the ChangNameWindow child found earlier under the player info panel, so that
        // lookup has to come before this line.
        _changeNameController = _changeNameWindow.gameObject.AddComponent<ChangeNameController>();
        _tankRecycleController = transform.parent.Find("TankRecycle").gameObject.AddComponent<TankRecycleController>();
        _tankRecycleController.gameObject.SetActive(false);
        _descriptionContoller = transform.parent.Find("DescriptionPanel").gameObject.AddComponent<DescriptionController>();
        _descriptionContoller.InitUI();
        _sevenLoginAwardController = transform.parent.Find("SevenLoginAward").gameObject.AddComponent<SevenLoginAwardController>();
        _selectModeWindowController = transform.parent.Find("ModeSelectWindow").gameObject.AddComponent<SelectModeWindowController>();
        _lightningBattleController = transform.parent.Find("LightningBattleWindow").gameObject.AddComponent<LightningBattleController>();
        _lightningBattleController.InitUI();
        _chipCoreBuyController = transform.parent.Find("ChipBuyWindow").gameObject.AddComponent<ChipCoreBuyController>();
        _exchangeCoinController = transform.parent.Find("ExchangeCoinWindow").gameObject.AddComponent<ExchangeCoinController>();
        // These windows stay hidden until something navigates to them; the start menu is hidden
        // here as well and then opened with NavigateTo at the end of setup.
        _sevenLoginAwardController.gameObject.SetActive(false);
        _startMenuController.gameObject.SetActive(false);
        _teamMatchingController.gameObject.SetActive(false);
        _tankPartMenuController.gameObject.SetActive(false);
        _techWindowController.gameObject.SetActive(false);
        _tankUpgradeMenuController.gameObject.SetActive(false);

        // Reading TeamWindow here caches the TeamMatch2 transform on its first access.
        TeamWindow.gameObject.SetActive(false);
        // From here on, every player attribute change refreshes the top bar through InitMainMenu;
        // OnDestroy removes this hook.
        GameSystem.Instance.PlayerInfo.OnPlayerAttributeChanged = InitMainMenu;
        // The back history is emptied and the change listener registered before the start menu is
        // opened below.
        LobbyMenuBase.ClearMenuNavigateStack();
        LobbyMenuBase.RegistMenuBackStackChange(updateBackMenuState);
        // NewPlayer runs only while some newbie guide is still unfinished.
        if (!GameSystem.Instance.NewbieGuideManager.IsAllGuidesComplete)
        {
            GameSystem.Instance.UIController.LobbyController.NewPlayer();
        }
        onGameLobbyLoadFinished();
        _startMenuController.NavigateTo();
    }

    void onGameLobbyLoadFinished()
    {
        // Only a player who already has a role gets the top bar filled and the loading manager
        // told that the lobby has loaded; without a role neither call happens here.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu();
            GameSystem.Instance.GameLoadingManager.OnGameLobbyLoadFinished();
        }
    }

    /// <summary>
    /// Registered in initMenus as the listener for back-stack changes; it receives whether going
    /// back is possible.
    /// </summary>
    private void updateBackMenuState(bool isCanGoBack)
    {
    }

    public void GoBack()
    {
        // Bound to the top bar back button; LobbyMenuBase pops its navigation stack and passes the
        // callback whether a step back was possible.
        LobbyMenuBase.GoBack(isCanGoback =>
        {

        });
    }

    public void SetGoBackButtonVisualization(bool isVisualization)
    {
        // The check lets callers toggle the back button before initMenus has found it.
        if (_btnBack)
        {
            _btnBack.gameObject.SetActive(isVisualization);
        }
    }

    public bool IsCanGoBack
    {
        get
        {
            // Reports false when the back button was never found, otherwise the button's enabled
            // state rather than its visibility.
            bool isCanGoBack = false;
            if (_btnBack)
            {
                isCanGoBack = _btnBack.isEnabled;
            }
            return isCanGoBack;
        }
    }

    public void UpdatePlayerName(string name)
    {
        // Reads the nickname from the stored player data.
        _lblName.text = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
    }

    public void InitMainMenu()
    {
        // Counters first show the displayed values (_preX) rather than the new real values, so a
        // gain counts up from the old number instead of jumping. A float starts only when the
        // displayed value differs from the real one and no float for that currency is pending.
        // Example: coins displayed 500, previous refresh 500, coins now 800: the label stays 500,
        // the float shows "+300", then Update counts to 800.
        _lblName.text = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        // The sprite name is built from the VIP level, e.g. level 3 gives "VIP3".
        _spritePlayerVip.spriteName = "VIP" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;

        _lblDiamond.text = _preDiamonds.ToString();
        if (_preDiamonds != GameSystem.Instance.PlayerInfo.Diamond && _isUpdateDiamondsComplete)
        {
            // The coroutine runs on GameBaseController rather than on this component.
            GameSystem.Instance.GameBaseController.StartCoroutine(animationStart(_diamondAnimation, _lblDiamond.transform, AnimationType.diamonds, GameSystem.Instance.PlayerInfo.Diamond - _computeDiamonds));
        }


        _lblCoin.text = _preMoney.ToString();
        if (_preMoney != GameSystem.Instance.PlayerInfo.Coin && _isUpdateMoneyComplete)
        {
            GameSystem.Instance.GameBaseController.StartCoroutine(animationStart(_moneyAnimation, _lblCoin.transform, AnimationType.money, GameSystem.Instance.PlayerInfo.Coin - _computeMoney));
        }

        // Oil shows as displayed oil over the limit, e.g. "40/120".
        _lblOil.text = _preOil.ToString() + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit;

        // Oil floats only while the game is in the Lobby state; in any other state no float starts
        // and the displayed oil keeps its old value.
        if (GameSystem.Instance.CurrentGameState == GameState.Lobby && _preOil != GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil && _isUpdateOilComplete)
        {
            GameSystem.Instance.GameBaseController.StartCoroutine(animationStart(_oilAnimation, _lblOil.transform, AnimationType.oil, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil - _computeOil));
        }

        _lblLevel.text = "LV." + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;

        int userLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        // Looks up the row for the current level; the bar is experience over that level's
        // requirement, e.g. 450 of 1000 gives 0.45.
        t_level_templete levelInfo = GameSystem.Instance.ResourseManager.BaseData.t_level_templete_List.Find(p => p.level == userLevel);

        _UIProgressBar.value = (float)(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Experience) / (float)(levelInfo.level_up_req_exp);

        _lblExp.text = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Experience.ToString();

        // Stored after the floats are started, so the next refresh measures its delta from this
        // call's values.
        _computeMoney = GameSystem.Instance.PlayerInfo.Coin;
        _computeOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        _computeDiamonds = GameSystem.Instance.PlayerInfo.Diamond;

        // A VIP module entry with state Close hides the VIP badge.
        ModuleInfo vipModuleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => (p.Module == Module.VIP && p.State == ModuleState.Close));
        if (vipModuleInfo != null)
        {
            shieldVipIcon();
        }
    }
    private void shieldVipIcon()
    {
        _spritePlayerVip.gameObject.SetActive(false);
    }
    /// <summary>
    /// Cleared when animationStart begins a float for that currency and set again on the first
    /// animationUpdate frame, so InitMainMenu starts at most one float per currency until counting
    /// has begun.
    /// </summary>
    private bool _isUpdateDiamondsComplete = true;
    private bool _isUpdateMoneyComplete = true;
    private bool _isUpdateOilComplete = true;

    /// <summary>
    /// Plays the floating delta label for one currency, where str is the change since the previous
    /// refresh. Any old TweenPosition is replaced, so the tween runs from the stored rest position
    /// toward the counter label. After 0.1 s the label appears with "+n" for a gain or the plain
    /// number for zero or a loss, e.g. 300 gives "+300" and -200 gives "-200"; it is hidden again
    /// 0.3 s later. For a gain the counter is then enlarged to 1.5, and the matching update flag
    /// hands over to Update.
    /// </summary>
    IEnumerator animationStart(Transform subObject, Transform parentObject, AnimationType type, int str)
    {
        Transform transform = subObject.transform;
        TweenPosition tweenPosition = subObject.transform.GetComponent<TweenPosition>();

        if (tweenPosition == null)
        {
            tweenPosition = subObject.gameObject.AddComponent<TweenPosition>();
        }
        else
        {
            Destroy(tweenPosition);
            tweenPosition = subObject.gameObject.AddComponent<TweenPosition>();
        }
        Vector3 position = new Vector3();
        switch (type)
        {
            case AnimationType.money:
                _isUpdateMoneyComplete = false;
                tweenPosition.from = _moneyPosition;
                position = _moneyPosition;
                break;
            case AnimationType.oil:
                _isUpdateOilComplete = false;
                tweenPosition.from = _oilPosition;
                position = _oilPosition;
                break;
            case AnimationType.diamonds:
                _isUpdateDiamondsComplete = false;
                tweenPosition.from = _diamondPosition;
                position = _diamondPosition;
                break;
        }
        // Placing the label at the rest point before showing it keeps it from appearing where the
        // previous tween left it.
        subObject.transform.localPosition = position;
        yield return new WaitForSeconds(0.1f);
        subObject.gameObject.SetActive(true);
        tweenPosition.style = UITweener.Style.Once;
        tweenPosition.to = parentObject.transform.localPosition;
        tweenPosition.duration = 0.8f;
        subObject.Find("Label").GetComponent<UILabel>().text = str <= 0 ? str.ToString() : "+" + str;
        yield return new WaitForSeconds(0.3f);
        subObject.gameObject.SetActive(false);
        yield return new WaitForFixedUpdate();
        // Only gains enlarge the counter; animationUpdate sets the scale back to 1 once counting
        // stops.
        if (str > 0)
        {
            parentObject.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        switch (type)
        {
            case AnimationType.money:
                _isUpdateMoney = true;
                break;
            case AnimationType.oil:
                _isUpdateOil = true;
                break;
            case AnimationType.diamonds:
                _isUpdateDiamonds = true;
                break;
        }
        // Returns the label to its rest point so the next float starts from there.
        subObject.transform.localPosition = position;
    }

    void Update()
    {
        // Each flag stays set until animationUpdate brings its displayed value level with the real
        // one.
        if (_isUpdateMoney)
        {
            animationUpdate(AnimationType.money);
        }
        if (_isUpdateOil)
        {
            animationUpdate(AnimationType.oil);
        }
        if (_isUpdateDiamonds)
        {
            animationUpdate(AnimationType.diamonds);
        }
    }
    private void animationUpdate(AnimationType type)
    {
        // Moves one displayed value a step toward the real value. A drop is applied at once, the
        // scale restored and the flag cleared. A rise adds the step and clamps at the real value;
        // on the frame after the values match, the final branch restores the scale and clears the
        // flag. Example: coins from 1000 to 2320 step by 1320/3/22 = 20 a frame for 66 frames; a
        // rise of 50 gives 0 by integer division, raised to 1, so 50 frames.
        switch (type)
        {
            case AnimationType.money:
                if (_preMoney > GameSystem.Instance.PlayerInfo.Coin)
                {
                    // Losses are not counted down: the label jumps straight to the new value.
                    _preMoney = GameSystem.Instance.PlayerInfo.Coin;
                    _tepPreMoney = GameSystem.Instance.PlayerInfo.Coin;
                    _lblCoin.text = _preMoney.ToString();
                    _lblCoin.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateMoney = false;
                }
                else if (_preMoney < GameSystem.Instance.PlayerInfo.Coin)
                {
                    // The step is measured from the baseline _tepPreMoney, not the displayed
                    // value, so it stays fixed for the whole run.
                    int b = (GameSystem.Instance.PlayerInfo.Coin - _tepPreMoney) / animationTime / fixedTime;
                    b = b < 1 ? 1 : b;
                    _preMoney = _preMoney + b;
                    if (_preMoney >= GameSystem.Instance.PlayerInfo.Coin) { 
                        _preMoney = GameSystem.Instance.PlayerInfo.Coin;
                        _tepPreMoney = GameSystem.Instance.PlayerInfo.Coin;
                    };
                    _lblCoin.text = _preMoney.ToString();
                }
                else
                {
                    _preMoney = GameSystem.Instance.PlayerInfo.Coin;
                    _tepPreMoney = GameSystem.Instance.PlayerInfo.Coin;
                    _lblCoin.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateMoney = false;
                }
                // Set on every frame, so InitMainMenu can start a new float for coins as soon as
                // counting is under way.
                _isUpdateMoneyComplete = true;
                break;
            case AnimationType.oil:
                if (_preOil > GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil)
                {
                    _preOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
                    _tepPreOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
                    _lblOil.text = _preOil.ToString() + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit;
                    _lblOil.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateOil = false;
                }
                else if (_preOil < GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil)
                {
                    // Oil counts up by exactly one per frame whatever the size of the gain, e.g.
                    // 30 to 40 takes 10 frames.
                    _preOil++;
                    if (_preOil >= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil)
                    {
                        _preOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
                    }
                    _lblOil.text = _preOil.ToString() + "/" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit;
                }
                else
                {
                    _preOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
                    _tepPreOil = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
                    _lblOil.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateOil = false;
                }
                _isUpdateOilComplete = true;
                break;
            case AnimationType.diamonds:
                if (_preDiamonds > GameSystem.Instance.PlayerInfo.Diamond)
                {
                    _preDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
                    _tepPreDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
                    _lblDiamond.text = _preDiamonds.ToString();
                    _lblDiamond.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateDiamonds = false;
                }
                else if (_preDiamonds < GameSystem.Instance.PlayerInfo.Diamond)
                {
                    // Same step rule as coins, e.g. 100 to 760 diamonds gives 660/3/22 = 10 per
                    // frame.
                    int b = (GameSystem.Instance.PlayerInfo.Diamond - _tepPreDiamonds) / animationTime / fixedTime;
                    b = b < 1 ? 1 : b;
                    _preDiamonds = _preDiamonds + b;
                    if (_preDiamonds >= GameSystem.Instance.PlayerInfo.Diamond) { _preDiamonds = GameSystem.Instance.PlayerInfo.Diamond; };
                    _lblDiamond.text = _preDiamonds.ToString();
                }
                else
                {
                    _preDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
                    _tepPreDiamonds = GameSystem.Instance.PlayerInfo.Diamond;
                    _lblDiamond.transform.localScale = new Vector3(1, 1, 1);
                    _isUpdateDiamonds = false;
                }
                _isUpdateDiamondsComplete = true;
                break;
        }
    }

    /// <summary>
    /// Bound to the oil add button in initMenus.
    /// </summary>
    public void OpenOilWindow()
    {
        FeulOilMenuController.NavigateTo();
    }

    private void showPlayerInformation()
    {
        // Opens the local player's own information, using the stored UID.
        ShowPlayerInformation(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
    }
    private void showVipWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.VipController.NavigateTo();
    }
    public void ShowPlayerInformation(long uid)
    {
        // Starts the start menu's loading indicator, selects the Player tab and sends the info
        // request for uid; nothing here opens the window itself.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        PlayerInformation.SetTabType(PlayerInfoTabType.Player);
        GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(uid);
    }

    public void ShowLadderInformation(long uid)
    {
        // Same steps as ShowPlayerInformation, but with the Ladder tab and the ladder request.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        PlayerInformation.SetTabType(PlayerInfoTabType.Ladder);
        GameSystem.Instance.NetworkProxy.SendShowLadderInfo(uid);
    }

    public void ShowTankStar(Net.Model.t_player_tank_templete tankTemplete,UIGrid gird)
    {
        // Fills the grid with one star per total level of the tank, cloned from the object held in
        // the grid's GameParamItemInfo. Stars up to the template's star level use IconStar and the
        // rest IconStarBg, so total level 5 with star level 3 gives three filled and two empty
        // stars. Old children are cleared first, and BeginReposition lays out the new ones.
        Extensions.ClearChilddren(gird);
        UnityEngine.Object star=gird.transform.GetComponent<GameParamItemInfo>().Param;
      
        int tankTotalLevel = GameSystem.Instance.PlayerInfo.GetTankTotalLevel(tankTemplete.id);

        for (int i = 0; i < tankTotalLevel; i++)
        {
            GameObject tankStar = Instantiate(star) as GameObject;
            // Setting parent keeps the world position, so local position, scale and rotation are
            // reset afterwards to line the star up in the grid.
            tankStar.transform.parent = gird.transform;
            tankStar.transform.localPosition = Vector3.zero;
            tankStar.transform.localScale = Vector3.one;
            tankStar.transform.localRotation = Quaternion.identity;
            string spriteName=string.Empty;
            if (Extensions.GetTankBaseTemplate(tankTemplete).starlevel >= i + 1)
            {
                spriteName = "IconStar";
            }
            else
            {
                spriteName = "IconStarBg";
            }
            tankStar.GetComponent<UISprite>().spriteName=spriteName;
        }
        gird.BeginReposition();
    }
    public void SetMainMenuVisible(bool isVisible)
    {
        // Shows or hides only the leftTolls group of name, level and currencies, not the other
        // lobby windows.
        transform.Find("leftTolls").gameObject.SetActive(isVisible);
    }
}
