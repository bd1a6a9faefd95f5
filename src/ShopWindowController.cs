/*
 * Drives the shop window: it fills the coin and diamond labels, the VIP header and a grid of goods
 * built from the shared shop template list. On navigation it first checks module states, then
 * renders, then registers two PlayerInfo callbacks that the close button clears again. When the
 * template list is not loaded yet, it requests it from the network and OnGetShopItemList later
 * stores the result and rebuilds the grid. Purchase and bill callbacks either refresh the view or
 * pass the bill on to the external caller, and failed bills trigger a template reload.
 */
using Net.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 商店界面UI
/// </summary>
public class ShopWindowController : LobbyMenuBase
{

	/// <summary>
	/// Only Diamond is handled in showGoodsList; any other value leaves the grid cleared and empty.
	/// </summary>
	public ShopTabType TabType = ShopTabType.Diamond;

	#region UI
	private UIButton _btnClose;				//关闭按钮
	private UILabel _lblUserMoney;			//持有金币
	private UILabel _lblUserDiamond;		//持有钻石

	private UISprite _spriteCurrVipIcon;	//当前VIP图标
	private UISprite _spriteNextVipIcon;	//下一VIP图标
	private UILabel _lblNextVipDes;			//下一VIP描述
	private UIProgressBar _progressVip;		//VIP经验进度条

	private UIButton _btnBtnVipTeQuan;		//VIP特权按钮

	private UIScrollView _shopInfoScrollView;
	private UIGrid _gridGoodList;			//商店物品列表

	private Transform _transVip;
	private UILabel _lblVipTips;
	#endregion


	#region 初始化

	public override void OnInitMenu()
	{
		base.OnInitMenu();

		// Paths are relative to this window's prefab, so renaming a child in the prefab breaks the
		// lookup with a null reference here.
		_btnClose = transform.FindChild("Window/Btnclose").GetComponent<UIButton>();
		_lblUserMoney = transform.FindChild("Window/Money/Money/LabelMoney").GetComponent<UILabel>();
		_lblUserDiamond = transform.FindChild("Window/Money/Diamond/LabelMoney").GetComponent<UILabel>();

		_transVip = transform.Find("Window/SubTitle");
		_lblVipTips = transform.Find("Window/Label").GetComponent<UILabel>();

		_spriteCurrVipIcon = transform.FindChild("Window/SubTitle/SpriteVip").GetComponent<UISprite>();
		_btnBtnVipTeQuan = transform.FindChild("Window/SubTitle/BtnVipExplain").GetComponent<UIButton>();
		_progressVip = transform.FindChild("Window/SubTitle/ProgressBar").GetComponent<UIProgressBar>();
		_spriteNextVipIcon = transform.FindChild("Window/SubTitle/NextVip/SpriteVip").GetComponent<UISprite>();
		_lblNextVipDes = transform.FindChild("Window/SubTitle/NextVip/Label").GetComponent<UILabel>();

		_shopInfoScrollView = transform.Find("Window/ScrollView").GetComponent<UIScrollView>();
		_gridGoodList = transform.FindChild("Window/ScrollView/Grid").GetComponent<UIGrid>();

		_btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_btnBtnVipTeQuan.onClick.Set(delegate()
		    {
				GameSystem.Instance.UIController.LobbyController.MainMenuController.VipController.NavigateTo();
			});
		_btnClose.onClick.Set(delegate()
			{
				// Undoes the raised depth set in OnNavigatedTo (16) and unregisters the PlayerInfo
				// callbacks so they stop updating this window after it closes.
				gameObject.GetComponent<UIPanel>().depth = 1;
				_shopInfoScrollView.GetComponent<UIPanel>().depth = 2;
				GameSystem.Instance.PlayerInfo.OnReceiveAttributeUpdateBack = null;
				GameSystem.Instance.PlayerInfo.OnReceiveVipChangeBack = null;
				GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
			});
	}

