using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Android side of the platform interface. A build carries one channel (set by the
/// "Channel" key of Config/GameConfig, an OPPlatformType name): its SDK is reached through the
/// game's Android activity, and it answers through the listener on the ExternalInteractionController
/// object. A build with no channel (None, the default) has no SDK: the platform is ready at once
/// and login goes straight to the game server.
/// </summary>
public class AndroidExternalCaller : ExternalCaller
{
    /// <summary>
    /// Caller and listener of each channel; channels whose SDK needs no caller of its own use this
    /// class.
    /// </summary>
    private static readonly Dictionary<OPPlatformType, KeyValuePair<Type, Type>> ChannelTypes = new Dictionary<OPPlatformType, KeyValuePair<Type, Type>>
    {
        { OPPlatformType.None, pair(typeof(AndroidExternalCaller), typeof(AndroidEmptyExternalListener)) },
        { OPPlatformType.Tank360, pair(typeof(AndroidExternalCaller), typeof(Android360ExternalListener)) },
        { OPPlatformType.Tank7k7k, pair(typeof(AndroidExternalCaller), typeof(Android7k7KExternalListener)) },
        { OPPlatformType.TankAiYingYong, pair(typeof(AndroidExternalCaller), typeof(AndroidAiYingYongExternalListener)) },
        { OPPlatformType.TankBaidu, pair(typeof(AndroidExternalCaller), typeof(AndroidBaiduExternalListener)) },
        { OPPlatformType.TankChongchong, pair(typeof(AndroidExternalCaller), typeof(AndroidChongChongExternalListener)) },
        { OPPlatformType.TankDangleAndroid, pair(typeof(AndroidExternalCaller), typeof(AndroidDangLeExternalListener)) },
        { OPPlatformType.TankDouWan, pair(typeof(AndroidExternalCaller), typeof(AndroidDouWanExternalListener)) },
        { OPPlatformType.TankFeizhi, pair(typeof(TankFeizhiExternalCaller), typeof(AndroidFeizhiExternalListener)) },
        { OPPlatformType.TankGuoPan, pair(typeof(TankGuoPanExternalCaller), typeof(AndroidGuoPanExternalListener)) },
        { OPPlatformType.TankHaima, pair(typeof(TankHaiMaExternalCaller), typeof(AndroidHaiMaExternalListener)) },
        { OPPlatformType.TankHuli, pair(typeof(TankHuLiExternalCaller), typeof(AndroidHuliExternalListener)) },
        { OPPlatformType.TankHuaWei, pair(typeof(TankHuaweiExternalCaller), typeof(AndroidHuaweiExternalListener)) },
        { OPPlatformType.TankJL, pair(typeof(TankJLExternalCaller), typeof(AndroidJLExternalListener)) },
        { OPPlatformType.TankJiFeng, pair(typeof(TankJiFengExternalCaller), typeof(AndroidJifengExternalListener)) },
        { OPPlatformType.TankKaopu, pair(typeof(TankKaopuExternalCaller), typeof(AndroidKaopuExternalListener)) },
        { OPPlatformType.TankKuPai, pair(typeof(TankKuPaiExternalCaller), typeof(AndroidKuPaiExternalListener)) },
        { OPPlatformType.TankLianXiang, pair(typeof(TankLianxiangExternalCaller), typeof(AndroidLianxiangExternalListener)) },
        { OPPlatformType.TankMuZhiWan_SAMSUNG, pair(typeof(TankMZWSamsungExternalCaller), typeof(AndroidMZWSamsungExternalListener)) },
        { OPPlatformType.TankMuZhiWan, pair(typeof(TankMuZhiWanExternalCaller), typeof(AndroidMuZhiWanExternalListener)) },
        { OPPlatformType.TankMuMaYi, pair(typeof(TankMumayiExternalCaller), typeof(AndroidMumayiyExternalListener)) },
        { OPPlatformType.TankOPPO, pair(typeof(TankOPPOExternalCaller), typeof(AndroidOPPOExternalListener)) },
        { OPPlatformType.TankTS, pair(typeof(TankTSExternalCaller), typeof(AndroidTSExternalListener)) },
        { OPPlatformType.TankToutiao, pair(typeof(TankToutiaoExternalCaller), typeof(AndroidToutiaoExternalListener)) },
        { OPPlatformType.TankUC, pair(typeof(TankUCExternalCaller), typeof(AndroidUCExternalListener)) },
        { OPPlatformType.TankVivo, pair(typeof(TankVivoExternalCaller), typeof(AndroidVivoExternalListener)) },
        { OPPlatformType.XiaoMi, pair(typeof(TankXiaomiExternalCaller), typeof(AndroidXiaomiExternalListener)) },
        { OPPlatformType.TankYingYongBao, pair(typeof(TankYingyongbaoExternalCaller), typeof(AndroidYingyongbaoExternalListener)) },
        { OPPlatformType.Tankm4399, pair(typeof(Tankm4399ExternalCaller), typeof(Androidm4399ExternalListener)) },
        { OPPlatformType.Tank_YingYongHui, pair(typeof(TankYingyonghuiExternalCaller), typeof(AndroidYingyonghuiExternalListener)) },
        { OPPlatformType.TankYouLong, pair(typeof(TankyoulongExternalCaller), typeof(AndroidYoulongExternalListener)) },
    };

    private AndroidJavaObject _activityObject;

    /// <summary>
    /// The game's Android activity, which carries the channel SDK.
    /// </summary>
    public AndroidJavaObject ActivityObject
    {
        get
        {
            if (_activityObject == null)
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    _activityObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return _activityObject;
        }
    }

    /// <summary>
    /// Makes the caller and listener of the build's channel; the listener goes on the given
    /// object, where the SDK's answers arrive.
    /// </summary>
    public static void BuildPlatformExternalController(GameObject listenerObject, Action<IExternalCaller, IExternalListener> onBuild)
    {
        OPPlatformType channel = OPPlatformType.None;
        string channelName = GameSystem.Instance.UserSettingManager.GetResourceConfigValue("Channel");
        if (!string.IsNullOrEmpty(channelName))
        {
            channel = (OPPlatformType)Enum.Parse(typeof(OPPlatformType), channelName, true);
        }
        KeyValuePair<Type, Type> types = ChannelTypes[channel];
        AndroidExternalCaller caller = (AndroidExternalCaller)Activator.CreateInstance(types.Key);
        caller.CurrentOPPlatformType = channel;
        IExternalListener listener = (IExternalListener)listenerObject.AddComponent(types.Value);
        onBuild(caller, listener);
    }

    private static KeyValuePair<Type, Type> pair(Type callerType, Type listenerType)
    {
        return new KeyValuePair<Type, Type>(callerType, listenerType);
    }

    /// <summary>
    /// Runs an SDK call; a failing call is logged and the game goes on.
    /// </summary>
    protected void Try(Action sdkCall)
    {
        Extensions.Try(this, sdkCall);
    }

    public override void InitPlatform()
    {
        if (CurrentOPPlatformType == OPPlatformType.None)
        {
            GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        }
        else
        {
            Try(() => ActivityObject.Call("InitPlatform"));
        }
        base.InitPlatform();
    }

    /// <summary>
    /// Callers without an SDK exit of their own (the build without a channel among them): after
    /// the offline notifications the game quits.
    /// </summary>
    public override void ExitGame()
    {
        base.ExitGame();
        Application.Quit();
    }

    public override void BeginLoginPlatform()
    {
        if (CurrentOPPlatformType == OPPlatformType.None)
        {
            GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
        }
        else
        {
            Try(() => ActivityObject.Call("BeginLoginPlatform"));
        }
    }

    /// <summary>
    /// The lobby entered (UILobbyController.OnGameLobbyLoadFinished) is told to the channel's SDK,
    /// which no channel caller does of its own; the build with no channel has no SDK to tell.
    /// </summary>
    public override void OnEnterLobby()
    {
        if (CurrentOPPlatformType != OPPlatformType.None)
        {
            Try(() => ActivityObject.Call("OnEnterLobby"));
        }
        base.OnEnterLobby();
    }

    /// <summary>
    /// A channel whose caller has no bill request of its own asks the server for a plain bill
    /// (ScCreateBill, a long bill id); the build with no channel has no SDK to pay with.
    /// </summary>
    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        if (CurrentOPPlatformType != OPPlatformType.None)
        {
            GameSystem.Instance.NetworkProxy.CreateBill(shopTemplateID, price);
        }
    }

    /// <summary>
    /// The channels that use this class as their caller pay the bill with the SDK's BeginBuy (bill
    /// id, goods name, price); the other callers pay in their own way.
    /// </summary>
    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        if (GetType() == typeof(AndroidExternalCaller))
        {
            int price = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID).goods_price;
            Try(() => ActivityObject.Call("BeginBuy", billID.ToString(), GetGoodsName(shopItemID), price));
        }
    }
}
