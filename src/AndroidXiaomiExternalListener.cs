/*
 * Stores a UID and session from platform callbacks and logs into the game server with login type 2
 * followed by the UID and then the session. OnPlatformLoginComplate ignores its argument, so both
 * values must be set before the connection is made. A failed game-server login shows an OK dialog,
 * and the failure is reported and passed on only after the player confirms.
 */
using System;
using UnityEngine;

public class AndroidXiaomiExternalListener : AndroidExternalListener
{
    private string _xiaomiUID;
    private string _xiaomiSession;

    /// <summary>
    /// Overrides the base value so that this listener always reports account switching as
    /// unavailable.
    /// </summary>
    public override bool IsEnableSwitchAccount
    {
        get
        {
            return false;
        }
    }

    public string XiaomiUID
    {
        get
        {
            return _xiaomiUID;
        }
        set
        {
            _xiaomiUID = value;
        }
    }

    public string XiaomiSession
    {
        get
        {
            return _xiaomiSession;
        }
        set
        {
            _xiaomiSession = value;
        }
    }

    public override void OnGameServerConnected()
    {
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 2;
            cmd.Write(loginType);

            cmd.Write(XiaomiUID);
            cmd.Write(XiaomiSession);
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


    public void OnGetXiaomiUID(string xiaomiUID)
    {
        Logger.Log("OnGetXiaomiUID..." + xiaomiUID);

        _xiaomiUID = xiaomiUID;
    }

    public void OnGetXiaomiSession(string xiaomiSession)
    {
        // Logs without the session value, unlike the UID callback.
        Logger.Log("OnGetXiaomiSession...");

        _xiaomiSession = xiaomiSession;
    }

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
