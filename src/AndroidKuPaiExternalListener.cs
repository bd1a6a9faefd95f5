/*
 * Keeps the token from the platform login, starts the game-server login, and then logs in with
 * login type 1 and that token.
 */
using UnityEngine;

public class AndroidKuPaiExternalListener : AndroidExternalListener
{
    private string _platformToken;

    public string PlatformToken
    {
        get
        {
            return _platformToken;
        }
    }

    /// <summary>
    /// Used only in log lines; it starts at 1 and each run of the login lambda raises it by one, so
    /// the first login attempt logs num=2.
    /// </summary>
    int num = 1;
    public override void OnGameServerConnected()
    {
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            num++;
            int loginType = 1;
            cmd.Write(loginType);

            Logger.Log("Login...,num=" + num);
            cmd.Write(PlatformToken);
        });
        base.OnGameServerConnected();
    }

    public override void OnPlatformLoginComplate(string platformToken)
    {
        _platformToken = platformToken;
        Logger.Log("OnPlatformLoginComplate...,num=" + num);

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
