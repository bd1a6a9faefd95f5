/*
 * Handles a channel whose bill response carries the SDK's own data. The bill is requested with an
 * empty extra string. OnCreateBillComplate then passes uid, a channel order number, open id, a
 * double price, the bill id as the CP order id, an auth token and empty private info to the Java
 * BeginBuy, and runs the base handler last. The splash movie is always on.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankKuPaiExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override bool IsShowSplashMovie()
    {
        return true;
    }
    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, string.Empty);
        Logger.Log("OnUserBuyInShopPage:send CreateBillSpecial ");
    }


    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        double price = shopItem.goods_price;
        string productName = GetGoodsName(shopItemID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string cporderid = billID;
        string cpprivateinfo = string.Empty;
        // extraParams must contain at least three entries in this fixed order: channel number,
        // open id, token; the log line prints only the first two.
        string kupaiNO = extraParams[0];
        string openId = extraParams[1];
        string authtoken = extraParams[2];
        Logger.Log("OnCreateBillComplate:kupaiNO=" + extraParams[0] + ",openId=" + extraParams[1]);


        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", uid.ToString(), kupaiNO, openId, price, cporderid, authtoken, cpprivateinfo);
        });
        base.OnCreateBillComplate(billID, shopItemID,extraParams);
    }

}
