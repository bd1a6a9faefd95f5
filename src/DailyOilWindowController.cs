/*
 * Shows the daily oil activity window. OnInitMenu takes the activity templates whose
 * activity_group is 11, sorts them by activity_index and pairs them by position with the grid's
 * existing children, attaching an OilRechargeItemController to each. While the window is shown,
 * changeData refreshes every item, and it is registered as both the reward-received and the
 * activity-sync callback; leaving clears both. Each item shows its title, time window, state and
 * reward amount, and its button sends the claim request for its template id.
 * DailyRewardItemController fills a description and amount from a daily finish-amount template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 每日加油窗口.
/// </summary>
public class DailyOilWindowController : LobbyMenuBase
{
    private UIButton _btnClose;
    private UIGrid _gridContent;
    /// <summary>
    /// Filled once in OnInitMenu with one controller per grid child; changeData walks this list.
    /// </summary>
    private List<OilRechargeItemController> _oilRechargeControllerList = new List<OilRechargeItemController>();

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        // Items are refreshed right away and then whenever activity data changes, until
        // OnNavigatingFrom clears the callbacks.
        changeData();
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ReceiveActivityRewardBack = changeData;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityBack = changeData;
    }

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        // The callbacks are cleared before the base call so that later replies no longer refresh
        // this window once it is left.
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ReceiveActivityRewardBack = null;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityBack=null;
        base.OnNavigatingFrom(onComplete);
    }

    /// <summary>
    /// 初始化菜单.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _gridContent = transform.Find("Window/Grid").GetComponent<UIGrid>();
        EventDelegate.Set(_btnClose.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });
        //初始化数据.
        var list =GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Where(p => p.activity_group == 11);
        // Items are created only when at least one template matches.
        if (list != null && list.Count()>0)
        {
            var resultList =
                list.OrderByCustom((x, y) => x.activity_index.CompareTo(y.activity_index)).ToList();
            // The loop is driven by the child count and indexes resultList by i, so there must be
            // at least as many templates as children. For example, 2 children need resultList[0]
            // and resultList[1].
            for (int i = 0; i < _gridContent.transform.childCount; i++)
            {
                var OilRechargeItemController = _gridContent.transform.GetChild(i).gameObject.AddComponent<OilRechargeItemController>();
                // Init runs before DataTemplete is set. That works because Init only looks up
                // children and wires the click, and the click reads DataTemplete when pressed.
                OilRechargeItemController.Init();
                OilRechargeItemController.DataTemplete = resultList[i];
                _oilRechargeControllerList.Add(OilRechargeItemController);
            }
        }
    }

    private void changeData()
    {
        for (int i = 0; i < _oilRechargeControllerList.Count; i++)
        {
            _oilRechargeControllerList[i].ChangeData();
        }
    }
}

/// <summary>
/// 加油item.
/// </summary>
public class OilRechargeItemController : MonoBehaviour
{
    public t_activity_templete DataTemplete;
    public bool IsActive;
    private UILabel _lblItemTitle;
    private UISprite _spIcon;
    private UILabel _lblItemNum;
    private UILabel _lblItemTip;
    private UISprite _spNoReach;
    private UIButton _btnRecive;

    public void Init()
    {
        _lblItemTitle = transform.Find("LabelTitle").GetComponent<UILabel>();
        _lblItemNum = transform.Find("LabelMoney").GetComponent<UILabel>();
        _lblItemTip = transform.Find("LabelDes").GetComponent<UILabel>();
        _spNoReach= transform.Find("BtnNo").GetComponent<UISprite>();
        _btnRecive = transform.Find("BtnRecieve").GetComponent<UIButton>();
        _btnRecive.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnRecive.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.CsReceiveActiveReward(DataTemplete.id);
            // The analytics operation depends on the id: id 1 is logged as the noon refill, any
            // other id as the night refill.
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Receive_OilRechargeItem, (DataTemplete.id==1)? TalkDataEventOperation.OilRecharge_noon: TalkDataEventOperation.OilRecharge_night, "已经领取");
        });
    }

    public void ChangeData()
    {
        if (DataTemplete != null)
        {
            // The time window comes from the time template whose id equals activity_time. Without
            // a match, the tip and state are left unchanged.
            var time = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find(p => p.id == DataTemplete.activity_time);
            _lblItemTitle.text = DataTemplete.activity_tittle.Translate();
            if (time != null)
            {
                // note is a format string whose two placeholders get "HH:MM" start and end times.
                // For example, hours 12 and 18 with minutes 0 give "12:00" and "18:00".
                _lblItemTip.text = string.Format(time.note.Translate(), ChangeToTimeFormat(time.from_hour) + ":" + ChangeToTimeFormat(time.from_minuter), ChangeToTimeFormat(time.to_hour) + ":" + ChangeToTimeFormat(time.to_minuter));
                ActivityStateInfo activityStateInfo =
                   GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ActivityStateInfoList.Find(
                       p => p.ActivityTempleteID == DataTemplete.id);
                if (activityStateInfo != null)
                {
                    // States not listed here leave the item's visuals as they were.
                    switch (activityStateInfo.State)
                    {
                        case ActivityState.Complete:
                            // Complete rewinds the colour tween before disabling it, so the tip
                            // rests at its starting colour. TiaoJianNoReach only disables it.
                            _lblItemTip.GetComponent<TweenColor>().ResetToBeginning();
                            _lblItemTip.GetComponent<TweenColor>().enabled = false;
                            _spNoReach.gameObject.SetActive(true);
                            _spNoReach.transform.Find("Label").GetComponent<UILabel>().text = "AlreadyGet".Translate();
                            _btnRecive.gameObject.SetActive(false);
                            break;
                        case ActivityState.TiaoJianNoReach:
                            _lblItemTip.GetComponent<TweenColor>().enabled = false;
                            _spNoReach.gameObject.SetActive(true);
                            _spNoReach.transform.Find("Label").GetComponent<UILabel>().text = "Label_WeiDaCheng".Translate();
                            _btnRecive.gameObject.SetActive(false);
                            break;
                        case ActivityState.TiaoJianReach:
                            _lblItemTip.GetComponent<TweenColor>().enabled = true;
                            _spNoReach.gameObject.SetActive(false);
                            _btnRecive.gameObject.SetActive(true);
                            break;
                    }
                }
            }
            // The reward label is set even when no time template was found.
            _lblItemNum.text = getAward(DataTemplete.prop_reward);
        }
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string getAward(string str)
    {
        // prop_reward is "type:amount". When the type parses to Oil or Coin and the amount part is
        // "50", the label reads "×50". Diamond and any other type give an empty label.
        var strings = str.Split(':');
        switch ((PlayerAttributeType)int.Parse(strings[0]))
        {
            case PlayerAttributeType.Oil:
            case PlayerAttributeType.Coin:
                return "×"+ strings[1];
            case PlayerAttributeType.Diamond:
                return string.Empty;
        }
        return string.Empty;
    }

    private string ChangeToTimeFormat(sbyte timeByte)
    {
        // Values below 10 are padded: 5 becomes "05", and 10 stays "10".
        int num = timeByte;
        return (num > 9 ? num.ToString() : string.Format("0{0}", num.ToString()));
    }
}

/// <summary>
/// 每日充值奖励Item.
/// </summary>
public class DailyRewardItemController:MonoBehaviour
{
    public t_daily_finishamount_reward_templete DataTemplete;
    private UISprite _spIcon;
    private UILabel _lblRewardNum;
    private UILabel _lblRewardDes;
    private UIButton _btnReceiveReward;
    private UILabel _lblRewardState;
    public void Init()
    {
        _spIcon= transform.Find("SpriteIcon").GetComponent<UISprite>();
        _lblRewardNum= transform.Find("SpriteIcon/LabelNum").GetComponent<UILabel>();
        _lblRewardDes= transform.Find("LabelDes").GetComponent<UILabel>();
        _btnReceiveReward= transform.Find("BtnOK").GetComponent<UIButton>();
        _lblRewardState= transform.Find("LabelNoFinish").GetComponent<UILabel>();
        // InitData runs inside Init, so DataTemplete must be assigned before Init is called.
        InitData();
    }

    public void InitData()
    {
        if (DataTemplete != null)
        {
            // Content is a format string whose {0} receives the Amount.
            _lblRewardDes.text = string.Format(DataTemplete.Content.Translate(), DataTemplete.Amount);
            _lblRewardNum.text = DataTemplete.Amount + string.Empty;
        }
    }
}
