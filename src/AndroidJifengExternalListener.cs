/*
 * Collects a uid, token and extra string from platform callbacks and logs into the game server
 * with login type 1 and the token alone. OnPlatformLoginComplate ignores its argument and only
 * starts the game-server login, so the token must already have arrived through OnGetToken.
 */
using UnityEngine;

public class AndroidJifengExternalListener : AndroidExternalListener
{
    private string _uid;
    private string _token;
    private string _extra;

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

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected,parm:uid=" + Uid);
        // Only Token is written after the type; Uid appears just in the log line above, and Extra
        // is stored but never sent.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 1;
            cmd.Write(loginType);
            cmd.Write(Token);

        });
        base.OnGameServerConnected();
    }
}
