/*
 * Parses a successful team match: map, battle, mode and difficulty, then each matched player with
 * tank, rank, team, platform, skill and tech data, and finally the scene item IDs. The mode read
 * in the header decides which extra rank field each player carries, so it has to be read before
 * the player loop. Map, difficulty, battle, the player list and the scene items go to the team
 * info; the mode itself is not forwarded.
 */
using System.Collections.Generic;

/// <summary>
/// 组队匹配成功
/// </summary>
public class ScTeamMatchComplete : NetMessageCommand
{
    public int MapID;
    public int BattleID;
    public MatchMode MatchMode;
    public int PVEDifficultyLevel;
    private List<TeamMatchedUserItem> _userList;
    public List<int> SceneItemList;

    public ScTeamMatchComplete()
    {
        
    }
    /// <summary>
    /// Created on first access and never null, so Execut can pass it even when no players were
    /// read.
    /// </summary>
    public List<TeamMatchedUserItem> UserList
    {
        get
        {
            if (_userList == null)
            {
                _userList = new List<TeamMatchedUserItem>();
            }
            return _userList;
        }
    }

    public override void ReadData()
    {
        // Reset at the start of each read, so scene items from an earlier parse are not kept.
        SceneItemList = new List<int>();
        MapID = ReadInt();
        BattleID = ReadInt();
        // Read as a byte here, and it sets the per-player layout below.
        MatchMode = (MatchMode)ReadByte();
        PVEDifficultyLevel = ReadInt();
        byte matchedUserCount = ReadByte();
        for (int i = 0; i < matchedUserCount; i++)
        {
            TeamMatchedUserItem matchedUserItem = new TeamMatchedUserItem();
            matchedUserItem.UserID = ReadLong();
            matchedUserItem.TankTemplateID = ReadInt();
            matchedUserItem.TankResTemplateID = ReadInt();
            matchedUserItem.UserNickName = ReadString();
            matchedUserItem.UserLevel = ReadInt();
            // GetFlag, HunZhan, ZaoYu and GuardGlory matches add a military template ID; TianTi
            // adds an exploit template ID; None, VirtualNew and any other mode add nothing. In a
            // TianTi match, for example, each player has one extra int right after the level.
            switch (MatchMode)
            {
                case MatchMode.None:
                    break;
                case MatchMode.GetFlagMatch:
                case MatchMode.HunZhanMatch:
                case MatchMode.ZaoYuMatch:
                case MatchMode.GuardGlory:    
                    matchedUserItem.MilitrayTemplateID = ReadInt();
                    break;
                case MatchMode.TianTiMatch:
                    matchedUserItem.ExpoitTemplateID = ReadInt();
                    break;
                case MatchMode.VirtualNewMatch:
                    break;
                default:
                    break;
            }
            matchedUserItem.LegionName = ReadString();
            matchedUserItem.LoadingState = (PlayerLoadingState)ReadByte();
            // The bool only chooses the player type: true gives Monster, false gives Actor.
            bool isMonster = ReadBool();
            if (isMonster)
            {
                matchedUserItem.PlayerType = PlayerType.Monster;
            }
            else
            {
                matchedUserItem.PlayerType = PlayerType.Actor;
            }
            matchedUserItem.UserTeam = ReadByte();
            matchedUserItem.UserPartTotal = ReadInt();
            // Both the platform flag and the name are read for every player, whatever the flag's
            // value.
            matchedUserItem.IsShowPlatformName = ReadByte();
            matchedUserItem.StrPlatformName = ReadString();
            // Skill and tech lists are created for each player before filling, so no two players
            // share a list.
            matchedUserItem.MatchedUserSkillInfoList = new List<MatchedUserSkillInfo>();
            byte skillCount = ReadByte();
            for (int j = 0; j < skillCount; j++)
            {
                MatchedUserSkillInfo skillInfo = new MatchedUserSkillInfo();
                skillInfo.SkillID = ReadInt();
                skillInfo.CanUsedCount = ReadByte();
                matchedUserItem.MatchedUserSkillInfoList.Add(skillInfo);
            }

            byte techCount = ReadByte();
            matchedUserItem.TechIDList = new List<int>();
            for (int j = 0; j < techCount; j++)
            {
                matchedUserItem.TechIDList.Add(ReadInt());
            }
            
            UserList.Add(matchedUserItem);
        }

        // The scene item count comes after all players; as a byte, it allows at most 255 IDs.
        byte sceneItemCount = ReadByte();
        for (int i = 0; i < sceneItemCount; i++)
        {
            int itemID = ReadInt();
            SceneItemList.Add(itemID);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.OnTeamMatchSuccess(MapID, PVEDifficultyLevel, BattleID, UserList,SceneItemList);
        return true;
    }
}
