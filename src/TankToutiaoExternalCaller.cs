using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankToutiaoExternalCaller : AndroidExternalCaller
{
    public TankToutiaoExternalCaller()
    {

    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price);
        string productName = GetGoodsName(shopItemID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string productDes = GetGoodsDes(shopItemID);
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("OnUserBuyInShopPage:" + productName + "-" + productDes + "-" + cpUserInfo);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);

        Try(() =>
        {
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid, zoneID, null);

        });
        base.OnCreateBillComplate(billID, shopItemID);

    }
}

#endif
