// Stand-in for the Android channel SDKs the game reaches through AndroidJavaObject: a plain
// stand-in that answers the way an SDK does, through UnitySendMessage to the listener object.
// It is initialised at once, logs in as a test account, and a purchase always ends unpaid.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ChannelSdk
{
    /// <summary>The object the game's listener sits on, which SDK answers are sent to.</summary>
    public const string ListenerObject = "GameBaseManager/ExternalInteractionController";

    /// <summary>
    /// The account the SDK reports as logged in. Its ids, open ids and session tokens all name this
    /// account (the server stand-in takes a token as verified).
    /// </summary>
    public static string TestAccount = "test-account";

    /// <summary>
    /// Channels whose game-side caller leaves the init answer to the SDK (the others report it
    /// themselves and only start the SDK).
    /// </summary>
    static readonly string[] ChannelsAnsweringInit = { "Tank360", "Tank7k7k", "TankAiYingYong", "TankBaidu", "TankChongchong", "TankDangleAndroid", "TankDouWan", "TankGuoPan", "Tankm4399" };

    /// <summary>
    /// What each channel's SDK tells its listener on a login, before OnPlatformLoginComplate: the
    /// listener's setters, in the order the SDK calls them.
    /// </summary>
    static readonly Dictionary<string, string[]> LoginSetters = new Dictionary<string, string[]>
    {
        { "Tank360", new[] { "OnGetUserName", "OnGetUserID" } },
        { "Tank7k7k", new[] { "OnGetUid", "OnGetToken" } },
        { "TankBaidu", new[] { "OnGetUid", "OnGetToken", "OnGetExtra" } },
        { "TankChongchong", new[] { "OnGetUid", "OnGetToken" } },
        { "TankDangleAndroid", new[] { "OnGetUserName", "OnGetUserID", "OnGetNickName" } },
        { "TankDouWan", new[] { "OnGetUserID", "OnGetPlatformTokenExpire" } },
        { "TankGuoPan", new[] { "OnGetUserID", "OnGetUserName", "OnGetLoginToken" } },
        { "TankHaima", new[] { "OnGetUserID", "OnGetLoginToken" } },
        { "TankHuaWei", new[] { "OnGetToken" } },
        { "TankHuli", new[] { "OnGetUid", "OnGetToken" } },
        { "TankJL", new[] { "OnGetUserName", "OnGetUserID" } },
        { "TankJiFeng", new[] { "OnGetUid", "OnGetToken", "OnGetExtra" } },
        { "TankKaopu", new[] { "OnGetUid", "OnGetToken", "OnGetOpenID", "OnGetLoginURL", "OnGetIME", "OnGetTagID", "OnGetTag", "OnGetDeviceType", "OnGetChanelKey" } },
        { "TankLianXiang", new[] { "OnGetUid", "OnGetToken" } },
        { "TankMuZhiWan_SAMSUNG", new[] { "OnGetUid", "OnGetToken", "OnGetExtra", "OnGetDownloadplatformID" } },
        { "TankMuZhiWan", new[] { "OnGetOpenid", "OnGetToken", "OnGetPlat" } },
        { "TankMuMaYi", new[] { "OnGetMumayiUid", "OnGetMumayiToken", "OnGetMumayiSession" } },
        { "TankOPPO", new[] { "OnGetUserName", "OnGetUserID", "OnGetToken", "OnGetTokenSecret" } },
        { "TankTS", new[] { "OnGetUid", "OnGetToken", "OnGetExtra", "OnGetDownloadplatformID" } },
        { "TankToutiao", new[] { "OnGetUid", "OnGetToken" } },
        { "TankVivo", new[] { "OnGetUserName", "OnGetUserID" } },
        { "XiaoMi", new[] { "OnGetXiaomiUID", "OnGetXiaomiSession" } },
        { "TankYingYongBao", new[] { "OnSetOpenid", "OnSetOpenkey" } },
        { "Tankm4399", new[] { "OnGetUserName", "OnGetUserID", "OnGetNickName" } },
        { "Tank_YingYongHui", new[] { "OnGetToken" } },
        { "TankYouLong", new[] { "OnGetUserName", "OnGetUserID", "OnGetNickName" } },
    };

    /// <summary>Setters of what is neither the account nor a name (extras, expiry, download platform...).</summary>
    static readonly string[] PlainSetters = { "OnGetExtra", "OnGetPlatformTokenExpire", "OnGetDownloadplatformID", "OnGetLoginURL", "OnGetIME", "OnGetTagID", "OnGetTag", "OnGetDeviceType", "OnGetChanelKey" };

    static string _channel = string.Empty;

    /// <summary>Makes AndroidJavaObject calls reach the SDK of the build's channel (GameConfig's Channel).</summary>
    public static void Install()
    {
        TextAsset config = Resources.Load("Config/GameConfig") as TextAsset;
        foreach (string line in new StringReader(config.text).ReadToEnd().Split('\n'))
        {
            string[] pair = line.Split('=');
            if (pair.Length == 2 && pair[0].Trim() == "Channel")
            {
                _channel = pair[1].Trim();
            }
        }
        PlayerHost.AndroidCall = call;
    }

    static object call(string className, string methodName, object[] args)
    {
        if (methodName != "currentActivity")
        {
            Debug.Log("channel SDK " + _channel + ": " + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }
        switch (methodName)
        {
            case "currentActivity":
                return "com.unity3d.player.UnityPlayerActivity";
            case "InitPlatform":
                if (System.Array.IndexOf(ChannelsAnsweringInit, _channel) >= 0)
                {
                    PlayerHost.UnitySendMessage(ListenerObject, "OnInitPlatformComplate", string.Empty);
                }
                return null;
            case "InitPlatformSDK":
                PlayerHost.UnitySendMessage(ListenerObject, "OnInitPlatformComplate", string.Empty);
                return null;
            case "GetMZWPlat":
                return 2;
            case "BeginLoginPlatform":
                login(null);
                return null;
            case "QQLogin":
                login("1");
                return null;
            case "WXLogin":
                login("2");
                return null;
            case "BeginBuy":
                if (_channel == "TankAiYingYong")
                {
                    PlayerHost.UnitySendMessage(ListenerObject, "OnPayComplete", "{\"result\":\"1\",\"data\":\"cancel\"}");
                }
                PlayerHost.UnitySendMessage(ListenerObject, "OnBuyComplate", "cancel");
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// Logs the test account in the channel's way: its setters, then OnPlatformLoginComplate with
    /// the session token (AiYingYong answers with one JSON result instead; YingYongBao first
    /// says whether QQ or WeChat logged in).
    /// </summary>
    static void login(string yingYongBaoPlatform)
    {
        if (_channel == "TankAiYingYong")
        {
            PlayerHost.UnitySendMessage(ListenerObject, "OnLoginPlatformComplete", "{\"result\":\"1\",\"userinfo\":{\"id\":\"1\",\"username\":\"" + TestAccount
                + "\",\"productcode\":\"tank\",\"channelid\":\"0\",\"token\":\"" + TestAccount + "\",\"channeluserid\":\"" + TestAccount + "\"}}");
            return;
        }
        if (yingYongBaoPlatform != null)
        {
            PlayerHost.UnitySendMessage(ListenerObject, "OnSetPlatformType", yingYongBaoPlatform);
        }
        string[] setters;
        if (LoginSetters.TryGetValue(_channel, out setters))
        {
            foreach (string setter in setters)
            {
                PlayerHost.UnitySendMessage(ListenerObject, setter, setterValue(setter));
            }
        }
        PlayerHost.UnitySendMessage(ListenerObject, "OnPlatformLoginComplate", TestAccount);
    }

    /// <summary>The value an SDK hands a setter: the account for ids and tokens, a plain value otherwise.</summary>
    static string setterValue(string setter)
    {
        if (setter.EndsWith("Name"))
        {
            return "测试玩家";
        }
        if (setter == "OnGetPlat")
        {
            return "2";
        }
        if (System.Array.IndexOf(PlainSetters, setter) >= 0)
        {
            return "0";
        }
        return TestAccount;
    }
}
