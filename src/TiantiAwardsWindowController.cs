/*
 * Drives the ladder-match result screen in stages. ReciveBattleAwards opens the window, stores the
 * awards and shows the end panel with a victory, defeat or draw title. For a ladder match it also
 * writes the new exploit value and template to PlayerInfo; two seconds later ShowRaecord opens the
 * record window with showReciveBattleAwards assigned to CloseWindowBack. showReciveBattleAwards
 * replaces the end panel with the full window, fills the battle statistics, shows either the
 * exploit progress bar or the promotion circles, loads the rank textures, records the ladder
 * upgrade state, queues lobby callbacks, then schedules showLevelUpgrate. InitUI must run first
 * because every later step uses the references it caches.
 */
using System;
using Net.Model;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// 天梯奖励窗口
/// </summary>
public class TiantiAwardsWindowController : BaseAwards, IBattleModelAwards
{
	private Transform _mask;

	private Transform _topBar;

	private UISprite _spriteMvpIcon;

	private Transform _transExploit;

	private UIProgressBar _progressExploit;

	private UILabel _lblExploit;

	private UITexture _textureExploitDuan;

	private UITexture _textureExploitLevel;

	private Transform _transPromotion;

	private UIGrid _gridPromotion;

	private EffectController _promotionEffect;

	private Transform _transGetJunGong;

	private UILabel _lblGetJunGong;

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

	private ScTiantiBattleAwards _awards;

	/// <summary>
	/// base.InitUI runs before any lookup under _windowTianti, which this class reads but never
	/// assigns; all parts except the rank textures end hidden, and so does this object.
	/// </summary>
	public override void InitUI()
	{
		base.InitUI();

		_spriteMvpIcon = this._windowTianti.Find("BattleResault/Title/IconMVP").GetComponent<UISprite>();

		this._transExploit = this._windowTianti.Find("BattleResault/JunGong");

		this._progressExploit = this._transExploit.Find("ProgressBar").GetComponent<UIProgressBar>();

		this._lblExploit = this._progressExploit.transform.Find("LabelCount").GetComponent<UILabel>();

		_textureExploitDuan = this._windowTianti.Find("BattleResault/SpMilitary").GetComponent<UITexture>();

		_textureExploitLevel = _textureExploitDuan.transform.Find("SpLevel").GetComponent<UITexture>();
		_textureExploitDuan.gameObject.SetActive(true);
		_textureExploitLevel.gameObject.SetActive(true);

		this._progressExploit.gameObject.SetActive(false);

		this._transPromotion = this._windowTianti.Find("BattleResault/LadderUpgradePro");

		this._transGetJunGong = this._windowTianti.Find("BattleResault/LadderUpgradeJunGong");

		this._lblGetJunGong = this._transGetJunGong.Find("Label").GetComponent<UILabel>();

		this._gridPromotion = this._transPromotion.Find("JinShengProgress/Grid").GetComponent<UIGrid>();

		// Takes the first child of the Effect node, so the EffectController must sit on that
		// child.
		this._promotionEffect = this._transPromotion.Find("JinShengProgress/Effect").GetChild(0).GetComponent<EffectController>();

		this._transPromotion.gameObject.SetActive(false);

		_battleData = this._windowTianti.Find("BattleData");

		this._tfZLP = this._battleData.Find("Booty");

		this._tfBooty = this._battleData.Find("BootyBg");

		this._tfBooty.gameObject.SetActive(false);

		this._playerTankTexture = this._battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();

		_lblPlayerTankType = _battleData.Find("LabelBattleData/LabelTankType").GetComponent<UILabel>();

		_lblKillTanlNumber = _battleData.Find("Grid/KillTank/Label").GetComponent<UILabel>();

		_lblDeathNunber = _battleData.Find("Grid/Died/Label").GetComponent<UILabel>();

		_lblFireStarterNumber = _battleData.Find("Grid/FireNum/Label").GetComponent<UILabel>();

		_lblHitRate = _battleData.Find("Grid/HitRate/Label").GetComponent<UILabel>();

		_lblTotalDamege = _battleData.Find("Grid/TotalHurt/Label").GetComponent<UILabel>();

		_btnResults = this._windowTianti.Find("BtnBattleRank").GetComponent<UIButton>();

		this._btnContinue = this._windowTianti.Find("BtnContinue").GetComponent<UIButton>();
		//点击打开战绩窗口
		EventDelegate.Set(_btnResults.onClick, () =>
		{
			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState =
				OpenRecordState.Awards;
			GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
		});

		EventDelegate.Set(this._btnContinue.onClick, DestroyBattleAndGotoLobby);

		this._endPanel = transform.Find("EndPanel");

		this._endPanel.gameObject.SetActive(false);

		_mask = base.transform.Find("Mask");

		this._topBar = base.transform.Find("TopBar");

		_mask.gameObject.SetActive(false);

		_topBar.gameObject.SetActive(false);

		_multifoldProfitIcon = _windowTianti.Find("MultifoldProfitIcon/MultifoldProfitIcon").GetComponent<UISprite>();
		_multifoldProfitIcon.gameObject.SetActive(false);

		gameObject.SetActive(false);
	}

