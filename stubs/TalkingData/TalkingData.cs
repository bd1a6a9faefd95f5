// Stand-in for the TalkingData game analytics SDK (TDGA*): a plain stand-in that only logs what
// the game reports; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs each session, event, mission and charge call through Debug.Log, while TDGAAccount only
/// keeps the values set on it, so reading them back shows what the game last reported.
/// </summary>
public static class TalkingDataGA
{
    public static void OnStart(string appID, string channelID)
    {
        Debug.Log("TalkingData start: " + appID + " / " + channelID);
    }

    public static void OnEnd()
    {
        Debug.Log("TalkingData end");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Debug.Log("TalkingData event " + actionId + " (" + parameters.Count + " values)");
    }
}

public class TDGAAccount
{
    public string AccountId { get; private set; }
    public string AccountName { get; private set; }
    public string GameServer { get; private set; }
    public int Level { get; private set; }

    public static TDGAAccount SetAccount(string accountId)
    {
        return new TDGAAccount { AccountId = accountId };
    }

    public void SetAccountName(string accountName)
    {
        AccountName = accountName;
    }

    public void SetGameServer(string gameServer)
    {
        GameServer = gameServer;
    }

    public void SetLevel(int level)
    {
        Level = level;
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        Debug.Log("TalkingData mission begin " + missionId);
    }

    public static void OnCompleted(string missionId)
    {
        Debug.Log("TalkingData mission completed " + missionId);
    }

    public static void OnFailed(string missionId, string cause)
    {
        Debug.Log("TalkingData mission failed " + missionId + ": " + cause);
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        Debug.Log("TalkingData charge request " + orderId + " item " + iapId + " " + currencyAmount + " " + currencyType);
    }

    public static void OnChargeSuccess(string orderId)
    {
        Debug.Log("TalkingData charge success " + orderId);
    }
}
