/*
 * Stores the user ID, token and extra data the SDK reports through OnGetUid, OnGetToken and
 * OnGetExtra. It starts the game-server login when the platform login completes, and logs in with
 * the token alone.
 */
using System;
using Common;
using UnityEngine;

public class AndroidBaiduExternalListener : AndroidExternalListener
{
    private string _uid;

    public string Uid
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

    private string _extra;

    /// <summary>
    /// 游戏自定义信息,Type,Server,Name,TableID
    /// </summary>
    public string Extra
    {
        get
        {
            return _extra;
        }
        set
        {
            _extra = value;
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

    public void OnGetExtra(string extra)
    {
        _extra = extra;
    }

    /// <summary>
    /// The argument is ignored; the token must already have arrived through OnGetToken.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        Logger.Log("OnGameServerConnected,parm:uid="+Uid);
        // Uid appears only in the log line; the payload is 1 followed by the token.
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 1;
            cmd.Write(channal);
            cmd.Write(Token);
        }
        );
        base.OnGameServerConnected();
    }
}
