using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading screen of the GameLoading scene: progress bar with its text, messages, version,
/// tips, the login hand-off after the update check, and the battle loading view. It outlives the
/// scene loads it covers and is destroyed once the lobby or the battle is up.
/// </summary>
public class UILoadingController : MonoBehaviour
{
    /// <summary>
    /// Last progress value and text shown, reported when a load fails.
    /// </summary>
    public float _curProgressValue;
    public string _lastProgressString = string.Empty;

    public UILabel GameTips;

    private UIProgressBar _progressBar;
    private UILabel _lblProgress;
    private UILabel _lblCommonMessage;
    private UILabel _lblVersion;
    private Transform _transBGMask;
    private Transform _transLoginWindow;
    private UIInput _inputAccount;
    private UIButton _btnLogin;
    private UIBattleLoadingController _uiBattleLoadingController;

    /// <summary>
    /// The bar that shows progress; the battle loading view hands over its own.
    /// </summary>
    public UIProgressBar UIProgressBar
    {
        get { return _progressBar; }
        set { _progressBar = value; }
    }

    public UIBattleLoadingController UIBattleLoadingController
    {
        get { return _uiBattleLoadingController; }
    }

    #region 初始化

    void Awake()
    {
        // A loading screen left from before a restart gives way to the new one.
        UILoadingController oldLoadingController = GameSystem.Instance.UIController.UILoadingController;
        if (oldLoadingController != null && oldLoadingController != this)
        {
            Destroy(oldLoadingController.gameObject);
        }
        GameSystem.Instance.UIController.UILoadingController = this;
        DontDestroyOnLoad(gameObject);

        _progressBar = transform.Find("Camera/Progress").GetComponent<UIProgressBar>();
        _lblProgress = transform.Find("Camera/Progress/LabelProgress").GetComponent<UILabel>();
        _lblCommonMessage = transform.Find("Camera/LabelMessage").GetComponent<UILabel>();
        _lblVersion = transform.Find("Camera/LabelVersion").GetComponent<UILabel>();
        GameTips = transform.Find("Camera/LabelTips").GetComponent<UILabel>();
        _transBGMask = transform.Find("Camera/BGMask");
        _transLoginWindow = transform.Find("Camera/LoginWindow");
        _inputAccount = _transLoginWindow.Find("InputAccount").GetComponent<UIInput>();
        _btnLogin = _transLoginWindow.Find("BtnLogin").GetComponent<UIButton>();
        EventDelegate.Set(_btnLogin.onClick, onLogin);

        _transBGMask.gameObject.SetActive(false);
        _transLoginWindow.gameObject.SetActive(false);
    }

    void Start()
    {
        // The scene is up: the task that asked for it can run now.
        GameSystem.Instance.GameLoadingManager.BeginCurrentLoadingTask();
    }

    void OnDestroy()
    {
        if (GameSystem.Instance.UIController.UILoadingController == this)
        {
            GameSystem.Instance.UIController.UILoadingController = null;
        }
    }

    #endregion

    #region 进度与信息

    public void ChangeProgressValue(float value, string progressText)
    {
        _curProgressValue = value;
        _progressBar.value = value;
        ChangeProgressValue(progressText);
    }

    public void ChangeProgressValue(string progressText)
    {
        _lastProgressString = progressText;
        _lblProgress.text = progressText;
    }

    public void ShowCommonMessage(string message)
    {
        _lblCommonMessage.text = message;
    }

    public void ShowVersionInfo()
    {
        Version resourceVersion = GameSystem.Instance.UserSettingManager.CurrentLocalResourceVersion;
        _lblVersion.text = string.Format("v{0} ({1})", GameSystem.Instance.UserSettingManager.CurAppVersion, resourceVersion != null ? resourceVersion.ToString() : "-");
    }

    /// <summary>
    /// The labels go when the lobby is built over the finished bar.
    /// </summary>
    public void HideLabels()
    {
        _lblProgress.gameObject.SetActive(false);
        _lblCommonMessage.gameObject.SetActive(false);
        GameTips.gameObject.SetActive(false);
    }

    /// <summary>
    /// The loaded scene brings its own listener.
    /// </summary>
    public void HideLoadingAudioListener()
    {
        AudioListener audioListener = transform.Find("Camera").GetComponent<AudioListener>();
        audioListener.enabled = false;
    }

    /// <summary>
    /// Covers the screen behind a platform's own login window.
    /// </summary>
    public void OpenBGMask()
    {
        _transBGMask.gameObject.SetActive(true);
    }

