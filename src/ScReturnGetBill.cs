/*
 * Decodes a completed-bill notice and reports its bill and shop item to purchase tracking.
 */
using UnityEngine;

public class ScReturnGetBill : NetMessageCommand
{
    private long BillID;

    private int Shop_Item;
    public ScReturnGetBill()
    {

    }

    public override void ReadData()
    {
        // Here the item ID precedes the bill ID, the reverse of the bill-creation reply.
        Shop_Item = ReadInt();
        BillID = ReadLong();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.TalkingDataInteraction.PurchaseInteraction.OnCompleteBill(BillID,Shop_Item);
        return true;
    }
}
