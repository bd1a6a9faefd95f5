using System;
using UnityEngine;

/// <summary>
/// The prop window's "equip this skill prop?" tip ("SkillPropEquipTipWindow"), shown after buying
/// a skill prop of the current tank that is not equipped yet. Equip puts it in the skill slot; the
/// tip closes when the server confirms (OnReceiveSkillEquipedComplete) or on close.
/// </summary>
public class SkillPropEquipTipsController : MonoBehaviour
{
    /// <summary>
    /// Run once by the prop window when the next equip reply arrives.
    /// </summary>
    public Action OnReceiveSkillEquipedComplete;

    private UISprite _spritePropIcon;
    private UILabel _lblPropName;
    private UILabel _lblPropDes;
    private UIButton _btnEquip;
    private UIButton _btnClose;
    private IProp _curProp;

    public void Init()
    {
        _spritePropIcon = transform.Find("Window/SpritePropIcon").GetComponent<UISprite>();
        _lblPropName = transform.Find("Window/LabelPropName").GetComponent<UILabel>();
        _lblPropDes = transform.Find("Window/LabelPropDes").GetComponent<UILabel>();
        _btnEquip = transform.Find("Window/BtnEquip").GetComponent<UIButton>();
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();

        _btnEquip.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnEquip.onClick, equipSkillProp);
        EventDelegate.Set(_btnClose.onClick, closeTip);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the tip for the skill prop.
    /// </summary>
    public void showEquipSkillPropTip(IProp prop)
    {
        _curProp = prop;
        _spritePropIcon.spriteName = prop.PropIcon;
        _lblPropName.text = prop.GetPropTemplete().name.Translate();
        _lblPropDes.text = prop.GetPropShortDes();
        gameObject.SetActive(true);
    }

    private void equipSkillProp()
    {
        if (_curProp != null)
        {
            // The tip stays up (under the loading overlay) until the server has answered.
            OnReceiveSkillEquipedComplete = closeTip;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.SendPropEquipment(_curProp.PropID, (byte)PropPositionType.SkillPropction);
        }
    }

    private void closeTip()
    {
        _curProp = null;
        gameObject.SetActive(false);
    }
}
