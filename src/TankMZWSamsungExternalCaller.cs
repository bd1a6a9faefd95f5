/*
 * Links the shop to a channel SDK in two steps. OnUserBuyInShopPage requests the bill with the
 * goods name, the description and a "uid,zone" string such as "10001,3". OnCreateBillComplate
 * formats the item price to two decimals and passes bill id, name, price, uid, zone and an empty
 * string to the Java BeginBuy, calling the base handler last. InitPlatform reports completion
 * before the base init.
 */
using System.Globalization;
using System.Security.Cryptography;
using UnityEngine;

public class TankMZWSamsungExternalCaller : AndroidExternalCaller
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
        string cpUserInfo = uid + "," + zoneid;
        Logger.Log("OnUserBuyInShopPage:" + goodsName + "-" + goodsDes + "-" + cpUserInfo);
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, goodsName, goodsDes, uid + "," + zoneid);
    }


    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        // InvariantCulture keeps a dot as the decimal separator on any device locale, e.g. 6
        // becomes "6.00" rather than "6,00".
        string price = string.Format(CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price);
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
