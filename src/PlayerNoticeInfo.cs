/*
 * Keeps the notice currently shown and the list of notices already received, and persists that
 * list to a file in persistent storage. The list loads lazily from the file on first read.
 * OnReceiveShowNoticeID sets version and visibility on the current notice.
 * OnReceiveShowNoticeContent replaces the current notice, appends it to the stored list if that
 * version and language are new, and has the notice UI display it.
 */
using System.Collections.Generic;
using UnityEngine;
using FileEncodingLib;

public class GameNoticeInfo
{
    private GameNoticeModel _curShowNotice;

    private List<GameNoticeModel> _curNoticeList;

    public GameNoticeModel CurShowNotice
    {
        get
        {
            // Created on demand so OnReceiveShowNoticeID can set fields before any notice content
            // has arrived.
            if (_curShowNotice == null)
            {
                _curShowNotice = new GameNoticeModel();
            }
            return _curShowNotice;
        }
        set
        {
            this._curShowNotice = value;
        }
    }

    public List<GameNoticeModel> CurNoticeList
    {
        get
        {
            if (_curNoticeList == null)
            {
                _curNoticeList = new List<GameNoticeModel>();
                LoadBytesResult loadResult = GameSystem.Instance.ResourseManager.IOService.LoadPersistentFileBuffer("Setting/GameNoticeSettingInfo.bin");
                // If the file can't be loaded, the empty list created above is kept.
                if (loadResult.IsSuccess)
                {
                    // Applies the same EncryptXORAll step to the loaded bytes that
                    // saveNoticeSettingInfo applies before writing, then parses the result as
                    // JSON.
                    byte[] buffer = EncodeFile.EncryptXORAll(loadResult.Bytes);
                    _curNoticeList = SerializeUtil.JsonDeserialize<List<GameNoticeModel>>(buffer);
                }
            }
            return _curNoticeList;
        }
    }

    public void OnReceiveShowNoticeID(int versionID, bool isShow)
    {
        CurShowNotice.IsShowNoice = isShow;
        CurShowNotice.VersionID = versionID;
    }

    public void OnReceiveShowNoticeContent(GameNoticeModel noticeInfo)
    {
        // Ends the notice UI's waiting indicator before the notice is stored and shown.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GameNoticeController.WaitLoadingTask.EndLoading();
        _curShowNotice = noticeInfo;
        // A notice counts as already stored only when both VersionID and NoticeLanguage match, so
        // the same version in another language is added as a new entry.
        if (!CurNoticeList.Exists(p => p.VersionID == noticeInfo.VersionID && p.NoticeLanguage == noticeInfo.NoticeLanguage))
        {
            this.CurNoticeList.Add(noticeInfo);
            saveNoticeSettingInfo(CurNoticeList);
            // Clearing the cache makes the next CurNoticeList read reload the list from the file
            // just written.
            _curNoticeList = null;
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GameNoticeController.ShowNoticeContent();
    }

    /// <summary>
    /// 保存通知配置列表
    /// </summary>
    /// <param name="noticeList"></param>
    private void saveNoticeSettingInfo(List<GameNoticeModel> noticeList)
    {
        // Serializes the whole list to JSON, passes it through EncryptXORAll, and overwrites the
        // file that CurNoticeList reads.
        byte[] buffer = SerializeUtil.JsonSerializeToBuffer<List<GameNoticeModel>>(noticeList);
        buffer = EncodeFile.EncryptXORAll(buffer);
        GameSystem.Instance.ResourseManager.IOService.SavePersistentFile("Setting/GameNoticeSettingInfo.bin", buffer);
    }
}

public class GameNoticeModel
{
    private int _versionID;

    private bool _isShowNotice;

    private SystemLanguage _noticeLanguage;

    private string _noticeContent;

    public int VersionID
    {
        get
        {
            return this._versionID;
        }
        set
        {
            this._versionID = value;
        }
    }

    public bool IsShowNoice
    {
        get
        {
            return this._isShowNotice;
        }
        set
        {
            this._isShowNotice = value;
        }
    }

    public SystemLanguage NoticeLanguage
    {
        get
        {
            return this._noticeLanguage;
        }
        set
        {
            this._noticeLanguage = value;
        }
    }

    public string NoticeContent
    {
        get
        {
            return this._noticeContent;
        }
        set
        {
            this._noticeContent = value;
        }
    }
}
