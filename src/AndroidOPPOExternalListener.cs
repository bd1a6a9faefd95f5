/*
 * Gathers the user name, user ID, token and token secret from platform callbacks. When the
 * platform reports completion it starts the game-server login, which sends login type 2 followed
 * by the token and token secret. OnPlatformLoginComplate does not store its argument, so the token
 * comes only from OnGetToken. A failed game-server login is reported and passed on only after the
 * player confirms a dialog, and onForceReLogin restarts the platform login.
 */
using System;
using UnityEngine;

public class AndroidOPPOExternalListener : AndroidExternalListener
{
    private string _platformUserName;
    private string _platformUserID;
    private string _platformTokenSecret;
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

    public string PlatformTokenSecret
    {
        get
        {
            return _platformTokenSecret;
        }
    }
    public string PlatformToken
    {
        get
        {
            return _platformToken;
        }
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

    /// <summary>
    /// Logs without the value, unlike the user name and user ID callbacks.
    /// </summary>
    public void OnGetToken(string platformToken)
    {
        Logger.Log("OnGetToken...");

        _platformToken = platformToken;
    }
    public void OnGetTokenSecret(string platformTokenSecret)
    {
        Logger.Log("OnGetTokenSecret...");

        _platformTokenSecret = platformTokenSecret;
    }



    public override void OnGameServerConnected()
    {
        // User name and ID are stored but not sent; only the token and then its secret follow the
        // type.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 2;
            cmd.Write(loginType);

            cmd.Write(_platformToken);
            cmd.Write(_platformTokenSecret);
        });
        base.OnGameServerConnected();
    }

    public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback)
    {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(
            "登录失败，请重试！", DialogButtons.OK, (dlgResult) =>
            {
                onCallback.Execute(new LoginComplateEventArgs(false, false, true));

                base.OnGameServerLoginFailed(errorCode, onCallback);
            }, true);
    }

    public override void OnPlatformLoginComplate(string platformToken)
    {
        Logger.Log("OnPlatformLoginComplate...");

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    /// <summary>
    /// Starts the platform login again through the external caller; the string argument is unused.
    /// </summary>
    public void onForceReLogin(string param)
    {
        GameSystem.Instance.ExternalInteractionController.ExternalCaller.BeginLoginPlatform();
    }
}
