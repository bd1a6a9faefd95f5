/*
 * Connects the shop purchase flow to a Java-side payment SDK for one Android channel. A shop click
 * in OnUserBuyInShopPage asks the server for a bill through CreateBillSpecial, passing the goods
 * name, the description and a "uid,zone" string. When the bill comes back, OnCreateBillComplate
 * looks the item up again and hands order id, name, integer price, uid and zone to the Java
 * BeginBuy, then calls the base handler. InitPlatform signals init completion to the listener with
 * an empty argument and only then runs the base init.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankFeizhiExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopTemplateID);
        string goodsName = GetGoodsName(shopTemplateID);

        //==================传递UID与ServerZoneID==================
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string goodsDes = GetGoodsDes(shopTemplateID);
        // cpUserInfo is only logged; the same "uid,zoneid" text, for example "10001,3", is rebuilt
        // inline for the bill request.
        string cpUserInfo = uid + "," + zoneid;
        Logger.Log("OnUserBuyInShopPage:" + goodsName + "-" + goodsDes + "-" + cpUserInfo);
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, goodsName, goodsDes, uid + "," + zoneid);
    }


    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        // A shopItemID with no matching template makes Find return null and this line throw, so
        // BeginBuy is never reached.
        int price = shopItem.goods_price;
        string productName = GetGoodsName(shopItemID);
        long uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        int zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);

        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString(), string.Empty);

        });
        
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
    }
}
