/// <summary>
/// Keeps the user ID, a token timestamp and the login token reported by the SDK.
/// OnPlatformLoginComplate stores the token and starts the game-server login. OnGameServerConnected
/// logs in with the ID and token.
/// </summary>
public class AndroidDouWanExternalListener : AndroidExternalListener
{
    private string _platformUserID;
    /// <summary>
    /// Filled by OnGetPlatformTokenExpire; it is not part of the login payload.
    /// </summary>
    private string _platformTokenExpire;
    private string _platformToken;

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
    /// 获取Token来源时间戳
    /// </summary>
    public string PlatformTokenExpire
    {
        get
        {
            return _platformTokenExpire;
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

    override public void OnGameServerConnected()
    {
        // Sends 2, the ID from OnGetUserID and the token from OnPlatformLoginComplate. Both must
        // have run before Login invokes this lambda.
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

    public void OnGetUserID(string platformUserID)
    {
        Logger.Log("OnGetUserID..." + platformUserID);
        _platformUserID = platformUserID;
    }

    public void OnGetPlatformTokenExpire(string _tokenExpire)
    {
        Logger.Log("OnGetPlatformTokenExpire..." + _tokenExpire);
        _platformTokenExpire = _tokenExpire;
    }

    public override void OnPlatformLoginComplate(string platformToken)
    {
        Logger.Log("OnPlatformLoginComplate...");
        _platformToken = platformToken;
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
