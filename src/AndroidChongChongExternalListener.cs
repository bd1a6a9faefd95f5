/*
 * Keeps the user ID and token delivered by OnGetUid and OnGetToken. It starts the game-server
 * login when the platform login completes, and sends 2, the ID and the token once connected.
 */
using Common;
using UnityEngine;

public class AndroidChongChongExternalListener : AndroidExternalListener
{
    private string _uid;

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

    public void OnGetUid(string uid)
    {
        _uid = uid;
    }

    public void OnGetToken(string token)
    {
        _token = token;
    }

    /// <summary>
    /// The argument is ignored; both credentials come from the earlier callbacks.
    /// </summary>
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        Logger.Log("OnGameServerConnected");
        // Uid and Token are read when Login invokes the lambda.
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 2;
            cmd.Write(channal);
            cmd.Write(Uid);
            cmd.Write(Token);
        }
        );
        base.OnGameServerConnected();
    }
}
