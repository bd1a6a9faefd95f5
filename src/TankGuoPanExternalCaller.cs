/*
 * Starts a channel payment in two steps. OnUserBuyInShopPage only requests a bill from the server
 * with item id and price. OnCreateBillComplate runs the base handler first, then sends item name,
 * description, price, item id, bill id and a "uid,zone" reserved string to the Java BeginBuy.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankGuoPanExternalCaller : AndroidExternalCaller
{
    
    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price);
    }

    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        // Unknown item ids are skipped quietly, so no payment starts, but the base handler has
        // already run by this point.
        if (shopItem != null)
        {
            string itemName = GetGoodsName(shopItemID);
            string itemDes = GetGoodsDes(shopItemID);
            // Price goes to Java as a float, e.g. goods_price 6 becomes 6.0, unlike the string or
            // int forms used by other callers.
            float price = (float)shopItem.goods_price;
            string itemID = shopItem.id.ToString();
            string orderID = billID;
            string mReserved = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID + "," + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
            this.Try(() =>
            {
                ActivityObject.Call("BeginBuy", itemName, itemDes, price, itemID, orderID, mReserved);
            });
        }
    }

}
