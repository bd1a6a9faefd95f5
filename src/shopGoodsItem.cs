/*
 * Fills one shop entry's UI from a ShopItemTemplate and reports a purchase when the entry is
 * clicked. After ShopTemplete is assigned, Init looks up the child widgets by path and calls
 * initData. initData sets the icon and price for every item, then branches on goods_type. Diamond
 * packs show a count and an optional bonus percentage, and month cards show a translated name and
 * a description filled with the player's current month-card rewards. OnClick sends the template's
 * id and price to the external purchase caller.
 */
using UnityEngine;
using Net.Model;

public class ShopGoodsItem : MonoBehaviour 
{
	
	public ShopItemTemplate ShopTemplete;
	
	UISprite _spIcon;
	UILabel _lblPrice;
	UILabel _lblGoodsInfo;
	UILabel _lblPresent;
	UILabel _lblFreeSong ;
	Transform _transPresent;
	UILabel _lblGoodsName ;
	
	
	/// <summary>
	/// Must run after ShopTemplete is set, since initData reads it; each path below must exist
	/// under this object, because GetComponent is called directly on the result of Find.
	/// </summary>
	public void Init()
	{
		_spIcon = transform.Find("SpriteIcon").GetComponent<UISprite>();
		_lblGoodsInfo = transform.Find("Money/LabelMoney").GetComponent<UILabel>();
		_lblPrice = transform.Find("RMB/LabelMoney").GetComponent<UILabel>();
		_transPresent = transform.Find("Free");
		_lblPresent = transform.Find("Free/Labelsale").GetComponent<UILabel>();
		_lblFreeSong = transform.Find("Free/LabelSong").GetComponent<UILabel>();
		// Hidden here for every goods type; initData never turns it back on.
		_lblFreeSong.gameObject.SetActive(false);
		_lblGoodsName = transform.Find("LblTitle").GetComponent<UILabel>();
		initData();
	}
	
	
	void initData()
	{
		_spIcon.spriteName = ShopTemplete.goods_pic_name;
		
		_lblPrice.text = ShopTemplete.goods_price.ToString() + Extensions.Translate("Label_MoneyUnit");
		if (ShopTemplete !=null)
		{
		switch ((ShopTabType)ShopTemplete.goods_type)
		{
		case ShopTabType.None:
			break;
		case ShopTabType.Diamond:
			_lblGoodsName.gameObject.SetActive(false); 
			_lblGoodsInfo.text = "×"+ShopTemplete.goods_num;
			if(ShopTemplete.presented_num>0 )
			{
				_transPresent.gameObject.SetActive(true);
				// Bonus as a truncated percentage of the base count: 30 presented on 300 gives
				// 3000f/300 = 10, shown as "+10%"; 25 on 300 gives 8.33, shown as "+8%".
				var presentPercentage = (int)((ShopTemplete.presented_num*100f)/ShopTemplete.goods_num);
				_lblPresent.text = "+"+presentPercentage.ToString()+"%";
			}
			else
			{
				_transPresent.gameObject.SetActive(false);
			}
			
			break;
		case ShopTabType.MonthCard:
			_transPresent.gameObject.SetActive(false);
            _lblGoodsName.gameObject.SetActive(true);
            _lblGoodsName.text = Extensions.Translate(ShopTemplete.Goods_Name);
            // Goods_Des is a translated format string whose {0} and {1} receive the month-card
            // diamond and honor numbers from the player's task info.
            _lblGoodsInfo.text = string.Format(Extensions.Translate(ShopTemplete.Goods_Des),GameSystem.Instance.PlayerInfo.PlayerTaskInfo.GetMonthCardDiamondNum(),GameSystem.Instance.PlayerInfo.PlayerTaskInfo.GetMonthCardHonorNum());
			break;
		default:
			break;
		}
		}
	}
	
	/// <summary>
	/// Runs when this entry is clicked; passes the template id and price to the external purchase
	/// handler with no other check in this class.
	/// </summary>
	void OnClick()
	{
		GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnUserBuyInShopPage(ShopTemplete.id,ShopTemplete.goods_price);
	}
}


public class ShopItemTemplate
{
	public int id { get; set; }
	
	
	/// <summary>
	/// 商品价格
	/// </summary>
	public int goods_price { get; set; }
	
	
	/// <summary>
	/// 可获得的钻石数量
	/// </summary>
	public int goods_num { get; set; }
	
	
	/// <summary>
	/// 赠送的钻石数量
	/// </summary>
	public int presented_num { get; set; }
	
	
	/// <summary>
	/// 商品类型（1钻石，2月卡）
	/// </summary>
	public int goods_type { get; set; }
	
	
	/// <summary>
	/// 商品状态（0正常，1已删除，2失效，3卖完）
	/// </summary>
	public int goods_state { get; set; }
	
	
	/// <summary>
	/// 热销状态（0否，1是）
	/// </summary>
	public int hot_state { get; set; }
	
	
	/// <summary>
	/// 商品图片名称
	/// </summary>
	public string goods_pic_name { get; set; }
	
	
	/// <summary>
	/// 排列顺序
	/// </summary>
	public int order_num { get; set; }

    /// <summary>
    /// Goods_Des and Goods_Name are translation keys, read only for month-card items.
    /// </summary>
    public string Goods_Des { get; set; }
    public string Goods_Name { get; set; }
}
