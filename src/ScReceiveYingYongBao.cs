/// <summary>
/// The server has verified a store payment; the listener drops the order from its pending list.
/// </summary>
public class ScReceiveYingYongBao : NetMessageCommand
{
    public long BillID;

    public override void ReadData()
    {
        base.ReadData();
        BillID = ReadLong();
    }

    public override bool Execut()
    {
        (GameSystem.Instance.ExternalInteractionController.ExternalListener as AndroidYingyongbaoExternalListener).OnGameServerVerifyBuyInfoComplate(BillID);
        return true;
    }
}
