/*
 * Drives the lobby screen that promotes the equipped tank to its next star. It shows the next
 * star's name, stars, description and six-sided chart, and compares the current attributes with
 * the next template's. It also lists the part-level, player-unlock and skill conditions, then
 * sends the upgrade request. Init must run first to look up every control and hook the buttons;
 * OnNavigatedTo then caches the current and next templates in fields that the show methods read.
 * The upgrade click sends TankUpgrade only when CheckIsEnableTankUpgrade passes, and the popup's
 * diamond button sends it after a diamond balance check. OnReceiveTankEvolution handles the reply,
 * dropping the old template's cached data in PlayerInfo and pointing the equipped id at the next
 * star.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Net.Model;

public class TankUpgradeMenuController : LobbyMenuBase
{
    //坦克类型和名称
    private UILabel _lblTankName;

    //坦克升级星级显示Grid
    private UIGrid _gridTankLevel;

    //六维图,用于比较升级前后的属性
    #region 属性显示滑动条和资料
    private UISlider _sliHpUp;

    /// <summary>
    /// Each attribute has an Up and a Down slider. When the two compared values differ, Up takes
    /// the smaller value and Down the larger, and only Down is tinted green or red and set
    /// blinking. When the values are equal, or there is no next star, Down is set to 0.
    /// </summary>
    private UISlider _sliHpDown;

    private UISlider _sliGJUp;

    private UISlider _sliGJDown;

    private UISlider _sliSCUp;

    private UISlider _sliSCDown;

    private UISlider _sliHJUp;

    private UISlider _sliHJDown;

    private UISlider _sliYDUp;

    private UISlider _sliYDDown;

    private UISlider _sliBJUp;

    private UISlider _sliBJDown;

    private UISlider _sliSSUp;

    private UISlider _sliSSDown;
    #endregion

    //升级按钮
    private UIButton _btnUpgrade;

    //升级金币显示
    private UILabel _lblPrice;

    //坦克名字显示
    private UILabel _lblDesName;

    //坦克描述显示
    private UILabel _lblDescription;

    //升级条件
    private UILabel _lblLevelCondition;

    //配件总等级
    private UILabel _lblPartTotalLevel;

    //各项属性增加箭头
    #region 各项属性升降箭头
    private UISprite _spriteHPArrows;

    /// <summary>
    /// In the comparison branch each arrow is shown green when the compared value is higher, and
    /// shown red and flipped vertically when it is lower. It is hidden when the values are equal or
    /// when the tank has no next star.
    /// </summary>
    private UISprite _spriteGJArrows;

    private UISprite _spriteSCArrows;

    private UISprite _spriteHJArrows;

    private UISprite _spriteYDArrows; // 移动速度

    private UISprite _spriteBJArrows;

    private UISprite _spriteSSArrows; // 射速
    #endregion

    //各项属性加成显示
    #region 各项属性加成文字显示
    private UILabel _lblHPChangeValue;

    /// <summary>
    /// Holds the rounded difference between the two compared values, in the arrow's colour. It is
    /// emptied when there is no difference or no next star.
    /// </summary>
    private UILabel _lblGJChangeValue;

    private UILabel _lblSCChangeValue;

    private UILabel _lblHJChangeValue;

    private UILabel _lblYDChangeValue;

    private UILabel _lblBJChangeValue;

    private UILabel _lblSSChangeValue;
    #endregion

    //升级后属性值
    #region 各项属性显示数值
    private UILabel _lblHPValue;

    /// <summary>
    /// Shows the equipped tank's current attribute from TankAttributeDict, wrapped in the [00B9FF]
    /// colour tag. In the comparison branch the speed and shot rows convert the value before
    /// printing it.
    /// </summary>
    private UILabel _lblGJValue;

    private UILabel _lblSCValue;

    private UILabel _lblHJValue;

    private UILabel _lblYDValue;

    private UILabel _lblBJValue;

    private UILabel _lblSSValue;
    #endregion

    //等级不够升级窗口
    private Transform _upgradeInfoWin;

    private UISprite _upgradeBg;

    //钻石购买升级按钮
    private UIButton _btnDiamondUpgrade;

    //关闭升级提示窗口按钮
    private Transform _btnCloseUpgraWin;

    //升级所需钻石
    private UILabel _lblDiamondNum;

    //提示内容
    private UILabel _lblWinConent;

    /// <summary>
    /// Set in OnNavigatedTo from the equipped template's next_star_id. It is null when the equipped
    /// tank has no next star.
    /// </summary>
    private t_player_tank_templete nextLevelTemplate;

    /// <summary>
    /// The equipped tank's template, found in PlayerInfo.TankList. It is used in place of
    /// nextLevelTemplate wherever the code falls back with ??.
    /// </summary>
    private t_player_tank_templete currentLevelTemplate;

    //属性六维图
    private Transform sixChart;

    /// <summary>
    /// Draws the chart for the equipped tank. It is the first of two components that Init adds to
    /// the same sixChart GameObject.
    /// </summary>
    private TankPartPropertyInfo _curTankPartPropInfo;

    /// <summary>
    /// Draws the chart for the next star, or for the same tank at the last star. It is the second
    /// component on sixChart.
    /// </summary>
    private TankPartPropertyInfo _nextTankPartPropInfo;

    //坦克升级所需金币
    private UILabel _lblTankUpgradeCoin;

    //坦克技能
    private UIGrid _gridSkillInfo;

    private float maxTextLength;

    private UILabel maxLabel;

    /// <summary>
    /// Coin cost of the next star. CheckIsEnableTankUpgrade stores it just before its coin check,
    /// so the callback in BtnUpgrade_Click can send it with the analytics event.
    /// </summary>
    private int needCoinUpgrade;

    /// <summary>
    /// Only forwards to the base. The controls are found in Init, which has to have run before
    /// OnNavigatedTo reads them.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
    }

    /// <summary>
    /// Looks up every control by its path under this transform and wires the buttons. The paths
    /// must match the prefab hierarchy: a missing child makes Find return null, and the
    /// GetComponent call that follows then throws.
    /// </summary>
    public void Init()
    {
        #region 初始化控件
        _lblTankName = transform.Find("TankName/LabelTankName").GetComponent<UILabel>();

        _gridTankLevel = transform.Find("TankName/GridTankLevel").GetComponent<UIGrid>();

        // All seven attribute rows share one layout under TankAttributes/Table, each with
        // SliderUp, SliderDown, SpriteArrow, LabelChangeValue and LabelValue children. A new row
        // needs all five, because setPropertyContrast drives each of them.
        _sliHpUp = transform.Find("TankAttributes/Table/Hp/SliderUp").GetComponent<UISlider>();

        _sliHpDown = transform.Find("TankAttributes/Table/Hp/SliderDown").GetComponent<UISlider>();

        _sliGJUp = transform.Find("TankAttributes/Table/Gongji/SliderUp").GetComponent<UISlider>();

        _sliGJDown = transform.Find("TankAttributes/Table/Gongji/SliderDown").GetComponent<UISlider>();

        _sliSCUp = transform.Find("TankAttributes/Table/MaxShecheng/SliderUp").GetComponent<UISlider>();

        _sliSCDown = transform.Find("TankAttributes/Table/MaxShecheng/SliderDown").GetComponent<UISlider>();

        _sliHJUp = transform.Find("TankAttributes/Table/Hujia/SliderUp").GetComponent<UISlider>();

        _sliHJDown = transform.Find("TankAttributes/Table/Hujia/SliderDown").GetComponent<UISlider>();

        _sliYDUp = transform.Find("TankAttributes/Table/MoveSpeed/SliderUp").GetComponent<UISlider>();

        _sliYDDown = transform.Find("TankAttributes/Table/MoveSpeed/SliderDown").GetComponent<UISlider>();

        _sliBJUp = transform.Find("TankAttributes/Table/Baoji/SliderUp").GetComponent<UISlider>();

        _sliBJDown = transform.Find("TankAttributes/Table/Baoji/SliderDown").GetComponent<UISlider>();

        _sliSSUp = transform.Find("TankAttributes/Table/ShootingSpeed/SliderUp").GetComponent<UISlider>();

        _sliSSDown = transform.Find("TankAttributes/Table/ShootingSpeed/SliderDown").GetComponent<UISlider>();

        // The clickable UIButton sits on the Fg child, while the coin label and the text label are
        // its siblings under BtnUpgrade.
        _btnUpgrade = transform.Find("BtnUpgrade/Fg").GetComponent<UIButton>();

        _lblTankUpgradeCoin = transform.Find("BtnUpgrade/LblCoin").GetComponent<UILabel>();

        _lblPrice = transform.Find("BtnUpgrade/LblUpgrade").GetComponent<UILabel>();

        _lblDesName = transform.Find("TankInfo/TankDes/LabelName").GetComponent<UILabel>();

        _lblDescription = transform.Find("TankInfo/TankDes/LabelDescription").GetComponent<UILabel>();

        _lblLevelCondition = transform.Find("TankPartTotalLevel/LabelLevel").GetComponent<UILabel>();

        _lblPartTotalLevel = transform.Find("TankPartTotalLevel/LabelPartTotalLevel").GetComponent<UILabel>();

        #region 属性滑动条箭头
        // FindChild is the older alias of Transform.Find. This lookup keeps the Transform itself,
        // which then hosts both chart components.
        sixChart = this.transform.FindChild("Chart/SixChart");

        _spriteHPArrows = transform.Find("TankAttributes/Table/Hp/SpriteArrow").GetComponent<UISprite>();

        _spriteGJArrows = transform.Find("TankAttributes/Table/Gongji/SpriteArrow").GetComponent<UISprite>();

        _spriteSCArrows = transform.Find("TankAttributes/Table/MaxShecheng/SpriteArrow").GetComponent<UISprite>();

        _spriteHJArrows = transform.Find("TankAttributes/Table/Hujia/SpriteArrow").GetComponent<UISprite>();

        _spriteYDArrows = transform.Find("TankAttributes/Table/MoveSpeed/SpriteArrow").GetComponent<UISprite>();

        _spriteBJArrows = transform.Find("TankAttributes/Table/Baoji/SpriteArrow").GetComponent<UISprite>();

        _spriteSSArrows = transform.Find("TankAttributes/Table/ShootingSpeed/SpriteArrow").GetComponent<UISprite>();

        #endregion

        #region 属性滑动条增加值
        _lblHPChangeValue = transform.Find("TankAttributes/Table/Hp/LabelChangeValue").GetComponent<UILabel>();

        _lblGJChangeValue = transform.Find("TankAttributes/Table/Gongji/LabelChangeValue").GetComponent<UILabel>();

        _lblSCChangeValue = transform.Find("TankAttributes/Table/MaxShecheng/LabelChangeValue").GetComponent<UILabel>();

        _lblHJChangeValue = transform.Find("TankAttributes/Table/Hujia/LabelChangeValue").GetComponent<UILabel>();

        _lblYDChangeValue = transform.Find("TankAttributes/Table/MoveSpeed/LabelChangeValue").GetComponent<UILabel>();

        _lblBJChangeValue = transform.Find("TankAttributes/Table/Baoji/LabelChangeValue").GetComponent<UILabel>();

        _lblSSChangeValue = transform.Find("TankAttributes/Table/ShootingSpeed/LabelChangeValue").GetComponent<UILabel>();
        #endregion

        #region 属性滑动值
        _lblHPValue = transform.Find("TankAttributes/Table/Hp/LabelValue").GetComponent<UILabel>();

        _lblGJValue = transform.Find("TankAttributes/Table/Gongji/LabelValue").GetComponent<UILabel>();

        _lblSCValue = transform.Find("TankAttributes/Table/MaxShecheng/LabelValue").GetComponent<UILabel>();

        _lblHJValue = transform.Find("TankAttributes/Table/Hujia/LabelValue").GetComponent<UILabel>();

        _lblYDValue = transform.Find("TankAttributes/Table/MoveSpeed/LabelValue").GetComponent<UILabel>();

        _lblBJValue = transform.Find("TankAttributes/Table/Baoji/LabelValue").GetComponent<UILabel>();

        _lblSSValue = transform.Find("TankAttributes/Table/ShootingSpeed/LabelValue").GetComponent<UILabel>();
        #endregion

        // The popup stays in the hierarchy and is toggled with SetActive. CheckIsEnableTankUpgrade
        // opens it; the close sprite and a successful upgrade reply hide it.
        _upgradeInfoWin = transform.Find("PopupWindow");

        _btnDiamondUpgrade = transform.Find("PopupWindow/BTNBuyDiamond/Fg").GetComponent<UIButton>();

        _btnCloseUpgraWin = transform.Find("PopupWindow/SpriteClose");

        _lblDiamondNum = transform.Find("PopupWindow/BTNBuyDiamond/Fg/LabelMoney").GetComponent<UILabel>();

        _lblWinConent = transform.Find("PopupWindow/LabelContent").GetComponent<UILabel>();

        // Two TankPartPropertyInfo components are added to the same sixChart GameObject, one per
        // chart. Each call to Init adds another pair.
        _curTankPartPropInfo = sixChart.transform.gameObject.AddComponent<TankPartPropertyInfo>();

        _nextTankPartPropInfo = sixChart.transform.gameObject.AddComponent<TankPartPropertyInfo>();

        _gridSkillInfo = transform.Find("TankPartTotalLevel/TableChild").GetComponent<UIGrid>();

        _upgradeBg = transform.Find("TankPartTotalLevel/BG").GetComponent<UISprite>();
        #endregion

        // The click sound is attached before the handler. EventDelegate.Set clears the onClick
        // list before adding, so the button keeps a single BtnUpgrade_Click handler.
        _btnUpgrade.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnUpgrade.onClick, BtnUpgrade_Click);

        EventDelegate.Set(_btnDiamondUpgrade.onClick, onBtnDiamondUpgrade);

        // Plain assignment rather than += leaves a single close handler on the listener, even if
        // Init runs again.
        UIEventListener.Get(_btnCloseUpgraWin.gameObject).onClick = (GameObject go) =>
        {
            _upgradeInfoWin.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Runs each time the menu is shown. It points the showroom camera at the tank, turns auto
    /// rotation on, refreshes every panel from the equipped tank id and shows the go-back button.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        //镜头调整
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.PointRightFocusTank);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankAutoRotateState(true);

        // Both templates are cached before any show* call, because those calls read the fields. A
        // tank at its last star gives a null next template; the description, title, chart and
        // ShowTank calls below then use the current template.
        nextLevelTemplate = getNextTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
        currentLevelTemplate = getCurrentTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);

        // showTankInfo, showTankTitleInfo and showSixChart fall back to a template of the equipped
        // tank when nextLevelTemplate is null, so they run unconditionally.
        showTankInfo();

        showTankTitleInfo();

        showSixChart();

        // showTankUpdateInfo reads nextLevelTemplate.id directly. The condition labels and the
        // skill list are therefore refreshed only when a next star exists.
        if (nextLevelTemplate != null)
        {
            showTankUpdateInfo();
        }

        // Fetches the next template again instead of using the field. When there is no next star,
        // the coin label keeps whatever text it had.
        showTankUpgradeBtnInfo();

        // Must run after both template fields are set. nextLevelTemplate decides between the
        // comparison branch and the last-star branch.
        setPropertyContrast();

        //加载坦克
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank((nextLevelTemplate ?? currentLevelTemplate).id, null);

        // Makes the main menu's go-back button visible while this screen is shown.
        GameSystem.Instance.UIController.LobbyController.MainMenuController
            .SetGoBackButtonVisualization(true);
    }

    /// <summary>
    /// Returns the showroom to the equipped tank id. After a successful upgrade,
    /// OnReceiveTankEvolution has already moved that id to the next star.
    /// </summary>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        //加载坦克
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, null);
    }

    /// <summary>
    /// Fills the part-level line, the player-level line and the skill list. needUpdateLevel is the
    /// next template's raw unlock_value, printed as the target whatever the unlock type is. The red
    /// or plain colouring comes from isGetUpgradeCondition, which does look at the type.
    /// </summary>
    private void showTankUpdateInfo()
    {
        getPartTotalLevel();

        // The unlock table must hold a row whose id equals the next template id; otherwise Find
        // returns null and reading unlock_value throws.
        string needUpdateLevel = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find(p => p.id == nextLevelTemplate.id).unlock_value;

        //从Playerinfo里面获取等级
        int playerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;

        //看从Playerinfo里面获取等级有没有达到坦克的升级要求
        if (isGetUpgradeCondition())
        {
            // Condition met: the translated word goes in through {0`}`, the numbers are
            // concatenated into the format string, and the whole line sits in one [00B9FF] tag.
            // Example: level 16 against "15" prints the word and then 16/15.
            _lblLevelCondition.text = string.Format("[00B9FF]{0} " + playerLevel + "/" + needUpdateLevel + "[-]", "Label_Grade".Translate());
        }
        else
        {
            // Condition not met: the player level alone is closed out of [00B9FF] and wrapped in
            // [FF0000]. Example: 12 prints in red, then /15 in [00B9FF].
            _lblLevelCondition.text = string.Format("[00B9FF]{0}[-][FF0000] " + playerLevel + "[-][00B9FF]/" + needUpdateLevel + "[-]", "Label_Grade".Translate());
        }

        showSkillInfoForTankUpgrade();
    }

    /// <summary>
    /// 展示用于坦克升级条件的技能信息
    /// </summary>
    private void showSkillInfoForTankUpgrade()
    {
        // Each showing rebuilds the list: one label per entry of GetCurEquippmentTankSkillList is
        // instantiated after ClearChilddren runs on the grid.
        _gridSkillInfo.ClearChilddren();
        List<SkillStateItemInfo> equippedSkillsInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList();

        for (int i = 0; i < equippedSkillsInfo.Count; i++)
        {
            SkillStateItemInfo skillItem = equippedSkillsInfo[i];

            // The label prefab comes from the grid's parameters under the key LabelSkillLevelInfo.
            // The "as GameObject" cast gives null if that object is not a GameObject.
            UnityEngine.Object skillLabelObj = _gridSkillInfo.GetGameParam("LabelSkillLevelInfo");
            GameObject skillLabelItem = GameObject.Instantiate(skillLabelObj) as GameObject;
            // Setting parent keeps the world pose, so local position, rotation and scale are reset
            // right after it. This puts the label at the grid origin before BeginReposition lays
            // the labels out.
            skillLabelItem.transform.parent = _gridSkillInfo.transform;
            skillLabelItem.transform.localPosition = Vector3.zero;
            skillLabelItem.transform.localRotation = Quaternion.identity;
            skillLabelItem.transform.localScale = Vector3.one;
            UILabel lblSKill = skillLabelItem.GetComponent<UILabel>();

            // lblSKill and skillItem are declared inside the loop body. Each callback therefore
            // writes to its own label and skill, even if it runs after the loop has moved on.
            GameSystem.Instance.PlayerInfo.CheckSkillIsGetConditionOnTankUpgrade(skillItem.SkillID, skillItem.TankTemplateID, (bool isGetCondition, int curSkillLevel, int needSkillLevel) =>
            {
                // The skill's display name comes from the skill template row whose id equals
                // SkillID.
                t_tank_skill_templete skillTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillItem.SkillID);

                if (isGetCondition)
                {
                    // Condition met: the name and both levels stay in [00B9FF]. Example: current 5
                    // and needed 5 print the name, then 5/5.
                    lblSKill.text = string.Format("[00B9FF]{0} {1}[-][00B9FF]/{2}[-]", skillTemp.name.Translate(), curSkillLevel, needSkillLevel);
                }
                else
                {
                    // Condition not met: only the current level is wrapped in [FF0000]. Example: 3
                    // prints in red, followed by /5.
                    lblSKill.text = string.Format("[00B9FF]{0} [-][FF0000]{1}[-][-][00B9FF]/{2}[-]", skillTemp.name.Translate(), curSkillLevel, needSkillLevel);
                }
            });
        }

        // Called once after every label has been parented, so the grid lays out the whole list in
        // one pass.
        _gridSkillInfo.BeginReposition();
    }

    /// <summary>
    /// 展示升级按钮上的升级所需信息
    /// </summary>
    private void showTankUpgradeBtnInfo()
    {
        // Reads the next template itself from the equipped tank id. The coin text is cost_cy_coin,
        // the same value CheckIsEnableTankUpgrade later checks against the balance.
        t_player_tank_templete nextTankTemplate = getNextTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
        //升级所需金币
        if (nextTankTemplate != null)
        {
            _lblTankUpgradeCoin.text = nextTankTemplate.cost_cy_coin.ToString();
        }
    }

    /// <summary>
    /// 显示属性六边形
    /// </summary>
    private void showSixChart()
    {
        // Builds two overlaid charts. The equipped tank's property list is drawn in blue at local
        // z -1, and the next star's (or the same tank's at the last star) in green at z -0.5, so
        // the two sit at different depths.
        int showTankID = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;
        TankSixChartInfo curSixChartInfo = new TankSixChartInfo()
        {
            showTankID = showTankID,
            propertyPercentList = GameSystem.Instance.PlayerInfo.getTankPropList(showTankID),
            sixChartColor = new Color(0, 181f / 255, 250f / 255),
            localPos = Vector3.back,
        };

        TankSixChartInfo nextSixChartInfo = new TankSixChartInfo()
        {
            showTankID = (nextLevelTemplate ?? currentLevelTemplate).id,
            propertyPercentList = GameSystem.Instance.PlayerInfo.getTankPropList((nextLevelTemplate ?? currentLevelTemplate).id),
            sixChartColor = Color.green,
            localPos = new Vector3(0, 0, -0.5f)
        };

        // The current chart goes to the first component added in Init and the next chart to the
        // second; each builds from its own info object.
        _curTankPartPropInfo.BuildTankPartProperty(curSixChartInfo);
        _nextTankPartPropInfo.BuildTankPartProperty(nextSixChartInfo);
    }

    /// <summary>
    /// 展示坦克信息描述
    /// </summary>
    private void showTankInfo()
    {
        // The heading is a fixed translated key; only the description depends on the tank.
        _lblDesName.text = "Message54".Translate();
        t_player_tank_templete curTankTemplate = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();

        // The description key comes from the next template or, at the last star, from the equipped
        // template fetched through PlayerInfo. GetGameWordValue resolves the key to text.
        _lblDescription.text = GameSystem.Instance.ResourseManager.GetGameWordValue((nextLevelTemplate ?? curTankTemplate).description);
    }

    //展示配件总等级信息
    private void getPartTotalLevel()
    {
        // Sums, over the equipped tank's parts, each part template's current level and that part's
        // cap for this tank, and prints them as total/cap. Example: parts at 3 and 4 with caps 5
        // and 5 print 7/10. The red highlight follows IsAllPartGetUpgradeLevel, not a comparison
        // of the two sums.
        int partTotalLevel = 0;
        int maxLevel = 0;

        // TankPartList is indexed by the equipped tank id and needs an entry for it. The parts are
        // ordered by ascending ID before the two sums are taken.
        IEnumerable<TankPartModel> partModelList = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].SortByCustom((x, y) =>
        {
            return x.ID.CompareTo(y.ID);
        });

        foreach (TankPartModel item in partModelList)
        {
            partTotalLevel = partTotalLevel + item.PartTemplate.level;

            // item.ID is resolved to its detail template, then to that template's cap for the
            // equipped tank through getPartMaxLevel.
            maxLevel = maxLevel + getPartMaxLevel(getTankPartModel(item.ID));
        }

        //是否具有升级所需等级
        bool isGetUpgradeLevel = GameSystem.Instance.PlayerInfo.IsAllPartGetUpgradeLevel(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);

        //配件总等级比较
        if (isGetUpgradeLevel)
        {
            // All parts meet the requirement: the whole line is in [00B9FF]. Example: the word,
            // then 7/10.
            _lblPartTotalLevel.text = string.Format("[00B9FF]{0} " + partTotalLevel + "/" + maxLevel + "[-]", "Label_ComponentGrade".Translate());
        }
        else
        {
            // Requirement not met: only the summed level is wrapped in [FF0000]; the slash and the
            // cap stay in [00B9FF].
            _lblPartTotalLevel.text = string.Format("[00B9FF]{0}[-][FF0000] " + partTotalLevel + "[-][00B9FF]/" + maxLevel + "[-]", "Label_ComponentGrade".Translate());
        }
    }

    //展示当前配件坦克id最大等级
    private int getPartMaxLevel(t_tank_part_details_templete partTemplate)
    {
        // Finds the part's type row, where detail_type_id equals tank_part_type_id, and parses its
        // tank_id_maxlevel string. Entries are separated by '|', and each entry is
        // tankId,maxLevel. Example: "101,5|102,8" with equipped id 102 returns 8. The string must
        // hold an entry for the equipped id, and both fields must be integers or int.Parse throws.
        List<t_tank_part_types_templete> tankPartTypeTemplateList = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List;

        //获取配件type类型模板信息
        t_tank_part_types_templete tankPartTypeTemplate = tankPartTypeTemplateList.Find(p => p.detail_type_id == partTemplate.tank_part_type_id);

        List<TankPartLevelModel> maxLevelInfoList = new List<TankPartLevelModel>();

        string[] maxLevelList = tankPartTypeTemplate.tank_id_maxlevel.Split('|');

        foreach (string maxLevelStr in maxLevelList)
        {
            string[] levelModelInfo = maxLevelStr.Split(',');

            TankPartLevelModel maxLevelInfo = new TankPartLevelModel();
            // Each entry needs at least two comma-separated fields; any fields after the second
            // are ignored.
            maxLevelInfo.TankID = int.Parse(levelModelInfo[0]);
            maxLevelInfo.MaxLevel = int.Parse(levelModelInfo[1]);

            maxLevelInfoList.Add(maxLevelInfo);
        }

        //只返回当前装配坦克的最大等级
        return maxLevelInfoList.Find(p => p.TankID == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).MaxLevel;
    }

    //获取当前部件的坦克模板
    private t_tank_part_details_templete getTankPartModel(int partID)
    {
        // Matches the part ID against the part details table and returns null when no row has that
        // id.
        t_tank_part_details_templete tankPartModel = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p => p.id == partID);
        return tankPartModel;
    }

    //点击坦克升级
    private void BtnUpgrade_Click()
    {
        // CheckIsEnableTankUpgrade calls this callback once, at its end. On success a BeginLoading
        // call is made, and OnReceiveTankEvolution pairs it with EndLoading when the reply
        // arrives.
        CheckIsEnableTankUpgrade((isEnableUpgrade) =>
        {
            if (isEnableUpgrade)
            {
                WaitLoadingTask.BeginLoading(true);

                GameSystem.Instance.NetworkProxy.TankUpgrade(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
                // The analytics event carries needCoinUpgrade, which the check has just set to the
                // next star's coin cost.
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.TankUpgrade, TalkDataEventOperation.TankUpgradeType, TalkDataEventOperation.TankUpgradeType_Nomal.ToString(), TalkDataEventOperation.Num, needCoinUpgrade);
            }
        });
    }

    /// <summary>
    /// 检查坦克升级条件是否达成
    /// </summary>
    /// <param name="checkComplete"></param>
    private void CheckIsEnableTankUpgrade(System.Action<bool> checkComplete)
    {
        // Runs the checks in order and reports once through checkComplete. The order is: every
        // part at its required level, each equipped skill at its required level, the player's
        // unlock condition for the next star, then enough coins. A failed check shows its own
        // message and keeps every later check from running.
        bool isEnableUpgrade = true;

        //是否具有升级所需等级
        bool isGetUpgradeLevel = GameSystem.Instance.PlayerInfo.IsAllPartGetUpgradeLevel(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);

        if (!isGetUpgradeLevel)
        {
            // The part-level failure only shows an OK dialog. The player has to level the parts
            // elsewhere.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("NoRequest".Translate(), DialogButtons.OK);
            isEnableUpgrade = false;
        }

        //检查当前坦克携带的技能是否具有升级条件要求
        if (isEnableUpgrade)
        {
            // Skills are checked one by one through a callback. The break test reads
            // isEnableUpgrade right after each call, so the loop stops early only on a failure the
            // callback has already reported.
            List<SkillStateItemInfo> equippedSkillsInfo = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList();
            for (int i = 0; i < equippedSkillsInfo.Count; i++)
            {
                SkillStateItemInfo equippedSkilItem = equippedSkillsInfo[i];
                GameSystem.Instance.PlayerInfo.CheckSkillIsGetConditionOnTankUpgrade(equippedSkilItem.SkillID, equippedSkilItem.TankTemplateID, (bool isGetCondition, int curSkillLevel, int needSkillLevel) =>
                {
                    if (!isGetCondition)
                    {
                        t_tank_skill_templete skillTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == equippedSkilItem.SkillID);
                        string msgPart1 = "LblSkllTipsOnTankUpgrade".Translate();
                        // LblSkllTipsOnTankUpgrade is a format string whose {0`}` receives the
                        // translated name of the failing skill.
                        string msgTips = string.Format(msgPart1, skillTemp.name.Translate());
                        {
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(msgTips, DialogButtons.OK);
                            isEnableUpgrade = false;
                        }
                    }
                });

                if (!isEnableUpgrade)
                {
                    break;
                }
            }
        }

        //看从Playerinfo里面获取等级有没有达到坦克的升级要求
        if (isEnableUpgrade && !isGetUpgradeCondition())
        {
            // The unlock condition is the only failure with an alternative. The popup opens with
            // the diamond price from GetUpgradeDiamondNum, and its button leads to
            // onBtnDiamondUpgrade.
            _upgradeInfoWin.gameObject.SetActive(true);
            _lblWinConent.text = "NotGetConditionToUpgrade".Translate();
            _lblDiamondNum.text = GetUpgradeDiamondNum().ToString();
            isEnableUpgrade = false;
        }

        if (isEnableUpgrade)
        {
            // Reached only when every earlier check has passed; this line reads nextLevelTemplate
            // directly.
            needCoinUpgrade = nextLevelTemplate.cost_cy_coin;
            //检查当前金币是否足够支付升级花费
            if (!GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Coin, needCoinUpgrade))
            {
                // Too few coins opens the shop on coins, and no request is sent.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Coin);

                isEnableUpgrade = false;
            }
        }

        // Always called exactly once, synchronously, with the final result.
        checkComplete(isEnableUpgrade);
    }

    /// <summary>
    /// 等级不达到要求，用钻石升级
    /// </summary>
    /// <returns></returns>
    private int GetUpgradeDiamondNum()
    {
        // Prices skipping the level requirement. It sums buy_tank_diamond over every level row
        // above the player's level up to and including needLevel, then adds the next template's
        // cost_cy_diamond. Example: level 10, needLevel 12, rows 11 and 12 costing 20 and 30, and
        // cost_cy_diamond 100 give 20 + 30 + 100 = 150. At or above needLevel no rows match and
        // only cost_cy_diamond remains.
        int diamondNum = 0;

        int playerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        // unlock_value is read as a level whatever the unlock type is, as the server prices the
        // star-up. A value that is no number (a '|' list of tank ids) adds no level rows.
        string needUpgradeLevel = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find(p => p.id == nextLevelTemplate.id).unlock_value;
        int needLevel;
        int.TryParse(needUpgradeLevel, out needLevel);

        // The range is exclusive of the player's current level and inclusive of needLevel. Row
        // order does not matter, because only the sum is used.
        List<t_level_templete> diamondNumList = GameSystem.Instance.ResourseManager.BaseData.t_level_templete_List.Where(p => p.level > playerLevel && p.level <= needLevel).ToList();

        foreach (t_level_templete diamondItem in diamondNumList)
        {
            diamondNum += diamondItem.buy_tank_diamond;
        }

        int nextTankDiamond = nextLevelTemplate.cost_cy_diamond;

        diamondNum = diamondNum + nextTankDiamond;

        return diamondNum;
    }

    /// <summary>
    /// 检查当前坦克升级条件是否达成
    /// </summary>
    /// <returns></returns>
    private bool isGetUpgradeCondition()
    {
        // Resolves the next star from the equipped template's next_star_id, reads that star's
        // unlock row and tests it by unlock_type. Player level must be at least unlock_value,
        // while honour and VIP level must be strictly greater. TankUnlock passes if the player
        // owns any of the listed tanks, and any other type returns false.
        t_player_tank_templete curTankTemplete = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();

        // Uses GetCurrentEquipmentTankTemplate rather than the cached fields, so it reflects the
        // equipped tank at the time of the call.
        t_player_tank_templete nextStarTankTemp = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == curTankTemplete.next_star_id);

        // The unlock table must hold a row for the next star's id, or reading unlock_type throws.
        t_tank_unlock_templete tankUnlockTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_unlock_templete_List.Find(p => p.id == nextStarTankTemp.id);

        bool isGetUpgradeCondition = false;
        switch ((TankUnLockType)tankUnlockTemp.unlock_type)
        {
            case TankUnLockType.LevelUnlock:
                // Example: level 15 against "15" passes, and level 14 does not.
                if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level >= int.Parse(tankUnlockTemp.unlock_value))
                {
                    isGetUpgradeCondition = true;
                }
                break;
            case TankUnLockType.HonourUnlock:
                // Strictly greater: honour equal to unlock_value does not pass. The VIP case below
                // follows the same rule.
                if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Honor > int.Parse(tankUnlockTemp.unlock_value))
                {
                    isGetUpgradeCondition = true;
                }
                break;
            case TankUnLockType.VIPUnlock:
                if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel > int.Parse(tankUnlockTemp.unlock_value))
                {
                    isGetUpgradeCondition = true;
                }
                break;
            case TankUnLockType.TankUnlock:
                // unlock_value holds tank ids separated by '|'. Example: "201|305" passes if
                // TankList holds a template with id 201 or 305, and the loop stops at the first
                // owned one.
                string[] needTankId = tankUnlockTemp.unlock_value.Split('|');

                for (int i = 0; i < needTankId.Length; ++i)
                {
                    // int.Parse runs inside the predicate, so each entry must be an integer. It is
                    // parsed again for every TankList element tested.
                    if (GameSystem.Instance.PlayerInfo.TankList.Exists(p => p.id == int.Parse(needTankId[i])))
                    {
                        isGetUpgradeCondition = true;
                        break;
                    }
                }

                break;
            default:
                break;
        }

        return isGetUpgradeCondition;
    }

    /// <summary>
    /// The title and the stars describe the star being bought, falling back to the equipped
    /// template at the last star.
    /// </summary>
    private void showTankTitleInfo()
    {
        string tankName = GameSystem.Instance.ResourseManager.GetGameWordValue((nextLevelTemplate ?? currentLevelTemplate).GetTankNameKey());

        _lblTankName.text = tankName;

        // MainMenuController.ShowTankStar fills _gridTankLevel from the same template used for the
        // title.
        GameSystem.Instance.UIController.LobbyController.MainMenuController
            .ShowTankStar(nextLevelTemplate ?? currentLevelTemplate, _gridTankLevel);
    }

    /// <summary>
    /// 坦克升级回调
    /// </summary>
    /// <param name="scTankEvolution"></param>
    public void OnReceiveTankEvolution(ScTankEvolution scTankEvolution)
    {
        // EndLoading runs for both outcomes. On failure nothing else changes here and no message
        // is shown.
        WaitLoadingTask.EndLoading();
        if (scTankEvolution.IsSuccess)
        {
            _upgradeInfoWin.gameObject.SetActive(false);

            // Both templates are resolved from the reply's TankTemplateID before the old one
            // leaves TankList. getNextTankTemplate finds the current template in that list, so
            // this order matters.
            t_player_tank_templete curTankTemp = getCurrentTankTemplate(scTankEvolution.TankTemplateID);

            t_player_tank_templete nextTankTemp = getNextTankTemplate(scTankEvolution.TankTemplateID);

            // Called while both templates are still at hand, before the old one's data is dropped.
            showBuffUp(curTankTemp, nextTankTemp);

            // The old template id's cached skill, part and attribute data are dropped, and the old
            // template leaves TankList. The equipped id then moves to the next star, so the next
            // OnNavigatedTo and OnNavigatedFrom read the new tank.
            GameSystem.Instance.PlayerInfo.RemoveTankSkillList(scTankEvolution.TankTemplateID);

            GameSystem.Instance.PlayerInfo.TankPartList.Remove(scTankEvolution.TankTemplateID);

            GameSystem.Instance.PlayerInfo.TankAttributeDict.Remove(scTankEvolution.TankTemplateID);

            GameSystem.Instance.PlayerInfo.TankList.Remove(curTankTemp);
            GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId = nextTankTemp.id;

            // Confirms the upgrade with the Message58 text; the callback acts only on OK.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Message58".Translate(), DialogButtons.OK,
                dialogResule =>
                {
                    switch (dialogResule)
                    {
                        case DialogResult.OK:
                            // GoBack runs only while this menu's GameObject is still active, so
                            // confirming the dialog after leaving the menu does not navigate.
                            if (gameObject.activeSelf)
                            {
                                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
                            }
                            break;
                    }
                });
        }
    }

    /// <summary>
    /// Passes the old and the new template to ZengfuController.ShowZengFu on the main menu.
    /// </summary>
    private void showBuffUp(t_player_tank_templete preTemp, t_player_tank_templete nextTemp)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController
            .ZengfuController.ShowZengFu(preTemp, nextTemp);
    }

    /// <summary>
    /// 获取当前用户使用的坦克对象
    /// </summary>
    /// <param name="tankId">坦克模板ID</param>
    /// <returns></returns>
    private t_player_tank_templete getCurrentTankTemplate(int tankId)
    {
        // Searches only the player's owned templates and returns null when the id is not among
        // them.
        return GameSystem.Instance.PlayerInfo.TankList.Find(p => p.id == tankId);
    }

    /// <summary>
    /// 获取当前用户使用坦克的下一模板对象
    /// </summary>
    /// <param name="tankId"></param>
    /// <returns></returns>
    private t_player_tank_templete getNextTankTemplate(int tankId)
    {
        // currentTemplate must be found, or reading next_star_id throws. The result is null when
        // no template row matches next_star_id, which OnNavigatedTo treats as the last star.
        t_player_tank_templete currentTemplate = getCurrentTankTemplate(tankId);
        t_player_tank_templete nextTankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == currentTemplate.next_star_id);

        return nextTankTemplate;
    }

    #region 属性滑动条

    //滑动条渐变颜色变化
    void changePregressColor(UIProgressBar progressBar)
    {
        // Adds a new TweenAlpha to the bar's first child, fading alpha from 1 to 0 over 0.5 s and
        // back in ping-pong, so the changed part of the bar blinks. Each call adds another
        // component.
        TweenAlpha t1 = progressBar.transform.GetChild(0).gameObject.AddComponent<TweenAlpha>();
        t1.from = 1;
        t1.to = 0;
        t1.style = UITweener.Style.PingPong;
        t1.duration = 0.5f;
    }

    /// <summary>
    /// 坦克属性对比
    /// </summary>
    private void setPropertyContrast()
    {
        // All fourteen sliders are enabled first. The branch below then sets their values for
        // either a next star or the last star.
        _sliHpUp.gameObject.SetActive(true);
        _sliHpDown.gameObject.SetActive(true);
        _sliGJUp.gameObject.SetActive(true);
        _sliGJDown.gameObject.SetActive(true);
        _sliSCUp.gameObject.SetActive(true);
        _sliSCDown.gameObject.SetActive(true);
        _sliBJUp.gameObject.SetActive(true);
        _sliBJDown.gameObject.SetActive(true);
        _sliYDUp.gameObject.SetActive(true);
        _sliYDDown.gameObject.SetActive(true);
        _sliSSUp.gameObject.SetActive(true);
        _sliSSDown.gameObject.SetActive(true);
        _sliHJUp.gameObject.SetActive(true);
        _sliHJDown.gameObject.SetActive(true);
        //升级前的数据
        float curHp = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].MaxHp;
        // Current values come from TankAttributeDict, which must hold an entry for the equipped
        // id.
        float curAttack = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Attack;
        float curAttackDistance = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].AttackDistance;
        float curCrit = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Crit;
        float curMoveSpeed = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].MoveSpeed;
        float curRPM = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].RPM;
        float curAmmor = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Ammor;
        // With a next star, each row builds two values from a template base plus the largest part
        // bonus. The next value uses parts whose tank_template_id is the next template id, and it
        // also scales both sliders. The curShow value takes the next template's base with the
        // bonus from parts of the equipped id, and it is compared with the current attribute.
        if (nextLevelTemplate != null)
        {
            //升级后数据
            //最大血量
            //取坦克进化后血量，加上该坦克进化后配件中最大的血量加成
            float nexHp = nextLevelTemplate.p_hp +
                GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    // Comparing y to x sorts in descending order, so the first element carries the
                    // largest bonus. FirstOrDefault needs at least one matching part row, or
                    // reading its field throws.
                    return y.aa_hp.CompareTo(x.aa_hp);
                })
                .FirstOrDefault().aa_hp;

            //攻击力
            //取坦克进化后攻击力，加上该坦克进化后配件中最大的攻击力加成
            float nextAttack = nextLevelTemplate.p_attack +
                GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_attack.CompareTo(x.aa_attack);
                })
                .FirstOrDefault().aa_attack;

            //暴击率
            //取坦克进化后暴击率，加上该坦克进化后配件中最大的暴击率加成
            float nextCrit = nextLevelTemplate.p_crit_value +
                 GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_crit_rate.CompareTo(x.aa_crit_rate);
                })
                .FirstOrDefault().aa_crit_rate;


            //射程
            //坦克进化后射程，加上该坦克进化后配件中最大的射程加成
            float nextAttackDistance = nextLevelTemplate.p_distance3 +
                 GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_distance.CompareTo(x.aa_distance);
                })
                .FirstOrDefault().aa_distance;

            //移动速度 
            //取坦克进化后移动速度，加上该坦克进化后配件中最大的移速加成
            float nextMoveSpeed = nextLevelTemplate.p_movement +
                 GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_movement.CompareTo(x.aa_movement);
                })
                .FirstOrDefault().aa_movement;

            //射速
            //坦克进化后射速，加上该坦克进化后配件中最大的射速加成
            float nextRPM = nextLevelTemplate.p_rpm +
                 GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_rpm.CompareTo(x.aa_rpm);
                })
                .FirstOrDefault().aa_rpm;

            //坦克进化后护甲，加上该坦克进化后配件中最大的护甲加成
            float nextAmmor = nextLevelTemplate.p_armor +
                 GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == nextLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_armor.CompareTo(x.aa_armor);
                })
                .ToList()[0].aa_armor;


            //升级前坦克属性信息
            float curShowHp = nextLevelTemplate.p_hp + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    // The same descending pick, this time over the parts whose tank_template_id is
                    // the equipped tank id.
                    return y.aa_hp.CompareTo(x.aa_hp);
                })
                .FirstOrDefault().aa_hp;

            //取出升级前主炮的攻击力
            float curShowAttack = nextLevelTemplate.p_attack + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_attack.CompareTo(x.aa_attack);
                })
                .FirstOrDefault().aa_attack;

            //取出升级前当前坦克的射程
            float curShowAttackDistance = nextLevelTemplate.p_distance3 + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_distance.CompareTo(x.aa_distance);
                })
                .FirstOrDefault().aa_distance;

            //取出升级前暴击率
            float curShowCrit = nextLevelTemplate.p_crit_value + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_crit_rate.CompareTo(x.aa_crit_rate);
                })
                .FirstOrDefault().aa_crit_rate;

            //获取升级前当前坦克的移速
            float curShowMoveSpeed = nextLevelTemplate.p_movement + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_movement.CompareTo(x.aa_movement);
                })
                .FirstOrDefault().aa_movement;

            //取出升级前当前坦克的射速
            float curShowRPM = nextLevelTemplate.p_rpm + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_rpm.CompareTo(x.aa_rpm);
                })
                .FirstOrDefault().aa_rpm;

            //取出升级前当前坦克的护甲
            float curShowAmmor = nextLevelTemplate.p_armor + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where(p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_armor.CompareTo(x.aa_armor);
                })
                .ToList()[0].aa_armor;

            #region 最大血量
            // Example: curHp 800, curShowHp 1000 and nexHp 1250 give Up 0.64 and Down 0.8, with a
            // green change of 200.
            if (curHp < curShowHp)
            {
                _sliHpUp.value = curHp / (float)nexHp;
                _sliHpDown.value = curShowHp / (float)nexHp;
                float value = curShowHp - curHp;
                _spriteHPArrows.gameObject.SetActive(true);
                _spriteHPArrows.color = Color.green;
                // Math.Round to one decimal; the value printed next to it is the current HP, not
                // the compared one.
                _lblHPChangeValue.text = System.Math.Round(value,1).ToString();
                _lblHPChangeValue.color = Color.green;
                _lblHPValue.text = "[00B9FF]" + curHp + "[-]";
                _sliHpDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliHpDown);
            }
            else if (curHp == curShowHp)
            {
                _sliHpUp.value = curHp / (float)nexHp;
                // Equal values: Down is zeroed so only the Up bar shows, and the arrow and the
                // change text are cleared.
                _sliHpDown.value = 0;
                _spriteHPArrows.gameObject.SetActive(false);
                _lblHPChangeValue.text = string.Empty;
                _lblHPValue.text = "[00B9FF]" + curHp + "[-]";
            }
            else
            {
                // Lower compared value: the bars swap so Up still holds the smaller value. The
                // change is cur minus curShow, and the bar, arrow and text turn red with the arrow
                // flipped.
                _sliHpUp.value = curShowHp / (float)nexHp;
                _sliHpDown.value = curHp / (float)nexHp;
                float value = curHp - curShowHp;
                _spriteHPArrows.gameObject.SetActive(true);
                _spriteHPArrows.color = Color.red;
                _spriteHPArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblHPChangeValue.text = System.Math.Round(value,1).ToString();
                _lblHPChangeValue.color = Color.red;
                _lblHPValue.text = "[00B9FF]" + curHp + "[-]";
                _sliHpDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliHpDown);
            }
            #endregion

            #region 攻击力
            // Attack, range and crit repeat the HP pattern with their own controls, each scaled by
            // its own next value.
            if (curAttack < curShowAttack)
            {
                _sliGJUp.value = curAttack / (float)nextAttack;
                _sliGJDown.value = curShowAttack / (float)nextAttack;
                float value = curShowAttack - curAttack;
                _spriteGJArrows.gameObject.SetActive(true);
                _spriteGJArrows.color = Color.green;
                _lblGJChangeValue.text = System.Math.Round(value,1).ToString();
                _lblGJChangeValue.color = Color.green;
                _lblGJValue.text = "[00B9FF]" + curAttack + "[-]";
                _sliGJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliGJDown);
            }
            else if (curAttack == curShowAttack)
            {
                _sliGJUp.value = curAttack / (float)nextAttack;
                _sliGJDown.value = 0;
                _spriteGJArrows.gameObject.SetActive(false);
                _lblGJChangeValue.text = string.Empty;
                _lblGJValue.text = "[00B9FF]" + curAttack + "[-]";
            }
            else
            {
                _sliGJUp.value = curShowAttack / (float)nextAttack;
                _sliGJDown.value = curAttack / (float)nextAttack;
                float value = curAttack - curShowAttack;
                _spriteGJArrows.gameObject.SetActive(true);
                _spriteGJArrows.color = Color.red;
                _spriteGJArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblGJChangeValue.text = System.Math.Round(value,1).ToString();
                _lblGJChangeValue.color = Color.red;
                _lblGJValue.text = "[00B9FF]" + curAttack + "[-]";
                _sliGJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliGJDown);
            }
            #endregion

            #region 最大射程
            if (curAttackDistance < curShowAttackDistance)
            {
                _sliSCUp.value = curAttackDistance / (float)nextAttackDistance;
                _sliSCDown.value = curShowAttackDistance / (float)nextAttackDistance;
                float value = curShowAttackDistance - curAttackDistance;
                _spriteSCArrows.gameObject.SetActive(true);
                _spriteSCArrows.color = Color.green;
                _lblSCChangeValue.text = System.Math.Round(value,1).ToString();
                _lblSCChangeValue.color = Color.green;
                _lblSCValue.text = "[00B9FF]" + curAttackDistance + "[-]";
                _sliSCDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliSCDown);
            }
            else if (curAttackDistance == curShowAttackDistance)
            {
                _sliSCUp.value = curAttackDistance / (float)nextAttackDistance;
                _sliSCDown.value = 0;
                _spriteSCArrows.gameObject.SetActive(false);
                _lblSCChangeValue.text = string.Empty;
                _lblSCValue.text = "[00B9FF]" + curAttackDistance + "[-]";
            }
            else
            {
                _sliSCUp.value = curShowAttackDistance / (float)nextAttackDistance;
                _sliSCDown.value = curAttackDistance / (float)nextAttackDistance;
                float value = curAttackDistance - curShowAttackDistance;
                _spriteSCArrows.gameObject.SetActive(true);
                _spriteSCArrows.color = Color.red;
                _spriteSCArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblSCChangeValue.text = System.Math.Round(value,1).ToString();
                _lblSCChangeValue.color = Color.red;
                _lblSCValue.text = "[00B9FF]" + curAttackDistance + "[-]";
                _sliSCDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliSCDown);
            }
            #endregion

            #region 暴击
            if (curCrit < curShowCrit)
            {
                _sliBJUp.value = curCrit / (float)nextCrit;
                _sliBJDown.value = curShowCrit / (float)nextCrit;
                float value = curShowCrit - curCrit;
                _spriteBJArrows.gameObject.SetActive(true);
                _spriteBJArrows.color = Color.green;
                _lblBJChangeValue.text = System.Math.Round(value,1).ToString();
                _lblBJChangeValue.color = Color.green;
                _lblBJValue.text = "[00B9FF]" + curCrit + "[-]";
                _sliBJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliBJDown);
            }
            else if (curCrit == curShowCrit)
            {
                _sliBJUp.value = curCrit / (float)nextCrit;
                _sliBJDown.value = 0;
                _spriteBJArrows.gameObject.SetActive(false);
                _lblBJChangeValue.text = string.Empty;
                _lblBJValue.text = "[00B9FF]" + curCrit + "[-]";
            }
            else
            {
                _sliBJUp.value = curShowCrit / (float)nextCrit;
                _sliBJDown.value = curCrit / (float)nextCrit;
                float value = curCrit - curShowCrit;
                _spriteBJArrows.gameObject.SetActive(true);
                _spriteBJArrows.color = Color.red;
                _spriteBJArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblBJChangeValue.text = System.Math.Round(value,1).ToString();
                _lblBJChangeValue.color = Color.red;
                _lblBJValue.text = "[00B9FF]" + curCrit + "[-]";
                _sliBJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliBJDown);
            }
            #endregion

            #region 最大移动速度转换
            if (curMoveSpeed < curShowMoveSpeed)
            {
                _sliYDUp.value = curMoveSpeed / (float)nextMoveSpeed;
                _sliYDDown.value = curShowMoveSpeed / (float)nextMoveSpeed;
                float value = curShowMoveSpeed - curMoveSpeed;
                _spriteYDArrows.gameObject.SetActive(true);
                _spriteYDArrows.color = Color.green;
                // Speed values are multiplied by 3.6, divided by 100 and multiplied by 3 before
                // display. Example: a difference of 50 becomes 50 × 3.6 / 100 × 3 = 5.4, printed
                // as 5.4 by the f1 format.
                _lblYDChangeValue.text = (System.Math.Round(value * 3.6f / 100 * 3, 1)).ToString("f1");
                _lblYDChangeValue.color = Color.green;
                _lblYDValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round(curMoveSpeed * 3.6f / 100 * 3, 1)).ToString("f1"));
                _sliYDDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliYDDown);
            }
            else if (curMoveSpeed == curShowMoveSpeed)
            {
                _sliYDUp.value = curMoveSpeed / (float)nextMoveSpeed;
                _sliYDDown.value = 0;
                _spriteYDArrows.gameObject.SetActive(false);
                _lblYDChangeValue.text = string.Empty;
                _lblYDValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round(curMoveSpeed * 3.6f / 100 * 3, 1)).ToString("f1"));
            }
            else
            {
                _sliYDUp.value = curShowMoveSpeed / (float)nextMoveSpeed;
                _sliYDDown.value = curMoveSpeed / (float)nextMoveSpeed;
                float value = curMoveSpeed - curShowMoveSpeed;
                _spriteYDArrows.gameObject.SetActive(true);
                _spriteYDArrows.color = Color.red;
                _spriteYDArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblYDChangeValue.text = (System.Math.Round(value * 3.6f / 100 * 3, 1)).ToString("f1");
                _lblYDChangeValue.color = Color.red;
                _lblYDValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round(curMoveSpeed * 3.6f / 100 * 3, 1)).ToString("f1"));
                _sliYDDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliYDDown);
            }
            #endregion

            //当前坦克公共技能冷却时间
            int cdTime = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == nextLevelTemplate.tank_common_skill).skill_CD;

            #region 射速
            // The shot row uses cdTime, the skill_CD of the next template's common skill.
            // GetSkillCDMillise turns an RPM value and cdTime into a value read as milliseconds,
            // and 60 divided by that value in seconds gives the figure shown. Example: 500 gives
            // 60 / 0.5 = 120.
            if (curRPM < curShowRPM)
            {
                _sliSSUp.value = curRPM / (float)nextRPM;
                _sliSSDown.value = curShowRPM / (float)nextRPM;
                _spriteSSArrows.gameObject.SetActive(true);
                _spriteSSArrows.color = Color.green;
                float oldBulletRPM = GameSystem.Instance.CommonService.
                    GetSkillCDMillise(curShowRPM, cdTime);

                double oldBulletNum = 0;
                oldBulletNum = System.Math.Round((60 / ((float)oldBulletRPM / 1000)), 2);


                float newBulletRPM = GameSystem.Instance.CommonService.
                    GetSkillCDMillise(curRPM, cdTime);

                double newBulletNum = System.Math.Round((60 / ((float)newBulletRPM / 1000)), 2);

                // The change is the absolute difference of two counts, each rounded to two
                // decimals. The main label shows the count from curRPM, rounded to one decimal and
                // printed with two, such as 120.00.
                double value = System.Math.Abs(oldBulletNum - newBulletNum);
                _lblSSChangeValue.text = value.ToString("#0.00");
                _lblSSChangeValue.color = Color.green;
                _lblSSValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round((60 / ((float)newBulletRPM / 1000)), 1)).ToString("#0.00"));
                _sliSSDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliSSDown);
            }
            else if (curRPM == curShowRPM)
            {
                _sliSSUp.value = curRPM / (float)nextRPM;
                _sliSSDown.value = 0;
                _spriteSSArrows.gameObject.SetActive(false);
                _lblSSChangeValue.text = string.Empty;
                float bulletRPM = GameSystem.Instance.CommonService.
                    GetSkillCDMillise(curRPM, cdTime);
                // Equal values still go through the same conversion, so the main label matches the
                // format of the other two cases.
                _lblSSValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round((60 / ((float)bulletRPM / 1000)), 1)).ToString("#0.00"));
            }
            else
            {
                _sliSSUp.value = curShowRPM / (float)nextRPM;
                _sliSSDown.value = curRPM / (float)nextRPM;
                float oldBulletRPM = GameSystem.Instance.CommonService.
                    GetSkillCDMillise(curShowRPM, cdTime);

                double oldBulletNum = 0;
                oldBulletNum = System.Math.Round((60 / ((float)oldBulletRPM / 1000)), 2);


                float newBulletRPM = GameSystem.Instance.CommonService.
                    GetSkillCDMillise(curRPM, cdTime);

                double newBulletNum = System.Math.Round((60 / ((float)newBulletRPM / 1000)), 2);

                double value = System.Math.Abs(oldBulletNum - newBulletNum);
                _lblSSChangeValue.text = value.ToString("#0.00");

                _lblSSChangeValue.color = Color.red;
                _spriteSSArrows.gameObject.SetActive(true);
                _spriteSSArrows.color = Color.red;
                _spriteSSArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblSSValue.text = string.Format("[00B9FF]{0}[-]", (System.Math.Round((60 / ((float)newBulletRPM / 1000)), 1)).ToString("#0.00"));
                _sliSSDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliSSDown);
            }
            #endregion

            #region 护甲
            if (curAmmor < curShowAmmor)
            {
                _sliHJUp.value = curAmmor / (float)nextAmmor;
                _sliHJDown.value = curShowAmmor / (float)nextAmmor;
                float value = curShowAmmor - curAmmor;
                _spriteHJArrows.gameObject.SetActive(true);
                _spriteHJArrows.color = Color.green;
                // Armor rounds its change to two decimals, where the other attribute rows use one.
                _lblHJChangeValue.text = (System.Math.Round(value, 2)).ToString();
                _lblHJChangeValue.color = Color.green;
                _lblHJValue.text = "[00B9FF]" + curAmmor + "[-]";
                _sliHJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
                changePregressColor(_sliHJDown);
            }
            else if (curAmmor == curShowAmmor)
            {
                _sliHJUp.value = curAmmor / (float)nextAmmor;
                _sliHJDown.value = 0;
                _spriteHJArrows.gameObject.SetActive(false);
                _lblHJChangeValue.text = string.Empty;
                _lblHJValue.text = "[00B9FF]" + curAmmor + "[-]";
            }
            else
            {
                _sliHJUp.value = curShowAmmor / (float)nextAmmor;
                _sliHJDown.value = curAmmor / (float)nextAmmor;
                float value = curAmmor - curShowAmmor;
                _spriteHJArrows.gameObject.SetActive(true);
                _spriteHJArrows.color = Color.red;
                _spriteHJArrows.flip = UIBasicSprite.Flip.Vertically;
                _lblHJChangeValue.text = (System.Math.Round(value, 2)).ToString();
                _lblHJChangeValue.color = Color.red;
                _lblHJValue.text = "[00B9FF]" + curAmmor + "[-]";
                _sliHJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
                changePregressColor(_sliHJDown);
            }
            #endregion
        }
        else
        {
            //升级前坦克属性信息,对于满级坦克也要显示属性
            float curShowAttack = currentLevelTemplate.p_attack + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_attack.CompareTo(x.aa_attack);
                })
                .FirstOrDefault().aa_attack;

            float curShowCrit = currentLevelTemplate.p_crit_value + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_crit_rate.CompareTo(x.aa_crit_rate);
                })
                .FirstOrDefault().aa_crit_rate;

            float curShowAttackDistance = currentLevelTemplate.p_distance3 + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_distance.CompareTo(x.aa_distance);
                })
                .FirstOrDefault().aa_distance;

            float curShowMoveSpeed = currentLevelTemplate.p_movement + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_movement.CompareTo(x.aa_movement);
                })
                .FirstOrDefault().aa_movement;

            float curShowRPM = currentLevelTemplate.p_rpm + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_rpm.CompareTo(x.aa_rpm);
                })
                .FirstOrDefault().aa_rpm;

            float curShowAmmor = currentLevelTemplate.p_armor + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List
                .Where(p => p.tank_template_id == currentLevelTemplate.id)
                .OrderByCustom((x, y) =>
                {
                    return y.aa_armor.CompareTo(x.aa_armor);
                })
                .ToList()[0].aa_armor;

            // At the last star there is nothing to compare. Each slider shows the current
            // attribute over the equipped template's base plus the largest bonus among its own
            // parts, and Down, the arrow and the change text are cleared. Example: attack 450 over
            // 500 + 100 gives 0.75.
            _sliGJUp.value = curAttack / (float)curShowAttack;
            _sliGJDown.value = 0;
            _lblGJChangeValue.text = string.Empty;
            _spriteGJArrows.gameObject.SetActive(false);
            _lblGJValue.text = "[00B9FF]" + curAttack + "[-]";
            
            _sliSCUp.value = curAttackDistance / (float)curShowAttackDistance;
            _sliSCDown.value = 0;
            _lblSCChangeValue.text = string.Empty;
            _spriteSCArrows.gameObject.SetActive(false);
            _lblSCValue.text = "[00B9FF]" + curAttackDistance + "[-]";
            
            _sliBJUp.value = curCrit / (float)curShowCrit;
            _sliBJDown.value = 0;
            _lblBJChangeValue.text = string.Empty;
            _spriteBJArrows.gameObject.SetActive(false);
            _lblBJValue.text = "[00B9FF]" + curCrit + "[-]";
            
            _sliYDUp.value = curMoveSpeed / (float)curShowMoveSpeed;
            _sliYDDown.value = 0;
            _lblYDChangeValue.text = string.Empty;
            _spriteYDArrows.gameObject.SetActive(false);
            // In this branch speed and shots are printed as the raw attribute values, without the
            // conversions applied in the comparison branch.
            _lblYDValue.text = "[00B9FF]" + curMoveSpeed + "[-]";
            
            _sliSSUp.value = curRPM / (float)curShowRPM;
            _sliSSDown.value = 0;
            _lblSSChangeValue.text = string.Empty;
            _spriteSSArrows.gameObject.SetActive(false);
             _lblSSValue.text = "[00B9FF]" + curRPM + "[-]";
            
            _sliHJUp.value = curAmmor / (float)curShowAmmor;
            _sliHJDown.value = 0;
            _lblHJChangeValue.text = string.Empty;
            _spriteHJArrows.gameObject.SetActive(false);
            _lblHJValue.text = "[00B9FF]" + curAmmor + "[-]";
        }
    }

    #endregion

    //钻石购买坦克
    private void onBtnDiamondUpgrade()
    {
        // The price is recomputed at click time from the current player level, rather than read
        // back from the popup label.
        int diamondNum = GetUpgradeDiamondNum();

        // With enough diamonds, the same TankUpgrade request as the coin path is sent, carrying
        // only the equipped tank id. The analytics event records diamondNum.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, diamondNum))
        {
            WaitLoadingTask.BeginLoading(true);

            GameSystem.Instance.NetworkProxy.TankUpgrade(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.TankUpgrade, TalkDataEventOperation.TankUpgradeType, TalkDataEventOperation.TankUpgradeType_Nomal.ToString(), TalkDataEventOperation.Num, diamondNum);
        }
        else
        {
            // Otherwise the shop opens on diamonds; nothing here closes the popup.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond);
        }
    }
}
