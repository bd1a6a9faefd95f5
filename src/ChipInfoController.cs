/*
 * Builds chip tooltip text from a chip template and, on click, hands it to the main menu's item
 * tips panel. ChipItemController assigns chipInfoTemp and calls InitData. OnClick rebuilds the
 * text, then shows the panel, gives it the data, initializes it and positions it at this
 * transform, in that order.
 */
using Net.Model;
using UnityEngine;

public class ChipInfoController : MonoBehaviour {

    public t_chip_templete chipInfoTemp;

    ItemTipsData tipsData = new ItemTipsData();

    /// <summary>
    /// Static, so one value is shared by every instance, and InitData copies it into each tip.
    /// </summary>
    public static TipsType tipsType = TipsType.Chip;

    public void InitData()
    {
        if (chipInfoTemp == null) return;

        tipsData.ItemTipsType = tipsType;
        tipsData.strName = chipInfoTemp.name.Translate();
        tipsData.strLevel = "LV" + chipInfoTemp.level.ToString();

        // The level-dependent value from the player's chip info fills the {0} slot of the
        // translated description format.
        string strDes = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetValuebyValueType(chipInfoTemp.chip_type, chipInfoTemp.level);
        tipsData.strDescription = string.Format(chipInfoTemp.dis.Translate(), strDes);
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
