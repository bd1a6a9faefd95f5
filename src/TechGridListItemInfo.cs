/*
 * Shows one grid entry in the tech window for a single period of a tech line, with its name, image
 * and a lock marker. Init stores the type and period, finds the child widgets and fills them.
 * UpdateTechGridItemInfo can be called again to refresh the entry, and a click asks
 * TechWindowController to center on it.
 */
using UnityEngine;
using Net.Model;

public class TechGridListItemInfo : MonoBehaviour 
{
    private UISprite _spriteLock;
    private UILabel _lblTechName;
    private UISprite _spriteTechImage;

    private bool _isTechLocked;
    private TechItemType _techItemType;
    /// <summary>
    /// Holds the period this entry stands for; it is used with _techItemType in every lookup.
    /// </summary>
    public int TechPeriod;

    /// <summary>
    /// Holds the template id currently shown; it comes from a preview template when locked and from
    /// the owned tech when unlocked.
    /// </summary>
    public int TechID;

    public void Init(TechItemType techItemType, int techPeriod)
    {
        _techItemType = techItemType;
        TechPeriod = techPeriod;
        _spriteLock = transform.Find("Lock").GetComponent<UISprite>();
        _lblTechName = transform.Find("LabelName").GetComponent<UILabel>();
        _spriteTechImage = transform.Find("SpriteTechnical").GetComponent<UISprite>();
        UpdateTechGridItemInfo();
    }

    public void UpdateTechGridItemInfo()
    {
        _isTechLocked = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemLock(_techItemType, TechPeriod);
        // A locked period shows its lowest-level template as a preview. If the period has no
        // templates, TechID keeps its previous value.
        if(_isTechLocked)
        {
            var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.
                FindAll(p => p.skin_type == (int)_techItemType && p.skin_period == TechPeriod);
            techTemplates.SortByCustom((x, y) => x.skin_level.CompareTo(y.skin_level));
            if(techTemplates.Length > 0)
            {
                TechID = techTemplates[0].id;
            }
        }
        else
        {
            // An unlocked period shows the tech the player actually owns in it.
            TechID = GameSystem.Instance.PlayerInfo.TechDataInfo.GetCurPlayerTechPeriodTechID(_techItemType, TechPeriod);
        }

        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == TechID);
        _spriteLock.gameObject.SetActive(_isTechLocked);
        // The template name is passed through GetGameWordValue before it is shown.
        _lblTechName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(techTemplate.name);
        _spriteTechImage.spriteName = techTemplate.thumbnail_res_id;
    }

    /// <summary>
    /// Receives NGUI's OnClick message for this object.
    /// </summary>
    void OnClick()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.CenterOnTechGridListItemInfo(this);
    }
}
