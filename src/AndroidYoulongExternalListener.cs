/*
 * Receives a user id, name, nickname and token from one Android platform and uses only the token
 * for the game-server login. OnPlatformLoginComplate stores the token and starts the server login,
 * and OnGameServerConnected then writes login type 1 and that token. User id, name and nickname
 * are only stored and logged here.
 */
using UnityEngine;
using Common;

public class AndroidYoulongExternalListener : AndroidExternalListener {

	private string _platformUserID;
	public string PlatformUserID{get{return _platformUserID;}}
	
	private string _platformUserName;
	public string PlatformUserName{get{return _platformUserName;}}

    private string _platformToken;
    public string PlatformToken { get { return _platformToken; } }

    private string _platformNickName;
    public string PlatformNickName { get { return _platformNickName; } set { _platformNickName = value; } }

    public override void OnGameServerConnected() {
        GameSystem.Instance.NetworkProxy.Login(
            cmd => {
                int loginType = 1;
                cmd.Write(loginType);
                cmd.Write(PlatformToken);
            });
        base.OnGameServerConnected();
    }
	/// <summary>
	/// Shows a retry dialog first; the callback and the base handling run only after the player
	/// closes it. The base then shows its own translated error dialog and calls onCallback a second
	/// time when that dialog closes.
	/// </summary>
	public override void OnGameServerLoginFailed(int errorCode, System.Action<LoginComplateEventArgs> onCallback){
		GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("登录失败，请重试！", DialogButtons.OK, (dlgResult) => {
            onCallback.Execute(new LoginComplateEventArgs(false, false, true));
            base.OnGameServerLoginFailed(errorCode, onCallback);
        });
	}
    public void OnGetUserName(string platformUserName) {
		Logger.Log("OnGetUserName..." + platformUserName);
        _platformUserName = platformUserName;
    }

    public void OnGetUserID(string platformUserID) {
		Logger.Log("OnGetUserID..." + platformUserID);
        _platformUserID = platformUserID;
    }

    public void OnGetNickName(string platformNickName) {
		Logger.Log("OnGetNickName..." + platformNickName);
        _platformNickName = platformNickName;
    }

    public override void OnPlatformLoginComplate(string platformToken) {
		Logger.Log("OnPlatformLoginComplate...");
        _platformToken = platformToken;

        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
