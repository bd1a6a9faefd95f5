using System.Security.Cryptography;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankXiaomiExternalCaller : AndroidExternalCaller
{
    public TankXiaomiExternalCaller()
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
        string productName = GetGoodsName(shopItemID);
        string productDes = GetGoodsDes(shopItemID);
        int productPrice = shopItem.goods_price;
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string orderID = billID.ToString();
        string shopId = shopItemID.ToString();
        string PlayerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string viplevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel.ToString();
        string rolelevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string partyname = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
        if (partyname == null) {
            partyname = "无军团";
        }
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);
        string cpUserInfo = uid + "," + zoneid;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        Try(() =>
        {
            ActivityObject.Call("BeginBuy", cpUserInfo, orderID, productPrice, viplevel, rolelevel, partyname, uid, PlayerName, zoneid);
        });
        base.OnCreateBillComplate(billID, shopItemID);

    }

    public override void ChangePlatformAccount()
    {
        Logger.LogError("不能切换平台，不应该来这里！");
    }
}
#endif
