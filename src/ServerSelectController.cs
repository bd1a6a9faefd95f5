/*
 * Runs the pre-login server selection screen. Start fills the input fields from PlayerPrefs or
 * built-in defaults and begins in debug mode, where the resource server, game server, port and
 * platform are typed by hand. Release mode asks only for a server-state URL. OnGUI draws
 * immediate-mode helpers on top every pass: a quick-pick list of preset servers for the current
 * mode, a debug settings panel and a panel for choosing the platform account id. Either OK button
 * calls OnCheckServer, which writes the values into UserSettingManager, starts the game and stores
 * them for the next launch.
 */
using UnityEngine;
using Net.Model;
using System.Collections.Generic;
using System;


public class ServerSelectController : MonoBehaviour
{

    #region 平台帐号管理
    /// <summary>
    /// Preset for the quick-pick list. Debug entries use all four address fields. Release entries
    /// use only ServerName and AssetsServer, which then holds the server-state URL.
    /// </summary>
    public class SeverItem
    {
        public string ServerName;
        public string AssetsServer;
        public string GameServer;
        public int GamePort;      

        public bool IsDebugMode; //是否是调试 模式

        /// <summary>
        /// Entries built with an initializer alone default to debug mode.
        /// </summary>
        public SeverItem()
        {
            IsDebugMode = true;
        }

        public SeverItem(bool isDebugMode)
        {
            this.IsDebugMode = isDebugMode;
        }
    }

    /// <summary>
    /// 当前平台ID，为空表示用机器码登录
    /// </summary>
    internal static string PlatformID = String.Empty;
   
    #endregion

    /// <summary>
    /// PlayerPrefs keys; the port is stored as a string under its key.
    /// </summary>
    private const string ResourceServerKey = "ResourceServerKey";
    private const string GameServerKey = "GameServerKey";
    private const string GameServerPortKey = "GameServerPortKey";
    private const string ServerStateBaseUrlKey = "ServerStateBaseUrlKey";

    private Font _fontSIMHEI;
    private bool _isDebugMode;
    private Transform _transDebugMode;
    private Transform _transReleaseMode;
    private UIButton _btnDebugModeOK;
    private UIButton _btnReleaseModeOK;
    private UIInput _inputResourceServer;
    private UIInput _inputGameServer;
    private UIInput _inputGameServerPort;
    private UIInput _inputGamePlatform;
    private UILabel _lblErrorInfo;

    private UIInput _inputServerStateBaseUrl;
    /// <summary>
    /// Fallbacks that Start uses when the matching PlayerPrefs key is absent.
    /// </summary>
    private string _defaultResourceServer = "http://203.0.113.1/TankData/";
    private string _defaultGameServer = "203.0.113.2";
    private int _defaultGameServerPort = 12345;
    private string _defaultServerStateBaseUrl = "http://203.0.113.4:8081/tankgm/GameLoginServlet";

    private List<SeverItem> _serverItemList = new List<SeverItem>();

    #region 平台帐号管理

    /// <summary>
    /// Backing list for UniqueIDList, loaded lazily from PlayerPrefs.
    /// </summary>
    List<string> _uniqueIDList;      
    #endregion

    /// <summary>
    /// Text of the new platform id field. It is kept in a field because OnGUI rebuilds the text
    /// area on every pass.
    /// </summary>
    string _curInputUserID = string.Empty;

    private bool isShowSystemInfo = false;

    /// <summary>
    /// These two flags choose which left-side panel OnGUI draws. Each panel's Close button clears
    /// its own flag.
    /// </summary>
    bool _isShowDebugSetting = false;
    bool _isShowMultiLogin = false;
   
