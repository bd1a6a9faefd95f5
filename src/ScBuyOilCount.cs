/// <summary>
/// Push of how many times the player has bought oil today.
/// </summary>
public class ScBuyOilCount : NetMessageCommand
{
    public int BuyOilCount;

    public override void ReadData()
    {
        base.ReadData();
        BuyOilCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.RecevieBuyOilCount(BuyOilCount);
        return true;
    }
}
