/*
 * Shows one tech slot on the start menu and opens the tech window when it is clicked. InitUI must
 * run first. It finds the widgets under the ToggleButton child and hooks the click.
 * UpdateTechCellInfo then uses those widgets to show the slot's state, read from the player's
 * TechDataInfo for TechItemType.
 */
using UnityEngine;
using Net.Model;

public class StartMenuTechCellItemInfo : MonoBehaviour 
{
    /// <summary>
    /// Selects the tech line this slot shows; every lookup in UpdateTechCellInfo is keyed on it.
    /// </summary>
    public TechItemType TechItemType;

    private UISprite _spriteTechImage;
    private UIButton _btnTech;
    private UILabel _lblTechLevel;
    private UISprite _spriteJiaHao;

    public void InitUI()
    {
        _btnTech = transform.Find("ToggleButton").GetComponent<UIButton>();
        _spriteTechImage = _btnTech.transform.Find("kejiIcon").GetComponent<UISprite>();
        _lblTechLevel = _btnTech.transform.Find("LevelLabel").GetComponent<UILabel>();
        _spriteJiaHao = _btnTech.transform.Find("AddIcon").GetComponent<UISprite>();
        EventDelegate.Add(_btnTech.onClick, gotoTechWindow);
        _btnTech.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }

    void gotoTechWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.NavigateTo();
    }

    public void UpdateTechCellInfo()
    {
        // The level label is hidden first and turned back on only for an equipped tech, so the
        // locked and empty states never show a stale level.
        _lblTechLevel.gameObject.SetActive(false);
        var isLock = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechCellLock(TechItemType);
        if (isLock)
        {
            _spriteTechImage.gameObject.SetActive(true);
            _spriteJiaHao.gameObject.SetActive(false);
            _spriteTechImage.spriteName = "IconSuo";
        }
        else
        {
            var equipTechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechID(TechItemType);
            // An ID of 0 means the slot is unlocked but nothing is equipped, so the add icon is
            // shown instead of a picture.
            if (equipTechID == 0)
            {
                _spriteTechImage.gameObject.SetActive(false);
                _spriteJiaHao.gameObject.SetActive(true);
            }
            else
            {
                _spriteJiaHao.gameObject.SetActive(false);

                var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == equipTechID);
                _spriteTechImage.gameObject.SetActive(true);
                _spriteTechImage.spriteName = techTemplate.thumbnail_res_id;
                // For example, a template with skin_level 3 shows "LV 3".
                _lblTechLevel.text = string.Format("LV {0}", techTemplate.skin_level);
                _lblTechLevel.gameObject.SetActive(true);
            }
        }
    }
}
