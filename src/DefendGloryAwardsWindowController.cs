/*
 * Drives the end-of-battle results for the guard-glory mode in stages. ReciveBattleAwards stores
 * the server's ScBattleGuardEndRank and, when a defense-base controller exists, hands it
 * reciveBattleAwards to call later. That step shows the end panel with a victory or failure title
 * and sound. Two seconds later, ShowRaecord opens the record window and stores
 * showReciveBattleAwards as the close callback. showReciveBattleAwards fills the earnings,
 * statistics and reward boxes from _awards, which every stage reads, so ReciveBattleAwards must
 * come first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Model;

//保卫荣耀战利品窗口控制器

public class DefendGloryAwardsWindowController : BaseAwards, IBattleModelAwards {
    /// <summary>
    /// Kept in a field because the dialog that shows it runs later, through
    /// PlayerGuardGloryInfo.OnExistBattleTips.
    /// </summary>
    private string tipsContent = string.Empty;
    private Transform _battleData;
    private UIGrid _gdBattleData; //战斗详情表格
    private UIGrid _gdBattleDataBooty; //战斗详情奖励表格
    private UILabel _lblResultsKillMonster; //消灭单位
    private UILabel _lblResultsDied; //死亡次数
    private UILabel _lblResultsInfilctHarm; //累计伤害
    private UILabel _lblResultsTotalDamege; //总共造成伤害


    private UILabel _lblBoxTips;//领取宝箱提示

    private UITexture _playerTankTexture;

    private UILabel _lblPlayerTankType;//我的单位类型

    private UIGrid _gdBattleResault; //战斗收益表格
    private Transform _transCommonGain;
    private UILabel _lblCommonGainExp; //普通收益 经验
    private UILabel _lblCommonGainMoney; //普通收益 金币

    private Transform _transBattleGain;
    private UILabel _lblBattleGainExp; //战斗收益 经验
    private UILabel _lblBattleGainMoney; //战斗收益 金币

    private Transform _transVipGain;
    private UILabel _lblVipGainExp; //VIP收益 经验
    private UILabel _lblVipGainMoney; //VIP收益 金币

    private Transform _transTotalEarning;
    private UILabel _lblTotalGainExp; //总贡献 经验
    private UILabel _lblTotalGainMoney; //总贡献 金币

    private UIGrid _gdBootyBox; //奖励宝箱表格
    private Transform _transBootyBg;

    private UIButton _btnResults; //战斗详情按钮
    private UIButton _btnContinue; //继续按钮

    private Transform _endPanel;

    /// <summary>
    /// Set by ReciveBattleAwards and read by every later stage.
    /// </summary>
    private ScBattleGuardEndRank _awards;


    /// <summary>
    /// Runs the base setup first, since the lookups below start from the inherited
    /// _windowDefendGlory. Every lookup path is a child name, so the window's hierarchy must match.
    /// </summary>
    public override void InitUI() {
        base.InitUI();

        _battleData = _windowDefendGlory.Find("BattleData");
        
        _gdBattleDataBooty = _battleData.Find("Booty").GetComponent<UIGrid>();
        _gdBattleData = _battleData.Find("Grid").GetComponent<UIGrid>();
        _playerTankTexture = _battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();

        _playerTankTexture = _battleData.Find("LabelBattleData/textureTank").GetComponent<UITexture>();
        _lblPlayerTankType = _battleData.Find("LabelBattleData/LabelTankType").GetComponent<UILabel>();
        _lblResultsKillMonster = _gdBattleData.transform.Find("KillTank/Label").GetComponent<UILabel>();
        _lblResultsDied = _gdBattleData.transform.Find("Died/Label").GetComponent<UILabel>();
        _lblResultsInfilctHarm = _gdBattleData.transform.Find("InflctHarm/Label").GetComponent<UILabel>();
        _lblResultsTotalDamege = _gdBattleData.transform.Find("TotalHurt/Label").GetComponent<UILabel>();

        _gdBattleData.transform.Find("KillTank").GetComponent<UILabel>().text = "KillNumber".Translate();
        _gdBattleData.transform.Find("Died").GetComponent<UILabel>().text = "Label_Die".Translate();
        _gdBattleData.transform.Find("InflctHarm").GetComponent<UILabel>().text = "Label_InflictHarm".Translate();
        _gdBattleData.transform.Find("TotalHurt").GetComponent<UILabel>().text = "Label_TotalHurt".Translate();

        _gdBattleResault = _windowDefendGlory.Find("BattleResault/Grid").GetComponent<UIGrid>();

        _transCommonGain = _gdBattleResault.transform.Find("NormalEarning");
        _transBattleGain = _gdBattleResault.transform.Find("BattleEarning");
        _transVipGain = _gdBattleResault.transform.Find("VipEarning");
        _transTotalEarning = _gdBattleResault.transform.Find("TotalEarning");

        _lblCommonGainExp = _transCommonGain.Find("LabelMoney").GetComponent<UILabel>();
        _lblCommonGainMoney = _transCommonGain.Find("LabelDiamond").GetComponent<UILabel>();

        _lblBattleGainExp = _transBattleGain.transform.Find("LabelMoney").GetComponent<UILabel>();
        _lblBattleGainMoney = _transBattleGain.transform.Find("LabelDiamond").GetComponent<UILabel>();

        _lblVipGainExp = _transVipGain.Find("LabelMoney").GetComponent<UILabel>();
        _lblVipGainMoney = _transVipGain.Find("LabelDiamond").GetComponent<UILabel>();

        _lblTotalGainExp = _transTotalEarning.Find("LabelMoney").GetComponent<UILabel>();
        _lblTotalGainMoney = _transTotalEarning.Find("LabelDiamond").GetComponent<UILabel>();

        _lblBoxTips = _battleData.Find("BootyBg/LblTips").GetComponent<UILabel>();
        _lblBoxTips.text = "Label_AwardBoxTips".Translate();
        _transBootyBg = _battleData.Find("BootyBg");
        // The box background stays hidden until SetBattleAwardDaoJvItem fills a box.
        _transBootyBg.gameObject.SetActive(false);
        
        _btnContinue = transform.Find("WindowDefendGlory/BtnContinue").GetComponent<UIButton>();
        _btnResults = transform.Find("WindowDefendGlory/BtnBattleRank").GetComponent<UIButton>();

        // The end panel, mask and top bar start hidden. reciveBattleAwards shows the end panel,
        // and showReciveBattleAwards swaps it for the mask and top bar.
        _endPanel = transform.Find("EndPanel");
        _endPanel.gameObject.SetActive(false);
        transform.Find("Mask").gameObject.SetActive(false);
        transform.Find("TopBar").gameObject.SetActive(false);
        // The rank button reopens the record window in its Awards state, as ShowRaecord does, but
        // it leaves CloseWindowBack unchanged.
        EventDelegate.Set(_btnResults.onClick, () => {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
        });
        EventDelegate.Set(_btnContinue.onClick, DestroyBattleAndGotoLobby);
    }

    public override void OpenWindow() {
        base.OpenWindow();

    }
    
    #region IBattleModelAwards implementation

    public void ReciveBattleAwards(IBattleAwards awards) {
        // The cast expects this mode's result type. Any other IBattleAwards implementation throws
        // InvalidCastException here.
        _awards = (ScBattleGuardEndRank)awards;
        _battleResult = (BattleAwardsResultType)_awards .BattleResult;
        // Uses Unity's object truth test. Without a defense-base controller, this method never
        // shows the results.
        if (GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController) {
            GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController.OnReciveBattleAwards (reciveBattleAwards);
        }
    }

    void reciveBattleAwards(){
        OpenWindow();
        _endPanel.gameObject.SetActive(true);
        // Title, color and sound are set only in guard-glory mode and only for Failure or Victory.
        // Other results keep the panel's current title.
        if(_awards.BattleMode == MatchMode.GuardGlory) {
            var result = (BattleAwardsResultType)_awards.BattleResult;
            switch(result) {
                case BattleAwardsResultType.Failure:
                _endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "FailureBattle".Translate();
                _endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.red;
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.BattleDefeat);
                    break;
                case BattleAwardsResultType.Victory:
                    _endPanel.Find("LabelTitle").GetComponent<UILabel>().text = "VictoryBattle".Translate();
                    _endPanel.Find("LabelTitle").GetComponent<UILabel>().color = Color.yellow;
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.BattleVictory);
                    UpdateWinCount();

                    // On victory, a non-empty unlock message is attached to OnExistBattleTips so
                    // that showTipsForGuardGloryDifficulty can display it later as an OK dialog.
                    tipsContent = this.getNextGuardGloryDifficultyLevelString();
                    if(!string.IsNullOrEmpty(tipsContent)) {
                        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.OnExistBattleTips = this.showTipsForGuardGloryDifficulty;
                    }
                    break;

            }

        }
        LoadBattleResultRes();
        LoadTankTypeTexture(_playerTankTexture);
        // Invoke looks the method up by name, so renaming ShowRaecord silently stops this
        // two-second delayed step.
        Invoke("ShowRaecord",2f);
    }

    private void showTipsForGuardGloryDifficulty() {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(this.tipsContent, DialogButtons.OK);
    }
    
    public void ShowRaecord(){
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.RecordState = OpenRecordState.Awards;
        // Stored before the record window opens, so showReciveBattleAwards is already in place as
        // the close callback.
        CloseWindowBack = showReciveBattleAwards;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OpenWindow();
        transform.Find("WindowDefendGlory").gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads the player's current MaxDifficultyLevel. Simple yields the middle-difficulty-unlocked
    /// message and Middle the advanced one. None and Advanced return an empty string, so no tip is
    /// registered.
    /// </summary>
    private string getNextGuardGloryDifficultyLevelString() {
        var tips = string.Empty;
        switch(GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.MaxDifficultyLevel) {
            case PVEDifficultyLevel.None:
                break;
            case PVEDifficultyLevel.Simple:
                tips = "中级难度已解锁";
                break;
            case PVEDifficultyLevel.Middle:
                tips = "高级难度已解锁";
                break;
            case PVEDifficultyLevel.Advanced:
                break;
        }
        return tips;
    }
    
    void showReciveBattleAwards(){
        GameSystem.Instance.CurGameLevelInfo.BattleController.CloseMainCameraOnBattleEnd ();
        _transButtomBar.gameObject.SetActive(true);
        _endPanel.gameObject.SetActive(false);
        gameObject.SetActive(true);
        transform.Find("Mask").gameObject.SetActive(true);
        transform.Find("TopBar").gameObject.SetActive(true);
        // Earnings and statistics are filled only on success; otherwise the labels keep whatever
        // they held. The skill-count cleanup and the level-up step run in both cases.
        if(_awards.IsSuccess) {

            // Totals add the normal, battle and VIP amounts. For example, normal coin 100, battle
            // coin 50 from BattleAwardList and VIP coin 20 give 170.
            int totalCoin = 0;
            int totalExp = 0;
            totalExp += _awards.AwardNormalExp;
            _lblCommonGainExp.text = _awards.AwardNormalExp.ToString();
            totalCoin += _awards.AwardNormalCoin;
            _lblCommonGainMoney.text = _awards.AwardNormalCoin.ToString();
            var coin = _awards.BattleAwardList.Find(p=>p.Type == FighterPropsType.Coin);
            var exp = _awards.BattleAwardList.Find(p=>p.Type == FighterPropsType.Experience);
            // A missing coin or experience entry counts as 0.
            var battleCoin = coin != null ? coin.Value : 0;
            var battleExp = exp != null ? exp.Value : 0;
            totalCoin += battleCoin;
            totalExp += battleExp;
            _lblBattleGainMoney.text = battleCoin.ToString();
            _lblBattleGainExp.text = battleExp.ToString();
            // The VIP row is hidden when the VIP module state is Close. Its amounts are still
            // written and added to the totals below.
            var vip = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p=>p.Module == Module.VIP && p.State == ModuleState.Close);
            if(vip != null) {
                _transVipGain.gameObject.SetActive(false);
            }
            _lblVipGainMoney.text = _awards.AwardVipCoin.ToString();
            _lblVipGainExp.text = _awards.AwardVipExp.ToString();
            totalExp += _awards.AwardVipExp;
            totalCoin += _awards.AwardVipCoin;
            _lblTotalGainExp.text = totalExp.ToString();
            _lblTotalGainMoney.text = totalCoin.ToString();
            _lblPlayerTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().tonnage_type);

            _lblResultsKillMonster.text = _awards.KillTankNum.ToString();
            _lblResultsDied.text = _awards.DeathCount.ToString();
            _lblResultsTotalDamege.text = _awards.TotalDamage.ToString();
            _lblResultsInfilctHarm.text = _awards.TotalInflictHarm.ToString();

            UnityEngine.Object awardBootyItem = this.GetGameParam("AwardBootyItem");
            // One booty cell per reward box, parented to the booty grid and set to zero position
            // and unit scale before SetBattleAwardDaoJvItem fills it.
            for(int i = 0 ; i < _awards.BattleAwardBoxList.Count ; i++) {
                GameObject bootyItem = Instantiate(awardBootyItem) as GameObject;
                bootyItem.transform.parent = _gdBattleDataBooty.transform;
                bootyItem.transform.localPosition = Vector3.zero;
                bootyItem.transform.localScale = Vector3.one;
                
                SetBattleAwardDaoJvItem(bootyItem, _awards, i);
            }

        }
        clearBuySkillCountWindow();
        // Invoked by name, half a second after the results appear.
        Invoke("showLevelUpgrate", 0.5f);
    }

    /// <summary>
    /// Fills a cell from BattleAwardList[index]: the count label gets the entry's value and the
    /// icon is picked by type, with the same sprite names as the lobby awards window. Types without
    /// a case keep the default sprite.
    /// </summary>
    public virtual void SetBattleAwardItem(GameObject bootyItem, ScBattleGuardEndRank _awards, int index) {
        UILabel bootyCount = bootyItem.transform.Find("LabelCount").GetComponent<UILabel>();
        UISprite bootyIcon = bootyItem.transform.Find("Icon").GetComponent<UISprite>();

        bootyCount.text = _awards.BattleAwardList[index].Value.ToString();
        switch(_awards.BattleAwardList[index].Type) {
            case FighterPropsType.OilCount:
                bootyIcon.spriteName = "IconYouIcon";
                break;
            case FighterPropsType.Coin:
                bootyIcon.spriteName = "IconGoldBig";
                break;
            case FighterPropsType.Diamond:
                bootyIcon.spriteName = "IconDrillBig";
                break;
            case FighterPropsType.Honor:
                bootyIcon.spriteName = "IconRongyuBig";
                break;
            case FighterPropsType.Experience:
                bootyIcon.spriteName = "IconExp";
                break;
        }
    }
    /// <summary>
    /// Fills one reward-box cell from BattleAwardBoxList[index]. The tips label is hidden first and
    /// only turned back on once a box is present, so an empty list leaves the tips and box
    /// background hidden.
    /// </summary>
    public virtual void SetBattleAwardDaoJvItem(GameObject bootyItem, ScBattleGuardEndRank _awards, int index) {
        List<BattleAwardBox> _bootyBox = _awards.BattleAwardBoxList;
        _lblBoxTips.gameObject.SetActive(false);
        if(_bootyBox.Count <= 0) {
            return;
        }
        UILabel bootyCount = bootyItem.transform.Find("LabelCount").GetComponent<UILabel>();
        UISprite bootyIcon = bootyItem.transform.Find("Icon").GetComponent<UISprite>();

        bootyCount.text = _awards.BattleAwardBoxList[index].AwardBoxNum.ToString();
        _transBootyBg.gameObject.SetActive(true);
        _lblBoxTips.gameObject.SetActive(true);
        if(_bootyBox.Count > index) {
            // The icon comes from the item template whose id equals the box's AwardBoxTemplateID.
            Net.Model.t_item_templete bootyItemTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find((p) => {
                return p.id == _bootyBox[index].AwardBoxTemplateID;
            });

            bootyIcon.spriteName = bootyItemTemplete.res_id;
        }
    }
    
    #endregion

    /// <summary>
    /// Each frame, advances every entry of the inherited TechInfoList by calling UpdateTech.
    /// </summary>
    private void Update() {
        for(int i = 0; i < TechInfoList.Count; i++) {
            TechInfoList[i].UpdateTech();
        }
    }
}
