/*
 * Entry point for TalkingData analytics. It lazily creates one mission helper, one event helper
 * and one purchase helper, starts and ends the session, and records the current account. OnStart
 * sets ChannelID from the current platform type before starting, so the channel reflects the
 * platform active at that moment. SDK calls are wrapped in Extensions.Try.
 */
using UnityEngine;
using Common;

public class TalkingDataInteraction {

    public static string APP_KEY = "YOUR_TALKINGDATA_APP_KEY";
    public static string ChannelID = string.Empty;


    /// <summary>
    /// Each helper is created on first access and reused afterwards.
    /// </summary>
    public TalkingDataMissionInteraction MissionInteraction {
        get {
            if (_missionInteraction == null) {
                _missionInteraction = new TalkingDataMissionInteraction();
            }
            return _missionInteraction;
        }
    }
    public TalkingDataEventInteraction EventInteraction {
        get {
            if (_eventInteraction == null) {
                _eventInteraction = new TalkingDataEventInteraction();
            }
            return _eventInteraction;
        }
    }

    public TalkingDataPurchaseInteraction PurchaseInteraction {
        get {
            if (_purchaseInteraction == null) {
                _purchaseInteraction = new TalkingDataPurchaseInteraction();
            }
            return _purchaseInteraction;
        }
    }

    public void OnStart() {
        Logger.Log("------------------------------->TalkingData OnStart!");
        // ChannelID is static, so every instance shares it and each OnStart overwrites it;
        // ExternalListener.OnResume calls OnStart again on every resume.
        ChannelID = GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType.ToString();
        Extensions.Try(this, () => {
            TalkingDataGA.OnStart(APP_KEY, ChannelID);
        });

        Logger.Log(string.Format("------------------------------->APP_KEY: {0}, ChannelID:{1}!", APP_KEY, ChannelID));
    }

    public void OnDestory() {
        Extensions.Try(this, () => {
            TalkingDataGA.OnEnd();
        });
    }

    public TDGAAccount curAccount;

    public TDGAAccount SetAccount(string UID) {
        // The account that TDGAAccount.SetAccount returns is both kept in curAccount and returned.
        curAccount = TDGAAccount.SetAccount(UID);
        return curAccount;
    }

    public OPPlatformType GetAccountType() {
        return GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType;
    }

    private TalkingDataMissionInteraction _missionInteraction;

    private TalkingDataEventInteraction _eventInteraction;

    private TalkingDataPurchaseInteraction _purchaseInteraction;
}
