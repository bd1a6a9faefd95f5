/*
 * Drives the legion creation form. Init caches the child widgets and wires the buttons once.
 * OnNavigatedTo resets the form and enables the create button only when the player meets the level
 * requirement, each time the menu is shown. The create button runs validate, compares the
 * CreateLegionCost game parameter with the player's diamonds, asks for confirmation, and then
 * sends the request through the network proxy under a loading state. OnCreateLegionComplate ends
 * that loading state and, on success, moves to the player's own legion detail.
 * InputDialogController is a separate small dialog that shows a text value and a diamond cost and
 * reports to one stored callback.
 */
using UnityEngine;
using System;
using Net.Model;
using System.Text.RegularExpressions;

/// <summary>
/// 创建军团的界面。
/// </summary>
public class CreateLegionController : LobbyMenuBase 
{
    private UIButton _btnCreateLegion;
    private UIButton _btnPickLegionIcon;
    private UIInput _inputLegionName;
    private UIButton _btnPreLegionJoinMode;
    private UIButton _btnNextLegionJoinMode;
    private UISprite _spriteLegionIcon;
    private UILabel _lblLegionJoinMode;
    private UILabel _lblValidateInfo;

    private InputDialogController _inputDialogController;
    /// <summary>
    /// Written only through the LegionJoinMode property, so the mode label stays in step with this
    /// value.
    /// </summary>
    private LegionJoinMode _legionJoinMode;

    /// <summary>
    /// Must run once before the menu is used, because every other method reads the widgets cached
    /// here. The form starts hidden. EventDelegate.Set replaces any earlier click handler, so
    /// calling this again still leaves one handler per button.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
        _btnCreateLegion = transform.Find("BtnCreate/Fg").GetComponent<UIButton>();
        _btnPickLegionIcon = transform.Find("Grid/LegionLogo/BtnBrownLegionIcon").GetComponent<UIButton>();
        _inputLegionName = transform.Find("Grid/LegionName/InputLegionName").GetComponent<UIInput>();
        _btnPreLegionJoinMode = transform.Find("Grid/LegionType/BtnLeft").GetComponent<UIButton>();
        _btnNextLegionJoinMode = transform.Find("Grid/LegionType/BtnRight").GetComponent<UIButton>();
        _spriteLegionIcon = transform.Find("Grid/LegionLogo/Icon").GetComponent<UISprite>();
        _lblLegionJoinMode = transform.Find("Grid/LegionType/LabelTypeName").GetComponent<UILabel>();
        _lblValidateInfo = transform.Find("LabelCreateCondition").GetComponent<UILabel>();
        _lblValidateInfo.gameObject.SetActive(false);

        // The name-edit dialog component is created on the EditName child and initialised here,
        // which also hides that child.
        _inputDialogController = transform.Find("EditName").gameObject.AddComponent<InputDialogController>();
        _inputDialogController.Init();
        
