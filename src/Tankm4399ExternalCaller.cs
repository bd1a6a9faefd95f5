using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)
public class Tankm4399ExternalCaller : AndroidExternalCaller
{

    public Tankm4399ExternalCaller()
    {

    }
    public override void InitPlatform()
    {
        base.InitPlatform();
    }


    public override bool IsShowSplashMovie()
    {
        return true;
    }

    public string GetGoodsName(int shopGoodsID)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopGoodsID);
        string GoodsName = string.Empty;
        switch ((ShopTabType)shopItem.goods_type)
        {
            case ShopTabType.None:
                break;
            case ShopTabType.Diamond:
                GoodsName = GameSystem.Instance.ResourseManager.GetGameWordValue("BillTitleDiamond");
                GoodsName = string.Format(GoodsName, shopItem.goods_num);
                break;
            case ShopTabType.MonthCard:
                GoodsName = GameSystem.Instance.ResourseManager.GetGameWordValue("card_month_name");
                break;
            default:
                break;
        }
        return GoodsName;
    }

    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        // 相关参数
        string productName = GetGoodsName(shopTemplateID);
        string productDes = GetGoodsDes(shopTemplateID);
        int _productPrice = price;

        //从服务器创建订单
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, null);
        Logger.Log("shopTemplateID" + shopTemplateID.ToString() + "price" + price);
    }
                                                                    
    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        PlayerBaseInfo PlayerInfo = GameSystem.Instance.PlayerInfo.PlayerBaseInfo;         
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string tankDiamond = PlayerInfo.UID + "-" +PlayerInfo.ServerZoneID + "-" +billID;
        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", shopItem.goods_price,tankDiamond ,GetGoodsName(shopItemID));
        });
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
        Logger.Log("shopItem.goods_price:"+ shopItem.goods_price+"mark:"+ tankDiamond+"GoodsName"+ GetGoodsName(shopItemID));
    }
}
#endif
