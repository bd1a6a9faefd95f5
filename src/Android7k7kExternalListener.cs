/*
 * Holds the user ID and token reported through OnGetUid and OnGetToken. It starts the game-server
 * login once the platform login completes, and sends both values once connected.
 */
using Common;
using UnityEngine;

public class Android7k7KExternalListener : AndroidExternalListener
{
    private string _uid;

    public string UID
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

    private string _token;

    public string Token
    {
        get
        {
            return _token;
        }
        set
        {
            _token = value;
        }
    }

    public void OnGetUid(string uid)
    {
        _uid = uid;
    }

    public void OnGetToken(string token)
    {
        _token = token;
    }

    /// <summary>
    /// The argument is ignored. The credentials come from earlier OnGetUid and OnGetToken calls, so
    /// those must run first.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("--------OnPlatformLoginComplate,parm:OpenID="+UID);
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        Logger.Log("OnGameServerConnected,parm:OpenID="+UID);
        // The lambda reads UID and Token when Login invokes it, writing 2 ahead of them.
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 2;
            cmd.Write(channal);
            cmd.Write(UID);
            cmd.Write(Token);
        }
        );
        base.OnGameServerConnected();
    }
}
