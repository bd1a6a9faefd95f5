/*
 * Stores a uid and token from platform callbacks, starts the game-server login when platform login
 * completes, and sends login type 1 with the token alone; the uid appears only in log lines.
 */
using UnityEngine;

public class AndroidLianxiangExternalListener : AndroidExternalListener
{
    private string _uid;
    private string _token;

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
    /// The argument is ignored; the token must already have arrived through OnGetToken.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("--------OnPlatformLoginComplate,parm:OpenID=" + UID);
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected,parm:OpenID=" + UID);
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 1;
            cmd.Write(loginType);
            cmd.Write(Token);
        });
        base.OnGameServerConnected();
    }
    /// <summary>
    /// Quits the application through Unity's Application.Quit; the string argument is unused.
    /// </summary>
    public void OnLianXiangExitGame(string s)
    {
        Application.Quit();
    }
}
