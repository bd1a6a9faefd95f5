/*
 * Stores nine values, each handed over by its own platform callback, and once connected logs into
 * the game server with login type 5. OnPlatformLoginComplate ignores its argument and only starts
 * the game-server login, so the payload uses whatever the setter callbacks stored before then.
 */
using UnityEngine;

public class AndroidKaopuExternalListener : AndroidExternalListener
{
    private string _uid;
    private string _token;
    private string _openid;
    private string _loginurl;
    private string _ime;
    private string _tagid;
    private string _tag;
    private string _devicetype;
    private string _chanelkey;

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
    /// <summary>
    /// Each OnGet method only overwrites its one field, so a repeated call replaces the earlier
    /// value.
    /// </summary>
    public void OnGetUid(string uid)
    {
        _uid = uid;
    }

    public void OnGetToken(string token)
    {
        _token = token;
    }
    public void OnGetOpenID(string openid)
    {
        _openid = openid;
    }
    public void OnGetLoginURL(string loginurl)
    {
        _loginurl = loginurl;
    }
    public void OnGetIME(string ime)
    {
        _ime = ime;
    }
    public void OnGetTagID(string tagid)
    {
        _tagid = tagid;
    }
    public void OnGetTag(string tag)
    {
        _tag = tag;
    }
    public void OnGetDeviceType(string devicetype)
    {
        _devicetype = devicetype;
    }
    public void OnGetChanelKey(string chanelkey)
    {
        _chanelkey = chanelkey;
    }
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected,_loginurl=" + _loginurl);
        // The payload is the type followed by token, open ID, login URL, IME value and tag, in
        // that order; uid, tag ID, device type and channel key are kept but not written.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 5;

            cmd.Write(loginType);
            
            cmd.Write(Token);
            cmd.Write(_openid);
            cmd.Write(_loginurl);
            cmd.Write(_ime);
            cmd.Write(_tag);

        });
        base.OnGameServerConnected();
    }
}
