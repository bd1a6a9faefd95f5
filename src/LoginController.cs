/*
 * Drives the login step: while alive it registers itself with the UI controller, sets the game
 * state to Login, opens the game-server connection when needed and reports both the connection
 * result and the login result to the caller. BeginLogin stores the login callback and leaves the
 * connect callback for FixedUpdate, which calls it once with the connection flag. OnLoginComplete
 * and OnLoginFaield later fire the stored login callback, so BeginLogin must run before them. A
 * successful login copies the server's role data into the shared player info and the analytics
 * account.
 */
using UnityEngine;
using System;


/// <summary>
/// Arguments for the login callback; the success path sets IsLoginSuccess true and leaves both
/// relogin flags false, while the arguments for a failure come from the external listener.
/// </summary>
public class LoginComplateEventArgs
{
  public  bool IsLoginSuccess;
    
    public bool IsReloginGameServer;

    public bool IsReloginPlatform;

    public LoginComplateEventArgs()
    {
        
    }


    public LoginComplateEventArgs(bool isLoginSuccess, bool isReloginGameServer, bool isReloginPlatform)
    {
        IsLoginSuccess = isLoginSuccess;
        IsReloginGameServer = isReloginGameServer;
        IsReloginPlatform = isReloginPlatform;
    }
}

public class LoginController : MonoBehaviour {

    private Action<bool> _onConnectComplete;
    /// <summary>
    /// Set by BeginLogin and never cleared, so a later success or failure reports to the most
    /// recent BeginLogin caller.
    /// </summary>
    private Action<LoginComplateEventArgs> _onLoginComplate;

    void Awake()
    {
        GameSystem.Instance.UIController.LoginController = this;
    }
	
	void Start ( ) 
    {
        GameSystem.Instance.CurrentGameState = GameState.Login;
	}

    void OnDestroy()
    {
        GameSystem.Instance.UIController.LoginController = null;
        GC.Collect();
    }

    void FixedUpdate()
    {
        // Runs the pending connect callback on the next fixed step with the connection flag read
        // at that moment, so false is passed if the connection is not up; clearing it afterwards
        // makes it fire only once.
        if(_onConnectComplete!=null)
        {
            _onConnectComplete(GameSystem.Instance.NetworkProxy.IsConnected);
            _onConnectComplete = null;
        }
    }

    public void BeginLogin(Action<bool> onConnectServerComplete, Action<LoginComplateEventArgs> onLoginComplate)
    {
        _onLoginComplate = onLoginComplate;

        
        if (!GameSystem.Instance.NetworkProxy.IsConnected)
        {
            // The connect completion only hands the callback to FixedUpdate rather than calling it
            // here.
            GameSystem.Instance.NetworkProxy.ConnectServer(GameSystem.Instance.UserSettingManager.GameServerIP, GameSystem.Instance.UserSettingManager.GameServerPort, () =>
            {
                _onConnectComplete = onConnectServerComplete;
            });

        }
        else
        {
            _onConnectComplete = onConnectServerComplete;
        }

    }

	/// <summary>
	/// 登录成功之后调用
	/// </summary>
	/// <param name="scLogin">Sc login.</param>
	public void OnLoginComplete(ScLogin scLogin)
    {
        if (scLogin.HasRole)
        {
            PlayerBaseInfo playerBaseInfo = new PlayerBaseInfo();
            playerBaseInfo.UID = scLogin.Uid;

            playerBaseInfo.Nickname = scLogin.Name;
            playerBaseInfo.Level = scLogin.Level;
            playerBaseInfo.Experience = scLogin.Exp;
            playerBaseInfo.Coin = scLogin.Coin;
            playerBaseInfo.HasRole = scLogin.HasRole;
            playerBaseInfo.ServerZoneID = scLogin.ServerArea;
            playerBaseInfo.CountryID = scLogin.CountryID;

            GameSystem.Instance.PlayerInfo.PlayerBaseInfo = playerBaseInfo;

            GameSystem.Instance.NetworkProxy.GetPlayerInfo();

            GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId = scLogin.CurrentTankId;
            
            GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerLoginSuccess();

            var account = GameSystem.Instance.TalkingDataInteraction.SetAccount(playerBaseInfo.UID.ToString());
            account.SetLevel(playerBaseInfo.Level);
            account.SetAccountName(playerBaseInfo.Nickname);
			account.SetGameServer(playerBaseInfo.ServerZoneID.ToString());
            GameSystem.Instance.TalkingDataInteraction.curAccount=account;
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnGameLoginComplate();
        }
        else {
            // Without a role only the UID and zone are written into the existing player info,
            // other fields keep their earlier values, and the analytics account gets no level,
            // name or server.
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID = scLogin.Uid;
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID = scLogin.ServerArea;
            var account = GameSystem.Instance.TalkingDataInteraction.SetAccount(scLogin.Uid.ToString());
            GameSystem.Instance.TalkingDataInteraction.curAccount=account;
        }
        _onLoginComplate.Execute(new LoginComplateEventArgs() { IsLoginSuccess = true});
    }

    public void OnLoginFaield(int errorCode)
    {
        Logger.LogError("OnLoginFaield:" + errorCode);

        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerLoginFailed(errorCode, (loginComplateArg) =>
        {
            _onLoginComplate.Execute(loginComplateArg);
        });
    }
}
