using System;
using UnityEngine;


#if (UNITY_ANDROID)

public class TankYingyongbaoExternalCaller : AndroidExternalCaller
{

    Transform UILobbyLoading;//登录面板
    //通用判断变量
    UIButton BtnStartGame;//开始游戏按钮
    UIPanel _panel;
    public TankYingyongbaoExternalCaller()
    {
    }

    public override void InitPlatform()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnInitPlatformComplate(string.Empty);
        base.InitPlatform();
    }

    public override void BeginLoginPlatform()
    {
        Debug.Log("Login yingyongbao");
        InitYingyongbao();
    }

    public void InitYingyongbao()
    {

        UILobbyLoading = GameObject.Find("UIRootLobbyLoading").transform;
        BtnStartGame = UILobbyLoading.Find("Camera/Anchor/Panel/BtnStartGame").GetComponent<UIButton>();
        BtnStartGame.gameObject.SetActive(true);
        _panel = UILobbyLoading.Find("Camera/Anchor/Panel").GetComponent<UIPanel>();
        if (UILobbyLoading.Find("Camera/Anchor/Panel/YingYongbaoLogin") == null)
        {
            GameObject _near_player_info = UnityEngine.Object.Instantiate(Resources.Load("platforms/YingYongBaoLogin")) as GameObject;
            _near_player_info.name = "YingYongbaoLogin";
            _near_player_info.transform.parent = _panel.transform;
            _near_player_info.transform.localPosition = new Vector3(0, 360, 0);
            _near_player_info.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            UILobbyLoading.Find("Camera/Anchor/Panel/YingYongbaoLogin").gameObject.SetActive(true);
        }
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
        Logger.Log("shopItemID： "+shopItemID.ToString());
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.id == shopItemID);
        this.Try(() =>
        {
            //调用SDK进行充值
            Logger.Log("OnUserBuyInShopPage,num=" + shopItem.goods_num);
            if(shopItem.goods_type==3)
            {
                ActivityObject.Call("BeginBuy", GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString(), (shopItem.goods_price*10).ToString(), billID, shopItemID.ToString());
            }
            else
            {
                ActivityObject.Call("BeginBuy", GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString(), shopItem.goods_num.ToString(), billID, shopItemID.ToString());
            }
            
        });
        Logger.Log("OnUserBuyInShopPage");
    }

    public override void LoginType(string type)
    {
        if (type == "1")
        {
            GameSystem.Instance.UIController.UILoadingController.OpenBGMask();
            ActivityObject.Call("QQLogin");        
        }
        else if (type == "2")
        {
            ActivityObject.Call("WXLogin");
        }
    }
}
#endif
