/*
 * Runs the month-card lobby window. The window shows whether the player owns a card, how many
 * reward days remain, the daily rewards, a privilege text and buy or claim buttons. OnInitMenu
 * caches the UI and hides the state panels and buttons. OnNavigatedTo then fills them from the
 * player's month-card info and from the game parameter "month_card_per_day_reward". Entries in
 * that parameter are separated by '|' and each one is "type,number". Buying first makes sure the
 * shop templates are loaded. If they are not, it requests them, and OnGetShopItemList resumes the
 * purchase. Claiming only sends a network request.
 */
using System;
using Net.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the values that one reward tile displays: the sprite name, the translated name and the
/// amount.
/// </summary>
public class MonthCardRewardItemData
{
    public string spriteName;
    public string rewardItemName;
    public int rewardItemNum;
}

public class MonthCardRewardItem : MonoBehaviour
{
    public MonthCardRewardItemData itemData;
    private UILabel lblRewardItemName;
    private Transform transRewardsSprite;
    private UILabel lblRewardItemNum;
    private UISprite spIcon;
    /// <summary>
    /// itemData must be set before this call, because the labels and icon are filled from it
    /// straight away.
    /// </summary>
    public void Init()
    {
        lblRewardItemName = this.transform.Find("lblRewardName").GetComponent<UILabel>();
        transRewardsSprite = this.transform.Find("RewardSprite");
        lblRewardItemNum = transRewardsSprite.Find("lblNumber").GetComponent<UILabel>();
        spIcon = transRewardsSprite.Find("SpIcon").GetComponent<UISprite>();

        lblRewardItemName.text = itemData.rewardItemName;
        lblRewardItemNum.text = itemData.rewardItemNum.ToString();
        spIcon.spriteName = itemData.spriteName;
    }
}

public class MonthCardWindowController : LobbyMenuBase
{


    private Transform _tranMonthCardState;
    private Transform _tranHaveCards;//已经购买月卡
    private Transform _tranNoHaveCards;//未购买月卡
    private UISprite _spDayNumberGeWei;
    private UISprite _spDayNumberShiWei;


    private Transform _transMonthCardRewards;
    private UIGrid _transRewardsGrid;
    private UILabel _lblRewadsTips;

    private Transform _transMonthCardPrivilege;
    private UILabel _lblPrivilegeInfo;

    private Transform _transButton;
    private UIButton _btnRecive;
    private UIButton _btnBuy;
    private UIButton _btnBack;

    private MonthCardState _monthCardState;

    private int _iRemainGetRewardDayNum;

    private EffectController _effectOnButton;

    /// <summary>
    /// Hides both buttons and both card-state panels, so nothing shows a stale state until
    /// OnNavigatedTo refreshes them.
    /// </summary>
    public override void OnInitMenu()
    {
        _tranNoHaveCards = transform.Find("MonthCardState/NotHaveCard");
        _tranHaveCards = transform.Find("MonthCardState/HaveCard");
        _spDayNumberGeWei = _tranHaveCards.Find("DaysNumber/DaysGeWei").GetComponent<UISprite>();
        _spDayNumberShiWei = _tranHaveCards.Find("DaysNumber/DaysShiWei").GetComponent<UISprite>();


        _transMonthCardRewards = transform.Find("MonthCardRewards");

        _transRewardsGrid = _transMonthCardRewards.Find("RewardGrid").GetComponent<UIGrid>();

        _lblRewadsTips = _transMonthCardRewards.Find("lblRewardsTips").GetComponent<UILabel>();

        _transMonthCardPrivilege = transform.Find("MonthCardPrivilege");

        _lblPrivilegeInfo = _transMonthCardPrivilege.Find("LblPrivilegeInfo").GetComponent<UILabel>();

        _transButton = transform.Find("Button");
        _btnRecive = _transButton.Find("BtnRecive").GetComponent<UIButton>();
        _btnBuy = _transButton.Find("BtnBuy").GetComponent<UIButton>();
        _btnBack = transform.Find("BtnBack").GetComponent<UIButton>();

        _effectOnButton = _btnBuy.transform.Find("yueka").GetComponent<EffectController>();
        EventDelegate.Set(_btnRecive.onClick, GetMonthCardRewards);
        EventDelegate.Set(_btnBuy.onClick, BuyMonthCard);
        EventDelegate.Set(_btnBack.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });

