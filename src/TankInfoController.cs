/*
 * Shows a lobby window that describes one tank: name, stars, part-level progress, a rendered 3D
 * model, combat stats with bonus figures, equipped skills, tech items, chips, and a strip of
 * "zengfu" entries for other tanks. InitUI caches every widget by hierarchy path and wires the
 * buttons, so it must run before the window is navigated to. OnNavigatedTo either builds a
 * TankInfo for the player's own equipped tank or uses one stored earlier through
 * UpdateCurViewTankID. showTankInfo then fills every section from that object and the static
 * template tables. Bonus figures come from jiaCheng, which adds rank, buff, tech and chip
 * contributions. A static timestamp, checked every frame in Update, holds the share-to-world-chat
 * button on a 60-second cooldown.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class TankInfoController : LobbyMenuBase
{
    #region UI
    /// <summary>
    /// Cached in InitUI and used as the root for the path lookups that follow.
    /// </summary>
    private Transform _myTransform;

    private UILabel _lblTankName;

    private UILabel _lblTankType;

    private UISprite _spTankLevelIcon;

    private UIGrid _gridTankStar;

    /// <summary>
    /// Bar and label show the tank's summed part level against its maximum, as set in showTankInfo.
    /// </summary>
    private UIProgressBar _progressPart;

    private UILabel _lblProgressPart;

    /// <summary>
    /// Holds the translated tank_features_description of the tank template.
    /// </summary>
    private UILabel _lblTankCharacteristic;

    /// <summary>
    /// Displays the render texture that _camTankShow draws the preview model into.
    /// </summary>
    private UITexture _spTankImg;

    /// <summary>
    /// Camera whose targetTexture is replaced each time LoadCurTank finishes loading a model.
    /// </summary>
    private Camera _camTankShow;

    /// <summary>
    /// Parent, under the preview camera, for the instantiated model.
    /// </summary>
    private Transform _transPrevTankContainer;

    /// <summary>
    /// The model instance currently shown; it is destroyed before the next one is loaded.
    /// </summary>
    private GameObject _goShowTank;

    private UILabel _lblTankAttack;

    /// <summary>
    /// Each "JiaCheng" label beside a stat shows the "+n" text returned by jiaCheng, or nothing
    /// when the bonus is not positive.
    /// </summary>
    private UILabel _lblAttackJiaCheng;

    private UILabel _lblTankLife;

    private UILabel _lblLifeJiaCheng;

    private UILabel _lblCrit;

    private UILabel _lblCritJiaCheng;

    private UILabel _lblRange;

    private UILabel _lblRangeJiaCheng;

    private UILabel _lblSpeed;

    private UILabel _lblSpeedJiaCheng;

    private UILabel _lblRateOfFire;

    private UILabel _lblRateOfFireJiaCheng;

    /// <summary>
    /// Shows TankInfo.Armor as a plain value with no bonus label.
    /// </summary>
    private UILabel _lblArmor;

    private UILabel _lblTankDescription;

    private UIButton _btnClose;

    #region 道具信息

    /// <summary>
    /// 整车配置信息
    /// </summary>
    private UIGrid _gridTankProp;
    /// <summary>
    /// 道具TIP
    /// </summary>
    public Transform _transTankPropTips;

    #endregion

    #region 技能信息

    /// <summary>
    /// 整车配置信息
    /// </summary>
    private UIGrid _gridTankTech;
    /// <summary>
    /// 技能TIP
    /// </summary>
    public Transform _transTankTechTips;

    #endregion

    private TankPartPropertyInfo _tankPartPropInfo;

    /// <summary>
    /// The tank being shown. When it is null on navigation, the player's own tank is built instead;
    /// OnNavigatedFrom resets it to null.
    /// </summary>
    private TankInfo _curViewTankInfo;



    /// <summary>
    /// Table holding the name, type, grade icon and stars; showTankInfo asks it to reposition once
    /// the stars are set.
    /// </summary>
    private UITable _tbTankInfo;

    /// <summary>
    /// Server time before which the share button stays disabled. The field is static, so the
    /// cooldown carries across instances and reopenings. Its initial value lies in the past, so the
    /// button starts enabled.
    /// </summary>
    public static DateTime _unforbidShowTankButtomTime = new DateTime(1970,1,1,1,1,1);

    /// <summary>
    /// Scroll view and grid that hold one instantiated entry per tank in updateBuffZengfu; both are
    /// cleared on entering and on leaving the window.
    /// </summary>
    private UIScrollView _svZengfu;

    private UIGrid _gdZengfu;

    /// <summary>
    /// Tip popup placed by SetZengfuTipPosition and hidden when clicked.
    /// </summary>
    public Transform _tfZengfuTip;

    private UILabel _lblZengfuTipDesc;

    /// <summary>
    /// Shows the "owned others / total" figure computed in updateBuffZengfu.
    /// </summary>
    private UILabel _lblZengfuNum;
    #region 军衔

    /// <summary>
    /// Copied from TankInfo.MaxJunXianID in showTankInfo and read by jiaCheng through
    /// _militaryTemplate; it is 0 when there is no honor-rank data.
    /// </summary>
    private int _maxJunXianID;

    #endregion

    #region 装配到战场

    /// <summary>
    /// Owned by this window: the previous texture is released and destroyed before a new one
    /// replaces it.
    /// </summary>
    private RenderTexture _tankRenderTexture;

    /// <summary>
    /// Hidden when viewing a tank passed in from elsewhere; enabled and disabled by the cooldown
    /// logic.
    /// </summary>
    private UIButton _btnShowTankToWorld;

    #endregion

    #region 配件等级

    //显示的TANK配件等级窗口，包括TankModel和下方的信息

    private UIButton _btnShowTankComponentLevel;
    //查看配件等级按钮
    private Transform _transInfoButtomBar;

    /// <summary>
    /// Part-level panel toggled by ShowCompLevelWindow. InitUI starts it hidden, so the first
    /// toggle opens it and fills it.
    /// </summary>
    private Transform _transComponentsWindow;
    //查看配件窗口

    private UIGrid _gdSkillShow;
    //右下角技能数据显示窗口

    private UIGrid _gdCompGrid;

    /// <summary>
    /// One label per part system. InitCompLevelWindow reaches labels through _gdCompGrid's children
    /// by position rather than through these fields.
    /// </summary>
    private UILabel _lblAttackComp;

    private UILabel _lblDefenseComp;

    private UILabel _lblTargetComp;

    private UILabel _lblReloadComp;

    private UILabel _lblEnergyComp;

    #endregion

    #region 芯片界面

    //芯片的页面窗口
    private Transform _transTankChips;
    //芯片容器
    private UIGrid _gdTankChipsGrids;

    private Transform _transOwnerChipsOne;

    private Transform _transOwnerChipsTwo;

    private Transform _transOwnerChipsThree;

    private Transform _transOwnerChipsFour;

    private Transform _transOwnerChipsFive;

    private Transform _transOwnerChipsSix;

    private Transform _transOwnerChipsSeven;

    private Transform _transOwnerChipEight;

    #endregion

    #region 个人信息

    /// <summary>
    /// Top bar showing the viewed player's level, nickname and VIP sprite, filled by
    /// InitPlayerInfo.
    /// </summary>
    private Transform _transInfoTopBar;

    private UILabel _lblPlayerLevel;

    private UILabel _lblPlayerName;

    private UISprite _spPlayerVIPLevel;

    #endregion

    #endregion

    #region 初始化界面

    /// <summary>
    /// Every lookup below dereferences the result of Find or GetComponent, so renaming or moving a
    /// node in the prefab hierarchy makes this method throw.
    /// </summary>
    public void InitUI()
    {
        _myTransform = transform;

        #region Tank状况

        // The table root is found first because several of the following lookups search relative
        // to it.
        _tbTankInfo = _myTransform.Find("Window/TankInfo/Table").GetComponent<UITable>();

        //坦克名称
        _lblTankName = _tbTankInfo.transform.Find("LabelTankName").GetComponent<UILabel>();

        //坦克身份
        _lblTankType = _tbTankInfo.transform.Find("LblTankType").GetComponent<UILabel>();

        //坦克档次图标
        _spTankLevelIcon = _tbTankInfo.transform.Find("SpriteLevelIcon").GetComponent<UISprite>();

        //坦克星星
        _gridTankStar = _tbTankInfo.transform.Find("TankStar").GetComponent<UIGrid>();

        //坦克升级进度条
        _progressPart = _myTransform.Find("Window/TankInfo/Level/ProgressBar").GetComponent<UIProgressBar>();

        //坦克配件级数
        _lblProgressPart = _progressPart.transform.Find("LabelLevel").GetComponent<UILabel>();

        //坦克特征描述
        _lblTankCharacteristic = _myTransform.Find("Window/TankInfo/Feature/LabelFeature").GetComponent<UILabel>();

        //坦克模型显示
        _spTankImg = _myTransform.Find("Window/TankInfo/SpriteTankThums").GetComponent<UITexture>();

        //坦克模型展示的摄像机
        _camTankShow = _myTransform.Find("Window/TankInfo/TankModelPreview/TankCamera").GetComponent<Camera>();

        //坦克预览预设挂载点
        _transPrevTankContainer = _camTankShow.transform.Find("TankPrevContainer");

        #endregion

        #region 坦克属性

        // Each stat row under this grid has a value label and a "LblJaCheng" bonus label.
        Transform temp = _myTransform.Find("Window/TankAttribute/Grid");
        //攻击力
        _lblTankAttack = temp.Find("Attack/LabelAttack").GetComponent<UILabel>();
        //攻击力加成
        _lblAttackJiaCheng = temp.Find("Attack/LblJaCheng").GetComponent<UILabel>();

        //生命
        _lblTankLife = temp.Find("Amor/LabelAmor").GetComponent<UILabel>();

        _lblLifeJiaCheng = temp.Find("Amor/LblJaCheng").GetComponent<UILabel>();

        //暴击
        _lblCrit = temp.Find("Crit/LabelCrit").GetComponent<UILabel>();

        _lblCritJiaCheng = temp.Find("Crit/LblJaCheng").GetComponent<UILabel>();

        //射程
        _lblRange = temp.Find("MaxRange/LabelMaxRange").GetComponent<UILabel>();

        _lblRangeJiaCheng = temp.Find("MaxRange/LblJaCheng").GetComponent<UILabel>();

        //移动速度
        _lblSpeed = temp.Find("MovingSpeed/LabelMovingSpeed").GetComponent<UILabel>();

        _lblSpeedJiaCheng = temp.Find("MovingSpeed/LblJaCheng").GetComponent<UILabel>();

        //射速
        _lblRateOfFire = temp.Find("FireSpeed/LabelFireSpeed").GetComponent<UILabel>();

        _lblRateOfFireJiaCheng = temp.Find("FireSpeed/LblJaCheng").GetComponent<UILabel>();

        _lblArmor = temp.Find("Aromor/LabelFireSpeed").GetComponent<UILabel>();

        //坦克描述
        _lblTankDescription = _myTransform.Find("Window/TankDescription/LabelTankDes").GetComponent<UILabel>();

        #endregion

        // Prop and tech grids with their tip panels; updateTankTechInfo fills the tech grid.
        _gridTankProp = transform.Find("Window/TankDaoJv/Grid").GetComponent<UIGrid>();

        _transTankPropTips = transform.Find("Window/TankDaoJv/Tips");

        _gridTankTech = transform.Find("Window/TankKeji/Grid").GetComponent<UIGrid>();

        _transTankTechTips = transform.Find("Window/TankKeji/Tips");

        #region 限制等级信息框
        // Labels filled per viewed tank by InitPlayerInfo, so a shared tank shows its owner's
        // data, not the local player's.
        _transInfoTopBar = transform.Find("Window/TankInfo/InfoTopBar");
        //等级
        _lblPlayerLevel = _transInfoTopBar.Find("lblPlayerLevel").GetComponent<UILabel>();
        //玩家昵称
        _lblPlayerName = _transInfoTopBar.Find("lblPlayerName").GetComponent<UILabel>();
        //VIP等级
        _spPlayerVIPLevel = _transInfoTopBar.Find("spVIPLevel").GetComponent<UISprite>();
        #endregion

        #region 个人信息和技能等级状态

        // The bottom bar holds the skill icons, the part-level panel and the two action buttons.
        _transInfoButtomBar = transform.Find("Window/TankInfo/InfoButtomBar");

        _transComponentsWindow = _transInfoButtomBar.Find("CompLevel");

        _transComponentsWindow.gameObject.SetActive(false);

        _gdSkillShow = _transInfoButtomBar.Find("SkillShow/Grid").GetComponent<UIGrid>();

        _gdCompGrid = _transComponentsWindow.Find("Grid").GetComponent<UIGrid>();

        _btnShowTankComponentLevel = _transInfoButtomBar.Find("BtnShowCompInfo").GetComponent<UIButton>();

        _btnShowTankToWorld = _transInfoButtomBar.Find("BtnShowTank").GetComponent<UIButton>();

        _lblAttackComp = _transComponentsWindow.Find("Grid/AttackSystem").GetComponent<UILabel>();

        _lblDefenseComp = _transComponentsWindow.Find("Grid/DefenseSystem").GetComponent<UILabel>();

        _lblTargetComp = _transComponentsWindow.Find("Grid/TargetSystem").GetComponent<UILabel>();

        _lblReloadComp = _transComponentsWindow.Find("Grid/ReloadSystem").GetComponent<UILabel>();

        _lblEnergyComp = _transComponentsWindow.Find("Grid/EnergySystem").GetComponent<UILabel>();
        #endregion

        #region 芯片页面

        // The eight chip-slot transforms below are found under a nested "Grid" inside the chip
        // grid.
        _transTankChips = transform.Find("Window/TankChips");

        _gdTankChipsGrids = _transTankChips.Find("Grid").GetComponent<UIGrid>();

        _transOwnerChipsOne = _gdTankChipsGrids.transform.Find("Grid/TankChipsOne");

        _transOwnerChipsTwo = _gdTankChipsGrids.transform.Find("Grid/TankChipsTwo");

        _transOwnerChipsThree = _gdTankChipsGrids.transform.Find("Grid/TankChipsThree");

        _transOwnerChipsFour = _gdTankChipsGrids.transform.Find("Grid/TankChipsFour");

        _transOwnerChipsFive = _gdTankChipsGrids.transform.Find("Grid/TankChipsFive");

        _transOwnerChipsSix = _gdTankChipsGrids.transform.Find("Grid/TankChipsSix");

        _transOwnerChipsSeven = _gdTankChipsGrids.transform.Find("Grid/TankChipsSeven");

        _transOwnerChipEight = _gdTankChipsGrids.transform.Find("Grid/TankChipsEight");

        #endregion

        _btnClose = _myTransform.Find("Window/BtnClose").GetComponent<UIButton>();

        // Adds a click sound to the close and part-level buttons; the share button gets none here.
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnShowTankComponentLevel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // EventDelegate.Set replaces any earlier handlers, so calling InitUI again does not stack
        // duplicate callbacks.
        EventDelegate.Set(_btnClose.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack());

        EventDelegate.Set(_btnShowTankComponentLevel.onClick, () => ShowCompLevelWindow());

        // The share button opens a confirmation dialog rather than sending right away.
        EventDelegate.Set(_btnShowTankToWorld.onClick, () => SendShowTankMessage());

        _svZengfu = transform.Find("Window/BuffZengfu/ScrollView").GetComponent<UIScrollView>();

        _tfZengfuTip = transform.Find("Window/BuffZengfu/Tips");

        _lblZengfuNum = transform.Find("Window/BuffZengfu/LblNumTips").GetComponent<UILabel>();

        _lblZengfuTipDesc = _tfZengfuTip.Find("lblDesc").GetComponent<UILabel>();

        _gdZengfu = _svZengfu.transform.Find("Gird").GetComponent<UIGrid>();

        // Clicking anywhere on the tip hides it. Assigning onClick replaces any previous listener.
        UIEventListener.Get(_tfZengfuTip.gameObject).onClick = zengfuTip;

    }

    /// <summary>
    /// Click handler for the tip; the clicked object is ignored.
    /// </summary>
    private void zengfuTip(GameObject go)
    {
        SetTipsVisble(false);
    }

    public void SetTipsVisble(bool b)
    {
        _tfZengfuTip.gameObject.SetActive(b);
    }

    public void SetTipsDesc(string str)
    {
        _lblZengfuTipDesc.text = str;
    }

    /// <summary>
    /// Places the zengfu tip beside the entry at index and compensates for how far the scroll panel
    /// has been dragged. Entries are treated as 60 units apart. For example, index 2 with
    /// clipOffset.x 50 gives posX = 3*60 - (50 - 110) = 240, and clipOffset.y 10 gives posY = 10 -
    /// 331 = -321. The tip keeps its z value.
    /// </summary>
    public void SetZengfuTipPosition(int index)
    {
        float posX = 0;
        float posY = 0;

        UIPanel panel = _svZengfu.GetComponent<UIPanel>();

        // Subtracting the clip offset shifts the tip against the scroll so it follows its entry;
        // the int cast drops the fraction.
        posX = (int)((index + 1) * 60 - (panel.clipOffset.x - 110));

        posY = (int)panel.clipOffset.y - 331;

        _tfZengfuTip.localPosition = new Vector3(posX, posY, _tfZengfuTip.localPosition.z);

    }

    #endregion

    #region 界面刷新
    /// <summary>
    /// 界面加载
    /// </summary>
    /// <param name="navigateFromArgs"></param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // Clears entries left from the last showing. Unity delays Destroy until after the current
        // update loop, so childCount does not shrink while this loop runs.
        for (int i = 0; i < _gdZengfu.transform.childCount; i++)
        {
            GameObject.Destroy(_gdZengfu.GetChild(i).gameObject);
        }
        _gdZengfu.Reposition();
        _svZengfu.ResetPosition();

        // Base navigation runs after the strip is cleared and before the tank is chosen.
        base.OnNavigatedTo(navigateFromArgs);

        //初始坦克信息
        if (_curViewTankInfo == null)
        {
            // No tank was supplied, so the player's equipped tank is assembled from live player
            // data. Only in this case is the share button shown.
            TankInfo tempInfo = initCurTankInfo();

            _curViewTankInfo = tempInfo;

            _btnShowTankToWorld.gameObject.SetActive(true);

            showTankInfo(tempInfo);

        }
        else
        {
            // A tank supplied through UpdateCurViewTankID is shown without the share button.
            showTankInfo(_curViewTankInfo);
            _btnShowTankToWorld.gameObject.SetActive(false);

        }

        //隐藏上一级按钮

        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);

    }

    /// <summary>
    /// 界面退出
    /// </summary>
    /// <param name="navigateToArgs"></param>
    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Same clearing as on entry, so no entries stay in the strip while the window is away.
        for (int i = 0; i < _gdZengfu.transform.childCount; i++)
        {
            GameObject.Destroy(_gdZengfu.GetChild(i).gameObject);
        }
        _gdZengfu.Reposition();
        _svZengfu.ResetPosition();

        base.OnNavigatedFrom(navigateToArgs);

        // Reset so the next opening shows the player's own tank, unless UpdateCurViewTankID is
        // called again first.
        _curViewTankInfo = null;

        SetTipsVisble(false);

        // ShowCompLevelWindow toggles, so it is called only when the panel is open; this closes it
        // for the next visit.
        if (_transComponentsWindow.gameObject.activeSelf)
        {
            ShowCompLevelWindow();
        }
    }
    /// <summary>
    /// 修改当前坦克
    /// </summary>
    /// <param name="viewTankInfo"></param>
    public void UpdateCurViewTankID(TankInfo viewTankInfo)
    {
        // Only stores the tank. It takes effect on the next OnNavigatedTo, so call it before
        // navigating to this window.
        _curViewTankInfo = viewTankInfo;
    }
    /// <summary>
    /// 初始化个人信息
    /// </summary>
    /// <param name="info"></param>
    private void InitPlayerInfo(TankInfo info)
    {
        // The VIP sprite name is "VIP" followed by the level; level 3 gives "VIP3".
        _spPlayerVIPLevel.spriteName = "VIP" + info.VIPLevel;
        _lblPlayerName.text = "Label_Name".Translate() + "：" + info.PlayerNickName;
        _lblPlayerLevel.text = "Label_Grade".Translate() + "：" + info.PlayerLevel;

        // Each skill goes into the skill-grid child with the same index, so the grid needs at
        // least as many children as TankSkillList has entries. Extra children keep whatever they
        // showed before.
        for (int i = 0; i < info.TankSkillList.Count; i++)
        {
            Transform device = _gdSkillShow.GetChild(i).Find("spSkillIcon");

            // Two lookups run here: the skill template by skill ID, then its resource template by
            // skill_res converted to a string, which supplies the icon.
            t_tank_skill_templete skillTemp = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.
                Find(p => p.id == info.TankSkillList[i].SkillID);

            device.GetComponent<UISprite>().spriteName = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemp.skill_res.ToString()).skill_icon;

            _gdSkillShow.GetChild(i).Find("lblCount").GetComponent<UILabel>().text = "LV" + skillTemp.skill_level.ToString();

            // The controller is reused when present and added otherwise. Both branches then set
            // skillInfoTemp and call InitData, so each refresh replaces the previous skill data.
            SkillPropInfoControlloer skillControllor = device.gameObject.GetComponent<SkillPropInfoControlloer>();

            if (skillControllor == null)
            {
                skillControllor = (device.gameObject).AddComponent<SkillPropInfoControlloer>();

                skillControllor.skillInfoTemp = skillTemp;

                skillControllor.InitData();
            }
            else
            {

                skillControllor.skillInfoTemp = skillTemp;

                skillControllor.InitData();

            }

        }
    }
    /// <summary>
    /// 初始化右下角配件等级状态
    /// </summary>
    private void InitCompLevelWindow()
    {
        // Wraps each installed part ID of the viewed tank together with its details template.
        List<TankPartModel> tankPartInfo = new List<TankPartModel>();
        for (int i = 0; i < _curViewTankInfo.TankPartsList.Count; i++)
        {
            TankPartModel tankPartModel = new TankPartModel();
            tankPartModel.ID = _curViewTankInfo.TankPartsList[i];
            t_tank_part_details_templete t_tank_part_details_templete = GameSystem.Instance.ResourseManager.BaseData.
                t_tank_part_details_templete_List.Find(p => p.id == tankPartModel.ID);
            tankPartModel.PartTemplate = t_tank_part_details_templete;
            tankPartInfo.Add(tankPartModel);
        }
        // tank_id_maxlevel holds "id,max" pairs separated by '|'. For "101,20|102,25" with TankID
        // 102, the second pair matches and showText becomes "25".
        string[] tankMaxLevel;

        string[] tankMaxLevelEntries;

        // showText starts at "0" and is not reset between parts, so it keeps the last matched
        // value.
        string showText = "0";

        for (int i = 0; i < tankPartInfo.Count; i++)
        {


            // Finds the part type whose detail_type_id equals the detail template's type ID. It
            // supplies the name, the max-level string and the label position.
            t_tank_part_types_templete part = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.
                Find(p => p.detail_type_id == tankPartInfo[i].PartTemplate.tank_part_type_id);

            t_tank_part_details_templete partInfo = GameSystem.Instance.ResourseManager.
                BaseData.t_tank_part_details_templete_List.Find(p => p.id == tankPartInfo[i].ID);

            tankMaxLevelEntries = part.tank_id_maxlevel.Split('|');

            for (int j = 0; j < tankMaxLevelEntries.Length; j++)
            {
                tankMaxLevel = tankMaxLevelEntries[j].Split(',');

                // int.Parse throws if an entry's first field is not a whole number.
                int id = int.Parse(tankMaxLevel[0]);

                if (id == _curViewTankInfo.TankID)
                {
                    showText = tankMaxLevel[1];
                    break;
                }
            }

            // detail_position is 1-based: position 1 writes to grid child 0.
            UILabel lblTemp = _gdCompGrid.GetChild(part.detail_position - 1).GetComponentInChildren<UILabel>();

            // A part whose translated name is "Engine", at level 12 with max "25", shows
            // "Engine：12/25" with a full-width colon.
            lblTemp.text = string.Format("{0}：{1}/{2}", part.name.Translate(), partInfo.level, showText);

        }

    }

    /// <summary>
    /// 显示右下角配件等级状态
    /// </summary>
    private void ShowCompLevelWindow()
    {
        // Opening refills the labels each time, so they reflect the current _curViewTankInfo;
        // closing only hides the panel.
        if (!_transComponentsWindow.gameObject.activeSelf)
        {
            _transComponentsWindow.gameObject.SetActive(true);
            //初始化
            InitCompLevelWindow();
        }
        else
        {
            _transComponentsWindow.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// 发送坦克信息
    /// </summary>
    private void SendShowTankMessage()
    {

        // Only confirming with OK sends the message and starts the cooldown; cancelling leaves the
        // button as it was.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("Label_ShowTankToWorldTips".Translate(), DialogButtons.OKCancel,
           (isAdmit) =>
           {
               if (isAdmit == DialogResult.OK)
               {
                   SendTankMessageToWorld();

                   //点击之后发送坦克信息告诉世界可以冷却
                   SetShowTankButtomActive(false);
               }
           }
           , true);
    }

    /// <summary>
    /// Disabling stamps a cooldown end 60 seconds after current server time. Enabling only turns
    /// the button back on and leaves the timestamp alone.
    /// </summary>
    private void SetShowTankButtomActive(bool buttomState)
    {
        _btnShowTankToWorld.isEnabled = buttomState;

        if (!buttomState)
        {
            _unforbidShowTankButtomTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddSeconds(60);
        }
    }

    private void CheckShowTankButtomState()
    {
        // While the stored time is still ahead of server time, nothing changes. Once it is
        // reached, the button is re-enabled, and Update repeats this every frame from then on.
        if (_unforbidShowTankButtomTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
        {

        }
        else
        {
            SetShowTankButtomActive(true);
        }
    }

    /// <summary>
    /// 创建当前Tank展示内容的聊天信息
    /// </summary>
    /// <returns>聊天信息本身</returns>
    private string BuildShowTankMessageStr()
    {
        // The star prefix depends on starlevel: 1 and 2 get their own texts, and any other value,
        // 3 included, gets the third. The translated tank name is appended, and the whole string
        // fills {0} of the localized "TankInfoWindowShowTank" template.
        string temp = string.Empty;

        t_player_tank_templete tempTank = GameSystem.Instance.ResourseManager.BaseData.
            t_player_tank_templete_List.Find(p => p.id == _curViewTankInfo.TankID);

        if(tempTank.GetTankBaseTemplate().starlevel == 1)
        {
            temp = "一星";
        } else if(tempTank.GetTankBaseTemplate().starlevel == 2)
        {
            temp = "二星";
        }       
        else
        {
            temp = "三星";
        }
            temp += tempTank.name.Translate();

        return string.Format("TankInfoWindowShowTank".Translate(), temp);



    }


    private void SendTankMessageToWorld()
    {
        // Sends on the world channel, tagged as a tank-show hyperlink. The player's current room
        // ID and the hash code of a fresh Guid are passed as the last two arguments.
        GameSystem.Instance.NetworkProxy.SendChat(ChatChannelType.World,
                                                  BuildShowTankMessageStr(),
                                                  ChatHyperlinkType.TankShowInfo,
                                                  GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID, Guid.NewGuid().GetHashCode());
    }

    /// <summary>
    /// 创建Tank
    /// </summary>
    /// <returns></returns>
    private TankInfo initCurTankInfo()
    {
        // Builds a TankInfo snapshot of the equipped tank from live player data, in the same shape
        // as a tank supplied from elsewhere, so showTankInfo treats both alike.
        TankInfo tankInfo = new TankInfo();

        //TankModel
        int tankId = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;

        // The following fields copy player info and the attribute entry for tankId. MaxJunXianID
        // falls back to 0 without an honor-rank season entry, and jiaCheng then finds no rank
        // template. Armor is read from the "Ammor" attribute.
        tankInfo.TankID = tankId;
        //VIP等级
        tankInfo.VIPLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;
        //个人等级
        tankInfo.PlayerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        //玩家昵称
        tankInfo.PlayerNickName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        //坦克配件等级
        tankInfo.TankPartLevel = getCurTankPartlevels(tankId);
        //战力
        tankInfo.TankFighting = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].BattlePower;
        //攻击力
        tankInfo.TankAttack = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].Attack;
        //生命值
        tankInfo.TankHp = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].MaxHp;
        //暴击
        tankInfo.TankBJ = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].Crit;
        //有效射程
        tankInfo.TankAttackDistance = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].AttackDistance;
        //移动速度
        tankInfo.TankMoveSpeed = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].MoveSpeed;
        //射速
        tankInfo.TankAttackRpm = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].RPM;
        //个人军衔ID
        tankInfo.MaxJunXianID = GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo.ContainsKey(RankMode.HonorRank) ? GameSystem.Instance.PlayerInfo.PlayerRankingInfo.DicRankingSeasonInfo[RankMode.HonorRank].MaxMilitaryID : 0;
        //装甲
        tankInfo.Armor = GameSystem.Instance.PlayerInfo.TankAttributeDict[tankId].Ammor;

        //已装备坦克技能
        List<ViewSkillInfo> tempSkillList = new List<ViewSkillInfo>();

        // Only skill IDs are carried over; InitPlayerInfo looks the templates up again.
        List<SkillStateItemInfo> equipedSkillList = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList();

        for (int i = 0; i < equipedSkillList.Count; i++)
        {
            ViewSkillInfo skillInfo = new ViewSkillInfo();

            skillInfo.SkillID = equipedSkillList[i].SkillID;

            tempSkillList.Add(skillInfo);
        }
        tankInfo.TankSkillList = tempSkillList;

        //已装备道具
        List<IProp> tempPropList = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Where(p => p.IsEquipped).ToList();

        // Each equipped prop carries its ID, slot index and a count clamped into
        // 0..PropUpperLimitInBattle; 15 owned with a limit of 10 gives 10.
        for (int i = 0; i < tempPropList.Count; i++)
        {
            IProp tempProp = tempPropList[i];

            TankPropInfo tankProInfo = new TankPropInfo();

            tankProInfo.PropID = tempProp.PropID;

            tankProInfo.PropNum = Mathf.Clamp(tempProp.PropCount, 0, GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle);

            tankProInfo.PropIndex = tempProp.EquipIndex;

            tankInfo.TankPropList.Add(tankProInfo);
        }

        //科技
        tankInfo.TankDataItem = GameSystem.Instance.PlayerInfo.TechDataInfo.TechDataItemList;

        //已拥有TANK ID
        for (int i = 0; i < GameSystem.Instance.PlayerInfo.TankList.Count; i++)
        {
            // An owned tank is flagged max level only if its star level is at least 3 and its
            // summed part levels reach getTankPartsMaxlevel. getBuffZengfu then uses that tank's
            // second skill.
            t_player_tank_templete tankTemp = GameSystem.Instance.PlayerInfo.TankList[i];

            bool isMaxlevel = false;

            if (tankTemp.GetTankBaseTemplate().starlevel >= 3)
            {
                if (getCurTankPartlevels(tankTemp.id) >= GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(tankTemp.id))
                {
                    isMaxlevel = true;
                }
            }
            TankIDInfo idInfo = new TankIDInfo();
            idInfo.ID = tankTemp.id;
            idInfo.IsMaxLevel = isMaxlevel;

            tankInfo.HaveTankId.Add(idInfo);
        }

        //已装备芯片信息
        for (int i = 0; i < GameSystem.Instance.PlayerInfo.PlayerchipInfo.LoadedChip.Length; i++)
        {
            // Empty chip slots are null and skipped. Each loaded chip's ID is written into the
            // existing HaveChipInfo entry with the same trench index, so that list must already
            // hold an entry for every index; nothing is appended.
            if (GameSystem.Instance.PlayerInfo.PlayerchipInfo.LoadedChip[i] != null)
            {
                ChipTrenchInfo chipItem = new ChipTrenchInfo();

                chipItem.ChipId = GameSystem.Instance.PlayerInfo.PlayerchipInfo.LoadedChip[i].chipId;

                chipItem.ChipTrenchIndex = GameSystem.Instance.PlayerInfo.PlayerchipInfo.LoadedChip[i].ChipIndex;

                tankInfo.HaveChipInfo.Find(p => p.ChipTrenchIndex == chipItem.ChipTrenchIndex).ChipId
                    = chipItem.ChipId;
            }
        }

        //整车已安装的配件ID
        for (int i = 0; i < GameSystem.Instance.PlayerInfo.TankPartList[tankId].Count; i++)
        {
            // These installed part IDs are what InitCompLevelWindow later resolves to templates.
            tankInfo.TankPartsList.Add(GameSystem.Instance.PlayerInfo.TankPartList[tankId][i].ID);
        }

        return tankInfo;
    }
    /// <summary>
    /// 展示传入的TankWindow
    /// </summary>
    /// <param name="tankInfo"></param>
    private void showTankInfo(TankInfo tankInfo)
    {
        // Nothing in the window is refreshed when the tank ID has no template.
        t_player_tank_templete t_pt = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.
            Find(p => p.id == tankInfo.TankID);

        if (t_pt != null)
        {

            _lblTankName.text = t_pt.GetTankNameKey().Translate();

            _lblTankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)t_pt.tonnage_type);

            _spTankLevelIcon.spriteName = string.Format("IconLv{0}", t_pt.tank_pinzhi.ToUpper());

            // Star children up to starlevel are lit. With starlevel 2 and three children, children
            // 0 and 1 get "IconStar" and child 2 gets "IconStarBg".
            for (int i = 0, imax = _gridTankStar.transform.childCount; i < imax; i++)
            {
                if (i <= (t_pt.GetTankBaseTemplate().starlevel - 1))
                {
                    _gridTankStar.GetChild(i).GetComponent<UISprite>().spriteName = "IconStar";
                }
                else
                {
                    _gridTankStar.GetChild(i).GetComponent<UISprite>().spriteName = "IconStarBg";
                }
            }

            // Repositions the table after its name, type, icon and star contents change.
            _tbTankInfo.BeginReposition();

            // A summed part level of 30 against a maximum of 60 sets the bar to 0.5 and the label
            // to "30/60".
            int maxLevel = GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.getTankPartsMaxlevel(tankInfo.TankID);

            _progressPart.value = (tankInfo.TankPartLevel * 1f) / maxLevel;

            _lblProgressPart.text = string.Format("{0}/{1}", tankInfo.TankPartLevel, maxLevel);

            _lblTankCharacteristic.text = t_pt.tank_features_description.Translate();

            // Starts the asynchronous model load; the rest of the window fills without waiting for
            // it.
            LoadCurTank(tankInfo);

            //坦克属性

            _maxJunXianID = tankInfo.MaxJunXianID;

            // Only the other owned tanks contribute buffs, so the viewed tank is excluded before
            // getBuffZengfu. _maxJunXianID is set just above because jiaCheng reads it through
            // _militaryTemplate.
            List<TankIDInfo> tempIDList = tankInfo.HaveTankId.Where(p => p.ID != tankInfo.TankID).ToList();

            List<BuffZengfuInfo> BuffList = getBuffZengfu(tempIDList);

            // Each value label shows the raw stat, and its bonus label shows jiaCheng computed
            // from that same value.
            _lblTankAttack.text = tankInfo.TankAttack.ToString();

            _lblAttackJiaCheng.text = jiaCheng(BuffPorperty.Attack, tankInfo.TankAttack, tankInfo, BuffList, tankInfo.HaveChipInfo);

            _lblTankLife.text = tankInfo.TankHp.ToString();

            _lblLifeJiaCheng.text = jiaCheng(BuffPorperty.LifeLimit, tankInfo.TankHp, tankInfo, BuffList, tankInfo.HaveChipInfo);

            _lblCrit.text = tankInfo.TankBJ.ToString();

            _lblCritJiaCheng.text = jiaCheng(BuffPorperty.Baoji, tankInfo.TankBJ, tankInfo, BuffList, tankInfo.HaveChipInfo);

            _lblRange.text = tankInfo.TankAttackDistance.ToString();

            _lblRangeJiaCheng.text = jiaCheng(BuffPorperty.SheCheng, tankInfo.TankAttackDistance, tankInfo, BuffList, tankInfo.HaveChipInfo);

            // Move speed is scaled by 3.6 / 100 * 3 and rounded to one decimal, so 500 gives 54.0.
            // The scaled value, not the raw one, is what jiaCheng receives.
            float temp = (float)Math.Round((double)(tankInfo.TankMoveSpeed * 3.6f / 100 * 3), 1);

            _lblSpeed.text = temp.ToString("f1");

            _lblSpeedJiaCheng.text = jiaCheng(BuffPorperty.Speed, temp, tankInfo, BuffList, tankInfo.HaveChipInfo);

            #region 射速
            // The fire-rate figure comes from the tank's common skill: its template gives a base
            // CD, and GetSkillCDMillise combines that CD with the RPM attribute.
            float atk = tankInfo.TankAttackRpm;
            // Armor is set inside this block and has no bonus label.
            _lblArmor.text = tankInfo.Armor.ToString();
            int commSkillGroup = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id ==
                tankInfo.TankID).tank_common_skill;
            int cd = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.
                Find(p => p.id == commSkillGroup).skill_CD;

            float groupCD = GameSystem.Instance.CommonService.GetSkillCDMillise(atk, cd);

            // 60 divided by groupCD / 1000, rounded to one decimal; a groupCD of 1500 gives 60 /
            // 1.5 = 40.0.
            float showAtk = (float)Math.Round((double)(60 / (groupCD / 1000)), 1);

            _lblRateOfFire.text = showAtk.ToString("f1");

            _lblRateOfFireJiaCheng.text = jiaCheng(BuffPorperty.SheSu, showAtk, tankInfo, BuffList, tankInfo.HaveChipInfo);
            #endregion

            //坦克描述
            _lblTankDescription.text = t_pt.description.Translate();

            // 个人信息
            InitPlayerInfo(tankInfo);

            //芯片信息
            InitTankChipInfo(tankInfo);

            // Tech slots and the zengfu strip are rebuilt last.
            updateTankTechInfo(tankInfo);

            updateBuffZengfu(tankInfo);
        }
    }
    /// <summary>
    /// 载入Tank
    /// </summary>
    /// <param name="tankInfo"></param>
    private void LoadCurTank(TankInfo tankInfo)
    {
        // Any previous model is destroyed at once, so the preview stays empty until the new load
        // completes.
        t_player_tank_templete t_pt = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.
            Find(p => p.id == tankInfo.TankID);

        if (_goShowTank != null)
        {
            Destroy(_goShowTank);
        }

        // Shows the loading indicator, which the load callback ends.
        WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(t_pt.GetTankResID(), null, (isLoadSuccess, tankObject) =>
        {
            WaitLoadingTask.EndLoading();
            // Instantiates the loaded asset at the container's origin with zero rotation;
            // LocalScaleManager then sets its scale.
            _goShowTank = Instantiate(tankObject) as GameObject;

            _goShowTank.transform.parent = _transPrevTankContainer;

            _goShowTank.transform.localPosition = Vector3.zero;
            _goShowTank.transform.localEulerAngles = Vector3.zero;

            LocalScaleManager localScaleManager = _goShowTank.AddComponent<LocalScaleManager>();

            localScaleManager.UpdateLocalScale();



            _goShowTank.transform.name = "showTank";

            _goShowTank.animation.enabled = false;

            // NGUITools.SetLayer applies layer 14 to the model and all of its children.
            NGUITools.SetLayer(_goShowTank.gameObject, 14);

            #region 初始化渲染设备

            // The old texture is detached from the camera before it is released and destroyed, so
            // the camera never targets a destroyed texture.
            if (_tankRenderTexture != null)
            {
                _camTankShow.targetTexture = null;
                _tankRenderTexture.Release();
                Destroy(_tankRenderTexture);
            }
            // 512x372 with a 24-bit depth buffer, 4x antialiasing, no mipmaps and clamped edges.
            // DontSave keeps it out of scene saving.
            _tankRenderTexture = new RenderTexture(512, 372, 24, RenderTextureFormat.ARGB32);
            _tankRenderTexture.antiAliasing = 4;
            _tankRenderTexture.generateMips = false;
            _tankRenderTexture.hideFlags = HideFlags.DontSave;
            _tankRenderTexture.wrapMode = TextureWrapMode.Clamp;

            // The camera draws into the texture and the UITexture displays it, so the model
            // appears inside the UI.
            _camTankShow.targetTexture = _tankRenderTexture;
            _spTankImg.mainTexture = _tankRenderTexture;

            #endregion
        },
       true);
    }
    /// <summary>
    /// Collects the buffs granted by the given tanks. Each tank uses skill_id, or skill2_id when
    /// flagged max level. The skill's buff_id is a comma list such as "11,12", and each ID that
    /// finds a buff template becomes one BuffZengfuInfo. Missing skills or buffs are skipped.
    /// </summary>
    private List<BuffZengfuInfo> getBuffZengfu(List<TankIDInfo> idInfoList)
    {
        List<BuffZengfuInfo> buffList = new List<BuffZengfuInfo>();

        BuffZengfuInfo buffInfo = null;

        for (int i = 0; i < idInfoList.Count; i++)
        {
            t_player_tank_templete tempTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.
                Find(p => p.id == idInfoList[i].ID);

            int skillid = tempTank.skill_id;

            //如果装备坦克已是满级则用满级技能
            if (idInfoList[i].IsMaxLevel)
            {
                skillid = tempTank.skill2_id;
            }

            t_tank_skill_templete tempSkill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.
                Find(p => p.id == skillid);

            if (tempSkill != null)
            {
                string tempS = tempSkill.buff_id;

                string[] buffId = tempS.Split(',');

                for (int j = 0; j < buffId.Count(); j++)
                {
                    // Convert.ToInt32 runs for every template compared and throws on a non-numeric
                    // entry.
                    t_buff_templete tempBuff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.
                        Find(p => p.id == Convert.ToInt32(buffId[j]));

                    if (tempBuff != null)
                    {
                        buffInfo = new BuffZengfuInfo();

                        buffInfo.Buff_Type = (BuffPorperty)tempBuff.buff_type;

                        buffInfo.Buff_Value = tempBuff.buff_value;

                        buffInfo.Value_Type = tempBuff.value_type;

                        buffList.Add(buffInfo);
                    }
                }
            }
        }

        return buffList;
    }

    /// <summary>
    /// Rebuilds the strip from owned tanks (IsHave true) plus library tanks from groups the player
    /// owns none of, minus the viewed tank.
    /// </summary>
    private void updateBuffZengfu(TankInfo info)
    {
        // Owning 4 tanks with 30 tank templates shows "3/9": one is subtracted on each side, after
        // the template count is divided by 3.
        _lblZengfuNum.text = string.Format("{0}/{1}", info.HaveTankId.Count - 1,
            GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Length / 3 - 1);

        for (int i = 0; i < _gdZengfu.transform.childCount; i++)
        {
            GameObject.Destroy(_gdZengfu.GetChild(i).gameObject);
        }

        List<t_player_tank_templete> allList = GameSystem.Instance.PlayerInfo.GetTankLibraryShowList();

        Dictionary<t_player_tank_templete, bool> zengFuTank = new Dictionary<t_player_tank_templete, bool>();

        // Dictionary.Add throws on a repeated key, so each owned ID must map to a distinct
        // template.
        for (int i = 0; i < info.HaveTankId.Count; i++)
        {
            zengFuTank.Add(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id ==
               info.HaveTankId[i].ID), true);
        }

        // A library tank is added as not owned only when no key already present shares its
        // tank_group. As a result, owned groups are shown through the owned tank, and each unowned
        // group adds only its first library tank.
        for (int i = 0; i < allList.Count; i++)
        {
            bool isOwn = zengFuTank.Select(p => p.Key.GetTankBaseTemplate().tank_group).Contains(allList[i].GetTankBaseTemplate().tank_group) ? true : false;

            if (!isOwn)
            {
                zengFuTank.Add(allList[i], false);
            }
        }
        // The viewed tank is removed so it does not list itself.
        var m = zengFuTank.FirstOrDefault(p => p.Key.id == info.TankID);

        zengFuTank.Remove(m.Key);

        GameObject Zf_Tip = null;
        int index = 0;

        foreach (var tank in zengFuTank)
        {

            // Entries are created in dictionary enumeration order and numbered by index.
            // ZengfuInfoController receives that index along with the template and ownership.
            Zf_Tip = inistace(_gdZengfu.transform);

            ZengfuInfoController controllor = Zf_Tip.AddComponent<ZengfuInfoController>();

            controllor.TankTemplate = tank.Key;

            controllor.IsHave = tank.Value;

            if (tank.Value)
            {
                // For owned entries, IsMaxLevel copies the flag from the matching HaveTankId
                // entry, or false when none matches.
                controllor.IsMaxLevel = info.HaveTankId.Select(p => p.ID).Contains(tank.Key.id) ? info.HaveTankId.
                    Find(p => p.ID == tank.Key.id).IsMaxLevel : false;
            }
            controllor.Index = index;

            controllor.Init();
            index++;
        }


        // Lays out the new entries and scrolls back to the start.
        _gdZengfu.Reposition();
        _svZengfu.ResetPosition();

    }

    /// <summary>
    /// Looked up afresh on each access from _maxJunXianID; null when no rank template has that ID.
    /// </summary>
    private t_military_rank_templete _militaryTemplate
    {
        get
        {
            t_military_rank_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_military_rank_templete_List.
                Find(p => p.id == _maxJunXianID);

            return temp != null ? temp : null;
        }
    }

    /// <summary>
    /// Returns the bonus text for one stat: "+" and the rounded sum of rank, buff, tech and chip
    /// contributions. It returns an empty string when f is not positive or the sum is not positive.
    /// </summary>
    private string jiaCheng(BuffPorperty t, float f, TankInfo info, List<BuffZengfuInfo> buffList
        , List<ChipTrenchInfo> chipList)
    {


        float sum = 0; //总计

        float jzsx = 0; //军爵属性叠加

        float zfsx = 0; //增幅属性叠加

        float kjsx = 0; //科技道具叠加

        float chipsx = 0; //芯片属性叠加

        ChipProperty chipType = ChipProperty.None; //芯片类型

        if (f > 0)
        {

            switch (t)
            {

                // Military rank adds only to attack and life, as add_att_percent or add_hp_percent
                // in ten-thousandths. f 2000 with 500 gives 2000 * 0.05 = 100.
                case BuffPorperty.Attack:
                    if (_militaryTemplate != null)
                    {
                        jzsx = f * ((float)_militaryTemplate.add_att_percent / 10000);
                    }
                    zfsx = getBuffValue(BuffPorperty.Attack, f, buffList);
                    chipType = ChipProperty.Attack;
                    break;
                case BuffPorperty.LifeLimit:
                    if (_militaryTemplate != null)
                    {
                        jzsx = f * ((float)_militaryTemplate.add_hp_percent / 10000);
                    }
                    zfsx = getBuffValue(BuffPorperty.LifeLimit, f, buffList);
                    chipType = ChipProperty.Hp;
                    break;
                case BuffPorperty.Baoji:
                    zfsx = getBuffValue(BuffPorperty.Baoji, f, buffList);
                    chipType = ChipProperty.Baoji;
                    break;
                case BuffPorperty.SheCheng:
                    zfsx = getBuffValue(BuffPorperty.SheCheng, f, buffList);
                    chipType = ChipProperty.AttackDistance;
                    break;
                case BuffPorperty.Speed:
                    zfsx = getBuffValue(BuffPorperty.Speed, f, buffList);
                    chipType = ChipProperty.Speed;
                    break;
                // Fire rate is the only stat that also gets the equipped Accelerate tech bonus.
                case BuffPorperty.SheSu:
                    zfsx = getBuffValue(BuffPorperty.SheSu, f, buffList);
                    kjsx = getKejiValue(f, info);
                    chipType = ChipProperty.ReduceCommonSkillCD;
                    break;

            }
            // chipType is set only by the cases above, so here it is one of six values or None.
            // For speed, the chip value goes through the same scaling and one-decimal rounding as
            // the displayed speed.
            switch (chipType)
            {
                case ChipProperty.ReduceCommonSkillCD:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.ReduceZhuDongSkillCD:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.ZhuDongSkillAttack:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Speed:
                    chipsx = (float)Math.Round((double)(getChipValue(chipType, f, chipList) * 3.6f / 100 * 3), 1);
                    break;
                case ChipProperty.AddBuffTime:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Amor:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Attack:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Oil:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.AttackDistance:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Baoji:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Coins:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Exp:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Honor:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                case ChipProperty.Hp:
                    chipsx = getChipValue(chipType, f, chipList);
                    break;
                default:
                    break;
            }

            float kk = jzsx + zfsx + kjsx + chipsx;

            // The round trip through "#0.00" trims the sum to two decimals.
            kk = float.Parse(kk.ToString("#0.00"));

            // A sum with a nonzero hundredths digit is pushed up to the next tenth: 12.34 becomes
            // (int)(123.4 + 1) / 10 = 12.4.
            if ((kk * 10) != (int)(kk * 10))
            {
                kk = ((int)(kk * 10 * 1 + 1)) / 10f * 1.0f;
            }
            sum = kk;
        }

        // Zero and negative sums produce no text, so the bonus label appears blank.
        return sum > 0 ? "+" + sum : string.Empty;
    }
    /// <summary>
    /// 获取增幅属性值
    /// </summary>
    /// <param name="type">Buff类型</param>
    /// <param name="f">装备属性数值</param>
    /// <param name="buffList">装备坦克技能集合</param>
    /// <returns>增幅值</returns>
    private float getBuffValue(BuffPorperty type, float f, List<BuffZengfuInfo> buffList)
    {
        float buff = 0;

        // Sums every buff of the requested type. Value_Type 1 adds Buff_Value as is; any other
        // value treats it as ten-thousandths of f, so 300 on f 1000 adds 30.
        List<BuffZengfuInfo> temp = buffList.Where(p => p.Buff_Type == type).ToList();

        for (int i = 0; i < temp.Count; i++)
        {
            buff += temp[i].Value_Type == 1 ? temp[i].Buff_Value : f * temp[i].Buff_Value / 10000;
        }

        return buff;
    }
    /// <summary>
    /// 获取科技道具值
    /// </summary>
    /// <param name="f">装备属性数值</param>
    /// <param name="info">Tank信息</param>
    /// <returns>加成值</returns>
    private float getKejiValue(float f, TankInfo info)
    {
        float kjsx = 0;

        // Only the Accelerate tech item counts, and only its equipped entry. Its skin template's
        // skin_skill names the buff, and each missing link yields 0.
        TechDataItem item = info.TankDataItem.Find(p => p.TechItemType == TechItemType.Accelerate);

        if (item != null)
        {
            TechItemEquipInfo zhuangbeiTech = item.TechItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped);

            if (zhuangbeiTech != null)
            {
                t_skin_templete techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(
                    p => p.id == zhuangbeiTech.TechID);

                if (techTemplate != null)
                {
                    t_buff_templete buff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(
                        p => p.id == techTemplate.skin_skill);

                    if (buff != null)
                    {
                        // Uses the same flat-or-ten-thousandths rule as getBuffValue.
                        kjsx = buff.value_type == 1 ? buff.buff_value : f * buff.buff_value / 10000;
                    }
                }
            }
        }

        return kjsx;
    }
    /// <summary>
    /// 获取芯片值
    /// </summary>
    /// <param name="type">芯片枚举类型</param>
    /// <param name="chip">裝備屬性數值</param>
    /// <param name="chipsList">坦克拥有芯片信息</param>
    /// <returns></returns>
    private float getChipValue(ChipProperty type, float chip, List<ChipTrenchInfo> chipsList)
    {
        float sum = 0;

        // Slots whose ChipId is -1 are empty and skipped.
        for (int i = 0; i < chipsList.Count; i++)
        {
            if (chipsList == null || chipsList[i].ChipId == -1)
            {
                continue;
            }

            t_chip_templete tempChip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List
                .Find(p => p.id == chipsList[i].ChipId);

            // addition_property is "type:valueType:value". When type matches, valueType 1 gives
            // the value flat, and anything else gives value / 10000 * chip; value 500 on chip 200
            // gives 10.
            string str = tempChip.addition_property;

            string[] tempArry = str.Split(':');

            if (int.Parse(tempArry[0]) == (int)type)
            {
                if (int.Parse(tempArry[1]) == 1)
                {
                    // sum is assigned rather than added, so when several chips match, the last one
                    // in list order decides the result.
                    sum = float.Parse(tempArry[2]);
                }
                else
                {
                    sum = float.Parse(tempArry[2]) / 10000 * chip;
                }
            }
        }

        return sum;
    }

    /// <summary>
    /// 初始化芯片信息
    /// </summary>
    /// <param name="tankinfo">当前坦克信息</param>
    private void InitTankChipInfo(TankInfo tankinfo)
    {
        // Slot i of the chip grid gets HaveChipInfo[i], so the list needs at least as many entries
        // as the grid has children.
        List<ChipTrenchInfo> tempChipList = tankinfo.HaveChipInfo;

        // 解锁数量
        int unLockCount = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetFrameOpenCountByLevel(tankinfo.PlayerLevel);

        // unLockCount comes from the viewed player's level, and every slot controller receives it
        // as unlockIndex.
        for (int i = 0, imax = _gdTankChipsGrids.GetChildList().size; i < imax; i++)
        {
            Transform chip = _gdTankChipsGrids.GetChild(i);

            ChipItemController chipController = chip.gameObject.GetComponent<ChipItemController>();

            // Controllers are reused across refreshes and added on first use.
            if (chipController == null)
            {
                chipController = chip.gameObject.AddComponent<ChipItemController>();
            }

            chipController.itemData = tempChipList[i];

            chipController.curChipIndex = i;

            chipController.unlockIndex = unLockCount;

            chipController.InitData();

            chipController.UpdateUI();
        }
    }


    private void updateTankTechInfo(TankInfo tankInfo)
    {
        // Resets every tech slot to the locked look before applying the tank's items; slots with
        // no matching item stay locked.
        for (int i = 0; i < _gridTankTech.transform.childCount; i++)
        {
            Transform itemDevice = _gridTankTech.GetChild(i);

            itemDevice.Find("SpriteLock").gameObject.SetActive(true);

            itemDevice.Find("SpriteTechnical").gameObject.SetActive(false);

            itemDevice.Find("AddIcon").gameObject.SetActive(false);

            itemDevice.Find("LabelLevel").gameObject.SetActive(false);
        }

        for (int i = 0; i < tankInfo.TankDataItem.Count; i++)
        {
            TechDataItem tankDataItem = tankInfo.TankDataItem[i];

            // An item's slot is the order_num of the first skin template whose skin_type equals
            // the item type, and it is 1-based: order_num 1 maps to child 0.
            int index = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == (int)
                tankDataItem.TechItemType).order_num;

            Transform itemDevice = _gridTankTech.GetChild(index - 1);

            TechItemEquipInfo techEquippedItem = tankDataItem.TechItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped);

            // With an equipped entry, the slot shows its thumbnail and "LV" level and gets a
            // TechInfoControllor for its details. Without one, it shows the add icon and loses any
            // existing controller.
            if (techEquippedItem != null)
            {
                itemDevice.Find("SpriteLock").gameObject.SetActive(false);

                itemDevice.Find("AddIcon").gameObject.SetActive(false);

                itemDevice.Find("SpriteTechnical").gameObject.SetActive(true);

                t_skin_templete skinTemp = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.
                    Find(p => p.id == techEquippedItem.TechID);

                itemDevice.Find("SpriteTechnical").GetComponent<UISprite>().spriteName = skinTemp.thumbnail_res_id;

                itemDevice.Find("LabelLevel").gameObject.SetActive(true);

                itemDevice.Find("LabelLevel").GetComponent<UILabel>().text = string.Format("LV{0}", skinTemp.skin_level);

                TechInfoControllor controllor = itemDevice.gameObject.GetComponent<TechInfoControllor>();

                if (controllor == null)
                {
                    controllor = itemDevice.gameObject.AddComponent<TechInfoControllor>();

                    controllor.skinInfoTemp = skinTemp;

                    controllor.InitData();
                }
                else
                {

                    controllor.skinInfoTemp = skinTemp;

                    controllor.InitData();

                }

            }
            else
            {
                TechInfoControllor controllor = itemDevice.gameObject.GetComponent<TechInfoControllor>();

                if (controllor != null)
                {
                    // DestroyImmediate removes the component at once, so GetComponent on the next
                    // refresh no longer finds it.
                    DestroyImmediate(controllor);
                }
                itemDevice.Find("SpriteLock").gameObject.SetActive(false);

                itemDevice.Find("SpriteTechnical").gameObject.SetActive(false);

                itemDevice.Find("AddIcon").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 获取当前坦克的配件级数
    /// </summary>
    /// <param name="tankID"></param>
    /// <returns></returns>
    private int getCurTankPartlevels(int tankID)
    {
        // Sums PartTemplate.level over the tank's installed parts, so levels 5, 7 and 8 give 20;
        // an empty list gives 0.
        int tankLevel = 0;

        List<TankPartModel> tempList = GameSystem.Instance.PlayerInfo.TankPartList[tankID];

        foreach (TankPartModel item in tempList)
        {
            tankLevel += item.PartTemplate.level;
        }

        return tankLevel;
    }

    #endregion
    #region 计时器 

    /// <summary>
    /// Runs every frame so the share button re-enables as soon as server time passes the cooldown.
    /// </summary>
    private void Update()
    {
        CheckShowTankButtomState();
    }

    #endregion

    #region 获取提示栏的属性值

    /// <summary>
    /// 通过坦克ID获取列表
    /// </summary>
    /// <param name="tankID"></param>
    /// <returns></returns>
    private List<float> getTankPropList(int tankID)
    {
        // p_prop is a comma list whose first six fields are each divided by 100, so "150" becomes
        // 1.5, in the order of the six locals. Fewer than six fields make the indexing throw, and
        // extra fields are ignored.
        string tempS = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.
            Find(p => p.id == tankID).p_prop;

        string[] strList = tempS.Split(',');

        float changgui = float.Parse(strList[0]) / 100;

        float didazhanbu = float.Parse(strList[1]) / 100;

        float nuqilei = float.Parse(strList[2]) / 100;

        float choushouhulun = float.Parse(strList[3]) / 100;

        float zhujiaolei = float.Parse(strList[4]) / 100;

        float pochequan = float.Parse(strList[5]) / 100;

        List<float> tempList = new List<float>();

        tempList.Add(changgui);
        tempList.Add(didazhanbu);
        tempList.Add(nuqilei);
        tempList.Add(choushouhulun);
        tempList.Add(zhujiaolei);
        tempList.Add(pochequan);

        return tempList;

    }

    #endregion

    #region 实例化加成预制件

    /// <summary>
    /// Instantiates the "Buff_Zengfu" prefab from the grid's game parameters under tf. Its local
    /// position, rotation and scale are reset so the grid layout alone controls placement.
    /// </summary>
    private GameObject inistace(Transform tf)
    {
        var temp = _gdZengfu.GetGameParam("Buff_Zengfu");

        GameObject Zf_Tip = Instantiate(temp) as GameObject;

        Zf_Tip.transform.parent = tf;

        Zf_Tip.transform.localPosition = Vector3.zero;
        Zf_Tip.transform.localRotation = Quaternion.identity;
        Zf_Tip.transform.localScale = Vector3.one;

        return Zf_Tip;
    }

    #endregion
    #region private
    /// <summary>
    /// 增幅属性（buffer）类型定义
    /// </summary>
    private class BuffZengfuInfo
    {
        /// <summary>
        /// Holds one buff from getBuffZengfu; getBuffValue filters by Buff_Type and applies
        /// Buff_Value according to Value_Type.
        /// </summary>
        public BuffZengfuInfo() { }

        /// <summary>
        /// 增幅种类
        /// </summary>
        public BuffPorperty Buff_Type { get; set; }

        /// <summary>
        /// 数值类型（0为比例，1为固定值）
        /// </summary>
        public int Value_Type { get; set; }

        /// <summary>
        /// 增幅值
        /// </summary>
        public int Buff_Value { get; set; }

    }
    #endregion
}
