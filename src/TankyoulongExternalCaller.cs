using System;
using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)
public class TankyoulongExternalCaller : AndroidExternalCaller
{

    public TankyoulongExternalCaller()
    {

    }
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
    }

    public override bool IsShowSplashMovie()
    {
        return false;
    }


    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        // 相关参数
        string productName = GetGoodsName(shopTemplateID);
        string productDes = GetGoodsDes(shopTemplateID);
        int _productPrice = price;

        //从服务器创建订单
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, null);
        Logger.Log("OnUserBuyInShopPage");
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
    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        PlayerBaseInfo PlayerInfo = GameSystem.Instance.PlayerInfo.PlayerBaseInfo;
        Logger.Log("youlongSdk billID:" + billID.ToString() + "shopItemID" + shopItemID.ToString());
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string Extra = PlayerInfo.UID.ToString() + "," + PlayerInfo.ServerZoneID.ToString() + "," + billID;
        this.Try(() =>
        {
            ActivityObject.Call("BeginBuy", GetGoodsName(shopItemID), shopItem.goods_price.ToString(), billID, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString(), Extra);
        });

        base.OnCreateBillComplate(billID, shopItemID, extraParams);

    }

    public override void OnRoleChangeName()
    {
        this.Try(() =>
        {
            PlayerBaseInfo PlayerInfo = GameSystem.Instance.PlayerInfo.PlayerBaseInfo;
            ActivityObject.Call("submitExtendInfo", PlayerInfo.UID, PlayerInfo.Nickname, System.DateTime.Now.ToString(), PlayerInfo.ServerZoneID);
        });
        base.OnRoleChangeName();
        Logger.Log("you long commit");
    }
}
#endif
