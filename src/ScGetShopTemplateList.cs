/*
 * Decodes the server's shop item catalogue into ShopItemTemplate objects, caches it on the
 * resource manager and refreshes whichever of the shop window or month card window is open. The
 * same list instance is stored and passed on, so later changes through either reference are seen
 * by both.
 */
using System.Collections.Generic;
public class ScGetShopTemplateList : NetMessageCommand
{
    private List<ShopItemTemplate> _shopItemList = new List<ShopItemTemplate>();
    public ScGetShopTemplateList()
    { }
    public override void ReadData()
    {
        // The item count is one byte, so at most 255 items arrive in a message.
        byte Count = ReadByte();
        ShopItemTemplate shopTemplate = null;
        for (int i = 0; i < Count; i++)
        {
            shopTemplate = new ShopItemTemplate();
            // Each item is eight ints and three length-prefixed strings in exactly this order, and
            // any change to the order misreads every later item.
            shopTemplate.id = ReadInt();
            shopTemplate.goods_price = ReadInt();
            shopTemplate.goods_num = ReadInt();
            shopTemplate.presented_num = ReadInt();
            shopTemplate.goods_type = ReadInt();
            shopTemplate.goods_state = ReadInt();
            shopTemplate.hot_state = ReadInt();
            shopTemplate.goods_pic_name = ReadString();
            shopTemplate.order_num = ReadInt();
            shopTemplate.Goods_Des = ReadString();
            shopTemplate.Goods_Name = ReadString();
            _shopItemList.Add(shopTemplate);
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        // An empty reply leaves the previously cached list untouched.
        if (_shopItemList.Count > 0)
        {
            GameSystem.Instance.ResourseManager.ShopItemTemplateList = _shopItemList;
        }
        // The shop window takes priority; the month card window is refreshed only when the shop
        // window is hidden, and it gets no list argument.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.gameObject.activeSelf)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.OnGetShopItemList(_shopItemList);
        }
		else if(GameSystem.Instance.UIController.LobbyController.MainMenuController.MonthCardWindowController.gameObject.activeSelf)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.MonthCardWindowController.OnGetShopItemList();
        }
        return true;
    }
}
