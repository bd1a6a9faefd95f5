/*
 * Drives a lobby window that shows one player's profile under two tabs: general player data and
 * ladder data. It also holds a rename popup and a CDKEY redemption dialog. InitUI must run first,
 * because it finds every widget by hierarchy path and wires the button handlers that the other
 * methods rely on. ShowWindow takes a server result and fills the shared name and button area. It
 * then caches the result as ScShowPlayerInfo or ScShowLadderInfo, fills the matching left panel
 * and the right stats grid. Tab clicks redraw from that cache or ask MainMenuController to fetch
 * again. Server replies come back through ShowWindow, OnTiantiActiveStateChanged and
 * OnReceiveCDKEY, which end the loading indicator started by the sending click.
 */
using UnityEngine;
using System;

using System.Linq;
using System.Collections.Generic;
/// <summary>
/// Every widget field below starts null and is assigned only in InitUI, so any other member called
/// before InitUI throws on first widget access.
/// </summary>
public class PlayerInformation : MonoBehaviour
{
    #region ui控件
    //游戏资源
    UIButton _btnPlayerInfo;
    UIButton _btnLadderInfo;
    Transform _tfPlayerInfoSelectState;
    Transform _tfLadderInfoSelectState;
    //左侧玩家信息
    UILabel _lblName;
    UISprite _spVipIcon;
    UIButton _btnAddFriend;
    UIButton _btnChangeName;
    Transform _tfPlayerInfo;
    UILabel _lblLevel;
    UILabel _lblExp;
    UILabel _lblSeasonHonor;
    UILabel _lblSeasonRank;
    UILabel _lblTotalHonor;
    UILabel _lblBattleTank;
    UIGrid _gdTankStar;
    UILabel _lblLegionName;

    //右侧战绩
    Transform _tfRightGrid;
    UILabel _lblBattleTimes;
    UILabel _lblVictoryTimes;
    UILabel _lblVictoryRate;
    UILabel _lblMvp;
    UILabel _lblKill;
    UILabel _lblBeKill;
    UILabel _lblHitRate;
    UILabel _lblTotalDamage;
    //左侧天梯信息
    Transform _tfLadderInfo;
    UITexture _spDuanWeiIcon;
    UITexture _spMilitaryLevelIcon;
    UILabel _lblLadderDuanWei;
    UILabel _lblLadderLevel;
    UIButton _btnLadderRank;
    UILabel _lblMilitaryMerit;
    UIButton _btnLadderUpgrade;
    EffectController _effectLadderUpgrade;
    UILabel _lblUpgradeProgressTitle;
    UIGrid _gdUpgradeProgress;
    EffectController _effectUpgradeProgress;
    UILabel _lblLadderIntroduction;

    //关闭
    UIButton _btnClose;
    //改名
    Transform _tfChangeNameWindow;
    UIButton _btnChangeNameClose;
    UIButton _btnChangeNameOk;
    //CDKEY
    UIButton _btnCDKEY;
    Transform _transCDKEY;
    UIInput _inputCDKEY;
    UIButton _btnCancelCDKEY;
    UIButton _btnExchangeCDKEY;
    Transform _transCDKEYTips;
    UIButton _btnCancelCDKEYTips;
    UIButton _btnReInput;
    UILabel _lblCDKEYTipsContent; 
    #endregion
    //----------------
    //--字段和属性--
    //----------------
    PlayerInfoTabType _currentTabType = PlayerInfoTabType.Player;
    /// <summary>
    /// True once a ScShowPlayerInfo result has arrived since the window was last closed.
    /// showPlayerData then redraws from _playerInfoData instead of requesting the data again.
    /// </summary>
    bool _isPlayerRequestData;
    /// <summary>
    /// Ladder counterpart of _isPlayerRequestData, paired with _ladderInfoData and checked by
    /// showLadderData.
    /// </summary>
    bool _isLadderRequestData;
    ScShowPlayerInfo _playerInfoData;
    ScShowLadderInfo _ladderInfoData;
    /// <summary>
    /// UID of the player on display, copied in every successful ShowWindow. It is used to refetch a
    /// tab's data and to tell the local player's own profile from someone else's.
    /// </summary>
    long ShowUID;
    /// <summary>
    /// Run by closeWindow and then set to null, so it fires once and a caller must assign it again
    /// for each opening.
    /// </summary>
    public Action OnClose;

    //-----------------
    //--私有方法-------
    //-----------------