    public void DestroyLoadingUI()
    {
        if (_uiBattleLoadingController != null)
        {
            _uiBattleLoadingController.DestroySelf();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Reports progress every frame until the scene load is done, then calls onDone.
    /// </summary>
    public void WaitDone(AsyncOperation operation, Action onProgress, Action onDone)
    {
        StartCoroutine(waitDone(operation, onProgress, onDone));
    }

    private IEnumerator waitDone(AsyncOperation operation, Action onProgress, Action onDone)
    {
        while (!operation.isDone)
        {
            onProgress.Execute();
            yield return null;
        }
        onProgress.Execute();
        onDone.Execute();
    }

    #endregion

    #region 加载阶段

    public void InitCheckGameUpdate()
    {
        _transLoginWindow.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(true);
        _lblProgress.gameObject.SetActive(true);
        ChangeProgressValue(0f, string.Empty);
        ShowCommonMessage(string.Empty);
    }

    public void InitGameResourceUpdate()
    {
        _lblCommonMessage.gameObject.SetActive(true);
        ChangeProgressValue(0f, "updating".Translate());
    }

    /// <summary>
    /// The game is up to date: tester builds ask for the account to play; others log in to the
    /// build's platform, which leads to the game-server login.
    /// </summary>
    public void InitCheckGameUpdateComplate()
    {
        ChangeProgressValue(1f, string.Empty);
        ShowCommonMessage(string.Empty);
        if (GameSystem.Instance.UserSettingManager.IsShowLoginPage)
        {
            ShowLoginWindow();
        }
        else
        {
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.BeginLoginPlatform();
        }
    }

    public void InitLobbyLoading()
    {
        _transLoginWindow.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(true);
        _lblProgress.gameObject.SetActive(true);
        GameTips.gameObject.SetActive(true);
        ShowCommonMessage(string.Empty);
    }

    /// <summary>
    /// Puts the battle loading view (players, map, countdown) over the screen; onInited runs once
    /// it has handed over its progress bar.
    /// </summary>
    public void InitBattleLoading(int mapID, int roomID, List<TeamMatchedUserItem> userList, Action onInited)
    {
        HideLabels();
        _progressBar.gameObject.SetActive(false);
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UIBattleLoading", null, (isSuccess, uiBattleLoadingObj) =>
        {
            GameObject uiBattleLoading = Instantiate(uiBattleLoadingObj) as GameObject;
            uiBattleLoading.transform.parent = transform;
            _uiBattleLoadingController = uiBattleLoading.AddComponent<UIBattleLoadingController>();
            _uiBattleLoadingController.MapID = mapID;
            _uiBattleLoadingController.TeamMatchedUserItemList = userList;
            _uiBattleLoadingController.PlayerLoadingList = new List<PlayerLoadingItem>();
            _uiBattleLoadingController.Init(onInited);
        }, true);
    }

    #endregion

    #region 登录

    /// <summary>
    /// The account window: the account typed there is the one logged in with.
    /// </summary>
    public void ShowLoginWindow()
    {
        string account = GameSystem.Instance.GameLoadingManager.ComCode;
        _inputAccount.value = string.IsNullOrEmpty(account) ? GameSystem.Instance.CommonService.GetUserUniqueID() : account;
        _transLoginWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// A build under review logs in with the account it was last reviewed with; without one the
    /// reviewer picks it in the account window.
    /// </summary>
    public void BeginAuditLogin(Action<bool> onComplete)
    {
        string auditAccount = PlayerPrefs.GetString(AuditAccountKey, string.Empty);
        if (!string.IsNullOrEmpty(auditAccount))
        {
            GameSystem.Instance.GameLoadingManager.ComCode = auditAccount;
        }
        onComplete.Execute(!string.IsNullOrEmpty(auditAccount));
    }

    private const string AuditAccountKey = "AuditAccount";

    private void onLogin()
    {
        string account = _inputAccount.value.Trim();
        if (string.IsNullOrEmpty(account))
        {
            return;
        }
        _transLoginWindow.gameObject.SetActive(false);
        GameSystem.Instance.GameLoadingManager.ComCode = account;
        if (GameSystem.Instance.NetworkProxy.IsConnected)
        {
            // Reached from the audit login, which has connected already.
            PlayerPrefs.SetString(AuditAccountKey, account);
            GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerConnected();
        }
        else if (GameSystem.Instance.GameLoadingManager.IsCanBeginGameServerLogin)
        {
            GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
        }
    }

    #endregion
}
