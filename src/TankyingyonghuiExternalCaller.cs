using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankYingyonghuiExternalCaller : AndroidExternalCaller
{
    public TankYingyonghuiExternalCaller()
    {
    }

    public override bool IsShowSplashMovie()
    {
        return true;
    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

   

    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        int price = shopItem.goods_price * 100;
        string cpOrderID = billID.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string notiurl = string.Empty;
        string cpprivateinfo = uid + "," + zoneID;
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);
        Try(() =>
        {
            ActivityObject.Call("BeginBuy", 1, price, cpOrderID,  cpprivateinfo, notiurl);
        });
        base.OnCreateBillComplate(billID, shopItemID);

    }
}

#endif
