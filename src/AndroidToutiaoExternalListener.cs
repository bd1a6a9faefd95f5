/*
 * Keeps a uid and token from platform callbacks, starts the game-server login when platform login
 * completes, and sends login type 2 with the uid and then the token.
 */
using UnityEngine;

public class AndroidToutiaoExternalListener : AndroidExternalListener
{
    private string _uid;
    private string _token;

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

    public void OnGetUid(string uid)
    {
        _uid = uid;
    }

    public void OnGetToken(string token)
    {
        _token = token;
    }
    /// <summary>
    /// The argument is ignored; the uid and token must already have arrived through OnGetUid and
    /// OnGetToken, or the lambda reads null.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected");
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 2;
            cmd.Write(loginType);
            cmd.Write(Uid);
            cmd.Write(Token);

        });
        base.OnGameServerConnected();
    }
}
