using UnityEngine;

/// <summary>
/// One prop of the prop window's warehouse list (a copy of the grid's "PropListItem"): icon, name,
/// short description and the count kept in the warehouse (all of an unequipped prop, the part
/// above the slot limit of an equipped one). The icon is the drag handle that equips the prop or
/// sells it to the quartermaster; a tap on it shows the prop's tip. A box has an open button.
/// </summary>
public class UICangKuPropItemInfo : MonoBehaviour
{
    public IProp PropInfo;

    public void Init()
    {
        Net.Model.t_item_templete propTemplete = PropInfo.GetPropTemplete();

        UISprite spriteIcon = transform.Find("SpritePropIcon").GetComponent<UISprite>();
        spriteIcon.spriteName = PropInfo.PropIcon;
        transform.Find("LabelName").GetComponent<UILabel>().text = propTemplete.name.Translate();
        transform.Find("LabelDes").GetComponent<UILabel>().text = PropInfo.GetPropShortDes();
        int cangKuCount = PropInfo.IsEquipped ? PropInfo.PropCount - PropInfo.MaxEquipNum : PropInfo.PropCount;
        transform.Find("LabelCount").GetComponent<UILabel>().text = string.Format("x{0}", cangKuCount);

        UIPropDragDropItem dragItem = spriteIcon.gameObject.AddComponent<UIPropDragDropItem>();
        dragItem.PropID = PropInfo.PropID;
        dragItem.initData();
        dragItem.OnClickProp = showPropTips;

        // A box is not equipped but opened, with the row's open button.
        UIButton btnOpen = transform.Find("BtnOpen").GetComponent<UIButton>();
        btnOpen.gameObject.SetActive(propTemplete.item_type == (int)PropType.PropBox);
        btnOpen.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(btnOpen.onClick, () => (PropInfo as PropBase).OnPropOpen());
    }

    private void showPropTips(GameObject propIcon)
    {
        Net.Model.t_item_templete propTemplete = PropInfo.GetPropTemplete();
        ItemTipsData tipsData = new ItemTipsData();
        tipsData.strName = propTemplete.name.Translate();
        tipsData.strDescription = PropInfo.GetPropDes();
        tipsData.ItemTipsType = PropInfo.isSkillProp() ? TipsType.Skill : TipsType.Prop;

        ItemTipsController itemTipsController = GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController;
        itemTipsController.SetVisble(true);
        itemTipsController.data = tipsData;
        itemTipsController.InitData();
        itemTipsController.SetTipsPosition(propIcon.transform);
    }
}
