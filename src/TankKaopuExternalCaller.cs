/*
 * Connects payments and role reporting to a channel SDK. Once a numeric bill exists, the Java
 * BeginBuy gets bill id, name, two-decimal price, uid, zone and a null last argument. After a game
 * login and after a name change, the same role snapshot (zone, nickname, uid and integer level) is
 * sent to ReportRoleInfo. Each report is sent only after the base handler has run. The splash
 * movie is always on.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankKaopuExternalCaller : AndroidExternalCaller
{
    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        
        base.InitPlatform();
    }

    public override bool IsShowSplashMovie()
    {
        return true;
    }

    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        //==================传递UID与ServerZoneID==================
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        string price = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", shopItem.goods_price); //保留两位小数点
        string productName = GetGoodsName(shopItemID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string productDes = GetGoodsDes(shopItemID);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);
        this.Try(() =>
        {
            // The sixth argument is null here, where other callers send an empty string or a
            // description.
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString(), null);
        });
        base.OnCreateBillComplate(billID, shopItemID);
    }

    public override void OnRoleChangeName()
    {
        Debug.Log("--------OnRoleChangeName------ReportRoleInfo--------------");
        // Player fields are read only after the base call returns, so any change the base handler
        // makes to them is included in the report.
        base.OnRoleChangeName();
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        int level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        int vip = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;

        this.Try(() =>
        {
            // level goes to Java as an int, while the other three values are strings.
            ActivityObject.Call("ReportRoleInfo", zoneid, playerName,uid,level);
        });
    }

    public override void OnGameLoginComplate()
    {
        base.OnGameLoginComplate();
        Debug.Log("--------OnGameLoginComplate------ReportRoleInfo--------------");
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        int level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        int vip = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;

        this.Try(() =>
        {
            ActivityObject.Call("ReportRoleInfo", zoneid, playerName, uid, level);
        });
    }
}
