/*
 * Drives the results screen of the WindowShaLU sub-window on top of BaseAwards. InitUI caches the
 * labels of the earnings grid, the battle statistics and the booty area, wires the two buttons and
 * hides everything. ReciveBattleAwards opens the window, shows a colored end banner and starts the
 * title and tank texture loads. Two seconds later, ShowRaecord opens the record window and stores
 * showReciveBattleAwards in CloseWindowBack. That method fills the earnings rows and totals, the
 * statistics and the booty items from the ScBattleAwards kept in _awards, then schedules the
 * level-up notices.
 */
using UnityEngine;

public class ShaLuAwardsWindowController : BaseAwards, IBattleModelAwards
{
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
    /// Set by ReciveBattleAwards and read later by showReciveBattleAwards. The as-cast yields null
    /// for any IBattleAwards that is not an ScBattleAwards.
    /// </summary>
    private ScBattleAwards _awards;

    /// <summary>
    /// Runs base.InitUI first, because _windowShaLu and _transTopBar come from it. It ends with the
    /// whole object, end panel, mask, top bar, booty background and tips inactive; OpenWindow and
    /// showReciveBattleAwards turn them back on.
    /// </summary>
    public override void InitUI()
    {
        base.InitUI();
        gameObject.SetActive(false);
        // Assigns the base class's public icon so ShowMultifoldProfitIcon has a target.
        _multifoldProfitIcon = _windowShaLu.Find("MultifoldProfitIcon/MultifoldProfitIcon").GetComponent<UISprite>();
        _transbattleResult = _windowShaLu.Find("BattleResault");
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

        _battleData = transform.Find("WindowShaLU/BattleData");
        _playerTankTexture = _battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();
        _lblPlayerTankType = _battleData.Find("LabelBattleData/LabelTankType").GetComponent<UILabel>();
        _lblKillTanlNumber = _battleData.Find("Grid/KillTank/Label").GetComponent<UILabel>();
        _lblDeathNunber = _battleData.Find("Grid/Died/Label").GetComponent<UILabel>();
        _lblFireStarterNumber = _battleData.Find("Grid/FireNum/Label").GetComponent<UILabel>();
        _lblHitRate = _battleData.Find("Grid/HitRate/Label").GetComponent<UILabel>();
        _lblTotalDamege = _battleData.Find("Grid/TotalHurt/Label").GetComponent<UILabel>();
        _tfZLP = _battleData.Find("Booty");
        _tfBooty = _battleData.Find("BootyBg");
        _tfBooty.gameObject.SetActive(false);
        // Registered with the base so SetBattleAwardDaoJvItem can show the tips once a box item is
        // filled.
        _tranAwardBoxTips = _tfBooty.transform.Find("LblTips");
        _tranAwardBoxTips.gameObject.SetActive(false);

        _btnResults = transform.Find("WindowShaLU/BtnBattleRank").GetComponent<UIButton>();
        _btnContinue = transform.Find("WindowShaLU/BtnContinue").GetComponent<UIButton>();

        // The state is set before opening so the record window opens in its Awards state.
        EventDelegate.Set(_btnResults.onClick, delegate ()
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
        });

        // Continue leaves the battle and goes to the lobby directly.
        EventDelegate.Set(_btnContinue.onClick, DestroyBattleAndGotoLobby);

