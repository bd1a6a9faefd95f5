/*
 * A tech slot inside the tech window that reports its selection to TechWindowController through an
 * NGUI toggle. InitUI finds the toggle and the two sprites and hooks the toggle's change event.
 * UpdateTechCellInfo then shows a lock, an add marker or the equipped tech's thumbnail, using the
 * player's TechDataInfo for TechItemType.
 */
using UnityEngine;
using Net.Model;

public class TechCellItemInfo : MonoBehaviour 
{
    public TechItemType TechItemType;

    private UIToggle _toggleTechCell;
    private bool _isLock;
    private UISprite _spriteTechImage;
    private UISprite _spriteAdd;

    public void InitUI()
    {
        _toggleTechCell = GetComponent<UIToggle>();
        _spriteTechImage = transform.Find("SpriteTechnical").GetComponent<UISprite>();
        _spriteAdd = transform.Find("SpriteNull").GetComponent<UISprite>();

        this.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        EventDelegate.Add(_toggleTechCell.onChange, onCellToggleChanged);
    }

    /// <summary>
    /// Selects this cell from code by switching its toggle on.
    /// </summary>
    public void SetIsToggle()
    {
        _toggleTechCell.value = true;
    }

    void onCellToggleChanged()
    {
        // onChange fires when the toggle turns off as well as on. Only the switch to on is
        // forwarded, passing this cell and false.
        if (_toggleTechCell.value)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.ToggleTechCell(this, false);
        }
    }

    public void UpdateTechCellInfo()
    {
        // Both sprites start hidden so that each branch turns on only the one it needs.
        _spriteAdd.gameObject.SetActive(false);
        _spriteTechImage.gameObject.SetActive(false);

        _isLock = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechCellLock(TechItemType);
        if (_isLock)
        {
            _spriteTechImage.gameObject.SetActive(true);
            _spriteTechImage.spriteName = "IconSuo";
        }
        else
        {
            var equipTechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechID(TechItemType);
            // 0 means an unlocked slot with nothing equipped, which is shown by the add sprite
            // alone.
            if (equipTechID == 0)
            {
                _spriteAdd.gameObject.SetActive(true);
            }
            else
            {
                var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == equipTechID);
                _spriteTechImage.gameObject.SetActive(true);
                _spriteTechImage.spriteName = techTemplate.thumbnail_res_id;
            }
        }
    }
}
