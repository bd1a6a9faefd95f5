/*
 * Takes the platform user ID straight from the login-complete argument and sends it after 1 in the
 * game-server login.
 */
using Common;
using UnityEngine;

public class AndroidFeizhiExternalListener : AndroidExternalListener
{

    /// <summary>
    /// Starts empty, so a connection made before OnPlatformLoginComplate sends an empty string.
    /// </summary>
    private string platform_uid = string.Empty;

    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        platform_uid = s;
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        Logger.Log("OnGameServerConnected,parm:platform_uid=" + platform_uid);
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 1;
            cmd.Write(channal);
            cmd.Write(platform_uid);
        }
        );
        base.OnGameServerConnected();
    }
}