    // Use this for initialization
    private void Start()
    {
        GameSystem.Instance.UserSettingManager.IsShowLoginPage = true;

        // initUI must run before the loads below, because they write into the inputs it finds.
        initUI();

        // A saved value wins over the default. E.g. with nothing saved, the port input shows the
        // default port as text.
        if (PlayerPrefs.HasKey(ResourceServerKey))
        {
            _inputResourceServer.value = PlayerPrefs.GetString(ResourceServerKey);
        }
        else
        {
            _inputResourceServer.value = _defaultResourceServer;
        }

        if (PlayerPrefs.HasKey(GameServerKey))
        {
            _inputGameServer.value = PlayerPrefs.GetString(GameServerKey);
        }
        else
        {
            _inputGameServer.value = _defaultGameServer;
        }

        if (PlayerPrefs.HasKey(GameServerPortKey))
        {
            _inputGameServerPort.value = PlayerPrefs.GetString(GameServerPortKey);
        }
        else
        {
            _inputGameServerPort.value = _defaultGameServerPort.ToString();
        }

        if (PlayerPrefs.HasKey(ServerStateBaseUrlKey))
        {
            _inputServerStateBaseUrl.value = PlayerPrefs.GetString(ServerStateBaseUrlKey);
        }
        else
        {
            _inputServerStateBaseUrl.value = _defaultServerStateBaseUrl.ToString();
        }

        // Always starts in debug mode. Release mode is reached only through the debug settings
        // panel.
        updateDebugModeUI(true);

        // Replaces the empty list created by the field initializer with the presets.
        initServerList();
    }

    private void initUI()
    {
        // Loaded once here and assigned to GUI.skin in OnGUI, where the IMGUI skin is used.
        _fontSIMHEI = Resources.Load<Font>("Fonts/PingFangBold");
        _transDebugMode = transform.Find("Camera/Anchor/WindowDebugMode");
        _transReleaseMode = transform.Find("Camera/Anchor/WindowReleaseMode");

        _inputResourceServer = _transDebugMode.Find("Grid/InputResourceServer").GetComponent<UIInput>();
        _inputGameServer = _transDebugMode.Find("Grid/InputGameServer").GetComponent<UIInput>();
        _inputGameServerPort = _transDebugMode.Find("Grid/InputGameServerPort").GetComponent<UIInput>();
        // Found under the debug window, so the platform name is read only in debug mode.
        _inputGamePlatform = _transDebugMode.Find("Grid/InputPlatform").GetComponent<UIInput>(); //平台  --暂时 
        _lblErrorInfo = _transDebugMode.Find("LabelErrorInfo").GetComponent<UILabel>();

        _inputServerStateBaseUrl = _transReleaseMode.Find("Grid/InputServerStateBaseUrl").GetComponent<UIInput>();

        _btnDebugModeOK = _transDebugMode.Find("BtnOK").GetComponent<UIButton>();
        _btnReleaseModeOK = _transReleaseMode.Find("BtnOK").GetComponent<UIButton>();

        // Both OK buttons share one handler, and OnCheckServer tells the modes apart by
        // _isDebugMode.
        EventDelegate.Set(_btnDebugModeOK.onClick, OnCheckServer);
        EventDelegate.Set(_btnReleaseModeOK.onClick, OnCheckServer);
    }

    /// <summary>
    /// Shows exactly one of the two windows. The flag also filters the quick-pick list and picks
    /// the branch in OnCheckServer.
    /// </summary>
    private void updateDebugModeUI(bool isDebugMode)
    {
        _isDebugMode = isDebugMode;
        _transDebugMode.gameObject.SetActive(isDebugMode);
        _transReleaseMode.gameObject.SetActive(!isDebugMode);
    }

    private void initServerList()
    {
        _serverItemList = new List<SeverItem>();
        _serverItemList.Add(new SeverItem
        { 
            ServerName = "新外网测试_87",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "203.0.113.3",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "外网测试_31",
            AssetsServer = "http://res.example/TankData_waiwang/TankData/",
            GameServer = "203.0.113.4",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "内网测试_183",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "203.0.113.2",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "I_dev_A",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "192.168.24.10",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "I_dev_B",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "192.168.24.9",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "I_dev_C",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "192.168.24.12",
            GamePort = 12345
        });

        _serverItemList.Add(new SeverItem
        {
            ServerName = "I_dev_D",
            AssetsServer = "http://203.0.113.1/TankData/",
            GameServer = "192.168.24.27",
            GamePort = 12345
        });


        // Release presets: only a name and the server-state URL carried in AssetsServer.
        _serverItemList.Add(new SeverItem(false) { ServerName = "外网正式_31", AssetsServer = "http://203.0.113.4:8081/tankgm/GameLoginServlet" });
        _serverItemList.Add(new SeverItem(false) { ServerName = "I_dev_C", AssetsServer = "http://192.168.24.250:8081/tankgm/GameLoginServlet" });

    }

