/*
 * For this channel the bill request carries the goods name, and the server's reply supplies the
 * data the SDK needs. OnCreateBillComplate reads a submit time and the channel's own order id from
 * extraParams and passes only those two to the Java BeginBuy, calling the base handler afterwards.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankJLExternalCaller : AndroidExternalCaller
{


    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }
    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, GetGoodsName(shopTemplateID));
    }
    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        // extraParams must hold at least two entries in this order; billID itself is only logged.
        string submitTime = extraParams[0];
        string myOrderId = extraParams[1];
        Logger.Log("billID:" + billID);
        Logger.Log("submitTime:" + submitTime);

        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", myOrderId, submitTime);
        });
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
    }
    public override void OnGameLoginComplate()
    {
        base.OnGameLoginComplate();
    }
}
