/*
 * A lobby menu for a legion's detail view, built around LegionID, with a close button and an
 * apply-to-join button. Close goes back through the main menu. A forward navigation and the apply
 * button both start the blocking loading indicator on the legion window menu, and
 * OnLoadLegionDetailInfoComplate ends it.
 */
using UnityEngine;

public class OtherLegionDetailInfoController : LobbyMenuBase
{
    private UIButton _btnClose;

    private UIButton _btnApplyJoinLegion;

    private long _legionID;

    public void Init()
    {
        this._btnApplyJoinLegion = base.transform.Find(string.Empty).GetComponent<UIButton>();
        this._btnClose = base.transform.Find(string.Empty).GetComponent<UIButton>();
        EventDelegate.Set(this._btnClose.onClick, new EventDelegate.Callback(this.close));
        EventDelegate.Set(this._btnApplyJoinLegion.onClick, new EventDelegate.Callback(this.applyJoinLegion));
    }

    public long LegionID
    {
        get
        {
            return this._legionID;
        }
        set
        {
            this._legionID = value;
        }
    }

    private void close()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// Loading starts only on a forward navigation, so returning to this menu does not reload.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        if (!navigateFromArgs.IsGoBack)
        {
            this.loadLegionDetailInfo();
        }
        base.OnNavigatedTo(navigateFromArgs);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
    }

    private void loadLegionDetailInfo()
    {
        // BeginLoading is given true and must be paired with the EndLoading in
        // OnLoadLegionDetailInfoComplate.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.BeginLoading(true);
    }

    public void OnLoadLegionDetailInfoComplate()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.EndLoading();
    }

    private void showLegionUserDetailInfo(LegionUserItemInfo legionUserItemInfo)
    {
    }

    private void applyJoinLegion()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.WaitLoadingTask.BeginLoading(true);
    }
}
