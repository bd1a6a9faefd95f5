/*
 * Reads the users who can be invited into a team and passes the success flag, code, list mode and
 * list to the team controller.
 */
using System.Collections.Generic;

/// <summary>
/// 获取在线好友列表 
/// </summary>
public class ScGetInviteFriendList : NetMessageCommand
{
    public bool IsSuccess;
    public int Result;
    public InviteListMode InviteListMode;
	private List<InviteableUserItem> _inviteableUserItemList;

    public ScGetInviteFriendList()
    {
        
    }
	/// <summary>
	/// Created on first access, so it is never null; after a failed reply Execut still hands over
	/// an empty list.
	/// </summary>
	public List<InviteableUserItem> InviteableUserItemList
	{
		get
		{
			if (_inviteableUserItemList == null)
			{
				_inviteableUserItemList = new List<InviteableUserItem>();
			}
			return _inviteableUserItemList;
		}
	}

    public override void ReadData()
    {
        base.ReadData();
        Result = ReadInt();
        if(Result == 1)
        {
            IsSuccess = true;
            // The mode and the entries are present only when Result is 1; for any other code
            // nothing more is read.
            InviteListMode = (InviteListMode)ReadByte();
            int count = ReadInt();
            for (int i = 0; i < count; i++)
            {
                InviteableUserItem item = new InviteableUserItem();
                item.UserID = ReadLong();
                item.UserNickName = ReadString();
                item.UserLevel = ReadInt();
                item.EquippedTankTemplateID = ReadInt();
				item.JuntuanName = ReadString();
                item.FriendState = (FriendState)ReadByte();
                // Each item copies the mode that is sent once at the head of the list.
                item.InviteListMode = InviteListMode;
                InviteableUserItemList.Add(item);
			}
         
      
		}
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnLoadInviteableUserList(IsSuccess,Result, InviteListMode, InviteableUserItemList);
        return true;
    }
}
