/*
 * Desktop login: the server login sends login type 1 with the loading manager's ComCode, or with
 * the device's unique user id when ComCode is null or empty. On login failure it shows the
 * translated error and reports a result with flags (false, true, false) instead of the base
 * class's (false, false, true).
 */
using UnityEngine;
using Common;

public class PCExternalListener : ExternalListener {

    public override void OnGameServerConnected() {
        string opid = GameSystem.Instance.GameLoadingManager.ComCode;
        if (string.IsNullOrEmpty(opid)) {
            opid = GameSystem.Instance.CommonService.GetUserUniqueID();
        }
        GameSystem.Instance.NetworkProxy.Login(
            cmd => {
                int loginType = 1;
                cmd.Write(loginType);
                cmd.Write(opid);
            });
        base.OnGameServerConnected();

    }
    public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback) {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("LoginError"), DialogButtons.OK, (dlgResult) => {
            onCallback.Execute(new LoginComplateEventArgs(false, true, false));
        });
        Logger.LogError("OnGameServerLoginFailed(in PCExternalListener):" + errorCode + "  curPlatform:" + this.GetType());
    }
}
