/*
 * Sends a purchase to a channel SDK once a numeric bill id exists. Order id, name, two-decimal
 * price, description, uid and zone are passed as strings to the Java BeginBuy, and then the base
 * handler runs. InitPlatform reports completion with an empty argument before the base init.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankHuaweiExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);//事件参数没用
        base.InitPlatform();
    }
    public override void OnCreateBillComplate(long billID,int shopItemID)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string productName = GetGoodsName(shopItemID);
        string productDes = GetGoodsDes(shopItemID);
        string productPrice = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price); //保留两位小数点
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string orderID = billID.ToString();
        string ProductID = shopItemID.ToString();
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);

        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", orderID, productName, productPrice, productDes, uid, zoneid);
        });
        base.OnCreateBillComplate(billID,shopItemID);
    }
}
