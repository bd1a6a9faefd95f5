/*
 * Collects the user name, ID, nickname and token the SDK reports. It starts the game-server login
 * once the platform login hands over the token, and logs in with the ID and token. A failed server
 * login shows a retry dialog and holds back the base failure handling until the player dismisses
 * it.
 */
using System;

public class AndroidDangLeExternalListener : AndroidExternalListener
{
    private string _platformUserName;
    private string _platformUserID;
    private string _platformNickName;
    private string _platformToken;

    /// <summary>
    /// 玩家登录之后的 UID
    /// </summary>
    public string PlatformUserName
    {
        get
        {
            return _platformUserName;
        }
    }

    /// <summary>
    /// 玩家的 ID
    /// </summary>
    public string PlatformUserID
    {
        get
        {
            return _platformUserID;
        }
    }

    /// <summary>
    /// 玩家的昵称
    /// </summary>
    public string PlatformNickName
    {
        get
        {
            return _platformNickName;
        }
        // The only property here with a setter, so other code can replace the nickname that
        // OnGetNickName stored.
        set
        {
            _platformNickName = value;
        }
    }

    /// <summary>
    /// 与服务器交互校验Token
    /// </summary>
    public string PlatformToken
    {
        get
        {
            return _platformToken;
        }
    }

    public override void OnGameServerConnected()
    {
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 2;
            cmd.Write(channal);
            cmd.Write(PlatformUserID);
            cmd.Write(PlatformToken);
        }
        );
        base.OnGameServerConnected();
    }

    /// <summary>
    /// The dialog result is ignored. On dismissal, onCallback first receives
    /// LoginComplateEventArgs(false, false, true), and then the base handler runs, so both wait for
    /// the player.
    /// </summary>
    public override void OnGameServerLoginFailed(int errorCode, Action<LoginComplateEventArgs> onCallback)
    {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>
        (
            "登录失败，请重试！",
            DialogButtons.OK,
            dlgResult =>
            {
                onCallback.Execute(new LoginComplateEventArgs(false, false, true));
                base.OnGameServerLoginFailed(errorCode, onCallback);
            },
            true
        );
    }

    public void OnGetUserName(string platformUserName)
    {
        Logger.Log("OnGetUserName..." + platformUserName);
        _platformUserName = platformUserName;
    }

    public void OnGetUserID(string platformUserID)
    {
        Logger.Log("OnGetUserID..." + platformUserID);
        _platformUserID = platformUserID;
    }

    public void OnGetNickName(string platformNickName)
    {
        Logger.Log("OnGetNickName..." + platformNickName);
        _platformNickName = platformNickName;
    }

    /// <summary>
    /// The token must be stored before BeginGameServerLogin so that OnGameServerConnected can send
    /// it.
    /// </summary>
    public override void OnPlatformLoginComplate(string platformToken)
    {
        Logger.Log("OnPlatformLoginComplate...");
        _platformToken = platformToken;
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
