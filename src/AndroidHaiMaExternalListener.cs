/*
 * Stores the user ID and login token reported by the SDK. It starts the game-server login after
 * the platform login and sends both values once connected.
 */
using UnityEngine;
using Common;

public class AndroidHaiMaExternalListener : AndroidExternalListener
{
    public string UID
    {
        get;
        set;
    }

    public string LoginToken
    {
        get;
        set;
    }

    public void OnGetUserID(string _uid)
    {
        UID = _uid;
    }

    public void OnGetLoginToken(string _loginToken)
    {
        LoginToken = _loginToken;
    }

    public override void OnPlatformLoginComplate(string param)
    {
        // The base handler runs before BeginGameServerLogin.
        base.OnPlatformLoginComplate(param);
        Debug.Log("平台登录成功！");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        // Payload is 2, UID, LoginToken; both setters must have been called by the time Login
        // invokes it.
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 2;
            cmd.Write(channal);
            cmd.Write(UID);
            cmd.Write(LoginToken);
        }
        );
        base.OnGameServerConnected();
    }
}
