/*
 * Holds the platform user name, user ID and token that platform callbacks supply, and uses them
 * for the game-server login. OnPlatformLoginComplate stores the token and starts that login, and
 * on connection the lambda sends login type 2, the user ID and the token. The user name is logged
 * and kept but never sent. When the game server rejects the login, an OK dialog appears, and the
 * callback and base handling run only after it is confirmed.
 */
using System;
using UnityEngine;

public class AndroidVivoExternalListener : AndroidExternalListener
{
    private string _platformUserName;
    private string _platformUserID;
    private string _platformToken;

    public string PlatformUserName
    {
        get
        {
            return _platformUserName;
        }
    }

    public string PlatformUserID
    {
        get
        {
            return _platformUserID;
        }
    }

    public string PlatformToken
    {
        get
        {
            return _platformToken;
        }
    }

    public override void OnGameServerConnected()
    {
        // Values are read when the lambda runs, so a user ID that arrives after the platform login
        // still gets sent if it is stored before this point.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 2;
            cmd.Write(loginType);

            cmd.Write(PlatformUserID);
            cmd.Write(PlatformToken);
        });
        base.OnGameServerConnected();
    }

    public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback)
    {
        // The callback receives a fixed result, and base handling runs inside the dialog's close
        // action rather than straight away.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(
            "登录失败，请重试！", DialogButtons.OK, (dlgResult) =>
            {
                onCallback.Execute(new LoginComplateEventArgs(false, false, true));

                base.OnGameServerLoginFailed(errorCode, onCallback);
            }, true);
    }

    public void OnGetUserName(string platformUserName)
    {
        Logger.Log("OnGetUserName..." + platformUserName);

        _platformUserName = platformUserName;
    }

    public void OnGetUserID(string platformUserID)
    {
        Logger.Log("OnGetUserID..." + platformUserID);

        _platformUserID = platformUserID;
    }

    public override void OnPlatformLoginComplate(string platformToken)
    {
        Logger.Log("OnPlatformLoginComplate...");

        _platformToken = platformToken;

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
