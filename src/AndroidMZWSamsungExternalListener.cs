/*
 * Gathers uid, token, extra and download-platform ID from platform callbacks and logs into the
 * game server with login type 3. OnPlatformLoginComplate ignores its argument and only starts the
 * game-server login, so the setter callbacks must run before the connection is made.
 */
using UnityEngine;

public class AndroidMZWSamsungExternalListener : AndroidExternalListener
{
    private string _uid;
    private string _token;
    private string _extra;
    private string _downloadplatformid;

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

    public string Extra
    {
        get
        {
            return _extra;
        }
        set
        {
            _extra = value;
        }
    }
    public string DownloadplatformID
    {
        get
        {
            return _downloadplatformid;
        }
        set
        {
            _downloadplatformid = value;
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
    public void OnGetExtra(string extra)
    {
        _extra = extra;
    }
    public void OnGetDownloadplatformID(string id)
    {
        _downloadplatformid = id;
    }
    public override void OnPlatformLoginComplate(string s)
    {
        Logger.Log("OnPlatformLoginComplate");
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected()
    {

        Logger.Log("OnGameServerConnected,parm:uid=" + Uid + ",_downloadplatformid="+_downloadplatformid);
        // After the type come uid, token and download-platform ID, in that order; Extra is stored
        // but not sent. The lambda reads the fields when it runs, so it uses the values stored up
        // to that moment, and null for any that never arrived.
        GameSystem.Instance.NetworkProxy.Login((cmd) =>
        {
            int loginType = 3;
            cmd.Write(loginType);
            cmd.Write(Uid);
            cmd.Write(Token);
            cmd.Write(_downloadplatformid);

        });
        base.OnGameServerConnected();
    }
}
