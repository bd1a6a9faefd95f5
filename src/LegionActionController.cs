/*
 * Drives the legion activity window, which has two tabs: the legion log and the pending join
 * requests. Both tabs share one UITable. Each switch destroys its rows, builds new ones from the
 * matching model list, and repositions the table behind a loading indicator. While the window is
 * open it registers callbacks on PlayerLegionInfoModel, so model updates rebuild whichever tab is
 * active and refresh the request badge. close clears those callbacks. Init must run before Show,
 * because every handler uses the references Init caches.
 */
using UnityEngine;
using System.Linq;
using System;

public class LegionActionController : MonoBehaviour
{
    private UIButton _btnClose;
    private UITable _tableAction;
    private UIButton _btnLegionLog;
    private UIButton _btnLegionRequest;
    /// <summary>
    /// Both tip sprites are the "SpriteNew" child of their tab button and act as unread badges.
    /// </summary>
    private UISprite _requestTips;
    private UISprite _legionLogTips;

    /// <summary>
    /// Caches the child widgets by hierarchy path and wires the buttons. A path that does not exist
    /// makes Find return null, and the GetComponent call that follows then throws.
    /// </summary>
    public void Init()
    {
        _btnClose = transform.Find("BtnClose").GetComponent<UIButton>();
        _tableAction = transform.Find("Window/ScrollView/Table").GetComponent<UITable>();
        _btnLegionLog = transform.Find("Window/Tabs/BtnTab1").GetComponent<UIButton>();
        _legionLogTips = _btnLegionLog.transform.Find("SpriteNew").GetComponent<UISprite>();
        _btnLegionRequest = transform.Find("Window/Tabs/BtnTab2").GetComponent<UIButton>();
        _requestTips = _btnLegionRequest.transform.FindChild("SpriteNew").GetComponent<UISprite>();
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegionLog.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegionRequest.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnClose.onClick, close);
        EventDelegate.Set(_btnLegionLog.onClick, showLegionLogList);
        EventDelegate.Set(_btnLegionRequest.onClick, ShowLegionRequestList);
    }

    /// <summary>
    /// Detaches both model callbacks before hiding, so later model changes no longer rebuild rows
    /// or badges on an inactive window.
    /// </summary>
    void close()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionRequestTips = null;
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionList = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opening always lands on the log tab and re-evaluates the request badge from the current
    /// request list.
    /// </summary>
    public void Show()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionRequestTips = updateLegionRequestTips;
        gameObject.SetActive(true);
        showLegionLogList();
        updateLegionRequestTips();
    }

    /// <summary>
    /// Switching to the log tab marks the log as seen: it hides this tab's badge and clears the
    /// model's new-activity flag.
    /// </summary>
    void showLegionLogList()
    {
        _btnLegionLog.transform.FindChild("Select").gameObject.SetActive(true);
        _btnLegionRequest.transform.FindChild("Select").gameObject.SetActive(false);
        _legionLogTips.gameObject.SetActive(false);
        // Only when the flag was set does it clear it and ask SelfLegionDetailInfoController to
        // refresh its own activity tip, keeping the two indicators in step.
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsNewLegionAcion)
        {
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsNewLegionAcion = false;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.UpdateLegionAcionTips();
        }
        // Registering this method as the list callback makes a later model update rebuild the log
        // tab. ShowLegionRequestList overwrites this registration when the user switches tabs.
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionList = showLegionLogList;
        var actionItemPrefab = GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController
            .transform.GetGameParam("LegionActionItem");
        // The comparer compares y to x, which reverses the natural order of LegionActionTime. With
        // an ascending sort, larger timestamps are placed first.
        var legionAcionList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionAcionList
            .OrderByCustom((x, y) => y.LegionActionTime.CompareTo(x.LegionActionTime)).ToList();
        // Destroy is deferred by Unity, so iterating the children while destroying them does not
        // skip any. The old rows still exist until the end of the frame.
        foreach (Transform transform in _tableAction.transform)
        {
            Destroy(transform.gameObject);
        }
        if (legionAcionList != null)
        {
            for (var i = 0; i < legionAcionList.Count; i++)
            {
                var newGear = Instantiate(actionItemPrefab) as GameObject;
                newGear.transform.parent = _tableAction.transform;
                newGear.transform.localPosition = Vector3.zero;
                newGear.transform.localRotation = Quaternion.identity;
                newGear.transform.localScale = Vector3.one;
                // The row controller is added at runtime rather than taken from the prefab.
                // LegionActionInfo must be assigned before Init, which reads it.
                var actionCtrl = newGear.AddComponent<LegionActionItemController>();
                actionCtrl.LegionActionInfo = legionAcionList[i];
                actionCtrl.Init();
            }
        }
        onTableBegionRePosition();
    }

    /// <summary>
    /// Request tab, built like the log tab but with LegionJoinActionItemController rows. This
    /// method is also the model callback, so an approve or reject reply that updates the model
    /// rebuilds this list.
    /// </summary>
    void ShowLegionRequestList()
    {
        _btnLegionLog.transform.FindChild("Select").gameObject.SetActive(false);
        _btnLegionRequest.transform.FindChild("Select").gameObject.SetActive(true);
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnUpdateLegionAcionList = ShowLegionRequestList;
        var actionItemPrefab = GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController
            .transform.GetGameParam("LegionActionRequestItem");
        var legionRequestList = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionRequestList
            .OrderByCustom((x, y) => y.LegionActionTime.CompareTo(x.LegionActionTime)).ToList();
        foreach (Transform transform in _tableAction.transform)
        {
            Destroy(transform.gameObject);
        }
        if (legionRequestList != null)
        {
            for (var i = 0; i < legionRequestList.Count; i++)
            {
                var item = legionRequestList[i];
                var newGear = Instantiate(actionItemPrefab) as GameObject;
                newGear.transform.parent = _tableAction.transform;
                newGear.transform.localPosition = Vector3.zero;
                newGear.transform.localRotation = Quaternion.identity;
                newGear.transform.localScale = Vector3.one;
                // The variable is typed as the derived class, so the call below runs its hiding
                // Init rather than the base one.
                var actionCtrl = newGear.AddComponent<LegionJoinActionItemController>();
                actionCtrl.LegionActionInfo = item;
                // Row clicks are routed back here, so the network requests go out from this
                // controller.
                actionCtrl.OnAgreeJoinLegion = onAgreeJoinLegion;
                actionCtrl.OnDisagreeJoinLegion = onDisagreeJoinLegion;
                actionCtrl.Init();
            }
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController
            .SelfLegionDetailInfoController.WaitLoadingTask.BeginLoading(true);
        onTableBegionRePosition();
    }

    /// <summary>
    /// Shows loading, then lets BeginReposition2 lay out the rows. Its callback hides the loading
    /// and resets the parent UIScrollView, so the list starts at the top.
    /// </summary>
    void onTableBegionRePosition()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController
            .SelfLegionDetailInfoController.WaitLoadingTask.BeginLoading(true);
        _tableAction.BeginReposition2((() =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController
                .SelfLegionDetailInfoController.WaitLoadingTask.EndLoading();
            _tableAction.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }));
    }

    /// <summary>
    /// Loading stays up until OnReceiveResponseJoin receives the server's reply, whether it
    /// succeeded or failed.
    /// </summary>
    private void onAgreeJoinLegion(LegionActionItemController legionActionItemController)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController
            .WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.ResponseApplyLegion(LegionActionMode.批准申请,
            legionActionItemController.LegionActionInfo.LegionAcitonID);
    }

    /// <summary>
    /// Same flow as onAgreeJoinLegion, but sends 拒绝申请 for the same action ID.
    /// </summary>
    private void onDisagreeJoinLegion(LegionActionItemController legionActionItemController)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController
            .WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.ResponseApplyLegion(LegionActionMode.拒绝申请,
            legionActionItemController.LegionActionInfo.LegionAcitonID);
    }

    /// <summary>
    /// Any reply, successful or not, ends the loading state. The list itself is expected to refresh
    /// through the model callback.
    /// </summary>
    public void OnReceiveResponseJoin(bool isSuc)
    {
        if (isSuc)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController
                .WaitLoadingTask.EndLoading();
        }
        else
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController
                .WaitLoadingTask.EndLoading();
        }
    }

    /// <summary>
    /// The badge is visible exactly when the request list has at least one entry. With 0 requests
    /// it is hidden.
    /// </summary>
    private void updateLegionRequestTips()
    {
        var list = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionRequestList;
        if (list.Count > 0)
        {
            _requestTips.gameObject.SetActive(true);
        }
        else
        {
            _requestTips.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only turns the log badge on. showLegionLogList is what turns it off again.
    /// </summary>
    public void ShowLegionLogTips()
    {
        _legionLogTips.gameObject.SetActive(true);
    }
}
