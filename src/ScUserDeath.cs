/*
 * Decodes a death notice of two longs, the killer's ID and then the dead user's ID. Execut
 * forwards both to the battle controller's OnUserDeath.
 */
using NetWork;

public class ScUserDeath : NetMessageCommand
{
    public long KillerUserID;
    public long DeathUserID;


    public override void ReadData()
    {
        KillerUserID = ReadLong();
        DeathUserID = ReadLong();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserDeath(KillerUserID, DeathUserID);
        return true;
    }

}
