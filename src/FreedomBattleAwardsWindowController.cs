/*
 * Shows the end-of-battle awards screen for MatchMode.HunZhanMatch battles, using the same
 * two-stage flow as the GetFlagMatch screen. ReciveBattleAwards stores the awards and always shows
 * an "EndBattle" end panel. Two seconds later ShowRaecord opens the record window with
 * showReciveBattleAwards as CloseWindowBack. That method fills the earnings rows, totals,
 * statistics and loot from the stored awards. Separately, ReciveFreedomBattleStatsUI passes rank
 * and kill count to the in-battle stats UI, but only for the local player's UID.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreedomBattleAwardsWindowController : BaseAwards, IBattleModelAwards {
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
	/// Stored by ReciveBattleAwards and read later by showReciveBattleAwards.
	/// </summary>
	private ScBattleAwards _awards;

	/// <summary>
	/// The object is deactivated straight after base setup. The lookups that follow still work,
	/// since Find also reaches inactive children. Paths are relative to _windowZiYouHunZhan, and
	/// each row's LabelMoney holds experience while LabelDiamond holds coin.
	/// </summary>
	public override void InitUI() {
		base.InitUI();
		gameObject.SetActive(false);

		_multifoldProfitIcon = _windowZiYouHunZhan.Find("MultifoldProfitIcon/MultifoldProfitIcon").GetComponent<UISprite>();

		_transbattleResult = _windowZiYouHunZhan.Find("BattleResault");
		_spriteMvpIcon = _transbattleResult.Find("Title/IconMVP").GetComponent<UISprite>();
		_transbattleResultGrid = _transbattleResult.Find("Grid");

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

		_battleData = _windowZiYouHunZhan.Find("BattleData");
		_playerTankTexture = _battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();
		_lblPlayerTankType = _battleData.Find("LabelBattleData/LabelTankType").GetComponent<UILabel>();
		_lblKillTanlNumber = _battleData.Find("Grid/KillTank/Label").GetComponent<UILabel>();
		_lblDeathNunber = _battleData.Find("Grid/Died/Label").GetComponent<UILabel>();
		_lblFireStarterNumber = _battleData.Find("Grid/FireNum/Label").GetComponent<UILabel>();
		_lblHitRate = _battleData.Find("Grid/HitRate/Label").GetComponent<UILabel>();
		_lblTotalDamege = _battleData.Find("Grid/TotalHurt/Label").GetComponent<UILabel>();

		_tfZLP = _battleData.Find("Booty");
		_tfBooty = _battleData.Find("BootyBg");
		// The booty background and its tips stay hidden until loot items are placed.
		_tfBooty.gameObject.SetActive(false);

		_tranAwardBoxTips = _tfBooty.transform.Find("LblTips");
		_tranAwardBoxTips.gameObject.SetActive(false);

		_btnResults = _windowZiYouHunZhan.Find("BtnBattleRank").GetComponent<UIButton>();

		// This reopens the record window in Awards mode without touching CloseWindowBack.
		EventDelegate.Set(_btnResults.onClick, () => {
			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState =
				OpenRecordState.Awards;

			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
		});

		_btnContinue = _windowZiYouHunZhan.Find("BtnContinue").GetComponent<UIButton>();

		EventDelegate.Set(_btnContinue.onClick, DestroyBattleAndGotoLobby);

		_endPanel = this.transform.Find("EndPanel");
		_endPanel.gameObject.SetActive(false);

		this.transform.Find("Mask").gameObject.SetActive(false);
		// The top bar is hidden here through _transTopBar. showReciveBattleAwards shows the child
		// named TopBar.
		_transTopBar.gameObject.SetActive(false);
	}

	/// <summary>
	/// Declared without override, so it hides the base method instead of replacing it.
	/// ReciveBattleAwards reaches this version because it calls it on this class directly.
	/// </summary>
	public void OpenWindow() {
		base.OpenWindow();

		ShowMultifoldProfitIcon(MatchMode.HunZhanMatch);
	}

	/// <summary>
	/// Unlike the GetFlagMatch screen, this method plays no sound, calls neither UpdateWinCount nor
	/// LoadBattleResultRes, and shows the same yellow title whatever the result.
	/// </summary>
	public void ReciveBattleAwards(IBattleAwards awards) {
		OpenWindow();

		_endPanel.gameObject.SetActive(true);
		_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "EndBattle".Translate();
		_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.yellow;

		this._awards = awards as ScBattleAwards;

		LoadTankTypeTexture(_playerTankTexture);

		// The method is found by name after 2 seconds, so this string must match ShowRaecord
		// exactly.
		Invoke("ShowRaecord", 2.0f);
	}

	/// <summary>
	/// Runs when CloseWindowBack is invoked. It first swaps the end panel for the results window.
	/// The award rows, statistics and loot are filled only when IsSuccess is true, while the
	/// buy-skill clearing and level-up call run in every case.
	/// </summary>
	private void showReciveBattleAwards() {
		int exp = 0;
		int coin = 0;

		GameSystem.Instance.CurGameLevelInfo.BattleController.CloseMainCameraOnBattleEnd();
		_endPanel.gameObject.SetActive(false);
		_transButtomBar.gameObject.SetActive(true);
		_windowZiYouHunZhan.gameObject.SetActive(true);
		this.transform.Find("Mask").gameObject.SetActive(true);
		transform.Find("TopBar").gameObject.SetActive(true);

		if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide) {
			GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetNewbieGuideContinue(true);
		}

		if (_awards.IsSuccess) {
			_spriteMvpIcon.gameObject.SetActive(_awards.IsMvp);

			exp += _awards.NormalExp;
			coin += _awards.NormalCoin;

			_lblNormalExp.text = _awards.NormalExp.ToString();
			_lblNormalCoin.text = _awards.NormalCoin.ToString();

			int battleExp = 0;
			int battleCoin = 0;

			// Only Coin and Experience entries add to the battle row and the totals. Other types
			// add nothing here.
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

			// MVP and VIP amounts are added to the totals. With normal 100
			// coin, battle 50, MVP 20 and VIP 10, the total shows 180.
			if (_awards.MVPCoin > 0 || _awards.MVPExp > 0) {
				_tfMvpAward.gameObject.SetActive(true);
				_lblMvpExp.text = _awards.MVPExp.ToString();
				_lblMvpCoin.text = _awards.MVPCoin.ToString();
				exp += _awards.MVPExp;
				coin += _awards.MVPCoin;
			} else {
				_tfMvpAward.gameObject.SetActive(false);
			}

			ModuleInfo moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
			if (moduleInfo != null) {
				_tfVipAward.gameObject.SetActive(false);
			}

			exp += _awards.VIPExp;
			coin += _awards.VIPCoin;

			_lblVipCoin.text = _awards.VIPCoin.ToString();
			_lblVipExp.text = _awards.VIPExp.ToString();

			// Above 10000, the normal, battle and MVP labels turn green. The VIP and total labels
			// are never recoloured.
			if (_awards.CoinMultifoldNum > 10000) {
				_lblNormalCoin.color = Color.green;
				_lblBattleCoin.color = Color.green;
				_lblMvpCoin.color = Color.green;
			}

			if (_awards.ExpMultifoldNum > 10000) {
				_lblNormalExp.color = Color.green;
				_lblBattleExp.color = Color.green;
				_lblMvpExp.color = Color.green;
			}

			_lblTotalCoin.text = coin.ToString();
			_lblTotalExp.text = exp.ToString();

			// Repositioning waits for the end of the frame, after the MVP and VIP rows have been
			// shown or hidden.
			GameSystem.Instance.GameBaseController.WaitForEndOfFame(() => { _transbattleResultGrid.GetComponent<UIGrid>().Reposition(); });

			_lblPlayerTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type);
			_lblKillTanlNumber.text = _awards.KillTankCount.ToString();
			_lblDeathNunber.text = _awards.DeathCount.ToString();
			_lblFireStarterNumber.text = _awards.FireCount.ToString();
			// A HitRate of 250 is shown as "2.5%".
			_lblHitRate.text = (_awards.HitRate / 100f) + "%";
			_lblTotalDamege.text = _awards.TotalHurt.ToString();

			// Award entries with AwardValue 0 or less are skipped, as are types 10 and 13. Each
			// entry that is placed turns on the booty background.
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
				// Reparenting keeps the world scale, so localScale is reset to one to match the
				// grid.
				obj.transform.localScale = Vector3.one;

				_tfBooty.gameObject.SetActive(true);
			}

			// Boxes with AwardBoxNum 0 or less are skipped. Box items do not turn on the booty
			// background.
			for (int i = 0; i < _awards.AwardBoxList.Count; i++) {
				if (_awards.AwardBoxList[i].AwardBoxNum <= 0)
					continue;

				GameObject obj = Instantiate(_tfZLP.GetGameParam("AwardBootyItem")) as GameObject;

				SetBattleAwardDaoJvItem(obj, _awards, i);
				obj.transform.parent = _tfZLP;
				obj.transform.localScale = Vector3.one;
			}

			var gird = _tfZLP.GetComponent<UIGrid>();
			gird.Reposition();
		}

		clearBuySkillCountWindow();

		// showLevelUpgrate is called by name after half a second.
		Invoke("showLevelUpgrate", 0.5f);
	}



	// Update is called once per frame
	void Update() {
		for (int i = 0; i < TechInfoList.Count; i++) {
			TechInfoList[i].UpdateTech();
		}
	}

	/// <summary>
	/// Runs only through Invoke from ReciveBattleAwards. It sets showReciveBattleAwards as
	/// CloseWindowBack before opening the record window in Awards mode.
	/// </summary>
	public void ShowRaecord() {
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;

		CloseWindowBack = showReciveBattleAwards;
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
	}

	/// <summary>
	/// Updates the stats UI only when the message succeeded and its Uid equals the local player's
	/// UID. A successful message for another player does nothing, and a failed one is only logged.
	/// </summary>
	public void ReciveFreedomBattleStatsUI(ScFreedomBattleStatsUI sc) {
		if (sc.IsSuccess) {
			if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID == sc.Uid) {
				GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController.
					SetRankOrKillNum(sc.Ranking, sc.KillNumber);
			}
		} else {
			Logger.LogError("Recive freedom battle states ui filed!");
		}
	}
}
