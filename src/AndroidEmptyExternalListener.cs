/*
 * Logs into the game server without a platform SDK. The player is identified by ComCode, or by the
 * device's unique user ID when ComCode is null or empty.
 */
using Common;
using UnityEngine;


public class AndroidEmptyExternalListener : AndroidExternalListener
{
    override public void OnGameServerConnected()
    {
        string opid = GameSystem.Instance.GameLoadingManager.ComCode;
        if (string.IsNullOrEmpty(opid))
            opid = GameSystem.Instance.CommonService.GetUserUniqueID();
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 1;
            cmd.Write(channal);
            cmd.Write(opid);
        }
        );
        base.OnGameServerConnected();
    }
}
