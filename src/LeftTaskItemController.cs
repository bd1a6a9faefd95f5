/*
 * Shows one row of the daily side reward list: its reward icon and amount, a threshold
 * description, and a claim button or status text chosen by the task state. DailyTaskController
 * sets DateTemplete and TaskInfo and then calls Init, which reads both, so they must be set first.
 * The claim button shows the loading overlay and sends CsDailyTasksReward with the template id.
 */
using Net.Model;
using UnityEngine;

public class LeftTaskItemController : MonoBehaviour
{
    /// <summary>
    /// 图标
    /// </summary>
    private UISprite _spIcon;

    /// <summary>
    /// 数量 金币或者钻石
    /// </summary>
    private UILabel _lblRewardNumber;

    /// <summary>
    /// 描述
    /// </summary>
    private UILabel _lblDes;

    /// <summary>
    /// 领取按钮
    /// </summary>
    private UIButton _btnReceive;

    /// <summary>
    /// 未完成
    /// </summary>
    private UILabel _lblNoFinish;

    /// <summary>
    /// 每日任务模试数据
    /// </summary>
    public t_daily_quest_templete DateTemplete;

    /// <summary>
    /// 每日任务信息
    /// </summary>
    public DailyTaskInfo TaskInfo;

	// Use this for initialization
    public void Init()
    {
        // Child widgets are looked up on every Init, so a renamed child makes GetComponent on a
        // null Find result throw.
        this._spIcon = transform.Find("SpriteIcon").GetComponent<UISprite>();
        this._lblRewardNumber = _spIcon.transform.Find("LabelNum").GetComponent<UILabel>();
        this._lblDes = transform.Find("LabelDes").GetComponent<UILabel>();
        this._btnReceive = transform.Find("BtnOK").GetComponent<UIButton>();
        this._lblNoFinish = transform.Find("LabelNoFinish").GetComponent<UILabel>();
      
        //设置奖励
        AwardType dialyRewardType = AwardType.Property;
        // The reward choice matches dailyGuideAmount: a non-empty item_rewards means an item
        // reward, otherwise prop_rewards is used.
        if (!string.IsNullOrEmpty(DateTemplete.item_rewards))
        {
            dialyRewardType = AwardType.DaoJv;
        }
        string[] rewardArr = null;
        switch (dialyRewardType)
        {
            case AwardType.Property:
                {
                    rewardArr = DateTemplete.prop_rewards.Split(',');
                    // Field 0 is the attribute type; a type with no case leaves the icon's current
                    // sprite.
                    switch ((PlayerAttributeType)((int.Parse(rewardArr[0]))))
                    {
                        case PlayerAttributeType.Oil:
                            _spIcon.spriteName = "IconYouIcon";
                            break;
                        case PlayerAttributeType.Coin:
                            _spIcon.spriteName = "IconGoldBig";
                            break;
                        case PlayerAttributeType.Diamond:
                            _spIcon.spriteName = "IconDrillBig";
                            break;
                        case PlayerAttributeType.Honor:
                            _spIcon.spriteName = "IconRongyuBig";
                            break;
                        case PlayerAttributeType.Exp:
                            _spIcon.spriteName = "IconExp";
                            break;
                    }
                }
                break;
            case AwardType.DaoJv:
                {
                    rewardArr = DateTemplete.item_rewards.Split(',');
                    // Field 0 is an item id; the matching template's res_id becomes the sprite,
                    // and a missing template leaves the icon unchanged.
                    t_item_templete itemSample = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == int.Parse(rewardArr[0]));
                    if (itemSample != null)
                        _spIcon.spriteName = itemSample.res_id;
                }
                break;
        }
        // The amount comes from field 1 of whichever string was split, so it needs at least two
        // comma-separated fields.
        _lblRewardNumber.text = rewardArr[1];//数量

        this._lblDes.text = string.Format(Extensions.Translate("Daily_Guide_Prompt"), DateTemplete.threshold);

        // Both widgets start hidden, so a state with no case below leaves the row with neither the
        // label nor the button.
        _lblNoFinish.gameObject.SetActive(false);
        _btnReceive.gameObject.SetActive(false);
        //设置按钮
        switch (TaskInfo.DailyTaskState)
        {
            case DailyTaskState.Unfinished:
                {
                    _lblNoFinish.gameObject.SetActive(true);
                    _lblNoFinish.text = Extensions.Translate("Label_WeiDaCheng");
                }
                break;
            // Only a completed but unclaimed task shows the claim button.
            case DailyTaskState.NoReceive:
                {
                    _btnReceive.gameObject.SetActive(true);
                }
                break;
            case DailyTaskState.Receive:
                {
                    _lblNoFinish.gameObject.SetActive(true);
                    _lblNoFinish.text = Extensions.Translate("AlreadyGet");
                }
                break;
            default:
                break;
        }

        //绑定按钮事件
        EventDelegate.Set(_btnReceive.onClick, delegate()
                                               {
                                                   // EventDelegate.Set replaces earlier handlers, so
                                                   // calling Init again does not stack clicks. The
                                                   // delegate reads DateTemplete when clicked, so it
                                                   // sends the id set at that time.
                                                   GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                                                   GameSystem.Instance.NetworkProxy.CsDailyTasksReward(DateTemplete.id);
                                               });

	}
}
