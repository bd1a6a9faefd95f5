/*
 * Reads a batch of changes to one friend: a UID, a byte count and a list of typed changes. Each
 * change fills only the FriendChangeInfo field named by its type. The whole message then goes to
 * PlayerFriendInfo.
 */
using System.Collections.Generic;

public class ScFriendStateChanged:NetMessageCommand
{
    public long FriendUID;
    /// <summary>
    /// A byte count, so at most 255 changes per message.
    /// </summary>
    public byte Length;
    public List<FriendChangeInfo> ChangeList = new List<FriendChangeInfo>();
    public override void ReadData()
    {
        base.ReadData();
        FriendUID = ReadLong();
        Length = ReadByte();
        FriendChangeInfo changeInfo = null;
        for (int i = 0; i < Length; i++)
        {
            changeInfo = new FriendChangeInfo();
            changeInfo.ChangeType = (FriendChangeType)ReadInt();
            // Each change is an int type tag and then a value whose wire type depends on the tag.
            // Level and tank are ints, name and legion are strings, state is a byte. Unknown tags
            // read nothing more but still add an entry with only ChangeType set.
            switch (changeInfo.ChangeType)
            {
                case FriendChangeType.Level:
                    changeInfo.Level = ReadInt();
                    break;
                case FriendChangeType.Name:
                    changeInfo.Name = ReadString();
                    break;
                case FriendChangeType.LegionName:
                    changeInfo.LegionName = ReadString();
                    break;
                case FriendChangeType.CurrentTank:
                    changeInfo.CurrentTank = ReadInt();
                    break;
                case FriendChangeType.State:
                    changeInfo.State = ReadByte();
                    break;
                default:
                    break;
            }
            ChangeList.Add(changeInfo);
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.ReciveFriendChange(this);
        return true;
    }
}
