/*
 * Rebuilds the full member list of a team room from the message (room ID, member count, then each
 * member's fields in a fixed order) and hands it to the team info.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通知客户端刷新房间列表信息
/// </summary>
public class ScRefreshTeamInfo : NetMessageCommand
{
    private int _roomID;
    private List<TeamUserItem> _userList;

    public ScRefreshTeamInfo()
    {
        
    }
    public override void ReadData()
    {
        _roomID = ReadInt();
        int userCount = ReadInt();
        // A new list is created on every read, so members from an earlier refresh never carry
        // over.
        _userList = new List<TeamUserItem>();
        for (int i = 0; i < userCount; i++)
        {
            TeamUserItem item = new TeamUserItem();
            item.UserID = ReadLong();
            item.EquippedTankID = ReadInt();
            // Only a byte of exactly 1 marks the leader; 0 or any other value reads as false.
            item.IsTeamLeader = ReadByte() == 1 ? true : false;
            item.UserNickName = ReadString();
            item.UserLevel = ReadInt();
            item.State = (UserTeamState)ReadByte();
			item.TeamIndex = ReadInt();
			_userList.Add(item);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnRefreshTeamInfo(_roomID, _userList);
        return true;
    }
}
