using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activities (HuoDong) menu of the lobby start page, on its "HuoDongMenu/Image Button". A tap
/// on the button folds or unfolds the menu's button grid ("HuoDongMenu/GridUp"), whose buttons
/// open the activity windows: first recharge, daily oil, month card, seven-day login, daily login
/// awards, daily tasks and achievements, Guard Glory and the chip buy. Each button has a
/// "SpriteNew" badge for something to claim (the task button also shows how many); the menu
/// button's own badge (_transNewRemain) shows while any of them is on. Buttons of activities that
/// are closed (module state) or over (first recharge claimed, seven-day login done) are hidden.
/// </summary>
public class HuoDongMenuButtonController : MonoBehaviour
{
    /// <summary>
    /// Seconds between two checks of the chip buy's free draw, which comes back with time.
    /// </summary>
    private const float FreeChipCheckIntervalSeconds = 1f;

    /// <summary>
    /// The menu button's badge ("SpriteNew"), set by StartMenuController before
    /// InitHuoDongButtonGrid.
    /// </summary>
    public Transform _transNewRemain;

    private UIGrid _gridHuoDong;
    private Transform _btnFirstRecharge;
    private Transform _btnDailyOil;
    private Transform _btnMonthCard;
    private Transform _btnSevenLogin;
    private Transform _btnDailyAwards;
    private Transform _btnDailyTask;
    private Transform _btnGuardGlory;
    private Transform _btnChipBuy;
    private UILabel _lblTaskOkCount;

    private bool _isMenuOpen;
    private float _nextFreeChipCheckTime;

    /// <summary>
    /// Finds the menu's buttons, wires them to their windows and starts with the menu unfolded.
    /// </summary>
    public void InitHuoDongButtonGrid()
    {
        Transform huoDongMenu = transform.parent;
        _gridHuoDong = huoDongMenu.Find("GridUp").GetComponent<UIGrid>();

        _btnFirstRecharge = initHuoDongButton("BtnFirstRecharge", () => getMainMenu().FirstRechargeController.NavigateTo());
        _btnDailyOil = initHuoDongButton("BtnDailyOil", () => getMainMenu().DailyOilWindowController.NavigateTo());
        _btnMonthCard = initHuoDongButton("BtnMonthCard", () => getMainMenu().MonthCardWindowController.NavigateTo());
        _btnSevenLogin = initHuoDongButton("BtnSevenLogin", () => getMainMenu().SevenLoginAwardController.NavigateTo());
        _btnDailyAwards = initHuoDongButton("BtnDailyAwards", () => getMainMenu().DailyAwardsController.NavigateTo());
        _btnDailyTask = initHuoDongButton("BtnDailyTask", () => getMainMenu().DailyTaskController.NavigateTo());
        _btnGuardGlory = initHuoDongButton("BtnGuardGlory", () => getMainMenu().GuardGloryController.NavigateTo());
        _btnChipBuy = initHuoDongButton("BtnChipBuy", () => getMainMenu().ChipCoreBuyController.NavigateTo());
        _lblTaskOkCount = _btnDailyTask.Find("SpriteNew/LabelNum").GetComponent<UILabel>();

        foreach (Transform badgeButton in getBadgeButtons())
        {
            setBadge(badgeButton, false);
        }
        _btnGuardGlory.Find("SpriteNew").gameObject.SetActive(false);
        _transNewRemain.gameObject.SetActive(false);

        _isMenuOpen = true;
        _gridHuoDong.gameObject.SetActive(true);
    }

    /// <summary>
    /// Folds the menu when it is open and unfolds it when it is folded, turning the menu button
    /// (its rotation tween runs forward to the folded state). Right after a role is created
    /// (StartMenuController._isCreateRole) the menu is unfolded, so the new player sees it.
    /// </summary>
    public void StartZoomHuoDongMenu()
    {
        StartMenuController startMenuController = getMainMenu().StartMenuController;
        bool isOpen = !_isMenuOpen;
        if (startMenuController._isCreateRole)
        {
            startMenuController._isCreateRole = false;
            isOpen = true;
        }
        if (isOpen == _isMenuOpen)
        {
            return;
        }

        _isMenuOpen = isOpen;
        _gridHuoDong.gameObject.SetActive(_isMenuOpen);
        if (_isMenuOpen)
        {
            _gridHuoDong.BeginReposition();
        }

        TweenRotation tweenRotation = GetComponent<TweenRotation>();
        if (tweenRotation)
        {
            tweenRotation.enabled = true;
            tweenRotation.Play(!_isMenuOpen);
        }
    }

    /// <summary>
    /// Counts the finished daily tasks and achievements whose reward is not yet claimed, on the
    /// task button's badge.
    /// </summary>
    public void ShowTaskOkCount()
    {
        PlayerTaskInfo taskInfo = GameSystem.Instance.PlayerInfo.PlayerTaskInfo;
        int okCount = taskInfo.ListDailyTaskInfo.FindAll(p => p.DailyTaskState == DailyTaskState.NoReceive).Count
            + taskInfo.LeftDailyTaskInfoList.FindAll(p => p.DailyTaskState == DailyTaskState.NoReceive).Count;
        if (taskInfo.ListAchievementInfo != null)
        {
            okCount += taskInfo.ListAchievementInfo.FindAll(p => p.State == AchievementState.NoReceive).Count;
        }

        _lblTaskOkCount.text = okCount.ToString();
        setBadge(_btnDailyTask, okCount > 0);
        updateNewRemain();
    }

