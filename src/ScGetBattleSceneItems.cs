/*
 * Decodes a counted list of scene item IDs and passes it to the current level's scene items
 * controller.
 */
using System.Collections.Generic;


public class ScGetBattleSceneItems : NetMessageCommand
{
    private List<int> ItemList;
    public override void ReadData()
    {
        base.ReadData();

        ItemList = new List<int>();
        // The count is a byte, so the list holds 0 to 255 IDs.
        byte num = this.ReadByte();
        for (int i = 0; i < num; i++)
        {
            int ItemID = this.ReadInt();            
            ItemList.Add(ItemID);
        }

    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.SceneItemsController.OnReceiveItemList(ItemList);
        return true;
    }

}
