/*
 * Reports the logged-in role to a channel SDK as JSON and forwards purchases. OnGameLoginComplate
 * fills a MumayiyUserInfo from PlayerBaseInfo, serializes it with LitJson and passes the string to
 * the Java OnLoginComplate before the base handler runs. OnCreateBillComplate passes uid, name,
 * two-decimal price, zone and bill id to BeginBuy. The splash movie is always on.
 */
using System.Security.Cryptography;
using UnityEngine;
using LitJson;

public class TankMumayiExternalCaller : AndroidExternalCaller
{

    /// <summary>
    /// JsonMapper.ToJson writes these public properties under their own names, so renaming one
    /// changes the JSON key the Java side reads; zoneId is the only numeric field.
    /// </summary>
    private class MumayiyUserInfo
    {
        public string roleId { get; set; }
        public string roleName { get; set; }
        public string roleLevel { get; set; }
        public int zoneId { get; set; }
        public string zoneName { get; set; }
    }
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override bool IsShowSplashMovie()
    {
        return true;
    }
    public override void OnGameLoginComplate()
    {
        this.Try(() =>
        {
            var playerInfo = GameSystem.Instance.PlayerInfo;
            var baseInfo = playerInfo.PlayerBaseInfo;
            MumayiyUserInfo userInfo = new MumayiyUserInfo();
            userInfo.roleId = baseInfo.UID.ToString();
            // Accounts without a role send a placeholder name and level "0", e.g.
            // {"roleId":"10001","roleName":"new
            // player","roleLevel":"0","zoneId":3,"zoneName":"zone3"}.
            if (baseInfo.HasRole)
            {             
                userInfo.roleName = baseInfo.Nickname;
                userInfo.roleLevel = baseInfo.Level.ToString();
            }
            else
            {                
                userInfo.roleName = "new player";
                userInfo.roleLevel = "0";
            }

            userInfo.zoneId = baseInfo.ServerZoneID;
            userInfo.zoneName = "zone" + baseInfo.ServerZoneID;
            var jsonStr = JsonMapper.ToJson(userInfo);
            Logger.Log(jsonStr);
            ActivityObject.Call("OnLoginComplate", jsonStr);
        });
        base.OnGameLoginComplate();
    }
    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price);
        string productName = GetGoodsName(shopItemID);
        string uniqueOrderId = billID.ToString();
        long uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        int zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID;
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("cpUserInfo:" + cpUserInfo);
        this.Try(() =>
        {
            Logger.Log("caller:beginbuy=" + uid + productName + price + zoneID + billID);
            // uid and billID go to Java as longs and zoneID as an int, unlike the string ids used
            // in other callers.
            ActivityObject.Call("BeginBuy", uid, productName, price, zoneID, billID);
        });
        base.OnCreateBillComplate(billID, shopItemID);
    }
}
