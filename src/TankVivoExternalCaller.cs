using LitJson;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankVivoExternalCaller : AndroidExternalCaller
{
    class RoleInfo
    {
        public string roleId { set; get; }
        public string roleName { set; get; }
        public string roleLevel { set; get; }
        public string zoneId { set; get; }
        public string zoneName { set; get; }
    }

    class TankVivoOrderInfo
    {
        public string TanksNo { set; get; }
        public string AccessKey { set; get; }
        public string ProductName { set; get; }
        public string ProductDes { set; get; }
        public long Price { set; get; }
    }

    private string _productName;
    private string _productDes;
    private int _price;

    public TankVivoExternalCaller()
    {

    }

    public override void InitPlatform()
    {

        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }


    public override void OnGameLoginComplate()
    {

        Try(() =>
        {
            ActivityObject.Call("OnGameLoginComplate", "");
        });
    }


    public override void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
        _productName = GetGoodsName(shopTemplateID);
        _productDes = GetGoodsDes(shopTemplateID);
        _price = price;
        GameSystem.Instance.NetworkProxy.CreateBillSpecial(shopTemplateID, price, _productName, _productDes);
    }

    public override void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {
        Debug.Log("tankVivo OnCreateBillComplate:billID= " + billID);
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string productName = GetGoodsName(shopItemID);
        string productDes = GetGoodsDes(shopItemID);
        int productPrice = shopItem.goods_price * 100;
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string orderID = billID.ToString();
        string accessKey = extraParams[0];
        string platformOrderID = extraParams[2];//避开服务器支付平台的默认值，custom字段为accessKey信息，可在服务器校验，解决vivo给的订单号唯一性问题
        Debug.Log("tankVivo OnCreateBillComplate:accessKey= " + accessKey + ",platformOrderID=" + platformOrderID);
        Try(() =>
        {
            ActivityObject.Call("BeginBuy", platformOrderID, productName, productPrice, productDes, uid, zoneid, accessKey);
        });

        base.OnCreateBillComplate(billID, shopItemID, new string[0]);

    }

    public override void ReportRoleInfo()
    {
        PlayerBaseInfo PlayerInfo = GameSystem.Instance.PlayerInfo.PlayerBaseInfo;

        RoleInfo temp = new RoleInfo();
        temp.roleId = PlayerInfo.UID.ToString();
        temp.roleLevel = PlayerInfo.Level.ToString();
        temp.roleName = PlayerInfo.Nickname;
        temp.zoneId = PlayerInfo.ServerZoneID.ToString();//第几区  必填 从1开始

        string data = LitJson.JsonMapper.ToJson(temp);
        Logger.Log(" ReportRoleInfo: " + data);
        ActivityObject.Call("reportRoleInfo", data);
    }
}

#endif
