/*
 * Decodes a kill notice. When the first int is 1, it carries the killer's ID, a respawned player's
 * ID and a counted list of award items. Execut forwards the message to the battle controller only
 * while the game state is Battle. In any other state the message is dropped, although Execut still
 * returns true.
 */
using System.Collections.Generic;
using NetWork;

public class GuardAwardItem
{
    public byte AwardType;
    public int AwardId;
    public int Count;
}


public class ScBattleKillMonsterRank : NetMessageCommand
{

    public int IsSuccess;

    public long LKillerId;
    public long LDeadId;

    public int IAwardNum;

    public List<GuardAwardItem> AwardList;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadInt();
        if (IsSuccess == 1)
        {
            LKillerId = ReadLong();       //杀怪者ID
            LDeadId = ReadLong();         //重生玩家ID
            IAwardNum = ReadInt();        //AwardsItemsTemplate表中个数

            // AwardList is created only on success, so it stays null when IsSuccess is not 1. The
            // object initializer runs its assignments in written order, which consumes each item's
            // byte type, int ID and int count in wire order.
            AwardList = new List<GuardAwardItem>();
            for (int i = 0; i < IAwardNum; i++)
            {
                AwardList.Add(new GuardAwardItem()
                {
                    AwardType = ReadByte(),
                    AwardId = ReadInt(),
                    Count = ReadInt()
                });
            }
        }
    }

    public override bool Execut()
    {
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserKillMonsterInGuardGlory(this);
        }
        return true;
    }
}
