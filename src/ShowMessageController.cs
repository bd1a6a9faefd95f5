/*
 * Shows battle text messages and reward panels on an NGUI HUD. Init must run first: it finds every
 * child widget by name and hides the panels, and every Show method relies on those fields. Text
 * messages go into MessageList, each with a type. For each type, one coroutine shows one item at a
 * time, waits for its duration, removes it and starts the next item of that type, so different
 * types can display at once. Reward lists go either to ShowHonorRewardValue, which makes
 * short-lived floating icons and a running awards table, or to ShowMessageReward, which rebuilds
 * the pick-up panel on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShowMessageController : MonoBehaviour
{
    /// <summary>
    /// Panel that holds the running awards table and its background; its GetGameParam also supplies
    /// the award prefabs.
    /// </summary>
    private Transform _sceneAwards;
    private Transform _scenePickAwards;

    /// <summary>
    /// 奖励图标
    /// </summary>
    private GameObject _honorGameObject;
    private GameObject _goldGameObject;
    private GameObject _oilGameObject;
    private GameObject _diomondGameObject;

    private List<GameObject> _awardsRightTopList;
    public Transform ScenePickAwards
    {
        get
        {
            return _scenePickAwards;
        }
        set
        {
            _scenePickAwards = value;
        }
    }
    /// <summary>
    /// Created on first read, so callers never get null.
    /// </summary>
    public List<GameObject> AwardsRightTopList
    {
        get
        {
            if (_awardsRightTopList == null)
            {
                _awardsRightTopList = new List<GameObject>();
            }
            return _awardsRightTopList;
        }
    }
    /// <summary>
    /// Cached in Init and used for the Find calls below it.
    /// </summary>
    Transform _myTransform;
    Transform _hateTips;
    Transform _transAward;
    Transform _transHateTipsLadder;
    /// <summary>
    /// Count label inside the HateTips award item; the hate tips branch sets its text and colours
    /// it by value.
    /// </summary>
    UILabel _lblCount;
    UILabel _lblMultiple;
    UILabel _lblReduceGameQualityTips;
    UITable _awrdsTable;
    UISprite _awrdsBg;
    /// <summary>
    /// Label for type 1 messages. Init overwrites whatever the setter stored.
    /// </summary>
    UILabel _lblMessage1;
    public UILabel LblMessage1
    {
        get
        {
            return _lblMessage1;
        }
        set
        {
            _lblMessage1 = value;
        }
    }

    UILabel _lblMessage2;
    public UILabel LblMessage2
    {
        get
        {
            return _lblMessage2;
        }
        set
        {
            _lblMessage2 = value;
        }
    }

    UILabel _lblMessage3;
    public UILabel LblMessage3
    {
        get
        {
            return _lblMessage3;
        }
        set
        {
            _lblMessage3 = value;
        }
    }

    UILabel _lblMessage4;
    public UILabel LblMessage4
    {
        get
        {
            return _lblMessage4;
        }
        set
        {
            _lblMessage4 = value;
        }
    }
    /// <summary>
    /// One sprite shared by every message with IsShowSprite set, such as the countdown digits; it
    /// is hidden again when that message ends.
    /// </summary>
    private UISprite _spCountDown;

    /// <summary>
    /// Finds children by exact name. Transform.Find returns null for a missing child, so a renamed
    /// widget makes the next GetComponent call throw. Call this before any Show method.
    /// </summary>
    public void Init()
    {
        _myTransform = base.transform;

        _lblMessage1 = transform.Find("LblMessage1").GetComponent<UILabel>();
        _lblMessage2 = transform.Find("LblMessage2").GetComponent<UILabel>();
        _lblMessage3 = transform.Find("LblMessage3").GetComponent<UILabel>();
        _lblMessage4 = transform.Find("LblMessage4").GetComponent<UILabel>();
        _spCountDown = transform.Find("spCountDown").GetComponent<UISprite>();
        _spCountDown.gameObject.SetActive(false);
        _lblReduceGameQualityTips = transform.Find("LblReduceGameQualityTips").GetComponent<UILabel>();

        _hateTips = _myTransform.Find("HateTips");

        _transAward = _hateTips.transform.Find("AwardsItem");
        _lblCount = _transAward.Find("LabelCount").GetComponent<UILabel>();
        _lblMultiple = _transAward.Find("LblMultiple").GetComponent<UILabel>();
        _transHateTipsLadder = _myTransform.Find("HateTipsLadder");
        // Both hate tip panels start hidden and open only while a type 4 message is showing.
        _transHateTipsLadder.gameObject.SetActive(false);

        _hateTips.gameObject.SetActive(false);

        _sceneAwards = transform.Find("SceneAwards");
        _sceneAwards.gameObject.SetActive(false);

        _awrdsTable = _myTransform.Find("SceneAwards/Table").GetComponent<UITable>();
        _awrdsBg = _myTransform.Find("SceneAwards/Bg").GetComponent<UISprite>();

        // Unlike SceneAwards, this panel is not hidden here; beginShowMessageReward shows it and
        // hides it again.
        _scenePickAwards = transform.Find("ScenePickAwards");
    }

    #region 第四条
    /// <summary>
    /// One queue for all message types. Within a type, items show in the order they were added.
    /// </summary>
    private List<MessageItem> _messageList;
    public List<MessageItem> MessageList
    {
        get
        {
            if (_messageList == null)
            {
                _messageList = new List<MessageItem>();
            }
            return _messageList;
        }
    }


    /// <summary>
    /// Starts a display only if no item of this type is already showing. For example, two quick
    /// ShowMessage1 calls start the first item and only queue the second. The running coroutine
    /// then starts the second when the first ends.
    /// </summary>
    void beginShowMessage(int messageType)
    {
        var tempItem = MessageList.Find(p => p.IsShowing && p.MessageType == messageType);
        if (tempItem == null)
        {
            tempItem = MessageList.Find(p => p.MessageType == messageType);
            if (tempItem != null)
            {
                StartCoroutine(beginShowMessage(tempItem));
            }
        }

    }

    /// <summary>
    /// Picks the label for the item's type and sets up the hate tips when the type is 4. It then
    /// shows the item for ShowSecconds seconds, hides everything it may have opened, removes the
    /// item and moves on to the next queued item of the same type.
    /// </summary>
    IEnumerator beginShowMessage(MessageItem messageItem)
    {
        #region
        UILabel lblMessage = null;
        // Runs for every message type, so starting any message hides a hate tip that is on screen.
        _hateTips.gameObject.SetActive(false);
        switch (messageItem.MessageType)
        {
            case 1:
                lblMessage = LblMessage1;
                break;
            case 2:
                lblMessage = LblMessage2;
                break;
            case 3:
                lblMessage = LblMessage3;
                break;
            case 4:     //仇恨值tips

                // Ladder matches use their own plain tip panel, with no award icon, count or
                // multiplier.
                if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.TianTiMatch)
                {
                    _transHateTipsLadder.gameObject.SetActive(true);
                    lblMessage = _transHateTipsLadder.Find("Label").GetComponent<UILabel>();
                }
                else
                {
                    _hateTips.gameObject.SetActive(true);
                    
                    // The award icon appears only for a positive value. Its sprite depends on the
                    // play mode, and any other mode keeps the sprite from the last time.
                    if (messageItem.FighterPropInfo.FighterPropValue > 0)
                    {
                        _transAward.gameObject.SetActive(true);
                        switch (GameSystem.Instance.CurGameLevelInfo.PlayModeType)
                        {
                            case PlayModeType.PVEPlayMode:
                                _transAward.Find("Icon").GetComponent<UISprite>().spriteName = "IconGold";
                                break;
                            case PlayModeType.PVPPlayMode:
                                _transAward.Find("Icon").GetComponent<UISprite>().spriteName = "IconRongyu";
                                break;
                        }
                    }
                    else {
                        _transAward.gameObject.SetActive(false);
                    }
                    lblMessage = _hateTips.Find("Label").GetComponent<UILabel>();

                    _lblCount.text = messageItem.FighterPropInfo.FighterPropValue.ToString();
                    // Multiples are stored as ten-thousandths: 25000 shows "x2.5", and 10000 or
                    // less hides the label.
                    if (messageItem.FighterPropInfo.FighterPropMultiple > 10000)
                    {
                        _lblMultiple.gameObject.SetActive(true);
                        _lblMultiple.text = "x" + Math.Round(messageItem.FighterPropInfo.FighterPropMultiple / 10000f, 1).ToString();
                    }
                    else {
                        _lblMultiple.gameObject.SetActive(false);
                    }
                    int fv;
                    // The colour levels need an int. If the value's text does not parse as one,
                    // colouring is skipped and the count keeps its last colour, but the label
                    // chosen above is still shown.
                    bool isParseSucc = int.TryParse(messageItem.FighterPropInfo.FighterPropValue.ToString(), out fv);
                    if (isParseSucc == false)
                        break;

                    // 40 or more is red, 15 to 39 is yellow and anything lower is white. A value
                    // of 20, for example, turns yellow.
                    if (fv >= 40)
                    {
                        _lblCount.color = Color.red;
                    }
                    else if (fv >= 15)
                    {
                        _lblCount.color = Color.yellow;
                    }
                    else {
                        _lblCount.color = Color.white;
                    }


                }
                break;
            case 5:     //上帝模式的说明
                lblMessage = LblMessage4;
                break;
            default:
                break;
        }
        // Only an unknown type leaves this null. Such an item is never marked as showing and is
        // not waited on. It is removed straight away and the next item of its type starts.
        if (lblMessage)
        {
            messageItem.IsShowing = true;

            // A sprite item shows only the shared countdown sprite. Its label stays hidden, but
            // the cleanup below still hides it.
            if (messageItem.IsShowSprite)
            {
                _spCountDown.gameObject.SetActive(true);
                _spCountDown.spriteName = messageItem.MessageSpriteName;
            }
            else {
                lblMessage.gameObject.SetActive(true);
                lblMessage.text = messageItem.Message;
            }

            yield return new WaitForSeconds(messageItem.ShowSecconds);
            // Cleanup hides every widget a message can use, whatever the type was.
            _spCountDown.gameObject.SetActive(false);
            lblMessage.gameObject.SetActive(false);
            _transHateTipsLadder.gameObject.SetActive(false);
            _hateTips.gameObject.SetActive(false);
        }
        #endregion


        // Removing the item first means no item of this type is marked as showing, so the call
        // below starts the next queued one. This repeats until the queue has no items of this type
        // left.
        MessageList.Remove(messageItem);
        beginShowMessage(messageItem.MessageType);

    }

    /// <summary>
    /// Type 1 channel; an item shows for 2 seconds unless another time is passed. ShowMessage2 and
    /// ShowMessage3 work the same way on their own labels.
    /// </summary>
    public void ShowMessage1(string message, float showSecconds = 2)
    {
        MessageList.Add(new MessageItem() { Message = message, ShowSecconds = showSecconds, MessageType = 1 });
        beginShowMessage(1);
    }

    public void ShowMessage2(string message, float showSecconds = 2)
    {
        MessageList.Add(new MessageItem() { Message = message, ShowSecconds = showSecconds, MessageType = 2 });
        beginShowMessage(2);
    }
    public void ShowMessage3(string message, float showSecconds = 2)
    {
        MessageList.Add(new MessageItem() { Message = message, ShowSecconds = showSecconds, MessageType = 3 });
        beginShowMessage(3);
    }

    private bool bBeginCountDown;
    private int _lastCurrentTime;
    private int _currentTime;
    private int _targetTime;
    int _tsCountDown;
    private string _countDownMessage = string.Empty;

    /// <summary>
    /// 上帝模式进入提示
    /// </summary>
    public void ShowMessage5(string message, int MonsterIndex, float showSeconds = 5)
    {
        // Queues six type 5 items of one second each and shows them back to back. First comes the
        // given message with MonsterIndex filled in. Then come the countdown sprites, and last the
        // translated attack message.
        MessageList.Add(new MessageItem()
        {
            Message = string.Format(message, MonsterIndex)
            ,
            ShowSecconds = 1,
            MessageType = 5
        });

        // i runs from 5 down to 2, so the sprites are BattleCountDown4, 3, 2 and 1 in that order.
        for (int i = 5; i > 1; i--)
        {
            MessageList.Add(new MessageItem()
            {
                IsShowSprite = true,
                MessageSpriteName = string.Format("BattleCountDown{0}", (i - 1).ToString()),
                ShowSecconds = 1,
                MessageType = 5
            });
        }
        MessageList.Add(new MessageItem()
        {
            Message = string.Format(Extensions.Translate("MonsterBeginAttack"), MonsterIndex.ToString()),
            ShowSecconds = 1,
            MessageType = 5
        });

        beginShowMessage(5);
    }

    /// <summary>
    /// 仇恨值提示
    /// </summary>
    public void ShowMessage4(MessageItem item)
    {
        // The call below starts only type 4 items, so the caller must set the item's MessageType
        // to 4 and fill in its FighterPropInfo.
        MessageList.Add(item);
        beginShowMessage(4);
    }

    public void ShowPartnerCommandMessage(string msg, float showSec)
    {
        // Queued as type 5 without starting a display. It shows only after a running type 5 item
        // ends or when a later ShowMessage5 call starts that chain.
        MessageList.Add(new MessageItem() { Message = msg, ShowSecconds = showSec, MessageType = 5 });
    }

    #endregion

    #region  最后一条

    /// <summary>
    /// Floating reward icons waiting for destroyAnimItemList.
    /// </summary>
    private List<GameObject> animItemList = new List<GameObject>();
    /// <summary>
    /// One AwardItem per prop type or item type in the running awards table. Later rewards of the
    /// same type update that entry; nothing here removes entries.
    /// </summary>
    List<AwardItem> awardItemList = new List<AwardItem>();

    /// <summary>
    /// Stacks a floating icon for each oil, coin or diamond reward, starting at y = -45 and moving
    /// up 40 each time. Coin then diamond, for example, sit at -45 and -5. Other types get no icon
    /// and take no slot.
    /// </summary>
    private void showTankDeathReward(List<MessageItem> messageItemList)
    {
        int i = -45;
        int count = messageItemList.Count;
        GameObject animItem = null;
        for (int iOrder = 0; iOrder < count; iOrder++)
        {
            var messageItemInfo = messageItemList[iOrder];
            switch (messageItemInfo.PropsType)
            {
                case FighterPropsType.OilCount:
                    animItem = getAwardsAnimItem(i, "IconYou", messageItemInfo.FighterPropInfo);
                    i += 40;
                    animItemList.Add(animItem);
                    break;
                case FighterPropsType.Coin:
                    animItem = getAwardsAnimItem(i, "IconGold", messageItemInfo.FighterPropInfo);
                    i += 40;
                    animItemList.Add(animItem);
                    break;
                case FighterPropsType.Diamond:
                    animItem = getAwardsAnimItem(i, "IconDrill", messageItemInfo.FighterPropInfo);
                    i += 40;
                    animItemList.Add(animItem);
                    break;
                case FighterPropsType.Experience:
                    break;
                case FighterPropsType.VipLevel:
                    break;
                case FighterPropsType.Honor:
                    break;
                default:
                    break;
            }
        }

        // Called by name after 1.5 seconds. If this runs again within that time, the first call
        // destroys every icon in the list, including the newer ones.
        Invoke("destroyAnimItemList", 1.5f);
    }

    /// <summary>
    /// Destroys every pending icon and empties the list for the next batch.
    /// </summary>
    private void destroyAnimItemList()
    {
        int i = animItemList.Count;
        for (int iOrder = 0; iOrder < i; iOrder++)
        {
            Destroy(animItemList[iOrder]);
        }
        animItemList.Clear();
    }

    /// <summary>
    /// Merges rewards into the running table. A type that already has an entry gets its new value,
    /// and types not seen before are collected and built together afterwards.
    /// </summary>
    private void showSpoilsReward(List<MessageItem> messageItemList)
    {
        _sceneAwards.gameObject.SetActive(true);
        List<MessageItem> newAwardItemList = new List<MessageItem>();

        for (int i = 0; i < messageItemList.Count; i++)
        {
            MessageItem msgItem = messageItemList[i];
            if (msgItem.AwardType == FighterAwardType.Props)
            {
                AwardItem ai = awardItemList.Find(p => p.Item.PropsType == msgItem.PropsType);
                if (ai != null)
                {
                    // When the multiple is above 10000, the value passed is scaled by the multiple
                    // over 10000.
                    if (msgItem.FighterPropInfo.FighterPropMultiple > 10000)
                    {
                        ai.SetValue(Convert.ToInt32(msgItem.FighterPropInfo.FighterPropValue * (msgItem.FighterPropInfo.FighterPropMultiple / 10000)));
                    }
                    else {
                        ai.SetValue(Convert.ToInt32(msgItem.FighterPropInfo.FighterPropValue));
                    }
                    // Only the prop branch re-lays out the table after an update; the item branch
                    // below does not.
                    reginReposition();
                }
                else {
                    newAwardItemList.Add(msgItem);
                }
            }
            else if (msgItem.AwardType == FighterAwardType.Item)
            {
                AwardItem ai = awardItemList.Find(p => p.Item.ItemType == msgItem.ItemType);
                if (ai != null)
                {
                    ai.SetValue(Convert.ToInt32(msgItem.ItemInfo.itemCount));
                }
                else {
                    newAwardItemList.Add(msgItem);
                }
            }
        }

        if (newAwardItemList.Count > 0)
        {
            List<AwardItem> newAwardItemList2 = getSpoilsAwardItem(newAwardItemList);
            awardItemList.AddRange(newAwardItemList2);
        }
    }

    /// <summary>
    /// Lays the table out again, then moves it left by its width plus 10 so its right edge stays
    /// fixed. The background's left anchor is pushed 20 past that width. A width of 200, for
    /// example, gives x = -210 and an anchor of -220.
    /// </summary>
    private void reginReposition()
    {
        _awrdsTable.BeginReposition();
        Bounds preBounds = NGUIMath.CalculateRelativeWidgetBounds(_awrdsTable.transform, true);
        Vector3 v3 = new Vector3(-(preBounds.size.x + 10f), _awrdsTable.transform.localPosition.y, _awrdsTable.transform.localPosition.z);
        _awrdsTable.transform.localPosition = new Vector3(-(preBounds.size.x + 10f), _awrdsTable.transform.localPosition.y, _awrdsTable.transform.localPosition.z);

        _awrdsBg.leftAnchor.absolute = -((int)preBounds.size.x + 20);
    }

    /// <summary>
    /// Builds one floating reward icon under this object at x = -30 and the given height, with its
    /// count and a multiplier that appears only above 10000.
    /// </summary>
    private GameObject getAwardsAnimItem(float yPosition, string spName, FighterPropInfo fighterPropInfo)
    {
        GameObject go2 = Instantiate(_sceneAwards.GetGameParam("SceneAwardsAnimItem")) as GameObject;
        go2.transform.parent = this.transform;
        go2.transform.localPosition = new Vector3(-30f, yPosition, 0);
        go2.transform.localScale = Vector3.one;
        go2.transform.Find("Animation/Icon").GetComponent<UISprite>().spriteName = spName;
        go2.transform.Find("Animation/Icon/LabelCount").GetComponent<UILabel>().text = fighterPropInfo.FighterPropValue.ToString();
        UILabel lblMultiple = go2.transform.Find("Animation/Icon/LblMultiple").GetComponent<UILabel>();
        if (fighterPropInfo.FighterPropMultiple > 10000)
        {
            lblMultiple.gameObject.SetActive(true);
            lblMultiple.text = "x" + Math.Round(fighterPropInfo.FighterPropMultiple / 10000f, 1).ToString();
        }
        else {
            lblMultiple.gameObject.SetActive(false);
        }
        return go2;
    }

    /// <summary>
    /// Both views are built from the same list: floating icons first, then the running table.
    /// </summary>
    public void ShowHonorRewardValue(List<MessageItem> messageItemList)
    {
        showTankDeathReward(messageItemList);
        showSpoilsReward(messageItemList);
    }

    /// <summary>
    /// Measures the table before adding rows so the tween can slide from the old width to the new
    /// one. The result holds only the rows actually built.
    /// </summary>
    private List<AwardItem> getSpoilsAwardItem(List<MessageItem> messageItemList)
    {
        #region
        Bounds changePre = NGUIMath.CalculateRelativeWidgetBounds(_awrdsTable.transform, true);

        List<AwardItem> awardItemList1 = new List<AwardItem>();

        for (int iOrder = 0; iOrder < messageItemList.Count; iOrder++)
        {
            // In PVE, prop rewards worth zero get no row. The result is then shorter than the
            // input, and such types stay out of awardItemList.
            if (GameSystem.Instance.CurGameLevelInfo.PlayModeType == PlayModeType.PVEPlayMode)
            {
                if (messageItemList[iOrder].AwardType == FighterAwardType.Props && messageItemList[iOrder].FighterPropInfo.FighterPropValue == 0)
                {
                    continue;
                }
            }

            var item = messageItemList[iOrder];
            GameObject go2 = Instantiate(_sceneAwards.GetGameParam("SceneAwardsItem")) as GameObject;
            go2.transform.parent = _awrdsTable.transform;
            go2.transform.localPosition = Vector3.zero;
            go2.transform.localScale = Vector3.one;

            AwardItem selfAwardItem = go2.AddComponent<AwardItem>();
            selfAwardItem.Item = item;
            selfAwardItem.InitUI();

            awardItemList1.Add(selfAwardItem);
        }


        // The callback runs after the table's layout. It slides the table over 0.4 seconds from
        // minus the old width to minus the new width, then shows the background and sets its
        // anchor as reginReposition does. Each call adds another TweenPosition component.
        _awrdsTable.BeginReposition2(() =>
        {
            Bounds newBounds = NGUIMath.CalculateRelativeWidgetBounds(_awrdsTable.transform, true);

            TweenPosition tp = _awrdsTable.gameObject.AddComponent<TweenPosition>();
            tp.from = new Vector3(-changePre.size.x, _awrdsTable.transform.localPosition.y, 0);
            tp.to = new Vector3(-newBounds.size.x, _awrdsTable.transform.localPosition.y, 0);
            tp.duration = 0.4f;

            _awrdsBg.gameObject.SetActive(true);
            _awrdsBg.leftAnchor.absolute = -((int)newBounds.size.x + 20);
        });
        return awardItemList1;
        #endregion
    }

    public void ShowMessageReward(List<MessageItem> list)
    {
        StartCoroutine(beginShowMessageReward(list));
    }

    /// <summary>
    /// Reads messageItemList[0] for the header and the duration, so an empty list throws before
    /// anything is shown.
    /// </summary>
    private IEnumerator beginShowMessageReward(List<MessageItem> messageItemList)
    {
        _scenePickAwards.gameObject.SetActive(true);
        UITable awrdsTable = _scenePickAwards.Find("Table").GetComponent<UITable>();

        #region  车已经死亡清除table，留着播放拾取动画
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every old row is removed.
        for (int i = 0; i < awrdsTable.transform.childCount; i++)
        {
            Destroy(awrdsTable.transform.GetChild(i).gameObject);
        }
        #endregion

        EffectController ec = _scenePickAwards.Find("jianglitexiao").GetComponent<EffectController>();
        ec.Play();

        // The header text depends on the first item only; None and any other value leave the last
        // text in place.
        switch (messageItemList[0].MessageGetType)
        {
            case MessageGetType.None:
                break;
            case MessageGetType.Box:
                _scenePickAwards.transform.Find("Label").GetComponent<UILabel>().text = Extensions.Translate("ShiQu");
                break;
            case MessageGetType.Kill:
                _scenePickAwards.transform.Find("Label").GetComponent<UILabel>().text = Extensions.Translate("KillAward");
                break;
            default:
                break;
        }

        //如果是玩家拾取奖励，则会播放动画效果
        showSpoilsReward(messageItemList);

        #region SceneAwards reward
        GameObject go2 = null;
        // The row prefab is fetched once and copied for each reward.
        UnityEngine.Object sceneAwardsItem = Extensions.GetGameParam(_scenePickAwards, "SceneAwardsItem");
        foreach (var item in messageItemList)
        {
            item.IsShowing = true;
            go2 = Instantiate(sceneAwardsItem) as GameObject;
            go2.transform.parent = awrdsTable.transform;
            go2.transform.localPosition = Vector3.zero;
            go2.transform.localRotation = Quaternion.identity;
            go2.transform.localScale = new Vector3(1f, 1f, 1f);

            if (item.AwardType == FighterAwardType.Props)
            {
                switch (item.PropsType)
                {
                    case FighterPropsType.OilCount:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "IconYou";
                        break;
                    case FighterPropsType.Coin:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "IconGold";
                        break;
                    case FighterPropsType.Diamond:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "IconDrill";
                        break;
                    // Score sets no sprite, so its row keeps the prefab's icon.
                    case FighterPropsType.Score:
                        break;
                    case FighterPropsType.Experience:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "IconExp";
                        break;
                    case FighterPropsType.Honor:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "IconRongyu";
                        break;
                    default:
                        break;
                }
                go2.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                go2.transform.Find("LabelCount").GetComponent<UILabel>().text = item.FighterPropInfo.FighterPropValue.ToString();
            }
            else if (item.AwardType == FighterAwardType.Item)
            {
                switch (item.ItemType)
                {
                    case FighterItemType.GoldBox:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "GoldBox";
                        break;
                    case FighterItemType.SliverBox:
                        go2.transform.Find("Icon").GetComponent<UISprite>().spriteName = "SilverBox";
                        break;
                    default:
                        break;
                }
                go2.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                go2.transform.Find("LabelCount").GetComponent<UILabel>().text = item.ItemInfo.itemCount.ToString();
            }
            // The FighterPropInfo getter makes an empty info when none is set, so Item rewards
            // read it here without a null check.
            UILabel lblMultiple = go2.transform.Find("LblMultiple").GetComponent<UILabel>();
            if (item.FighterPropInfo.FighterPropMultiple > 10000)
            {
                lblMultiple.gameObject.SetActive(true);
                lblMultiple.text = "x" + Math.Round(item.FighterPropInfo.FighterPropMultiple / 10000f, 1).ToString();
            }
            else {
                lblMultiple.gameObject.SetActive(false);
            }
        }

        awrdsTable.BeginReposition();
        #endregion

        // The panel hides after the first item's duration. If an earlier call's coroutine is still
        // running, its hide also closes the panel from the later call.
        yield return new WaitForSeconds(messageItemList[0].ShowSecconds);

        _scenePickAwards.gameObject.SetActive(false);
    }


    /// <summary>
    /// Shows the translated low-quality tip and hides it again after four seconds.
    /// </summary>
    public void ShowTipsToReduceGameQuality()
    {
        _lblReduceGameQualityTips.gameObject.SetActive(true);
        _lblReduceGameQualityTips.text = Extensions.Translate("ReduceGameQualityTips");
        StartCoroutine(hideTipsToReduceGameQuality());
    }
    IEnumerator hideTipsToReduceGameQuality()
    {
        yield return new WaitForSeconds(4);
        _lblReduceGameQualityTips.gameObject.SetActive(false);
        StopCoroutine(hideTipsToReduceGameQuality());
    }
    #endregion

    /// <summary>
    /// Queue entry used both for timed text messages (MessageType 1 to 5) and for reward lines,
    /// where AwardType chooses between prop fields and item fields.
    /// </summary>
    public class MessageItem
    {
        #region old property
        public int MessageType;

        /// <summary>
        /// Set when an item goes on screen. beginShowMessage checks it so that only one item per
        /// type is shown at a time.
        /// </summary>
        public bool IsShowing;
        /// <summary>
        /// 显示时长
        /// </summary>
        public float ShowSecconds;

        public string Message;

        /// <summary>
        /// 显示不显示提示信息，用来显示成UISprite(动画)形式显示
        /// </summary>
        public bool IsShowSprite;

        public string MessageSpriteName = string.Empty;

        public MessageGetType MessageGetType;
        #endregion

        private FighterPropInfo _fighterPropInfo;
        /// <summary>
        /// Created on first read, so reward and hate tip code can read the value and multiple
        /// without a null check.
        /// </summary>
        public FighterPropInfo FighterPropInfo
        {
            get
            {
                if (_fighterPropInfo == null)
                {
                    _fighterPropInfo = new FighterPropInfo();
                }
                return _fighterPropInfo;
            }
            set { _fighterPropInfo = value; }
        }
        public FighterAwardType AwardType;

        public FighterItemType ItemType;
        public FighterItemInfo ItemInfo;
        public FighterPropsType PropsType;
        public void BeginShow()
        {

        }

    }

    /// <summary>
    /// Chooses the pick-up panel's header: Box and Kill use translated texts, and None leaves the
    /// header as it was.
    /// </summary>
    public enum MessageGetType
    {
        None = 0,
        Box = 1,
        Kill = 2,
    }
}