	public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
	{
		base.OnNavigatedTo(navigateFromArgs);

		// Coming back from the VIP screen skips the shop and goes back again, so the user returns
		// to where the shop was opened from.
		if (navigateFromArgs.IsGoBack
			&& navigateFromArgs.UILobbyMenu == GameSystem.Instance.UIController.LobbyController.MainMenuController.VipController)
		{
			GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
			return;
		}

		// A shop module entry marked Close blocks the window; a missing entry counts as open.
		ModuleInfo blackShopModuleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.shop);
		if (blackShopModuleInfo != null
			&& blackShopModuleInfo.State == ModuleState.Close)
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Shop_NoOpen".Translate(), DialogButtons.OK, null);
			GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
			return;
		}



		// The VIP header and tip are hidden only when a VIP entry exists in the Close state.
		ModuleInfo vipModuleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
		if (vipModuleInfo != null)
		{
			_transVip.gameObject.SetActive(false);
			_lblVipTips.gameObject.SetActive(false);
		}
		else
		{
			_transVip.gameObject.SetActive(true);
			_lblVipTips.gameObject.SetActive(true);
		}



		initData(TabType);
		// Lifts the scroll view panel above the window's other panels while the shop is shown; the
		// close handler sets it back to 2.
		_shopInfoScrollView.GetComponent<UIPanel>().depth = 16;
		// Registered after the first render, so updates arriving while the window is open refresh
		// coins, diamonds and the VIP header.
		GameSystem.Instance.PlayerInfo.OnReceiveAttributeUpdateBack = updateAttribute;
		GameSystem.Instance.PlayerInfo.OnReceiveVipChangeBack = vipRelevent;
	}

	private void initData(ShopTabType type)
	{
		// Coins are refreshed before the list because showGoodsList can return early while
		// templates are still loading.
		TabType = type;
		updateAttribute();
		showGoodsList();
	}

	#endregion


	#region 更新界面

	/// <summary>
	/// 更新持有的金币和钻石
	/// </summary>
	private void updateAttribute()
	{
		if (_lblUserMoney != null)
		{
			_lblUserMoney.text = GameSystem.Instance.PlayerInfo.Coin.ToString();
		}
		if (_lblUserDiamond != null)
		{
			_lblUserDiamond.text = GameSystem.Instance.PlayerInfo.Diamond.ToString();
		}
	}

	/// <summary>
	/// 更新VIP信息及相关可购买列表
	/// </summary>
	private void vipRelevent()
	{
		// Sprite names follow "VIP" plus the level, e.g. level 3 gives "VIP3".
		_spriteCurrVipIcon.spriteName = "VIP" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;
		// Sorting by type descending puts the highest VIP level at index 0, so this checks whether
		// a next level exists.
		if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel < GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.OrderByCustom(
			(x, y) => { return y.type.CompareTo(x.type); })[0].type)
		{
			_spriteNextVipIcon.spriteName = "VIP" + (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
			t_vip_templete curVipTempleteInfo = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(
				p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel + 1);
			// Progress is score over the next level's need_score, e.g. 250 of 500 gives 0.5.
			_progressVip.value = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VipScore * 1.0f / curVipTempleteInfo.need_score;
			// The gap is divided by 10 and rounded up, e.g. need 500 and score 123 give 377 / 10 =
			// 37.7, shown as 38.
			double liftLowestScore = Math.Ceiling((curVipTempleteInfo.need_score - GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VipScore) * 1f / 10);
			if (GameSystem.Instance.ResourseManager.ShopItemTemplateList != null
				&& GameSystem.Instance.ResourseManager.ShopItemTemplateList.Count > 0)
			{
				ShopItemTemplate lowestScoreShopItem = GameSystem.Instance.ResourseManager.ShopItemTemplateList.SortByCustom(
					(x, y) => { return x.goods_price.CompareTo(y.goods_price); })[0];
				// If the cheapest item costs at least that amount (say 60 against 38), the tip
				// shows the cheapest price instead, since nothing smaller can be bought.
				if (lowestScoreShopItem.goods_price >= liftLowestScore)
				{
					liftLowestScore = lowestScoreShopItem.goods_price;
				}
			}
			_lblNextVipDes.text = string.Format("Shop_VipTip".Translate(), liftLowestScore);
			transform.FindChild("Window/SubTitle/NextVip").GetComponent<UITable>().BeginReposition();
		}
		else
		{
			// At the top level the next-level block is hidden and the bar is shown full.
			transform.FindChild("Window/SubTitle/NextVip").gameObject.SetActive(false);
			_progressVip.value = 1;
		}
	}

	/// <summary>
	/// 显示商品列表
	/// </summary>
	private void showGoodsList()
	{
		if (GameSystem.Instance.ResourseManager.ShopItemTemplateList == null)
		{
			// The request completes later through OnGetShopItemList, which calls this method again
			// once the list is stored. vipRelevent still runs so the header is filled in
			// meanwhile.
			GameSystem.Instance.NetworkProxy.GetShopTemplateList();
			vipRelevent();
			return;
		}
		// Clears the previous items so that a rebuild after a purchase or reload does not add
		// duplicates.
		_gridGoodList.ClearChilddren();

		List<ShopItemTemplate> optionalShopItemTemplateList = null;
		// 根据购买类型来选择item
		switch (TabType)
		{
			case ShopTabType.Diamond:
				// Only enabled Money or Gift goods appear on the diamond tab.
				optionalShopItemTemplateList = GameSystem.Instance.ResourseManager.ShopItemTemplateList
					.Where(p=>(p.goods_type== (int)GoodsType.Money || p.goods_type == (int)GoodsType.Gift) && p.goods_state == (int)GoodsState.Enable).ToList();
				break;
		}

		if (optionalShopItemTemplateList != null)
		{
			// Orders by hot_state first, with order_num breaking ties.
			optionalShopItemTemplateList.SortByCustom((x, y) => { return x.hot_state.CompareTo(y.hot_state); }
				, (x, y) => { return x.order_num.CompareTo(y.order_num); });
			
			UnityEngine.Object goodsItemPrefab = transform.GetGameParam("GoodsItem");
			for (int i = 0; i < optionalShopItemTemplateList.Count; i++)
			{
				GameObject itemObj = instantiateItemPrefab(goodsItemPrefab, _gridGoodList.transform);
				ShopGoodsItem goodsItemInfo = itemObj.AddComponent<ShopGoodsItem>();
				goodsItemInfo.ShopTemplete = optionalShopItemTemplateList[i];
				goodsItemInfo.Init();
			}
		}

		_gridGoodList.BeginReposition();
		// Reset is delayed until after a fixed update, so that it happens after the grid
		// reposition has started.
		StartCoroutine(scrollViewResetPosition());
		vipRelevent();
	}

	public void OnGetShopItemList(List<ShopItemTemplate> shopItemTemplateList)
	{
		// An empty reply is treated as a failure: the list is set back to null so the next
		// showGoodsList requests it again, and OK in the dialog retries at once.
		if (shopItemTemplateList.Count > 0)
		{
			GameSystem.Instance.ResourseManager.ShopItemTemplateList = shopItemTemplateList;
			showGoodsList();
		}
		else
		{
			GameSystem.Instance.ResourseManager.ShopItemTemplateList = null;
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("GetShopListError".Translate(), DialogButtons.OKCancel, dlgResult =>
			{
				if (dlgResult == DialogResult.OK)
				{
					GameSystem.Instance.NetworkProxy.GetShopTemplateList();
				}
			});
		}
	}

	private IEnumerator scrollViewResetPosition()
	{
		yield return new WaitForFixedUpdate();
		_shopInfoScrollView.ResetPosition();
	}

	#endregion


	#region 购买商品

	/// <summary>
	/// 实例化商品列表中的一项
	/// </summary>
	/// <param name="objPrefab"></param>
	/// <param name="targetParent"></param>
	/// <returns></returns>
	private GameObject instantiateItemPrefab(UnityEngine.Object objPrefab, Transform targetParent)
	{
		// Local position, rotation and scale are reset after parenting, so each item starts at the
		// grid's origin at unit scale until the grid lays it out.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(objPrefab);
		go.transform.parent = targetParent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}


	public void receiveShopInfo(ScGetShopBuyInfo scGetShopBuyInfo)
	{
		// Only result code 1 counts as success and rebuilds the list and coin labels; any other
		// code does nothing here.
		if (scGetShopBuyInfo.ResultCode == 1)
		{
			initData(TabType);
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Shop_Success".Translate(), DialogButtons.Close, null);
			Logger.Log("购买成功！");
		}
	}

	public void OnCreateBillComplate(int resultCode, long billID, int shopItemID)
	{
		// On code 1 the bill is handed to the external caller for payment; otherwise the error
		// template dialog is shown and the shop templates are reloaded.
		if (resultCode == 1)
		{
			GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnCreateBillComplate(billID, shopItemID);
		}
		else
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByErrorTemplateID(resultCode, DialogButtons.OK, dlgResult =>
			{
				GameSystem.Instance.NetworkProxy.GetShopTemplateList();
			});
		}
	}



	/// <summary>
	/// Same flow as the overload above, for bill ids given as strings with extra parameters passed
	/// through unchanged.
	/// </summary>
	public void OnCreateBillComplate(int resultCode, string billID, int shopItemID, params string[] extraParams)
	{
		if (resultCode == 1)
		{
			GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnCreateBillComplate(billID, shopItemID, extraParams);
		}
		else
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByErrorTemplateID(resultCode, DialogButtons.OK, dlgResult =>
			{
				GameSystem.Instance.NetworkProxy.GetShopTemplateList();
			});
		}
	}
	#endregion



}
