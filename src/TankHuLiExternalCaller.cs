/*
 * Hooks up a channel SDK through the numeric-bill overload of OnCreateBillComplate. It looks up
 * the item, formats its price and sends bill id, name, price, uid and zone, all as strings, to the
 * Java BeginBuy. The base handler runs after that call.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankHuLiExternalCaller : AndroidExternalCaller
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
        // F2 with the invariant culture gives two decimals and a dot separator on any device
        // locale, e.g. 6 becomes "6.00".
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price); //保留两位小数点
        string productName = GetGoodsName(shopItemID);
        long uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        int zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        this.Try(() =>
        {
             ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString());
        });
        base.OnCreateBillComplate(billID,shopItemID);
    }
}
