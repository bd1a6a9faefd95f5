/*
 * Keeps a game's shared client-side services and data in one place, and prices the time left until
 * a server deadline in diamonds. Each service object is made lazily on first property access and
 * kept after that. LoadGameBaseData chains three asynchronous steps. It reads the cached resource
 * list through LoadLocalResourceList, loads the "GameBaseData" asset bundle through WWWService,
 * and decodes the bundle's bytes on a worker task into _baseData. The GetGameParam* lookups and
 * GetCostDiamondToEndTime read that data, so they must run only after loading has finished.
 * ServerStateInfo is an immutable-by-construction snapshot built from the raw ServerStateModel
 * fields.
 */
using DAO;
using Net.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using DAO;

/// <summary>
/// Hub object that lazily creates its services. Several of its methods reach this state through
/// GameSystem.Instance.ResourseManager, not through this, so they assume this object is that
/// instance.
/// </summary>
public class ResourseManager
{
    private ServerStateInfo _serverStateInfo;
    private UpdateManager _updateManager;
    private LanguageService _languageService;
    private WWWService _WWWService;
    private WWWResourceManager _WWWResourceManager;
    private IOService _IOService;

    /// <summary>
    /// Decoded constant and template tables; null until the worker task started by LoadGameBaseData
    /// assigns it.
    /// </summary>
    private GameBaseData _baseData;

    private DAO.GameBaseDataManager _gameBaseDataManager;
    private List<ShopItemTemplate> _shopItemTemplateList;

    /// <summary>
    /// Cached resource list shared by every caller of LoadLocalResourceList; null means not yet
    /// loaded, so the next load reads it again from storage.
    /// </summary>
    private List<ResourseItemInfo> _localResourceItemInfoList;

    #region 初始化
    public ResourseManager()
    {
    }
    #endregion

    #region 属性
    public ServerStateInfo ServerStateInfo
    {
        get
        {
            return _serverStateInfo;
        }
        set
        {
            _serverStateInfo = value;
        }
    }

    public UpdateManager UpdateManager
    {
        get
        {
            if (_updateManager == null)
            {
                _updateManager = new UpdateManager();
            }

            return _updateManager;
        }
    }

    public LanguageService LanguageService
    {
        get
        {
            if (_languageService == null)
            {
                _languageService = new LanguageService();
            }

            return _languageService;
        }
    }

    public WWWService WWWService
    {
        get
        {
            if (_WWWService == null)
            {
                _WWWService = new WWWService();
            }

            return _WWWService;
        }
    }

    public WWWResourceManager WWWResourceManager
    {
        get
        {
            if (_WWWResourceManager == null)
            {
                _WWWResourceManager = new WWWResourceManager();
            }

            return _WWWResourceManager;
        }
    }


    /// <summary>
    /// Lets the current WWWResourceManager reset itself, then drops it, so the next property access
    /// builds a fresh one.
    /// </summary>
    public void Reset()
    {
        if (_WWWResourceManager != null)
        {
            _WWWResourceManager.Reset();
        }

        _WWWResourceManager = null;
    }

    public IOService IOService
    {
        get
        {
            if (_IOService == null)
            {
                _IOService = new IOService();
            }

            return _IOService;
        }
    }

    /// <summary>
    /// Returns null until LoadGameBaseData has finished decoding.
    /// </summary>
    public GameBaseData BaseData { get { return _baseData; } }

    public GameBaseDataManager GameBaseDataManager
    {
        get
        {
            if (_gameBaseDataManager == null)
            {
                _gameBaseDataManager = new GameBaseDataManager();
            }

            return _gameBaseDataManager;
        }
    }

    /// <summary>
    /// Plain stored list; nothing in this class fills or reads it.
    /// </summary>
    public List<ShopItemTemplate> ShopItemTemplateList
    {
        get { return _shopItemTemplateList; }
        set { _shopItemTemplateList = value; }
    }

    #endregion

