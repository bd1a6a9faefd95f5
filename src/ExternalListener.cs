/*
 * Base MonoBehaviour that receives native platform callbacks and holds the default behaviour that
 * per-platform listeners override. It stores one pending dialog callback and three
 * voice-recognition callbacks, which SetListener sets together. It also supplies default handling
 * for login failure, initialization and pause/resume. Completing initialization schedules the game
 * update check after 0.2 seconds, and pausing sets up local notifications before reporting a
 * possible forced quit to analytics.
 */
using UnityEngine;
using System;

public class ExternalListener : MonoBehaviour, IExternalListener {

    public System.Action GamePlatformLogOffOnLoadingComplete;

    private bool _isEnableSwitchAccount = true;
    private System.Action<int> _onDlgResult;

    private System.Action<string> _onGetYuyinWord;

    private System.Action<bool> _onGetIsFinalState;

    private System.Action<float> _onRms;

    public virtual bool IsEnableSwitchAccount{get{return _isEnableSwitchAccount;}}

    public virtual void BeginWaitDialogResult(System.Action<int> onDlgResult) {
        _onDlgResult = onDlgResult;
    }

    /// <summary>
    /// The stored callback is cleared after it runs, so one BeginWaitDialogResult serves a single
    /// result; a later result without a new registration finds no callback.
    /// </summary>
    public virtual void OnDialogResult(int dlgResult) {
        _onDlgResult.Execute(dlgResult);

        _onDlgResult = null;
    }

    public virtual void OnGameServerConnected() {

    }

    public virtual void OnGamePlatformLogOff(string param) {
    }

    public virtual void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback){
		// The failure is reported to onCallback only after the player closes the dialog, while the
		// error is logged at once with the concrete listener type.
		GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("LoginError"), DialogButtons.OK, (dlgResult) => {
            onCallback.Execute(new LoginComplateEventArgs(false, false, true));
        });
		Logger.LogError("OnGameServerLoginFailed:" + errorCode + "  curPlatform:" + this.GetType());
	}

    public virtual void OnInitPlatformComplate(string param) {
        // The update check is deferred by 0.2 seconds through WaitCallBack instead of running
        // inside the platform callback.
        GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () => {
            Logger.Log("BeginCheckUpdateGame");
            GameSystem.Instance.GameLoadingManager.BeginCheckUpdateGame();
        });
    }

	public void OnLog(string logString){
		Logger.Log("OnLog:" + logString);
	}

    public virtual void OnBuyComplate(string buyResultInfo) {
        Logger.Log("OnBuyComplate:" + buyResultInfo);
    }

    public virtual void OnPlatformLoginComplate(string param) {
    }

    public virtual void OnGameServerLoginSuccess() {

    }

    public virtual void OnPause() {
        Logger.Log("---------------------------------->OnPause!");
        // Notifications are set up first, then the current game state is reported to analytics as
        // a possible forced quit.
        SetBackgroundNotification();

        GameSystem.Instance.TalkingDataInteraction.EventInteraction.OnForceQuitGame();
    }

    public virtual void OnResume()
    {
        Logger.Log("---------------------------------->OnStart!");
        GameSystem.Instance.TalkingDataInteraction.OnStart();
    }

    public virtual void  SetBackgroundNotification()
    {
        GameSystem.Instance.ExternalInteractionController.TankNotification.SetOutLineNotification((title, content, time, notiType) =>
        {
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.SendNotification(title, content, time, notiType);
        });
    }

    public virtual void OnYuyinError(string errorCode) {
        Logger.Log("OnYuyinError:" + errorCode);
    }

    public virtual void OnRmsChanged(string rms) {
        // Empty or unparsable level strings are dropped; otherwise the parsed value goes to the
        // callback from SetListener, for example "12.5" gives 12.5f.
        if (!string.IsNullOrEmpty(rms) ) {
            float rmsValue = 0;
            if (float.TryParse(rms, out rmsValue)) {
                _onRms.Execute((float)rmsValue);
            }
        }
    }

    public virtual void OnGetYuyinText(string word) {
        Logger.Log("OnGetYuyinText:" + word);
        _onGetYuyinWord.Execute(word);
    }

    public virtual void OnGetYuyinIsFinal(string isFinal) {
        Logger.Log("OnGetYuyinIsFinal:" + isFinal);
        // Only the exact string "1" means final; "true", "0" and null all give false.
        _onGetIsFinalState.Execute(isFinal == "1" ? true : false);
    }

    public void SetListener(System.Action<string> onGetYuyinWord, System.Action<bool> onGetIsFinalState, System.Action<float> onRms) {
        Logger.Log("set listner complate!");
        _onGetYuyinWord = onGetYuyinWord;
        _onGetIsFinalState = onGetIsFinalState;
        _onRms = onRms;
    }
}
