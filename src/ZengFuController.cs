/*
 * Fills and opens a popup that compares a tank's skill buffs between two states. ShowZengFu
 * compares two tank templates, and MaxZengFu compares one template's first and second skill. Both
 * write the level and up to two stat rows, then showZengFu activates the panel and replays its
 * fade. Init must run first to find the labels, group them into the row list and hook the OK
 * button to hide the panel.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
//坦克增幅面板。
public class ZengFuController : MonoBehaviour
{
    private UILabel _lblDescription;
    private UILabel _lblLevelFrom;
    private UILabel _lblLevelTo;
    private UILabel _lblProtery;
    private UILabel _lblProteryFrom;
    private UILabel _lblProteryTo;

    private Transform _tfProperty2;
    private UILabel _lblProtery2;
    private UILabel _lblProteryFrom2;
    private UILabel _lblProteryTo2;

    private UIPanel _panelSelf;
    private TweenAlpha _taSelf;

    private UIButton _btnClose;
    /// <summary>
    /// Row slots in screen order: index 0 is the Property row and index 1 is the Property2 row,
    /// both added by Init.
    /// </summary>
    private List<ZengfuProperty> propertyList = new List<ZengfuProperty>();

    public void Init()
    {
        _lblDescription = transform.Find("Window/LblDescription").GetComponent<UILabel>();
        _lblLevelFrom = transform.Find("Window/Zengfu/Level/Pre").GetComponent<UILabel>();
        _lblLevelTo = transform.Find("Window/Zengfu/Level/Next").GetComponent<UILabel>();

        _lblProtery = transform.Find("Window/Zengfu/Property/Title").GetComponent<UILabel>();
        _lblProteryFrom = transform.Find("Window/Zengfu/Property/Pre").GetComponent<UILabel>();
        _lblProteryTo = transform.Find("Window/Zengfu/Property/Next").GetComponent<UILabel>();
        propertyList.Add(new ZengfuProperty
        {
            LblProperty = _lblProtery,
            LblForm = _lblProteryFrom,
            LblTo = _lblProteryTo,
        });
        _panelSelf = transform.GetComponent<UIPanel>();
        _taSelf = transform.GetComponent<TweenAlpha>();

        _tfProperty2 = transform.Find("Window/Zengfu/Property2");
        _lblProtery2 = _tfProperty2.transform.Find("Title").GetComponent<UILabel>();
        _lblProteryFrom2 = _tfProperty2.transform.Find("Pre").GetComponent<UILabel>();
        _lblProteryTo2 = _tfProperty2.transform.Find("Next").GetComponent<UILabel>();
        propertyList.Add(new ZengfuProperty
        {
            LblProperty = _lblProtery2,
            LblForm = _lblProteryFrom2,
            LblTo = _lblProteryTo2,
        });
        _btnClose = transform.Find("Window/BtnOK").GetComponent<UIButton>();
        // Closing only deactivates the object, so the labels found in Init stay cached for the
        // next show.
        EventDelegate.Set(_btnClose.onClick, delegate ()
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Maps a buff type to its translated stat name; any type without a case yields an empty label.
    /// </summary>
    private string getPropertyStr(int type)
    {
        var str = string.Empty;
        switch (type)
        {
            case 2:
                str = "Label_Gongsu".Translate();
                break;
            case 4:
                str = "zengfuSpeed".Translate();
                break;
            case 5:
                str = "Label_GongJi1".Translate();
                break;
            case 9:
                str = "Label_BaoJi1".Translate();
                break;
            case 11:
                str = "Label_SheCheng1".Translate();
                break;
            case 16:
                str = "Label_Health1".Translate();
                break;
            default:
                break;
        }
        return str;
    }
    //显示坦克增幅面板。
    public void ShowZengFu(t_player_tank_templete pre, t_player_tank_templete next)
    {
        var skillPre = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == pre.skill_id);
        var skillNext = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == next.skill_id);

        // buff_id holds comma-separated template ids, so "12,34" splits into two entries, one per
        // row.
        var buffID = skillPre.buff_id.Split(',');
        var nextBuffId = skillNext.buff_id.Split(',');
        // The second row is visible only when the current skill has more than one buff.
        _tfProperty2.gameObject.SetActive(buffID.Count() > 1);
        _lblDescription.text = string.Format("ZengFu_Shengji".Translate(), pre.GetTankNameKey().Translate());

        // Format receives the star level already joined into a string, so it just returns that
        // text.
        _lblLevelFrom.text = string.Format(pre.GetTankBaseTemplate().starlevel + "");
        _lblLevelTo.text = string.Format(next.GetTankBaseTemplate().starlevel + "");
        // Position i of the current ids is paired with position i of the next ids and drawn into
        // row i, and only two rows exist to receive entries.
        for (var i = 0; i < buffID.Count(); i++)
        {
            var buff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(buffID[i]));
            var buffNext = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(nextBuffId[i]));
            propertyList[i].LblProperty.text = getPropertyStr(buff.buff_type);
            // A value_type of 1 prints the raw value; anything else divides by 100 and adds a
            // percent sign, so 250 shows as 2.5%.
            propertyList[i].LblForm.text = buff.value_type == 1 ? buff.buff_value.ToString() : (buff.buff_value / 100f + "%");
            propertyList[i].LblTo.text = buffNext.value_type == 1 ? buffNext.buff_value.ToString() : (buffNext.buff_value / 100f + "%");
        }
        showZengFu();
    }

    public void MaxZengFu(t_player_tank_templete tankTemplate)
    {
        var skill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == tankTemplate.skill_id);
        // The comparison target here is the same template's second skill rather than another
        // template.
        var skill2 = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == tankTemplate.skill2_id);

        var buffID = skill.buff_id.Split(',');
        var nextBuffId = skill2.buff_id.Split(',');
        _tfProperty2.gameObject.SetActive(buffID.Count() > 1);
        _lblDescription.text = string.Format("ZengFu_Shengji".Translate(), tankTemplate.GetTankNameKey().Translate());

        _lblLevelFrom.text = string.Format(tankTemplate.GetTankBaseTemplate().starlevel + "");
        // With no next template, the target level is shown as the current star level plus one.
        _lblLevelTo.text = (tankTemplate.GetTankBaseTemplate().starlevel + 1).ToString();
        for (var i = 0; i < buffID.Count(); i++)
        {
            var buff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(buffID[i]));
            var buffNext = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(nextBuffId[i]));
            propertyList[i].LblProperty.text = getPropertyStr(buff.buff_type);
            propertyList[i].LblForm.text = buff.value_type == 1 ? buff.buff_value.ToString() : (buff.buff_value / 100f + "%");
            propertyList[i].LblTo.text = buffNext.value_type == 1 ? buffNext.buff_value.ToString() : (buffNext.buff_value / 100f + "%");
        }
        showZengFu();
    }

    private void showZengFu()
    {
        gameObject.SetActive(true);
        _panelSelf.alpha = 1;
        // Resets the tween before playing so the fade restarts each time the panel opens, even if
        // an earlier one had finished; alpha is forced to 1 first so the panel starts visible.
        _taSelf.ResetToBeginning();
        _taSelf.PlayForward();
    }

    /// <summary>
    /// One stat row: its name label plus the before and after value labels.
    /// </summary>
    private class ZengfuProperty
    {
        public UILabel LblProperty { get; set; }
        public UILabel LblForm { get; set; }
        public UILabel LblTo { get; set; }
    }
}
