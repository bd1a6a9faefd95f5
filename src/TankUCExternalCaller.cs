using LitJson;
using UnityEngine;

#if (UNITY_ANDROID)

public class TankUCExternalCaller : AndroidExternalCaller
{
    class UCGameUserInfo
    {
        public string roleId { set; get; }
        public string roleName { set; get; }
        public string roleLevel { set; get; }
        public int zoneId { set; get; }
        public string zoneName { set; get; }
    }

    public TankUCExternalCaller()
    {

    }

    public override void InitPlatform()
    {
        Try(() =>
        {
            ActivityObject.Call("InitPlatformSDK");
        });
    }

    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        int price = shopItem.goods_price;
        string orderID = billID.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        int zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        Try(() =>
        {
            ActivityObject.Call("BeginBuy", billID.ToString(), cpUserInfo, price);

        });

        base.OnCreateBillComplate(billID, shopItemID);

    }

    public override void OnGameLoginComplate()
    {
        Try (() =>
        {
            PlayerBaseInfo PlayerInfo = GameSystem.Instance.PlayerInfo.PlayerBaseInfo;

            UCGameUserInfo temp = new UCGameUserInfo();
            temp.roleId = PlayerInfo.UID.ToString();
            if (PlayerInfo.HasRole) {
                temp.roleName = PlayerInfo.Nickname;
                temp.roleLevel = PlayerInfo.Level.ToString();
            } else {
                temp.roleName = "new player";
                temp.roleLevel = "0";
            }
            temp.zoneId = PlayerInfo.ServerZoneID;
            temp.zoneName = "zone" + PlayerInfo.ServerZoneID;
            string data = LitJson.JsonMapper.ToJson(temp);
            Logger.Log(data);
            ActivityObject.Call("OnLoginComplate", data);
        });

        base.OnGameLoginComplate();
    }
}

#endif
