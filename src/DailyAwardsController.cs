/*
 * Shows the daily login reward window. Navigating to it registers initData and
 * getLoginRewardInfoList as the login reward callbacks. It then either asks the server for the
 * list, when the cached list is empty, or builds the grid from the cache at once. initData sets
 * the receive button from whether an unclaimed reward exists, and it rebuilds one item per reward
 * model. The receive button shows a loading indicator, sends the claim request and arranges for
 * this window to go back when the award window closes.
 */
using System;
using UnityEngine;

/// <summary>
/// 领取每日奖励窗口.
/// </summary>
public class DailyAwardsController : LobbyMenuBase
{
    private UIButton _btnOnClose;
    private UIButton _btnReceive;
    private UIGrid _grid;

    /// <summary>
    /// 初始化.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _btnOnClose = transform.FindChild("Window/BtnClose").GetComponent<UIButton>();
        _grid = transform.FindChild("Window/Grid").GetComponent<UIGrid>();
        _btnReceive = transform.FindChild("Window/BtnReceive").GetComponent<UIButton>();
        _btnOnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnReceive.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        //点击关闭按钮.
        EventDelegate.Set(_btnOnClose.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });
        //点击领取奖励按钮.
        EventDelegate.Set(_btnReceive.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.RequestReceiveDailyAwards();
            // The close callback is assigned after the request is sent. It replaces any earlier
            // one, so closing the award window also leaves this window.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.CloseAwardWindowCallBack = () =>
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
            };
        });
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // Both callbacks are assigned with '=', replacing earlier handlers. A list reply rebuilds
        // the grid, and a reward message triggers a fresh list request.
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardInfoBack = initData;
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardMessageBack =
            getLoginRewardInfoList;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        // An empty cache means no data yet. A count of 0 sends a request, and initData later runs
        // through the callback; a count of 7 builds the grid straight away.
        if (GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.LegionRewardInfoList.Count <= 0)
        {
            getLoginRewardInfoList();
        }
        else
        {
            initData();
        }
        // The close button is hidden while a reward is still unclaimed. Since the go-back button
        // is also hidden above, the player has to claim before leaving.
        _btnOnClose.gameObject.SetActive(!GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.IsRewardNoReceiveLogin);

    }

    /// <summary>
    /// 初始化数据.
    /// </summary>
    private void initData()
    {
        //是否可以领取标志.
        if (GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.IsRewardNoReceiveLogin)
        {
            _btnReceive.isEnabled = true;
            _btnReceive.transform.FindChild("Label").GetComponent<UILabel>().text = "LingQu".Translate();
        }
        else
        {
            _btnReceive.isEnabled = false;
            _btnReceive.transform.FindChild("Label").GetComponent<UILabel>().text = "AlreadyGet".Translate();
        }

        // The grid is cleared first so that repeated calls from the callback do not stack
        // duplicate items.
        _grid.ClearChilddren();
        GameObject g = null;
        UnityEngine.Object obj = transform.GetGameParam("DailyAwardsItem");
        foreach (DailyAwardsModel dailyAwardsModel in GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.LegionRewardInfoList)
        {
            // Each cell is cloned from the "DailyAwardsItem" game parameter and parented to the
            // grid with its local transform reset.
            g = UnityEngine.Object.Instantiate(obj) as GameObject;
            g.transform.parent = _grid.transform;
            g.transform.localPosition = UnityEngine.Vector3.zero;
            g.transform.localScale = UnityEngine.Vector3.one;
            g.transform.localRotation = UnityEngine.Quaternion.identity;
            LoginRewardItemController loginRewardItemController = g.AddComponent<LoginRewardItemController>();
            // Data must be set before Init, because Init reads it to fill the cell.
            loginRewardItemController.Data = dailyAwardsModel;
            loginRewardItemController.Init();
        }
        // Repositioning runs once, after all cells exist.
        _grid.BeginReposition();
    }

    /// <summary>
    /// 请求创建领取奖励信息.
    /// </summary>
    private void getLoginRewardInfoList()
    {
        // The loading indicator is shown before the request; the reply comes back through the
        // callbacks registered in OnNavigatedTo.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.RequestDailyAwardsList();
    }
}