    /// <summary>
    /// 服务器列表，快速选择
    /// </summary>
    private void showServerList()
    {
        // Changes the shared button skin, so it affects every later button drawn in the same OnGUI
        // pass.
        GUI.skin.button.fontSize = 14;

        // A 200-pixel column at the right edge, starting 50 pixels down; e.g. on a 1280-wide
        // screen it starts at x = 1080.
        GUILayout.BeginArea(new Rect(Screen.width - 200, 50, 200, Screen.height));
        GUILayout.Label("服务器选择:");

        foreach (var s in _serverItemList)
        {
            // Only presets of the current mode are listed, so switching mode swaps the list on the
            // next pass.
            if (s.IsDebugMode != _isDebugMode)
            {
                continue;
            }

            if (GUILayout.Button(s.ServerName, GUILayout.Width(150), GUILayout.Height(50)))
            {
                // A click only overwrites the input fields; nothing is saved or started until OK.
                if (s.IsDebugMode)
                {
                    _inputGameServer.value = s.GameServer;
                    _inputGameServerPort.value = s.GamePort.ToString();
                    _inputResourceServer.value = s.AssetsServer;
                }
                else
                {
                    _inputServerStateBaseUrl.value = s.AssetsServer;
                }              
            }
        }
        
        GUILayout.EndArea();
    }

    private void showLogAbleInfo()
    {
        GUI.skin.button.fontSize = 14;

        GUILayout.BeginArea(new Rect(50, 50, 300, Screen.height));
        GUILayout.Label("日志开关 (默认全关闭，重启失效):");
        GUILayout.Label("打开日志会影响效率，卡。");
        GUILayout.Label("打开深度日志，日志巨多，更卡。");
        if (GUILayout.Button("Log.Enable", GUILayout.Width(150), GUILayout.Height(50)))
        {
            GameSystem.Instance.UserSettingManager.SetEnableLog(true);
        }
        if (GUILayout.Button("Log.Disable", GUILayout.Width(150), GUILayout.Height(50)))
        {
            GameSystem.Instance.UserSettingManager.SetEnableLog(false);
        }
        if (GUILayout.Button("DeepLog.Enable", GUILayout.Width(150), GUILayout.Height(50)))
        {
            // Deep logging is saved in PlayerPrefs and also set on the static flag so it takes
            // effect now.
            PlayerPrefs.SetInt("IsLogLoadAssetInfo", 1);
            GameBaseController.IsLogLoadAssetInfo = true;  //加载资源过程的日志
        }
        if (GUILayout.Button("DeepLog.Disable", GUILayout.Width(150), GUILayout.Height(50)))
        {
            PlayerPrefs.SetInt("IsLogLoadAssetInfo", 0);
            GameBaseController.IsLogLoadAssetInfo = false;
        }

        GUILayout.Space(20);
        if (GUILayout.Button("IO并发=1", GUILayout.Width(150), GUILayout.Height(50)))
        {
            // Only lowers the IO concurrency to 1; this panel offers no way to raise it again.
            WWWResourceManager.MaxIOLoadingCount = 1;  //IO并发加载数量
        }

        GUILayout.Space(20);
        // These two buttons swap between the debug and release windows.
        if (GUILayout.Button("自定义登陆", GUILayout.Width(150), GUILayout.Height(50)))
        {
            updateDebugModeUI(true);
        }

        if (GUILayout.Button("正式版登录", GUILayout.Width(150), GUILayout.Height(50)))
        {
            updateDebugModeUI(false);
        }

        GUILayout.Space(20);
        if (GUILayout.Button("清本地资源", GUILayout.Width(150), GUILayout.Height(50)))
        {
            GameSystem.Instance.ResourseManager.IOService.ClearLocalAsset();
        }


        GUILayout.Space(20);
        if (GUILayout.Button("Close", GUILayout.Width(150), GUILayout.Height(50)))
        {
            // Closing lets OnGUI draw the multi-login area again.
            _isShowDebugSetting = false;
        }

        GUILayout.EndArea();
    }

