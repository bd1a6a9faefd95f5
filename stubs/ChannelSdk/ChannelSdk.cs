// Stand-in for the Android channel SDKs the game reaches through AndroidJavaObject: a plain
// stand-in that answers the way an SDK does, through UnitySendMessage to the listener object.
// It is initialised at once, logs in as a test account, and a purchase always ends unpaid.
using System.IO;
using UnityEngine;

public static class ChannelSdk
{
    /// <summary>The object the game's listener sits on, which SDK answers are sent to.</summary>
    public const string ListenerObject = "GameBaseManager/ExternalInteractionController";

    /// <summary>The account the SDK reports as logged in.</summary>
    public static string TestAccount = "test-account";

    /// <summary>
    /// Channels whose game-side caller leaves the init answer to the SDK (the others report it
    /// themselves and only start the SDK).
    /// </summary>
    static readonly string[] ChannelsAnsweringInit = { "Tank360", "Tank7k7k", "TankAiYingYong", "TankBaidu", "TankChongchong", "TankDangleAndroid", "TankDouWan" };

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
            case "BeginLoginPlatform":
                PlayerHost.UnitySendMessage(ListenerObject, "OnPlatformLoginComplate", TestAccount);
                return null;
            case "BeginBuy":
                PlayerHost.UnitySendMessage(ListenerObject, "OnBuyComplate", "cancel");
                return null;
            default:
                Debug.Log("channel SDK: " + className + "." + methodName);
                return null;
        }
    }
}
