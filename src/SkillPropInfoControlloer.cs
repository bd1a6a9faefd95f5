/*
 * Fills tooltip text from an item template or a tank skill template and, on click, shows it in the
 * main menu's item tips panel, in the same steps as the chip tooltip. Buff and skill items differ
 * only in the tips type they set. Other item types leave the tip data as it was.
 */
using UnityEngine;
using Net.Model;

public class SkillPropInfoControlloer : MonoBehaviour
{

    public t_item_templete itemInfoTemp;
    public t_tank_skill_templete skillInfoTemp;

    ItemTipsData tipsData = new ItemTipsData();

    /// <summary>
    /// Static and reassigned in InitData, so each call changes the value for every instance.
    /// </summary>
    public static TipsType tipsType = TipsType.Skill;

    public void InitData()
    {
        if(itemInfoTemp != null)
        {
            switch ((PropType)itemInfoTemp.item_type)
            {
                case PropType.BuffProp:
                    tipsType = TipsType.Prop;
                    tipsData.strName = itemInfoTemp.name.Translate();
                    tipsData.strDescription = itemInfoTemp.short_description.Translate();
                    tipsData.ItemTipsType = tipsType;

                    break;

                case PropType.SkillProp:
                    tipsType = TipsType.Skill;
                    tipsData.strName = itemInfoTemp.name.Translate();
                    tipsData.strDescription = itemInfoTemp.short_description.Translate();
                    tipsData.ItemTipsType = tipsType;
                    break;

                default:
                    break;
            }

        }
        // Checked after the item, so when both templates are set the skill's name, description and
        // type overwrite the item's.
        if (skillInfoTemp != null)
        { 
            tipsType = TipsType.Skill; 
            tipsData.strName = skillInfoTemp.name.Translate(); 
            tipsData.strDescription = skillInfoTemp.skill_discription_c.Translate();
            tipsData.ItemTipsType = tipsType;
        }
    }


    void OnClick()
    {
        InitData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetVisble(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.data = tipsData;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.InitData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetTipsPosition(transform);
    }
}