    private void showDebugSettingButton()
    {
        GUI.skin.button.fontSize = 14;

        // Same top-left spot as the settings panel it opens.
        GUILayout.BeginArea(new Rect(50, 50, 300, Screen.height));
        if (GUILayout.Button("DebugSettings", GUILayout.Width(150), GUILayout.Height(50)))
        {
            _isShowDebugSetting = true;
        }

        GUILayout.EndArea();
    }


    #region 平台帐号管理

    private void showMultiLoginButton()
    {
        GUI.skin.button.fontSize = 14;

        // Placed 70 pixels below the DebugSettings button, so both show together when neither
        // panel is open.
        GUILayout.BeginArea(new Rect(50, 120, 1024, Screen.height));

        if (GUILayout.Button("多开", GUILayout.Width(150), GUILayout.Height(50)))
        {
            _isShowMultiLogin = true;
        }

        // An empty PlatformID shows the device unique identifier instead.
        if (string.IsNullOrEmpty(PlatformID))
        {
            GUILayout.Label("当前登录帐号:" + SystemInfo.deviceUniqueIdentifier + " (机器码)");
        }
        else
        {
            GUILayout.Label("当前登录帐号:" + PlatformID);
        }


        GUILayout.EndArea();
    }

    public List<string> UniqueIDList
    {
        get
        {
            // Loads once. The saved value is split on commas and empty pieces are dropped, so
            // "a,,b," gives [a, b]. An id that itself contains a comma comes back as two ids.
            if (_uniqueIDList == null)
            {
                _uniqueIDList = new List<string>();

                if (PlayerPrefs.HasKey("UniqueIDList"))
                {
                    string t = PlayerPrefs.GetString("UniqueIDList");
                    if (!string.IsNullOrEmpty(t))
                    {
                        string[] tArr = t.Split(',');
                        foreach (var s in tArr)
                        {
                            if (!string.IsNullOrEmpty(s))
                            {
                                _uniqueIDList.Add(s);
                            }
                        }
                    }
                }
            }

            return _uniqueIDList;
        }
    }

    private void saveUniqueIDList()
    {
        string t = string.Empty;
        foreach (var s in UniqueIDList)
        {
            t += s + ",";
        }

        // Each id gets a trailing comma, then the ends are trimmed: [a, b] gives "a,b," and then
        // "a,b". An empty list saves an empty string, and PlayerPrefs.Save writes it out
        // immediately.
        t = t.Trim(',');

        PlayerPrefs.SetString("UniqueIDList", t);
        PlayerPrefs.Save();
    }

    private void showMultiLoginInfo()
    {
        GUI.skin.button.fontSize = 14;

        GUILayout.BeginArea(new Rect(50, 50, 1024, Screen.height));

        // Empties the saved id list and returns to the device identifier.
        if (GUILayout.Button("Clear(NotDelete)", GUILayout.Width(150), GUILayout.Height(50)))
        {
            UniqueIDList.Clear();
            saveUniqueIDList();
            PlatformID = string.Empty;
        }


        if (string.IsNullOrEmpty(PlatformID))
        {
            GUILayout.Label("当前登录帐号:" + SystemInfo.deviceUniqueIdentifier + " (机器码)");
        }
        else
        {
            GUILayout.Label("当前登录帐号:" + PlatformID);
        }

        // Switches back to the device identifier without touching the saved list.
        if (GUILayout.Button("本机机器码", GUILayout.Width(150), GUILayout.Height(50)))
        {
            PlatformID = string.Empty;
        }

        // One button per saved id. Clicking sets PlatformID, which is static, so it keeps its
        // value in this process after the screen goes away, but it is not saved itself.
        for (int i = 0; i < UniqueIDList.Count; i++)
        {
            var s = UniqueIDList[i];

            if (GUILayout.Button(s, GUILayout.Width(150), GUILayout.Height(50)))
            {
                PlatformID = s;
            }
        }

        GUILayout.Space(20);
        GUILayout.Label("新平台ID登录，建议用自己名字前缀(如 demo1)：");
        // GUILayout.TextArea returns the edited text each pass, so it must be written back for
        // typing to stick.
        _curInputUserID = GUILayout.TextArea(_curInputUserID, GUILayout.Width(150));

        if (GUILayout.Button("Add", GUILayout.Width(150), GUILayout.Height(50)))
        {
            // Empty input is ignored. There is no duplicate check, so the same id can be stored
            // twice. The new id becomes current at once and the field is cleared.
            if (!string.IsNullOrEmpty(_curInputUserID))
            {
                UniqueIDList.Add(_curInputUserID);
                saveUniqueIDList();

                PlatformID = _curInputUserID;
                _curInputUserID = string.Empty;
            }
        }


        GUILayout.Space(20);

        GUILayout.Space(20);
        if (GUILayout.Button("Close", GUILayout.Width(150), GUILayout.Height(50)))
        {
            _isShowMultiLogin = false;
        }

        GUILayout.EndArea();
    }

