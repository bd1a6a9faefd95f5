/*
 * Holds the list of suggested players from the server, whether it has been loaded and whether to
 * show platform names. On result 1 OnReceiveReferrerList replaces all three and invokes the
 * callback; on any other result it logs and keeps the previous state.
 */
using System;
using System.Collections.Generic;
using Net.Model;

public class PlayerReferrerInfo
{
    public Action OnReceivePlayerReferrerList;

    private bool _isLoadPlayerReferrer = false;

    private List<PlayerModel> _referrerList;

    private bool _isShowPlatformName;

    public bool IsLoadPlayerReferrer
    {
        get
        {
            return this._isLoadPlayerReferrer;
        }
    }

    public List<PlayerModel> ReferrerList
    {
        get
        {
            // Created empty on demand; a received list is assigned directly, so it replaces this
            // one.
            if (this._referrerList == null)
                this._referrerList = new List<PlayerModel>();
            return this._referrerList;
        }
    }

    public bool IsShowPlatformName
    {
        get
        {
            return this._isShowPlatformName;
        }
        set
        {
            this._isShowPlatformName = value;
        }
    }

    public void OnReceiveReferrerList(int result, bool isShowPlatformName, List<PlayerModel> referrerList)
    {
        // Any result other than 1 leaves the loaded flag, list and platform flag unchanged and
        // fires no callback.
        if (result != 1)
        {
            Logger.Log("接受推荐人失败");
            return;
        }
        this.IsShowPlatformName = isShowPlatformName;
        this._isLoadPlayerReferrer = true;
        this._referrerList = referrerList;
        if (this.OnReceivePlayerReferrerList == null)
            return;
        this.OnReceivePlayerReferrerList();
    }
}