	public void OpenWindow()
	{
		base.OpenWindow();
		ShowMultifoldProfitIcon(MatchMode.TianTiMatch);
	}

	/// <summary>
	/// Advances each entry of TechInfoList once per frame while this component is active.
	/// </summary>
	private void Update()
	{
		for (int i = 0; i < TechInfoList.Count; i++)
		{
			TechInfoList[i].UpdateTech();
		}
	}

	public void ReciveBattleAwards(IBattleAwards awards)
	{
		this.OpenWindow();

		// The as cast yields null for any other IBattleAwards type and the next line then throws,
		// so callers must pass ScTiantiBattleAwards.
		_awards = awards as ScTiantiBattleAwards;

		_battleResult = _awards.BattleResult;

		_endPanel.gameObject.SetActive(true);

		// For any other match mode PlayerInfo is left unchanged and the end panel title keeps
		// whatever text it had before.
		if (_awards.MatchMode == MatchMode.TianTiMatch)
		{
			GameSystem.Instance.PlayerInfo.CurrentJunGong = _awards.ExploitValue;

			GameSystem.Instance.PlayerInfo.JunGongTemplateID = _awards.ExploitTemplateID;

			switch (_awards.BattleResult)
			{
				case BattleAwardsResultType.Victory:

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "VictoryBattle".Translate();

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.yellow;

					//我方胜利就把胜利场数加1
					UpdateWinCount();
					break;

				case BattleAwardsResultType.Failure:

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "FailureBattle".Translate();

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.red;

					break;

				case BattleAwardsResultType.PingJu:

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "DrawBattle".Translate();

					_endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.white;

					break;
			}
		}

		LoadBattleResultRes();

		LoadTankTypeTexture(_playerTankTexture);

		// Invoke finds the method by name, so renaming ShowRaecord silently breaks this two-second
		// delay; the same holds for showLevelUpgrate further down.
		Invoke("ShowRaecord", 2);
	}
	private void showReciveBattleAwards()
	{
			GameSystem.Instance.CurGameLevelInfo.BattleController.CloseMainCameraOnBattleEnd();

			//为了显示战绩
			_endPanel.gameObject.SetActive(false);

			_windowTianti.gameObject.SetActive(true);

			_mask.gameObject.SetActive(true);

			_topBar.gameObject.SetActive(true);

			_transButtomBar.gameObject.SetActive(true);


			// When IsSuccess is false the statistics, rank and promotion parts are skipped, but
			// the buy window is still cleared and the level-up step still runs.
			if (_awards.IsSuccess)
			{
				this._spriteMvpIcon.gameObject.SetActive(_awards.IsMvp);

				this._lblPlayerTankType.text =
						GameSystem.Instance.CommonService.GetRightTankType((TankType)
						GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type);

				this._lblKillTanlNumber.text = _awards.KillTankCount.ToString("");

				this._lblDeathNunber.text = _awards.DeathCount.ToString("");

				this._lblFireStarterNumber.text = _awards.FireCount.ToString("");

				// HitRate arrives scaled by 100; for example 4550 shows as 45.5%.
				this._lblHitRate.text = _awards.HitRate / 100.0f + "%";

				this._lblTotalDamege.text = _awards.TotalHurt.ToString("");

				// Looked up once and shared by the progress display, the promotion circles and
				// both texture loads below.
				var exploitTemplate = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find((p) => { return p.id == _awards.ExploitTemplateID; });

				switch (_awards.PromotionMode)
				{
					case PromotionMode.None:

						break;
					case PromotionMode.UnActive:
					case PromotionMode.CanActive:

						// ExploitValue 30 with exploit_num 100 gives 0.3 and the text 30/100(+5)
						// for a gain of 5; a loss prints as 30/100(-5), since only positive
						// changes get an added plus sign.
						float progressValue = (float)_awards.ExploitValue / (float)exploitTemplate.exploit_num;

						string progressValueText = string.Format("{0}/{1}({2}{3})", _awards.ExploitValue, exploitTemplate.exploit_num, _awards.ExploitValueChanged > 0 ? "+" : string.Empty, _awards.ExploitValueChanged);

						_progressExploit.gameObject.SetActive(true);

						_transPromotion.gameObject.SetActive(false);

						_transGetJunGong.gameObject.SetActive(true);

						_progressExploit.value = progressValue;

						_lblExploit.text = progressValueText;

						_lblGetJunGong.text = _awards.ExploitValueChanged.ToString();

						break;
					case PromotionMode.Actived:
					case PromotionMode.PromotionSuccess:
					case PromotionMode.PromotionFaield:

						_progressExploit.gameObject.SetActive(false);

						_transPromotion.gameObject.SetActive(true);

						_transGetJunGong.gameObject.SetActive(false);

						string showCondition = exploitTemplate.level_up_condition;

						if (_awards.PromotionMode == PromotionMode.PromotionSuccess)
						{
							//按大小排序
							GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.SortByCustom(
							(x, y) => { return x.duan_grade.CompareTo(y.duan_grade); },
							(x, y) => { return x.level_grade.CompareTo(y.level_grade); });

							// The index comes from the duan_grade then level_grade order applied
							// just above, and the entry one position before it supplies
							// showCondition.
							var currIndex = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.IndexOf(exploitTemplate);

							var lastIndex = currIndex - 1;

							var lastExploitTemplate = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List[lastIndex];

							showCondition = lastExploitTemplate.level_up_condition;
						}

						var preObj = _gridPromotion.transform.GetGameParam("PromotionItemPref");

						// The number before the first comma of the current template's
						// level_up_condition sets how many circles are created; "5,3" gives five.
						var promotionMax = int.Parse(exploitTemplate.level_up_condition.Split(',')[0]);

						for (int i = 0; i < promotionMax; i++)
						{
							GameObject item = Instantiate(preObj) as GameObject;

							item.layer = _gridPromotion.gameObject.layer;

							item.transform.parent = _gridPromotion.transform;

							item.transform.localPosition = Vector3.zero;

							item.transform.localRotation = Quaternion.identity;

							item.transform.localScale = Vector3.one;

							UISprite sprite = item.GetComponent<UISprite>();

							sprite.spriteName = "Circle";
							// Circle i mirrors entry i of BattleResultHisList: a win shows win, a
							// defeat or draw shows lost, and slots past the end of the history
							// keep Circle.
							if (_awards.BattleResultHisList.Count > i)
							{
								switch (_awards.BattleResultHisList[i])
								{
									case BattleAwardsResultType.Victory:
										sprite.spriteName = "win";
										break;
									case BattleAwardsResultType.Failure:
										sprite.spriteName = "lost";
										break;
									case BattleAwardsResultType.PingJu:
										sprite.spriteName = "lost";
										break;
								}
							}
						}

						// Runs once, after every circle has been parented, so the grid lays them
						// out together.
						_gridPromotion.BeginReposition();

						break;
				}

				//加载图片
				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(exploitTemplate.icon_duan, null, (isSuc, obj) =>
				{
					// Both textures load asynchronously; on failure the previous texture stays in
					// place and only an error is logged.
					if (isSuc)
					{
						_textureExploitDuan.mainTexture = obj as Texture2D;
					}
					else
					{
						Logger.LogError("icon_duan load failed:" + exploitTemplate.id + "  " + exploitTemplate.icon_duan);
					}
				}, true);

				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(exploitTemplate.icon_level, null, (isSuc, obj) =>
				{
					if (isSuc)
					{
						_textureExploitLevel.mainTexture = obj as Texture2D;
					}
					else
					{
						Logger.LogError("icon_duan load failed:" + exploitTemplate.id + "  " + exploitTemplate.icon_level);
					}
				}, true);

				// Stores the upgrade state on PlayerInfo; success and failure both reset it to
				// UnActive, and CanActive, PromotionSuccess and PromotionFaield each add a
				// callback to BattleCallbackLobbyManager.
				switch (_awards.PromotionMode)
				{
					case PromotionMode.None:

						break;

					case PromotionMode.UnActive:

						GameSystem.Instance.PlayerInfo.LadderUpgradeState = PromotionMode.UnActive;

						break;

					case PromotionMode.CanActive:

						var tiantiCanPromotionCallback = new TiantiCanPromotionCallback();

						GameSystem.Instance.BattleCallbackLobbyManager.Add(tiantiCanPromotionCallback);

						GameSystem.Instance.PlayerInfo.LadderUpgradeState = PromotionMode.CanActive;

						break;

					case PromotionMode.Actived:

						GameSystem.Instance.PlayerInfo.LadderUpgradeState = PromotionMode.Actived;

						break;

					case PromotionMode.PromotionSuccess:

						GameSystem.Instance.PlayerInfo.LadderUpgradeState = PromotionMode.UnActive;

						var promotionSuccessCallback = new TiantiPromotionSuccessCallback() { PromotionToExploitID = _awards.ExploitTemplateID };

						GameSystem.Instance.BattleCallbackLobbyManager.Add(promotionSuccessCallback);

						GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () =>
						{
							_promotionEffect.Play();
						});

						break;

					case PromotionMode.PromotionFaield:

						GameSystem.Instance.PlayerInfo.LadderUpgradeState = PromotionMode.UnActive;

						var promotionFaieldCallback = new TiantiPromotionFaieldCallback() { ExploitID = _awards.ExploitTemplateID };

						GameSystem.Instance.BattleCallbackLobbyManager.Add(promotionFaieldCallback);

						break;
				}
			}

			// Runs whether or not IsSuccess held; the level-up step follows half a second later,
			// again looked up by name through Invoke.
			clearBuySkillCountWindow();
			Invoke("showLevelUpgrate", 0.5f);
	}

	public void ShowRaecord()
	{
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;
		// Assigned before the record window opens, so showReciveBattleAwards is already the
		// CloseWindowBack handler while that window shows the awards.
		CloseWindowBack = showReciveBattleAwards;
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
	}
}