    public void InitUI()
    {
        #region 初始化 ui
        #region Tab按钮初始化
        // Transform.Find returns null when a path does not match the prefab, so each chained
        // GetComponent call here requires the exact hierarchy names used, including spellings such
        // as "Gird" and "TatolHonor".
        _btnPlayerInfo = transform.Find("Window/BtnTab/BtnTab1").GetComponent<UIButton>();
        _btnLadderInfo = transform.Find("Window/BtnTab/BtnTab2").GetComponent<UIButton>();
        _tfPlayerInfoSelectState = _btnPlayerInfo.transform.Find("Select");
        _tfLadderInfoSelectState = _btnLadderInfo.transform.Find("Select");

        // Starts with the player tab marked as selected. ShowWindow calls setTabState later to
        // match _currentTabType.
        _btnPlayerInfo.gameObject.SetActive(true);
        _btnLadderInfo.gameObject.SetActive(true);
        _tfPlayerInfoSelectState.gameObject.SetActive(true);
        _tfLadderInfoSelectState.gameObject.SetActive(false);

        _btnPlayerInfo.AddTankUIPlaySound();
        _btnLadderInfo.AddTankUIPlaySound();
       

        // NGUI's EventDelegate.Set replaces the whole onClick list instead of appending, so
        // calling InitUI again does not stack duplicate handlers.
        EventDelegate.Set(_btnLadderInfo.onClick, showLadderData);
        EventDelegate.Set(_btnPlayerInfo.onClick,  showPlayerData);

        #endregion

        #region 左侧玩家信息初始化
        _lblName = transform.Find("Window/BasicInfo/Name/LblNameTitle/LblNameValue").GetComponent<UILabel>();
        _spVipIcon = transform.Find("Window/BasicInfo/VIP/SpriteVip").GetComponent<UISprite>();
        _btnAddFriend = transform.Find("Window/BasicInfo/Name/BtnAddFriend").GetComponent<UIButton>();
        _btnChangeName = transform.Find("Window/BasicInfo/Name/BtnChangeName").GetComponent<UIButton>();

        _lblName.gameObject.SetActive(true);
        _spVipIcon.gameObject.SetActive(true);
        // Add-friend and rename stay hidden until ShowWindow knows whether the profile belongs to
        // the local player.
        _btnAddFriend.gameObject.SetActive(false);
        _btnChangeName.gameObject.SetActive(false);

        _btnAddFriend.AddTankUIPlaySound();
        _btnChangeName.AddTankUIPlaySound();
        
        EventDelegate.Set(_btnChangeName.onClick, changeName);

        _tfPlayerInfo = transform.Find("Window/PlayerInfo");
        _lblLevel = _tfPlayerInfo.Find("Grid/Level/Value").GetComponent<UILabel>();
        _lblExp = _tfPlayerInfo.Find("Grid/Exp/Value").GetComponent<UILabel>();
        _lblSeasonHonor = _tfPlayerInfo.Find("Grid/Honor/Value").GetComponent<UILabel>();
        _lblSeasonRank = _tfPlayerInfo.Find("Grid/Top/Value").GetComponent<UILabel>();
        _lblTotalHonor = _tfPlayerInfo.Find("Grid/TatolHonor/Value").GetComponent<UILabel>();
        _lblBattleTank = _tfPlayerInfo.Find("Grid/CurrTank/Value").GetComponent<UILabel>();
        _gdTankStar = _tfPlayerInfo.Find("Grid/TankStarLevel/Grid").GetComponent<UIGrid>();
        _lblLegionName= _tfPlayerInfo.Find("Grid/JunTuan/Value").GetComponent<UILabel>();
        _tfPlayerInfo.gameObject.SetActive(true); 
        #endregion

        #region 右侧战绩战绩板
        _tfRightGrid = transform.Find("Window/RightGrid");
        _lblBattleTimes = _tfRightGrid.Find("Gird/BattleNum/Value").GetComponent<UILabel>();
        _lblVictoryTimes = _tfRightGrid.Find("Gird/WinNum/Value").GetComponent<UILabel>();
        _lblVictoryRate = _tfRightGrid.Find("Gird/WinRate/Value").GetComponent<UILabel>();
        _lblMvp = _tfRightGrid.Find("Gird/MVP/Value").GetComponent<UILabel>();
        _lblKill = _tfRightGrid.Find("Gird/Kill/Value").GetComponent<UILabel>();
        _lblBeKill = _tfRightGrid.Find("Gird/Dead/Value").GetComponent<UILabel>();
        _lblHitRate = _tfRightGrid.Find("Gird/HitRate/Value").GetComponent<UILabel>();
        _lblTotalDamage = _tfRightGrid.Find("Gird/TotalDamage/Value").GetComponent<UILabel>();
        _tfRightGrid.gameObject.SetActive(true);
        #endregion

        #region 天梯信息
        _tfLadderInfo = transform.Find("Window/TianTiInfo");

        _spDuanWeiIcon = _tfLadderInfo.Find("Tianti/SpDuanWei").GetComponent<UITexture>();
        _spMilitaryLevelIcon = _spDuanWeiIcon.transform.Find("SpLevel").GetComponent<UITexture>(); 
        _lblLadderDuanWei = _tfLadderInfo.Find("Tianti/Lbl/lblDuanWei").GetComponent<UILabel>();
        _lblLadderLevel = _tfLadderInfo.Find("Tianti/Lbl/lblJiBie").GetComponent<UILabel>();
        _btnLadderRank = _tfLadderInfo.Find("Tianti/BtnTianTiSai").GetComponent<UIButton>();
        _lblMilitaryMerit = _tfLadderInfo.Find("Grid/Jungong/Value").GetComponent<UILabel>();
        _btnLadderUpgrade = _tfLadderInfo.Find("Grid/Jungong/BtnJinSheng").GetComponent<UIButton>();
        // The effect component sits on the first child under the button's "Effect" node. It stays
        // hidden until ladderLeftAreaData sees the CanActive state.
        _effectLadderUpgrade = _btnLadderUpgrade.transform.Find("Effect").GetChild(0).GetComponent<EffectController>();
        _effectLadderUpgrade.gameObject.SetActive(false);
        
        _lblUpgradeProgressTitle = _tfLadderInfo.Find("Grid/JinShengProgress/Label").GetComponent<UILabel>();
        _lblUpgradeProgressTitle.color = Color.white;
        _gdUpgradeProgress = _tfLadderInfo.Find("Grid/JinShengProgress/Grid").GetComponent<UIGrid>();
        // Enumerating a Transform yields its direct children as object, hence the cast. Every
        // existing progress marker is reset to the empty "Circle" sprite.
        foreach (var item in _gdUpgradeProgress.transform)
        {
            var t = (Transform)item;
            t.GetComponent<UISprite>().spriteName = "Circle";
        }
        _effectUpgradeProgress = _tfLadderInfo.Find("Grid/JinShengProgress/Effect").GetChild(0).GetComponent<EffectController>();

        _lblLadderIntroduction = _tfLadderInfo.Find("TiantiContent/ScrollView/Label").GetComponent<UILabel>();
         // Starts disabled. Only the CanActive branch of ladderLeftAreaData enables it, and the
         // Actived branch and OnTiantiActiveStateChanged disable it again.
         _btnLadderUpgrade.isEnabled = false;
        // The ladder panel starts hidden. setTabState toggles it against the player panel.
        _tfLadderInfo.gameObject.SetActive(false);

        _btnLadderRank.AddTankUIPlaySound();
        _btnLadderUpgrade.AddTankUIPlaySound();

        EventDelegate.Set(_btnLadderRank.onClick, gotoLadderRank);
        EventDelegate.Set(_btnLadderUpgrade.onClick, ladderUpgrade);
        #endregion

        #region 改名
        _btnClose = transform.Find("Close").GetComponent<UIButton>();
        EventDelegate.Set(_btnClose.onClick, this.closeWindow);
        _btnClose.gameObject.SetActive(true);
        _btnClose.AddTankUIPlaySound();

        _tfChangeNameWindow = transform.Find("ChangNameWindow");
        _btnChangeNameClose = _tfChangeNameWindow.Find("SpriteClose").GetComponent<UIButton>();

        // Only a click sound is attached to the OK button here; its click handler is not set in
        // this class.
        _btnChangeNameOk = _tfChangeNameWindow.Find("BtnOK/Fg").GetComponent<UIButton>();

        // The close button only hides the rename popup. Its input and warning are reset the next
        // time changeName opens it.
        EventDelegate.Set(_btnChangeNameClose.onClick, ()=> {
            _tfChangeNameWindow.gameObject.SetActive(false);
            });

        _btnChangeNameClose.AddTankUIPlaySound();
        _btnChangeNameOk.AddTankUIPlaySound();

        _tfChangeNameWindow.gameObject.SetActive(false);
        #endregion

        #region CDKEY
        _btnCDKEY = transform.Find("Window/BtnCDKEY").GetComponent<UIButton>();
        _transCDKEY = transform.Find("TransCDKEY");
        _inputCDKEY = _transCDKEY.Find("InputCDKEY").GetComponent<UIInput>();
        _btnCancelCDKEY = _transCDKEY.Find("BtnCancel").GetComponent<UIButton>();
        _btnExchangeCDKEY = _transCDKEY.Find("BtnExchange").GetComponent<UIButton>();
        _btnExchangeCDKEY.gameObject.AddComponent<UIEventFilterGroup>();
        _transCDKEYTips = transform.Find("TransCDKEYTips");
        _transCDKEYTips.gameObject.SetActive(false);

        _btnCancelCDKEYTips = _transCDKEYTips.Find("BtnCancel").GetComponent<UIButton>();

        _btnReInput = _transCDKEYTips.Find("BtnReInput").GetComponent<UIButton>();
        _lblCDKEYTipsContent = _transCDKEYTips.Find("LblContent").GetComponent<UILabel>();


        // The entry dialog starts hidden; showCDKEYDlg opens it from the CDKEY button.
        closeCDKEYDlg();
        EventDelegate.Set(_btnCDKEY.onClick, showCDKEYDlg);
        EventDelegate.Set(_btnCancelCDKEY.onClick, closeCDKEYDlg);
        // Sends the raw input text as typed. The loading indicator stays up until OnReceiveCDKEY
        // calls EndLoading.
        EventDelegate.Set(_btnExchangeCDKEY.onClick, () =>
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.SendCDKEY(_inputCDKEY.value);
            });

