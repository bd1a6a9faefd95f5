/*
 * Shows a tips popup for a skin template when this UI element is clicked. InitData fills an
 * ItemTipsData from the template, and OnClick rebuilds it, then passes it to the shared item-tips
 * controller and places the popup at this element.
 */
using UnityEngine;
using Net.Model;

public class TechInfoControllor : MonoBehaviour
{

    public t_skin_templete skinInfoTemp;

    private ItemTipsData tipsData = new ItemTipsData();

    /// <summary>
    /// Static, so changing it affects every instance at its next InitData.
    /// </summary>
    public static TipsType tipsType = TipsType.Tech;

    public void InitData()
    {
        // With no template, tipsData keeps its earlier contents, and OnClick still shows them.
        if (skinInfoTemp == null)
        {
            return;
        }
		tipsData.ItemTipsType = tipsType;
        tipsData.strName = skinInfoTemp.name.Translate();
        tipsData.strLevel = ("LV" + skinInfoTemp.skin_level);
        // The translated description_a is the format string; the tech attribute string for this
        // template's id fills its placeholder.
        tipsData.strDescription = string.Format(skinInfoTemp.description_a.Translate(), GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechAttributeString( skinInfoTemp.id));
    }

    void OnClick()
    {
        InitData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetVisble(true);
        // The data is assigned before the controller's InitData runs, so that call sees this
        // element's data.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.data = tipsData;

        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.InitData();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ItemTipsController.SetTipsPosition(transform);
    }
}
