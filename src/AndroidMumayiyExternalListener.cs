/*
 * Keeps a uid, token and session from platform callbacks and logs into the game server with login
 * type 2 followed by the uid and token. OnPlatformLoginComplate ignores its argument and only
 * starts the game-server login, so the uid and token must be stored before the connection is made.
 */
using UnityEngine;

public class AndroidMumayiyExternalListener : AndroidExternalListener
{
    private string _mumayiuid;
    private string _token;
    private string _session;

    public string MumayiUid
    {
        get
        {
            return _mumayiuid;
        }
        set
        {
            _mumayiuid = value;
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

    public string Session
    {
        get
        {
            return _session;
        }
        set
        {
            _session = value;
        }
    }

    public void OnGetMumayiUid(string uid)
    {
        _mumayiuid = uid;
    }
    public void OnGetMumayiToken(string token)
    {
        _token = token;
    }
    public void OnGetMumayiSession(string session)
    {
        _session = session;
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected");
        // Session is stored but never written; only the uid and token follow the type.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 2;
            cmd.Write(loginType);
            cmd.Write(MumayiUid);
            cmd.Write(Token);

        });
        base.OnGameServerConnected();
    }

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
