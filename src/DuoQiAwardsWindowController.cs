/*
 * Shows the end-of-battle awards screen for MatchMode.GetFlagMatch battles, in two stages.
 * ReciveBattleAwards opens the window and stores the awards. It then shows an end panel whose
 * title, colour and sound follow the battle result. Two seconds later ShowRaecord opens the record
 * window with showReciveBattleAwards set as CloseWindowBack. That method swaps the end panel for
 * the full results window and fills the earnings rows, totals, statistics and loot grid from the
 * stored awards. InitUI must run before all of this, because every later step uses the transforms
 * and labels it looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class DuoQiAwardsWindowController : BaseAwards, IBattleModelAwards {
	private Transform _transbattleResult;
	private Transform _transbattleResultGrid;
	private UISprite _spriteMvpIcon;

	private Transform _tfNormalAward;
	private UILabel _lblNormalExp;
	private UILabel _lblNormalCoin;

	private Transform _tfBattleAward;
	private UILabel _lblBattleExp;
	private UILabel _lblBattleCoin;

	private Transform _tfMvpAward;
	private UILabel _lblMvpExp;
	private UILabel _lblMvpCoin;

	private Transform _tfVipAward;
	private UILabel _lblVipExp;
	private UILabel _lblVipCoin;

	private Transform _tfTotalAward;
	private UILabel _lblTotalExp;
	private UILabel _lblTotalCoin;

	private UILabel _zhanQiProgress;

	private Transform _battleData;
	private UITexture _playerTankTexture;
	private UILabel _lblPlayerTankType;
	private UILabel _lblKillTanlNumber;
	private UILabel _lblDeathNunber;
	private UILabel _lblFireStarterNumber;
	private UILabel _lblHitRate;
	private UILabel _lblTotalDamege;

	private Transform _tfZLP;
	private Transform _tfBooty;
	private UIButton _btnResults;
	private UIButton _btnContinue;

	private Transform _endPanel;

	/// <summary>
	/// Set by ReciveBattleAwards and read by showReciveBattleAwards. The second stage therefore
	/// depends on the first having run.
	/// </summary>
	private ScBattleAwards _awards;

	/// <summary>
	/// Looks up every row under BattleResault/Grid by fixed child paths. In each row, LabelMoney
	/// holds experience and LabelDiamond holds coin. It wires both buttons and hides the end panel,
	/// mask, top bar, booty background and box tips until awards arrive. A renamed child makes Find
	/// return null, and the GetComponent call that follows then throws.
	/// </summary>
	public override void InitUI() {
		base.InitUI();

		_multifoldProfitIcon = _windowDuoQi.Find("MultifoldProfitIcon/MultifoldProfitIcon").GetComponent<UISprite>();

		_transbattleResult = _windowDuoQi.Find("BattleResault");
		_transbattleResultGrid = _transbattleResult.Find("Grid");
		_spriteMvpIcon = _transbattleResult.Find("Title/IconMVP").GetComponent<UISprite>();

		_tfNormalAward = _transbattleResultGrid.Find("NormalEarning");
		_lblNormalExp = _tfNormalAward.Find("LabelMoney").GetComponent<UILabel>();
		_lblNormalCoin = _tfNormalAward.Find("LabelDiamond").GetComponent<UILabel>();

		_tfBattleAward = _transbattleResultGrid.Find("BattleEarning");
		_lblBattleExp = _tfBattleAward.Find("LabelMoney").GetComponent<UILabel>();
		_lblBattleCoin = _tfBattleAward.Find("LabelDiamond").GetComponent<UILabel>();

		_tfMvpAward = _transbattleResultGrid.Find("MvpEarning");
		_lblMvpExp = _tfMvpAward.Find("LabelMoney").GetComponent<UILabel>();
		_lblMvpCoin = _tfMvpAward.Find("LabelDiamond").GetComponent<UILabel>();

		_tfVipAward = _transbattleResultGrid.Find("VipEarning");
		_lblVipExp = _tfVipAward.Find("LabelMoney").GetComponent<UILabel>();
		_lblVipCoin = _tfVipAward.Find("LabelDiamond").GetComponent<UILabel>();

		_tfTotalAward = _transbattleResultGrid.Find("TotalEarning");
		_lblTotalExp = _tfTotalAward.Find("LabelMoney").GetComponent<UILabel>();
		_lblTotalCoin = _tfTotalAward.Find("LabelDiamond").GetComponent<UILabel>();

		// The battle data is found from this object's root by full path, while the earnings rows
		// are reached through _windowDuoQi.
		_battleData = base.transform.Find("WindowDuoQi/BattleData");
		_playerTankTexture = _battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();
		_lblPlayerTankType = _battleData.Find("LabelBattleData/LabelTankType").GetComponent<UILabel>();
		_lblKillTanlNumber = _battleData.Find("Grid/KillTank/Label").GetComponent<UILabel>();
		_lblDeathNunber = _battleData.Find("Grid/Died/Label").GetComponent<UILabel>();
		_lblFireStarterNumber = _battleData.Find("Grid/FireNum/Label").GetComponent<UILabel>();
		_lblHitRate = _battleData.Find("Grid/HitRate/Label").GetComponent<UILabel>();
		_lblTotalDamege = _battleData.Find("Grid/TotalHurt/Label").GetComponent<UILabel>();

		_tfZLP = _battleData.Find("Booty");

		_tfBooty = _battleData.Find("BootyBg");
		// The booty background stays hidden until showReciveBattleAwards places at least one
		// award-list item.
		_tfBooty.gameObject.SetActive(false);

		_tranAwardBoxTips = _tfBooty.transform.Find("LblTips");
		_tranAwardBoxTips.gameObject.SetActive(false);

		_btnResults = base.transform.Find("WindowDuoQi/BtnBattleRank").GetComponent<UIButton>();
		_btnContinue = base.transform.Find("WindowDuoQi/BtnContinue").GetComponent<UIButton>();

		// This reopens the record window in Awards mode. Unlike ShowRaecord, it does not change
		// CloseWindowBack.
		EventDelegate.Set(_btnResults.onClick, () => {
			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState =
				OpenRecordState.Awards;

			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
		});

		EventDelegate.Set(_btnContinue.onClick, DestroyBattleAndGotoLobby);

		_endPanel = this.transform.Find("EndPanel");
		_endPanel.gameObject.SetActive(false);

		// The mask and top bar stay off while the end panel shows. showReciveBattleAwards turns
		// them on.
		transform.Find("Mask").gameObject.SetActive(false);
		transform.Find("TopBar").gameObject.SetActive(false);
	}

	public override void OpenWindow() {
		base.OpenWindow();

		// The multifold profit icon is always shown for GetFlagMatch, whatever the received awards
		// contain.
		ShowMultifoldProfitIcon(MatchMode.GetFlagMatch);
	}

	/// <summary>
	/// First stage. The title, colour and sound are set only when the awards report GetFlagMatch,
	/// so other modes keep whatever title the label had. Only a victory calls UpdateWinCount.
	/// Failure and PingJu differ from it only in text, colour and sound.
	/// </summary>
	public void ReciveBattleAwards(IBattleAwards awards) {
		OpenWindow();

		this._awards = awards as ScBattleAwards;

		_endPanel.gameObject.SetActive(true);

		if (_awards.MatchMode == MatchMode.GetFlagMatch) {
			BattleAwardsResultType battleResult = _awards.BattleResult;
			_battleResult = _awards.BattleResult;

			switch (battleResult) {
			case BattleAwardsResultType.Victory:
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "VictoryBattle".Translate();
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.yellow;

				GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.BattleVictory);

				UpdateWinCount();
				break;
			case BattleAwardsResultType.Failure:
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "FailureBattle".Translate();
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.red;

				GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.BattleDefeat);
				break;
			case BattleAwardsResultType.PingJu:
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "DrawBattle".Translate();
				_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.white;

				GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.BattleDogfall);
				break;
			}
		}

		
		LoadBattleResultRes();
		LoadTankTypeTexture(_playerTankTexture);

		// Invoke looks the method up by this name string, so renaming ShowRaecord alone silently
		// stops the flow. The end panel stays up for the 2-second delay.
		Invoke("ShowRaecord", 2.0f);
	}

	/// <summary>
	/// Second stage, reached only through CloseWindowBack. It closes the main camera, hides the end
	/// panel and shows the results window, bottom bar, mask and top bar. When the awards report
	/// success, it fills every row. Either way it clears the buy-skill window and schedules
	/// showLevelUpgrate.
	/// </summary>
	private void showReciveBattleAwards() {
		int exp = 0;
		int coin = 0;

		GameSystem.Instance.CurGameLevelInfo.BattleController.CloseMainCameraOnBattleEnd();

		_endPanel.gameObject.SetActive(false);
		_transButtomBar.gameObject.SetActive(true);
		_windowDuoQi.gameObject.SetActive(true);
		this.transform.Find("Mask").gameObject.SetActive(true);
		transform.Find("TopBar").gameObject.SetActive(true);

		// During the newbie guide, the guide is told it may continue once the results appear.
		if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide) {
			GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetNewbieGuideContinue(true);
		}

		// When IsSuccess is false, the rows, statistics and loot keep what the prefab or InitUI
		// left. The window still opens and showLevelUpgrate still runs.
		if (_awards.IsSuccess) {
			_spriteMvpIcon.gameObject.SetActive(_awards.IsMvp);

			// The totals sum the normal amounts, the award-list coins and experience, and the MVP
			// and VIP amounts.
			exp += _awards.NormalExp;
			coin += _awards.NormalCoin;

			_lblNormalExp.text = _awards.NormalExp.ToString();
			_lblNormalCoin.text = _awards.NormalCoin.ToString();

			// Only award-list entries of type Coin or Experience feed the battle row and the
			// totals. Other types add nothing here but may still appear as loot items below.
			int battleExp = 0;
			int battleCoin = 0;

			List<GetAwardsItem> awardsList = _awards.AwardsList;
			for (int i = 0; i < awardsList.Count; i++) {
				switch ((FighterPropsType)awardsList[i].BattleAwardType) {
				case FighterPropsType.Coin:
					battleCoin += awardsList[i].AwardValue;
					coin += awardsList[i].AwardValue;
					break;
				case FighterPropsType.Experience:
					exp += awardsList[i].AwardValue;
					battleExp += awardsList[i].AwardValue;
					break;
				}
			}

			_lblBattleExp.text = battleExp.ToString();
			_lblBattleCoin.text = battleCoin.ToString();

			// The MVP row shows only when either MVP amount is positive. With MVPCoin 0 and MVPExp
			// 5, the row shows 5 and 0, and 5 is added to the experience total.
			if (_awards.MVPCoin > 0 || _awards.MVPExp > 0) {
				_tfMvpAward.gameObject.SetActive(true);
				_lblMvpExp.text = _awards.MVPExp.ToString();
				_lblMvpCoin.text = _awards.MVPCoin.ToString();

				exp += _awards.MVPExp;
				coin += _awards.MVPCoin;
			} else {
				_tfMvpAward.gameObject.SetActive(false);
			}

			// The VIP row is hidden only when the VIP module is reported closed. Its labels are
			// still written below, and its amounts counted in the totals.
			ModuleInfo moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
			if (moduleInfo != null) {
				_tfVipAward.gameObject.SetActive(false);
			}

			exp += _awards.VIPExp;
			coin += _awards.VIPCoin;

			_lblVipCoin.text = _awards.VIPCoin.ToString();
			_lblVipExp.text = _awards.VIPExp.ToString();

			// Above 10000, the normal, battle and MVP labels turn green. The VIP and total labels
			// keep their colour.
			if (_awards.CoinMultifoldNum > 10000) {
				_lblNormalCoin.color = Color.green;
				_lblMvpCoin.color = Color.green;
				_lblBattleCoin.color = Color.green;
			}

			if (_awards.ExpMultifoldNum > 10000) {
				_lblNormalExp.color = Color.green;
				_lblMvpExp.color = Color.green;
				_lblBattleExp.color = Color.green;
			}

			_lblTotalCoin.text = coin.ToString();
			_lblTotalExp.text = exp.ToString();

			// The earnings grid is repositioned at the end of the frame, after the MVP and VIP
			// rows have been shown or hidden above.
			GameSystem.Instance.GameBaseController.WaitForEndOfFame(() => { _transbattleResultGrid.GetComponent<UIGrid>().BeginReposition(); });

			// The tank type comes from the currently equipped tank template, not from the awards.
			_lblPlayerTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type);
			_lblKillTanlNumber.text = _awards.KillTankCount.ToString();
			_lblDeathNunber.text = _awards.DeathCount.ToString();
			_lblFireStarterNumber.text = _awards.FireCount.ToString();
			// A HitRate of 4567 is shown as "45.67%".
			_lblHitRate.text = (_awards.HitRate / 100f) + "%";
			_lblTotalDamege.text = _awards.TotalHurt.ToString();

			// Entries with AwardValue 0 or less are skipped, as are types 10 and 13. Each
			// remaining entry gets its own AwardBootyItem instance, and the first one placed turns
			// on the booty background.
			for (int i = 0; i < _awards.AwardsList.Count; i++) {
				if (_awards.AwardsList[i].AwardValue <= 0) {
					continue;
				}

				if (_awards.AwardsList[i].BattleAwardType == 10 || _awards.AwardsList[i].BattleAwardType == 13) {
					continue;
				}

				GameObject obj = Instantiate(_tfZLP.GetGameParam("AwardBootyItem")) as GameObject;

				SetBattleAwardItem(obj, _awards, i);

				obj.transform.parent = _tfZLP;
				// After the parent changes, Unity keeps the world scale. Resetting localScale to
				// one makes the item take the grid's scale.
				obj.transform.localScale = Vector3.one;

				_tfBooty.gameObject.SetActive(true);
			}

			// Boxes with AwardBoxNum 0 or less are skipped. Box items alone never turn on the
			// booty background.
			for (int i = 0; i < _awards.AwardBoxList.Count; i++) {
				if (_awards.AwardBoxList[i].AwardBoxNum <= 0)
					continue;

				GameObject obj = Instantiate(_tfZLP.GetGameParam("AwardBootyItem")) as GameObject;

				SetBattleAwardDaoJvItem(obj, _awards, i);
				obj.transform.parent = _tfZLP;
				obj.transform.localScale = Vector3.one;
			}

			// The loot grid is repositioned at once, unlike the earnings grid, which waits for the
			// end of the frame.
			var gird = _tfZLP.GetComponent<UIGrid>();
			gird.Reposition();
		}


		clearBuySkillCountWindow();

		// showLevelUpgrate is also called by name, half a second later.
		Invoke("showLevelUpgrate", 0.5f);
	}

	/// <summary>
	/// Each frame advances every entry in TechInfoList.
	/// </summary>
	private void Update() {
		for (int i = 0; i < TechInfoList.Count; i++) {
			TechInfoList[i].UpdateTech();
		}
	}

	/// <summary>
	/// Called only through Invoke from ReciveBattleAwards. It puts the record window in Awards mode
	/// and sets showReciveBattleAwards as CloseWindowBack before opening it, which is how the
	/// second stage is reached.
	/// </summary>
	public void ShowRaecord() {
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;

		CloseWindowBack = showReciveBattleAwards;
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
	}
}
