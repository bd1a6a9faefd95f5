/*
 * Ties purchase and exit to a channel SDK. Bills are requested with a null extra argument. The
 * reply's first extra parameter is a channel product code; it goes to the Java BeginBuy together
 * with the bill id, a price scaled by 100, uid, zone and item id, before the base handler runs.
 * ExitGame sets the offline notification and then asks Java to exit.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankLianxiangExternalCaller : AndroidExternalCaller
{
    private string price;
    private string productName;
    private string productDes;
    private string uid;
    private string zoneID;

    public override void ExitGame()
    {
        this.Try(() =>
        {
            Debug.Log("Andriod ExitGame!");
            SetOutLineNotification();
            ActivityObject.Call("ExitGame");
        });

    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }
    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, null);
    }

    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        //==================传递UID与ServerZoneID==================
        Debug.Log("订单创建成功,调用sdk支付:billID=" + billID);
        // extraParams[0] is read three times here; an empty array throws at this log line before
        // any payment starts.
        Logger.Log("订单创建成功,调用sdk支付:联想商品号=" + extraParams[0]);
        Debug.Log("订单创建成功,调用sdk支付:联想商品号=" + extraParams[0]);
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string productName = GetGoodsName(shopItemID);
        string productDes = GetGoodsDes(shopItemID);
        // Multiplying by 100 rescales the template price, e.g. 6 becomes 600, and the value
        // reaches Java as an int.
        int productPrice = shopItem.goods_price*100; //联想是分
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string orderID = billID.ToString();
        string ProductID = shopItemID.ToString();
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string lenovolwaresid = extraParams[0];
        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", orderID, productPrice, uid, zoneid, ProductID, lenovolwaresid);
        });
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
    }

    
}
