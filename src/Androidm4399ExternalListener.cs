/*
 * Follows the same login flow as the other platform listeners, but the server login sends login
 * type 2 followed by the platform user id and the token. The platform must deliver the user id
 * before the connection. OnPlatformLoginComplate stores the token and starts the server login.
 * When initialization completes, this listener only logs before the base class schedules the
 * update check.
 */
using UnityEngine;
using Common;

public class Androidm4399ExternalListener : AndroidExternalListener {

    private string _platformUserID;
    public string PlatformUserID { get { return _platformUserID; } }

    private string _platformUserName;
    public string PlatformUserName { get { return _platformUserName; } }

    private string _platformToken;
    public string PlatformToken { get { return _platformToken; } }

    private string _platformNickName;
    public string PlatformNickName { get { return _platformNickName; } set { _platformNickName = value; } }

    public override void OnGameServerConnected() {
        GameSystem.Instance.NetworkProxy.Login(
            cmd => {
                int loginType = 2;
                cmd.Write(loginType);
                cmd.Write(PlatformUserID);
                cmd.Write(PlatformToken);
            });
        base.OnGameServerConnected();
    }
    /// <summary>
    /// Shows a retry dialog first; the callback and the base handling run only after it closes. The
    /// base then shows its own translated error dialog and calls onCallback again when that dialog
    /// closes, so the callback runs twice.
    /// </summary>
    public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback) {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("登录失败，请重试！", DialogButtons.OK, (dlgResult) => {
            onCallback.Execute(new LoginComplateEventArgs(false, false, true));
            base.OnGameServerLoginFailed(errorCode, onCallback);
        });
    }
    public void OnGetUserName(string platformUserName) {
        Logger.Log("OnGetUserName..." + platformUserName);
        _platformUserName = platformUserName;
    }

    public void OnGetUserID(string platformUserID) {
        Logger.Log("OnGetUserID..." + platformUserID);
        _platformUserID = platformUserID;
    }

    public void OnGetNickName(string platformNickName) {
        Logger.Log("OnGetNickName..." + platformNickName);
        _platformNickName = platformNickName;
    }

    public override void OnPlatformLoginComplate(string platformToken) {
        Logger.Log("OnPlatformLoginComplate...");
        _platformToken = platformToken;

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnInitPlatformComplate(string param) {
        Logger.Log("Init skd Complete");
        base.OnInitPlatformComplate(param);
    }

}
