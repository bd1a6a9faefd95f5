/// <summary>
/// Reply to GetSevenLoginAward.
/// </summary>
public class ScGetSevenLogionReward : NetMessageCommand
{
    public int Result;
    public byte ReceiveAllAward;
    public int AwardID;

    public override void ReadData()
    {
        base.ReadData();
        // Fields are read in a fixed order: int, one byte, int. The byte is kept raw and passed on
        // unconverted.
        Result = ReadInt();
        ReceiveAllAward = ReadByte();
        AwardID = ReadInt();
    }

    public override bool Execut()
    {
        // Only forwards the three values. What Result means is decided by the player's seven-login
        // award info.
        GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.OnGetSevenLogionReward(Result, ReceiveAllAward, AwardID);
        return true;
    }
}
