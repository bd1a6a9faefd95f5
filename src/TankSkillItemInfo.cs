/*
 * Sets up two widgets for the tank upgrade screen: a skill icon and its tips panel, each needing
 * SkillTemplate set before InitData. The icon takes its sprite from the skill resource table,
 * blanks the level, hides the lock and picks a background by the template's zhudong_beidong value;
 * a click passes the icon to TankPreviewController.OnSkillPress. The tips fill title and
 * description from the template's skill group, and a click on them resets the preview window.
 */
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 坦克升级界面的技能挂载
/// </summary>
public class TankSkillItemInfo : MonoBehaviour
{
    /// <summary>
    /// 技能信息
    /// </summary>
    public t_tank_skill_templete SkillTemplate;

    //技能图标
    private UISprite _spriteSkillIcon;
    //技能背景
    private UISprite _spriteSkillBG;
    //技能等级
    private UILabel _lblLevel;
    //技能锁
    private UISprite _spriteLock;

    public void InitData()
    {
        this.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        //初始化图标
        _spriteSkillIcon = GetComponent<UISprite>();
        var skillRes = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == SkillTemplate.skill_res);
        _spriteSkillIcon.spriteName = skillRes.skill_icon;
        // Setting normalSprite as well keeps UIButton from restoring an older sprite when its
        // hover or press state ends.
        GetComponent<UIButton>().normalSprite = skillRes.skill_icon;
        //初始化等级
        _lblLevel = transform.Find("LabelLevel").GetComponent<UILabel>();
        _lblLevel.text = string.Empty;

        //初始化锁
        _spriteLock = transform.Find("SpriteLock").GetComponent<UISprite>();
        _spriteLock.gameObject.SetActive(false);

        _spriteSkillBG = transform.Find("Bg").GetComponent<UISprite>();

        // ZhuDong gets IconBox5 and BeiDong IconBox6; None or any other value keeps the prefab's
        // background.
        switch ((SkillZhuDongType)SkillTemplate.zhudong_beidong)
        {
            case SkillZhuDongType.None:
                break;
            case SkillZhuDongType.ZhuDong:
                _spriteSkillBG.spriteName = "IconBox5";
                break;
            case SkillZhuDongType.BeiDong:
                _spriteSkillBG.spriteName = "IconBox6";
                break;
            default:
                break;
        }
    }

    private void OnClick()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.OnSkillPress(this);
    }
}

/// <summary>
/// 坦克升级界面Tips的挂载
/// </summary>
public class TankTipsInfo : MonoBehaviour
{
    public t_tank_skill_templete SkillTemplate;

    //Tips 标题
    private UILabel _lblTitle;
    //Tips 等级
    private UILabel _lblLevel;
    //Tips 描述
    private UILabel _lblDescription;

    public void InitData()
    {
        //初始化标题
        _lblTitle = transform.Find("LabelTitle").GetComponent<UILabel>();
        _lblTitle.text = GameSystem.Instance.ResourseManager.GetGameWordValue(SkillTemplate.name);
        //初始化等级
        _lblLevel = transform.Find("LabelLevel").GetComponent<UILabel>();
        _lblLevel.text = string.Empty;

        //初始化描述
        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List
            .Where(p => p.skill_group == SkillTemplate.skill_group).OrderByCustom((x, y) => x.skill_level.CompareTo(y.skill_level)).FirstOrDefault();
        _lblDescription = transform.Find("LabelDescription").GetComponent<UILabel>();
        // The description comes from the lowest skill_level entry in SkillTemplate's skill_group,
        // not from SkillTemplate itself: for a group at levels 1, 2 and 3 the level 1 text is
        // shown whichever level was passed in.
        _lblDescription.text = GameSystem.Instance.CommonService.getRightDescriptionText(skillTemplate.skill_discription_c.Translate(), skillTemplate);
    }

    private void OnClick()
    {
        // A click on the tips hands control back to TankPreviewController to reset the window.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.ResetWindow();
    }
}
