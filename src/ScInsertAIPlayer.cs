/*
 * Reads a server message that adds an AI player to a battle, then passes the map ID, the battle ID
 * and the built TeamMatchedUserItem to the current level's BattleController.OnInsertAIPlayer. The
 * player's fields are read first and base.ReadData is called last.
 */
using System.Collections.Generic;
using Net.Model;

/// <summary>
/// 游戏中插入AI玩家
/// </summary>
public class ScInsertAIPlayer : NetMessageCommand
{
    public int MapID;
    public int BattleID;
    public TeamMatchedUserItem TeamMatchedUserItem;

    public override void ReadData()
    {
        this.MapID = ReadInt();
        this.BattleID = ReadInt();

        TeamMatchedUserItem = new TeamMatchedUserItem();
        this.TeamMatchedUserItem.UserID = ReadLong();
        this.TeamMatchedUserItem.TankTemplateID = ReadInt();
        this.TeamMatchedUserItem.TankResTemplateID = ReadInt();
        this.TeamMatchedUserItem.UserNickName = ReadString();
        this.TeamMatchedUserItem.UserLevel = ReadInt();
        this.TeamMatchedUserItem.ExpoitTemplateID = ReadInt();
        // MilitrayTemplateID gets the same value as ExpoitTemplateID; no separate field is read
        // for it.
        this.TeamMatchedUserItem.MilitrayTemplateID = this.TeamMatchedUserItem.ExpoitTemplateID;
        // Set here rather than read from the message, so the inserted player starts as
        // LoadComplate.
        this.TeamMatchedUserItem.LoadingState = PlayerLoadingState.LoadComplate;
        this.TeamMatchedUserItem.PlayerType = (PlayerType)ReadByte();
        this.TeamMatchedUserItem.UserTeam = ReadByte();
        this.TeamMatchedUserItem.UserPartTotal = ReadInt();
        this.TeamMatchedUserItem.MatchedUserSkillInfoList = new List<MatchedUserSkillInfo>();

        // The skill and tech lists are created before their loops, so a count of 0 leaves each
        // list empty rather than null.
        var length = ReadByte();
        for (var i = 0; i < length; i++)
        {
            var info = new MatchedUserSkillInfo();
            info.SkillID = ReadInt();
            info.CanUsedCount = ReadByte();
            this.TeamMatchedUserItem.MatchedUserSkillInfoList.Add(info);
        }

        var techIDCount = ReadByte();
        this.TeamMatchedUserItem.TechIDList = new List<int>();
        for (var i = 0; i < techIDCount; i++)
        {
            this.TeamMatchedUserItem.TechIDList.Add(ReadInt());
        }

        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnInsertAIPlayer(MapID,BattleID, this.TeamMatchedUserItem);
        return true;
    }
}
