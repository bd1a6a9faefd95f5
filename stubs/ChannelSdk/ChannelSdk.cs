// Stand-in for the Android channel SDKs the game reaches through AndroidJavaObject: a plain
// stand-in that answers the way an SDK does, through UnitySendMessage to the listener object.
// It is initialised at once, logs in as a test account, and a purchase always ends unpaid.
using UnityEngine;

public static class ChannelSdk
{
    /// <summary>The object the game's listener sits on, which SDK answers are sent to.</summary>
    public const string ListenerObject = "GameBaseManager/ExternalInteractionController";

    /// <summary>The account the SDK reports as logged in.</summary>
    public static string TestAccount = "test-account";

    /// <summary>Makes AndroidJavaObject calls reach this SDK.</summary>
    public static void Install()
    {
        PlayerHost.AndroidCall = call;
    }

    static object call(string className, string methodName, object[] args)
    {
        switch (methodName)
        {
            case "currentActivity":
                return "com.unity3d.player.UnityPlayerActivity";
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
