/*
 * Runs a lobby chat window with five channels: world, team, legion, private and recruitment. Init
 * looks up the widgets once and builds a fixed pool of chat rows, so it must run before any other
 * method. Switching a tab sets CurrentChatChannel, styles the tabs and input through
 * setChatByChannelType, then fills the pool from that channel's queue on PlayerChatInfo through
 * RefreshChatByChannelType. OnNavigatedTo registers PlayerChatInfo callbacks for incoming
 * messages, new-message dots and bans, and the close button clears them again. sendChatMessage
 * validates the text and channel, sends through NetworkProxy and starts a cooldown; Update counts
 * that cooldown down, merges repeated redraws of the same channel into one per second, and keeps
 * the send button in step with the ban state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;

public class ChatMenuController : LobbyMenuBase
{
    #region  Field
    /// <summary>
    /// Minimum number of seconds between two sends. Init replaces the default of 30 with the
    /// "chatGapTime" constant when that value is not empty.
    /// </summary>
    private int _chatSpace = 30;
    /// <summary>
    /// Compared with the display length from CommonService.GetTextLength, not with the raw
    /// character count.
    /// </summary>
    private const int chatMaxLength = 100;   // 聊天输入框对应的最大长度。
    private UIButton _btnClose;
    private UIButton _btnWorldChat;
    private UIButton _btnTeamChat;
    private UIButton _btnLegionChat;
    private UIButton _btnPrivateChat;
    private UIButton _btnRecruitmentChat;
    private UILabel _lblCurrentChannel;
    private UILabel _lblPrivateObjectName;
    private UIInput _inputChatContent;
    private UIButton _btnSend;
    private UILabel _lblSendStateMessage;
    private UITable _chatContentTable;
    private UISprite _spWorldChatNewPrompt;
    private UISprite _spTeamChatNewPrompt;
    private UISprite _spLegionChatNewPrompt;
    private UISprite _spPrivateChatNewPrompt;
    private UISprite _spRecruitmentNewPrompt;
    private UILabel _banTwentyMinute;
    private UIScrollView _chatContentScrollView;
    private Transform _transInputContainer;
    /// <summary>
    /// Used by RefreshChatByChannelType to tag each row and by sendChatMessage to choose the room
    /// id.
    /// </summary>
    public ChatChannelType CurrentChatChannel = ChatChannelType.World;   // 默认是世界频道。
    /// <summary>
    /// A negative value means there is no team, and sendChatMessage then refuses team messages;
    /// SetRoomId assigns it.
    /// </summary>
    private long _teamRoomID = -1;                                       // 队伍聊天房间ID
    /// <summary>
    /// sendChatMessage uses its UID as the room id for private messages.
    /// </summary>
    public ChatActor PrivateChatObject;         // 私聊时，聊天的对象，可为空。                          
    private UIButton _btnBeginYuyinShibie;
    private Transform _transVoiceStatePanel;
    /// <summary>
    /// Holds six volume bars from lowest to highest; updateVoiceProgress shows a prefix of them.
    /// </summary>
    private List<Transform> _voiceProgressItemList;

    #endregion

    #region AccessModifier
    /// <summary>
    /// Row pool built once in Init with GetChatMaxNumber entries. Row i always shows entry i of the
    /// current channel queue.
    /// </summary>
    private List<ChatItemInfo> chatItemList = new List<ChatItemInfo>();
    /// <summary>
    /// Stays null until the first real refresh assigns one of the PlayerChatInfo queues.
    /// </summary>
    private Queue<ChatModel> _currentChannelChatQueue;
    /// <summary>
    /// True from a successful send until the cooldown in nextSendTime has passed; while true,
    /// Update shows the remaining time.
    /// </summary>
    private bool isSend = false;
    /// <summary>
    /// Server time at which sending is allowed again. Before the first send it holds the default
    /// DateTime, so chatState's cooldown check does not disable the button.
    /// </summary>
    private DateTime nextSendTime;
    /// <summary>
    /// While true, Update applies ChatBanState to the send controls each frame. It is cleared once
    /// the state is NotBan or BanForever.
    /// </summary>
    private bool isChatBan = false;      // 是否被禁言。
    /// <summary>
    /// Set when the one-second throttle skipped a refresh. Update then performs the deferred
    /// redraw.
    /// </summary>
    private bool _isNeedd;
    /// <summary>
    /// Set by sendChatMessage so the next refresh skips the throttle; that refresh clears it.
    /// </summary>
    private bool _isZiji = false;
    /// <summary>
    /// Time of the last refresh that actually redrew. MinValue ensures the first call is never
    /// throttled.
    /// </summary>
    private DateTime _refershTime = DateTime.MinValue;
    /// <summary>
    /// Channel of the last real redraw. The throttle only applies to repeated calls for this same
    /// channel.
    /// </summary>
    private ChatChannelType _preTpe = ChatChannelType.World;
    #endregion

    #region Unanalysed
    /// <summary>
    /// Must be called once before the window is navigated to, because every other method uses the
    /// widgets and the pool it sets up here.
    /// </summary>
    public void Init()
    {
        // Reads the send interval from the constant table. An empty value keeps the current
        // default.
        string indexData = GameSystem.Instance.ResourseManager.BaseData.t_constant_templete_List.Find(p => p.name == "chatGapTime").value;
        if (!string.IsNullOrEmpty(indexData))
        {
            _chatSpace = int.Parse(indexData);
        }
        _btnClose = transform.Find("BtnClose").GetComponent<UIButton>();
        // Unregisters the three PlayerChatInfo callbacks set in OnNavigatedTo so incoming chat no
        // longer drives this window, marks chat as read, then navigates back.
        EventDelegate.Set(_btnClose.onClick, () =>
        {
            GameSystem.Instance.PlayerInfo.PlayerChatInfo.ReceiveChatCallBack = null;
            GameSystem.Instance.PlayerInfo.PlayerChatInfo.ShowMessageTipCallBack = null;
            GameSystem.Instance.PlayerInfo.PlayerChatInfo.ReceiveChatBanInChatWindowCallBack = null;
            GameSystem.Instance.PlayerInfo.PlayerChatInfo.IsReadChat = true;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });

        _btnWorldChat = transform.Find("ChannelContainer/BtnWorld").GetComponent<UIButton>();
        _btnTeamChat = transform.Find("ChannelContainer/BtnTeam").GetComponent<UIButton>();
        _btnLegionChat = transform.Find("ChannelContainer/BtnLegion").GetComponent<UIButton>();
        _btnPrivateChat = transform.Find("ChannelContainer/BtnPrivate").GetComponent<UIButton>();
        _btnRecruitmentChat = transform.Find("ChannelContainer/BtnRecruitment").GetComponent<UIButton>();
        _transInputContainer = transform.Find("InputContainer");
        _lblCurrentChannel = transform.Find("InputContainer/CurrentChannel").GetComponent<UILabel>();
        _lblPrivateObjectName = _lblCurrentChannel.transform.Find("LblChannel").GetComponent<UILabel>();
        _inputChatContent = transform.Find("InputContainer/Input").GetComponent<UIInput>();
        _btnSend = transform.Find("InputContainer/BtnSend").GetComponent<UIButton>();
        _lblSendStateMessage = _btnSend.transform.Find("Label").GetComponent<UILabel>();
        _banTwentyMinute = transform.Find("InputContainer/LabelWarning").GetComponent<UILabel>();
        _chatContentScrollView = transform.Find("ScrollViewClip/ChatContent").GetComponent<UIScrollView>();
        _chatContentTable = transform.Find("ScrollViewClip/ChatContent/Table").GetComponent<UITable>();

        // Focus changes on the input move the whole window; see onUIInputSelectd.
        UIEventListener.Get(_inputChatContent.gameObject).onSelect = onUIInputSelectd;

        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnWorldChat.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnTeamChat.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLegionChat.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPrivateChat.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnRecruitmentChat.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnSend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnWorldChat.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnTeamChat.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnLegionChat.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnPrivateChat.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;
        _btnRecruitmentChat.gameObject.AddComponent<UIEventFilterGroup>().Group = 1;

        EventDelegate.Set(_btnWorldChat.onClick, worldChat);
        EventDelegate.Set(_btnTeamChat.onClick, teamChat);
        EventDelegate.Set(_btnLegionChat.onClick, legionChat);
        EventDelegate.Set(_btnPrivateChat.onClick, privateChat);
        EventDelegate.Set(_btnRecruitmentChat.onClick, recruitmentChat);

        _spWorldChatNewPrompt = _btnWorldChat.transform.Find("SpriteNew").GetComponent<UISprite>();
        _spTeamChatNewPrompt = _btnTeamChat.transform.Find("SpriteNew").GetComponent<UISprite>();
        _spLegionChatNewPrompt = _btnLegionChat.transform.Find("SpriteNew").GetComponent<UISprite>();
        _spPrivateChatNewPrompt = _btnPrivateChat.transform.Find("SpriteNew").GetComponent<UISprite>();
        _spRecruitmentNewPrompt = _btnRecruitmentChat.transform.Find("SpriteNew").GetComponent<UISprite>();
        EventDelegate.Set(_btnSend.onClick, sendChatMessage);

        // Creates the row pool. Each prefab copy is parented to the table with a reset local
        // transform so the table layout can place it, and stays hidden until a refresh fills it.
        GameObject createItem = null;
        int maxCount = GameSystem.Instance.PlayerInfo.PlayerChatInfo.GetChatMaxNumber();
        UnityEngine.Object prefab = transform.GetGameParam("ChatContentItem");
        for (int i = 0; i < maxCount; ++i)
        {
            createItem = UnityEngine.Object.Instantiate(prefab) as GameObject;
            createItem.transform.parent = _chatContentTable.transform;
            createItem.transform.localPosition = Vector3.zero;
            createItem.transform.localRotation = Quaternion.identity;
            createItem.transform.localScale = Vector3.one;
            var item = createItem.AddComponent<ChatItemInfo>();
            item.gameObject.SetActive(false);
            chatItemList.Add(item);
        }
        // Rows are laid out top to bottom, in queue order.
        _chatContentTable.direction = UITable.Direction.Down;
        _btnBeginYuyinShibie = _transInputContainer.Find("BtnVoice").GetComponent<UIButton>();
        _btnBeginYuyinShibie.gameObject.SetActive(true);
        // onPress reports both press and release, so recognition runs only while the button is
        // held.
        UIEventListener.Get(_btnBeginYuyinShibie.gameObject).onPress = onGetYuyinStateChanged;
        _voiceProgressItemList = new List<Transform>();
        _transVoiceStatePanel = transform.Find("VoicePanel");
        _transVoiceStatePanel.gameObject.SetActive(false);
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_1"));
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_2"));
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_3"));
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_4"));
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_5"));
        _voiceProgressItemList.Add(_transVoiceStatePanel.Find("Volume/spVol_6"));

        // A level of 0 still shows the first bar, because bar 0's threshold is 0 <= 0.
        updateVoiceProgress(0);
    }

    /// <summary>
    /// Pressing shows the panel and starts recognition; releasing hides the panel and stops it.
    /// </summary>
    private void onGetYuyinStateChanged(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            _transVoiceStatePanel.gameObject.SetActive(true);
            updateVoiceProgress(0);
            // Captures the text from the moment of the press. Each result callback sets the field
            // to that text plus the latest recognized string, so a newer result replaces the older
            // one instead of appending to it.
            string chatText = _inputChatContent.value;
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.StartListening(word =>
            {
                // Unity's overloaded null check is false for a destroyed input, so late callbacks
                // after teardown are ignored.
                if (_inputChatContent)
                {
                    _inputChatContent.value = chatText + word;
                }
            }, isFinal =>
            {
                Logger.Log("isFinal:" + isFinal);
            }, rms => { updateVoiceProgress(rms); });
        }
        else
        {
            _transVoiceStatePanel.gameObject.SetActive(false);
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.StopListening();
        }
    }

    /// <summary>
    /// Maps a level from 0 to 100 onto the bars: bar i is shown when i/6 &lt;= level/100. For level
    /// 50, bars 0 to 3 (thresholds 0, 0.167, 0.333, 0.5) are shown, giving four bars. For level 100
    /// or above, all six are shown.
    /// </summary>
    private void updateVoiceProgress(float voiceProgress)
    {
        for (int i = 0; i < _voiceProgressItemList.Count; i++)
        {
            float currentValue = (float)i / _voiceProgressItemList.Count;
            bool isShow = currentValue <= voiceProgress / 100;
            _voiceProgressItemList[i].gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Only on Android, iPhone and WP8 players: gaining focus tweens the window to local y 648, and
    /// losing focus tweens it back to the origin.
    /// </summary>
    private void onUIInputSelectd(GameObject go, bool isSelected)
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.WP8Player)
            {
                if (isSelected)
                    iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 648, 0), "islocal", true));
                else
                    iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true));
            }
        }
    }
    /// <summary>
    /// Each of the five tab handlers ignores a click on the channel already shown. Otherwise it
    /// updates the tab styling first and then redraws the rows for the new channel.
    /// </summary>
    private void worldChat()
    {
        if (CurrentChatChannel != ChatChannelType.World)
        {
            CurrentChatChannel = ChatChannelType.World;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    private void teamChat()
    {
        if (CurrentChatChannel != ChatChannelType.Team)
        {
            CurrentChatChannel = ChatChannelType.Team;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    private void legionChat()
    {
        if (CurrentChatChannel != ChatChannelType.Legion)
        {
            CurrentChatChannel = ChatChannelType.Legion;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    private void privateChat()
    {
        if (CurrentChatChannel != ChatChannelType.Private)
        {
            CurrentChatChannel = ChatChannelType.Private;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    private void recruitmentChat()
    {
        if (CurrentChatChannel != ChatChannelType.Recruitment)
        {
            CurrentChatChannel = ChatChannelType.Recruitment;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    /// <summary>
    /// Reapplies the channel kept in CurrentChatChannel, evaluates ban and cooldown state through
    /// chatState, then registers the callbacks that the close button later clears.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        setChatByChannelType(CurrentChatChannel);
        RefreshChatByChannelType(CurrentChatChannel);
        chatState();
        // Incoming messages go straight into RefreshChatByChannelType, so bursts of messages are
        // also subject to its one-second throttle.
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ReceiveChatCallBack = RefreshChatByChannelType;   // 收到消息，刷新界面。
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ShowMessageTipCallBack = (type) =>
        {
            ShowNewMessagePrompt(type);
        };
        // The ban callback only raises the flag. Update then reads ChatBanState every frame until
        // the state settles.
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ReceiveChatBanInChatWindowCallBack = new Action(() =>
        {
            isChatBan = true;
        });
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PopupListMenuContoller.CloseWindow(true);
    }

    /// <summary>
    /// Redraws the rows from a channel queue, at most once per second for the same channel. For
    /// example, two calls for World 0.4 s apart: the second sets _isNeedd and returns, and Update
    /// redraws after the second has elapsed. A call for a different channel, or the first call
    /// after an own send, always redraws.
    /// </summary>
    public void RefreshChatByChannelType(ChatChannelType type)
    {
        if (_isZiji)
            _isZiji = false;
        else
        {
            if ((DateTime.Now - _refershTime).TotalSeconds <= 1 && _preTpe == type)
            {
                _isNeedd = true;
                return;
            }
        }

        // Records the redraw time and channel before drawing; the throttle check above compares
        // against these values.
        _refershTime = DateTime.Now;
        _preTpe = type;
        // Hides every pooled row first, so rows not refilled below stay hidden. This covers a
        // shorter queue and blocked senders.
        foreach (var item in chatItemList)
        {
            item.gameObject.SetActive(false);
        }
        // Any channel type not listed keeps the previously selected queue.
        switch (type)
        {
            case ChatChannelType.World:
                _currentChannelChatQueue = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatWorldQueue;
                break;
            case ChatChannelType.Legion:
                _currentChannelChatQueue = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatLegionQueue;
                break;
            case ChatChannelType.Team:
                _currentChannelChatQueue = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatTeamQueue;
                break;
            case ChatChannelType.Private:
                _currentChannelChatQueue = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatPrivateQueue;
                break;
            case ChatChannelType.Recruitment:
                _currentChannelChatQueue = GameSystem.Instance.PlayerInfo.PlayerChatInfo.RecruitmentQueue;
                break;
        }
        // i advances for every queue entry, including skipped ones, so a row index always equals
        // the queue position. The queue therefore must not hold more entries than the pool created
        // in Init.
        int i = 0;
        foreach (var item in _currentChannelChatQueue)
        {
            // Skips messages whose sender UID appears in the friend shield list. The list is
            // re-projected for each message.
            if (
                !GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendShieldList.Select(p => p.UID)
                    .Contains(item.Sender.UID))
            {
                var chatItem = chatItemList[i];
                chatItem.Model = item;
                chatItem.Channel = CurrentChatChannel;
                // Assigns the message and the displayed channel to the row, then lets InitData
                // populate it.
                chatItem.InitData();
            }

            i++;
        }

        // Defers layout to the end of the frame so the table repositions after the rows changed
        // this frame, then resets the scroll view position.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            _chatContentTable.repositionNow = true;
            _chatContentTable.Reposition();
            _chatContentScrollView.BeginResetUIScrollViewPosition();
        });
    }

    /// <summary>
    /// Resets the send controls to enabled and empty, then applies the current ban state. With
    /// NotBan, the button stays disabled only while a previous send's cooldown has not yet ended in
    /// server time.
    /// </summary>
    private void chatState()   //聊天禁言、发言控制
    {
        _btnSend.isEnabled = true;
        _banTwentyMinute.gameObject.SetActive(false);
        _lblSendStateMessage.text = string.Empty;
        switch (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanState)
        {
            case ChatBanType.NotBan:
                if (nextSendTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
                {
                    _btnSend.isEnabled = false;
                }
                break;
            // Shows the remaining ban time and sets isChatBan, so Update keeps the countdown
            // current and lifts the ban when it ends.
            case ChatBanType.Ban20Min:
                _btnSend.isEnabled = false;
                isChatBan = true;
                _banTwentyMinute.gameObject.SetActive(true);
                _banTwentyMinute.text = string.Format(Extensions.Translate("JinYan"), GameSystem.Instance.CommonService.GetRemainTimeString(
                    GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow));
                break;
            case ChatBanType.BanForever:
                isChatBan = true;
                _lblSendStateMessage.text = Extensions.Translate("ForeverJinYan");
                _btnSend.isEnabled = false;
                break;
        }
    }

    private void CleartTableContent()
    {
        foreach (Transform trans in _chatContentTable.transform)
        {
            UnityEngine.Object.Destroy(trans.gameObject);
        }
    }
    /// <summary>
    /// Resets all five tabs to BtnTab1 and highlights the chosen tab with BtnTab2. It also clears
    /// that tab's new-message dot and sets the channel label text and color.
    /// </summary>
    private void setChatByChannelType(ChatChannelType type)
    {
        //将界面上个按钮的频道选择背景设置为默认
        _btnWorldChat.normalSprite = "BtnTab1";
        _btnLegionChat.normalSprite = "BtnTab1";
        _btnTeamChat.normalSprite = "BtnTab1";
        _btnPrivateChat.normalSprite = "BtnTab1";
        _btnRecruitmentChat.normalSprite = "BtnTab1";

        _transInputContainer.gameObject.SetActive(true);

        switch (type)
        {
            case ChatChannelType.World:
                _btnWorldChat.normalSprite = "BtnTab2";
                _spWorldChatNewPrompt.gameObject.SetActive(false);
                _lblCurrentChannel.text = Extensions.Translate("Label_World");
                // Colors are 0–255 RGB values divided by 255; here that is (102, 255, 0).
                _lblCurrentChannel.color = new Color((float)102 / 255, 1, 0);
                _lblPrivateObjectName.text = string.Empty;
                break;
            case ChatChannelType.Legion:
                _btnLegionChat.normalSprite = "BtnTab2";
                _spLegionChatNewPrompt.gameObject.SetActive(false);
                _lblCurrentChannel.text = Extensions.Translate("Label_Legion");
                _lblCurrentChannel.color = new Color((float)44 / 255, (float)116 / 255, (float)248 / 255);
                _lblPrivateObjectName.text = string.Empty;
                break;
            case ChatChannelType.Team:
                _btnTeamChat.normalSprite = "BtnTab2";
                _spTeamChatNewPrompt.gameObject.SetActive(false);
                _lblCurrentChannel.text = Extensions.Translate("Label_ZuDui");
                _lblCurrentChannel.color = new Color((float)218 / 255, (float)156 / 255, (float)76 / 255);
                _lblPrivateObjectName.text = string.Empty;
                break;
            case ChatChannelType.Private:
                _spPrivateChatNewPrompt.gameObject.SetActive(false);
                _btnPrivateChat.normalSprite = "BtnTab2";
                _lblCurrentChannel.text = Extensions.Translate("Label_SiLiao");
                _lblCurrentChannel.color = new Color((float)209 / 255, (float)100 / 255, (float)216 / 255);
                // With no private target set, the name label keeps whatever text it had before.
                if (PrivateChatObject != null)
                {
                    _lblPrivateObjectName.text = PrivateChatObject.Name;
                }
                break;
            case ChatChannelType.Recruitment:
                _btnRecruitmentChat.normalSprite = "BtnTab2";
                _spRecruitmentNewPrompt.gameObject.SetActive(false);
                // Recruitment hides the whole input area, so nothing can be typed or sent on that
                // channel.
                _transInputContainer.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 发送聊天消息
    /// </summary>
    private void sendChatMessage()
    {
        // Text that GMService recognizes as a command, or that starts with "gm." in any letter
        // case, is not sent as chat and stays in the input.
        bool isIsCg = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.GMService.CheckCommand(_inputChatContent.value);
        if (isIsCg || _inputChatContent.value.ToLower().StartsWith("gm."))
        {
            return;
        }

        // Measures the display length with trailing whitespace trimmed. The untrimmed value is
        // what gets sent.
        int inputNameLength = GameSystem.Instance.CommonService.GetTextLength(_inputChatContent.value.TrimEnd());       // 按名字的玩家显示长度算聊天内容的总长；
        if (inputNameLength > chatMaxLength)
        {
            // Example: a measured length of 130 shows the SendError1 text followed by 30, the
            // excess.
            var num = inputNameLength - chatMaxLength;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("SendError1") + (num), DialogButtons.OK);
            return;
        }

        // A measured length of 0, for example text that is all trailing spaces, shows SendError2
        // and sends nothing.
        if (inputNameLength == 0)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("SendError2"), DialogButtons.OK);
            return;
        }
        // World, legion and recruitment messages are sent with room id 0. Team uses _teamRoomID
        // and private uses the target's UID.
        long roomid = 0;
        switch (CurrentChatChannel)
        {
            case ChatChannelType.Legion:
                if (!GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())              // 没有军团。
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("FirstJoinLegion"), DialogButtons.OK);                    
                    return;
                }
                break;
            case ChatChannelType.Team:
                if (_teamRoomID < 0)
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("NotDuiWu"), DialogButtons.OK);
                    return;
                }
                roomid = _teamRoomID;
                break;
            case ChatChannelType.Private:
                if (PrivateChatObject == null)
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("NotHaveChat"), DialogButtons.OK);
                    return;
                }
                roomid = PrivateChatObject.UID;
                break;
            default:
                break;
        }
        // The last argument is a random int taken from a new Guid's hash code.
        GameSystem.Instance.NetworkProxy.SendChat(CurrentChatChannel, _inputChatContent.value, ChatHyperlinkType.Normal, roomid, Guid.NewGuid().GetHashCode());

        // Starts the cooldown in server time and disables the button. Update re-enables it once
        // ServerTimeNow passes nextSendTime.
        nextSendTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddSeconds(_chatSpace);
        _inputChatContent.value = string.Empty;
        _btnSend.isEnabled = false;
        isSend = true;

        // Lets the next refresh, whatever triggers it, redraw immediately instead of being
        // throttled.
        _isZiji = true;
    }

    /// <summary>
    /// Stores the team room id, widening the int to long. Any value of 0 or above enables team
    /// sending.
    /// </summary>
    public void SetRoomId(int id)
    {
        _teamRoomID = id;
    }

    void Update()
    {
        #region 同频道信息合并重绘
        // Performs the redraw that RefreshChatByChannelType deferred. It waits until more than a
        // second has passed and no own-send bypass is pending, and it always redraws
        // CurrentChatChannel.
        if (_isNeedd)
        {
            if ((DateTime.Now - _refershTime).TotalSeconds > 1 && !_isZiji)
            {
                _isNeedd = false;
                RefreshChatByChannelType(CurrentChatChannel);
            }
        }
        #endregion

        // During the cooldown the send label shows the remaining time. Afterwards the button is
        // re-enabled and the label cleared.
        if (isSend)
        {
            if (nextSendTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                _lblSendStateMessage.text = GameSystem.Instance.CommonService.GetRemainTimeString(nextSendTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow);
            }
            else
            {
                isSend = false;
                _btnSend.isEnabled = true;
                _lblSendStateMessage.text = string.Empty;
            }
        }

        // Keeps the send controls in step with ChatBanState while a ban is flagged.
        if (isChatBan)
        {
            switch (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanState)
            {
                case ChatBanType.NotBan:
                    _btnSend.isEnabled = true;
                    _lblSendStateMessage.text = string.Empty;
                    _banTwentyMinute.gameObject.SetActive(false);
                    _lblSendStateMessage.gameObject.SetActive(true);
                    isChatBan = false;
                    break;
                case ChatBanType.Ban20Min:
                    _lblSendStateMessage.gameObject.SetActive(false);
                    _btnSend.isEnabled = false;
                    _banTwentyMinute.gameObject.SetActive(true);
                    _banTwentyMinute.text = string.Format(Extensions.Translate("JinYan"), GameSystem.Instance.CommonService.GetRemainTimeString(
                        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow));
                    // When the ban end time has passed, the state is set to NotBan locally. On the
                    // next frame the NotBan case re-enables sending and clears isChatBan.
                    if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanEndTime < GameSystem.Instance.SyncTimeManager.ServerTimeNow)
                    {
                        GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatBanState = ChatBanType.NotBan;
                    }
                    break;
                // A permanent ban is applied once and the flag is cleared, since this state has no
                // end to wait for.
                case ChatBanType.BanForever:
                    _banTwentyMinute.gameObject.SetActive(false);
                    _btnSend.isEnabled = false;
                    _lblSendStateMessage.text = Extensions.Translate("ForeverJinYan");
                    _lblSendStateMessage.gameObject.SetActive(true);
                    isChatBan = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the new-message dot on a channel's tab. setChatByChannelType hides the dot again when
    /// that tab is selected.
    /// </summary>
    public void ShowNewMessagePrompt(ChatChannelType type)
    {
        switch (type)
        {
            case ChatChannelType.World:
                _spWorldChatNewPrompt.gameObject.SetActive(true);
                break;
            case ChatChannelType.Legion:
                _spLegionChatNewPrompt.gameObject.SetActive(true);
                break;
            case ChatChannelType.Team:
                _spTeamChatNewPrompt.gameObject.SetActive(true);
                break;
            case ChatChannelType.Private:
                _spPrivateChatNewPrompt.gameObject.SetActive(true);
                break;
            case ChatChannelType.Recruitment:
                _spRecruitmentNewPrompt.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Sets the private target. If the private channel is already shown, only the name label is
    /// updated, and a null actor leaves the old name. Otherwise the view switches to the private
    /// channel and redraws it.
    /// </summary>
    public void SetPrivateChat(ChatActor actor)
    {
        PrivateChatObject = actor;
        if (CurrentChatChannel == ChatChannelType.Private)
        {
            if (PrivateChatObject != null)
            {
                _lblPrivateObjectName.text = PrivateChatObject.Name;
            }
        }
        else
        {
            CurrentChatChannel = ChatChannelType.Private;
            setChatByChannelType(CurrentChatChannel);
            RefreshChatByChannelType(CurrentChatChannel);
        }
    }
    #endregion
}
