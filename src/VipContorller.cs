/*
 * Runs the VIP lobby screen: icons for the player's current and next VIP level, progress of
 * VipScore toward the next level's need_score, a tips text filled from game parameters, and a
 * pager that steps through each level's privilege text. OnInitMenu calls initUI to find the
 * widgets and wire the buttons. OnNavigatedTo then either passes a back step from the shop
 * straight on, or refreshes the data with initData and starts the pager one level above the
 * player's own. The pager position lives in _currentShowVipPrivilege, and vipPrivilege clamps it
 * at the highest level and hides the arrows at the ends. Each template is matched to a VIP level
 * by its type field.
 */
using System;
using System.Linq;
using Net.Model;
using UnityEngine;

public class VipContorller : LobbyMenuBase
{
    private UIButton _btnClose;
    private UISprite _currentVipLevelIcon;
    private UISprite _nextVipLevelIcon;
    private UILabel _titileDescription;
    private UIProgressBar _scoreProgressBar;
    private UILabel _lblProgressBar;
    private UILabel _vipScoreDescription;
    private UIButton _btnRecharge;
    private UISprite _vipPrivilegeIcon;
    private UILabel _showPreviousVipPrivilege;
    private UIButton _btnShowPreviousVipPrivilege;
    private UILabel _privilegeDescription;
    private UILabel _showNextVipPrivilege;
    private UIButton _btnShowNextVipPrivilege;
    private UILabel _tips;
    private int _currentShowVipPrivilege;


    /// <summary>
    /// Reads the template table from the shared resource data on every access. Each entry's type
    /// field is the VIP level it describes.
    /// </summary>
    private t_vip_templete[] ListVipTemplete
    {
        get
        {
            return GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List;
        }
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // When the user comes back from the shop window (which the recharge button opens), this
        // screen goes back once more instead of redrawing itself.
        if (navigateFromArgs.IsGoBack && navigateFromArgs.UILobbyMenu == GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        }
        else
        {
            initData();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
            // The pager starts one above the player's level. For example, a VIP 3 player first
            // sees the VIP 4 privileges.
            _currentShowVipPrivilege = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1;
            vipPrivilege();
        }
    }

