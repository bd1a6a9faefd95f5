/*
 * Handles login for one Android platform. OnGetToken stores the token, OnPlatformLoginComplate
 * starts the server login, and OnGameServerConnected sends login type 1 with that token, so the
 * token must arrive before the connection.
 */
using UnityEngine;
using Common;

public class AndroidYingyonghuiExternalListener : AndroidExternalListener {

    private string _token;
    public string Token { get{return _token;} set{_token = value;}}

    public override void OnGameServerConnected() {
        Logger.Log("OnGameServerConnected");
        GameSystem.Instance.NetworkProxy.Login(
            cmd => {
                int loginType = 1;
                cmd.Write(loginType);
                cmd.Write(Token);
            });
        base.OnGameServerConnected();
    }

    public void OnGetToken(string token) {
        _token = token;
    }

    public override void OnPlatformLoginComplate(string s) {
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }
}
