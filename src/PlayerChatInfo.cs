/*
 * Keeps a bounded history of received chat messages for each channel, plus a short mixed queue for
 * a small preview window, and records the player's chat-ban state. OnReceiveChatList sorts each
 * incoming batch by send time and routes every message to its channel queue and to the preview
 * queue. It drops the oldest entry when a queue is full, and in the lobby it notifies the UI
 * through the public callback delegates. The queues are created on first access by their
 * properties, so code should read them through the properties rather than the backing fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerChatInfo
{
    /// <summary>
    /// Per-channel cap, also returned by GetChatMaxNumber.
    /// </summary>
    private const int _messageCount = 20;
    /// <summary>
    /// Cap for the preview queue, which mixes all channels: with 3, a fourth message pushes out the
    /// oldest one whatever its channel.
    /// </summary>
    private int _chatSmallWindowQueueCount = 3;
    private Queue<ChatModel> _chatWorldQueue;

    private Queue<ChatModel> _chatLegionQueue;

    private Queue<ChatModel> _chatTeamQueue;

    private Queue<ChatModel> _chatPrivateQueue;

    private Queue<ChatModel> _recruitmentQueue;

    private Queue<ChatModel> _chatSmallWindowQueue;

    /// <summary>
    /// Set to false whenever a non-empty batch arrives; nothing in this class sets it back to true.
    /// </summary>
    public bool IsReadChat;

    /// <summary>
    /// Invoked only in the lobby, with the chat window's current channel, and only when the batch
    /// holds a message for that channel.
    /// </summary>
    public Action<ChatChannelType> ReceiveChatCallBack;

    /// <summary>
    /// Invoked once per message rather than once per channel, so three world messages arriving
    /// while another channel is open fire it three times.
    /// </summary>
    public Action<ChatChannelType> ShowMessageTipCallBack;

    public Action MainSmallChatCallBack;

    public Action TeamSmallChatCallBack;

    public Action ReceiveChatBanInChatWindowCallBack;

    public int GetChatMaxNumber()
    {
        return _messageCount;
    }

    /// <summary>
    /// 世界聊天频道
    /// </summary>
    public Queue<ChatModel> ChatWorldQueue
    {
        get
        {
            if (_chatWorldQueue == null)
            {
                _chatWorldQueue = new Queue<ChatModel>();
            }
            return _chatWorldQueue;
        }
    }

    /// <summary>
    /// 军团聊天频道
    /// </summary>
    public Queue<ChatModel> ChatLegionQueue
    {
        get
        {
            if (_chatLegionQueue == null)
            {
                _chatLegionQueue = new Queue<ChatModel>();
            }
            return _chatLegionQueue;
        }
    }

    /// <summary>
    /// 小队聊天频道
    /// </summary>
    public Queue<ChatModel> ChatTeamQueue
    {
        get
        {
            if (_chatTeamQueue == null)
            {
                _chatTeamQueue = new Queue<ChatModel>();
            }
            return _chatTeamQueue;
        }
    }

    /// <summary>
    /// 私聊
    /// </summary>
    public Queue<ChatModel> ChatPrivateQueue
    {
        get
        {
            if (_chatPrivateQueue == null)
            {
                _chatPrivateQueue = new Queue<ChatModel>();
            }
            return _chatPrivateQueue;
        }
    }

    /// <summary>
    /// 招聘
    /// </summary>
    public Queue<ChatModel> RecruitmentQueue
    {
        get
        {
            if (_recruitmentQueue == null)
            {
                _recruitmentQueue = new Queue<ChatModel>();
            }
            return _recruitmentQueue;
        }
    }

    /// <summary>
    /// 聊天小窗口聊天频道
    /// </summary>
    public Queue<ChatModel> ChatSmallWindowQueue
    {
        get
        {
            if (_chatSmallWindowQueue == null)
            {
                _chatSmallWindowQueue = new Queue<ChatModel>();
            }
            return _chatSmallWindowQueue;
        }
    }

    /// <summary>
    /// 收到聊天信息
    /// </summary>
    /// <param name="scChatInfo"></param>
    public void OnReceiveChatList(ScChatInfo scChatInfo)
    {
        // An empty batch leaves every queue and IsReadChat unchanged and fires no callback.
        if (scChatInfo.ChatList.Count > 0)
        {
            IsReadChat = false;
            // Ascending SendTime order enqueues the oldest message first, so after trimming, each
            // queue's tail holds the newest message.
            List<ChatModel> chatInfoList = scChatInfo.ChatList.SortByCustom((x, y) => x.SendTime.CompareTo(y.SendTime)).ToList();
            Queue<ChatModel> chatQueueTemp = null;
            for (var i = 0; i < chatInfoList.Count; i++)
            {
                switch (chatInfoList[i].Channel)
                {
                    case ChatChannelType.World:
                        chatQueueTemp = ChatWorldQueue;
                        break;
                    case ChatChannelType.Legion:
                        chatQueueTemp = ChatLegionQueue;
                        break;
                    case ChatChannelType.Team:
                        chatQueueTemp = ChatTeamQueue;
                        break;
                    case ChatChannelType.Private:
                        chatQueueTemp = ChatPrivateQueue;
                        break;
                    case ChatChannelType.Recruitment:
                        chatQueueTemp = RecruitmentQueue;
                        break;
                }
                // Trimming before the enqueue keeps the count at the cap: a queue at 20 drops its
                // head and is back to 20 after the new message is added.
                if (chatQueueTemp.Count >= _messageCount)
                {
                    chatQueueTemp.Dequeue();
                }

                if (chatInfoList[i].Channel == ChatChannelType.Recruitment)
                {
                    chatInfoList[i].IsEnableShowEffect = true;
                    List<ChatModel> chatList = chatQueueTemp.ToList();
                    // Finds earlier recruitment posts by the same sender UID that name a different
                    // room. Posts for the same room stay. For example, a sender's old post for
                    // room 5 is removed when their post for room 7 arrives.
                    int result = chatList.RemoveAll(p => p.Sender.UID == chatInfoList[i].Sender.UID
                    && p.RoomID != chatInfoList[i].RoomID);
                    // The queue is rebuilt from the filtered list only when something was removed,
                    // and the rebuild keeps the original order.
                    if (result > 0)
                    {
                        RecruitmentQueue.Clear();
                        for (int j = 0; j < chatList.Count; j++)
                        {
                            RecruitmentQueue.Enqueue(chatList[j]);
                        }
                    }
                }

                chatQueueTemp.Enqueue(chatInfoList[i]);

                // The preview queue is trimmed before the recruitment filter below runs, so that
                // filter can leave it below the cap.
                if (ChatSmallWindowQueue.Count >= _chatSmallWindowQueueCount)
                {
                    ChatSmallWindowQueue.Dequeue();
                }

                //只保留房间信息最新的招募信息
                if (chatInfoList[i].Channel == ChatChannelType.Recruitment)
                {
                    List<ChatModel> chatList = ChatSmallWindowQueue.ToList();
                    // Unlike the channel filter above, entries with RoomID 0 are kept, so only the
                    // sender's posts for another nonzero room are dropped.
                    int result = chatList.RemoveAll(p => p.Sender.UID == chatInfoList[i].Sender.UID
                            && p.RoomID != 0 && p.RoomID != chatInfoList[i].RoomID);
                    if (result > 0)
                    {
                        ChatSmallWindowQueue.Clear();
                        for (int j = 0; j < chatList.Count; j++)
                        {
                            ChatSmallWindowQueue.Enqueue(chatList[j]);
                        }
                    }
                }

                ChatSmallWindowQueue.Enqueue(chatInfoList[i]);
            }

            // The queues are updated in every game state, but listeners are notified only while in
            // the lobby.
            if (GameSystem.Instance.CurrentGameState == GameState.Lobby)
            {
                if (ReceiveChatCallBack != null)
                {
                    var chatModel = chatInfoList.Where(p => p.Channel == GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel);
                    if (chatModel != null && chatModel.Count() > 0)
                    {
                        ReceiveChatCallBack(GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel);
                    }
                }

                // Both small-window refreshes fire for every non-empty lobby batch, whatever
                // channels it contains.
                if (MainSmallChatCallBack != null)
                {
                    MainSmallChatCallBack();
                }
                if (TeamSmallChatCallBack != null)
                {
                    TeamSmallChatCallBack();
                }

                // Messages outside the channel currently shown in the chat window are reported one
                // by one through the tip callback.
                var smallChannelMessage = chatInfoList.Where(p => p.Channel != GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel);

                if (smallChannelMessage != null)
                {
                    if (ShowMessageTipCallBack != null)
                    {
                        foreach (var model in smallChannelMessage)
                        {
                            ShowMessageTipCallBack(model.Channel);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 当前玩家聊天禁言状态
    /// </summary>
    public ChatBanType ChatBanState
    {
        get;
        set;
    }

    /// <summary>
    /// 聊天禁言结束时间
    /// </summary>
    public DateTime ChatBanEndTime
    {
        get;
        set;
    }

    /// <summary>
    /// 收到聊天禁言
    /// </summary>
    /// <param name="scChatBan"></param>
    public void OnReceiveChatBan(ScChatBan scChatBan)
    {
        // The server's BanType value is cast straight to ChatBanType with no range check.
        ChatBanState = (ChatBanType)scChatBan.BanType;
        // Only the timed ban stores an end time; for other states ChatBanEndTime keeps whatever
        // value it held before.
        if (ChatBanState == ChatBanType.Ban20Min)
        {
            ChatBanEndTime = scChatBan.EndTime;
        }
        // The chat window is notified on every ban message, including ones that leave the state
        // unchanged.
        if (ReceiveChatBanInChatWindowCallBack != null)
        {
            ReceiveChatBanInChatWindowCallBack();
        }
    }
}