        _btnRecive.gameObject.SetActive(false);
        _btnRecive.enabled = true;
        _btnBuy.gameObject.SetActive(false);
        _tranNoHaveCards.gameObject.SetActive(false);
        _tranHaveCards.gameObject.SetActive(false);
        base.OnInitMenu();
    }

    /// <summary>
    /// Refreshes every section on each visit: the privilege text, then the buttons and card state,
    /// then the rebuilt reward tiles, then the tip text.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        SetVipPrivilege();
        UpdateMonthCardWindow();
        InitMonthCardsRewards();
        InitMonthCardsTips();
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
    }

    public void UpdateMonthCardWindow()
    {
        SetButtonState();
        SetMonthCardState();
    }
    /// <summary>
    /// 展示月卡奖励（直接获取月卡后）
    /// </summary>
    public void ShowRecieveMontchCardWindow()
    {
        // Turns each "type,number" entry into a Property award. For example, "3,50|7,10" gives two
        // awards, type 3 with 50 and type 7 with 10. The awards window opens only when at least
        // one award was built.
        string gameParamStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("month_card_per_day_reward");
        string[] gameParamsArray = gameParamStr.Split('|');
        int length = gameParamsArray.Length;
        int[] arrayInt = new int[length];

        List<AwardsInfo> awardList = new List<AwardsInfo>();
        for (int i = 0; i < arrayInt.Length; i++)
        {
            AwardsInfo awardInfo = new AwardsInfo();
            arrayInt[i] = int.Parse(gameParamsArray[i].Split(',')[1]);

            awardInfo.AwardType = AwardType.Property;
            awardInfo.TypeID = int.Parse(gameParamsArray[i].Split(',')[0]);
            awardInfo.Number = int.Parse(gameParamsArray[i].Split(',')[1]);
            awardInfo.awardDes = string.Empty;
            awardList.Add(awardInfo);
        }
        if (awardList.Count > 0)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(
               awardList, Extensions.Translate("get_reward"), null);
        }
    }

    public void InitMonthCardsTips()
    {

        string gameParamStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("month_card_per_day_reward");
        string[] gameParamsArray = gameParamStr.Split('|');
        int length = gameParamsArray.Length;
        int[] arrayInt = new int[length];

        // Collects only the number part of each entry. The format call below uses entry 1 first
        // and entry 0 second, so the parameter needs at least two entries. For example,
        // "3,50|7,10" gives {50,10}, and the text receives 10 then 50.
        for (int i = 0; i < arrayInt.Length; i++)
        {
            arrayInt[i] = int.Parse(gameParamsArray[i].Split(',')[1]);
        }
        _lblRewadsTips.text = string.Format(Extensions.Translate("card_month_description"), arrayInt[1], arrayInt[0]);
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    public void SetButtonState()
    {
        if (_btnRecive == null || _btnBuy == null)
        {
            return;
        }
        _btnRecive.gameObject.SetActive(false);
        _btnBuy.gameObject.SetActive(false);
        _tranNoHaveCards.gameObject.SetActive(false);
        _tranHaveCards.gameObject.SetActive(false);
        _monthCardState = GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.MonthCardState;
        switch (_monthCardState)
        {
            case MonthCardState.NotHave:
                _btnBuy.gameObject.SetActive(true);
                // Turns the effect object off and on so it passes through a disable and enable
                // cycle. Playback itself is delayed by 0.02 seconds through the base controller's
                // timer.
                _effectOnButton.gameObject.SetActive(false);
                _effectOnButton.gameObject.SetActive(true);
                GameSystem.Instance.GameBaseController.WaitCallBack(0.02f, () =>
                {
                    _effectOnButton.PlayHighQuality();
                    
                });
                break;
            case MonthCardState.NotRecive:
                _btnRecive.transform.Find("Label").GetComponent<UILabel>().text = Extensions.Translate("Label-LingQu");
                _btnRecive.transform.Find("Background").GetComponent<UISprite>().spriteName = "Button-GoumaiAndLingqu";
                _btnRecive.enabled = true;
                // The off-then-on toggle makes the claim button go through an enable cycle even if
                // it was already visible.
                _btnRecive.gameObject.SetActive(false);
                _btnRecive.gameObject.SetActive(true);
                break;
            case MonthCardState.AlreadyRecive:
                _btnRecive.transform.Find("Label").GetComponent<UILabel>().text = Extensions.Translate("AlreadyGet");
                _btnRecive.transform.Find("Background").GetComponent<UISprite>().spriteName = "Button-Yilingqu";
                _btnRecive.enabled = false;
                _btnRecive.gameObject.SetActive(true);
                break;
        }
    }

    private void SetMonthCardState()
    {
        if (_tranHaveCards == null || _tranNoHaveCards == null)
        {
            return;
        }
        // Stores the remaining days and the state on the controller, then shows exactly one of the
        // two panels.
        _iRemainGetRewardDayNum = GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.MonthCardRemainDay;
        _monthCardState = GameSystem.Instance.PlayerInfo.PlayerMonthCardInfo.MonthCardState;

        _tranNoHaveCards.gameObject.SetActive(false);
        _tranHaveCards.gameObject.SetActive(false);

        if (_monthCardState != MonthCardState.NotHave)
        {
            _tranHaveCards.gameObject.SetActive(true);
            // Splits the remaining days into two digit sprites whose names are the digits
            // themselves. For example, 27 gives "7" for the ones digit and "2" for the tens digit.
            // Only values from 0 to 99 map to one sprite each.
            int geWei = _iRemainGetRewardDayNum % 10;
            int shiWei = _iRemainGetRewardDayNum / 10;
            _spDayNumberGeWei.spriteName = geWei.ToString();
            _spDayNumberShiWei.spriteName = shiWei.ToString();
        }
        else
        {
            _tranNoHaveCards.gameObject.SetActive(true);
        }
    }

    private void InitMonthCardsRewards()
    {
        string gameParamStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("month_card_per_day_reward");
        string[] gameParamsArray = gameParamStr.Split('|');

        int length = gameParamsArray.Length;
        // Clears the grid first so that repeated visits do not stack duplicate tiles.
        Extensions.ClearChilddren(_transRewardsGrid);
        //reward items
        var itemTempate = Extensions.GetGameParam(this, "MonthCardItem") as GameObject;
        for (int i = 0; i < length; i++)
        {
            string[] itemData = gameParamsArray[i].Split(',');
            // Each clone is parented under the grid with its position and scale reset. The data is
            // assigned before Init, because Init reads it.
            GameObject rewardItemObj = (GameObject)GameObject.Instantiate(itemTempate);
            rewardItemObj.transform.parent = _transRewardsGrid.transform;
            rewardItemObj.transform.localPosition = Vector3.zero;
            rewardItemObj.transform.localScale = Vector3.one;

            var rewardItemScript = rewardItemObj.AddComponent<MonthCardRewardItem>();

            rewardItemScript.itemData = SetRewardItemData(new MonthCardRewardItemData(), itemData);

            rewardItemScript.Init();
        }
        // Reposition is deferred to the end of the frame so the grid lays out the newly added
        // children.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            _transRewardsGrid.Reposition();
        });
    }

    /// <summary>
    /// SetRewardItemData
    /// </summary>
    private MonthCardRewardItemData SetRewardItemData(MonthCardRewardItemData item, string[] itemData)
    {
        // The type field is parsed as an int, narrowed to byte and cast to FighterPropsType. Only
        // Honor and Diamond get a sprite and a translated name. Any other type keeps empty strings
        // but still gets its number.
        FighterPropsType rewardType = (FighterPropsType)((byte)int.Parse(itemData[0]));
        int rewardNum = int.Parse(itemData[1]);

        string spriteName = string.Empty;
        string rewardItemName = string.Empty;
        switch (rewardType)
        {
            case FighterPropsType.Honor:
                spriteName = "IconRongyuBig";
                rewardItemName = Extensions.Translate("lbl_Honor");
                break;
            case FighterPropsType.Diamond:
                spriteName = "IconDrillBig";
                rewardItemName = Extensions.Translate("Label_Diamond");
                break;
        }

        item.spriteName = spriteName;
        item.rewardItemName = rewardItemName;
        item.rewardItemNum = rewardNum;
        return item;
    }

    private void SetVipPrivilege()
    {
        // Always describes the VIP template whose id is 2, whatever the player's own VIP level is.
        int vipid = 2;
        t_vip_templete vipPrivilege = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.id == vipid);

        _lblPrivilegeInfo.text = getVipDescription(Extensions.Translate(vipPrivilege.tequan_discription), vipPrivilege);
    }

    /// <summary>
    /// Replaces each placeholder that appears in the translated text. Exp and money rates are
    /// divided by 100 and suffixed with "%". Oil purchase times are inserted as is.
    /// </summary>
    private string getVipDescription(string vipDescription, t_vip_templete vipTemplete)
    {
        if (vipDescription.Contains("#exp_rate#"))
        {
            vipDescription = vipDescription.Replace("#exp_rate#", vipTemplete.exp_rate / 100 + "%");
        }

        if (vipDescription.Contains("#money_rate#"))
        {
            vipDescription = vipDescription.Replace("#money_rate#", vipTemplete.money_rate / 100 + "%");
        }

        if (vipDescription.Contains("#buy_oil_times#"))
        {
            vipDescription = vipDescription.Replace("#buy_oil_times#", vipTemplete.buy_oil_times.ToString());

        }

        if (vipDescription.Contains("#max_oil#"))
        {
            // The max oil shown is the "max_oil" game parameter plus the max_oil of the first VIP
            // template whose type equals this template's type.
            int originalMaxOil = GameSystem.Instance.ResourseManager.GetGameParamIntValue("max_oil");
            originalMaxOil += GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == vipTemplete.type).max_oil;
            vipDescription = vipDescription.Replace("#max_oil#", originalMaxOil.ToString());

        }
        return vipDescription;
    }


    /// <summary>
    /// If the shop templates have not been loaded yet, this requests them and stops. The purchase
    /// continues in OnGetShopItemList once the response arrives.
    /// </summary>
    private void BuyMonthCard()
    {
        if (GameSystem.Instance.ResourseManager.ShopItemTemplateList == null)
        {
            GameSystem.Instance.NetworkProxy.GetShopTemplateList();
        }
        else
        {
            beginBuyMonthCard();
        }

    }

    /// <summary>
    /// Called when [get shop item list].由处理的商店模板返回时调用
    /// </summary>
    public void OnGetShopItemList()
    {
        beginBuyMonthCard();
    }

    private void beginBuyMonthCard()
    {
        // Uses the first shop item whose goods_type equals the MonthCard tab value and passes its
        // id and price to the external purchase caller. If there is no such item, it only logs an
        // error.
        ShopItemTemplate shopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(p => p.goods_type == (int)ShopTabType.MonthCard);
        if (shopItem != null)
        {
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnUserBuyInShopPage(shopItem.id, shopItem.goods_price);
        }
        else
        {
            Logger.LogError("不存在月卡这个商店道具！！！！ 商品goods_type：" + ShopTabType.MonthCard);
        }
    }

    /// <summary>
    /// Only sends the claim request; the window's state is refreshed elsewhere through
    /// UpdateMonthCardWindow.
    /// </summary>
    public void GetMonthCardRewards()
    {
        GameSystem.Instance.NetworkProxy.GetMonthCardReward();
    }
}
