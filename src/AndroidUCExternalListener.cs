/*
 * Takes the string passed to OnPlatformLoginComplate as the session ID, starts the game-server
 * login, and sends login type 1 followed by that ID.
 */
using System;
using UnityEngine;

public class AndroidUCExternalListener : AndroidExternalListener
{
    private string _ucSid;

    public string UCSid
    {
        get
        {
            return _ucSid;
        }
        set
        {
            _ucSid = value;
        }
    }

    public override void OnGameServerConnected()
    {
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 1;
            cmd.Write(loginType);
            cmd.Write(UCSid);
        });
        base.OnGameServerConnected();
    }

    /// <summary>
    /// Only forwards to the base class, showing no dialog before the failure is handled.
    /// </summary>
    public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback)
    {
        base.OnGameServerLoginFailed(errorCode, onCallback);
    }

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");

        _ucSid = s;

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
