/*
 * Shows one skill in a list: its name, level, icon, background and new marker, taken from the
 * skill template whose id matches SkillStateItemInfo.SkillID. Start caches the child widgets and
 * then draws once, so SkillStateItemInfo must be set before Start runs. Later changes are not
 * redrawn, because the setter only stores the value. Clicks are passed to OnSkllItemClick along
 * with this item.
 */
using UnityEngine;
using System;
using Net.Model;

public class UISkillListItem : MonoBehaviour 
{
    private UILabel _lblSkillName;
    private UILabel _lblSkillLevel;
    private UISprite _spriteSkillIcon;
    private UISprite _spriteSkillBG;
    private UISprite _spriteSkillLocked;
    private UISprite _spriteNew;
    public int skillIndex;

    /// <summary>
    /// Called with this item on click, and if it is left null, clicks do nothing.
    /// </summary>
    public Action<UISkillListItem> OnSkllItemClick;

    void Start()
    {
        initMenu();
        updateMenu();
    }

    void initMenu()
    {
        _lblSkillName = transform.Find("LabelTitle").GetComponent<UILabel>();
        _lblSkillLevel = transform.Find("LabelSkillLevel").GetComponent<UILabel>();
        _spriteSkillIcon = transform.Find("SpriteSkillIcon").GetComponent<UISprite>();
        _spriteSkillBG = transform.Find("SpriteSkillIcon/BG").GetComponent<UISprite>();
        _spriteSkillLocked = transform.Find("SpriteSkillIcon/SpriteLock").GetComponent<UISprite>();
        _spriteNew = transform.Find("SpriteSkillIcon/SpriteNew").GetComponent<UISprite>();
        // Both markers start hidden, and updateMenu then decides whether the new marker shows.
        _spriteSkillLocked.gameObject.SetActive(false);
        _spriteNew.gameObject.SetActive(false);
    }

    void updateMenu()
    {
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == SkillStateItemInfo.SkillID);
        _lblSkillName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(skillTemplate.name);
        // The translated "Ji" string serves as the format, with the skill level filling its {0}
        // slot.
        _lblSkillLevel.text = string.Format("Ji".Translate(), skillTemplate.skill_level.ToString());
        _spriteSkillLocked.gameObject.SetActive(false);
        var skill = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemplate.skill_res);
        // With no matching resource entry, the icon keeps the sprite it already had.
        if (skill != null)
        {
            _spriteSkillIcon.spriteName = skill.skill_icon;
        }
        // The new marker shows when an upgrade can be received. It also shows when the upgrade is
        // Waiting and its ReceiveableTime is at or before ServerTimeNow, so a waiting upgrade
        // whose time has passed counts as ready.
        if (SkillStateItemInfo.SkillUpgradeState == SkillUpgradeState.Receiveable || (SkillStateItemInfo.SkillUpgradeState == SkillUpgradeState.Waiting && SkillStateItemInfo.ReceiveableTime <= GameSystem.Instance.SyncTimeManager.ServerTimeNow)) 
        {
            _spriteNew.gameObject.SetActive(true);    
        }
        else
        {
            _spriteNew.gameObject.SetActive(false);   
        }

        // 根据主动技能，被动技能显示技能icon背景
        switch ((SkillZhuDongType)skillTemplate.zhudong_beidong)
        { 
            // None keeps the background the prefab already has, while both ZhuDong and BeiDong set
            // IconBox7.
            case SkillZhuDongType.None:
                break;
            case SkillZhuDongType.ZhuDong:
                _spriteSkillBG.spriteName = "IconBox7";
                break;
            case SkillZhuDongType.BeiDong:
                _spriteSkillBG.spriteName = "IconBox7";
                break;
            default:
                break;
        }
    }

    private SkillStateItemInfo _skillStateItemInfo;
    public SkillStateItemInfo SkillStateItemInfo
    {
        get { return _skillStateItemInfo; }
        set
        {
            _skillStateItemInfo = value;
        }
    }

    void OnClick()
    {
        if (OnSkllItemClick != null) OnSkllItemClick.Execute(this);
    }
}
