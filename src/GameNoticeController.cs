/*
 * Shows the announcement for the current notice version in the user's chosen language. On
 * navigation it clears the player's IsNoticeShow flag, hides the main menu's back button and calls
 * ShowNoticeContent, which leaves the OK button as the way back. A local notice matching both
 * version and language becomes the current notice and is displayed. Otherwise a loading indicator
 * starts and the content is requested over the network, and this method does not set the label in
 * that case.
 */
using Net.Model;
using UnityEngine;

/// <summary>
/// 公告Menu
/// </summary>
public class GameNoticeController : LobbyMenuBase
{
    private UILabel _lblNoticeContent;

    private UIButton _btnSure;

    private UIScrollView _scrollNoticeContent;

    #region MenuBase 成员

    public override void OnInitMenu()
    {
        _lblNoticeContent = transform.Find("Window/Scrollview/LabelContent").GetComponent<UILabel>();
        _btnSure = transform.Find("Window/BtnOK").GetComponent<UIButton>();
        _scrollNoticeContent = transform.FindChild("Window/Scrollview").GetComponent<UIScrollView>();
        EventDelegate.Set(_btnSure.onClick, delegate
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });
    }
    
    /// <summary>
    /// 菜单被激活显示时被调用
    /// </summary>
    /// <param name="navigateFromArgs"></param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        GameSystem.Instance.PlayerInfo.IsNoticeShow = false;
        // With the back button hidden, the OK button wired in OnInitMenu is the path back.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        ShowNoticeContent();
    }

    #endregion

    public void ShowNoticeContent()
    {
        // Scrolls to the start so new content is not shown at a previous offset.
        _scrollNoticeContent.ResetPosition();
        var curShowNotice = GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurShowNotice;
        var languageID = (SystemLanguage)GameSystem.Instance.ResourseManager.LanguageService.GetUserSettingLanguage().id;
        var localNoticeInfoList= GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurNoticeList;
        // Both VersionID and language must match, so the same version stored only in another
        // language falls through to the network request.
        var noticeContent = localNoticeInfoList.Find(p => p.VersionID == curShowNotice.VersionID && p.NoticeLanguage == languageID);
        if (noticeContent !=null)
        {
            // The current notice is replaced by the language-specific entry before its text is
            // displayed.
            GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurShowNotice = noticeContent;
            _lblNoticeContent.text = GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurShowNotice.NoticeContent;
        }
        else
        {
             WaitLoadingTask.BeginLoading(true);
            // The language is sent as a byte cast of its SystemLanguage value.
            GameSystem.Instance.NetworkProxy.GetNoticeContent((byte) languageID);
        }
    }
}
