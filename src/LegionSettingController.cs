/*
 * Edits the player's own legion settings: icon, join mode and name. ShowLegionSettingWindow copies
 * the current values from the player's legion model into the widgets. Icon and join-mode changes
 * are only shown locally until the OK button sends both together through beginModifyLegionInfo.
 * Renaming is a separate flow through the EditName panel: it checks diamonds, asks for
 * confirmation, validates the name and sends it. The completion handlers write to the player's
 * legion model only when the server reports success.
 */
using UnityEngine;

public class LegionSettingController : MonoBehaviour
{
    private UIButton _btnModifyLegion;
    private UIButton _btnPickLegionIcon;

    private UIButton _btnEditLegionName;
    private UIButton _btnPreLegionJoinMode;
    private UIButton _btnNextLegionJoinMode;
    private UIButton _btnDiamondToEditName;
    private UIButton _btnCancelEditName;


    private UILabel _labelLegionName;
    private UILabel _lblLegionJoinMode;
    private UILabel _labelCostDiamond;
    private UISprite _spriteLegionIcon;

    /// <summary>
    /// Backing field; assign through the property so the label stays in step.
    /// </summary>
    private LegionJoinMode _legionJoinMode;

    public LegionJoinMode LegionJoinMode
    {
        get { return _legionJoinMode; }
        // Every assignment also refreshes the join-mode label, so Init must have run before the
        // first set.
        private set
        {
            _legionJoinMode = value;
            _lblLegionJoinMode.text = GameSystem.Instance.CommonService.GetLegionJoinModeText(value);
        }
    }

    /// <summary>
    /// Must run before ShowLegionSettingWindow, since the property setter and the display methods
    /// use the cached widgets.
    /// </summary>
    public void Init()
    {
       
        _btnModifyLegion = transform.Find("BtnOK").GetComponent<UIButton>();
        _btnPickLegionIcon = transform.Find("Grid/LegionLogo/BtnBrownLegionIcon").GetComponent<UIButton>();
        _btnEditLegionName = transform.Find("Grid/LegionName/BtnEdit").GetComponent<UIButton>();
        _btnPreLegionJoinMode = transform.Find("Grid/LegionType/BtnLeft").GetComponent<UIButton>();
        _btnNextLegionJoinMode = transform.Find("Grid/LegionType/BtnRight").GetComponent<UIButton>();
        _labelLegionName = transform.Find("Grid/LegionName/LabelLegionName").GetComponent<UILabel>();
        _lblLegionJoinMode = transform.Find("Grid/LegionType/LabelTypeName").GetComponent<UILabel>();
        _spriteLegionIcon = transform.Find("Grid/LegionLogo/Icon").GetComponent<UISprite>();

        _btnDiamondToEditName = transform.Find("EditName/Window/BtnBuy").GetComponent<UIButton>();
        _btnCancelEditName = transform.Find("EditName/Window/BtnCancel").GetComponent<UIButton>();
        _labelCostDiamond = transform.Find("EditName/Window/BtnBuy/Label").GetComponent<UILabel>();

        _btnModifyLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPickLegionIcon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnEditLegionName.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPreLegionJoinMode.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnNextLegionJoinMode.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnDiamondToEditName.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancelEditName.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);


        EventDelegate.Set(_btnModifyLegion.onClick, beginModifyLegionInfo);
        EventDelegate.Set(_btnPickLegionIcon.onClick, beginPickLegionIcon);
        EventDelegate.Set(_btnEditLegionName.onClick, beginEditLegionName);
        EventDelegate.Set(_btnPreLegionJoinMode.onClick, selectPreviousLegionJoinMode);
        EventDelegate.Set(_btnNextLegionJoinMode.onClick, selectNextLegionJoinMode);
        EventDelegate.Set(_btnDiamondToEditName.onClick, begionDiamondToEditName);
        EventDelegate.Set(_btnCancelEditName.onClick, cancelEditName);