    #region 方法
    /// <summary>
    /// 计算失效剩余时间的钻石数
    /// </summary>
    /// <param name="serverEndTime"></param>
    /// <returns></returns>
    public int GetCostDiamondToEndTime(DateTime serverEndTime)
    {
        // The result stays 0 when the end time is already past or more than 480 hours away,
        // because no branch below matches those cases.
        int returnValue = 0;

        if (serverEndTime >= GameSystem.Instance.SyncTimeManager.ServerTimeNow)
        {
            // The 18 parameters are price anchors at fixed remaining times: 1 to 5 minutes, then
            // 10, 30 and 60 minutes, then 2, 4, 6, 8, 12, 18, 24, 36 and 48 hours, and finally 480
            // hours. A parameter missing from the table reads as 0.
            int time_diamond_1 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_1");
            int time_diamond_2 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_2");
            int time_diamond_3 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_3");
            int time_diamond_4 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_4");
            int time_diamond_5 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_5");
            int time_diamond_6 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_6");
            int time_diamond_7 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_7");
            int time_diamond_8 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_8");
            int time_diamond_9 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_9");
            int time_diamond_10 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_10");
            int time_diamond_11 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_11");
            int time_diamond_12 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_12");
            int time_diamond_13 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_13");
            int time_diamond_14 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_14");
            int time_diamond_15 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_15");
            int time_diamond_16 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_16");
            int time_diamond_17 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_17");
            int time_diamond_18 = GameSystem.Instance.ResourseManager.GetGameParamIntValue("time_diamond_18");

            // The same span is taken in three units. Minutes choose the short bands, hours choose
            // the long ones, and seconds drive the interpolation.
            double timeMin = (serverEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalMinutes;
            double timeSecond = (serverEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalSeconds;
            double timeHour = (serverEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalHours;

            // Only an exact zero difference lands here; any positive fraction of a minute falls
            // into the 1-minute band.
            if (timeMin == 0)
            {
                returnValue = 0;
            }
            else if (timeMin > 0 && timeMin <= 1)
            {
                returnValue = time_diamond_1;
            }
            else if (timeMin > 1 && timeMin <= 2)
            {
                returnValue = time_diamond_2;
            }
            else if (timeMin > 2 && timeMin <= 3)
            {
                returnValue = time_diamond_3;
            }
            else if (timeMin > 3 && timeMin <= 4)
            {
                returnValue = time_diamond_4;
            }
            else if (timeMin > 4 && timeMin <= 5)
            {
                returnValue = time_diamond_5;
            }
            else if (timeMin > 5 && timeMin <= 10)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_6 - time_diamond_5) / 300f * (timeSecond - 300f) + time_diamond_5));
            }
            else if (timeMin > 10 && timeMin <= 30)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_7 - time_diamond_6) / 1200f * (timeSecond - 600f) + time_diamond_6));
            }
            else if (timeMin > 30 && timeMin <= 60)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_8 - time_diamond_7) / 1800f * (timeSecond - 1800f) + time_diamond_7));
            }
            else if (timeMin > 60 && timeMin <= 120)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_9 - time_diamond_8) / 3600f * (timeSecond - 3600f) + time_diamond_8));
            }
            else if (timeMin > 120 && timeMin <= 240)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_10 - time_diamond_9) / 7200f * (timeSecond - 7200f) + time_diamond_9));
            }
            else if (timeHour > 4 && timeHour <= 6)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_11 - time_diamond_10) / 7200f * (timeSecond - 14400f) + time_diamond_10));
            }
            else if (timeHour > 6 && timeHour <= 8)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_12 - time_diamond_11) / 7200f * (timeSecond - 21600f) + time_diamond_11));
            }
            else if (timeHour > 8 && timeHour <= 12)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_13 - time_diamond_12) / 14400f * (timeSecond - 28800f) + time_diamond_12));
            }
            else if (timeHour > 12 && timeHour <= 18)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_14 - time_diamond_13) / 21600f * (timeSecond - 43200f) + time_diamond_13));
            }
            else if (timeHour > 18 && timeHour <= 24)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_15 - time_diamond_14) / 21600f * (timeSecond - 64800f) + time_diamond_14));
            }
            else if (timeHour > 24 && timeHour <= 36)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_16 - time_diamond_15) / 43200f * (timeSecond - 86400f) + time_diamond_15));
            }
            else if (timeHour > 36 && timeHour <= 48)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_17 - time_diamond_16) / 43200f * (timeSecond - 129600f) + time_diamond_16));
            }
            else if (timeHour > 48 && timeHour <= 480)
            {
                returnValue = (int)Mathf.Round((float)((time_diamond_18 - time_diamond_17) / 1555200f * (timeSecond - 172800f) + time_diamond_17));
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Finds the first constant whose name matches, by linear search; an unknown name returns 0.
    /// The stored text must be a plain integer, or int.Parse throws. _baseData must already be
    /// loaded.
    /// </summary>
    public int GetGameParamIntValue(string paramName)
    {
        int returnValue = 0;

        t_constant_templete paramInt = _baseData.t_constant_templete_List.Find(p => p.name == paramName);

        if (paramInt != null)
        {
            returnValue = int.Parse(paramInt.value.ToString());
        }

        return returnValue;
    }

    public float GetGameParamFloatValue(string paramName)
    {
        float returnValue = 0;

        t_constant_templete paramInt = _baseData.t_constant_templete_List.Find(p => p.name == paramName);

        if (paramInt != null)
        {
            // Parsed with the invariant culture, so the stored value uses a point as the decimal
            // separator whatever the device locale.
            returnValue = float.Parse(paramInt.value.ToString(), CultureInfo.InvariantCulture);
        }

        return returnValue;
    }

    /// <summary>
    /// Same lookup as GetGameParamIntValue, but returns the raw text and gives an empty string for
    /// an unknown name.
    /// </summary>
    public string GetGameParamStringValue(string paramName)
    {
        string returnValue = string.Empty;

        t_constant_templete paramInt = _baseData.t_constant_templete_List.Find(p => p.name == paramName);

        if (paramInt != null)
        {
            returnValue = paramInt.value;
        }

        return returnValue;
    }

    /// <summary>
    /// A null or empty key is logged with the current stack trace and yields an empty string. Any
    /// other key is trimmed before it is looked up in the language table.
    /// </summary>
    public string GetGameWordValue(string wordKey)
    {
        string returnValue = string.Empty;

        if (string.IsNullOrEmpty(wordKey))
        {
            Logger.LogError(string.Format("GetGameWordValue wordKey为空:{0}\n{1}",

                wordKey,
                StackTraceUtility.ExtractStackTrace()));

            return string.Empty;
        }

        returnValue = LanguageService.GetLanguageString(wordKey.Trim());

        return returnValue;
    }

    /// <summary>
    /// Reports the outcome once through onComplate: false if the resource list, the bundle load,
    /// bundle unpacking or decoding fails, and true after the worker has assigned _baseData.
    /// </summary>
    public void LoadGameBaseData(Action<bool> onComplate)
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuc, errorInfo, resItemList) =>
        {
            if (isSuc)
            {
                // Looks up the bundle's list entry by the fixed resource name "GameBaseData".
                ResourseItemInfo gameBaseDataResInfo = resItemList.Find(p => p.ResourceName == "GameBaseData");

                Logger.Log("load gamebasedata io begin:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                GameSystem.Instance.ResourseManager.WWWService.LoadAssetBundle(gameBaseDataResInfo, (suc, errorCode, assetBundle) =>
                     {
                         if (suc)
                         {
                             Logger.Log("load gamebasedata io end:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                             try
                             {
                                 // The bytes are taken before the bundle is unloaded, because
                                 // Unload(true) also destroys the objects loaded from it,
                                 // including the TextAsset. A main asset that is not a TextAsset
                                 // gives null here, and the outer catch reports that case as
                                 // failure.
                                 byte[] gameBaseDataBytes = (assetBundle.mainAsset as TextAsset).bytes;
                                 assetBundle.Unload(true);

                                 // Captured by both delegates. The worker clears it on a decode
                                 // error, and the completion callback passed to RunTask reads it.
                                 bool isSuccess = true;

                                 // Decoding runs through ThreadTaskController.RunTask. The second
                                 // delegate is the completion callback that passes on the captured
                                 // result.
                                 GameSystem.Instance.GameBaseController.ThreadTaskController.RunTask(delegate
                                 {
                                     try
                                     {
                                         MemoryStream ms = new MemoryStream(gameBaseDataBytes);
                                         BinaryReader br = new BinaryReader(ms, Encoding.UTF8);

                                         Logger.Log("begin binary serialize");

                                         DateTime startTime = DateTime.Now;

                                         GameBaseDataDao gameBaseDataDao = new GameBaseDataDao();

                                         // Writes the shared field from inside the task, so
                                         // readers such as GetGameParamIntValue should wait for
                                         // onComplate.
                                         GameSystem.Instance.ResourseManager._baseData = gameBaseDataDao.ReadData(br);

                                         Logger.Log("end binary serialize cost:" + (DateTime.Now - startTime).TotalMilliseconds + " millis");
                                     }
                                     catch (Exception ex)
                                     {
                                         isSuccess = false;
                                         Logger.LogError("加载基础数据失败:" + ex.Message);
                                     }
                                 }, () =>
                                 {
                                     onComplate.Execute(isSuccess);
                                 });
                             }
                             catch (Exception ex)
                             {
                                 Logger.LogError("加载基础数据失败:" + ex.Message);
                                 if (onComplate != null)
                                 {
                                     onComplate(false);
                                 }
                             }
                         }
                         else
                         {
                             onComplate(false);
                         }
                     });
            }
            else
            {
                onComplate(false);
            }
        });
    }


    #region 本地资源列表

    /// <summary>
    /// Drops the cached list without emptying it, so lists already handed to callers stay intact.
    /// The next LoadLocalResourceList reads from storage again.
    /// </summary>
    public void ResetLocalResourceItemInfoList()
    {
        Logger.Log("ResetLocalResourceItemInfoList!!!!!!!!!!!");

        _localResourceItemInfoList = null;
    }

    /// <summary>
    /// An empty cached list counts as not loaded, just like a null one.
    /// </summary>
    public bool IsResourseItemInfoListLoaded()
    {
        bool result = false;

        if (_localResourceItemInfoList != null && _localResourceItemInfoList.Count > 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns the first entry with a matching ID, or null when nothing matches or no list is
    /// cached. It never triggers a load.
    /// </summary>
    public ResourseItemInfo GetResourseItemInfoByResID(string resourceID)
    {
        ResourseItemInfo result = null;

        if (_localResourceItemInfoList != null)
        {
            for (int i = 0; i < _localResourceItemInfoList.Count; i++)
            {
                if (_localResourceItemInfoList[i].ResourceID == resourceID)
                {
                    result = _localResourceItemInfoList[i];
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same as GetResourseItemInfoByResID, but matches by ResourceName; the first match wins.
    /// </summary>
    public ResourseItemInfo GetResourseItemInfoByResName(string resourceName)
    {
        ResourseItemInfo result = null;

        if (_localResourceItemInfoList != null)
        {
            for (int i = 0; i < _localResourceItemInfoList.Count; i++)
            {
                if (_localResourceItemInfoList[i].ResourceName == resourceName)
                {
                    result = _localResourceItemInfoList[i];
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Checks only the persistent copy of the list, the one LoadLocalResourceList prefers.
    /// </summary>
    public bool IsPersistentResourceListInfoExist()
    {
        string resourceListResItemFilePath = "ResourseManager/Config/ResourseListInfo.json";

        return GameSystem.Instance.ResourseManager.IOService.IsPersistentFileExist(resourceListResItemFilePath);
    }

    /// <summary>
    /// Unlike ResetLocalResourceItemInfoList, this empties the list object itself. Any caller that
    /// kept the list returned by LoadLocalResourceList sees it become empty too.
    /// </summary>
    public void ClearLocalResItemInfoListBuffer()
    {
        if (_localResourceItemInfoList != null)
        {
            _localResourceItemInfoList.Clear();
            _localResourceItemInfoList = null;

            Logger.Log("本地资源列表不为空，清除本地资源列表缓存！");
        }
    }


    /// <summary>
    /// Serves the cached list if there is one. Otherwise it prefers the list file in persistent
    /// storage and falls back to the copy bundled in StreamingAssets. Callers always receive the
    /// cached instance itself, not a copy.
    /// </summary>
    public void LoadLocalResourceList(Action<bool, string, List<ResourseItemInfo>> onComplete)
    {
        if (_localResourceItemInfoList == null)
        {
            string resourceListResItemFilePath = "ResourseManager/Config/ResourseListInfo.json";

            if (GameSystem.Instance.ResourseManager.IOService.IsPersistentFileExist(resourceListResItemFilePath))
            {
                GameSystem.Instance.ResourseManager.IOService.LoadPersistentFileText(resourceListResItemFilePath,
                    result =>
                    {
                        if (result.IsSuccess)
                        {
                            try
                            {
                                string resourceListJson = result.Text;

                                List<ResourseItemInfo> resourceListInfo = GetResourseItemList(resourceListJson);
                                _localResourceItemInfoList = resourceListInfo;

                                // The list is cached before the callback runs, so nested lookups
                                // made from inside the callback already see it.
                                onComplete(true, string.Empty, resourceListInfo);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex.Message);
                                // Read or parse errors from the persistent file are reported as
                                // failure, with the message, and nothing is cached.
                                onComplete(false, ex.Message, null);
                            }
                        }
                        else
                        {
                            onComplete(false, result.ErrorText, null);
                        }
                    });
            }
            else
            {
                GameSystem.Instance.ResourseManager.WWWService.LoadStreamingAssetsString("ResourseListInfo.json", loadStringResult =>
                {
                    if (loadStringResult.IsSuccess)
                    {
                        // This bundled-file branch has no try/catch around parsing, unlike the
                        // persistent-file branch.
                        List<ResourseItemInfo> resourceListInfo = GetResourseItemList(loadStringResult.Text);
                        _localResourceItemInfoList = resourceListInfo;

                        onComplete(true, string.Empty, resourceListInfo);
                    }
                    else
                    {
                        // A failed read of the bundled file still reports success, with a new
                        // empty list. The cache stays null, so the next call tries again.
                        onComplete(true, string.Empty, new List<ResourseItemInfo>());
                    }
                });
            }
        }
        else
        {
            onComplete(true, string.Empty, _localResourceItemInfoList);
        }
    }

    /// <summary>
    /// Flattens the deserialized list into ResourseItemInfo entries. Dependency items come first
    /// with IsDependence set, then the ordinary items; their fields are copied one to one.
    /// </summary>
    public List<ResourseItemInfo> GetResourseItemList(string resourseListJson)
    {
        List<ResourseItemInfo> resourceItemInfoList = new List<ResourseItemInfo>();

        ResourseListInfo resourseListInfo = SerializeUtil.JsonDeserialize<ResourseListInfo>(resourseListJson);

        foreach (ResourceItem dependenceResInfo in resourseListInfo.DependenceResourceItemList)
        {
            ResourseItemInfo tmpInfo = new ResourseItemInfo();
            tmpInfo.ResourceID = dependenceResInfo.ID;
            tmpInfo.ResoursePath = dependenceResInfo.Path;
            tmpInfo.MD5 = dependenceResInfo.MD5;
            tmpInfo.ResourceName = dependenceResInfo.ResourceName;
            tmpInfo.ResourceLength = dependenceResInfo.Length;
            tmpInfo.LastWriteTime = dependenceResInfo.LastWriteTime;
            tmpInfo.IsDependence = true;
            tmpInfo.SubAssets.AddRange(dependenceResInfo.SubAsset);
            resourceItemInfoList.Add(tmpInfo);
        }

        foreach (ResourceItem resInfo in resourseListInfo.ResourceItemList)
        {
            ResourseItemInfo tmpInfo = new ResourseItemInfo();
            tmpInfo.ResourceID = resInfo.ID;
            tmpInfo.ResoursePath = resInfo.Path;
            tmpInfo.MD5 = resInfo.MD5;
            tmpInfo.ResourceName = resInfo.ResourceName;
            tmpInfo.ResourceLength = resInfo.Length;
            tmpInfo.LastWriteTime = resInfo.LastWriteTime;
            tmpInfo.IsDependence = false;
            tmpInfo.SubAssets.AddRange(resInfo.SubAsset);
            resourceItemInfoList.Add(tmpInfo);
        }

        return resourceItemInfoList;
    }

    #endregion

    #endregion
}


/// <summary>
/// 服务器状态信息
/// </summary>
public class ServerStateInfo
{
    #region 字段

    /// <summary>
    /// The fields are filled only by Create; the setters below can change them afterwards.
    /// </summary>
    private Version _serverVersion;
    private ServerState _resouseServerState;
    private ServerState _gameServerState;

    private string _resourceServerAddress;
    private string _resourceStateNotice;
    private string _gameServerStateNotice;

    private string _gameServerIP;
    private int _gameServerPort;

    private int _platformID;

    /// <summary>
    /// Starts as true, but Create always overwrites it from isPass.
    /// </summary>
    private bool _isPassAudit = true;

    #endregion

    #region 初始化

    /// <summary>
    /// Private, so every instance comes from Create.
    /// </summary>
    private ServerStateInfo()
    {
    }

    /// <summary>
    /// Maps the raw model field by field. System.Version throws if resourceVersion is null or
    /// malformed, so Create fails in that case. The state integers are cast to ServerState without
    /// range checks. IsPassAudit is true only when isPass is exactly 1, and any other value means
    /// false.
    /// </summary>
    public static ServerStateInfo Create(ServerStateModel stateModel)
    {
        return new ServerStateInfo()
        {
            _serverVersion = new Version(stateModel.resourceVersion),
            _resouseServerState = (ServerState)stateModel.resourceServerState,
            _gameServerState = (ServerState)stateModel.gameServerState,
            _resourceServerAddress = stateModel.resouseAddress,
            _resourceStateNotice = stateModel.resourceNotice,
            _gameServerStateNotice = stateModel.gameNotice,
            _platformID = stateModel.platType,
            _gameServerIP = stateModel.gameAddress,
            _gameServerPort = stateModel.gamePort,
            _isPassAudit = stateModel.isPass == 1,
        };
    }

    #endregion

    #region 属性

    public Version ServerVersion
    {
        get
        {
            return _serverVersion;
        }
        set
        {
            _serverVersion = value;
        }
    }

    public ServerState ResouseServerState
    {
        get
        {
            return _resouseServerState;
        }
        set
        {
            _resouseServerState = value;
        }
    }

    public ServerState GameServerState
    {
        get
        {
            return _gameServerState;
        }
        set
        {
            _gameServerState = value;
        }
    }

    public string ResourceServerAddress
    {
        get
        {
            return _resourceServerAddress;
        }
        set
        {
            _resourceServerAddress = value;
        }
    }

    public string ResourceStateNotice
    {
        get
        {
            return _resourceStateNotice;
        }
        set
        {
            _resourceStateNotice = value;
        }
    }

    public string GameServerStateNotice
    {
        get
        {
            return _gameServerStateNotice;
        }
        set
        {
            _gameServerStateNotice = value;
        }
    }

    public string GameServerIP
    {
        get
        {
            return _gameServerIP;
        }
        set
        {
            _gameServerIP = value;
        }
    }

    public int GameServerPort
    {
        get
        {
            return _gameServerPort;
        }
        set
        {
            _gameServerPort = value;
        }
    }

    public int PlatformID
    {
        get
        {
            return _platformID;
        }
        set
        {
            _platformID = value;
        }
    }

    public bool IsPassAudit
    {
        get
        {
            return _isPassAudit;
        }
        set
        {
            _isPassAudit = value;
        }
    }
    #endregion
}

/// <summary>
/// Raw server-status fields with no logic of their own; Create copies them into a ServerStateInfo.
/// </summary>
public class ServerStateModel   
{
    #region 字段

    #endregion

    #region 初始化
    public ServerStateModel()
    {
    }
    #endregion

    #region 属性

    public string resourceVersion { get; set; }

    public int resourceServerState { get; set; }

    public string resouseAddress { get; set; }

    public string resourceNotice { get; set; }

    public int gameServerState { get; set; }

    public string gameNotice { get; set; }


    public int platType { get; set; }

    public string gameAddress { get; set; }

    public int gamePort { get; set; }

    /// <summary>
    /// Treated as a flag by Create, where only the value 1 counts as passed.
    /// </summary>
    public int isPass { get; set; }
    #endregion
}
