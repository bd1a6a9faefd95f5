/*
 * Decodes a batch of chat messages into ChatModel objects and passes the command to the player's
 * chat info through OnReceiveChatList. Each message's trailing fields depend on its channel, so a
 * read out of step would misalign every later message in the batch.
 */
using System.Collections.Generic;

public class ScChatInfo : NetMessageCommand
{
    public List<ChatModel> ChatList;
    public override void ReadData()
    {
        base.ReadData();
        this.ChatList = new List<ChatModel>();
        // The count is held in a ushort, so the batch holds at most 65535 messages; a count of 0
        // yields an empty list.
        ushort count = this.ReadShort();
        for (int i = 0; i < count; i++)
        {
            ChatModel model = new ChatModel();
            model.Channel = (ChatChannelType)this.ReadByte();
            model.ID = this.ReadInt();
            model.SendTime = this.ReadLong().MillisecondsToDateTime();
            model.Sender = new ChatActor();
            model.Sender.UID = this.ReadLong();
            model.Sender.Name = this.ReadString();
            // Only the sender block has this hyperlink byte, placed between the name and the VIP
            // level; the receiver block below reads none.
            model.Sender.hyperLinkType =(ChatHyperlinkType) ReadByte();
            model.Sender.VipLevel = this.ReadInt();
            model.Sender.HaveLegion = this.ReadBool();
            if (model.Sender.HaveLegion)
            {
                model.Sender.LegionName = this.ReadString();
            }
            model.Content = this.ReadString();
            // Private messages add a receiver block after the content: UID, name, VIP level,
            // legion flag and, if that flag is set, the legion name. Recruitment messages instead
            // add a room ID int.
            if (model.Channel == ChatChannelType.Private)
            {
                model.Receiver = new ChatActor();
                model.Receiver.UID = this.ReadLong();
                model.Receiver.Name = this.ReadString();
                model.Receiver.VipLevel = this.ReadInt();
                model.Receiver.HaveLegion = this.ReadBool();
                if (model.Receiver.HaveLegion)
                {
                    model.Receiver.LegionName = this.ReadString();
                }
            }
            if (model.Channel == ChatChannelType.Recruitment)
            {
                model.RoomID = this.ReadInt();
            }
            this.ChatList.Add(model);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerChatInfo.OnReceiveChatList(this);
        return true;
    }
}