        _btnCreateLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPickLegionIcon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnPreLegionJoinMode.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnNextLegionJoinMode.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        EventDelegate.Set(_btnCreateLegion.onClick, createLegion);
        EventDelegate.Set(_btnPickLegionIcon.onClick, beginPickLegionIcon);
        EventDelegate.Set(_btnPreLegionJoinMode.onClick, selectNextLegionJoinMode);
        EventDelegate.Set(_btnNextLegionJoinMode.onClick, selectPreviousLegionJoinMode);
        
    }

    public LegionJoinMode LegionJoinMode
    {
        get
        {
            return _legionJoinMode;
        }
        // The arrow handlers and OnNavigatedTo are the only writers. Each assignment also rewrites
        // the label text from the common service.
        private set
        {
            _legionJoinMode = value;
            _lblLegionJoinMode.text = GameSystem.Instance.CommonService.GetLegionJoinModeText(value);
        }
    }

    /// <summary>
    /// On click, the steps run in this order: validate, parse the cost, compare it with the
    /// player's diamonds, then open either the confirm dialog or the shop. int.Parse throws if the
    /// CreateLegionCost parameter is not a plain integer.
    /// </summary>
    private void createLegion()
    {
        if (validate())
        {
            string cost = GameSystem.Instance.ResourseManager.GetGameParamStringValue("CreateLegionCost");
            //金钱是否充足
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, int.Parse(cost)))
            {
                // The cost string fills the translated confirmation text. It is the same value
                // that OnNavigatedTo shows on the button.
                string message = string.Format(Extensions.Translate("CreateLegionTips"),cost);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogByDiamondBuy(message, () =>
                    {
                        // Runs only after the player confirms, and OnCreateLegionComplate is the
                        // method here that ends this loading state. The name is trimmed and then
                        // stripped of inner line breaks: a typed " Iron", line break, "Wolf " is
                        // sent as "IronWolf".
                        WaitLoadingTask.BeginLoading(true);
                        GameSystem.Instance.NetworkProxy.CreateLegion(Regex.Replace(_inputLegionName.value.Trim(), "[\\n\\r]", string.Empty), LegionJoinMode, _spriteLegionIcon.spriteName);
                    });
            }
            else
            {
                // With too few diamonds nothing is sent, and the diamond shop dialog opens
                // instead.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond);
            }
        }
    }

    /// <summary>
    /// Resets the whole form on every visit, so a name or icon left from an earlier visit is
    /// dropped. The form gets an empty name, the default icon, NeedVerify mode, and fresh cost and
    /// level-requirement text.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        _inputLegionName.value = string.Empty;
        _spriteLegionIcon.spriteName = GameSystem.Instance.ResourseManager.GetGameParamStringValue("LegionDefaultIcon");
        LegionJoinMode = LegionJoinMode.NeedVerify;
        UILabel _lblCost = _btnCreateLegion.transform.Find("LabelMoney").GetComponent<UILabel>();
        _lblCost.text = GameSystem.Instance.ResourseManager.GetGameParamStringValue("CreateLegionCost");

        _lblValidateInfo.text = string.Format(Extensions.Translate("Message12"),GameSystem.Instance.ResourseManager.GetGameParamStringValue("legion__need_level"));

        // For example, with legion__need_level 10, a level 9 player sees the requirement message
        // and a disabled create button. At level 10 the message hides and the button is enabled.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level < GameSystem.Instance.ResourseManager.GetGameParamIntValue("legion__need_level"))
        {
            _lblValidateInfo.gameObject.SetActive(true);
            _btnCreateLegion.isEnabled = false;
        }
        else
        {
            _lblValidateInfo.gameObject.SetActive(false);
            _btnCreateLegion.isEnabled = true;
        }

        // Paired with HideLegionBg in OnNavigatedFrom, so the background shows only while this
        // menu is current.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.ShowLegionBg();

        base.OnNavigatedTo(navigateFromArgs);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.HideLegionBg();
        base.OnNavigatedFrom(navigateToArgs);
    }

    /// <summary>
    /// Ends the loading state whatever the result. On failure the form stays as the player left it,
    /// so they can retry without entering anything again.
    /// </summary>
    public void OnCreateLegionComplate(bool isSuccess)
    {
        WaitLoadingTask.EndLoading();
        if (isSuccess)
        {
            NavigateTo(GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController);
        }
    }

    /// <summary>
    /// Hands the current icon to the picker. The callback changes the sprite only when the picker
    /// reports success, so a cancelled pick keeps the old icon.
    /// </summary>
    private void beginPickLegionIcon()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionIconWindowController.PickLegionIcon(_spriteLegionIcon.spriteName, (icon, isSuc) =>
        {
            if (isSuc)
            {
                _spriteLegionIcon.spriteName = icon;
            }
        });
    }

    /// <summary>
    /// Only a null or empty name fails. In that case the player sees the Message13 dialog, and
    /// createLegion stops before any cost check.
    /// </summary>
    private bool validate()
    {
        bool valid = true;
        if (valid && string.IsNullOrEmpty(_inputLegionName.value))
        {
            valid = false;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(Extensions.Translate("Message13"), DialogButtons.OK, null);
        }
        return valid;
    }

    /// <summary>
    /// Cycles NeedVerify to All, All to Forbidden, and Forbidden back to NeedVerify. None and
    /// unlisted values stay as they are, but assigning through the property still refreshes the
    /// label.
    /// </summary>
    private void selectNextLegionJoinMode()
    {
        LegionJoinMode targetLegionJoinMode = LegionJoinMode;
        switch (targetLegionJoinMode)
        {
            case LegionJoinMode.None:
                break;
            case LegionJoinMode.All:
                targetLegionJoinMode = LegionJoinMode.Forbidden;
                break;
            case LegionJoinMode.NeedVerify:
                targetLegionJoinMode = LegionJoinMode.All;
                break;
            case LegionJoinMode.Forbidden:
                targetLegionJoinMode = LegionJoinMode.NeedVerify;
                break;
            default:
                break;
        }
        LegionJoinMode = targetLegionJoinMode;
    }

    /// <summary>
    /// Runs the same cycle backwards: NeedVerify to Forbidden, Forbidden to All, and All to
    /// NeedVerify.
    /// </summary>
    private void selectPreviousLegionJoinMode()
    {
        LegionJoinMode targetLegionJoinMode = LegionJoinMode;
        switch (targetLegionJoinMode)
        {
            case LegionJoinMode.None:
                break;
            case LegionJoinMode.All:
                targetLegionJoinMode = LegionJoinMode.NeedVerify;
                break;
            case LegionJoinMode.NeedVerify:
                targetLegionJoinMode = LegionJoinMode.Forbidden;
                break;
            case LegionJoinMode.Forbidden:
                targetLegionJoinMode = LegionJoinMode.All;
                break;
            default:
                break;
        }
        LegionJoinMode = targetLegionJoinMode;
    }
}


