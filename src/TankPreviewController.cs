/*
 * Previews a tank template at each star level in the lobby: it shows the 3D model through the
 * tank-show controller and fills the name and star labels, a six-way chart, seven attribute
 * sliders, an info table, an amplify-buff tip and a skill grid. OnInitMenu caches the UI nodes and
 * wires the buttons, and OnNavigatedTo then runs the full refresh for CurPreviewTank, which must
 * be set before navigating here. The up and down buttons walk the star chain, forward through
 * next_star_id and backward by reverse lookup, and repeat the same refresh. Each model shown is
 * recorded by resource id. On leaving, the entry tank is shown again and every recorded resource
 * except its own is unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class TankPreviewController : LobbyMenuBase
{
    /// <summary>
    /// Bound to the "BtnDown" node; steps to the next higher star and is hidden once the current
    /// template's next_star_id is 0.
    /// </summary>
    UIButton _btnNextStarTank;

    /// <summary>
    /// Bound to the "BtnUp" node; steps to the lower star and is hidden once no template lists the
    /// current id as its next_star_id.
    /// </summary>
    UIButton _btnPreStarTank;

    UILabel _lblTankName;

    UIGrid _gridTankStar;

    /// <summary>
    /// Id of the tank that was current when the menu was entered. The star buttons do not change
    /// it, so on leaving it selects the tank to show again and the one resource to keep loaded.
    /// </summary>
    int _curPreviewID;

    /// <summary>
    /// Resource ids of the models shown during this visit, each stored once; unLoadTankRes replaces
    /// it with an empty list.
    /// </summary>
    List<string> _curPreviewResIdList;

    public List<string> CurPreviewResIdList
    {
        get
        {
            // Created lazily, so previewTank can add to it before any unload has run.
            if (_curPreviewResIdList == null)
            {
                _curPreviewResIdList = new List<string>();
            }
            return _curPreviewResIdList;
        }
    }

    /// <summary>
    /// Template currently on screen. The caller sets it before navigation and the star buttons
    /// replace it; most refresh methods read this field directly rather than a parameter.
    /// </summary>
    Net.Model.t_player_tank_templete _curPreviewTank;

    public Net.Model.t_player_tank_templete CurPreviewTank
    {
        get { return _curPreviewTank; }
        set { _curPreviewTank = value; }
    }

    /// <summary>
    /// 坦克属性对比
    /// </summary>
    Transform _transSixChart;
    /// <summary>
    /// Component added to the chart node in OnInitMenu; playTankSixChartAnimation feeds it the data
    /// to fade in.
    /// </summary>
    TankPartPropertyInfo _tankPartPropertyInfo;
    /// <summary>
    /// One slider per attribute, each filled with current/max; its child "LabelValue" shows the
    /// number.
    /// </summary>
    UISlider _sliHpUp;
    UISlider _sliGJUp;
    UISlider _sliSCUp;
    UISlider _sliHJUp;
    UISlider _sliYDUp;
    UISlider _sliBJUp;
    UISlider _sliSSUp;

    /// <summary>
    /// 当前查看的坦克属性数据
    /// </summary>
    TankAttributeInfo _curTankAttributeInfo = new TankAttributeInfo();

    UILabel _lblTankInfoName;
    UILabel _lblTankDescription;
    UILabel _lblTankFeatureInfo;
    UILabel _lblTankPartLevel;
    /// <summary>
    /// Its parent row is shown or hidden as a whole by SetTankInfoWindow.
    /// </summary>
    UIProgressBar _progressBarTankPart;
    UILabel _lblTankPartMaxLevel;

    Transform _skillInfo; //技能说明面板
    UIGrid _skillGrid;  //技能列表

    UITable _tbTankInfo; //坦克信息列表

    /// <summary>
    /// Hidden until zengfuBuff finds a skill template; clicking it opens the tip below.
    /// </summary>
    UISprite _spZengfuBuff; //坦克增幅
    UILabel _lblZengfuBuffLv; //坦克增幅等级
    UILabel _lblZengfuBuffDesc; //坦克增幅长文本
    /// <summary>
    /// Tip panel holding the buff text; clicking the panel itself closes it.
    /// </summary>
    Transform _tfZengfuTip;
    UILabel _lbZengfuTipDes;

    #region 视图加载完成时调用

    /// <summary>
    /// Resolves every widget by a fixed hierarchy path. A renamed node makes Find return null and
    /// the following GetComponent call throw. base.OnInitMenu runs last, after all fields are
    /// assigned.
    /// </summary>
    public override void OnInitMenu()
    {
        _btnNextStarTank = transform.Find("BtnDown").GetComponent<UIButton>();
        _btnPreStarTank = transform.Find("BtnUp").GetComponent<UIButton>();
        _transSixChart = transform.Find("TankInfo/Chart/SixChart");
        _lblTankName = transform.Find("TankInfo/TankName/LabelName").GetComponent<UILabel>();
        _gridTankStar = transform.Find("TankInfo/TankName/TankStart").GetComponent<UIGrid>();

        _sliHpUp = transform.Find("TankAttributes/Table/Hp/SliderUp").GetComponent<UISlider>();
        _sliGJUp = transform.Find("TankAttributes/Table/Gongji/SliderUp").GetComponent<UISlider>();
        _sliSCUp = transform.Find("TankAttributes/Table/MaxShecheng/SliderUp").GetComponent<UISlider>();
        _sliHJUp = transform.Find("TankAttributes/Table/Hujia/SliderUp").GetComponent<UISlider>();
        _sliYDUp = transform.Find("TankAttributes/Table/MoveSpeed/SliderUp").GetComponent<UISlider>();
        _sliBJUp = transform.Find("TankAttributes/Table/Baoji/SliderUp").GetComponent<UISlider>();
        _sliSSUp = transform.Find("TankAttributes/Table/ShootingSpeed/SliderUp").GetComponent<UISlider>();

        _lblTankPartLevel = transform.FindChild("TankInfomation/Table/Level/ProgressBar/LabelLevel").GetComponent<UILabel>();
        _progressBarTankPart = transform.FindChild("TankInfomation/Table/Level/ProgressBar").GetComponent<UIProgressBar>();

        _lblTankInfoName = transform.Find("TankInfomation/LabelName").GetComponent<UILabel>();
        _lblTankDescription = transform.Find("TankInfomation/Table/LabelDescription").GetComponent<UILabel>();
        _lblTankPartMaxLevel = transform.FindChild("TankInfomation/Table/LabelMaxLevel").GetComponent<UILabel>();
        _lblTankFeatureInfo = transform.Find("TankInfomation/Table/LabelFeature").GetComponent<UILabel>();

        _skillInfo = transform.Find("TankSkillContainer/Tips");
        _skillGrid = transform.Find("TankSkillContainer/SkillGrid").GetComponent<UIGrid>();

        _tbTankInfo = transform.Find("TankInfomation/Table").GetComponent<UITable>();

        _spZengfuBuff = transform.Find("Buff/SpBuff").GetComponent<UISprite>();
        // The sprite, its level label and the tip start hidden; zengfuBuff reveals the sprite once
        // it has a skill to show.
        _spZengfuBuff.gameObject.SetActive(false);
        _tfZengfuTip = transform.Find("Buff/Tips");
        _lbZengfuTipDes = _tfZengfuTip.Find("LabelDescription").GetComponent<UILabel>();
        _tfZengfuTip.gameObject.SetActive(false);
        _lblZengfuBuffLv = _spZengfuBuff.transform.Find("lv").GetComponent<UILabel>();
        _lblZengfuBuffLv.gameObject.SetActive(false);
        _lblZengfuBuffDesc = transform.Find("Buff/Tips/LblBuff").GetComponent<UILabel>();
        // The sprite opens the amplify tip (and closes the skill tip), and the tip closes itself
        // when clicked, so at most one of the two tips is open.
        UIEventListener.Get(_spZengfuBuff.gameObject).onClick = this.showZengfuDes;
        UIEventListener.Get(_tfZengfuTip.gameObject).onClick = this.hideZengfuDes;

        // AddComponent creates a new instance on each call, so calling OnInitMenu twice would
        // leave two chart components on the node.
        _tankPartPropertyInfo = _transSixChart.gameObject.AddComponent<TankPartPropertyInfo>();

        _btnNextStarTank.gameObject.SetActive(true);
        _btnPreStarTank.gameObject.SetActive(true);

        // Both buttons start visible; OnNavigatedTo hides whichever end of the star chain has been
        // reached.
        EventDelegate.Add(_btnNextStarTank.onClick, onBtnNextPreview);
        EventDelegate.Add(_btnPreStarTank.onClick, onBtnPrePreview);

        base.OnInitMenu();
    }
    #endregion
    #region 视图导航事件

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // CurPreviewTank.id is read straight away, so the caller must assign CurPreviewTank first.
        // The main menu is hidden, the tank library is told which tank is previewed, and the
        // camera focuses on the preview part.
        base.OnNavigatedTo(navigateFromArgs);

        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetMainMenuVisible(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankLibraryMenuController.RestPreviewTank(CurPreviewTank.id);
        // Stored once here; OnNavigatingFrom and unLoadTankRes rely on it still naming the entry
        // tank.
        _curPreviewID = CurPreviewTank.id;
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.TankPreview);

        // Example: for a chain A→B→C, entering on B leaves both buttons visible, entering on A
        // hides "up", and entering on C (next_star_id 0) hides "down".
        if (isGetMinPreViewStar(_curPreviewTank.id))
        {
            _btnPreStarTank.gameObject.SetActive(false);
        }
        else
        {
            _btnPreStarTank.gameObject.SetActive(true);
        }

        if (isGetMaxPreviewStar(_curPreviewTank.id))
        {
            _btnNextStarTank.gameObject.SetActive(false);
        }
        else
        {
            _btnNextStarTank.gameObject.SetActive(true);
        }

        if (CurPreviewTank != null)
        {
            previewTank(CurPreviewTank);
        }

        // Same sequence as UpdateDataAndRefreshUI. InitCurPreviewController must precede
        // setPropertyContrast, because the sliders read the attribute info it builds.
        InitCurPreviewController();
        setPropertyContrast(CurPreviewTank);
        SetTankInfoWindow();
        // Closing both tips stops text from a previous preview from staying on screen.
        hideZengfuDes(null);
        zengfuBuff();
        ResetWindow();
        setTankSkills();
    }

    public override void OnNavigatingFrom(System.Action<NavigationCancelEventArgs> onComplete)
    {
        // Shows the loading overlay, waits 0.2 s, restores the main menu and shows the entry tank
        // again. Resources are unloaded only in ShowTank's completion callback, after the entry
        // tank is back on screen, and the navigation is then reported as not cancelled.
        WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () =>
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.SetMainMenuVisible(true);
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(_curPreviewID,
                () =>
                {
                    unLoadTankRes();
                    WaitLoadingTask.EndLoading();
                    onComplete(new NavigationCancelEventArgs(false));
                });
        });
    }

    /// <summary>
    ///卸载坦克资源
    /// </summary>
    void unLoadTankRes()
    {
        // The entry tank's template supplies the one resource id to keep; the Find result is
        // dereferenced in the loop, so _curPreviewID must match a template.
        var selectTankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == _curPreviewID);
        for (int i = 0; i < CurPreviewResIdList.Count; i++)
        {
            string resID = CurPreviewResIdList[i];
            // Example: entering on B and visiting C and A records [B, C, A]; only C and A are
            // unloaded.
            if (selectTankTemplate.GetTankResID() != resID)
            {
                var resourceInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(resID);
                GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(resourceInfo.ResoursePath, true);
            }
        }
        // Runs after the per-resource unloads so Unity can free assets that are no longer
        // referenced, followed by a managed collection.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        // A fresh list, so the next visit starts recording from empty.
        _curPreviewResIdList = new List<string>();
    }
    #endregion

    #region 预览下一星坦克
    void onBtnNextPreview()
    {
        // Moving up a star always leaves a lower star, so "up" is re-enabled without a check.
        _btnPreStarTank.gameObject.SetActive(true);
        // This button is visible only while next_star_id is non-zero, so the lookup has a target.
        var nextTank = GameSystem.Instance.ResourseManager.GameBaseDataManager.GetPlayerTankTemplate(_curPreviewTank.next_star_id);
        CurPreviewTank = nextTank;
        if (isGetMaxPreviewStar(nextTank.id))
        {
            _btnNextStarTank.gameObject.SetActive(false);
        }

        // previewTank records the new resource and shows the model; the refresh below rebuilds all
        // panels for the new template.
        previewTank(CurPreviewTank);
        
         
        UpdateDataAndRefreshUI();
    }

    void onBtnPrePreview()
    {
        _btnNextStarTank.gameObject.SetActive(true);
        // Reverse link: the lower star is the template whose next_star_id equals the current id.
        // List.Find returns the first match if several templates point at the same tank.
        var nextTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.next_star_id == _curPreviewTank.id);
        CurPreviewTank = nextTank;

        if (isGetMinPreViewStar(nextTank.id))
        {
            _btnPreStarTank.gameObject.SetActive(false);
        }

        previewTank(CurPreviewTank);

        UpdateDataAndRefreshUI();
    }

    /// <summary>
    /// Full panel refresh for CurPreviewTank in the same order OnNavigatedTo uses; attribute info
    /// is rebuilt before the slider contrast that reads it.
    /// </summary>
    void UpdateDataAndRefreshUI()
    {
        InitCurPreviewController();
        setPropertyContrast(CurPreviewTank);
        SetTankInfoWindow();
        hideZengfuDes(null);
        zengfuBuff();
        ResetWindow();
        setTankSkills();
    }

    void playTankSixChartAnimation(int tankID)
    {
        // Percentages come from PlayerInfo.getTankPropList for this tank. The colour is the RGB
        // (0, 181, 250) scaled to 0–1, and the chart is placed at Vector3.back.
        TankSixChartInfo tankSixChartInfo = new TankSixChartInfo()
        {
            showTankID = tankID,
            propertyPercentList = GameSystem.Instance.PlayerInfo.getTankPropList(tankID),
            sixChartColor = new Color(0f, 181f / 255f, 250f / 255f),
            localPos = Vector3.back
        };
        _tankPartPropertyInfo.FadeTankPartProperty(tankSixChartInfo);
    }

    bool isGetMaxPreviewStar(int tankID)
    {
        bool isGetcrtStar = false;
        var tank = GameSystem.Instance.ResourseManager.GameBaseDataManager.GetPlayerTankTemplate(tankID);
        // The top of the chain is marked by next_star_id 0; the template for tankID must exist or
        // the access throws.
        if (tank.next_star_id == 0)
        {
            isGetcrtStar = true;
        }
        return isGetcrtStar;
    }
    bool isGetMinPreViewStar(int tankID)
    {
        bool isgetPreStart = false;

        // A star level is the bottom when no template names it as next_star_id. Each call scans
        // the whole template list.
        var tank2 = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p =>
                                                                                                  p.next_star_id ==
                                                                                                  tankID);
        if (tank2 == null)
        {
            isgetPreStart = true;
        }

        return isgetPreStart;
    }

    /// <summary>
    /// 显示当前预览坦克信息
    /// </summary>
    /// <param name="curPreviewTank">Current preview tank.</param>
    void showCurTankInfo(Net.Model.t_player_tank_templete curPreviewTank)
    {
        // The name comes from the _curPreviewTank field rather than the parameter; every caller
        // passes CurPreviewTank, so both refer to the same template.
        _lblTankName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(_curPreviewTank.GetTankNameKey());
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar(curPreviewTank, _gridTankStar);
    }

    #endregion

    #region 预览坦克
    void previewTank(Net.Model.t_player_tank_templete curPreviewTank)
    {
        // Find returns null when the id is not yet recorded, which keeps the list free of
        // duplicates as the user steps back and forth.
        string resStr = CurPreviewResIdList.Find(p => p == CurPreviewTank.GetTankResID());
        if (resStr == null)
        {
            CurPreviewResIdList.Add(CurPreviewTank.GetTankResID());
        }
        showCurTankInfo(curPreviewTank);
        playTankSixChartAnimation(curPreviewTank.id);


        // No completion callback is passed, so panel updates do not wait for the model to load.
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(curPreviewTank.id, null);
    }
    #endregion

    #region 设置坦克属性对比

    void setPropertyContrast(Net.Model.t_player_tank_templete selectedTankTemplate)
    {
        _sliHpUp.gameObject.SetActive(true);
        _sliGJUp.gameObject.SetActive(true);
        _sliSCUp.gameObject.SetActive(true);
        _sliBJUp.gameObject.SetActive(true);
        _sliYDUp.gameObject.SetActive(true);
        _sliSSUp.gameObject.SetActive(true);
        _sliHJUp.gameObject.SetActive(true);

        // Each maximum is the template's base value plus the largest matching bonus among its
        // part-detail rows, found by sorting descending with OrderByCustom and taking the first.
        // Example: p_hp 1000 with bonuses 200 and 500 gives maxHp 1500.
        float maxHp = selectedTankTemplate.p_hp +
                      GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                .OrderByCustom((x, y) => y.aa_hp.CompareTo(x.aa_hp)).FirstOrDefault().aa_hp;

        float maxAttack = selectedTankTemplate.p_attack +
                          GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                    .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                    .OrderByCustom((x, y) => y.aa_attack.CompareTo(x.aa_attack)).FirstOrDefault().
                                    aa_attack;

        float maxMoveSpeed = selectedTankTemplate.p_movement +
                             GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                       .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                       .OrderByCustom((x, y) => y.aa_movement.CompareTo(x.aa_movement)).FirstOrDefault().
                                       aa_movement;

        float maxRpm = selectedTankTemplate.p_rpm +
                       GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                 .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                 .OrderByCustom((x, y) => y.aa_rpm.CompareTo(x.aa_rpm)).FirstOrDefault().aa_rpm;

        // Crit pairs the base p_crit_value with the part bonus column aa_crit_rate.
        float maxCrit = selectedTankTemplate.p_crit_value +
                        GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                  .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                  .OrderByCustom((x, y) => y.aa_crit_rate.CompareTo(x.aa_crit_rate)).FirstOrDefault().
                                  aa_crit_rate;

        float maxdistance3 = selectedTankTemplate.p_distance3 +
                             GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                          .Where(p => p.tank_template_id == selectedTankTemplate.id).OrderByCustom((x, y) => y.aa_distance.CompareTo(x.aa_distance)).FirstOrDefault().
                             aa_distance;

        float maxAmmor = selectedTankTemplate.p_armor +
                         GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                                   .Where(p => p.tank_template_id == selectedTankTemplate.id)
                                   .OrderByCustom((x, y) => y.aa_armor.CompareTo(x.aa_armor)).FirstOrDefault().aa_armor;

        // Current values are the template's base stats set by InitCurPreviewController, so each
        // slider shows base against fully upgraded. With HP 1000 of 1500, the slider is about
        // 0.667 and the label "1000".
        float curHp = _curTankAttributeInfo.CurrentHp;
        float curAttack = _curTankAttributeInfo.Attack;
        float curCrit = _curTankAttributeInfo.Crit;
        float curDistance = _curTankAttributeInfo.AttackDistance;
        float curMoveSpeed = _curTankAttributeInfo.MoveSpeed;
        float curRpm = _curTankAttributeInfo.RPM;
        float curAmmor = _curTankAttributeInfo.Ammor;

        // A slider and its label change only when max ≥ current; otherwise they keep the values
        // from the previous tank.
        if (maxHp >= curHp)
        {
            _sliHpUp.value = curHp / maxHp;
            _sliHpUp.transform.Find("LabelValue").GetComponent<UILabel>().text = curHp.ToString();
        }
        if (maxAttack >= curAttack)
        {
            _sliGJUp.value = curAttack / maxAttack;
            _sliGJUp.transform.Find("LabelValue").GetComponent<UILabel>().text = curAttack.ToString();
        }
        if (maxdistance3 >= curDistance)
        {
            _sliSCUp.value = curDistance / maxdistance3;
            _sliSCUp.transform.Find("LabelValue").GetComponent<UILabel>().text = curDistance.ToString();
        }
        if (maxCrit >= curCrit)
        {
            _sliBJUp.value = curCrit / maxCrit;
            _sliBJUp.transform.Find("LabelValue").GetComponent<UILabel>().text = curCrit.ToString();
        }
        if (maxMoveSpeed >= curMoveSpeed)
        {
            _sliYDUp.value = curMoveSpeed / maxMoveSpeed;
            // The label is curMoveSpeed × 3.6 / 100 × 3, rounded to one decimal. Example: 500 →
            // 1800 / 100 = 18 → 54.0 km/h.
            _sliYDUp.transform.Find("LabelValue").GetComponent<UILabel>().text = string.Format("{0}km/h", Math.Round(curMoveSpeed * 3.6f / 100f * 3, 1).ToString("f1"));
        }

        // The tank's common skill must exist in the skill table; its CD feeds the fire-rate label.
        var skillCD = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == selectedTankTemplate.tank_common_skill).skill_CD;
        if (maxRpm >= curRpm)
        {
            _sliSSUp.value = curRpm / maxRpm;
            // The returned value is treated as milliseconds per shot. The label shows 60 / (ms /
            // 1000); for example, 1500 ms gives 40.0 rpm.
            float curRpmCd = GameSystem.Instance.CommonService.GetSkillCDMillise(curRpm, skillCD);
            _sliSSUp.transform.Find("LabelValue").GetComponent<UILabel>().text = string.Format("{0}rpm", Math.Round(60 / (curRpmCd / 1000), 1).ToString("f1"));
        }
        if (maxAmmor >= curAmmor)
        {
            _sliHJUp.value = curAmmor / maxAmmor;
            _sliHJUp.transform.Find("LabelValue").GetComponent<UILabel>().text = curAmmor.ToString();
        }
    }

    /// <summary>
    /// 加载属性控制器
    /// </summary>
    void InitCurPreviewController()
    {
        // Copies the seven base stats into a new object that replaces the field, so no part
        // upgrades are included in the preview values.
        TankAttributeInfo tankAttributeInfo = new TankAttributeInfo();
        tankAttributeInfo.Attack = _curPreviewTank.p_attack;
        tankAttributeInfo.RPM = _curPreviewTank.p_rpm;
        tankAttributeInfo.Ammor = _curPreviewTank.p_armor;
        tankAttributeInfo.AttackDistance = _curPreviewTank.p_distance3;
        tankAttributeInfo.Crit = _curPreviewTank.p_crit_value;
        tankAttributeInfo.MoveSpeed = _curPreviewTank.p_movement;
        tankAttributeInfo.CurrentHp = _curPreviewTank.p_hp;
        _curTankAttributeInfo = tankAttributeInfo;
    }

    void showZengfuDes(GameObject go)
    {
        // Opening this tip also closes the skill tip, matching OnSkillPress, which does the
        // reverse.
        _tfZengfuTip.gameObject.SetActive(true);
        if (_skillInfo != null)
        {
            _skillInfo.gameObject.SetActive(false);
        }
    }

    void hideZengfuDes(GameObject go)
    {
        // The GameObject argument is ignored, which lets refresh code call it with null.
        _tfZengfuTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// 拥有满星坦克的助攻buff
    /// </summary>
    void buffZengfuActive()
    {
        // Collects one buff entry for each owned tank except the equipped one and passes the list
        // to PropertyStateController.ShowBuffActive.
        List<Net.Model.t_player_tank_templete> maxStartTankList = GameSystem.Instance.PlayerInfo.TankList.Where(p => p.id != GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).ToList();
        if (maxStartTankList != null)
        {
            List<BuffActiveInfo> buffActiveInfoList = new List<BuffActiveInfo>();
            BuffActiveInfo buffActiveInfo = null;
            for (int i = 0; i < maxStartTankList.Count(); i++)
            {
                buffActiveInfo = new BuffActiveInfo();
                int skillID = 0;
                //判定拥有坦克是否 满星

                if (GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(maxStartTankList[i].id))
                {
                    skillID = maxStartTankList[i].skill2_id;
                    buffActiveInfo.Level = maxStartTankList[i].GetTankBaseTemplate().starlevel;
                }
                else
                {
                    skillID = maxStartTankList[i].skill_id;
                    buffActiveInfo.Level = maxStartTankList[i].GetTankBaseTemplate().starlevel;
                }

                // The icon table is keyed by the skill id as a string, while the skill table uses
                // the int id.
                buffActiveInfo.IconName = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillID.ToString()).skill_icon;

                Net.Model.t_tank_skill_templete curSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);

                // buff_id is a comma-separated list of integer ids; Convert.ToInt32 throws on any
                // entry that is not a number.
                var buffID = curSkillTemplate.buff_id.Split(',');
                for (int j = 0; j < buffID.Count(); j++)
                {
                    Net.Model.t_buff_templete curBuffTemplate =
                        GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(
                            p => p.id == Convert.ToInt32(buffID[j]));
                    buffActiveInfo.BuffList.Add(curBuffTemplate);
                }

                buffActiveInfoList.Add(buffActiveInfo);
            }
            GameSystem.Instance.UIController.LobbyController.MainMenuController.PropertyStateController.ShowBuffActive(buffActiveInfoList);
        }
    }
    #endregion

    #region 技能详细说明面板
    public void OnSkillPress(TankSkillItemInfo info)
    {
        // The collider on the tip is resized to 10000 × 10000 × 0, so presses well outside the
        // visible panel still land on it.
        BoxCollider clidTips = _skillInfo.GetComponent<BoxCollider>();
        if (clidTips == null)
        {
            clidTips = _skillInfo.gameObject.AddComponent<BoxCollider>();
        }
        clidTips.size = new Vector3(10000, 10000, 0);

        // TankTipsInfo and its click sound are added only the first time; later presses reuse the
        // component and just swap the skill template before InitData.
        TankTipsInfo tankTipsInfo = _skillInfo.GetComponent<TankTipsInfo>();
        if (tankTipsInfo == null)
        {
            tankTipsInfo = _skillInfo.gameObject.AddComponent<TankTipsInfo>();
            tankTipsInfo.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        }
        tankTipsInfo.SkillTemplate = info.SkillTemplate;
        tankTipsInfo.InitData();
        _skillInfo.gameObject.SetActive(true);

        // The amplify tip is closed so only one tip shows at a time.
        if (_tfZengfuTip != null)
        {
            _tfZengfuTip.gameObject.SetActive(false);
        }
    }
    #endregion
    #region 隐藏详细介绍面板
    public void ResetWindow()
    {
        // Called on every refresh so a skill tip for the previous tank does not stay open.
        if (_skillInfo.gameObject.activeSelf)
        {
            _skillInfo.gameObject.SetActive(false);
        }
    }
    #endregion
    void SetTankInfoWindow()
    {
        _lblTankInfoName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(_curPreviewTank.GetTankNameKey());
        _lblTankDescription.text = GameSystem.Instance.ResourseManager.GetGameWordValue(_curPreviewTank.description);

        // The translated "TankFeature" prefix is joined directly to the tank's translated feature
        // text.
        _lblTankFeatureInfo.text = string.Format("{0}{1}", "TankFeature".Translate(), _curPreviewTank.tank_features_description.Translate());

        // isOwnThisTank is always false here, so the else branch runs. It hides the level label
        // and the progress row, and shows the maximum part level formatted into the "TankMaxLevel"
        // text.
        bool isOwnThisTank = false;

        if (isOwnThisTank)
        {
            _lblTankPartLevel.gameObject.SetActive(true);
            _lblTankPartMaxLevel.gameObject.SetActive(false);
            _progressBarTankPart.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            _lblTankPartLevel.gameObject.SetActive(false);
            _lblTankPartMaxLevel.gameObject.SetActive(true);
            _progressBarTankPart.transform.parent.gameObject.SetActive(false);
            _lblTankPartMaxLevel.text = string.Format("TankMaxLevel".Translate(), GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(_curPreviewTank.id));
        }

        // The table is repositioned after its labels change so the rows re-stack to the new text
        // heights.
        transform.Find("TankInfomation/Table").GetComponent<UITable>().BeginReposition();
    }

    void zengfuBuff()
    {
        int skillID = 0;

        // Part level the player has on this tank, compared below with getTankPartsMaxlevel to
        // decide whether an upgrade step remains.
        var playerTankPartInfo = GameSystem.Instance.PlayerInfo.GetTankPartlevels(_curPreviewTank.id);

        var tanktemple = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p => p.tank_template_id == _curPreviewTank.id);

        // skill2_id replaces skill_id only when the player holds this tank at max star. Without a
        // matching skill template the sprite keeps its previous state and the tip text is not
        // rebuilt.
        skillID = _curPreviewTank.skill_id;
        if (GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(_curPreviewTank.id))
        {
            skillID = _curPreviewTank.skill2_id;
        }

        Net.Model.t_tank_skill_templete curSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);

        if (curSkillTemplate != null)
        {
            _spZengfuBuff.gameObject.SetActive(true);
            _spZengfuBuff.spriteName = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillID.ToString()).skill_icon;
            _lblZengfuBuffDesc.text = curSkillTemplate.skill_discription_a.Translate();

            // Filled in pairs, current value then next value, to match the placeholders in
            // skill_discription_b. Buffs with value_type 1 show the raw number; others show
            // buff_value / 100 with "%", so 1250 becomes "12.5%".
            List<string> buffValueList = new List<string>();

            StringBuilder sb = new StringBuilder();
            // The description line belongs to skill_id while a max-star tank still has part levels
            // to gain, and to the chosen skill otherwise.
            if (GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(_curPreviewTank.id) && GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(_curPreviewTank.id) > playerTankPartInfo)
            {
                Net.Model.t_tank_skill_templete nextSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == _curPreviewTank.skill_id);
                sb.AppendLine(nextSkillTemplate.skill_discription.Translate());
            }
            else
            {
                sb.AppendLine(curSkillTemplate.skill_discription.Translate());
            }

            if (GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(_curPreviewTank.id))
            {
                // Max star with part levels below maximum: each skill_id buff is paired by index
                // with the skill2 buff, and the level-up condition is appended. The skill2 list
                // must have at least as many ids as the skill_id list.
                if (GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(_curPreviewTank.id) > playerTankPartInfo)
                {
                    Net.Model.t_tank_skill_templete curTankSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == _curPreviewTank.skill_id);

                    var currBuffID = curTankSkillTemplate.buff_id.Split(',');
                    var nextBuffID = curSkillTemplate.buff_id.Split(',');

                    for (int i = 0; i < currBuffID.Count(); i++)
                    {
                        Net.Model.t_buff_templete curBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(currBuffID[i]));
                        Net.Model.t_buff_templete nextBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(nextBuffID[i]));
                        buffValueList.Add(curBuff.value_type == 1 ? curBuff.buff_value.ToString() : curBuff.buff_value / 100f + "%");
                        buffValueList.Add(nextBuff.value_type == 1 ? nextBuff.buff_value.ToString() : nextBuff.buff_value / 100f + "%");
                    }

                    sb.AppendLine(string.Format(curTankSkillTemplate.skill_discription_b.Translate(), buffValueList.ToArray()));

                    sb.AppendLine(_curPreviewTank.skill_levelup_condition.Translate());
                }
                else
                {
                    // Max star with parts at maximum: only the skill2 values are listed, and no
                    // level-up condition follows.
                    var NextbuffID = curSkillTemplate.buff_id.Split(',');

                    for (int i = 0; i < NextbuffID.Count(); i++)
                    {
                        Net.Model.t_buff_templete nextBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(NextbuffID[i]));
                        buffValueList.Add(nextBuff.value_type == 1 ? nextBuff.buff_value.ToString() : nextBuff.buff_value / 100f + "%");

                    }

                    sb.AppendLine(string.Format(curSkillTemplate.skill_discription_b.Translate(), buffValueList.ToArray()));
                }
            }
            else
            {
                Net.Model.t_tank_skill_templete nextTankSkillTemplate = null;

                // Below max star: each buff of the current skill is paired by index with the buff
                // at the same position in the next star template's skill_id skill. That list must
                // be at least as long.
                Net.Model.t_player_tank_templete nextTankTemplete = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == _curPreviewTank.next_star_id);

                nextTankSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == nextTankTemplete.skill_id);

                var nexBuffId = nextTankSkillTemplate.buff_id.Split(',');
                var buffID = curSkillTemplate.buff_id.Split(',');

                for (int i = 0; i < buffID.Count(); i++)
                {
                    Net.Model.t_buff_templete curBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(buffID[i]));
                    Net.Model.t_buff_templete nextBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == Convert.ToInt32(nexBuffId[i]));
                    buffValueList.Add(curBuff.value_type == 1 ? curBuff.buff_value.ToString() : curBuff.buff_value / 100f + "%");
                    buffValueList.Add(nextBuff.value_type == 1 ? nextBuff.buff_value.ToString() : nextBuff.buff_value / 100f + "%");
                }
                sb.AppendLine(string.Format(curSkillTemplate.skill_discription_b.Translate(), buffValueList.ToArray()));

                sb.AppendLine(_curPreviewTank.skill_levelup_condition.Translate());
            }

            _lbZengfuTipDes.text = sb.ToString();
        }
    }

    bool isHaveTankByID(int tankID)
    {
        // True when the player's tank list contains a tank with this id.
        return GameSystem.Instance.PlayerInfo.TankList.Select(p => p.id).Contains(tankID);
    }

    /// <summary>
    /// 设定科技技能
    /// </summary>
    void setTankSkills()
    {
        // Uses the skills the player has on this tank. An empty list falls back to the
        // lowest-level skill of each group in skill_group_id.
        List<int> skillList = GameSystem.Instance.PlayerInfo.GetTankSkillList(_curPreviewTank.id).Select(p => p.SkillID).ToList();
        if (skillList.Count == 0)
        {
            var groupidLst = new List<int>();
            var groupStr = _curPreviewTank.skill_group_id.Split(',');
            foreach (var strItem in groupStr)
            {
                // int.Parse throws on an empty or non-numeric entry, for example from a trailing
                // comma.
                groupidLst.Add(int.Parse(strItem));
            }
            skillList = getSkillIDByGroupID(groupidLst);
        }

        // Object.Destroy only takes effect at the end of the frame, so the old items still exist
        // when the coroutine starts; it waits a fixed update before repositioning.
        foreach (Transform child in _skillGrid.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }

        StartCoroutine(updateSkillList(skillList));
    }

    List<int> getSkillIDByGroupID(List<int> groupList)
    {
        List<int> list = new List<int>();
        foreach (var item in groupList)
        {
            // Ascending sort by skill_level with the first taken gives each group's lowest level.
            // A group with no skills adds nothing.
            var templete = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Where(p => p.skill_group == item).OrderByCustom((x, y) => x.skill_level.CompareTo(y.skill_level)).FirstOrDefault();
            if (templete != null)
            {
                list.Add(templete.id);
            }
        }
        return list;
    }

    private IEnumerator updateSkillList(List<int> skillList)
    {
        _skillGrid.gameObject.SetActive(false);
        // The item prefab is read from the tank library menu's parameters under "TankSkillItem".
        // The grid stays hidden while items are built.
        UnityEngine.Object objTankSkillItem = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankLibraryMenuController.transform.GetGameParam("TankSkillItem");
        foreach (int skillid in skillList)
        {
            Net.Model.t_tank_skill_templete skillTemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillid);
            // Only skills with skill_ui_zhanshi equal to 1 get an item; the Find result is
            // dereferenced, so each id must exist in the skill table.
            if (skillTemplete.skill_ui_zhanshi == 1)
            {
                GameObject objSkill = UnityEngine.Object.Instantiate(objTankSkillItem) as GameObject;
                objSkill.transform.parent = _skillGrid.transform;
                objSkill.transform.localPosition = Vector3.zero;
                objSkill.transform.localScale = Vector3.one;
                objSkill.transform.rotation = Quaternion.identity;
                // The "0" or "1" prefix (for example "0TankSkillItem(Clone)") makes names of
                // skills with zhudong_beidong 1 sort before the others.
                if (skillTemplete.zhudong_beidong == 1)
                {
                    objSkill.name = 0 + objSkill.name;
                }
                else
                {
                    objSkill.name = 1 + objSkill.name;
                }
                var tankSkillItemInfo = objSkill.AddComponent<TankSkillItemInfo>();
                tankSkillItemInfo.SkillTemplate = skillTemplete;
                tankSkillItemInfo.InitData();
            }
        }
        // After one fixed update the destroyed items are gone, so Reposition lays out only the new
        // children.
        yield return new WaitForFixedUpdate();
        _skillGrid.gameObject.SetActive(true);
        _skillGrid.Reposition();
    }
}
