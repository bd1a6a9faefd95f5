/*
 * Holds the token from OnGetToken. It starts the game-server login when the platform login
 * completes and logs in with 1 followed by that token.
 */
using Common;
using UnityEngine;

public class AndroidHuaweiExternalListener : AndroidExternalListener
{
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

    public void OnGetToken(string token)
    {
        _token = token;
    }

    /// <summary>
    /// The argument is ignored; the token must already have arrived through OnGetToken.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("--------OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        Logger.Log("OnGameServerConnected");
        // Token is read when Login invokes the lambda, not when it is created.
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
