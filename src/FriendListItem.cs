/*
 * Drives one row of the friends window: it shows a player's name, legion, current tank and level,
 * plus online status on the friends tab, and attaches an options menu whose entries depend on
 * ItemState. The owner sets Player and ItemState and then calls InitData. InitData fills the
 * labels, builds one key-to-action dictionary for the current state and hooks the row's click to
 * openPopupListWindow. That handler passes the dictionary to the shared popup menu. The chosen
 * action either opens chat or sends a request for Player.UID through the network proxy, in some
 * cases only after a confirmation dialog. A second path (opetionListValueChange and the
 * On...ListChange methods) maps the popup list's selected text back to an option enum by its
 * index.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using Net.Model;

public class FriendListItem : MonoBehaviour
{

    #region 属性

    /// <summary>
    /// Selects which option texts, action dictionary and status display a row uses;
    /// FriendWindowController sets it for each tab before calling InitData.
    /// </summary>
    public enum ItemStateType
    {
        FriendList,
        ApplyList,
        ShieldList
    }

    /// <summary>
    /// Option order for the friends tab. Each value's number must equal the position of the
    /// matching entry in friendsList, because OnFriendListChange casts the selected index straight
    /// to this enum.
    /// </summary>
    private enum FriendListOptionType
    {
        PersonInfo,
        Chat,
        Delete,
        Shield
    }

    /// <summary>
    /// Must stay in the same order as applyList, since OnApplyListChange casts the selected index
    /// to this type.
    /// </summary>
    private enum ApplyListOptionType
    {
        PersonInfo,
        Yes,
        No,
        Chat,
        Shield
    }

    /// <summary>
    /// Must stay in the same order as shieldList, for the same index cast in OnShieldListChange.
    /// </summary>
    private enum ShieldListOptionType
    {
        PersonInfo,
        CancelShield
    }

    /// <summary>
    /// Model shown by this row. It must be assigned before InitData, which reads its name, legion,
    /// tank id, level and online state, and every action uses its UID.
    /// </summary>
    public PlayerModel Player;

    private UILabel _playerName;

    private UILabel _legionName;

    private UILabel _currentTank;

    private UILabel _playerState;

    private UILabel _lblLevel;
    #endregion

    private UIPopupList _optionList;

    public ItemStateType ItemState;

    #region 字段

    /// <summary>
    /// False until the first call of opetionListValueChange, which only sets it; from the second
    /// call on, the selection is dispatched.
    /// </summary>
    private bool isSecondRun = false;

    /// <summary>
    /// Translated menu texts for the friends tab, resolved once when the component is created.
    /// Their order matches FriendListOptionType, so index 2 is the delete entry.
    /// </summary>
    private List<string> friendsList = new List<string>()
    {
        "PersonalInfo".Translate(),//玩家信息
        "Label_Chat".Translate(),//聊天
        "DeleteFriend".Translate(),//删除好友
        "Label_PingBi".Translate()//屏蔽
    };

    /// <summary>
    /// Translated texts for the apply tab in ApplyListOptionType order, so index 1 is agree and
    /// index 2 is refuse.
    /// </summary>
    private List<string> applyList = new List<string>()
    {
        "PersonalInfo".Translate(),//玩家信息
        "AgreeApply".Translate(),//同意申请
        "RefuseApply".Translate(),//拒绝申请
        "Label_SiLiao".Translate(),//私聊
        "Label_PingBi".Translate()//屏蔽
    };

    /// <summary>
    /// Translated texts for the blocked tab, in ShieldListOptionType order.
    /// </summary>
    private List<string> shieldList = new List<string>()
    {
        "PersonalInfo".Translate(),//玩家信息
        "CancelPingBi".Translate()//取消屏蔽
    };

    /// <summary>
    /// Action maps keyed by the untranslated text keys. InitData creates only the map for the
    /// current ItemState, so the other two stay null, and openPopupListWindow passes on that same
    /// map.
    /// </summary>
    private Dictionary<string, Action> DicfriendBack;

    private Dictionary<string, Action> DicApplyBack;

    private Dictionary<string, Action> DicShieldBack;
    #endregion

    #region 初始化

    /// <summary>
    /// Must run after Player and ItemState are set. It caches the row's child labels by fixed path,
    /// fills them from Player and wires the options click.
    /// </summary>
    public void InitData()
    {
        _playerName = transform.Find("LabelName").GetComponent<UILabel>();
        _playerName.text = Player.PlayerName;

        _legionName = transform.Find("LabelJuntuan").GetComponent<UILabel>();
        _legionName.text = Player.PlayerLegionName;

        _currentTank = transform.Find("LableTankName").GetComponent<UILabel>();
        // Tank name: find the template whose id equals the player's current tank id, take its name
        // key and resolve the display text through GetGameWordValue.
        _currentTank.text = GameSystem.Instance.ResourseManager.GetGameWordValue(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == Player.PlayerCurrentUseTank).GetTankNameKey());

        _playerState = transform.Find("LableStats").GetComponent<UILabel>();

        _lblLevel = transform.Find("LableLevel").GetComponent<UILabel>();
        _lblLevel.text = Player.PlayerLevel.ToString();

        _optionList = transform.Find("Operation/Poplist").GetComponent<UIPopupList>();
        // Unity removes the component at the end of the frame, not at once, so the rest of this
        // method still runs against it; options are shown through the shared popup menu in
        // openPopupListWindow.
        Destroy(_optionList);
        _optionList.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        switch (ItemState)
        {
            case ItemStateType.FriendList:
                _optionList.items = friendsList;
                _optionList.value = string.Empty;
                UILabel lblStatus = transform.Find("LableStats").GetComponent<UILabel>();
                string status = string.Empty;
                // Friends tab only. None leaves the text empty and the colour unchanged; Offline
                // is grey, OnLine green and Battle red. The raw int is cast to OnlineState, so an
                // unknown value falls to default and also shows nothing.
                switch ((OnlineState)Player.PlayerOnlineState)
                {
                    case OnlineState.None:
                        break;
                    case OnlineState.Offline:
                        status = "State_Offline".Translate();
                        lblStatus.color = Color.gray;
                        break;
                    case OnlineState.OnLine:
                        status = "State_OnLine".Translate();
                        lblStatus.color = Color.green;
                        break;
                    case OnlineState.Battle:
                        status = "State_Battle".Translate();
                        lblStatus.color = Color.red;
                        break;
                    default:
                        break;
                }
                lblStatus.text = status;


                // Keys are the untranslated text keys of friendsList, not its displayed text. Chat
                // and block reuse the same handlers as the apply tab.
                DicfriendBack = new Dictionary<string, Action>();
                DicfriendBack.Add("PersonalInfo", getPlayerInfo);
                DicfriendBack.Add("Label_Chat", setToChat);
                DicfriendBack.Add("DeleteFriend", friendDeleteBack);
                DicfriendBack.Add("Label_PingBi", friendShiendBack);
                break;
            case ItemStateType.ApplyList:
                _optionList.items = applyList;
                _optionList.value = string.Empty;
                // Apply and blocked rows show no online status.
                transform.FindChild("LableStats").GetComponent<UILabel>().text = string.Empty;

                DicApplyBack = new Dictionary<string, Action>();
                DicApplyBack.Add("PersonalInfo", getPlayerInfo);
                DicApplyBack.Add("AgreeApply", applyAgreeBack);
                DicApplyBack.Add("RefuseApply", applyRefuseBack);
                DicApplyBack.Add("Label_SiLiao", setToChat);
                DicApplyBack.Add("Label_PingBi", friendShiendBack);
                break;
            case ItemStateType.ShieldList:
                _optionList.items = shieldList;
                _optionList.value = string.Empty;
                transform.FindChild("LableStats").GetComponent<UILabel>().text = string.Empty;

                DicShieldBack = new Dictionary<string, Action>();
                DicShieldBack.Add("PersonalInfo", getPlayerInfo);
                DicShieldBack.Add("CancelPingBi", shieldCancelBack);
                break;
            default:
                break;
        }

        // Replaces any earlier onClick on this object; the handler opens the shared popup menu
        // with the current state's dictionary.
        UIEventListener.Get(_optionList.gameObject).onClick = openPopupListWindow;
    }

    #endregion

    /// <summary>
    /// Passes the dictionary InitData built for this ItemState. All three cases use
    /// PopupListCallType.Friend, so only the dictionary differs.
    /// </summary>
    private void openPopupListWindow(GameObject go)
    {
        switch (ItemState)
        {
            case ItemStateType.FriendList:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Friend, DicfriendBack);
                break;
            case ItemStateType.ApplyList:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Friend, DicApplyBack);
                break;
            case ItemStateType.ShieldList:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.ShowPopupList(PopupListCallType.Friend, DicShieldBack);
                break;
            default: break;
        }
    }

    private void OpetionListValueChange()
    {
        StartCoroutine(opetionListValueChange());
    }

    /// <summary>
    /// Waits one fixed-update step before reading the selection. It then ignores the first call and
    /// dispatches later calls by ItemState.
    /// </summary>
    private IEnumerator opetionListValueChange()
    {
        yield return new WaitForFixedUpdate();

        if (isSecondRun)
        {
            switch (ItemState)
            {
                case ItemStateType.FriendList:
                    OnFriendListChange();
                    break;
                case ItemStateType.ApplyList:
                    OnApplyListChange();
                    break;
                case ItemStateType.ShieldList:
                    OnShieldListChange();
                    break;
                default: break;
            }
        }
        else isSecondRun = true;
    }


    private void OnFriendListChange()
    {
        // The selected text's position becomes the option. For example, a value equal to the
        // translated chat text gives index 1, which is Chat. Text not in the list gives -1, which
        // matches no case and does nothing.
        FriendListOptionType type = (FriendListOptionType)_optionList.items.IndexOf(_optionList.value);

        switch (type)
        {
            case FriendListOptionType.PersonInfo:
                getPlayerInfo();
                break;
            case FriendListOptionType.Chat:
                setToChat();
                break;
            case FriendListOptionType.Delete:

                break;
            case FriendListOptionType.Shield:

                break;
            default:
                break;
        }
    }

    private void OnApplyListChange()
    {
        // Index-based path for the apply tab. Agree and refuse send DealApplyFriend with the
        // matching ApplyFriendType at once, while block asks for confirmation first.
        ApplyListOptionType type = (ApplyListOptionType)_optionList.items.IndexOf(_optionList.value);

        switch (type)
        {
            case ApplyListOptionType.PersonInfo:
                getPlayerInfo();
                break;
            case ApplyListOptionType.Yes:
                GameSystem.Instance.NetworkProxy.DealApplyFriend(Player.UID, (int)ApplyFriendType.AGREE_FRIEND);
                break;
            case ApplyListOptionType.No:
                GameSystem.Instance.NetworkProxy.DealApplyFriend(Player.UID, (int)ApplyFriendType.REFUSE_FRIEND);
                break;
            case ApplyListOptionType.Chat:
                setToChat();
                break;
            case ApplyListOptionType.Shield:
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message9".Translate(), DialogButtons.OKCancel,
                    result =>
                    {
                        if (result == DialogResult.OK)
                        {
                            GameSystem.Instance.NetworkProxy.ShieldFriend(Player.UID);
                        }
                    });
                break;
            default:
                break;
        }
    }

    private void OnShieldListChange()
    {
        // Same index mapping for the blocked tab: 0 shows player info, 1 sends CancelShieldFriend.
        ShieldListOptionType type = (ShieldListOptionType)_optionList.items.IndexOf(_optionList.value);

        switch (type)
        {
            case ShieldListOptionType.PersonInfo:
                getPlayerInfo();
                break;
            case ShieldListOptionType.CancelShield:
                GameSystem.Instance.NetworkProxy.CancelShieldFriend(Player.UID);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 跳转到聊天界面
    /// </summary>
    private void setToChat()
    {
        // An offline player cannot be chatted with: a message dialog is shown, and the popup menu
        // stays open because the method returns early.
        if (Player.PlayerOnlineState == (int)OnlineState.Offline)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message10".Translate(), DialogButtons.OK);
            return;
        }
        ChatActor actor = new ChatActor();
        actor.UID = Player.UID;
        actor.Name = Player.PlayerName;
        // VipLevel is always set to 0 here. HaveLegion follows whether the legion name is null or
        // empty, and LegionName is filled only when there is one.
        actor.VipLevel = 0;
        if (string.IsNullOrEmpty(Player.PlayerLegionName))
        {
            actor.HaveLegion = false;
        }
        else
        {
            actor.HaveLegion = true;
            actor.LegionName = Player.PlayerLegionName;
        }

        // Target and channel are set before NavigateTo so the chat window opens on this private
        // conversation; the options menu is closed afterwards.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.PrivateChatObject = actor;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel = ChatChannelType.Private;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.NavigateTo();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }

    //查看信息
    private void getPlayerInfo()
    {
        // Only sends the request; the popup menu is not closed here.
        GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(Player.UID);
    }

    //删除好友
    private void friendDeleteBack()
    {
        // Deletion waits for OK on the confirmation dialog. On Cancel nothing is sent and the
        // popup menu stays open.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message8".Translate(), DialogButtons.OKCancel,
            result =>
            {
                if (result == DialogResult.OK)
                {
                    GameSystem.Instance.NetworkProxy.DeleteFriend(Player.UID);
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
                }
            });
    }

    //屏蔽好友
    private void friendShiendBack()
    {
        // Same confirm-then-send pattern as delete, sending ShieldFriend for this UID and closing
        // the menu only on OK.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message9".Translate(), DialogButtons.OKCancel,
            result =>
            {
                if (result == DialogResult.OK)
                {
                    GameSystem.Instance.NetworkProxy.ShieldFriend(Player.UID);
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
                }
            });
    }

    //同意申请
    private void applyAgreeBack()
    {
        // Agree and refuse send at once, without a confirmation dialog, and then close the popup
        // menu.
        GameSystem.Instance.NetworkProxy.DealApplyFriend(Player.UID, (int)ApplyFriendType.AGREE_FRIEND);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }

    //拒绝申请
    private void applyRefuseBack()
    {
        GameSystem.Instance.NetworkProxy.DealApplyFriend(Player.UID, (int)ApplyFriendType.REFUSE_FRIEND);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }

    //取消屏蔽
    private void shieldCancelBack()
    {
        // Unblocking also sends without confirmation before closing the menu.
        GameSystem.Instance.NetworkProxy.CancelShieldFriend(Player.UID);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }
}
