/// <summary>
/// Turns a 360 platform login into a game-server login. OnGetUserName and OnGetUserID store profile
/// values. OnPlatformLoginComplate keeps the token and starts the server login.
/// OnGameServerConnected then sends that token.
/// </summary>
public class Android360ExternalListener : AndroidExternalListener
{
    private string _platformUserName;
    private string _platformUserID;
    private string _platformToken;

    /// <summary>
    /// 玩家登录之后的昵称
    /// </summary>
    public string PlatformUserName
    {
        get
        {
            return _platformUserName;
        }
    }

    /// <summary>
    /// 360号ID
    /// </summary>
    public string PlatformUserID
    {
        get
        {
            return _platformUserID;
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

    /// <summary>
    /// The token must be stored before BeginGameServerLogin, because the login lambda below reads
    /// PlatformToken when NetworkProxy.Login invokes it.
    /// </summary>
    public override void OnPlatformLoginComplate(string platformToken)
    {
        Logger.Log("OnPlatformLoginComplate...");
        _platformToken = platformToken;
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {
        // The payload is the integer 1 followed by the token. Across these listeners, 1 is always
        // followed by one string and 2 by an ID and a token.
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            int channal = 1;
            cmd.Write(channal);
            cmd.Write(PlatformToken);
        }
        );
        base.OnGameServerConnected();
    }
}
