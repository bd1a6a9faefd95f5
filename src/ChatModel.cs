/*
 * Plain holder for one chat message, filled field by field in ScChatInfo.ReadData. There, Receiver
 * is set only for private messages and RoomID only for recruitment messages; otherwise they stay
 * null and 0.
 */
using System;


public class ChatModel
{
    private int _roomID;
    private bool _isEnableShowEffect;
    public int ID { get; set; }
    public ChatChannelType Channel { get; set; }
    public ChatActor Sender { get; set; }
    public ChatActor Receiver { get; set; }
    public string Content { get; set; }
    public DateTime SendTime { get; set; }
    public int RoomID
    {
        get
        {
            return this._roomID;
        }
        set
        {
            this._roomID = value;
        }
    }

    public bool IsEnableShowEffect
    {
        get
        {
            return this._isEnableShowEffect;
        }
        set
        {
            this._isEnableShowEffect = value;
        }
    }
}
