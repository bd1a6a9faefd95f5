/*
 * Stores an open ID, token and platform code from callbacks, then logs into the game server,
 * choosing the login format by the platform code. OnPlatformLoginComplate ignores its argument and
 * only starts the game-server login.
 */
using UnityEngine;

public class AndroidMuZhiWanExternalListener : AndroidExternalListener
{
    private string _openid;
    private string _token;
    private string _plat;

    public string OpenID
    {
        get
        {
            return _openid;
        }
        set
        {
            _openid = value;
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

    public string Plat
    {
        get
        {
            return _plat;
        }
        set
        {
            _plat = value;
        }
    }

    public void OnGetOpenid(string openid)
    {
        _openid = openid;
    }

    public void OnGetToken(string token)
    {
        _token = token;
    }

    public void OnGetPlat(string plat)
    {
        _plat = plat;
    }

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("--------OnPlatformLoginComplate,parm:OpenID=" + OpenID);
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected,parm:OpenID=" + OpenID);
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            // Only the exact string "1" takes the first branch, which writes type 2, the code and
            // the token. Any other value, including null when OnGetPlat never ran, takes type 3,
            // which adds the open ID between the code and the token. For example, _plat "7" writes
            // 3, "7", open ID, token.
            if (_plat == "1")//是官方平台
            {
                UnityEngine.Debug.Log("muzhiwan 官方,_plat="+_plat);
                int loginType = 2;
                cmd.Write(loginType);
                cmd.Write(_plat);
                cmd.Write(Token);
            }
            else
            {
                UnityEngine.Debug.Log("muzhiwan 非官方,_plat=" + _plat);
                int loginType = 3;
                cmd.Write(loginType);
                cmd.Write(_plat);
                cmd.Write(OpenID);
                cmd.Write(Token);
            }

        });
        base.OnGameServerConnected();
    }
}
