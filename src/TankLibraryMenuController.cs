/*
 * Runs a lobby menu that lists enabled tank templates in a scrolling grid that centers on one
 * item, and shows the stats, prices and action buttons for the centered tank. Init caches widgets
 * by hierarchy path and wires the buttons. OnNavigatedTo rebuilds the list and centers on the
 * equipped tank or on a preview target. The centering callback feeds TankItem_Click, which sets
 * _selectItem, refreshes the buttons and panels, and swaps the shown 3D model. Buy and equip
 * requests go out through the network proxy behind a loading overlay: a successful
 * OnReceiveBuyTank sends an equip request, and OnReceivePutOnTank recenters, so the selection path
 * runs again. Many handlers read _selectItem and expect a centering pass to have set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;

public class TankLibraryMenuController : LobbyMenuBase
{
		/// <summary>
		/// One of seven sliders, one per row under TankAttributes/Table. setPropertyContrast
		/// switches each on and fills it with the tank's current value divided by a computed
		/// maximum.
		/// </summary>
		private UISlider _sliHpUp;
		
		private UISlider _sliGJUp;
		
		private UISlider _sliSCUp;
		
		private UISlider _sliHJUp;
		
		private UISlider _sliYDUp;
		
		private UISlider _sliBJUp;
		
		private UISlider _sliSSUp;
		
		/// <summary>
		/// Holds the spawned item prefabs. loadTankList clears its children and rebuilds them each
		/// time this menu is navigated to.
		/// </summary>
		private UIGrid _gdTankItemGrid;
		
		/// <summary>
		/// Its onFinished is set to onCenter in Init. This turns each finished centering into a
		/// selection of the centered item.
		/// </summary>
		private UICenterOnChild _centerOnChild;

		private Transform _tranButtomBar;
		
		private UIButton _btnGrowLine;
		
		private UIButton _btnZhuangbei;

		/// <summary>
		/// Lock sprite for unowned tanks; its child label and icon show the unlock price.
		/// setButtonActive, SetLockSpriteVisual and showNotBuyTankItemInfo each toggle it.
		/// </summary>
		private UISprite _spUnlockTank;

		private UILabel _lblUnlockTankTips;

		private UISprite _spUnlockTankIcon;

		private UILabel _lblUnlockTankType;
		
		private UILabel _lblCost;

		/// <summary>
		/// Buy button shown once an unowned tank's unlock conditions are met. BtnBuy_Click sends
		/// BuyTank with a second argument of 2.
		/// </summary>
		private UIButton _btnBuyTankInAlreadyUnlockState;
		
		private UILabel _lblZhuangbei;

		/// <summary>
		/// Quick-buy button. It starts hidden and is shown only when the unlock row's
		/// can_buy_with_lock allows it. BtnQuickBuy_Click sends BuyTank with a second argument of
		/// 1.
		/// </summary>
		private UIButton _btnQuickBuyTank;
		
		private UILabel _lblQuickBuyCost;

		private UISprite _spQuickBuyCostType;
		
		private UIButton _btnRecycleTank;
		
		private UIButton _btnPreview;

		private Transform _transTankAttributesBar;

		private Transform _transTankUnlockConditions;

		private Transform _tankAttributesTableTrans;

		private UILabel _lblTankUnLockConditionContent;

		private UILabel _lblTankFeature;

		private Transform _transCurTankStarShow;

		private UIGrid _gdCurTankStar;

		private UILabel _lblCurTankName;

		/// <summary>
		/// Replaced by the list that GetTankLibraryShowList returns on each load, then filtered and
		/// sorted in updateTankList.
		/// </summary>
		private List<t_player_tank_templete> _tankShowList = new List<t_player_tank_templete>();
		
		/// <summary>
		/// The item last passed to TankItem_Click. It is null until the first centering finishes,
		/// and many handlers read it without rechecking.
		/// </summary>
		private TankItemInfo _selectItem = null;
		
		private Transform _sixChart;

		/// <summary>
		/// Added to the SixChart object in Init. It draws the property chart for the equipped or
		/// selected tank.
		/// </summary>
		private TankPartPropertyInfo _tankPartPropInfo;

		private UILabel _lblTankPartMaxLevel;

		private UILabel _lblTankUnLockCostCoin;

		private UISprite _spriteLock;

		private Transform _transTankInfo;

		/// <summary>
		/// When nonzero, updateTankList centers on an item in the same tank_group as this template
		/// id instead of on the equipped tank. OnNavigatedFrom resets it to 0 unless the next menu
		/// is the growth-line or preview menu.
		/// </summary>
		private int curPreviewTankID;

		/// <summary>
		/// Must run before the first navigation here. Every widget is found by a child path, so
		/// renaming a node in the prefab makes the chained GetComponent throw a
		/// NullReferenceException.
		/// </summary>
		public void Init()
		{
				_sliHpUp = transform.Find ("TankAttributes/Table/Hp/SliderUp").GetComponent<UISlider> ();
				_sliGJUp = transform.Find ("TankAttributes/Table/Gongji/SliderUp").GetComponent<UISlider> ();
				_sliSCUp = transform.Find ("TankAttributes/Table/MaxShecheng/SliderUp").GetComponent<UISlider> ();
				_sliHJUp = transform.Find ("TankAttributes/Table/Hujia/SliderUp").GetComponent<UISlider> ();
				_sliYDUp = transform.Find ("TankAttributes/Table/MoveSpeed/SliderUp").GetComponent<UISlider> ();
				_sliBJUp = transform.Find ("TankAttributes/Table/Baoji/SliderUp").GetComponent<UISlider> ();
				_sliSSUp = transform.Find ("TankAttributes/Table/ShootingSpeed/SliderUp").GetComponent<UISlider> ();
				
				_tranButtomBar = transform.Find ("ButtomBar");
				_btnQuickBuyTank = _tranButtomBar.Find ("BtnQuickBuyTank").GetComponent<UIButton> ();
				// Hidden at start; SetQuickBuyVisual decides later whether it shows.
				_btnQuickBuyTank.gameObject.SetActive (false);
				
				_lblQuickBuyCost = _btnQuickBuyTank.transform.Find ("LabelMoney").GetComponent<UILabel> ();
				
				_spQuickBuyCostType = _btnQuickBuyTank.transform.Find ("Icon").GetComponent<UISprite> ();
				
				_btnGrowLine = _tranButtomBar.Find ("BtnGrowLine").GetComponent<UIButton> ();
				_btnRecycleTank = _tranButtomBar.Find ("BtnRecyclTank").GetComponent<UIButton> ();
				_btnPreview = _tranButtomBar.Find ("BtnPreview").GetComponent<UIButton> ();
				
				_transTankAttributesBar = transform.Find ("TankAttributes");
				_transTankUnlockConditions = _transTankAttributesBar.Find ("Condition");
				// The condition panel and its label stay hidden until an unowned tank is selected.
				_transTankUnlockConditions.gameObject.SetActive (false);
				
				_lblTankUnLockConditionContent = _transTankUnlockConditions.Find ("LabelConditionCoins").GetComponent<UILabel> ();
				_lblTankUnLockConditionContent.gameObject.SetActive (false);
				
				_lblTankFeature = _transTankUnlockConditions.Find ("LabelTankFeature").GetComponent<UILabel> ();
				_lblTankFeature.gameObject.SetActive (false);
				
				_spriteLock = _transTankUnlockConditions.Find ("SpriteLock").GetComponent<UISprite> ();
				
				_lblUnlockTankType = _transTankUnlockConditions.transform.Find ("LabelTankType").GetComponent<UILabel> ();
				
				_tankAttributesTableTrans = _transTankAttributesBar.Find ("Table");
				
				_transCurTankStarShow = transform.Find ("TankName");
				_gdCurTankStar = _transCurTankStarShow.Find ("TankStart").GetComponent<UIGrid> ();
				_lblCurTankName = _transCurTankStarShow.Find ("LabelName").GetComponent<UILabel> ();
				
				_lblZhuangbei = transform.Find ("TankZhuangbei/BTNZhuangbei/LabelZhuangbei").GetComponent<UILabel> ();
				
				_spUnlockTank = transform.Find ("TankZhuangbei/BTNUnlockTank").GetComponent<UISprite> ();
				_lblUnlockTankTips = _spUnlockTank.transform.Find ("LabelUnlockTank").GetComponent<UILabel> ();
				
				_spUnlockTankIcon = _spUnlockTank.transform.Find ("spIcon").GetComponent<UISprite> ();
				
				_btnZhuangbei = transform.Find ("TankZhuangbei/BTNZhuangbei/Fg").GetComponent<UIButton> ();
				
				_btnBuyTankInAlreadyUnlockState = transform.Find ("TankZhuangbei/BTNZhuangbeiBuy/Fg").GetComponent<UIButton> ();
				
				_transTankInfo = transform.Find ("TankInfo");
				_transTankInfo.gameObject.SetActive (false);
				
				_gdTankItemGrid = transform.Find ("LeftScrollviewContainer/LeftScrollview/grid").GetComponent<UIGrid> ();
				// UIGrid and UICenterOnChild are read from the same grid object.
				_centerOnChild = transform.Find ("LeftScrollviewContainer/LeftScrollview/grid").GetComponent<UICenterOnChild> ();

				_sixChart = transform.FindChild ("Chart/SixChart");
				
				// The chart component is added at runtime, not placed in the prefab.
				_tankPartPropInfo = _sixChart.transform.gameObject.AddComponent<TankPartPropertyInfo> ();

				Transform tankAttri = transform.Find ("TankAttributes");
				Transform condition = tankAttri.Find ("Condition");
				_lblTankFeature = condition.transform.Find ("LabelTankFeature").GetComponent<UILabel> ();
				// The unlock-cost label sits under SpriteLock, so showNotBuyTankItemInfo hides it
				// by deactivating the parent of that label.
				_lblTankUnLockCostCoin = transform.FindChild ("TankAttributes/Condition/SpriteLock/Unlockmoney/LabelMoney").GetComponent<UILabel> ();
				
				_btnPreview.AddTankUIPlaySound (TankUIPlaySound.PlayTrigger.OnClick);
				_btnQuickBuyTank.AddTankUIPlaySound (TankUIPlaySound.PlayTrigger.OnClick);
				_btnZhuangbei.AddTankUIPlaySound (TankUIPlaySound.PlayTrigger.OnClick);
				_btnRecycleTank.AddTankUIPlaySound (TankUIPlaySound.PlayTrigger.OnClick);

				// NGUI EventDelegate.Set replaces whatever is already in each onClick list, so
				// running Init again does not stack handlers.
				EventDelegate.Set (_btnBuyTankInAlreadyUnlockState.onClick, BtnBuy_Click);
				EventDelegate.Set (_btnGrowLine.onClick, ShowGrowLineWindow);
				EventDelegate.Set (_btnQuickBuyTank.onClick, BtnQuickBuy_Click);
				EventDelegate.Set (_btnZhuangbei.onClick, BtnZhuangbei_Click);
				EventDelegate.Set (_btnPreview.onClick, onBtnPreviewClick);
				EventDelegate.Set (_btnRecycleTank.onClick, recycleTank);

				// After each centering animation, onCenter selects whatever ended up in the
				// middle.
				_centerOnChild.onFinished = onCenter;
		}

		/// <summary>
		/// Does not null-check _selectItem. It hands the selected template to the preview menu
		/// before navigating, so that menu opens on this tank.
		/// </summary>
		private void onBtnPreviewClick () {
				GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.CurPreviewTank = _selectItem.TankTemplate;
				GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.NavigateTo ();
		}
		
		/// <summary>
		/// The focus id is set before navigating. OnNavigatedFrom skips restoring the equipped tank
		/// for this target, so the previewed model stays on screen.
		/// </summary>
		private void ShowGrowLineWindow ()
		{
				if (_selectItem != null) {
						GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.TankIDToFocus = _selectItem.TankTemplate.id;
						GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.NavigateTo ();
				}
		}

		/// <summary>
		/// Sends the equip request and raises the overlay. OnReceivePutOnTank lowers the overlay
		/// and applies the result.
		/// </summary>
		void BtnZhuangbei_Click ()
		{
				if (_selectItem != null) {
						GameSystem.Instance.NetworkProxy.PutOnTank (_selectItem.TankTemplate.id);
						WaitLoadingTask.BeginLoading (true);
				}
		}

		/// <summary>
		/// Prices the purchase by the unlock row's UnlockPreCostType, whatever the unlock state,
		/// and sends BuyTank with a second argument of 1. For UnlockCostType.None, cstType stays
		/// Diamond, the cost stays 0 and the message stays empty, and these values still go on to
		/// the money check.
		/// </summary>
		void BtnQuickBuy_Click ()
		{
				// Defaults for the analytics event; the switch below replaces the operation to
				// match the currency.
				TalkingDataEvent tdEvent = TalkingDataEvent.BuyTank;
				TalkDataEventOperation tdEventOperation = TalkDataEventOperation.BuyTank_CostDiamonds;
				
				if (_selectItem != null)
				{
						t_tank_unlock_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == _selectItem.TankTemplate.id);
						
						UnlockCostType uct = UnlockCostType.Diamond;
						
						uct = ((UnlockCostType)temp.UnlockPreCostType);

						string dialogMsg = string.Empty;

						CostType cstType = CostType.Diamond;

						int _costCount = 0;
						
						switch (uct)
						{
								case UnlockCostType.None:
								break;
								
								case UnlockCostType.Coin:
								cstType = CostType.Coin;

								_costCount = GetTankPriceByCostType (_selectItem.TankTemplate, UnlockCostType.Coin);
								
								dialogMsg = string.Format (Extensions.Translate ("TankBuyTipOnCoin"), _costCount, Extensions.Translate (_selectItem.TankTemplate.name));

								tdEventOperation = TalkDataEventOperation.BuyTank_CostCoins;
								
								break;
								
								case UnlockCostType.Diamond:
								cstType = CostType.Diamond;

								_costCount = GetTankPriceByCostType (_selectItem.TankTemplate, UnlockCostType.Diamond);

								dialogMsg = string.Format (Extensions.Translate ("TankBuyTipOnDiamond"), _costCount, Extensions.Translate (_selectItem.TankTemplate.name));

								tdEventOperation = TalkDataEventOperation.BuyTank_CostDiamonds;
								
								break;
								
						}

						// Funds are checked before the confirmation appears. If they fall short,
						// the shop dialog for that currency opens instead and nothing is sent.
						if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough (cstType, _costCount)) {
								GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog (dialogMsg, DialogButtons.OKCancel, dlgResult => {
										switch (dlgResult)
										{
												case DialogResult.None:
												break;
												
												case DialogResult.OK:
												// The overlay is raised before the request;
												// OnReceiveBuyTank ends it.
												WaitLoadingTask.BeginLoading (true);

												// The lambda reads _selectItem when OK is pressed,
												// not when the dialog opened.
												GameSystem.Instance.NetworkProxy.BuyTank (_selectItem.TankTemplate.id, 1);

												// Logs the discounted price that was shown in the
												// dialog, not the template's raw cost.
												SendBuyTankLog (tdEvent, tdEventOperation, _costCount, _selectItem.TankTemplate.id);

												break;
												
												case DialogResult.Cancel:
												break;
										}
								}, true);
						} else {
								GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop (cstType);
						}
				}
		}

		/// <summary>
		/// Same flow as BtnQuickBuy_Click, but the currency comes from UnlockLaterCostType when the
		/// unlock conditions are met and from UnlockPreCostType when they are not. BuyTank gets a
		/// second argument of 2 here.
		/// </summary>
		private void BtnBuy_Click ()
		{
				TalkingDataEvent tdEvent = TalkingDataEvent.BuyTank;

				TalkDataEventOperation tdEventOperation = TalkDataEventOperation.BuyTank_CostDiamonds;
				
				if (_selectItem != null)
				{
						t_tank_unlock_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == _selectItem.TankTemplate.id);
						
						UnlockCostType uct = UnlockCostType.Diamond;
						
						// isCanUnlockSelectedTank also looks up the unlock row. temp is reused
						// here only for the cost-type fields.
						if (isCanUnlockSelectedTank (_selectItem)) {
								uct = ((UnlockCostType)temp.UnlockLaterCostType);
						} else {
								uct = ((UnlockCostType)temp.UnlockPreCostType);
						}

						string dialogMsg = string.Empty;

						CostType cstType = CostType.Diamond;

						int _costCount = 0;
						
						switch (uct)
						{
								case UnlockCostType.None:
								break;
								
								case UnlockCostType.Coin:
								cstType = CostType.Coin;

								_costCount = GetTankPriceByCostType (_selectItem.TankTemplate, UnlockCostType.Coin);
								
								dialogMsg = string.Format (Extensions.Translate ("TankBuyTipOnCoin"), _costCount, Extensions.Translate (_selectItem.TankTemplate.name));
		
								tdEventOperation = TalkDataEventOperation.BuyTank_CostCoins;

								break;
								
								case UnlockCostType.Diamond:
								cstType = CostType.Diamond;

								_costCount = GetTankPriceByCostType (_selectItem.TankTemplate, UnlockCostType.Diamond);

								dialogMsg = string.Format (Extensions.Translate ("TankBuyTipOnDiamond"), _costCount, Extensions.Translate (_selectItem.TankTemplate.name));

								tdEventOperation = TalkDataEventOperation.BuyTank_CostDiamonds;

								break;
								
						}

						if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough (cstType, _costCount)) {
								GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog (dialogMsg, DialogButtons.OKCancel, dlgResult => {
										switch (dlgResult)
										{
												case DialogResult.None:
												break;
												
												case DialogResult.OK:
												WaitLoadingTask.BeginLoading (true);
												
												GameSystem.Instance.NetworkProxy.BuyTank (_selectItem.TankTemplate.id, 2);

												SendBuyTankLog (tdEvent, tdEventOperation, _costCount, _selectItem.TankTemplate.id);
												
												break;
												
												case DialogResult.Cancel:
												break;
										}
								}, true);
						} else {
								GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop (cstType);
						}
				}
		}

		/// <summary>
		/// Sends two analytics events: one carries the operation, the count and the tank id under
		/// the BuyTank_Type key; the other is keyed by the tank id string under BuyTankByType.
		/// </summary>
		private void SendBuyTankLog (TalkingDataEvent tdEvent, TalkDataEventOperation tdEventOperation, int count, int tankID) {
				GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent (tdEvent, tdEventOperation, count, TalkDataEventOperation.BuyTank_Type, tankID.ToString ());

				// 按坦克类型购买坦克
				GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent (TalkingDataEvent.BuyTankByType, tankID.ToString (), count);
		}

		/// <summary>
		/// Only asks the server for recycle info and changes no local state. Contains compares
		/// template objects, while the other ownership checks in this class compare ids.
		/// </summary>
		private void recycleTank ()
		{
				if (_selectItem != null && GameSystem.Instance.PlayerInfo.TankList.Contains (_selectItem.TankTemplate)) {
						GameSystem.Instance.NetworkProxy.GetTankRecycleInfo (_selectItem.TankTemplate.id);
				}
		}

		/// <summary>
		/// Unless the next menu is the growth-line or preview menu, this clears the preview id,
		/// shows the equipped tank again, and then unloads the model of the last selected tank.
		/// Leaving for the start menu also restores the camera orbit backed up in OnNavigatedTo.
		/// Part focus and the yaw-offset state are reset on every exit.
		/// </summary>
		public override void OnNavigatedFrom (NavigationEventArgs navigateToArgs)
		{
				base.OnNavigatedFrom (navigateToArgs);

				if (navigateToArgs.UILobbyMenu != GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController && navigateToArgs.UILobbyMenu != GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController) {
						// 恢复当前展示坦克
						RestPreviewTank (0);
						// The unload runs in the ShowTank callback, so the equipped model is up
						// before the previous one is released.
						GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank (GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, () => {

								string lastTankResID = string.Empty;

								if (_selectItem != null && _selectItem.TankTemplate != null) {
										lastTankResID = Extensions.GetTankResID (_selectItem.TankTemplate);
								}

								unloadTankRes (lastTankResID);
						});
				}

				if (navigateToArgs.UILobbyMenu == GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController) {
						GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.RestoreOrbitPos ();
				}
				
				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart (TankPartType.None);

				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState (false);
		}

		/// <summary>
		/// The orbit is backed up before the camera yaw is changed, so OnNavigatedFrom can restore
		/// it when returning to the start menu.
		/// </summary>
		public override void OnNavigatedTo (NavigationEventArgs navigateFromArgs)
		{
				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.BackupOrbitPos ();

				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetViewTankCameraYAngle (-10f);

				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState (true);

				base.OnNavigatedTo (navigateFromArgs);

				// Rebuilding the list starts a centering pass, and that pass selects a tank
				// through onCenter.
				loadTankList ();
				
				int tankID = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;
				
				// The chart shows the equipped tank first. TankItem_Click redraws it only if the
				// centered tank has a different resource id from the previous selection.
				TankSixChartInfo info = new TankSixChartInfo ();				
				info.showTankID = tankID;
				info.propertyPercentList = GameSystem.Instance.PlayerInfo.getTankPropList (tankID);
				info.sixChartColor = new Color (0.0f, 0.70980394f, 0.98039216f);
				info.localPos = Vector3.back;
				
				GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization (true);

				_tankPartPropInfo.FadeTankPartProperty (info);

				GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart (TankPartType.PointRightFocusTank);
		}

		/// <summary>
		/// Call before navigating here to center the list on that template's tank group. Passing 0
		/// centers on the equipped tank.
		/// </summary>
		public void RestPreviewTank (int tankID)
		{
				curPreviewTankID = tankID;
		}

		/// <summary>
		/// Clear empties the list object the field held before; the field is then pointed at the
		/// list GetTankLibraryShowList returns. The grid children are then destroyed and rebuilt.
		/// </summary>
		private void loadTankList ()
		{
				_tankShowList.Clear ();
						
				_tankShowList = GameSystem.Instance.PlayerInfo.GetTankLibraryShowList ();

				_gdTankItemGrid.ClearChilddren ();
				
				updateTankList ();
		}
		
		/// <summary>
		/// Spawns one item per template with enabled == 1, in ascending tank_sequence order, and
		/// attaches a TankItemInfo to each. Two transforms are tracked: the equipped tank's item
		/// and, for a preview, an item in the preview tank's group. A later match overwrites an
		/// earlier one, so if two items share the group, the later one in sequence order is
		/// centered.
		/// </summary>
		private void updateTankList ()
		{
				Transform centerTrans = null;

				Transform targetTank = null;
						
				UnityEngine.Object tankItemPrefab = transform.GetGameParam ("TankLibraryItem");
						
				foreach (t_player_tank_templete temp in _tankShowList.SortByCustom ((x, y) => x.tank_sequence.CompareTo (y.tank_sequence))) {
								if (temp.enabled == 1) {
										GameObject tankItemObj = Instantiate (tankItemPrefab) as GameObject;
								
										tankItemObj.transform.parent = _gdTankItemGrid.transform;
										tankItemObj.transform.localPosition = Vector3.zero;
										tankItemObj.transform.localScale = Vector3.one;
										tankItemObj.transform.rotation = Quaternion.identity;
								
										TankItemInfo tankItemInfo = tankItemObj.gameObject.AddComponent<TankItemInfo> ();
								
										tankItemInfo.TankTemplate = temp;
								
										tankItemInfo.InitData ();

										// This lookup does not depend on the loop item, so each
										// iteration gets the same result.
										t_player_tank_templete tank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find (p => p.id == curPreviewTankID);

										if (tank != null && tank.GetTankBaseTemplate ().tank_group == tankItemInfo.TankTemplate.GetTankBaseTemplate ().tank_group) {
												targetTank = tankItemObj.transform;
										}

										if (GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId == temp.id) {
												centerTrans = tankItemObj.transform;
										}
								}
						}
						
						// Grid layout and scroll position are reset before centering, so the
						// center target is measured against the fresh layout.
						_gdTankItemGrid.BeginReposition (null);
						
						_gdTankItemGrid.transform.parent.GetComponent<UIScrollView> ().disableDragIfFits = true;
						
						_gdTankItemGrid.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();

						// Both branches raise the overlay, and onCenter lowers it when centering
						// finishes. The equipped-tank branch waits 0.02 seconds and recenters
						// first, giving the new items time to lay out.
						if (curPreviewTankID != 0) {
								WaitLoadingTask.BeginLoading (true);
								_centerOnChild.CenterOn (targetTank);
						} else {
								GameSystem.Instance.GameBaseController.WaitCallBack (0.02f, () => {
										WaitLoadingTask.BeginLoading (true);
										_centerOnChild.Recenter ();
										_centerOnChild.CenterOn (centerTrans);
								});
						}
		}
		
		/// <summary>
		/// The previous resource id is read before _selectItem is replaced. Order matters, because
		/// setButtonActive and the info panels read the new _selectItem. Owned tanks get the stat
		/// table; unowned ones get the condition and price panel.
		/// </summary>
		public void TankItem_Click (TankItemInfo info)
		{
				GameSystem.Instance.SoundManager.Play (SoundManager.SoundMode.Select);

				string lastTankResID = string.Empty;

				if (_selectItem != null && _selectItem.TankTemplate != null) {
						lastTankResID = Extensions.GetTankResID (_selectItem.TankTemplate);
				}
						
				_selectItem = info;
				
				setTankItemSelected (info);
				
				setButtonActive (info.TankTemplate);
				
				showCurTankInfo (info.TankTemplate);
				
				if (GameSystem.Instance.PlayerInfo.TankList.Exists (p => p.id == info.TankTemplate.id)) {
						showSelectedTankItemInfo (info);
				} else {
						showNotBuyTankItemInfo (info);
				}

				// The chart is redrawn and the model swapped only when the resource id changes.
				// Two templates that share a resource id keep the current model and chart.
				if (lastTankResID != Extensions.GetTankResID (info.TankTemplate)) {
						// 六边形图
						TankSixChartInfo chartInfo = new TankSixChartInfo ();
						
						chartInfo.showTankID = info.TankTemplate.id;
					
						chartInfo.propertyPercentList = GameSystem.Instance.PlayerInfo.getTankPropList (info.TankTemplate.id);
						
						chartInfo.sixChartColor = new Color (0.0f, 0.70980394f, 0.98039216f);
					
						chartInfo.localPos = Vector3.back;
						
						_tankPartPropInfo.FadeTankPartProperty (chartInfo);
						
						// The old resource is released in the callback, after the new model is
						// shown.
						GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank (info.TankTemplate.id, () => {
								unloadTankRes (lastTankResID);
						});
				}			
		}
		
		/// <summary>
		/// Does nothing for an empty id or for the equipped tank's resource, so the equipped model
		/// stays loaded. Otherwise it unloads the bundle path recorded for that resource id.
		/// </summary>
		private void unloadTankRes (string lastTankResID)
		{
				if (!string.IsNullOrEmpty (lastTankResID) 
						&& GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate ().GetTankResID () != lastTankResID) {
						ResourseItemInfo lastResInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID (lastTankResID);
						
						GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource (lastResInfo.ResoursePath, true);
				}				
		}
		
		private void showNotBuyTankItemInfo (TankItemInfo info)
		{
				// flag is true here, so this line only turns the condition label on; the branches
				// below decide what it shows.
				bool flag = true;

				SetTankAttributeInfoVisual (true);
				
				SetQuickBuyVisual (true);
				
				_lblTankUnLockConditionContent.gameObject.SetActive (flag);
				
				_lblTankFeature.gameObject.SetActive (true);
				
				_lblTankFeature.text = string.Format ("{0}{1}", Extensions.Translate ("TankFeature"), Extensions.Translate (info.TankTemplate.tank_features_description));
				
				// The type prefix is a fixed string literal, not a translation key.
				_lblUnlockTankType.text = "类型：" + GameSystem.Instance.CommonService.GetRightTankType ((TankType)info.TankTemplate.tonnage_type);
				
				base.transform.Find ("TankInfo/Table").GetComponent<UITable> ().BeginReposition ();
				
				// The lock sprite is toggled here only when buying without unlocking is not
				// allowed.
				if (!isCurTankCanBuyWithoutUnlock ()) {
						SetLockSpriteVisual ();
				}
				
				t_tank_unlock_templete unlockTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == info.TankTemplate.id);

				// Conditions met: the condition text and the lock-cost row are hidden, and the
				// quick-buy price follows UnlockPreCostType, with value 10 taking the coin price
				// and gold icon.
				if (isCanUnlockSelectedTank (info)) {
						_lblTankUnLockConditionContent.gameObject.SetActive (true);
						
						_lblTankUnLockConditionContent.gameObject.SetActive (false);
						
						_lblTankUnLockCostCoin.transform.parent.gameObject.SetActive (false);
						
						if (unlockTemp.UnlockPreCostType == 10) {
								_lblQuickBuyCost.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Coin).ToString ();
								_spQuickBuyCostType.spriteName = "IconGold";
						} else {
								_lblQuickBuyCost.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Diamond).ToString ();

								_spQuickBuyCostType.spriteName = "IconDrill";
						}
				} else {
						_lblTankUnLockConditionContent.gameObject.SetActive (true);
						
						// Fills the placeholder in the translated description. For example, a text
						// "Reach level #unlock_value#" with unlock_value "20" becomes "Reach level
						// 20".
						_lblTankUnLockConditionContent.text = Extensions.Translate (unlockTemp.unlock_des).Replace ("#unlock_value#", unlockTemp.unlock_value);
						
						// The coin branch below overwrites this with the discounted coin price.
						// The other branch leaves the raw cost_cy_coin in place and writes the
						// quick-buy label instead.
						_lblTankUnLockCostCoin.text = info.TankTemplate.cost_cy_coin.ToString ();
						
						if (unlockTemp.UnlockPreCostType == 10) {
								_lblTankUnLockCostCoin.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Coin).ToString ();
								
								_spQuickBuyCostType.spriteName = "IconGold";
						} else {
								_lblQuickBuyCost.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Diamond).ToString ();
								
								_spQuickBuyCostType.spriteName = "IconDrill";
						}
						
						// The lock sprite's price and icon follow UnlockLaterCostType. The sprite
						// is hidden when that currency's template price is 0 or lower, or when the
						// unlock type is AlwaysUnlock.
						if (unlockTemp.UnlockLaterCostType == 10) {
								_lblUnlockTankTips.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Coin).ToString ();
								
								_spUnlockTankIcon.spriteName = "IconGold";
								
								if (info.TankTemplate.cost_cy_coin <= 0 || unlockTemp.unlock_type == (int)TankUnLockType.AlwaysUnlock) {
										_spUnlockTank.gameObject.SetActive (false);
								}
						} else {
								_lblUnlockTankTips.text = GetTankPriceByCostType (info.TankTemplate, UnlockCostType.Diamond).ToString ();
								
								_spUnlockTankIcon.spriteName = "IconDrill";
								
								if (info.TankTemplate.cost_cy_diamond <= 0 || unlockTemp.unlock_type == (int)TankUnLockType.AlwaysUnlock) {
										_spUnlockTank.gameObject.SetActive (false);
								}
						}
				}
		}

		/// <summary>
		/// Checks the unlock row's conditions against the player's state. Level and VIP use &gt;=
		/// but honour uses &gt;: with unlock_value "20", level 20 passes while honour 20 fails and
		/// honour 21 passes. Numeric unlock values go through int.Parse, which throws on text that
		/// is not a number. AlwaysUnlock and unknown types return false.
		/// </summary>
		private bool isCanUnlockSelectedTank (TankItemInfo info)
		{
				bool unLocked = false;
				
				t_tank_unlock_templete unlockTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == info.TankTemplate.id);
				
				switch ((TankUnLockType)unlockTemp.unlock_type) {
				
				case TankUnLockType.None:
						unLocked = true;
						break;
				
				case TankUnLockType.LevelUnlock:
						if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level >= int.Parse (unlockTemp.unlock_value)) {
								unLocked = true;
						}
						break;
				
				case TankUnLockType.HonourUnlock:
						if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Honor > int.Parse (unlockTemp.unlock_value)) {
								unLocked = true;
						}
						break;
				
				case TankUnLockType.VIPUnlock:
						if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel >= int.Parse (unlockTemp.unlock_value)) {
								unLocked = true;
						}
						break;
			
				case TankUnLockType.TankUnlock:
						// unlock_value is a '|'-separated list of tank ids; owning any one of them
						// is enough. For example, "101|102" passes if tank 102 is owned.
						string[] needTankId = unlockTemp.unlock_value.Split ('|');

						for (int i = 0; i < needTankId.Length; i++) {
								if (GameSystem.Instance.PlayerInfo.TankList.Exists (p => p.id == int.Parse (needTankId [i]))) {
										unLocked = true;
										
										break;
								}
						}
						
						break;
						
				case TankUnLockType.ActivityUnLock:
					
					int type = int.Parse (unlockTemp.unlock_value);
					
					// Where returns a sequence, not null, so the null checks below are always met.
					// If no activity matches the template id, none is incomplete and the tank
					// counts as unlocked.
					IEnumerable<ActivityStateInfo> activities = GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ActivityStateInfoList.Where (p => p.ActivityTempleteID == type);

					if (activities != null) {
							IEnumerable<ActivityStateInfo> unCompleteActivities = activities.Where (p => p.State != ActivityState.Complete);
							
							if (unCompleteActivities != null && unCompleteActivities.Count () > 0) {
									return false;
							} else {
									unLocked = true;
							}
					}
					
					break;
					
				case TankUnLockType.SevenLoginUnlock:
						unLocked = GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.IsPlayerCompleteSevenLogin;
						break;
				
				// Passes if any listed tank is owned and its part levels, from
				// PlayerInfo.GetTankPartlevels, equal its maximum from
				// PlayerInfo.GetCurTankPartMaxLevels. An empty unlock_value stays locked.
				case TankUnLockType.MaxPartLevelAndSkillLevel:
						unLocked = false;
						
						if (!string.IsNullOrEmpty (unlockTemp.unlock_value)) {
							
								string[] unlockValue = unlockTemp.unlock_value.Split ('|');

								for (int i = 0; i < unlockValue.Length; i++) {
										if (GameSystem.Instance.PlayerInfo.TankList.Exists (p => p.id == int.Parse (unlockValue [i])) && GameSystem.Instance.PlayerInfo.GetTankPartlevels (int.Parse (unlockValue [i])) == GameSystem.Instance.PlayerInfo.GetCurTankPartMaxLevels (int.Parse (unlockValue [i]))) {
												unLocked = true;
										}								
								}
						}
				
				break;
				
				case TankUnLockType.AlwaysUnlock:
						unLocked = false;
						break;
						
				default:
						break;
				}
				
				return unLocked;
		}
		
		/// <summary>
		/// Looks up the discount row whose discount_id equals the tank id, so every priced tank
		/// needs one. The discount is scaled by 1/10000 and the result is truncated. Example:
		/// cost_cy_diamond 333 with discount 7500 gives 333 × 0.75 = 249.75, returned as 249. A
		/// discount of 10000 gives full price. Cost types other than Coin or Diamond give 0.
		/// </summary>
		public int GetTankPriceByCostType (t_player_tank_templete tankTempInfo, UnlockCostType costType)
		{
				int tankCost = 0;
				
				float tempDiscount = (GameSystem.Instance.ResourseManager.BaseData.t_discount_templete_List.Find (p => p.discount_id == tankTempInfo.id).discount / 10000f);
				
				switch (costType)
				{
				
				case UnlockCostType.Coin:
						tankCost = tankTempInfo.cost_cy_coin;
						break;
				
				case UnlockCostType.Diamond:
						tankCost = tankTempInfo.cost_cy_diamond;
						break;
				}
				
				return (int)(tankCost * tempDiscount);
		}
		
		/// <summary>
		/// Owned tank: the stat table shows, the condition panel and quick-buy button are hidden,
		/// and the feature text comes from GetGameWordValue rather than Translate.
		/// </summary>
		private void showSelectedTankItemInfo (TankItemInfo info)
		{
				SetTankAttributeInfoVisual (false);
					
				SetQuickBuyVisual (false);
				
				_lblTankFeature.gameObject.SetActive (true);
				
				_lblTankFeature.text = string.Format ("{0}{1}", Extensions.Translate ("TankFeature"), GameSystem.Instance.ResourseManager.GetGameWordValue (info.TankTemplate.tank_features_description));

				setPropertyContrast (info.TankTemplate);	
		}
		
		/// <summary>
		/// Sums PartTemplate.level over the tank's part list. For example, parts at levels 3, 5 and
		/// 2 give 10.
		/// </summary>
		public int GetCurTankPartlevels (int tankID)
		{
				int sumPartLevel = 0;
			
				List<TankPartModel> curTankPartList = GameSystem.Instance.PlayerInfo.TankPartList [tankID];
			
				foreach (TankPartModel model in curTankPartList) {
						sumPartLevel += model.PartTemplate.level;
				}
			
				return sumPartLevel;
		}
		
		/// <summary>
		/// For each part, finds its type row. tank_id_maxlevel holds "tankId,max" pairs joined by
		/// '|', and the max of every pair whose id equals tankID is added. Example: "101,10|102,15"
		/// with tankID 102 adds 15 for that part.
		/// </summary>
		public int GetCurTankPartMaxLevels (int tankID)
		{
				int tankMaxLevel = 0;

				var curTankPartList = GameSystem.Instance.PlayerInfo.TankPartList [tankID];

				foreach (TankPartModel tankPartItem in curTankPartList) {

						string temp = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find (p => p.detail_type_id == tankPartItem.PartTemplate.tank_part_type_id).tank_id_maxlevel;
			
						foreach (var item in temp.Split('|')) {
							
								string[] splits = item.Split (',');
					
								if (int.Parse (splits [0]) == tankID) {
										tankMaxLevel += int.Parse (splits [1]);
								}
						}
				}

				return tankMaxLevel;
		}

		/// <summary>
		/// Lowers the overlay raised before centering or by an equip request. If nothing is
		/// centered, no selection happens.
		/// </summary>
		private void onCenter ()
		{
				WaitLoadingTask.EndLoading ();
			
				if (_centerOnChild.centeredObject) {
						TankItemInfo info = _centerOnChild.centeredObject.GetComponent<TankItemInfo> ();

						TankItem_Click (info);
				}
		}
		
		/// <summary>
		/// Clears the flag on every other grid child, so every child must carry a TankItemInfo.
		/// </summary>
		private void setTankItemSelected (TankItemInfo info)
		{
				foreach (Transform trans in _gdTankItemGrid.transform) {
						TankItemInfo itemInfo = trans.GetComponent<TankItemInfo> ();
				
						if (itemInfo != info) {
								itemInfo.IsSelected = false;
						}
				}
		
				info.IsSelected = true;
		}
		
		/// <summary>
		/// Ends the buy overlay. On success it adds the template to the local owned list unless
		/// that id is already there, refreshes the buttons, and sends an equip request for
		/// _selectItem, not for the id in the response. A new overlay then covers the equip round
		/// trip. On failure only the overlay ends.
		/// </summary>
		public void OnReceiveBuyTank (ScBuyTank scBuyTank)
		{
				WaitLoadingTask.EndLoading ();
				
				if (scBuyTank.IsSuccess) {
						t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find (p => p.id == scBuyTank.TankID);
				
						if (GameSystem.Instance.PlayerInfo.TankList.Find (p => p.id == tankTemplate.id) == null) {
								GameSystem.Instance.PlayerInfo.TankList.Add (tankTemplate);
						}

						setButtonActive (_selectItem.TankTemplate);

						GameSystem.Instance.NetworkProxy.PutOnTank (_selectItem.TankTemplate.id);

						WaitLoadingTask.BeginLoading (true);
				}
		}
		
		/// <summary>
		/// On success it records the new equipped id and reruns onCenter, so the centered item is
		/// selected again and its panels show the owned state. On failure the result code is shown
		/// in a dialog.
		/// </summary>
		public void OnReceivePutOnTank (ScPutOnTank scPutOnTank)
		{
				WaitLoadingTask.EndLoading ();

				if (scPutOnTank.IsSuccess) {
						GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId = scPutOnTank.TankID;
						
						setButtonActive (_selectItem.TankTemplate);
						
						onCenter ();
				} else {
						GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog (scPutOnTank.ResultCode, DialogButtons.OK, null, true);
				}
		}
		
		/// <summary>
		/// Hides every action widget, then turns on the ones that fit: equip and recycle for owned
		/// tanks, with equip disabled and relabelled when the tank is the equipped one. Unowned
		/// tanks get the lock sprite or the buy button. The unowned branch checks _selectItem, not
		/// tankInfo, and every caller passes _selectItem's template.
		/// </summary>
		private void setButtonActive (t_player_tank_templete tankInfo)
		{
				transform.Find ("TankZhuangbei").gameObject.SetActive (true);
				
				_btnBuyTankInAlreadyUnlockState.transform.parent.gameObject.SetActive (false);
				
				_btnZhuangbei.transform.parent.gameObject.SetActive (false);
				
				_spUnlockTank.gameObject.SetActive (false);
				
				_btnRecycleTank.gameObject.SetActive (false);
				
				if (GameSystem.Instance.PlayerInfo.TankList.Exists (p => p.id == tankInfo.id)) {
						_btnZhuangbei.transform.parent.gameObject.SetActive (true);
						
						_btnRecycleTank.gameObject.SetActive (true);
						
						if (GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId == tankInfo.id) {
								_btnZhuangbei.isEnabled = false;

								_lblZhuangbei.text = Extensions.Translate ("AlreadyEquip");
						} else {
								_btnZhuangbei.isEnabled = true;
								
								_lblZhuangbei.text = Extensions.Translate ("Label_Zhuangbei");
						}
				} else {
						if (!isCanUnlockSelectedTank (_selectItem)) {
								_spUnlockTank.gameObject.SetActive (true);
						} else {
								SetBuyTankButtomInfo ();
								
								_btnBuyTankInAlreadyUnlockState.transform.parent.gameObject.SetActive (true);
						}
				}
		}
		
		/// <summary>
		/// The bar stays on. true shows the unlock-condition panel, and false shows the stat table.
		/// </summary>
		private void SetTankAttributeInfoVisual (bool visualState)
		{
				_transTankAttributesBar.gameObject.SetActive (true);
				
				_tankAttributesTableTrans.gameObject.SetActive (!visualState);
				
				_transTankUnlockConditions.gameObject.SetActive (visualState);
		}
		
		/// <summary>
		/// The button shows only if the selected tank's unlock row allows buying while locked;
		/// otherwise it is hidden whatever visualState is.
		/// </summary>
		private void SetQuickBuyVisual (bool visualState)
		{
				if (isCurTankCanBuyWithoutUnlock ()) {
						_btnQuickBuyTank.gameObject.SetActive (visualState);
				} else {
						_btnQuickBuyTank.gameObject.SetActive (false);
				}
		}
		
		private void SetLockSpriteVisual ()
		{
				if (isCanUnlockSelectedTank (_selectItem)) {
						_spUnlockTank.gameObject.SetActive (false);
				} else {
						_spUnlockTank.gameObject.SetActive (true);
				}
		}
		
		/// <summary>
		/// Fills the buy button from UnlockLaterCostType, with value 10 showing coins. It shows the
		/// raw template price, while the confirmation dialog uses GetTankPriceByCostType.
		/// </summary>
		private void SetBuyTankButtomInfo ()
		{
				TankItemInfo info = _selectItem;
				
				Transform transButtomMoney = _btnBuyTankInAlreadyUnlockState.transform.parent;
				
				UISprite spBuyType = transButtomMoney.Find ("Icon").GetComponent<UISprite> ();
				
				UILabel lblBuyTypeValu = transButtomMoney.Find ("LabelMoney").GetComponent<UILabel> ();

				t_tank_unlock_templete unlockTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == info.TankTemplate.id);
				
				if (unlockTemp.UnlockLaterCostType == 10) {
						// 金币
						lblBuyTypeValu.text = info.TankTemplate.cost_cy_coin.ToString ();
						
						spBuyType.spriteName = "IconGold";
				} else {
						lblBuyTypeValu.text = info.TankTemplate.cost_cy_diamond.ToString ();
						
						spBuyType.spriteName = "IconDrill";
				}
		}
		
		/// <summary>
		/// Returns false with no selection, no unlock row, or a can_buy_with_lock value other than
		/// AllowBuy.
		/// </summary>
		private bool isCurTankCanBuyWithoutUnlock ()
		{
				bool isCan = false;
				
				if (_selectItem != null) {	
						t_tank_unlock_templete unlockTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find (p => p.id == _selectItem.TankTemplate.id);
						
						if (unlockTemp != null) {
								switch ((UnlockBuyType)unlockTemp.can_buy_with_lock) {
										case UnlockBuyType.AllowBuy:
										isCan = true;
										break;
										
										case UnlockBuyType.UnallowedBuy:
										isCan = false;
										break;
								}
						}
				}
				
				return isCan;
		}
		
		private void showCurTankInfo (t_player_tank_templete curPreviewTank)
		{
				string title = GameSystem.Instance.ResourseManager.GetGameWordValue (curPreviewTank.GetTankNameKey ());
				
				_lblCurTankName.text = title;
				
				GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar (curPreviewTank, _gdCurTankStar);
		}
		
		/// <summary>
		/// Each maximum is the template's base stat plus the largest matching aa_ bonus among this
		/// tank's part detail rows, and each slider shows the current value divided by that
		/// maximum. Example: p_hp 1000 with a best aa_hp of 500 gives a maximum of 1500, so a
		/// current HP of 1200 fills 0.8. TankAttributeDict must hold the tank's id.
		/// </summary>
		private void setPropertyContrast (t_player_tank_templete selectedTankTemplate)
		{
				_sliHpUp.gameObject.SetActive (true);

				_sliGJUp.gameObject.SetActive (true);

				_sliSCUp.gameObject.SetActive (true);

				_sliBJUp.gameObject.SetActive (true);

				_sliYDUp.gameObject.SetActive (true);

				_sliSSUp.gameObject.SetActive (true);

				_sliHJUp.gameObject.SetActive (true);

				float MaxHp_Maximum = selectedTankTemplate.p_hp + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_hp.CompareTo (x.aa_hp)).FirstOrDefault ().aa_hp;
				
				float Attack_Maximum = selectedTankTemplate.p_attack + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_attack.CompareTo (x.aa_attack)).FirstOrDefault ().aa_attack;
				
				float Movement_Maximum = selectedTankTemplate.p_movement + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).
				OrderByCustom ((x, y) => y.aa_movement.CompareTo (x.aa_movement)).FirstOrDefault ().aa_movement;
				
				float RPM_Maximum = selectedTankTemplate.p_rpm + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_rpm.CompareTo (x.aa_rpm)).FirstOrDefault ().aa_rpm;
				
				// Crit pairs p_crit_value with aa_crit_rate, and range uses p_distance3 with
				// aa_distance.
				float Crit_Maximum = selectedTankTemplate.p_crit_value + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_crit_rate.CompareTo (x.aa_crit_rate)).FirstOrDefault ().aa_crit_rate;
				
				float AttackDistance_Maximum = selectedTankTemplate.p_distance3 + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_distance.CompareTo (x.aa_distance)).FirstOrDefault ().aa_distance;
				
				float Ammor_Maximum = selectedTankTemplate.p_armor + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where (p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom ((x, y) => y.aa_armor.CompareTo (x.aa_armor)).FirstOrDefault ().aa_armor;
				
				float HpValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].MaxHp;
				
				float AttackValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].Attack;
				
				float CritValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].Crit;
				
				float AttackDistanceValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].AttackDistance;
				
				float MoveValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].MoveSpeed;
				
				float RPM_Value = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].RPM;

				float hujiaValue = GameSystem.Instance.PlayerInfo.TankAttributeDict [selectedTankTemplate.id].Ammor;
				
				_sliHpUp.value = HpValue / MaxHp_Maximum;
				
				string hp_temp = HpValue.ToString ();
				
				_sliHpUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = hp_temp;
				
				_sliGJUp.value = AttackValue / Attack_Maximum;
				
				string aa_temp = AttackValue.ToString ();
				
				_sliGJUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = aa_temp;
				
				_sliSCUp.value = AttackDistanceValue / AttackDistance_Maximum;
				
				string aaRange_temp = AttackDistanceValue.ToString ();
				
				_sliSCUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = aaRange_temp;
				
				_sliBJUp.value = CritValue / Crit_Maximum;
				
				string critRate_temp = CritValue.ToString ();
				
				_sliBJUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = critRate_temp;
				
				_sliYDUp.value = MoveValue / Movement_Maximum;
				
				// Converts the move value for display. For example, 500 × 3.6 / 100 × 3 = 54,
				// shown as "54.0km/h".
				string moveSpeed_temp = string.Format ("{0}km/h", Math.Round ((MoveValue * 3.6f / 100 * 3), 1).ToString ("f1"));
				
				_sliYDUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = moveSpeed_temp;
				
				int commonSkillCD = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find (p => p.id == selectedTankTemplate.tank_common_skill).skill_CD;
				
				_sliSSUp.value = RPM_Value / RPM_Maximum;
				
				// The division by 1000 below treats this cooldown as milliseconds. A 1500 ms
				// cooldown gives 60 / 1.5 = 40, shown as "40.0rpm".
				float millMilleseCD = GameSystem.Instance.CommonService.GetSkillCDMillise (RPM_Value, commonSkillCD);
				
				string shootSpeed_temp = string.Format ("{0}rpm", Math.Round (60 / (millMilleseCD / 1000), 1).ToString ("f1"));
				
				_sliSSUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = shootSpeed_temp;
				
				_sliHJUp.value = hujiaValue / Ammor_Maximum;
				
				string armor_temp = hujiaValue.ToString ();
				
				_sliHJUp.transform.Find ("LabelValue").GetComponent<UILabel> ().text = armor_temp;
		}

		/// <summary>
		/// Adds a TweenAlpha to the bar's first child that fades it from 1 to 0 and back every 0.5
		/// seconds. Each call adds another tween component.
		/// </summary>
		private void changePregressColor (UIProgressBar progressBar) {
				TweenAlpha temp = progressBar.transform.GetChild (0).gameObject.AddComponent<TweenAlpha> ();

				temp.from = 1f;
				temp.to = 0f;
				temp.style = UITweener.Style.PingPong;
				temp.duration = 0.5f;
		}

}