/// <summary>
/// Small dialog that holds one text value and a diamond cost and passes its result to the caller's
/// callback.
/// </summary>
public class InputDialogController : MonoBehaviour
{
    private UIButton _btnOK;
    private UIButton _btnCancel;
    private UIInput _inputValue;
    private UISprite _spriteCostType;
    private UILabel _lblCostValue;

    /// <summary>
    /// Set by Show and invoked by both buttons, so Show must run before either button is clicked.
    /// </summary>
    private System.Action<string, bool> _onComplate;

    /// <summary>
    /// Starts hidden, with an empty input and a cost of "0"; Show fills in both later.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
        _btnOK = transform.Find("Window/BtnBuy").GetComponent<UIButton>();
        _btnCancel = transform.Find("Window/BtnCancel").GetComponent<UIButton>();
        _inputValue = transform.Find("Window/InputLegionName").GetComponent<UIInput>();
        _inputValue.value = string.Empty;
        _lblCostValue = transform.Find("Window/BtnBuy/Label").GetComponent<UILabel>();
        _lblCostValue.text = "0";
        _spriteCostType = transform.Find("Window/BtnBuy/Icon").GetComponent<UISprite>(); 
        
        EventDelegate.Set(_btnOK.onClick, onOK);
        EventDelegate.Set(_btnCancel.onClick, onCancel);

        _btnOK.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }

    /// <summary>
    /// Reports the typed text together with true. Neither button handler hides the dialog itself.
    /// </summary>
    private void onOK()
    {
        _onComplate.Execute(_inputValue.value, true);
    }

    private void onCancel()
    {
        // Cancel reports an empty string in place of the typed text.
        _onComplate.Execute(string.Empty, true);
    }

    /// <summary>
    /// Replaces any earlier callback, fills the input and the cost label, and then activates the
    /// dialog.
    /// </summary>
    public void Show(string value,int costDiamond, System.Action<string, bool> onComplate)
    {
        _inputValue.value = value;
        _lblCostValue.text = costDiamond.ToString();
        _onComplate = onComplate;
        gameObject.SetActive(true);
    }

}