    /// <summary>
    /// Badges of the daily oil and the first recharge rewards that can be claimed; the first
    /// recharge button goes once its reward has been claimed.
    /// </summary>
    public void showOilRechargeMessage()
    {
        List<ActivityStateInfo> activityList = GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ActivityStateInfoList;
        bool isOilReach = false;
        bool isFirstRechargeReach = false;
        bool isFirstRechargeComplete = false;
        if (activityList != null)
        {
            isOilReach = activityList.Exists(p => p.ActivityGroup == AvtivityGroupType.DailyOil && p.State == ActivityState.TiaoJianReach);
            isFirstRechargeReach = activityList.Exists(p => p.ActivityGroup == AvtivityGroupType.FirstRecharge && p.State == ActivityState.TiaoJianReach);
            isFirstRechargeComplete = activityList.Exists(p => p.ActivityGroup == AvtivityGroupType.FirstRecharge && p.State == ActivityState.Complete);
        }

        setBadge(_btnDailyOil, isOilReach);
        setBadge(_btnFirstRecharge, isFirstRechargeReach);
        _btnFirstRecharge.gameObject.SetActive(!isFirstRechargeComplete && !isModuleClosed(Module.FirstCharge));
        repositionGrid();
        updateNewRemain();
    }

    /// <summary>
    /// Badge of the daily login awards while one is waiting to be claimed.
    /// </summary>
    public void showLoginRewardMessage()
    {
        setBadge(_btnDailyAwards, GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.IsRewardNoReceiveLogin);
        updateNewRemain();
    }

    /// <summary>
    /// Badge of the month card while today's reward is not claimed.
    /// </summary>
    public void ShowMonthCardMessage()
    {
        setBadge(_btnMonthCard, GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.MonthCardState == MonthCardState.NotRecive);
        updateNewRemain();
    }

    /// <summary>
    /// Badge of the chip buy while its free draw is available.
    /// </summary>
    public void ShowChipStoreMessage()
    {
        bool isFreeBuy = false;
        if (GameSystem.Instance.SyncTimeManager.IsServerTimeSynced)
        {
            isFreeBuy = GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.NextFreeBuyTime
                < GameSystem.Instance.SyncTimeManager.ServerTimeNow.GetTimestampMilliseconds();
        }
        setBadge(_btnChipBuy, isFreeBuy);
        updateNewRemain();
    }

    /// <summary>
    /// The seven-day login button shows until all seven rewards are claimed, with its badge while
    /// today's reward is waiting.
    /// </summary>
    public void updateSevenLoginBtnState()
    {
        PlayerSevenLogionAwardInfo sevenLoginInfo = GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo;
        _btnSevenLogin.gameObject.SetActive(!sevenLoginInfo.IsPlayerCompleteSevenLogin);
        setBadge(_btnSevenLogin, !sevenLoginInfo.IsPlayerCompleteSevenLogin && !sevenLoginInfo.IsPlayerReceiveCurAward);
        repositionGrid();
        updateNewRemain();
    }

    /// <summary>
    /// Hides the buttons of the activities the server has closed (first recharge, daily oil).
    /// </summary>
    public void moduleState()
    {
        _btnDailyOil.gameObject.SetActive(!isModuleClosed(Module.Oil));
        if (isModuleClosed(Module.FirstCharge))
        {
            _btnFirstRecharge.gameObject.SetActive(false);
        }
        repositionGrid();
        updateNewRemain();
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup >= _nextFreeChipCheckTime)
        {
            _nextFreeChipCheckTime = Time.realtimeSinceStartup + FreeChipCheckIntervalSeconds;
            if (GameSystem.Instance.CurrentGameState == GameState.Lobby)
            {
                ShowChipStoreMessage();
            }
        }
    }

    private Transform initHuoDongButton(string buttonName, EventDelegate.Callback onClick)
    {
        Transform buttonTrans = _gridHuoDong.transform.Find(buttonName);
        UIButton button = buttonTrans.GetComponent<UIButton>();
        button.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(button.onClick, onClick);
        return buttonTrans;
    }

    private MainMenuController getMainMenu()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController;
    }

    private bool isModuleClosed(Module module)
    {
        List<ModuleInfo> moduleStateList = GameSystem.Instance.PlayerInfo.ModuleStateList;
        return moduleStateList != null && moduleStateList.Exists(p => p.Module == module && p.State == ModuleState.Close);
    }

    private Transform[] getBadgeButtons()
    {
        return new Transform[] { _btnFirstRecharge, _btnDailyOil, _btnMonthCard, _btnSevenLogin, _btnDailyAwards, _btnDailyTask, _btnChipBuy };
    }

    private void setBadge(Transform button, bool isShow)
    {
        button.Find("SpriteNew").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// The menu button's badge: on while a shown button of the menu has its badge on.
    /// </summary>
    private void updateNewRemain()
    {
        bool isAnyNew = false;
        foreach (Transform button in getBadgeButtons())
        {
            if (button.gameObject.activeSelf && button.Find("SpriteNew").gameObject.activeSelf)
            {
                isAnyNew = true;
                break;
            }
        }
        _transNewRemain.gameObject.SetActive(isAnyNew);
    }

    private void repositionGrid()
    {
        if (_gridHuoDong.gameObject.activeInHierarchy)
        {
            _gridHuoDong.BeginReposition();
        }
    }
}