        EventDelegate.Set(_btnCancelCDKEYTips.onClick, () =>
            {
                _transCDKEYTips.gameObject.SetActive(false);
            });

        // Re-input hides the tip and reopens the entry dialog, which showCDKEYDlg clears first.
        EventDelegate.Set(_btnReInput.onClick, () =>
            {
                _transCDKEYTips.gameObject.SetActive(false);
                showCDKEYDlg();
            });
        #endregion

        #endregion
    }

   private void showCDKEYDlg()
    {
        // Clears the input so a code typed earlier is not shown again when the dialog reopens.
        _inputCDKEY.value = string.Empty;
        _transCDKEY.gameObject.SetActive(true);
    }

    private void closeCDKEYDlg()
    {
        _transCDKEY.gameObject.SetActive(false);
    }

    private void ladderUpgrade()
    {
        // The loading indicator started here is ended by OnTiantiActiveStateChanged when the
        // server answers the promotion request.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.ActiveTiantiPromotion();
    }

    void gotoLadderRank()
    {
        // The rank mode must be set before NavigateTo so the charts open on the ladder ranking.
        // closeWindow then hides this window and runs OnClose.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TheChartsController.CurrentRankMode = RankMode.LadderRank;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TheChartsController.NavigateTo();
        closeWindow();
    }

    /// <summary>
    /// 游戏玩家信息回掉
    /// </summary>
    /// <param name="playerInformation"></param>
    public void ShowWindow(IPlayerInformation playerInformation)
    {
        // Only result code 1 fills the window. Any other code is logged and passed to
        // ShowDialogByWordID as the word ID of the error dialog.
        if (playerInformation.ResultCode == 1)
        {
            #region 初始化数据
            // The friend and rename callbacks point at this window only while it is open;
            // closeWindow sets both back to null.
            GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendCallBack = onReviceAddFriendResult;
            GameSystem.Instance.PlayerInfo.ChangePlayerNameCallBack = playerChangeName;

            #region 设置tab状态
            // Applies _currentTabType, which SetTabType may have set before this call, so the
            // correct panel is visible before data is filled.
            setTabState();
            #endregion

            #region 设置左侧玩家基本信息
            // The VIP icon is hidden when the module-state list holds a VIP entry in state Close.
            // Otherwise its sprite name is "VIP" plus the type of the template matching
            // VipTemplateID; for example, type 3 gives "VIP3".
            var vipState = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.VIP && p.State == ModuleState.Close);
            if (vipState != null)
            {
                _spVipIcon.gameObject.SetActive(false);
            }
            else
            {
                _spVipIcon.spriteName = "VIP" + GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.id == playerInformation.VipTemplateID).type;
            }
            _lblName.text = playerInformation.Name;
            ShowUID = playerInformation.ShowUID;

            // On the local player's own profile, the upgrade, CDKEY and rename buttons show. On
            // anyone else's profile, only the add-friend button shows.
            if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID == playerInformation.ShowUID)
            {
                _btnLadderUpgrade.gameObject.SetActive(true);
                _btnCDKEY.gameObject.SetActive(true);
                _btnAddFriend.gameObject.SetActive(false);
                _btnChangeName.gameObject.SetActive(true);
            }
            else
            {
                _btnCDKEY.gameObject.SetActive(false);
                _btnLadderUpgrade.gameObject.SetActive(false);
                _btnAddFriend.gameObject.SetActive(true);
                _btnChangeName.gameObject.SetActive(false);

                // If the shown UID is already in the friends list, the button is disabled and
                // labelled with "Message32". Otherwise it is enabled and its handler sends a
                // friend request for this ShowUID. The reply arrives through
                // onReviceAddFriendResult.
                if (GameSystem.Instance.PlayerInfo.PlayerFriendInfo.FriendsList.Find(p => p.UID == playerInformation.ShowUID) != null)
                {
                    _btnAddFriend.isEnabled = false;
                    _btnAddFriend.transform.FindChild("Label").GetComponent<UILabel>().text = "Message32".Translate();
                }
                else
                {
                    _btnAddFriend.isEnabled = true;
                    _btnAddFriend.transform.FindChild("Label").GetComponent<UILabel>().text = "Message33".Translate();
                    EventDelegate.Set(_btnAddFriend.onClick, () =>
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                            GameSystem.Instance.NetworkProxy.SendAddFriend(playerInformation.ShowUID);
                        });
                }
            }
            #endregion

            #region 传递左侧信息
            // The window is activated before the panels are filled, so widgets are live when their
            // text and textures are set.
            gameObject.SetActive(true);
            // The runtime type of the result decides which cache and which left panel are filled.
            // The other tab's cache is left as it was, so switching to it later still fetches if
            // it has not been loaded.
            if (playerInformation is ScShowPlayerInfo)
            {
                var data = (ScShowPlayerInfo)playerInformation;
                _isPlayerRequestData = true;
                _playerInfoData = data;
                playerLeftAreaData(data);
            }//处理左侧展示区
            if (playerInformation is ScShowLadderInfo)
            {
                var data = (ScShowLadderInfo)playerInformation;
                _isLadderRequestData = true;
                _ladderInfoData = data;
                ladderLeftAreaData(data);
            }//处理左侧天梯展示区

            #endregion

            #region 传递右侧信息
            // The right grid is filled from whichever result just arrived, so its stats come from
            // the current tab's data.
            rightAreaData(playerInformation);
            #endregion
            #endregion
        }
        else
        {
            Logger.LogError("Receive Player Information Failed!");
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(playerInformation.ResultCode, DialogButtons.OK);
        }
        // EndLoading runs on both success and failure, closing the indicator that the request
        // opened.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
    }

    /// <summary>
    /// 根据tab状态设置ui
    /// </summary>
    private void setTabState()
    {
        // An unknown tab type falls through to default and leaves both panels as they are.
        switch (_currentTabType)
        {
            case PlayerInfoTabType.Player:
                _tfPlayerInfoSelectState.gameObject.SetActive(true);
                _tfLadderInfoSelectState.gameObject.SetActive(false);
                _tfPlayerInfo.gameObject.SetActive(true);
                _tfLadderInfo.gameObject.SetActive(false);
                break;
            case PlayerInfoTabType.Ladder:
                _tfPlayerInfoSelectState.gameObject.SetActive(false);
                _tfLadderInfoSelectState.gameObject.SetActive(true);
                _tfPlayerInfo.gameObject.SetActive(false);
                _tfLadderInfo.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 展示右侧展示区
    /// </summary>
    private void rightAreaData(IPlayerInformation playerInformation)
    {
        _lblBattleTimes.text = playerInformation.BattleNum.ToString();
        _lblVictoryTimes.text = playerInformation.WinNum.ToString();
        // WinRate and HitRate hold hundredths of a percent. For example, 5234 / 100f gives 52.34,
        // which is shown as "52.34%".
        _lblVictoryRate.text = playerInformation.WinRate / 100f + "%";
        _lblMvp.text = playerInformation.MVPNum.ToString();
        _lblKill.text = playerInformation.KillTankNum.ToString();
        _lblBeKill.text = playerInformation.DeathNum.ToString();
        _lblHitRate.text = playerInformation.HitRate / 100f + "%";
        _lblTotalDamage.text = playerInformation.TotalDamage.ToString();
    }

    /// <summary>
    /// 玩家展示区数据
    /// </summary>
    /// <param name="scShowPlayerInfo"></param>
    private void playerLeftAreaData(ScShowPlayerInfo scShowPlayerInfo)
    {
        _lblLevel.text = scShowPlayerInfo.UserLevel.ToString();
        // Finds the level template whose level equals UserLevel. The label shows current exp over
        // that template's level_up_req_exp, with the required value wrapped in NGUI colour markup
        // that "[-]" closes; for example, 120 over 500.
        var levelData = GameSystem.Instance.ResourseManager.BaseData.t_level_templete_List.Find(p => p.level == scShowPlayerInfo.UserLevel);
        var exp = levelData.level_up_req_exp;
        _lblExp.text = scShowPlayerInfo.UserExp + "/[00FA9A]" + exp + "[-]";
        _lblSeasonHonor.text = scShowPlayerInfo.SeasonHonor.ToString();
        // A SeasonTop of zero or less leaves the rank label blank instead of showing the number.
        _lblSeasonRank.text = scShowPlayerInfo.SeasonTop > 0 ? scShowPlayerInfo.SeasonTop.ToString() : string.Empty;
        _lblTotalHonor.text = scShowPlayerInfo.TotalHonor.ToString();

        // The tank name comes from the game-word table via the template's name key. showTankStar
        // then draws the star row for the same template.
        var tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == scShowPlayerInfo.TankID);
        _lblBattleTank.text = GameSystem.Instance.ResourseManager.GetGameWordValue(tankTemplate.GetTankNameKey());
        showTankStar(tankTemplate, _gdTankStar);

        _lblLegionName.text = scShowPlayerInfo.JunTuan;
    }

    /// <summary>
    /// 天梯区数据
    /// </summary>
    private void ladderLeftAreaData(ScShowLadderInfo scShowLadderInfo)
    {
        // If no exploit template matches JunGongTemplateID, the icons, labels and introduction
        // keep their previous content. The progress area below is still cleared and rebuilt.
        var exploitData = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p => p.id == scShowLadderInfo.JunGongTemplateID);
        
        if (exploitData != null)
        {
            _spDuanWeiIcon.gameObject.SetActive(true);
            loadResouceIcon(exploitData.icon_duan, _spDuanWeiIcon);
            _spMilitaryLevelIcon.gameObject.SetActive(true);
            loadResouceIcon(exploitData.icon_level, _spMilitaryLevelIcon);

            _lblLadderDuanWei.text = exploitData.duan_name.Translate();
            _lblLadderLevel.text = exploitData.level_name.Translate();

            _lblMilitaryMerit.text = string.Format("{0}/{1}", scShowLadderInfo.CurrentJunGongNum, exploitData.exploit_num);

            // The two comparers order templates by duan_grade and then by level_grade. The last
            // element after sorting therefore carries the highest duan_grade in the table.
            var maxGrade = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.SortByCustom(
                (x,y)=> { return x.duan_grade.CompareTo(y.duan_grade); },
                (x,y) => { return x.level_grade.CompareTo(y.level_grade); }
                ).Last().duan_grade;

            // Only duan_grade is compared, so every level inside the top duan shows the max-level
            // notice instead of promotion rules.
            if (exploitData.duan_grade >= maxGrade)
            {
                //已到最高等级
                _lblLadderIntroduction.text = "max_ladder_level_notice".Translate();
            }
            else
            {
                var builder= new System.Text.StringBuilder();
                builder.Append(string.Format("ladder_level_up_need_notice".Translate(),exploitData.exploit_num));
                // level_up_condition is a comma pair; for example, "5,3" formats 5 and 3 into the
                // notice. Its first number is also the marker count in the Actived branch. The
                // entry that follows in the template array is taken as the next level.
                var conditionArray = exploitData.level_up_condition.Trim().Split(',');
                if (conditionArray.Length == 2)
                {
                    var indexOfCurrentLevel = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.IndexOf(exploitData);
                    var indexOfNextLevel = indexOfCurrentLevel + 1;
                    // The last template has no successor, so the next-level sentence is left out
                    // for it.
                    if (GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Length > indexOfNextLevel)
                    {
                        var nextLevel = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List[indexOfNextLevel];
                        builder.Append(string.Format("ladder_level_up_notice".Translate(), conditionArray[0], conditionArray[1], nextLevel.level_name.Translate()));
                    }
                }
                // The day limit comes from a game parameter. level_up_fail_punish is passed twice
                // because the notice format uses it at two positions.
                var maxFail = GameSystem.Instance.ResourseManager.GetGameParamIntValue("Ladder_promotion_DayLimit");
                builder.Append(string.Format("ladder_level_up_fail_notice".Translate(), exploitData.level_up_fail_punish, maxFail, exploitData.level_up_fail_punish));
                _lblLadderIntroduction.text = builder.ToString();
            }
        }

        // Removes old markers and hides the upgrade effect before the state branch rebuilds them.
        // This keeps markers from an earlier redraw from piling up.
        Extensions.ClearChilddren(_gdUpgradeProgress);
        _effectLadderUpgrade.gameObject.SetActive(false);
        switch (scShowLadderInfo.LadderUpgrateState)
        {
            // The UnActive, PromotionSuccess and PromotionFaield states change nothing further, so
            // the button keeps whatever enabled state it already had.
            case PromotionMode.UnActive:
                break;
            case PromotionMode.CanActive:
                _btnLadderUpgrade.isEnabled = true;
                _effectLadderUpgrade.gameObject.SetActive(true);
                _effectLadderUpgrade.Play();
                break;
            case PromotionMode.Actived:
                _btnLadderUpgrade.isEnabled = false;
                _lblUpgradeProgressTitle.color = new Color(0.03529412f, 0.7647059f, 0.9137255f);
                // Draws one marker per required match from the first number of level_up_condition.
                // Played matches are drawn from LadderBattleResultState by index. For example, a
                // condition of 5 with results [Victory, Failure] gives win, lost, Circle, Circle,
                // Circle.
                var paramItem = Extensions.GetGameParam(_gdUpgradeProgress.transform, "PromotionItemPref");
                var promotionCondition = int.Parse(exploitData.level_up_condition.Split(',')[0]);
         
                for (int i = 0; i < promotionCondition; i++)
                {
                    var item = GameObject.Instantiate(paramItem) as GameObject;
                    // The marker takes the grid's layer so the same UI camera renders it.
                    item.layer = _gdUpgradeProgress.gameObject.layer;
                    // After reparenting, the local transform is reset so each marker sits at the
                    // grid origin at unit scale before the grid lays it out.
                    item.transform.parent = _gdUpgradeProgress.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localRotation = Quaternion.identity;
                    item.transform.localScale = Vector3.one;
                    var sp = item.GetComponent<UISprite>();
                    sp.spriteName = "Circle";
                    if (scShowLadderInfo.LadderBattleResultState.Count > i)
                    {
                        var result = scShowLadderInfo.LadderBattleResultState[i];
                        switch (result)
                        {
                            case BattleAwardsResultType.Victory:
                                sp.spriteName = "win";
                                break;
                            case BattleAwardsResultType.Failure:
                                sp.spriteName = "lost";
                                break;
                            // A PingJu result uses the same "lost" sprite as a failure.
                            case BattleAwardsResultType.PingJu:
                                sp.spriteName = "lost";
                                break;
                            default:
                                break;
                        }
                    }
                }
                // BeginReposition lets the grid lay out the new markers after they are all added.
                _gdUpgradeProgress.BeginReposition();
                break;
            case PromotionMode.PromotionSuccess:
                break;
            case PromotionMode.PromotionFaield:
                break;
            default:
                break;
        }
    }

    private void showLadderPromotionEmptyInfo(int exploitID)
    {
        // Draws the required number of blank "Circle" markers for the given template, as used
        // right after promotion is activated. Nothing is drawn when the template ID is not found.
        var exploitData = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p => p.id == exploitID);

        if (exploitData != null)
        {
            var paramItem = Extensions.GetGameParam(_gdUpgradeProgress.transform, "PromotionItemPref");
            var promotionCondition = int.Parse(exploitData.level_up_condition.Split(',')[0]);

            for (int i = 0; i < promotionCondition; i++)
            {
                var item = GameObject.Instantiate(paramItem) as GameObject;
                item.layer = _gdUpgradeProgress.gameObject.layer;
                item.transform.parent = _gdUpgradeProgress.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                var sp = item.GetComponent<UISprite>();
                sp.spriteName = "Circle";
            }
            _gdUpgradeProgress.BeginReposition();
        }
    }

    /// <summary>
    /// 玩家展示区
    /// </summary>
    private void showPlayerData()
    {
        // The tab state is switched first, so the panel shows at once even when its data still has
        // to arrive.
        _currentTabType = PlayerInfoTabType.Player;
        setTabState();

        // On a cache miss, ShowPlayerInformation is asked for ShowUID, and the reply is expected
        // to come back through ShowWindow. On a hit, both panels are redrawn from the cached
        // result.
        if (!_isPlayerRequestData)
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowPlayerInformation(ShowUID);
        else
        {
            playerLeftAreaData(_playerInfoData);
            rightAreaData(_playerInfoData);
        }
    }

    /// <summary>
    /// 天梯展示区
    /// </summary>
    private void showLadderData()
    {
        _currentTabType = PlayerInfoTabType.Ladder;
        setTabState();

        // Same flow as showPlayerData, using the ladder cache and ShowLadderInformation.
        if (!_isLadderRequestData)
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowLadderInformation(ShowUID);
        else
        {
            ladderLeftAreaData(_ladderInfoData);
            rightAreaData(_ladderInfoData);
        }
    }

    /// <summary>
    /// Only stores the tab; it takes effect at the next setTabState, run by ShowWindow or a tab
    /// click.
    /// </summary>
    public void SetTabType(PlayerInfoTabType type)
    {
        _currentTabType = type;
    }

    void closeWindow()
    {
        // Unhooks the callbacks so later replies no longer update this window. It empties both
        // caches so the next opening refetches, then runs OnClose through Extensions.Execute and
        // clears it so it fires once.
        GameSystem.Instance.PlayerInfo.ChangePlayerNameCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerFriendInfo.AddFriendCallBack = null;
        _isPlayerRequestData = false;
        _isLadderRequestData = false;
        _playerInfoData = null;
        _ladderInfoData = null;
        gameObject.SetActive(false);
        Extensions.Execute(OnClose);
        OnClose = null;
    }

    /// <summary>
    /// A successful request shows the "Message11" dialog. A failure is only logged.
    /// </summary>
    private void onReviceAddFriendResult(bool isSuccess)
    {
        if (isSuccess)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Message11".Translate(), DialogButtons.OK);
        }
        else
        {
            Logger.Log("好友申请发送失败");
        }
    }

    /// <summary>
    /// Registered as ChangePlayerNameCallBack while the window is open, so a completed rename
    /// updates the name label in place.
    /// </summary>
    private void playerChangeName(string name)
    {
        _lblName.text = name;
    }

    private void showTankStar(Net.Model.t_player_tank_templete tankTemplete, UIGrid gird)
    {
        // Clears the grid and builds one star item per point of GetTankTotalLevel. The first
        // starlevel items, taken from the base template, use "IconStar" and the rest use
        // "IconStarBg". For example, a total of 5 with starlevel 3 gives three filled stars and
        // two backgrounds.
        Extensions.ClearChilddren(gird); 
        // The star prefab is read from the GameParamItemInfo component on the grid itself.
        var itemPrefab = gird.transform.GetComponent<GameParamItemInfo>().Param;
        var starLevel = GameSystem.Instance.PlayerInfo.GetTankTotalLevel(tankTemplete.id);
        for (int i = 0; i < starLevel; i++)
        {
            var item = GameObject.Instantiate(itemPrefab) as GameObject;
            item.transform.parent = gird.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;

            string spriteName = string.Empty;
            if (tankTemplete.GetTankBaseTemplate().starlevel >= i+1)
            {
                spriteName = "IconStar";
            }
            else
            {
                spriteName = "IconStarBg";
            }
            item.GetComponent<UISprite>().spriteName = spriteName;
        }
        // Reposition lays the grid out immediately, unlike the BeginReposition used for the
        // promotion markers.
        gird.Reposition();
    }

    private void changeName()
    {
        Logger.Log("准备改名");
        // Each opening clears the name input and hides the warning label left from an earlier
        // attempt.
        _tfChangeNameWindow.gameObject.SetActive(true);
        _tfChangeNameWindow.Find("InputField").GetComponent<UIInput>().value = string.Empty;
        _tfChangeNameWindow.Find("LabelWarning").gameObject.SetActive(false);
    }

    private void addFirend()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
    }

    public void OnTiantiActiveStateChanged(bool isActive)
    {
        // Ends the loading indicator that ladderUpgrade started, whatever the result.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        // On activation, the upgrade button is disabled, blank markers are drawn and the progress
        // effect and title colour are set. _ladderInfoData is null if ladder data has not arrived
        // since the last close, and then no markers are drawn.
        if (isActive)
        {
            _btnLadderUpgrade.isEnabled = false;
            if (_ladderInfoData != null)
            {
                showLadderPromotionEmptyInfo(_ladderInfoData.JunGongTemplateID);
            }
            _effectUpgradeProgress.Play();
            _lblUpgradeProgressTitle.color = new Color(0.03529412f, 0.7647059f, 0.9137255f);
        }
    }

    private void loadResouceIcon(string iconName,UITexture target)
    {
        // The load is asynchronous. The texture is assigned only inside the callback when
        // isSuccess is true, so the icon can change after this method returns.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(iconName, null, (isSuccess, duanweiImg) =>
        {
            if (isSuccess)
            {
                Texture2D icon = duanweiImg as Texture2D;
                target.mainTexture = icon;
            }
            else
            {
                Logger.LogError("load resource icon filured");
            }
        });
    }

    public void OnReceiveCDKEY(CDKEYState cdkeyStat, List<AwardsInfo> awardInfoList)
    {
        // Ends the loading indicator started by the exchange button and closes the entry dialog
        // before any result is shown.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        closeCDKEYDlg();
        var tips = string.Empty;
        switch (cdkeyStat)
        {
            case CDKEYState.None:
                break;
            // On success, the awards window is shown and the method returns, so the tip panel does
            // not open.
            case CDKEYState.ExchangeSucceed:
                GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(awardInfoList, "get_reward".Translate());
                return;
            case CDKEYState.OwnAlreadyExchange:
                tips = "CDkeyTips1".Translate();
                break;
            case CDKEYState.OverdueCDKEY:
                tips = "CDkeyTips2".Translate();
                break;
            case CDKEYState.OtherAlreadyExChange:
                tips = "CDkeyTips3".Translate();
                break;
            case CDKEYState.CDKEYError:
                tips = "CDkeyTips4".Translate();
                break;
            // None and any state not listed leave tips empty, and the tip panel still opens with
            // blank text.
            default:
                break;
        }
        showCDKEYTips(tips);
    }

    private void showCDKEYTips(string tipContent)
    {
        // The tip panel offers cancel or re-input, and both are wired in InitUI.
        _transCDKEYTips.gameObject.SetActive(true);
        _lblCDKEYTipsContent.text = tipContent;
    }
}