    #endregion


    /// <summary>
    /// Unity may call this several times per frame. The server list is always drawn, and the two
    /// flags decide the left side: with neither set, both the DebugSettings and multi-login buttons
    /// show; with one set, only its panel shows. Both panels sit at (50, 50), and the conditions
    /// below never draw both.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin.font = _fontSIMHEI;

        showServerList();
        if (!_isShowMultiLogin)
        {
            if (_isShowDebugSetting)
            {
                showLogAbleInfo(); //日志模式
            }
            else
            {
                showDebugSettingButton();
            }
        }

        if (!_isShowDebugSetting)
        {
            if (this._isShowMultiLogin)
            {
                showMultiLoginInfo();
            }
            else
            {
                showMultiLoginButton();
            }
        }
    }

    private void OnCheckServer()
    {
        // Debug mode validates its input; release mode does not.
        if (_isDebugMode)
        {
            _lblErrorInfo.text = string.Empty;
            string resourceServer = _inputResourceServer.value.Trim();
            string gameServer = _inputGameServer.value.Trim();
            int gameServerPort = 0;

            string gamePlatform = _inputGamePlatform.value.Trim();//平台试下

            // The port is checked first, so a non-numeric port shows the port error even when the
            // addresses are empty. Any value Int32.TryParse accepts passes, including 0 or
            // negative numbers.
            bool isNumber = Int32.TryParse(_inputGameServerPort.value.Trim(), out gameServerPort);
            if (isNumber)
            {
                if (string.IsNullOrEmpty(resourceServer) || string.IsNullOrEmpty(gameServer))
                {
                    _lblErrorInfo.text = "请填写资源服务器和游戏服务器地址！";
                }
                else
                {
                    // All settings, including a possibly empty platform name, are written before
                    // RunGame is called.
                    GameSystem.Instance.UserSettingManager.IsDebugMode = true;
                    GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress = resourceServer;
                    GameSystem.Instance.UserSettingManager.GameServerIP = gameServer;
                    GameSystem.Instance.UserSettingManager.GameServerPort = gameServerPort;
                    GameSystem.Instance.UserSettingManager.PlatformName = gamePlatform; //平台试下
                    // The values go into PlayerPrefs only after RunGame returns. This method does
                    // not call PlayerPrefs.Save, so Unity writes them out at its next save or on a
                    // normal quit.
                    GameSystem.Instance.GameLoadingManager.RunGame(false);

                    //保存数据 
                    PlayerPrefs.SetString(ResourceServerKey, resourceServer);
                    PlayerPrefs.SetString(GameServerKey, gameServer);
                    PlayerPrefs.SetString(GameServerPortKey, gameServerPort.ToString());
                }
            }
            else
            {
                _lblErrorInfo.text = "请填写正确的游戏服务器端口号！";
            }
        }
        else
        {
            // Release mode takes the trimmed URL as is, even when empty, and stores it the same
            // way after RunGame.
            GameSystem.Instance.UserSettingManager.IsDebugMode = false;
            string serverUrl = _inputServerStateBaseUrl.value.Trim();
            GameSystem.Instance.UserSettingManager.ServerStateBaseUrl = serverUrl;
            GameSystem.Instance.GameLoadingManager.RunGame(false);
            PlayerPrefs.SetString(ServerStateBaseUrlKey, serverUrl);
        }
    }
}
