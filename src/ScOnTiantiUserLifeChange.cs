/*
 * Decodes a byte-counted list of per-team life entries, each a team byte, an alive flag byte and a
 * remaining-alive int, into DataItem triples. Execut passes the list to the stats UI's
 * UpdateTiantiUserLifeInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using NetWork;

public class ScOnTiantiUserLifeChange : NetMessageCommand
{
    private byte _teamID;
    /// <summary>
    /// x为队伍ID，y为0活着，1没活着，z为玩家剩余活着的数量
    /// </summary>
    private List<DataItem<byte, byte, int>> _userDeathInfoList = new List<DataItem<byte, byte, int>>();

    public override void ReadData()
    {
        byte listCount = ReadByte();
        // A byte loop counter is enough here because listCount is also a byte, which caps the list
        // at 255 entries.
        for (byte i = 0; i < listCount; i++)
        {
            byte teamID = ReadByte();
            byte isActive = ReadByte();
            int aliveUserCount = ReadInt();
            _userDeathInfoList.Add(new DataItem<byte, byte, int>(teamID, isActive, aliveUserCount));
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController.UpdateTiantiUserLifeInfo(_userDeathInfoList);
        return true;
    }

}
