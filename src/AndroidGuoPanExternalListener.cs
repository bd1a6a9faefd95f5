/*
 * Stores the user ID, name and login token reported by the SDK. On platform login it starts the
 * game-server login, and once connected it sends the ID and token.
 */
using UnityEngine;
using Common;

public class AndroidGuoPanExternalListener : AndroidExternalListener
{
    public string UID
    {
        get;
        set;
    }

    public string UserName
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

    public void OnGetUserName(string _userName)
    {
        UserName = _userName;
    }

    public void OnGetLoginToken(string _loginToken)
    {
        LoginToken = _loginToken;
    }

    public override void OnPlatformLoginComplate(string param)
    {
        // The base handler runs before the server login is started.
        base.OnPlatformLoginComplate(param);
        Debug.Log("平台登录成功！");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        // UserName is not sent; the payload is 2, UID and then LoginToken, read when Login invokes
        // the lambda.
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