        EventDelegate.Set(_btnPickLegionIcon.onClick, begionBrownLegionIcon);
    }

    /// <summary>
    /// Refreshes the widgets from the player's legion model, discarding any unsent icon or
    /// join-mode change.
    /// </summary>
    public void ShowLegionSettingWindow()
    {
        LegionJoinMode = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJoinMode;
        _labelLegionName.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
        _spriteLegionIcon.spriteName = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionIcon;
    }

    /// <summary>
    /// Opens the icon picker starting from the shown icon. A successful pick only changes the
    /// sprite; the icon reaches the server when the OK button calls beginModifyLegionInfo.
    /// </summary>
    private void begionBrownLegionIcon()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionIconWindowController.PickLegionIcon(_spriteLegionIcon.spriteName, (icon, isSuc) => { if (isSuc) _spriteLegionIcon.spriteName = icon; });
    }

    /// <summary>
    /// Sends the shown icon and join mode in one request, with the loading indicator on the legion
    /// detail view until OnModifyLegionInfoComplate.
    /// </summary>
    private void beginModifyLegionInfo()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.ModifyLegionIcon(_spriteLegionIcon.spriteName, LegionJoinMode);
    }

    /// <summary>
    /// The model is updated from the values in the reply, not from the widgets. On failure the
    /// widgets still show the unsent values until ShowLegionSettingWindow runs again.
    /// </summary>
    public void OnModifyLegionInfoComplate(bool isSuc, string legionIcon, LegionJoinMode legionJoinMode)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.WaitLoadingTask.EndLoading();
        if (isSuc)
        {
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionIcon = legionIcon;
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJoinMode = legionJoinMode;
        }
    }

    private void beginPickLegionIcon()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionIconWindowController.PickLegionIcon(_spriteLegionIcon.spriteName, (icon, isSuc) => { if (isSuc) { _spriteLegionIcon.spriteName = icon; beginModifyLegionInfo(); } });
    }

    /// <summary>
    /// Opens the rename panel and shows the cost from the army_change_name parameter as text.
    /// </summary>
    private void beginEditLegionName()
    {
        transform.Find("EditName").gameObject.SetActive(true);
        _labelCostDiamond.text = GameSystem.Instance.ResourseManager.GetGameParamStringValue("army_change_name");
    }

    private void cancelEditName()
    {
        transform.Find("EditName").gameObject.SetActive(false);
    }

    /// <summary>
    /// The name is read from the input's label when the buy button is clicked, so edits made while
    /// the dialog is open are not used. The same army_change_name value is parsed as an integer for
    /// the diamond check, and int.Parse throws if it is not a whole number. With too few diamonds
    /// the shop dialog is offered instead, and its callback switches the detail view to the
    /// management tab.
    /// </summary>
    private void begionDiamondToEditName()
    {
        string legionName = transform.Find("EditName/Window/InputLegionName/LabelLegionName").GetComponent<UILabel>().text;
        string costValue = GameSystem.Instance.ResourseManager.GetGameParamStringValue("army_change_name");
        string _costMessage = string.Format("Message25".Translate(), costValue);
        
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, int.Parse(costValue)))
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogByDiamondBuy(_costMessage, () => 
            {
                submitEditLegionName(legionName);
            
            });
        }
        else
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, () =>
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.CurLegionInfoTab = LegionInfoType.LegionManageInfo;
            });
        }
    }

    /// <summary>
    /// Validates in order and reports only the first error: an empty name gives EditNameError1, and
    /// a name equal to the current legion name gives EditNameError2. Only a name that passes both
    /// checks is sent to the server.
    /// </summary>
    private void submitEditLegionName(string legionName)
    {
        string v = string.Empty;
        if (string.IsNullOrEmpty(v) && string.IsNullOrEmpty(legionName))
        {
            v = "EditNameError1".Translate();
        }

        if (string.IsNullOrEmpty(v) && legionName == GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName)
        {
            v = "EditNameError2".Translate();
        }

        if (!string.IsNullOrEmpty(v))
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(v, DialogButtons.OK);
            return;
        }
        GameSystem.Instance.NetworkProxy.ModifyLegionName(legionName);
    }

    /// <summary>
    /// On failure the rename panel stays open with the entered text so the player can retry.
    /// </summary>
    public void OnModifyLegionNameComplate(bool isSuccess, string legionName)
    {
        if (isSuccess)
        {
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName = legionName;
            _labelLegionName.text = GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName;
            transform.Find("EditName").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cycles All to Forbidden to NeedVerify and back to All; None and any other value stay
    /// unchanged. The new mode is only shown until the OK button sends it.
    /// </summary>
    private void selectNextLegionJoinMode()
    {
        LegionJoinMode v = LegionJoinMode;
        switch (v)
        {
            case LegionJoinMode.None:
                break;
            case LegionJoinMode.All:
                v = LegionJoinMode.Forbidden;
                break;
            case LegionJoinMode.NeedVerify:
                v = LegionJoinMode.All;
                break;
            case LegionJoinMode.Forbidden:
                v = LegionJoinMode.NeedVerify;
                break;
            default:
                break;
        }
        LegionJoinMode = v;
    }

    /// <summary>
    /// Cycles the opposite way, All to NeedVerify to Forbidden and back to All, so it undoes
    /// selectNextLegionJoinMode; None and other values stay unchanged.
    /// </summary>
    private void selectPreviousLegionJoinMode()
    {
        LegionJoinMode v = LegionJoinMode;
        switch (v)
        {
            case LegionJoinMode.None:
                break;
            case LegionJoinMode.All:
                v = LegionJoinMode.NeedVerify;
                break;
            case LegionJoinMode.NeedVerify:
                v = LegionJoinMode.Forbidden;
                break;
            case LegionJoinMode.Forbidden:
                v = LegionJoinMode.All;
                break;
            default:
                break;
        }
        LegionJoinMode = v;
    }
}