        _endPanel = transform.Find("EndPanel");
        _endPanel.gameObject.SetActive(false);
        transform.Find("Mask").gameObject.SetActive(false);
        _transTopBar.gameObject.SetActive(false);
    }


    /// <summary>
    /// Declared without override, so it hides BaseAwards.OpenWindow: a call through a BaseAwards
    /// reference runs only the base version, without the icon check.
    /// </summary>
    public void OpenWindow()
    {
        base.OpenWindow();
        ShowMultifoldProfitIcon(MatchMode.ZaoYuMatch);
    }

    /// <summary>
    /// The banner text and _battleResult are set only for ZaoYuMatch. In other modes the banner
    /// keeps its previous text, and the result images use whatever _battleResult already held.
    /// </summary>
    public void ReciveBattleAwards(IBattleAwards awards)
    {
        OpenWindow();
        _awards = awards as ScBattleAwards;
        _endPanel.gameObject.SetActive(true);
        if (_awards.MatchMode == MatchMode.ZaoYuMatch)
        {
            BattleAwardsResultType result = _awards.BattleResult;
            _battleResult = _awards.BattleResult;
            switch (result)
            {
                case BattleAwardsResultType.Victory:
                    _endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "VictoryBattle".Translate();
                    _endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.yellow;
                    //战斗胜利，胜场加1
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
                default:
                    break;
            }
        }
        // _battleResult is already set above, so the title and background names match this result.
        LoadBattleResultRes();
        LoadTankTypeTexture(_playerTankTexture);
        // Invoke by name: the detailed screen follows two seconds after the banner, by way of
        // ShowRaecord.
        Invoke("ShowRaecord", 2f);
    }

    /// <summary>
    /// 显示结算信息。
    /// </summary>
    private void showReciveBattleAwards()
    {
        // Running totals: each section below adds its share before the total labels are written.
        // For example, NormalCoin 100, award-list coins 50, MVPCoin 20 and VIPCoin 10 give a total
        // coin label of 180.
        var _awardExp = 0;
        var _awardCoin = 0;
        // Switches from the end banner to the full results layout: the camera is turned off, the
        // banner hidden, and the bottom bar, mode window, mask and top bar shown.
        GameSystem.Instance.CurGameLevelInfo.BattleController.CloseMainCameraOnBattleEnd();
        _endPanel.gameObject.SetActive(false);
        _transButtomBar.gameObject.SetActive(true);
        _windowShaLu.gameObject.SetActive(true);
        transform.Find("Mask").gameObject.SetActive(true);
        transform.Find("TopBar").gameObject.SetActive(true);
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
        {
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetNewbieGuideContinue(true);
        }
        // When IsSuccess is false, none of the rows, statistics or booty are filled, but the buy
        // window is still closed and level-ups still run.
        if (_awards.IsSuccess)
        {
            _spriteMvpIcon.gameObject.SetActive(_awards.IsMvp);
            _awardExp += _awards.NormalExp;
            _awardCoin += _awards.NormalCoin;
            _lblNormalExp.text = _awards.NormalExp.ToString();
            _lblNormalCoin.text = _awards.NormalCoin.ToString();

            int _pathAwardExp = 0;
            int _pathAwardCoin = 0;

            var _awardList = _awards.AwardsList;
            // Only Coin and Experience entries count toward the battle row; other types matter
            // only to the booty loop below.
            for (int i = 0; i < _awardList.Count; i++)
            {
                FighterPropsType _propType = (FighterPropsType)_awardList[i].BattleAwardType;
                switch (_propType)
                {
                    case FighterPropsType.Coin:
                        _awardCoin += _awardList[i].AwardValue;
                        _pathAwardCoin += _awardList[i].AwardValue;
                        break;
                    case FighterPropsType.Experience:
                        _awardExp += _awardList[i].AwardValue;
                        _pathAwardExp += _awardList[i].AwardValue;
                        break;
                    default:
                        break;
                }
            }
            _lblBattleExp.text = _pathAwardExp.ToString();
            _lblBattleCoin.text = _pathAwardCoin.ToString();

            // The MVP row appears, and counts toward the totals, only if either MVP amount is
            // positive.
            if (_awards.MVPCoin > 0 || _awards.MVPExp > 0)
            {
                _tfMvpAward.gameObject.SetActive(true);
                _lblMvpExp.text = _awards.MVPExp.ToString();
                _lblMvpCoin.text = _awards.MVPCoin.ToString();
                _awardExp += _awards.MVPExp;
                _awardCoin += _awards.MVPCoin;
            }
            else
            {
                _tfMvpAward.gameObject.SetActive(false);
            }

            // A closed VIP module hides the row, but the VIP amounts are still added to the totals
            // and written to their labels.
            var moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
            if (moduleInfo != null)
            {
                _tfVipAward.gameObject.SetActive(false);
            }
            _awardExp += _awards.VIPExp;
            _awardCoin += _awards.VIPCoin;
            _lblVipCoin.text = _awards.VIPCoin.ToString();
            _lblVipExp.text = _awards.VIPExp.ToString();

        
            
            // Above 10000, the coin labels of the normal, MVP and battle rows turn green; the VIP
            // and total labels keep their color.
            if (_awards.CoinMultifoldNum > 10000)
            {
                _lblNormalCoin.color = Color.green;
                _lblMvpCoin.color = Color.green;
                _lblBattleCoin.color = Color.green;

            }


          
            if (_awards.ExpMultifoldNum > 10000)
            {
                _lblNormalExp.color = Color.green;
                _lblMvpExp.color = Color.green;
                _lblBattleExp.color = Color.green;
            }

            _lblTotalCoin.text = _awardCoin.ToString();
            _lblTotalExp.text = _awardExp.ToString();
            // Repositioning waits for the end of the frame, so the MVP and VIP row visibility set
            // above is in effect when the grid lays out.
            GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
            {
                _transbattleResultGrid.GetComponent<UIGrid>().Reposition();
            });

            // The tank type comes from the currently equipped tank template, not from the award
            // data.
            _lblPlayerTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type);
            _lblKillTanlNumber.text = _awards.KillTankCount.ToString();
            _lblDeathNunber.text = _awards.DeathCount.ToString();
            _lblFireStarterNumber.text = _awards.FireCount.ToString();
            // The value is divided by 100 before the percent sign is added, so 4567 displays as
            // 45.67%.
            _lblHitRate.text = (float)_awards.HitRate / 100f + "%";
            _lblTotalDamege.text = _awards.TotalHurt.ToString();

            // One booty item is created per positive award entry, excluding HP and oil. The booty
            // background is shown only once at least one such item exists.
            for (int i = 0; i < _awards.AwardsList.Count; i++)
            {
                if (_awards.AwardsList[i].AwardValue <= 0)
                {
                    continue;
                }
                if (_awards.AwardsList[i].BattleAwardType == (int)FighterPropsType.HPCurrent || _awards.AwardsList[i].BattleAwardType == (int)FighterPropsType.OilCount)
                {
                    continue;//屏蔽血量和油桶数
                }

                // Each item is instantiated from the prefab that _tfZLP provides under this key.
                GameObject _bootyItem = Instantiate(_tfZLP.GetGameParam("AwardBootyItem")) as GameObject;
                SetBattleAwardItem(_bootyItem, _awards, i);
                _bootyItem.transform.parent = _tfZLP;
                // Setting transform.parent keeps the world scale, so the local scale is reset to
                // one to match the grid.
                _bootyItem.transform.localScale = Vector3.one;
                _tfBooty.gameObject.SetActive(true);
            }

            // Box items go under the same grid but do not turn on the booty background themselves.
            for (int i = 0; i < _awards.AwardBoxList.Count; i++)
            {
                if (_awards.AwardBoxList[i].AwardBoxNum <= 0)
                {
                    continue;
                }
                GameObject _bootyItem = Instantiate(_tfZLP.GetGameParam("AwardBootyItem")) as GameObject;
                SetBattleAwardDaoJvItem(_bootyItem, _awards, i);
                _bootyItem.transform.parent = _tfZLP;
                _bootyItem.transform.localScale = Vector3.one;

            }
            UIGrid grid = _tfZLP.GetComponent<UIGrid>();
            // Lays out both kinds of item at once, after both loops finish.
            grid.Reposition();
        }

        //升级技能窗口
        clearBuySkillCountWindow();


        // Level-up notices start half a second after the results and then continue one per second
        // through showLevelUpgrate.
        Invoke("showLevelUpgrate", 0.5f);
    }



    /// <summary>
    /// Called through Invoke from ReciveBattleAwards. CloseWindowBack is assigned before the record
    /// window opens; it hands over showReciveBattleAwards, which nothing else here calls directly.
    /// </summary>
    public void ShowRaecord()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;
        CloseWindowBack = showReciveBattleAwards;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
    }
}
