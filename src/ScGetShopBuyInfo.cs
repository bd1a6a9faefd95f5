/*
 * Decodes a shop purchase-info reply and hands the whole message to the shop window, but only
 * while that window is active.
 */
using UnityEngine;

public class ScGetShopBuyInfo : NetMessageCommand
{
    public int ResultCode = 0;

    public int ShopTemplete = 0;
    public ScGetShopBuyInfo()
    {

    }

    public override void ReadData()
    {
        base.ReadData();
        ResultCode = this.ReadInt();
        // The template follows only when the result code is 1; otherwise it stays 0.
        if (ResultCode == 1)
        {
            ShopTemplete = this.ReadInt();
        }
        
    }

    public override bool Execut()
    {
       
        // When the window is hidden the message is dropped, though success is still returned.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.gameObject.activeSelf == false)
        {
            return true;
        }

        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.receiveShopInfo(this);

        return true;
    }
}
