/*
 * Adapts the game to a channel SDK whose behavior depends on a platform code read from Java at
 * init. That code, kept in plat, decides whether the exit notice goes through the base flow or
 * exits at once. The account button is repurposed as an entry that calls ChangePlatformAccount.
 * Purchases use the numeric-bill overload. Role creation, rename, login and level-up each report
 * uid, nickname, zone and level as strings to a matching Java method; the first three skip the
 * report when the nickname is empty.
 */
using System.Security.Cryptography;
using UnityEngine;

public class TankMuZhiWanExternalCaller : AndroidExternalCaller
{


    public override void InitPlatform()
    {

        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
        this.Try(() => 
        {
            // plat is read only after the base init; until this call returns a value it keeps its
            // initial 2.
            plat = ActivityObject.Call<int>("GetMZWPlat");
        });
    }

    /// <summary>
    /// Only the value 1 is checked here; any other value, including the default 2, makes
    /// OnExitGameNotice call ExitGame directly.
    /// </summary>
    private int plat=2;
    public override bool UpdateChangeAccountButton(UIButton btnChangeAccount)
    {
        btnChangeAccount.gameObject.SetActive(true);
        // The UILocalize is removed so it does not later overwrite the label with localized text;
        // Unity defers the Destroy to the end of the frame.
        UILocalize local = btnChangeAccount.transform.Find("Label").GetComponent<UILocalize>();
        if (local)
        {
            GameObject.Destroy(local);
        }
        UILabel label = btnChangeAccount.transform.Find("Label").GetComponent<UILabel>();
        label.text = "用户中心";
        
        // EventDelegate.Set replaces any handlers already on onClick with this one.
        EventDelegate.Set(btnChangeAccount.onClick, () => 
        {
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.ChangePlatformAccount();
        });

        return true;
    }

    public override void OnExitGameNotice()
    {
        if(plat == 1)
        {
            base.OnExitGameNotice();
        }
        else
        {
            ExitGame();
        }
    }

    public override void ExitGame()
    {
        this.Try(() =>
        {
            Debug.Log("Andriod ExitGame!");
            SetOutLineNotification();
            ActivityObject.Call("ExitGame");
        });

    }

    public override void OnCreateBillComplate(long billID, int shopItemID)
    {
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        int price = shopItem.goods_price;
        string productName = GetGoodsName(shopItemID);
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        string zoneID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string productDes = GetGoodsDes(shopItemID);
        string cpUserInfo = uid + "," + zoneID;
        Logger.Log("OnUserBuyInShopPage:" + productName + "-" + productDes + "-" + cpUserInfo);
        Logger.Log("订单创建成功,调用sdk支付:billID=" + billID);

        this.Try(() =>
        {
            // price is passed as an int, and the item id is appended as the last string argument.
            ActivityObject.Call("BeginBuy", billID.ToString(), productName, price, uid.ToString(), zoneID.ToString(),shopItemID.ToString());
        });
        base.OnCreateBillComplate(billID, shopItemID);
    }



    public override void OnRoleCreateComplete()
    {
        base.OnRoleCreateComplete();
        
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        // A null or empty nickname skips the Java report, but base.OnRoleCreateComplete has
        // already run by this point.
        if (playerName == null || playerName ==string.Empty)
        {
            Logger.Log("拇指玩,无角色 不回调");
            return;
        }
        this.Try(() =>
        {
            ActivityObject.Call("ReportOnRoleCreate", uid, playerName, zoneid, level);
        });
    }

    public override void OnRoleChangeName()
    {
        base.OnRoleChangeName();
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        if (playerName == null || playerName == string.Empty)
        {
            Logger.Log("拇指玩,无角色 不回调");
            return;
        }
        this.Try(() =>
        {

            ActivityObject.Call("OnRoleChangeName", uid, playerName, zoneid, level);
        });
    }

    public override void OnGameLoginComplate()
    {
        base.OnGameLoginComplate();
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();
        // Login also sends the VIP level as a fifth string argument.
        string vip = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel.ToString();
        if (playerName == null || playerName == string.Empty)
        {
            Logger.Log("拇指玩,无角色 不回调");
            return;
        }
        this.Try(() =>
        {
            ActivityObject.Call("ReportOnGameLogin", uid, playerName, zoneid, level, vip);
        });
    }

    /// <summary>
    /// Unlike the other role hooks, this one neither calls the base method nor checks for an empty
    /// nickname.
    /// </summary>
    public override void OnRoleLevelUP()
    {
        Logger.Log("OnRoleLevelUP()"); 
        string playerName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        string zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        string level = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level.ToString();
        string uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID.ToString();

        this.Try(() =>
        {
            ActivityObject.Call("OnRoleLevelUP", uid, playerName, zoneid, level);
        });
    }

    
}
