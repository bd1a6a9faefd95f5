/*
 * Parses the monsters of an upcoming defense wave, each with tank, owner, team, wave, skill and
 * tech data, and asks the current level's wave manager to start preloading them.
 */
using System.Collections.Generic;

/// <summary>
/// 出怪即将到来 
/// </summary>
public class ScDefenseWaveWillComming : NetMessageCommand
{
    List<DefenseWaveMonsterItem> _defenseWaveItemList;
    public ScDefenseWaveWillComming()
    { 
    }
    public override void ReadData()
    {
        _defenseWaveItemList = new List<DefenseWaveMonsterItem>();
        // Each entry is read field by field in a fixed order, and each carries its own byte-sized
        // skill and tech counts, so the length of one entry depends on those counts.
        int waveMonsterCount = ReadInt();
        for (int i = 0; i < waveMonsterCount; i++)
        {
            DefenseWaveMonsterItem monsterItem = new DefenseWaveMonsterItem();
            monsterItem.TankTemplateID = ReadInt();
            monsterItem.TankResTemplateID = ReadInt();
            monsterItem.UserNickName = ReadString();
            monsterItem.UserLevel = ReadInt();
            monsterItem.UserDuanwei = ReadInt();
            monsterItem.UserTeam = ReadByte();
            monsterItem.PlayerType =(PlayerType)ReadByte();
            monsterItem.Wave = ReadInt();
            // Up to 255 skills, each an int ID followed by a byte use count; an entry with 2
            // skills and 1 tech reads two int-and-byte pairs, then the tech count, then one int.
            byte skillCount = ReadByte();
            for (int j = 0; j < skillCount; j++)
            {
                MatchedUserSkillInfo skillInfo = new MatchedUserSkillInfo();
                skillInfo.SkillID = ReadInt();
                skillInfo.CanUsedCount = ReadByte();
                monsterItem.MatchedUserSkillInfoList.Add(skillInfo);
            }

            // Tech IDs follow the skills; a count of 0 adds nothing to TechIDList.
            byte techCount = ReadByte();
            for (int j = 0; j < techCount; j++)
            {
                monsterItem.TechIDList.Add( ReadInt());
            }
            _defenseWaveItemList.Add(monsterItem);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.BeginPreloading(_defenseWaveItemList);
        return true;
    }
}
