/*
 * Shows one tank's boost skill as an icon with a level label and builds its tooltip text. Set
 * TankTemplate, IsHave and IsMaxLevel, then call Init. Init finds the child UI parts and picks the
 * level text and skill ID from ownership, max-level state and the player's part levels. It then
 * writes a header line and one line per skill buff into tipsData. OnClick only shows that prepared
 * tipsData, so Init must run first.
 */
using UnityEngine;
using Net.Model;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class ZengfuInfoController : MonoBehaviour
{
    public t_player_tank_templete TankTemplate;
    public bool IsHave;
	public bool IsMaxLevel=false;
    public int Index;

    private UISprite _spIcon;
    private UILabel _lbLevel;
    private UISprite _spMask;

    private List<t_buff_templete> buffList = new List<t_buff_templete>();

    private StringBuilder sb = new StringBuilder();
    private ItemTipsData tipsData = new ItemTipsData();
    /// <summary>
    /// Static and shared by every instance; it is copied into tipsData during Init.
    /// </summary>
    public static TipsType tipsType = 0;
    // Use this for initialization
    public void Init()
    {
        // Expects a UISprite on this object, a child "Label" with a UILabel, and a "Mask" child
        // with a UISprite under the icon.
        _spIcon = transform.GetComponent<UISprite>();
        _lbLevel = transform.Find("Label").GetComponent<UILabel>();
        _spMask = _spIcon.transform.Find("Mask").GetComponent<UISprite>();

        string level = string.Empty;
        int skillId = 0;

        // An owned tank hides the mask and shows its level. An unowned one shows the mask and
        // leaves the level empty, so the label is blank, and it uses skill_id.
        if (IsHave)
        {
            _spMask.gameObject.SetActive(false);
            level = "LV" + TankTemplate.GetTankBaseTemplate().starlevel;
            skillId = TankTemplate.skill_id;
            if (IsMaxLevel) //判断是否在底层最大等级，是则显示另一个技能
            {
                // Example: with starlevel 3, part levels below the current max show "LV3" and
                // reaching the max shows "LV4"; both branches use skill2_id.
                if (GameSystem.Instance.PlayerInfo.GetTankPartlevels(TankTemplate.id) < GameSystem.Instance.PlayerInfo.GetCurTankPartMaxLevels(TankTemplate.id))
                {
                    level = "LV" + TankTemplate.GetTankBaseTemplate().starlevel;
                }
                else
                {
                    level = "LV" + (TankTemplate.GetTankBaseTemplate().starlevel + 1);
                }
                

                skillId = TankTemplate.skill2_id;
            }
        }
        else
        {
            _spMask.gameObject.SetActive(true);
            skillId = TankTemplate.skill_id;
        }

        _lbLevel.text = level;
        
        // The header line formats the translated tank name and the level text into the translated
        // "zengfuDevice" pattern.
        sb.AppendLine(string.Format("zengfuDevice".Translate(), TankTemplate.GetTankNameKey().Translate(), level));
     
        var skill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillId);
        // If no skill matches, the icon keeps its current sprite and the description holds only
        // the header line.
        if (skill != null)
        {
            // Resource skill IDs are strings, so the lookup compares against skillId.ToString().
            var iconSkill = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillId.ToString());
            if(iconSkill!=null)
            {
                _spIcon.spriteName = iconSkill.skill_icon;
            }
            // buff_id is comma-separated. A piece that is not a number makes Convert.ToInt32
            // throw, and an ID with no buff template leaves t_buff_templte null.
            string[] buffId =skill.buff_id.Split(',');
            for (int i = 0; i < buffId.Count(); i++)
            {
                var t_buff_templte = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == System.Convert.ToInt32(buffId[i]));
                // value_type 1 prints the raw value; any other type divides by 100 and adds "%",
                // so 1500 becomes "+15%".
                var line = string.Format("{0}+{1}", getPropertyStr(t_buff_templte.buff_type), t_buff_templte.value_type == 1 ? t_buff_templte.buff_value.ToString() : t_buff_templte.buff_value / 100f + "%");
                // The last buff is appended without a line break, so the text has no trailing
                // newline.
                if (i == buffId.Count() - 1)
                {
                    sb.Append(line);
                }
                else
                {
                    sb.AppendLine(line);
                }
            }

        }

        tipsData.strDescription = sb.ToString();
		tipsData.ItemTipsType = tipsType;
    }

    /// <summary>
    /// Maps buff types 2, 4, 5, 9, 11 and 16 to translated labels; any other type gives an empty
    /// label, so the line reads just "+value".
    /// </summary>
    private string getPropertyStr(int type)
    {
        string result = string.Empty;

        switch (type)
        {
            case 2:
                result = "Label_Gongsu".Translate();
			break;
			case 4:
				result = "zengfuSpeed".Translate();
			break;
            case 5:
                result = "Label_GongJi1".Translate();
            break;
        case 9:
            result = "Label_BaoJi1".Translate();
            break;
        case 11:
            result = "Label_SheCheng1".Translate();
            break;
        case 16:
            result = "Label_Health1".Translate();
            break;
        }
        return result;
    }
    void OnClick()
    {
        // Does not call Init; it shows the tipsData built by the last Init.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetVisble(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.data = tipsData;

        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.InitData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetTipsPosition(transform);
    }
}
