using LitJson;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankOPPOExternalCaller : AndroidExternalCaller
{
    public class RoleInfo
    {
        public string NickName { get; set; }
        public string ZoneID { get; set; }
        public string Level { get; set; }
    }

    public TankOPPOExternalCaller()
    {
    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(
            shopTemplateID, price, GetGoodsName(shopTemplateID), GetGoodsDes(shopTemplateID));
    }

    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        base.OnCreateBillComplate(billID, shopItemID, extraParams);
        Logger.Log("OnCreateBillComplate:billID=" + billID);
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string productName = GetGoodsName(shopItemID);
        string productDes = GetGoodsDes(shopItemID);
        int productPrice = shopItem.goods_price * 100;
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string orderID = billID.ToString();

		string callbackurl = extraParams[0];

        Try(() =>
        {
			ActivityObject.Call("BeginBuy", orderID, productName, productPrice, productDes, uid, zoneid, callbackurl);
        });
    }

    public override void ReportRoleInfo()
    {
        RoleInfo roleInfo = new RoleInfo();

        roleInfo.NickName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        roleInfo.ZoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        roleInfo.Level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string jsonRoleInfo = JsonMapper.ToJson(roleInfo);
        Logger.Log("ReportRoleInfo=" + jsonRoleInfo);
        Try(() =>
        {
            ActivityObject.Call("ReportRoleInfo", jsonRoleInfo);
        });
    }
}

#endif
