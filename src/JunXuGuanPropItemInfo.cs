using UnityEngine;

/// <summary>
/// One prop of the quartermaster's shop list in the prop window (a copy of the grid's
/// "PropListItem"): icon, name, short description and the price of one pack (sell_num props), in
/// coin when the coin price is the higher one, in diamond otherwise, as the buy window shows it.
/// Buy opens the buy window; warehouse props dropped on the item are offered for sale.
/// </summary>
public class JunXuGuanPropItemInfo : MonoBehaviour
{
    public IProp PropInfo;

    public void Init()
    {
        Net.Model.t_item_templete propTemplete = PropInfo.GetPropTemplete();

        transform.Find("SpritePropIcon").GetComponent<UISprite>().spriteName = PropInfo.PropIcon;
        transform.Find("LabelName").GetComponent<UILabel>().text = propTemplete.name.Translate();
        transform.Find("LabelDes").GetComponent<UILabel>().text = PropInfo.GetPropShortDes();
        transform.Find("LabelSellNum").GetComponent<UILabel>().text = string.Format("x{0}", propTemplete.sell_num);

        bool isCoinPrice = propTemplete.coin > propTemplete.diamond;
        transform.Find("Price/SpriteCoin").gameObject.SetActive(isCoinPrice);
        transform.Find("Price/SpriteDiamond").gameObject.SetActive(!isCoinPrice);
        int price = isCoinPrice ? propTemplete.coin : propTemplete.diamond;
        transform.Find("Price/LabelPrice").GetComponent<UILabel>().text = (price * propTemplete.sell_num).ToString();

        UIButton btnBuy = transform.Find("BtnBuy").GetComponent<UIButton>();
        btnBuy.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(btnBuy.onClick, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.DaoJvBuyWindowController.ShowPropBuyWindow(PropInfo);
        });
    }
}
