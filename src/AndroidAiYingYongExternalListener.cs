/*
 * Parses the JSON strings the SDK returns for login and payment. It keeps the channel, product
 * code, user ID and token from a successful login and sends them in a four-string server login. A
 * result of "1" starts the game-server login. A result of "0" counts as a logout, and
 * isLoginSucceed decides whether that routes to log-off handling or to a fresh platform login.
 * SetRoleDataOnGameServerLoginComplete runs once after the server login succeeds.
 */
using System;
using UnityEngine;
using Common;

public class AndroidAiYingYongExternalListener : AndroidExternalListener
{
    /// <summary>
    /// Set by the first successful login result and never cleared here, so any later "0" is handled
    /// as a log-off rather than a new login attempt.
    /// </summary>
    private bool isLoginSucceed;

    /// <summary>
    /// Supplied from outside; OnGameServerLoginSuccess runs it at most once and then sets it to
    /// null.
    /// </summary>
    public System.Action SetRoleDataOnGameServerLoginComplete;

    private  string _uid;

    public  string UID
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

    public string ChannelID { get; set; }

    public string ProductCode { get; set; }

    public void OnLoginPlatformComplete(string result)
    {
        SFJSONObject returnValJson = new SFJSONObject(result);
        // get returns null for a missing key, so a reply without "result" falls through to the
        // LOGIN_FAILED branch; a non-string value makes the cast throw.
        string resultCode = (string)returnValJson.get("result");
        string customParams = (string)returnValJson.get("customParams");

        if ("1" == resultCode)
        {
            isLoginSucceed = true;
            SFJSONObject userInfoJson = (SFJSONObject)returnValJson.get("userinfo");
            // If userinfo is absent, the login is still flagged as succeeded but no server login
            // starts.
            if (userInfoJson != null)
            {
                // long.Parse throws if the id is missing or not numeric; the parsed id is only
                // logged.
                long id = long.Parse((string)userInfoJson.get("id"));
                string userName = (string)userInfoJson.get("username");
                ProductCode = (string)userInfoJson.get("productcode");
                ChannelID = (string)userInfoJson.get("channelid");
                Token = (string)userInfoJson.get("token");
                UID = (string)userInfoJson.get("channeluserid");
                Logger.Log("## id:" + id + " channelId:" + ChannelID + " ChannelUserId:" + UID + " UserName:" + userName + " ProductCode:" + ProductCode);
                OnPlatformLoginComplate(string.Empty);
            }
        }
        else if ("0" == resultCode)
        {
            Logger.Log("登出成功！customParams: " + customParams);
            // After a successful login, "0" goes to the registered listener's log-off handling;
            // before any login, it asks the caller to begin the platform login again.
            if (isLoginSucceed)
            {
                GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGamePlatformLogOff(string.Empty);
            }
            else
            {
                GameSystem.Instance.ExternalInteractionController.ExternalCaller.BeginLoginPlatform();
            }
        }
        else
        {
            Logger.Log("LOGIN_FAILED");
        }
    }

    public override void OnPlatformLoginComplate(string s)
    {
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerLoginSuccess()
    {
        base.OnGameServerLoginSuccess();
        Logger.Log("游戏服务器登录成功，提供角色基础数据");

        if (SetRoleDataOnGameServerLoginComplete != null)
        {
            SetRoleDataOnGameServerLoginComplete.Execute();
            // Clearing the action after running it keeps a later server login from running it
            // again.
            SetRoleDataOnGameServerLoginComplete = null;
        }
    }

    public void OnPayComplete(string result)
    {
        string msg = string.Empty;
        Logger.Log("------------PayResult=" + result);

        SFJSONObject returnValJson = new SFJSONObject(result);

        string resultCode = (string)returnValJson.get("result");
        string resultdata = (string)returnValJson.get("data");

        // Codes other than "0", "1" and "2" leave msg empty, so an empty line is logged.
        if ("0" == resultCode)
        {
            msg = "pay result = pay success " + resultdata;
        }
        else if ("1" == resultCode)
        {
            msg = "pay result = pay failure" + resultdata;
        }
        else if ("2" == resultCode)
        {
            msg = "pay result = pay order No" + resultdata;
        }
        Logger.Log(msg);
    }

    public override void OnGameServerConnected()
    {
        GameSystem.Instance.NetworkProxy.Login(cmd =>
        {
            // Type 4 is followed by four strings: channel, product code, user ID and token. The
            // other listeners' types are followed by one or two.
            int platformType = 4;
            cmd.Write(platformType);
            cmd.Write(ChannelID);
            cmd.Write(ProductCode);
            cmd.Write(UID);
            cmd.Write(Token);
        }
        );
        base.OnGameServerConnected();
    }
}
