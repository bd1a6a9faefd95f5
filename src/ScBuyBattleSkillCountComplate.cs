/*
 * Decodes a skill-count purchase result as an int skill ID, a byte use count and an int count, in
 * that order. Execut forwards all three to the current level's OnUserBuySkillCountComplate.
 */
using NetWork;

public class ScBuyBattleSkillCountComplate : NetMessageCommand
{
    public int SkillID;
    public byte BuyUseCount;
    public int BuyCount;
    public override void ReadData()
    {
        SkillID = ReadInt();
        BuyUseCount = ReadByte();
        BuyCount = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.OnUserBuySkillCountComplate(SkillID,BuyUseCount,BuyCount);
        return true;
    }
}