    /// <summary>
    /// initUI fills the widget fields that initData and vipPrivilege use, so it must have run
    /// before OnNavigatedTo reaches those methods.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        initUI();
    }

    /// <summary>
    /// 初始化相关UI
    /// </summary>
    public void initUI()
    {
        // Widget paths are fixed relative to this object. If a node is renamed, Find returns null
        // and the chained GetComponent call throws.
        _btnClose = transform.Find("Window/Close").GetComponent<UIButton>();
        _currentVipLevelIcon = transform.Find("Window/MyVip/SpriteVIPIcon").GetComponent<UISprite>();
        _nextVipLevelIcon = transform.Find("Window/MyVip/SpriteNextLevelVIPIcon").GetComponent<UISprite>();
        _titileDescription = transform.Find("Window/MyVip/LabelDesUp").GetComponent<UILabel>();
        _scoreProgressBar = transform.Find("Window/MyVip/ProgressVip").GetComponent<UIProgressBar>();
        _lblProgressBar = _scoreProgressBar.transform.Find("LabelAmount").GetComponent<UILabel>();
        _vipScoreDescription = transform.Find("Window/MyVip/LabelDesDown").GetComponent<UILabel>();
        _btnRecharge = transform.Find("Window/MyVip/BtnBuy").GetComponent<UIButton>();
        _vipPrivilegeIcon = transform.Find("Window/VipDes/SpriteVIPIcon").GetComponent<UISprite>();
        _showPreviousVipPrivilege = transform.Find("Window/VipDes/LabelUp").GetComponent<UILabel>();
        _btnShowPreviousVipPrivilege = transform.Find("Window/VipDes/BtnUp").GetComponent<UIButton>();
        _privilegeDescription = transform.Find("Window/VipDes/LabelContent").GetComponent<UILabel>();
        _showNextVipPrivilege = transform.Find("Window/VipDes/LabelDown").GetComponent<UILabel>();
        _btnShowNextVipPrivilege = transform.Find("Window/VipDes/BtnDown").GetComponent<UIButton>();
        _tips = transform.Find("Window/VipDes/LabelTips").GetComponent<UILabel>();

        // Both labels start hidden. initData turns them on only when it has text for them.
        _titileDescription.gameObject.SetActive(false);
        _vipScoreDescription.gameObject.SetActive(false);

        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnRecharge.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnShowPreviousVipPrivilege.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnShowNextVipPrivilege.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // Close first restores the shared back button that OnNavigatedTo hid, then navigates back.
        EventDelegate.Set(_btnClose.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });
        // Opens the shop on its diamond tab. Coming back from the shop takes the go-back branch in
        // OnNavigatedTo.
        EventDelegate.Set(_btnRecharge.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.TabType = ShopTabType.Diamond;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.NavigateTo();
        });
        // EventDelegate.Set replaces the button's handler list instead of appending to it, so each
        // button keeps a single handler.
        EventDelegate.Set(_btnShowPreviousVipPrivilege.onClick, showPreviousVipDescription);
        EventDelegate.Set(_btnShowNextVipPrivilege.onClick, showNextVipDescription);
    }

    private void initData()
    {
        // Sprite names are "VIP" followed by the level number. For example, level 3 uses "VIP3"
        // here and "VIP4" for the next icon.
        _currentVipLevelIcon.spriteName = "VIP" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;
        // At level 10 or above there is no next icon, so it is hidden.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel < 10)
        {
            _nextVipLevelIcon.spriteName = "VIP" + (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
        }
        else
        {
            _nextVipLevelIcon.gameObject.SetActive(false);
        }
        // Finds the templates whose type equals the player's level and the level after it. A null
        // next template is how the top level is recognised below.
        t_vip_templete vipTemplateOfThisLevel = ListVipTemplete.Find(p=>p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel);
        t_vip_templete vipTemplateOfNextLevel = ListVipTemplete.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
        
        _titileDescription.gameObject.SetActive(true);
        _titileDescription.text = vipTemplateOfThisLevel.title_discription.Translate();

        //是否是VIP最高级
        if (vipTemplateOfNextLevel != null)
        {
            _vipScoreDescription.gameObject.SetActive(true);
            // The two format arguments are the score still needed and the next level number. For
            // example, need_score 500 with VipScore 320 gives 180 toward VIP level+1.
            _vipScoreDescription.text = string.Format("VIP_Score_Description".Translate(), vipTemplateOfNextLevel.need_score - GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VipScore,
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
            // Multiplying by 1f forces float division. With 320 and 500 the bar gets 0.64 and the
            // label reads "320/500".
            _scoreProgressBar.value = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VipScore * 1f /
                                      vipTemplateOfNextLevel.need_score;
            _lblProgressBar.text = string.Format("{0}/{1}", GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VipScore, vipTemplateOfNextLevel.need_score);
        }
        else
        {
            // At the top level the title is hidden again, the bar is shown full, and the progress
            // and score texts are cleared.
            _titileDescription.gameObject.SetActive(false);
            _titileDescription.text = string.Empty;
            _scoreProgressBar.value = 1;
            _lblProgressBar.text = string.Empty;

            _vipScoreDescription.gameObject.SetActive(false);
            _vipScoreDescription.text = string.Empty;
        }
        // Turns literal "/n" sequences in the translated text into real newlines. The three game
        // parameters then fill placeholders {0}, {1} and {2} in that order.
        string tips = "Vip_Tips".Translate().Replace("/n", "\n").Replace("\n", "\n");
        _tips.text = string.Format(tips, GameSystem.Instance.ResourseManager.GetGameParamIntValue("vip_money_score"),
            GameSystem.Instance.ResourseManager.GetGameParamIntValue("vip_day_score"),
            GameSystem.Instance.ResourseManager.GetGameParamIntValue("vip_mvp_score"));
    }

    /// <summary>
    /// 显示各个VIP的特权
    /// </summary>
    private void vipPrivilege()
    {
        // There are three cases. At level 1 or below, the previous arrow is hidden. At or above
        // the highest template type, the next arrow is hidden and the page is clamped. In between,
        // both arrows show.
        if (_currentShowVipPrivilege <= 1)
        {
            _btnShowPreviousVipPrivilege.gameObject.SetActive(false);
            _showPreviousVipPrivilege.gameObject.SetActive(false);
            _btnShowNextVipPrivilege.gameObject.SetActive(true);
            _showNextVipPrivilege.gameObject.SetActive(true);
        }
        else if (_currentShowVipPrivilege >=
                 ListVipTemplete.OrderByCustom(
                     new Func<t_vip_templete, t_vip_templete, int>((x, y) => y.type.CompareTo(x.type))).ToList()[0].type)
        {
            // Reached when the page is at or past the highest type found by sorting the templates
            // by type, descending, and taking the first.
            _btnShowPreviousVipPrivilege.gameObject.SetActive(true);
            _showPreviousVipPrivilege.gameObject.SetActive(true);
            _btnShowNextVipPrivilege.gameObject.SetActive(false);
            _showNextVipPrivilege.gameObject.SetActive(false);
            // Clamps the page back to the highest type. For example, with types up to 10, stepping
            // to 11 shows 10 again.
            _currentShowVipPrivilege =
                ListVipTemplete.OrderByCustom(new Func<t_vip_templete, t_vip_templete, int>((x, y) => y.type.CompareTo(x.type))).ToList()[0].type;
        }
        else
        {
            _btnShowPreviousVipPrivilege.gameObject.SetActive(true);
            _showPreviousVipPrivilege.gameObject.SetActive(true);
            _btnShowNextVipPrivilege.gameObject.SetActive(true);
            _showNextVipPrivilege.gameObject.SetActive(true);
        }

        // The neighbour labels are filled even when hidden. For example, while showing level 4
        // they read "VIP3" and "VIP5".
        _vipPrivilegeIcon.spriteName = "VIP" + _currentShowVipPrivilege;
        _showPreviousVipPrivilege.text = string.Format("VIP{0}", (_currentShowVipPrivilege - 1));
        _showNextVipPrivilege.text = string.Format("VIP{0}", (_currentShowVipPrivilege + 1));
        // If no template has this type, the privilege text keeps whatever it showed before.
        t_vip_templete vipTemplate = ListVipTemplete.Find(p=>p.type == _currentShowVipPrivilege);
        if (vipTemplate != null)
        {
            _privilegeDescription.text = getVipDescription(vipTemplate.tequan_discription.Translate(), vipTemplate);
        }
    }

    /// <summary>
    /// Fills the #...# placeholders in the translated privilege text from the template. The rates
    /// are divided by 100 and followed by "%", so a stored 1500 becomes "15%".
    /// </summary>
    private string getVipDescription(string vipDescription,t_vip_templete vipTemplete)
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
            // The shown oil cap is the global max_oil parameter plus this level's max_oil. For
            // example, 100 plus 20 shows "120".
            int otherAddMaxOil = GameSystem.Instance.ResourseManager.GetGameParamIntValue("max_oil");
            otherAddMaxOil +=(GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(
                   p => p.type ==  vipTemplete.type)).max_oil;
            vipDescription = vipDescription.Replace("#max_oil#", otherAddMaxOil.ToString());
        }
        return vipDescription;
    }
    private void showPreviousVipDescription()
    {
        // Steps the page down and redraws. vipPrivilege hides the previous arrow once the page
        // reaches 1.
        _currentShowVipPrivilege--;
        vipPrivilege();
    }

    private void showNextVipDescription()
    {
        // Steps the page up and redraws. vipPrivilege clamps the page at the highest template
        // type.
        _currentShowVipPrivilege++;
        vipPrivilege();
    }

}
