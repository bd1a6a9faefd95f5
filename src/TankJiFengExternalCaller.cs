/*
 * Bridges purchases to a channel SDK using the numeric-bill overload. After the server's bill
 * arrives, it sends bill id, name, two-decimal price, uid, zone and description as strings to the
 * Java BeginBuy, then calls the base handler. InitPlatform reports completion before the base
 * init.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankJiFengExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }
    public override void OnCreateBillComplate(long billID,int shopItemID)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price); //保留两位小数点
        string productName = GetGoodsName(shopItemID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string productDes = GetGoodsDes(shopItemID);
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("OnUserBuyInShopPage:" + productName + "-" + productDes + "-" + cpUserInfo);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);

        this.Try(() =>
        {
            // Argument order differs from similar callers: the description comes last, after uid
            // and zone.
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString(), productDes);
        });
        base.OnCreateBillComplate(billID,shopItemID);
    }
}
