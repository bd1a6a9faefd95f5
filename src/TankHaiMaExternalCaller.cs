/*
 * Routes shop purchases to a channel SDK. The bill is created server-side with only item id and
 * price. Once it returns, the Java BeginBuy receives the goods name, a fixed game name, the price
 * as text, the order id and a pass-through parameter. InitPlatform here only reports completion to
 * the listener and does not run base.InitPlatform. The splash movie is always enabled.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankHaiMaExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);

    }

    public override void BeginLoginPlatform()
    {
        //==================海马=====================
        base.BeginLoginPlatform();
    }

    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price);
    }
    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        // The base handler runs before the SDK call, and it also runs for ids that have no
        // template.
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        if (shopItem != null)
        {
            string goodsName = GetGoodsName(shopItemID);
            string gameName = "坦克突击";
            string goodsPrice = shopItem.goods_price.ToString();
            string orderID = billID;
            // The pass-through holds three comma-separated fields, uid, zone and bill id, e.g.
            // "10001,3,987", so whatever parses it must expect the third field.
            string userParam = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID + "," + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID + "," + billID; //!!!! 透传自己参数 这里填了UID 和serverID
            Logger.Log("goodsName: " + goodsName);
            Logger.Log("gameName: " + gameName);
            Logger.Log("goodsPrice: " + goodsPrice);
            Logger.Log("orderID: " + orderID);
            Logger.Log("userParam: " + userParam);
            Logger.Log("ActivityObject: " + ActivityObject);

            this.Try(() =>
            {
                ActivityObject.Call("BeginBuy", goodsName, gameName, goodsPrice, orderID, userParam);
            });
        }
    }

    public override bool IsShowSplashMovie()
    {
        return true;
    }
}
