using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankTSExternalCaller : AndroidExternalCaller
{
    public TankTSExternalCaller()
    {

    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopTemplateID);
        string productName = GetGoodsName(shopTemplateID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string productDes = GetGoodsDes(shopTemplateID);
        string cpUserInfo = uid + "," + zoneid;
        Logger.Log("OnUserBuyInShopPage:" + productName + "-" + productDes + "-" + cpUserInfo);
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, productName, productDes, cpUserInfo);
    }

    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price);
        string productName = GetGoodsName(shopItemID);
        long uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        int zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);
        Try(() =>
        {
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString(), string.Empty);

        });
        base.OnCreateBillComplate(billID, shopItemID, extraParams);

    }
}

#endif
