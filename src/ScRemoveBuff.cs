/*
 * Decodes a byte-counted list of (user ID, buff type ID) pairs, grouping the types by user in
 * UserBuffDic. Execut passes the message to the battle controller's OnUserRemoveBuff.
 */
using System.Collections.Generic;
using NetWork;

public class ScRemoveBuff : NetMessageCommand
{
    public Dictionary<long, List<int>> UserBuffDic = new Dictionary<long, List<int>>();

    public override void ReadData()
    {
        byte count = ReadByte();
        for (int i = 0; i < count; i++)
        {
            var userID = ReadLong();
            var typeID = ReadInt();
            // A user's list is created the first time that user appears, so later pairs for the
            // same user join it instead of Add throwing. For example, the pairs (7,1) and (7,2)
            // give 7 mapped to [1,2].
            if (!UserBuffDic.ContainsKey(userID))
            {
                UserBuffDic.Add(userID, new List<int>());
            }
            UserBuffDic[userID].Add(typeID);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserRemoveBuff(this);
        return true;
    }
}
