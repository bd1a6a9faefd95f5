/*
 * Runs the lobby window for upgrading the parts of the currently equipped tank. It builds a
 * scrollable list of the tank's parts and tracks which one is selected. For that part it fills a
 * detail panel, the action buttons and a seven-row attribute comparison. OnInitMenu wires the
 * buttons and the scroll-centering callback. OnNavigatedTo rebuilds the list and, once the grid
 * has repositioned, selects and centers a default part; OnNavigatedFrom restores the camera and
 * clears the selection. A selection flows through onTankPartClick into
 * updateSelectedTankPartUIInfo, which chooses the button state from the part's state and redraws
 * both comparison panels, while click handlers send network requests behind a loading indicator
 * that the OnReceive methods close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using Net.Model;

/// <summary>
/// The lifecycle overrides below chain to LobbyMenuBase. OnInitMenu calls the base last, after all
/// wiring is done. OnNavigatedTo calls the base before focusing the camera and building the list.
/// OnNavigatedFrom calls the base first and then undoes this menu's camera and listener state.
/// </summary>
public class TankPartMenuController : LobbyMenuBase
{
    //新手教程
    public Action BeginGuideOnOpenTankPartWindow; //教程: 零件升级(打开零件系统)
    /// <summary>
    /// Each guide hook is one-shot. The code that fires it calls Execute and then sets the field
    /// back to null, so a guide step has to be assigned again before it can trigger a second time.
    /// </summary>
    public Action BeginGuideQuickUpgrade; //教程: 加速零件升级(点击零件升级)
    public Action BeginGuideOnTankPartEquipped; //教程: 零件升级完成(升级按钮变成领取按钮)
    public Action EndGuideOnTankPartWindowGoBack; //教程: 关闭零件系统按钮
    #region 属性
    #region 六个属性UI控件

    /// <summary>
    /// Cached widgets for the seven rows under TankAttributes/Table. Each field stays null until
    /// its property below resolves it by path for the first time, and is reused after that.
    /// </summary>
    private UISlider _sliHpUp;
    private UISlider _sliHpDown;
    private UISlider _sliGJUp;
    private UILabel _HpValue;
    private UILabel _HpChangeValue;
    private UILabel _gJValue;
    private UILabel _gJChangeValue;
    private UISlider _sliGJDown;
    private UISlider _sliSCUp;
    private UILabel _sCUpValue;
    private UILabel _sCChangeValue;
    private UISlider _sliSCDown;
    private UISlider _sliHJUp;
    private UILabel _hJUpValue;
    private UILabel _hJChangeValue;
    private UISlider _sliHJDown;
    private UISlider _sliYDUp;
    private UILabel _yDUpValue;
    private UILabel _yDChangeValue;
    private UISlider _sliYDDown;
    private UISlider _sliBJUp;
    private UILabel _bJUpValue;
    private UILabel _bJChangeValue;
    private UISlider _sliBJDown;
    private UISlider _sliSSUp;
    private UILabel _sSUpValue;
    private UILabel _sSChangeValue;
    private UISlider _sliSSDown;
    #endregion

    #region zhuan
    #region 转正按钮
    /// <summary>
    /// Holds the Fg child of TankZhuangbei/BTNZhuangbei. setButtonActive shows and hides the parent
    /// of this object, not the object itself.
    /// </summary>
    private UIButton _btnZhuangBei;
    /// <summary>
    /// Every accessor in these regions uses the same lazy pattern: find the child by a fixed path
    /// on first use, then return the cached component. If a child is renamed or moved, Find returns
    /// null and the GetComponent call on it throws, so the paths must match the prefab hierarchy.
    /// In each row, SetPropertyContrast puts the smaller of the current and next values on the Up
    /// slider and the larger one on the Down slider.
    /// </summary>
    public UISlider SliHpUp
    {
        get
        {
            if (_sliHpUp == null)
            {
                _sliHpUp = transform.Find("TankAttributes/Table/Hp/SliderUp").GetComponent<UISlider>();

            }
            return _sliHpUp;
        }
    }

    public UISlider SliHpDown
    {
        get
        {
            if (_sliHpDown == null)
            {
                _sliHpDown = transform.Find("TankAttributes/Table/Hp/SliderDown").GetComponent<UISlider>();

            }
            return _sliHpDown;
        }
    }

    public UISlider SliGJUp
    {
        get
        {
            if (_sliGJUp == null)
            {
                _sliGJUp = transform.Find("TankAttributes/Table/Gongji/SliderUp").GetComponent<UISlider>();

            }
            return _sliGJUp;
        }
    }

    /// <summary>
    /// The Hp row's value label. Only the branch with a next level writes it; HpChangeValue next to
    /// it is hidden on every redraw.
    /// </summary>
    public UILabel HpValue
    {
        get
        {
            if (_HpValue == null)
            {
                _HpValue = transform.Find("TankAttributes/Table/Hp/LabelValue").GetComponent<UILabel>();

            }
            return _HpValue;
        }
    }

    public UILabel HpChangeValue
    {
        get
        {
            if (_HpChangeValue == null)
            {
                _HpChangeValue = transform.Find("TankAttributes/Table/Hp/LabelChangeValue").GetComponent<UILabel>();

            }
            return _HpChangeValue;
        }
    }

    public UILabel GJValue
    {
        get
        {
            if (_gJValue == null)
            {
                _gJValue = transform.Find("TankAttributes/Table/Gongji/LabelValue").GetComponent<UILabel>();

            }
            return _gJValue;
        }
    }

    public UILabel GJChangeValue
    {
        get
        {
            if (_gJChangeValue == null)
            {
                // FindChild resolves the path the same way Find does on the other accessors, so
                // the mix of the two calls does not change which object is found.
                _gJChangeValue = transform.FindChild("TankAttributes/Table/Gongji/LabelChangeValue").GetComponent<UILabel>();

            }
            return _gJChangeValue;
        }
    }

    public UISlider SliGJDown
    {
        get
        {
            if (_sliGJDown == null)
            {
                _sliGJDown = transform.Find("TankAttributes/Table/Gongji/SliderDown").GetComponent<UISlider>();

            }
            return _sliGJDown;
        }
    }

    public UISlider SliSCUp
    {
        get
        {
            if (_sliSCUp == null)
            {
                _sliSCUp = transform.Find("TankAttributes/Table/MaxShecheng/SliderUp").GetComponent<UISlider>();

            }
            return _sliSCUp;
        }
    }

    public UILabel SCUpValue
    {
        get
        {
            if (_sCUpValue == null)
            {
                _sCUpValue = transform.Find("TankAttributes/Table/MaxShecheng/LabelValue").GetComponent<UILabel>();

            }
            return _sCUpValue;
        }
    }

    public UILabel SCChangeValue
    {
        get
        {
            if (_sCChangeValue == null)
            {
                _sCChangeValue = transform.Find("TankAttributes/Table/MaxShecheng/LabelChangeValue").GetComponent<UILabel>();

            }
            return _sCChangeValue;
        }
    }

    public UISlider SliSCDown
    {
        get
        {
            if (_sliSCDown == null)
            {
                _sliSCDown = transform.Find("TankAttributes/Table/MaxShecheng/SliderDown").GetComponent<UISlider>();

            }
            return _sliSCDown;
        }
    }

    public UISlider SliHJUp
    {
        get
        {
            if (_sliHJUp == null)
            {
                _sliHJUp = transform.Find("TankAttributes/Table/Hujia/SliderUp").GetComponent<UISlider>();

            }
            return _sliHJUp;
        }
    }

    public UILabel HJUpValue
    {
        get
        {
            if (_hJUpValue == null)
            {
                _hJUpValue = transform.Find("TankAttributes/Table/Hujia/LabelValue").GetComponent<UILabel>();

            }
            return _hJUpValue;
        }
    }

    public UILabel HJChangeValue
    {
        get
        {
            if (_hJChangeValue == null)
            {
                _hJChangeValue = transform.Find("TankAttributes/Table/Hujia/LabelChangeValue").GetComponent<UILabel>();

            }
            return _hJChangeValue;
        }
    }

    public UISlider SliHJDown
    {
        get
        {
            if (_sliHJDown == null)
            {
                _sliHJDown = transform.Find("TankAttributes/Table/Hujia/SliderDown").GetComponent<UISlider>();

            }
            return _sliHJDown;
        }
    }

    public UISlider SliYDUp
    {
        get
        {
            if (_sliYDUp == null)
            {
                _sliYDUp = transform.Find("TankAttributes/Table/MoveSpeed/SliderUp").GetComponent<UISlider>();

            }
            return _sliYDUp;
        }
    }

    public UILabel YDUpValue
    {
        get
        {
            if (_yDUpValue == null)
            {
                _yDUpValue = transform.Find("TankAttributes/Table/MoveSpeed/LabelValue").GetComponent<UILabel>();

            }
            return _yDUpValue;
        }
    }

    public UILabel YDChangeValue
    {
        get
        {
            if (_yDChangeValue == null)
            {
                _yDChangeValue = transform.Find("TankAttributes/Table/MoveSpeed/LabelChangeValue").GetComponent<UILabel>();

            }
            return _yDChangeValue;
        }
    }

    public UISlider SliYDDown
    {
        get
        {
            if (_sliYDDown == null)
            {
                _sliYDDown = transform.Find("TankAttributes/Table/MoveSpeed/SliderDown").GetComponent<UISlider>();

            }
            return _sliYDDown;
        }
    }

    public UISlider SliBJUp
    {
        get
        {
            if (_sliBJUp == null)
            {
                _sliBJUp = transform.Find("TankAttributes/Table/Baoji/SliderUp").GetComponent<UISlider>();

            }
            return _sliBJUp;
        }
    }

    public UILabel BJUpValue
    {
        get
        {
            if (_bJUpValue == null)
            {
                _bJUpValue = transform.Find("TankAttributes/Table/Baoji/LabelValue").GetComponent<UILabel>();

            }
            return _bJUpValue;
        }
    }

    public UILabel BJChangeValue
    {
        get
        {
            if (_bJChangeValue == null)
            {
                _bJChangeValue = transform.Find("TankAttributes/Table/Baoji/LabelChangeValue").GetComponent<UILabel>();

            }
            return _bJChangeValue;
        }
    }

    public UISlider SliBJDown
    {
        get
        {
            if (_sliBJDown == null)
            {
                _sliBJDown = transform.Find("TankAttributes/Table/Baoji/SliderDown").GetComponent<UISlider>();

            }
            return _sliBJDown;
        }
    }

    public UISlider SliSSUp
    {
        get
        {
            if (_sliSSUp == null)
            {
                _sliSSUp = transform.Find("TankAttributes/Table/ShootingSpeed/SliderUp").GetComponent<UISlider>();

            }
            return _sliSSUp;
        }
    }

    public UILabel SSUpValue
    {
        get
        {
            if (_sSUpValue == null)
            {
                _sSUpValue = transform.Find("TankAttributes/Table/ShootingSpeed/LabelValue").GetComponent<UILabel>();

            }
            return _sSUpValue;
        }
    }

    public UILabel SSChangeValue
    {
        get
        {
            if (_sSChangeValue == null)
            {
                _sSChangeValue = transform.Find("TankAttributes/Table/ShootingSpeed/LabelChangeValue").GetComponent<UILabel>();

            }
            return _sSChangeValue;
        }
    }

    public UISlider SliSSDown
    {
        get
        {
            if (_sliSSDown == null)
            {
                _sliSSDown = transform.Find("TankAttributes/Table/ShootingSpeed/SliderDown").GetComponent<UISlider>();

            }
            return _sliSSDown;
        }
    }


    public UIButton BtnZhuangBei
    {
        get
        {
            if (_btnZhuangBei == null)
            {
                // The path ends at the Fg child because that object carries the UIButton. The
                // button's visible container is its parent.
                _btnZhuangBei = transform.Find("TankZhuangbei/BTNZhuangbei/Fg").GetComponent<UIButton>();
            }
            return _btnZhuangBei;
        }
    }

    #endregion
    #endregion

    #region gou

    /// <summary>
    /// Widgets for the action area under TankZhuangbei. setButtonActive switches them so that one
    /// of five states is shown at a time: buy, countdown, receive, locked or max.
    /// </summary>
    private UISprite _btnUnlock;
    private UIButton _btnGouMai;
    private UIButton _btnUpgrading;
    private UILabel _lblPrice;
    private UISprite _spriteMoney;
    private UIProgressBar _pbProgress;
    private UILabel _lblRemainingTime;
    private UILabel _lblUpgradingPrice;
    private UILabel _lblUnlockLevel;


    /// <summary>
    /// A UISprite, not a button. It is shown in the locked state, with LblUnlockLevel giving the
    /// required player level.
    /// </summary>
    public UISprite BtnUnlock
    {
        get
        {
            if (_btnUnlock == null)
            {
                _btnUnlock = transform.Find("TankZhuangbei/BTNUnlockTank").GetComponent<UISprite>();
            }
            return _btnUnlock;
        }
    }

    public UIButton BtnGouMai
    {
        get
        {
            if (_btnGouMai == null)
            {
                _btnGouMai = transform.Find("TankZhuangbei/BTNZhuangbeiBuy").GetComponent<UIButton>();
            }
            return _btnGouMai;
        }
    }

    public UIButton BtnUpgrading
    {
        get
        {
            if (_btnUpgrading == null)
            {
                _btnUpgrading = transform.Find("TankZhuangbei/BtnUpgrading").GetComponent<UIButton>();
            }
            return _btnUpgrading;
        }
    }

    public UILabel LblPrice
    {
        get
        {
            if (_lblPrice == null)
            {
                _lblPrice = transform.Find("TankZhuangbei/BTNZhuangbeiBuy/LabelMoney").GetComponent<UILabel>();
            }
            return _lblPrice;
        }
    }

    public UISprite SpriteMoney
    {
        get
        {
            if (_spriteMoney == null)
            {
                _spriteMoney = transform.Find("TankZhuangbei/BTNZhuangbeiBuy/Icon").GetComponent<UISprite>();
            }
            return _spriteMoney;
        }
    }

    /// <summary>
    /// Fill of the countdown button. The countdown coroutine sets it to the fraction of the upgrade
    /// time already elapsed.
    /// </summary>
    public UIProgressBar PBProgress
    {
        get
        {
            if (_pbProgress == null)
            {
                _pbProgress = transform.Find("TankZhuangbei/BtnUpgrading/ProgressBar").GetComponent<UIProgressBar>();
            }
            return _pbProgress;
        }
    }

    /// <summary>
    /// Remaining-time text on the countdown button. setButtonActive makes it visible only in the
    /// countdown state.
    /// </summary>
    public UILabel LblRemainingTime
    {
        get
        {
            if (_lblRemainingTime == null)
            {
                _lblRemainingTime = transform.Find("TankZhuangbei/BtnUpgrading/LabelCountdown").GetComponent<UILabel>();
            }
            return _lblRemainingTime;
        }
    }

    /// <summary>
    /// Diamond price for finishing the running upgrade at once. It is rewritten on every countdown
    /// tick because the price is derived from the part's EndTime.
    /// </summary>
    public UILabel LblUpgradingPrice
    {
        get
        {
            if (_lblUpgradingPrice == null)
            {
                _lblUpgradingPrice = transform.Find("TankZhuangbei/BtnUpgrading/LabelMoney").GetComponent<UILabel>();
            }
            return _lblUpgradingPrice;
        }
    }


    public UILabel LblUnlockLevel
    {
        get
        {
            if (_lblUnlockLevel == null)
            {
                _lblUnlockLevel = transform.Find("TankZhuangbei/BTNUnlockTank/LabelLevel").GetComponent<UILabel>();
            }
            return _lblUnlockLevel;
        }
    }

    /// <summary>
    /// Widgets for the tank name, the part list and the TankInfo detail panel. The TankInfo panel
    /// has a primary Attribute block and a second Attribute2 block.
    /// </summary>
    private UILabel _lblTankName;
    private UISprite _btnMax;
    private UIGrid _gridTankPart;
    private UILabel _lblPartName;
    private UILabel _lblPartDescription;
    private UILabel _lblPartLevel;
    private UIProgressBar _progressBarPartLevel;
    private UILabel _lblChangeValue;
    private UILabel _lblCurValue;
    private UISlider _sliderDown;
    private UISlider _sliderUp;
    private UISprite _spriteArrow;
    private UILabel _lblTankPartName;
    private Transform _tansTankInfoAttribute;
    private Transform _tansTankInfoAttribute2;
    private UILabel _lblAttribute2Name;
    private UILabel _lblAttribute2CurValue;
    private UILabel _lblAttribute2ChangeValue;
    private UISprite _attribute2SpriteArrow;
    private UISlider _attribut2eSliderDown;
    private UISlider _attribute2sliderUp;
    private UIButton _btnUpgrade;
    private Transform _tankUpgradeTip;

    public UILabel LblTankName
    {
        get
        {
            if (_lblTankName == null)
            {
                _lblTankName = transform.Find("TankName/LabelTankName").GetComponent<UILabel>();
            }
            return _lblTankName;
        }
    }

    /// <summary>
    /// Shown only when the selected part has reached the maximum level that its type allows for the
    /// current tank.
    /// </summary>
    public UISprite BtnMax
    {
        get
        {
            if (_btnMax == null)
            {
                _btnMax = transform.Find("TankZhuangbei/BTNMax").GetComponent<UISprite>();
            }
            return _btnMax;
        }
    }

    /// <summary>
    /// This path is also where OnInitMenu looks up the UICenterOnChild. The grid's parent holds the
    /// UIScrollView that updateTankPartList resets after a rebuild.
    /// </summary>
    public UIGrid GridTankPart
    {
        get
        {
            if (_gridTankPart == null)
            {
                _gridTankPart = transform.Find("LeftScrollviewContainer/LeftScrollview/grid").GetComponent<UIGrid>();
            }
            return _gridTankPart;
        }
    }

    public UILabel LblPartName
    {
        get
        {
            if (_lblPartName == null)
            {
                _lblPartName = transform.Find("TankInfo/LabelName").GetComponent<UILabel>();
            }
            return _lblPartName;
        }
    }

    public UILabel LblPartDescription
    {
        get
        {
            if (_lblPartDescription == null)
            {
                _lblPartDescription = transform.Find("TankInfo/LabelDescription").GetComponent<UILabel>();
            }
            return _lblPartDescription;
        }
    }

    public UILabel LblPartLevel
    {
        get
        {
            if (_lblPartLevel == null)
            {
                _lblPartLevel = transform.Find("TankInfo/Level/ProgressBar/LabelLevel").GetComponent<UILabel>();
            }
            return _lblPartLevel;
        }
    }

    /// <summary>
    /// Value is the selected part's level divided by its maximum level, set in
    /// updateSelectedTankPartUIInfo.
    /// </summary>
    public UIProgressBar ProgressBarPartLevel
    {
        get
        {
            if (_progressBarPartLevel == null)
            {
                _progressBarPartLevel = transform.Find("TankInfo/Level/ProgressBar").GetComponent<UIProgressBar>();
            }
            return _progressBarPartLevel;
        }
    }

    public UILabel LblChangeValue
    {
        get
        {
            if (_lblChangeValue == null)
            {
                _lblChangeValue = transform.FindChild("TankInfo/Attribute/LabelChangeValue").GetComponent<UILabel>();

            }

            return _lblChangeValue;
        }
    }

    public UILabel LblCurValue
    {
        get
        {
            if (_lblCurValue == null)
            {
                _lblCurValue = transform.FindChild("TankInfo/Attribute/LabelValue").GetComponent<UILabel>();

            }

            return _lblCurValue;
        }
    }

    public UISlider SliderDown
    {
        get
        {
            if (_sliderDown == null)
            {
                _sliderDown = transform.FindChild("TankInfo/Attribute/SliderDown").GetComponent<UISlider>();

            }

            return _sliderDown;
        }
    }

    public UISlider SliderUp
    {
        get
        {
            if (_sliderUp == null)
            {
                _sliderUp = transform.FindChild("TankInfo/Attribute/SliderUp").GetComponent<UISlider>();

            }

            return _sliderUp;
        }
    }

    public UISprite SpriteArrow
    {
        get
        {
            if (_spriteArrow == null)
            {
                _spriteArrow = transform.FindChild("TankInfo/Attribute/SpriteArrow").GetComponent<UISprite>();

            }

            return _spriteArrow;
        }
    }

    public UILabel LblTankPartName
    {
        get
        {
            if (_lblTankPartName == null)
            {
                _lblTankPartName = transform.FindChild("TankInfo/Attribute/LableName").GetComponent<UILabel>();

            }

            return _lblTankPartName;
        }
    }

    /// <summary>
    /// Primary comparison block for the selected part's main stat. setAttributeContrast fills it,
    /// and updateSelectedTankPartUIInfo re-toggles it one frame later.
    /// </summary>
    public Transform TansTankInfoAttribute
    {
        get
        {
            if (_tansTankInfoAttribute == null)
            {
                _tansTankInfoAttribute = this.transform.FindChild("TankInfo/Attribute");

            }

            return _tansTankInfoAttribute;
        }
    }

    /// <summary>
    /// Second comparison block. setAttributeContrast leaves it active only for the aim part type,
    /// where it shows the range stat.
    /// </summary>
    public Transform TansTankInfoAttribute2
    {
        get
        {
            if (_tansTankInfoAttribute2 == null)
            {
                _tansTankInfoAttribute2 = this.transform.FindChild("TankInfo/Attribute2");

            }

            return _tansTankInfoAttribute2;
        }
    }

    public UILabel LblAttribute2Name
    {
        get
        {
            if (_lblAttribute2Name == null)
            {
                // Unlike its neighbours, this accessor looks up the label relative to
                // TansTankInfoAttribute2, so using it also resolves and caches that transform.
                _lblAttribute2Name = TansTankInfoAttribute2.Find("LableName").GetComponent<UILabel>();

            }

            return _lblAttribute2Name;
        }
    }

    public UILabel LblAttribute2CurValue
    {
        get
        {
            if (_lblAttribute2CurValue == null)
            {
                _lblAttribute2CurValue = transform.FindChild("TankInfo/Attribute2/LabelValue").GetComponent<UILabel>();

            }

            return _lblAttribute2CurValue;
        }
    }

    public UILabel LblAttribute2ChangeValue
    {
        get
        {
            if (_lblAttribute2ChangeValue == null)
            {
                _lblAttribute2ChangeValue = transform.FindChild("TankInfo/Attribute2/LabelChangeValue").GetComponent<UILabel>();

            }

            return _lblAttribute2ChangeValue;
        }
    }

    public UISprite Attribute2SpriteArrow
    {
        get
        {
            if (_attribute2SpriteArrow == null)
            {
                _attribute2SpriteArrow = transform.FindChild("TankInfo/Attribute2/SpriteArrow").GetComponent<UISprite>();

            }

            return _attribute2SpriteArrow;
        }
    }

    public UISlider Attribute2SliderDown
    {
        get
        {
            if (_attribut2eSliderDown == null)
            {
                _attribut2eSliderDown = transform.FindChild("TankInfo/Attribute2/SliderDown").GetComponent<UISlider>();

            }

            return _attribut2eSliderDown;
        }
    }

    public UISlider Attribute2SliderUp
    {
        get
        {
            if (_attribute2sliderUp == null)
            {
                _attribute2sliderUp = transform.FindChild("TankInfo/Attribute2/SliderUp").GetComponent<UISlider>();
            }

            return _attribute2sliderUp;
        }
    }

    public UIButton BtnUpgrade
    {
        get
        {
            if (_btnUpgrade == null)
            {
                _btnUpgrade = transform.Find("BtnUpgrade").GetComponent<UIButton>();
            }
            return _btnUpgrade;
        }
    }

    /// <summary>
    /// Red marker on the tank upgrade button. UpdateTankUpgradeTip shows it when PlayerInfo reports
    /// that the equipped tank can be upgraded.
    /// </summary>
    public Transform TankUpgradeTip
    {
        get
        {
            if (_tankUpgradeTip == null)
            {
                _tankUpgradeTip = transform.Find("BtnUpgrade/RedSprite");
            }
            return _tankUpgradeTip;
        }
    }
    #endregion


    /// <summary>
    /// Created on first access and rebuilt by updateTankPartList. Its order matches the order of
    /// the items in the grid, because both are filled in the same loop.
    /// </summary>
    public List<TankPartItemInfo> TankPartInfoList
    {
        get
        {
            if (_tankPartInfoList == null)
            {
                _tankPartInfoList = new List<TankPartItemInfo>();
            }
            return _tankPartInfoList;
        }
    }

    /// <summary>
    /// 默认中心位置.
    /// </summary>
    public Transform TransDefaultConterOnPos
    {
        // Chooses the transform that the scroll list centers on.
        get
        {
            // An existing selection wins, so a redraw keeps the player's current part centered.
            if (SelectedTankPart != null)
            {
                _transDefaultConterOnPos = SelectedTankPart.transform;
                return _transDefaultConterOnPos;
            }

            // Without a selection, the first item is the fallback. This indexing requires the list
            // to hold at least one item.
            _transDefaultConterOnPos = TankPartInfoList[0].transform;
			// Prefers the first part in list order that is ready to be received. For example, with
			// parts in states EnableUpdate, EnableReceived, Updating, the second item is chosen.
			for (int i = 0; i < TankPartInfoList.Count; i++) 
			{
				var partItem = TankPartInfoList[i];
				if(partItem.PartModel.PartState == TankPartStateType.EnableReceived)
				{
					_transDefaultConterOnPos = partItem.transform;
					return _transDefaultConterOnPos;
				}
			}
 
            return _transDefaultConterOnPos;
        }
    }

    /// <summary>
    /// A plain stored reference. setSelectedTankPartPos sets it and OnNavigatedFrom clears it, so
    /// each time the window is entered it starts with no selection.
    /// </summary>
    public TankPartItemInfo SelectedTankPart
    {
        get
        {
            return _selectedTankPart;
        }
        set
        {
            _selectedTankPart = value;
        }
    }
    #endregion

	#region 私有变量
	/// <summary>
	/// Backing list for TankPartInfoList, kept in grid order.
	/// </summary>
	List<TankPartItemInfo> _tankPartInfoList;

	/// <summary>
	/// Last result of TransDefaultConterOnPos, recomputed on every read.
	/// </summary>
	Transform _transDefaultConterOnPos;

	TankPartItemInfo _selectedTankPart;

	/// <summary>
	/// Centering helper on the part grid. Its onFinished callback is onCenter.
	/// </summary>
	UICenterOnChild _uiCenterOnChild;

	/// <summary>
	/// Shows the sum of the current tank's part levels against the sum of their maximum levels.
	/// </summary>
	UILabel _partTotalLevel;

	/// <summary>
	/// Arrow sprites beside each row of the attribute table. The Hp arrow is hidden once in
	/// OnInitMenu, and SetPropertyContrast does not change it.
	/// </summary>
	UISprite _spriteHpArrows;
    UISprite _spriteGongJiArrows;
    UISprite _spriteHealthArrows;
    UISprite _spriteSuDuArrows;
    UISprite _spriteCriteArrows;
    UISprite _spriteSheSuArrows;
    UISprite _spriteSheChengArrows;
   	/// <summary>
   	/// Grid that MainMenuController.ShowTankStar fills with the current tank's stars.
   	/// </summary>
   	UIGrid _gridTankLevel;
	#endregion
    #region 初始化

    /// <summary>
    /// 初始化数据.
    /// </summary>
    public override void OnInitMenu()
	{
		// Resolves the widgets that have no lazy accessor. The arrows are read later without null
		// checks, so these lookups must succeed here.
		_gridTankLevel = transform.Find("TankName/GridTankLevel").GetComponent<UIGrid>();
		_uiCenterOnChild = transform.Find("LeftScrollviewContainer/LeftScrollview/grid").GetComponent<UICenterOnChild>();
		_partTotalLevel = transform.FindChild("TankName/LabelPartTotal").GetComponent<UILabel>();
		_spriteHpArrows = transform.FindChild("TankAttributes/Table/Hp/SpriteArrow").GetComponent<UISprite>();
		_spriteHpArrows.gameObject.SetActive(false);
		_spriteGongJiArrows =transform.FindChild("TankAttributes/Table/Gongji/SpriteArrow").GetComponent<UISprite>();
		_spriteHealthArrows = transform.FindChild("TankAttributes/Table/Hujia/SpriteArrow").GetComponent<UISprite>();
		_spriteCriteArrows = transform.FindChild("TankAttributes/Table/Baoji/SpriteArrow").GetComponent<UISprite>();
		_spriteSheSuArrows = transform.FindChild("TankAttributes/Table/ShootingSpeed/SpriteArrow").GetComponent<UISprite>();
		_spriteSheChengArrows = transform.FindChild("TankAttributes/Table/MaxShecheng/SpriteArrow").GetComponent<UISprite>();
		_spriteSuDuArrows = transform.FindChild("TankAttributes/Table/MoveSpeed/SpriteArrow").GetComponent<UISprite>();

		// The buy, quick-upgrade and receive buttons share filter group 40 with a 0.2 second
		// minimum interval set on each of them.
		UIEventFilterGroup filterGroup1 = BtnZhuangBei.gameObject.AddComponent<UIEventFilterGroup>();
		filterGroup1.Group = 40;
		filterGroup1.SetEventMinIntervalSecconds(0.2f);
		UIEventFilterGroup filterGroup2 = BtnGouMai.gameObject.AddComponent<UIEventFilterGroup>();
		filterGroup2.Group = 40;
		filterGroup2.SetEventMinIntervalSecconds(0.2f);
		UIEventFilterGroup filterGroup3 = BtnUpgrading.gameObject.AddComponent<UIEventFilterGroup>();
		filterGroup3.Group = 40;
		filterGroup3.SetEventMinIntervalSecconds(0.2f);

		// EventDelegate.Set replaces any handlers already in the list instead of adding to them,
		// so running this wiring again does not stack handlers.
		EventDelegate.Set(BtnGouMai.onClick, onClickTankPartToBeginUpgrade);
		EventDelegate.Set(BtnUpgrading.onClick, onClickToQuickUpgrade);
		EventDelegate.Set(BtnZhuangBei.onClick, onClickToReceiveTankPart);
		EventDelegate.Set(BtnUpgrade.onClick, BtnUpgrade_Click);
		// When the scroll list finishes centering, the centered item is routed through onCenter
		// and becomes the selection.
		_uiCenterOnChild.onFinished = onCenter;
		base.OnInitMenu();
	}

	/// <summary>
	/// 进入菜单.
	/// </summary>
	/// <param name="navigateFromArgs">Navigate from arguments.</param>
	public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
	{ 
		// The orbit position is saved only on forward navigation. Coming back from a menu opened
		// on top of this one keeps the position saved on the first entry, which OnNavigatedFrom
		// restores.
		if (!navigateFromArgs.IsGoBack)
		{
			GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.BackupOrbitPos();
		}
		// Enables the Y-angle offset and stops auto-rotation while the part window is open.
		// OnNavigatedFrom reverses both settings.
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState(true);
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankAutoRotateState(false);
		base.OnNavigatedTo(navigateFromArgs);
		// Starts with the camera on the default focus point. Selecting a part later moves the
		// focus to that part's position.
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart(TankPartType.PointRightFocusTank);
		showCurTankBaseInfo();
		// Shows the tank upgrade button only when the current tank template has a next star.
		isNeedBtnUpgrade();
		// Rebuilds the list, which also selects and centers a default part once the grid has
		// repositioned.
		beginUpdateTankPartList();
		// From here on, part changes reported by PlayerTankPartInfo redraw the selected part.
		// OnNavigatedFrom removes this callback.
		GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateTankPartMenuUIOnTankPartChanged = updateSelectedTankPartUIInfo;
		GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);
		if(this.BeginGuideOnOpenTankPartWindow != null){
			BeginGuideOnOpenTankPartWindow.Execute();
			this.BeginGuideOnOpenTankPartWindow = null;
		}
		GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.addTimeListenerOnNavigateToTankPartWindow();
	}

	void beginUpdateTankPartList()
	{
		// Runs after updateTankPartList has filled the grid and reset the scroll view. It selects
		// the default part first, then centers on it after a 0.02 second WaitCallBack.
		updateTankPartList(()=>{
			//初始化选中坦克部件
			onTankPartClick(TransDefaultConterOnPos.GetComponent<TankPartItemInfo>());
			//初始化居中坦克
			GameSystem.Instance.GameBaseController.WaitCallBack(0.02f, ()=>
			{
				// Recenter comes before CenterOn, so the explicit target set next is the one the
				// list ends on.
				_uiCenterOnChild.Recenter();
				_uiCenterOnChild.CenterOn(TransDefaultConterOnPos);
				
			});
		});
	}

	/// <summary>
	/// 离开菜单.
	/// </summary>
	/// <param name="navigateToArgs">Navigate to arguments.</param>
	public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
	{  
		// The base runs before this menu's teardown, the reverse of the order used in
		// OnNavigatedTo.
		base.OnNavigatedFrom(navigateToArgs);
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.RestoreOrbitPos();
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankYAngleOffsetState(false);
		GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.SetTankAutoRotateState(true);
		GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateTankPartMenuUIOnTankPartChanged = null;
		// Clearing the selection makes TransDefaultConterOnPos choose a fresh default on the next
		// entry.
		SelectedTankPart = null;
		if(this.EndGuideOnTankPartWindowGoBack != null){
			EndGuideOnTankPartWindowGoBack.Execute();
			this.EndGuideOnTankPartWindowGoBack = null;
		}
		// Part timers registered on entry are kept when moving to StartMenuController and cleared
		// for any other destination.
		if(!(navigateToArgs.UILobbyMenu is StartMenuController))
		{
			GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.DicTankPartTimeListener.Clear();
		}
	}

	/// <summary>
	/// 当滚动栏居中时响应.
	/// </summary>
	void onCenter()
	{
		// centeredObject can be missing, for example when the grid is empty, and then nothing is
		// selected.
		if (_uiCenterOnChild.centeredObject)
		{
			var selectedTankPart = _uiCenterOnChild.centeredObject.GetComponent<TankPartItemInfo>();
			onTankPartClick(selectedTankPart);
		}
	}

	/// <summary>
	/// 处理坦克部件列表,鼠标按下时响应.
	/// </summary>
	/// <param name="_tankPartItemInfo">Tank part item info.</param>
	void onTankPartClick(TankPartItemInfo _tankPartItemInfo)
	{
		// The select sound plays even when the item is null, before the null check.
		GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Select);
		if (_tankPartItemInfo != null)
		{
			// Stores the item as SelectedTankPart; the redraw that follows reads only that
			// property.
			setSelectedTankPartPos(_tankPartItemInfo);
			updateSelectedTankPartUIInfo();
		}
	}

	/// <summary>
	/// 改变进度条的颜色.
	/// </summary>
	/// <param name="progressBar">Progress bar.</param>
	void changePregressColor(UIProgressBar progressBar)
	{
		// Adds a new TweenAlpha to the first child of the bar (its fill) on each call. It pulses
		// alpha from 1 to 0 and back over 0.5 seconds.
		TweenAlpha tweenAlpha = progressBar.transform.GetChild(0).gameObject.AddComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0;
		tweenAlpha.style = UITweener.Style.PingPong;
		tweenAlpha.duration = 0.5f;
	}

	/// <summary>
	/// 显示当前坦克的基本信息.
	/// </summary>
	void showCurTankBaseInfo()
	{
		// Reads the equipped tank's template, shows its localized name and fills the star grid.
		var currentTank = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
		var tankName = GameSystem.Instance.ResourseManager.GetGameWordValue(currentTank.GetTankNameKey());
		LblTankName.text = tankName;
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar(currentTank, _gridTankLevel);
	}

	/// <summary>
	/// 设置选择坦克部件的位置.
	/// </summary>
	/// <param name="_selectedTankPart">Selected tank part.</param>
	void setSelectedTankPartPos(TankPartItemInfo _selectedTankPart)
	{
		// Only records the selection; nothing is moved here. Positioning is handled by the
		// centering code.
		SelectedTankPart = _selectedTankPart;
	}

    public void UpdateTankUpgradeTip()
    {
        // Follows the PlayerInfo check directly, hiding the marker as soon as the tank can no
        // longer be upgraded.
        if (GameSystem.Instance.PlayerInfo.IsEnableTankUpgrade(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId))
        {
            TankUpgradeTip.gameObject.SetActive(true);
        }
        else
        {
            TankUpgradeTip.gameObject.SetActive(false);
        }
    }

    void BtnUpgrade_Click()
    {
        // Opens the tank upgrade menu. Because that navigation is not a go-back, returning from it
        // skips the orbit backup in OnNavigatedTo.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankUpgradeMenuController.NavigateTo();
    }
	#endregion
    #region 点击事件
	
	/// <summary>
	/// 领取部件.
	/// </summary>
	void onClickToReceiveTankPart()
	{
		// The receive button is shown only in the receive state, so a part is selected when this
		// runs. The loading indicator stays up until OnReceiveTankPartOption handles the Get
		// reply.
		WaitLoadingTask.BeginLoading(true);
		GameSystem.Instance.NetworkProxy.OptionTankPart(SelectedTankPart.PartModel.PartTemplate.id, OptionTankPartType.Get);
	}

	/// <summary>
	/// 部件升级.
	/// </summary>
	void onClickToQuickUpgrade()
	{

		// The diamond price is derived from the part's EndTime, turned into a string and parsed
		// back to an int for the money check. The same computation feeds LblUpgradingPrice.
		var price = GameSystem.Instance.ResourseManager.GetCostDiamondToEndTime(SelectedTankPart.PartModel.EndTime).ToString();
		// With enough diamonds, the request is sent and the log is tagged with operation 2.
		// Otherwise the shop dialog opens for diamonds and nothing is sent.
		if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, int.Parse(price)))
		{
			WaitLoadingTask.BeginLoading(true);
			GameSystem.Instance.NetworkProxy.QuicklyComplateTankPart(SelectedTankPart.PartModel.PartTemplate.id);
			SendZuJianUpgradeLog(2,SelectedTankPart.PartModel.PartTemplate.id);
		}
		else
		{
			GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond);
		}
	}

	/// <summary>
	/// 坦克部件升级.
	/// </summary>
	void onClickTankPartToBeginUpgrade()
	{
		if (SelectedTankPart!=null)
		{
			// Only the coin cost, cost_cy_coin, is checked here, whichever currency the buy label
			// currently shows.
			var upgradeCost = SelectedTankPart.PartModel.PartTemplate.cost_cy_coin;
			if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Coin, upgradeCost))
			{
				WaitLoadingTask.BeginLoading(true);
				GameSystem.Instance.NetworkProxy.OptionTankPart(SelectedTankPart.PartModel.PartTemplate.id, OptionTankPartType.Update);
				// Operation 1 marks a normal upgrade in SendZuJianUpgradeLog.
				SendZuJianUpgradeLog(1,SelectedTankPart.PartModel.PartTemplate.id);
			}
			else
			{
				GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Coin);
			}
		}
		
	}

	/// <summary>
	/// 响应坦克部件操作.
	/// </summary>
	/// <param name="option">Option.</param>
	public void OnReceiveTankPartOption(ScUpdateOrReceviecTankPart option)
	{
		// The loading indicator is closed before the success check, so a failed reply also clears
		// it, but only a successful reply changes any state.
		WaitLoadingTask.EndLoading();
		if (option.IsSuccess)
		{
			switch ((OptionTankPartType)option.OptionType)
			{
				case OptionTankPartType.None:
					break;
				case OptionTankPartType.Update:
                    // Finds the list item by the part id in the reply. If the id is not in the
                    // list, the lookup returns null.
                    var tankPartItem = getTankPartItem(option.TankPartID_Now);
					tankPartItem.onTankPartUpgrading();
                    // While the quick-upgrade guide is pending, a successful upgrade start
                    // immediately triggers the quick-upgrade flow. The guide hook is cleared
                    // first, so this happens once.
                    if(this.BeginGuideQuickUpgrade != null){
                        BeginGuideQuickUpgrade.Execute();
                        this.BeginGuideQuickUpgrade = null;
                        onClickToQuickUpgrade();
                    }
					break;
				case OptionTankPartType.Get:
					var tankPartItem2 = getTankPartItem(option.TankPartID_Now);
					// Passes the next part id so the item can switch to its next-level part, then
					// plays the success effect on the tank model.
					tankPartItem2.OnTankPartReceivedComplete(option.TankPartID_Next);
					GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowUpgradeSuccessEffect();
					checkIsShowBuffTip();
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// 响应快速完成部件升级.
	/// </summary>
	/// <param name="quickly">Quickly.</param>
	public void OnReceiveQuicklyComplateTankPart(ScQuicklyComplateTankPart quickly)
	{
		// Same pattern as OnReceiveTankPartOption: loading always ends, and the item update,
		// effect, guide step and buff check run only on success.
		WaitLoadingTask.EndLoading();
		if (quickly.IsSuccess)
		{
			var tankPartItem = getTankPartItem(quickly.TankPartID);
			tankPartItem.OnTankPartReceivedComplete(quickly.TankPart_NextID);
			GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowUpgradeSuccessEffect();
			// Fires the guide step for a finished part once, right after the quick completion
			// succeeds.
			if(this.BeginGuideOnTankPartEquipped != null){
				BeginGuideOnTankPartEquipped.Execute();
				this.BeginGuideOnTankPartEquipped = null;
			}
			checkIsShowBuffTip();
		}
	}

	void checkIsShowBuffTip()
	{
		var tankId = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;
		// Calls ZengfuController.MaxZengFu only when the tank is at its maximum star and the
		// summed part levels have reached the summed maximum.
		if(GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(tankId))
		{
			var currentTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == tankId);
			var curpartsLevel = GameSystem.Instance.PlayerInfo.GetTankPartlevels(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
			var maxLevel = GameSystem.Instance.PlayerInfo.GetCurTankPartMaxLevels(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
			if(curpartsLevel >= maxLevel)
				GameSystem.Instance.UIController.LobbyController.MainMenuController.ZengfuController.MaxZengFu(currentTank);
		}
	}

	/// <summary>
	/// 显示当前坦克的所有部件等级.
	/// </summary>
	public void ShowCurTankLevelInfo()
	{
		var curTankLevel = 0;
		var maxTankLevel = 0;
		// Sorts the current tank's parts by ID, then adds up each part's level and its maximum
		// level. For example, parts at levels 2, 3 and 5 with a maximum of 10 each give the
		// translated prefix followed by 10/30.
		var playerPartInfo = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].SortByCustom((x, y) => x.ID.CompareTo(y.ID));
		foreach (var part in playerPartInfo)
		{
			curTankLevel += part.PartTemplate.level;
			// Looks up each part's template by ID so that getPartMaxLevel can read its type.
			maxTankLevel += getPartMaxLevel(getTankPartModel(part.ID));
		}
		_partTotalLevel.text = Extensions.Translate("Message53") + curTankLevel + "/" + maxTankLevel;
	}

	/// <summary>
	/// Gets the tank part item.
	/// </summary>
	/// <returns>The tank part item.</returns>
	/// <param name="partID">Part I.</param>
	TankPartItemInfo getTankPartItem(int partID)
	{
        // Linear search by template id. Returns null when no list item holds that part.
        for(int i = 0; i < TankPartInfoList.Count; i++)
        {
            var tankPartItem = TankPartInfoList[i];
            if(tankPartItem.PartModel.PartTemplate.id == partID)
            {
                return tankPartItem;
            }
        }
        return null;
	}

	/// <summary>
	/// Gets the tank part model.
	/// </summary>
	/// <returns>The tank part model.</returns>
	/// <param name="partID">Part I.</param>
	t_tank_part_details_templete getTankPartModel(int partID)
	{
		// List.Find returns null when no template has this id.
		var partModel = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p=>p.id == partID);
		return partModel;
	}
    #endregion

    #region 更新数据且显示对应的数据

    /// <summary>
    /// 更新部件数据，并且更新部件里面的数据
    /// </summary>
    public void updateTankPartUIInfoData()
    {
        // Refreshes the existing list items in place instead of rebuilding the grid. Each player
        // part replaces the model of the item whose current ID matches the part's template id, and
        // then that item's UI is redrawn.
        var partsList = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId];
        for(var i = 0; i < partsList.Count; i++)
        {
            var tankPartItem = partsList[i];
            // With an empty list there is nothing to update, so the loop skips every part.
            if(TankPartInfoList.Count > 0)
            {
                var partsInfo = TankPartInfoList.Find(p=>p.PartModel.ID == tankPartItem.PartTemplate.id);
                if(partsInfo != null){
                    partsInfo.PartModel = tankPartItem;
                    partsInfo.InitUI();
                }
                
            }
        }
    }

	/// <summary>
	/// 至更新选择的坦克部件数据.
	/// </summary>
	void updateSelectedTankPartUIInfo()
	{
		// Does nothing when no part is selected, for example after OnNavigatedFrom has cleared the
		// selection.
		if (SelectedTankPart!=null)
		{
			// Picks the button state from the part's state. None and unknown states leave the
			// buttons as they were.
			switch(SelectedTankPart.PartModel.PartState)
			{
				case TankPartStateType.None :
					break;
				case TankPartStateType.Updating :
					updateButtonState(ButtonType.BtnCountDown);
					break;
				case TankPartStateType.EnableReceived :
					updateButtonState(ButtonType.BtnGet);
					break;
				case TankPartStateType.EnableUpdate :
					// An upgradable part below its maximum level shows the buy button if the
					// player's level meets the requirement, and the locked state otherwise. For
					// example, with level 4 of 10, a requirement of 12 and player level 10, the
					// locked state with 12 is shown.
					if(SelectedTankPart.PartModel.PartTemplate.level < getPartMaxLevel(SelectedTankPart.PartModel.PartTemplate))
					{
						if (SelectedTankPart.PartModel.PartTemplate.req_level_template_id <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level)
						{
							updateButtonState(ButtonType.BtnBuy);
						}
						else
						{
							updateButtonState(ButtonType.BtnUnlock);
						}
					}
					else
					{
						updateButtonState(ButtonType.BtnMax);
					}
				break;
				default:
					break;
			}

			// The part type record is found by matching detail_type_id. Its name and description
			// are game-word keys translated through GetGameWordValue.
			var partDetailsType = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == SelectedTankPart.PartModel.PartTemplate.tank_part_type_id).name;
			LblPartName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(partDetailsType);

			var describe = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == SelectedTankPart.PartModel.PartTemplate.tank_part_type_id).description;
			LblPartDescription.text = GameSystem.Instance.ResourseManager.GetGameWordValue(describe);

			LblPartLevel.text = SelectedTankPart.PartModel.PartTemplate.level + "/" + getPartMaxLevel(SelectedTankPart.PartModel.PartTemplate);
			// The level is multiplied by 1.0f so the division is done in floats. Level 4 of 10
			// gives 0.4.
			ProgressBarPartLevel.value = SelectedTankPart.PartModel.PartTemplate.level *1.0f / getPartMaxLevel(SelectedTankPart.PartModel.PartTemplate);

			// Redraws the seven-row table, the upgrade marker and the total level before the
			// detail panel comparison.
			SetPropertyContrast(SelectedTankPart.PartModel.PartTemplate);
			UpdateTankUpgradeTip();
			ShowCurTankLevelInfo();

			// detail_position, cast to TankPartType, decides which stats the detail panel compares
			// and where the camera focuses.
			var partsType = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == SelectedTankPart.PartModel.PartTemplate.tank_part_type_id).detail_position;
			setAttributeContrast((TankPartType)partsType);

			// After 0.02 seconds, each panel is switched off and back on. The two toggles leave
			// its active state as it was while re-running its enable and disable.
			GameSystem.Instance.GameBaseController.WaitCallBack(0.02f , ()=>
			{
				TansTankInfoAttribute.gameObject.SetActive(!TansTankInfoAttribute.gameObject.activeSelf);
				TansTankInfoAttribute.gameObject.SetActive(!TansTankInfoAttribute.gameObject.activeSelf);
				TansTankInfoAttribute2.gameObject.SetActive(!TansTankInfoAttribute2.gameObject.activeSelf);
				TansTankInfoAttribute2.gameObject.SetActive(!TansTankInfoAttribute2.gameObject.activeSelf);
			});
			GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.FocusTankPart((TankPartType)partsType);
		}
	}

	/// <summary>
	/// 更新状态按钮
	/// </summary>
	/// <param name="btnType">Button type.</param>
	void updateButtonState(ButtonType btnType)
	{
		// Activates the widget for the state and then writes the texts that belong to it.
		switch(btnType)
		{
		case ButtonType.BtnBuy:
			setButtonActive(ButtonType.BtnBuy);
			// Shows whichever cost is larger, with its icon. Coin 500 and diamond 0 shows 500 with
			// IconGold; equal costs show the diamond value.
			if(SelectedTankPart.PartModel.PartTemplate.cost_cy_coin > SelectedTankPart.PartModel.PartTemplate.cost_cy_diamond){
				LblPrice.text = SelectedTankPart.PartModel.PartTemplate.cost_cy_coin.ToString();
				SpriteMoney.spriteName = "IconGold";
			}else{
				LblPrice.text = SelectedTankPart.PartModel.PartTemplate.cost_cy_diamond.ToString();
				SpriteMoney.spriteName = "IconDrill";
			}
			break;
		case ButtonType.BtnCountDown:
			setButtonActive(ButtonType.BtnCountDown);
			// Restarts the countdown coroutine for this part and sets its current diamond price
			// right away, without waiting for the first tick.
			beginCountDowmOnPartUpgrading();
			LblUpgradingPrice.text = GameSystem.Instance.ResourseManager.GetCostDiamondToEndTime(SelectedTankPart.PartModel.EndTime).ToString();
			// Changes the icon on the buy button, which is hidden in this state.
			SpriteMoney.spriteName = "IconDrill";
			break;
		case ButtonType.BtnGet:
			setButtonActive(ButtonType.BtnGet);
			break;
		case ButtonType.BtnUnlock:
			setButtonActive(ButtonType.BtnUnlock);
			// Fills the translated template with the part's req_level_template_id.
			LblUnlockLevel.text = string.Format(Extensions.Translate("TankPartUpgradeTips"),SelectedTankPart.PartModel.PartTemplate.req_level_template_id.ToString());
			break;
		case ButtonType.BtnMax:
			setButtonActive(ButtonType.BtnMax);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 开始或刷新部件升级倒计时.
	/// </summary>
	void beginCountDowmOnPartUpgrading()
	{
		// Stops every coroutine on this component, so at most one countdown runs, and it is for
		// the part being shown.
		StopAllCoroutines();
		// A new countdown starts only when the part is still upgrading.
		if (SelectedTankPart.PartModel.PartState == TankPartStateType.Updating)
			StartCoroutine(countDowmOnTankPartUpgrade());
	}

	/// <summary>
	/// 倒计时对部件升级.
	/// </summary>
	/// <returns>The d on tank part upgrade.</returns>
	IEnumerator countDowmOnTankPartUpgrade()
	{
		// Reads SelectedTankPart again on every tick, so the coroutine follows whatever part is
		// selected at that moment.
		while (SelectedTankPart.PartModel.PartState == TankPartStateType.Updating)
		{
			// Measures the remaining time against the server clock from SyncTimeManager, not the
			// local clock.
			var timeSpan = SelectedTankPart.PartModel.EndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
			if (timeSpan.TotalMilliseconds > 0)
			{
				LblRemainingTime.text = GameSystem.Instance.CommonService.GetRemainTimeString(timeSpan);
				// Elapsed fraction of the upgrade time. With cost_time_seconds 600 and 150 seconds
				// left, it is (600 - 150) / 600 = 0.75.
				PBProgress.value = (SelectedTankPart.PartModel.PartTemplate.cost_time_seconds - (float)timeSpan.TotalSeconds) / SelectedTankPart.PartModel.PartTemplate.cost_time_seconds;
				LblUpgradingPrice.text = GameSystem.Instance.ResourseManager.GetCostDiamondToEndTime(SelectedTankPart.PartModel.EndTime).ToString();
			}
			else
			{
				// When the time has run out, the part is marked as receivable locally and the
				// receive button is shown. The loop then ends after its one-second wait.
				SelectedTankPart.PartModel.PartState = TankPartStateType.EnableReceived;
				setButtonActive(ButtonType.BtnGet);
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// 设置属性对比(进度条和属性值).
	/// </summary>
	/// <param name="tankPartType">Tank part type.</param>
	void setAttributeContrast(TankPartType tankPartType)
	{
		// Range values stay at zero for every part type except aim, which is the only type whose
		// code fills them.
		float curRange = 0f;
		float nextRange = 0f;
		float rangeDValue = 0f;
		float curProperty = 0f;
		float nextProperty = 0f;
		float propertyDValue = 0f;
		var currentTank = getCurrentTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
		// Reads the part template through the selected item's own TankPartItemInfo component.
		var curTankPart = SelectedTankPart.GetComponent<TankPartItemInfo>().PartModel.PartTemplate;
		// Null when the part is at its maximum level, which selects the branch without a next
		// level below.
		var nextPartLevel = getPartNextLevel(curTankPart);
		// The skill cooldown looked up here is used only to format the reloading values.
		var skillTolTime = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p=>p.id == currentTank.tank_common_skill).skill_CD;
		switch (tankPartType)
		{
		case TankPartType.None:
			break;
		case TankPartType.TankArmor:
			//装甲
			TansTankInfoAttribute2.gameObject.SetActive(false);
			LblTankPartName.text = Extensions.Translate("amor1");
			// Full scale for the slider: the tank's base armor plus the largest aa_armor among
			// this tank's part templates, picked by a descending sort and FirstOrDefault. For
			// example, base 200 and a top part bonus of 300 give 500, so a current value of 350
			// fills 0.7.
			propertyDValue = currentTank.p_armor + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_armor.CompareTo (x.aa_armor)).FirstOrDefault().aa_armor;
			
			curProperty = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Ammor;
			if(nextPartLevel != null)
				nextProperty = nextPartLevel.aa_armor - curTankPart.aa_armor + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Ammor;
			break;
		case TankPartType.TankAim:
			//瞄准器
			TansTankInfoAttribute2.gameObject.SetActive(false);
			LblAttribute2Name.text = Extensions.Translate("Label_SheCheng");
			curRange =GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].AttackDistance;
			rangeDValue = currentTank.p_distance3 + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_distance.CompareTo (x.aa_distance)).FirstOrDefault().aa_distance;
			if(nextPartLevel != null)
			nextRange = nextPartLevel.aa_distance - curTankPart.aa_distance + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].AttackDistance;
			// For the aim part the primary panel shows the crit stat, while the second panel
			// carries the range stat.
			LblTankPartName.text = Extensions.Translate("Label_BaoJi");
			propertyDValue = currentTank.p_crit_value + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_crit_rate.CompareTo (x.aa_crit_rate)).FirstOrDefault().aa_crit_rate;
			curProperty = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Crit;
			if(nextPartLevel != null)
				nextProperty = nextPartLevel.aa_crit_rate - curTankPart.aa_crit_rate + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Crit;
			TansTankInfoAttribute2.gameObject.SetActive(true);
			break;
		case TankPartType.TankReloading:
			//重装填
			TansTankInfoAttribute2.gameObject.SetActive(false);
			LblTankPartName.text = Extensions.Translate("Label_SheSu");
			propertyDValue = currentTank.p_rpm + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_rpm.CompareTo (x.aa_rpm)).FirstOrDefault().aa_rpm;
			curProperty = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].RPM;
			if(nextPartLevel != null)
				nextProperty = nextPartLevel.aa_rpm - curTankPart.aa_rpm + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].RPM;
			break;
		case TankPartType.TankEngine:
			//引擎
			TansTankInfoAttribute2.gameObject.SetActive(false);
			LblTankPartName.text = Extensions.Translate("Label_SuDu");
			propertyDValue = currentTank.p_movement + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_movement.CompareTo (x.aa_movement)).FirstOrDefault().aa_movement;
			curProperty = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].MoveSpeed;
			if(nextPartLevel != null)
				nextProperty = nextPartLevel.aa_movement - curTankPart.aa_movement + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].MoveSpeed;
			break;
		case TankPartType.TankAttack:
			//攻击
			TansTankInfoAttribute2.gameObject.SetActive(false);
			LblTankPartName.text = Extensions.Translate("Label_GongJi");
			propertyDValue = currentTank.p_attack + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).OrderByCustom( (x, y) => y.aa_attack.CompareTo (x.aa_attack)).FirstOrDefault().aa_attack;
			curProperty = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Attack;
			if(nextPartLevel != null)
				nextProperty = nextPartLevel.aa_attack - curTankPart.aa_attack + GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Attack;
			break;
		default:
			break;
		}

		if(nextPartLevel != null)
		{
			// Same three-way comparison as each row in SetPropertyContrast. A gain shows a green
			// arrow with the higher value on the Down slider, no change hides the arrow and
			// empties the Down slider, and a loss shows a flipped red arrow.
			if(curProperty < nextProperty)
			{
				SliderDown.value = nextProperty / propertyDValue;
				SliderUp.value = curProperty / propertyDValue;
				SpriteArrow.flip = UIBasicSprite.Flip.Nothing;
				SpriteArrow.color = Color.green;
				SpriteArrow.transform.gameObject.SetActive(true);
				LblChangeValue.color = Color.green;
				SliderDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
				changePregressColor(SliderDown);
			}
			else if(curProperty == nextProperty)
			{
				SliderUp.value = curProperty / propertyDValue;
				SliderDown.value = 0f;
				SpriteArrow.transform.gameObject.SetActive(false);
			}
			else
			{
				SliderUp.value = nextProperty / propertyDValue;
				SliderDown.value = curProperty / propertyDValue;
				SpriteArrow.flip = UIBasicSprite.Flip.Vertically;
				SpriteArrow.color = Color.red;
				SpriteArrow.transform.gameObject.SetActive(true);
				LblChangeValue.color = Color.red;
				SliderDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
				changePregressColor(SliderDown);
			}
			// The range block runs for every type. Outside the aim case both range values are
			// zero, so the equal branch is taken.
			if(curRange < nextRange)
			{
				Attribute2SliderDown.value = nextRange / rangeDValue;
				Attribute2SliderUp.value = curRange / rangeDValue;
				Attribute2SpriteArrow.flip = UIBasicSprite.Flip.Nothing;
				Attribute2SpriteArrow.color = Color.green;
				Attribute2SpriteArrow.transform.gameObject.SetActive(true);
				LblAttribute2ChangeValue.color = Color.green;
				Attribute2SliderDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;
				changePregressColor(Attribute2SliderDown);
			}
			else if(curRange == nextRange)
			{
				Attribute2SliderUp.value = curRange / rangeDValue;
				Attribute2SliderDown.value = 0f;
				Attribute2SpriteArrow.transform.gameObject.SetActive(false);
			}
			else
			{
				Attribute2SliderUp.value = nextRange / rangeDValue;
				Attribute2SliderDown.value = curRange / rangeDValue;
				Attribute2SpriteArrow.flip = UIBasicSprite.Flip.Vertically;
				Attribute2SpriteArrow.color = Color.red;
				Attribute2SpriteArrow.transform.gameObject.SetActive(true);
				LblAttribute2ChangeValue.color = Color.red;
				Attribute2SliderDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;
				changePregressColor(Attribute2SliderDown);
			}
			if(tankPartType == TankPartType.TankEngine)
			{
				// Speed is scaled by 3.6 / 100 * 3 and shown with one decimal, so 500 becomes
				// 54.0. The change text is empty when both values are equal.
				LblCurValue.text = string.Format("[00B9FF]{0}[-]", ((Math.Round(curProperty * 3.6f/100f * 3f , 1).ToString("f1"))));
				LblChangeValue.text = Mathf.Abs(nextProperty - curProperty) == 0f ? string.Empty : Math.Round(Mathf.Abs(nextProperty - curProperty) * 3.6f/100f * 3f , 1).ToString("f1");
			}
			else if(tankPartType == TankPartType.TankReloading)
			{
				// The reload stat is turned into a millisecond interval by GetSkillCDMillise and
				// shown as 60 divided by that interval in seconds. A 2000 ms interval shows 30.00.
				var curtankreloading = GameSystem.Instance.CommonService.GetSkillCDMillise(curProperty, skillTolTime);
				LblCurValue.text = "[00B9FF]" + Math.Round(60f / (curtankreloading / 1000f) , 2).ToString("#0.00") + "[-]";
				var nexttankreloading = GameSystem.Instance.CommonService.GetSkillCDMillise(nextProperty, skillTolTime);
				var valueOne = Math.Round(60f / (nexttankreloading/1000f), 2);
				var curtankreloading2 = GameSystem.Instance.CommonService.GetSkillCDMillise(curProperty, skillTolTime);
				var valueTwo = Math.Round(60f / (curtankreloading2/1000f), 2);
				// The change is the absolute difference between the two rounded per-minute values,
				// so it is never shown as negative.
				var valueThree = Math.Abs(valueOne - valueTwo);
				LblChangeValue.text = Mathf.Abs(nextProperty - curProperty) == 0f ? string.Empty : valueThree.ToString("#0.00");
			}
			else
			{
				LblCurValue.text = "[00B9FF]" + curProperty.ToString() + "[-]";
				LblChangeValue.text = Math.Abs(nextProperty - curProperty).ToString();
			}
			LblAttribute2CurValue.text = "[00B9FF]" + curRange + "[-]";
			LblAttribute2ChangeValue.text = Math.Abs(nextRange - curRange).ToString();
			// The range change text is set again, so that a zero change shows as empty text
			// instead of 0.
			var range = Math.Abs(nextRange - curRange);
			LblAttribute2ChangeValue.text = range == 0f ? string.Empty : range.ToString();
		}
		else
		{
			// At the maximum level only the current values are shown. Down sliders are zeroed,
			// change texts are emptied and the arrows are hidden.
			SliderUp.value = curProperty / propertyDValue;
			LblChangeValue.text = string.Empty;
			SliderDown.value = 0f;
			SpriteArrow.transform.gameObject.SetActive(false);

			Attribute2SliderUp.value = curRange / rangeDValue;
			Attribute2SliderDown.value = 0f;
			LblAttribute2ChangeValue.text = string.Empty;
			Attribute2SpriteArrow.gameObject.SetActive(false);

			//同设备商，不同的部件显示格式试不同的
			if(tankPartType == TankPartType.TankEngine)
			{
				LblCurValue.text = string.Format("[00B9FF]{0}[-]", ((Math.Round(curProperty * 3.6f/100f * 3f , 1).ToString("f1"))));
			}
			else if(tankPartType == TankPartType.TankReloading)
			{
				var curtankreloading = GameSystem.Instance.CommonService.GetSkillCDMillise(curProperty, skillTolTime);
				LblCurValue.text = "[00B9FF]" + Math.Round(60f / (curtankreloading / 1000f) , 2).ToString("#0.00") + "[-]";
			}
			else
			{
				LblCurValue.text = "[00B9FF]" + curProperty.ToString() + "[-]";
			}
			LblAttribute2CurValue.text = "[00B9FF]" + curRange.ToString() + "[-]";
		}
		// After 0.02 seconds the current-value label is switched off and on, leaving it active.
		GameSystem.Instance.GameBaseController.WaitCallBack(0.02f ,()=>
		{
			LblCurValue.gameObject.SetActive(false);
			LblCurValue.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// 设置按钮激活状态.
	/// </summary>
	/// <param name="btnType">Button type.</param>
	void setButtonActive(ButtonType btnType)
	{
		// Each case activates one widget and deactivates the others. The remaining-time label is
		// visible only in the countdown state.
		switch(btnType)
		{
		case ButtonType.BtnBuy : 
			BtnGouMai.transform.gameObject.SetActive(true);
			LblRemainingTime.gameObject.SetActive(false);
			BtnUnlock.gameObject.SetActive(false);
			// The parent is toggled because BtnZhuangBei is the Fg child, not the container.
			BtnZhuangBei.transform.parent.gameObject.SetActive(false);
			BtnMax.gameObject.SetActive(false);
			BtnUpgrading.transform.gameObject.SetActive(false);
			break;
		case ButtonType.BtnCountDown : 
			BtnUpgrading.transform.gameObject.SetActive(true);
			BtnGouMai.transform.gameObject.SetActive(false);
			LblRemainingTime.gameObject.SetActive(true);
			BtnUnlock.gameObject.SetActive(false);
			BtnZhuangBei.transform.parent.gameObject.SetActive(false);
			BtnMax.gameObject.SetActive(false);
			break;
		case ButtonType.BtnGet : 
			BtnGouMai.transform.gameObject.SetActive(false);
			LblRemainingTime.gameObject.SetActive(false);
			BtnUnlock.gameObject.SetActive(false);
			BtnZhuangBei.transform.parent.gameObject.SetActive(true);
			BtnMax.gameObject.SetActive(false);
			BtnUpgrading.transform.gameObject.SetActive(false);
			break;
		case ButtonType.BtnUnlock :
			BtnGouMai.transform.gameObject.SetActive(false);
			LblRemainingTime.gameObject.SetActive(false);
			BtnUnlock.gameObject.SetActive(true);
			BtnZhuangBei.transform.parent.gameObject.SetActive(false);
			BtnMax.gameObject.SetActive(false);
			BtnUpgrading.transform.gameObject.SetActive(false);
			break;
		case ButtonType.BtnMax : 
			BtnGouMai.transform.gameObject.SetActive(false);
			LblRemainingTime.gameObject.SetActive(false);
			BtnUnlock.gameObject.SetActive(false);
			BtnZhuangBei.transform.parent.gameObject.SetActive(false);
			BtnMax.gameObject.SetActive(true);
			BtnUpgrading.transform.gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 更新坦克部件列表.
	/// </summary>
	/// <param name="onUpdateTankPartComplete">On update tank part complete.</param>
	void updateTankPartList(Action onUpdateTankPartComplete)
	{
		// Empties the grid and the item list before rebuilding, so both hold exactly the current
		// tank's parts afterwards.
		GridTankPart.ClearChilddren();
		TankPartInfoList.Clear();
		var tankPartList = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId];
		var tankPartTypeTempleteList = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List;
		// Orders the parts by the detail_position of their type record, so the list follows part
		// position rather than ID order.
		tankPartList = tankPartList.SortByCustom( 
			(x, y) => 
				tankPartTypeTempleteList.Find(p=>p.detail_type_id == x.PartTemplate.tank_part_type_id).detail_position.CompareTo(
					tankPartTypeTempleteList.Find(p=>p.detail_type_id == y.PartTemplate.tank_part_type_id).detail_position)
		).ToList();
		
		// The item prefab comes from the game parameter ZujianItem on this transform.
		var go = transform.GetGameParam("ZujianItem");
		foreach (var tankPartItem in tankPartList)
		{
			var tankItem = Instantiate(go) as GameObject;
            tankItem.transform.parent = GridTankPart.transform;
			// Resets the local transform after parenting so each item starts at the grid origin
			// with unit scale before the grid lays it out.
			tankItem.transform.localPosition = Vector3.zero;
			tankItem.transform.localScale = Vector3.one;
			tankItem.transform.rotation = Quaternion.identity;
            TankPartItemInfo tankPartItemInfo = tankItem.AddComponent<TankPartItemInfo>();
            tankPartItemInfo.PartModel = tankPartItem;
			// Clicking an item goes through the same onTankPartClick path as centering.
			tankPartItemInfo.OnTankPartClick = onTankPartClick;
            tankPartItemInfo.InitUI();
            TankPartInfoList.Add(tankPartItemInfo);
        }
        // Once the grid has repositioned, the scroll view is reset and the callback runs. The
        // callback is invoked without a null check, so callers must pass one.
        GridTankPart.BeginReposition(()=>
        	{
				GridTankPart.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				onUpdateTankPartComplete.Invoke();
        	});
	}

    /// <summary>
    /// 属性对比（进度条）.
    /// </summary>
    /// <param name="tankPart">Tank part.</param>
    public void SetPropertyContrast(t_tank_part_details_templete tankPart)
    {
        // Every row is switched on again first. HpChangeValue is turned off here and nothing below
        // switches it back on.
        SliHpUp.gameObject.SetActive(true);
        SliHpDown.gameObject.SetActive(true);
        HpValue.gameObject.SetActive(true);
        HpChangeValue.gameObject.SetActive(false);
        SliGJUp.gameObject.SetActive(true);
        SliGJDown.gameObject.SetActive(true);
		GJValue.gameObject.SetActive(true);
        SliSCUp.gameObject.SetActive(true);
        SliSCDown.gameObject.SetActive(true);
        SCUpValue.gameObject.SetActive(true);
        SliBJUp.gameObject.SetActive(true);
        SliBJDown.gameObject.SetActive(true);
        BJUpValue.gameObject.SetActive(true);
        SliYDUp.gameObject.SetActive(true);
        SliYDDown.gameObject.SetActive(true);
        YDUpValue.gameObject.SetActive(true);
        SliSSUp.gameObject.SetActive(true);
        SliSSDown.gameObject.SetActive(true);
        SSUpValue.gameObject.SetActive(true);
        SliHJUp.gameObject.SetActive(true);
        SliHJDown.gameObject.SetActive(true);
        HJUpValue.gameObject.SetActive(true);
        // The switch shows and tints the arrows according to the selected part's type. The
        // comparison code further down can show, hide and recolour them again.
        var part = (TankPartType)GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == tankPart.tank_part_type_id).detail_position;
        switch (part)
        {
        case TankPartType.None:
            break;
        case TankPartType.TankArmor:
                _spriteHealthArrows.gameObject.SetActive(true);
				_spriteHealthArrows.color = Color.green;
				_spriteGongJiArrows.gameObject.SetActive(true);
				_spriteSheChengArrows.gameObject.SetActive(true);
				_spriteSheSuArrows.gameObject.SetActive(true);
				_spriteSuDuArrows.gameObject.SetActive(true);
				_spriteCriteArrows.gameObject.SetActive(true);
            break;
        case TankPartType.TankAim:
				_spriteCriteArrows.gameObject.SetActive(true);
				_spriteCriteArrows.color = Color.green;
				_spriteSheChengArrows.gameObject.SetActive(true);
				_spriteSheChengArrows.color = Color.green;
				_spriteHealthArrows.gameObject.SetActive(true);
				_spriteGongJiArrows.gameObject.SetActive(true);
				_spriteSheSuArrows.gameObject.SetActive(true);
				_spriteSuDuArrows.gameObject.SetActive(false);
            break;
        case TankPartType.TankReloading:
				_spriteSheSuArrows.gameObject.SetActive(true);
				_spriteSheSuArrows.color = Color.green;
				_spriteCriteArrows.gameObject.SetActive(false);
				_spriteHealthArrows.gameObject.SetActive(false);
				_spriteGongJiArrows.gameObject.SetActive(false);
				_spriteSheChengArrows.gameObject.SetActive(false);
				_spriteSuDuArrows.gameObject.SetActive(false);
            break;
        case TankPartType.TankEngine:
				_spriteSuDuArrows.gameObject.SetActive(true);
				_spriteSuDuArrows.color = Color.green;
				_spriteSheSuArrows.gameObject.SetActive(false);
				_spriteCriteArrows.gameObject.SetActive(false);
				_spriteHealthArrows.gameObject.SetActive(false);
				_spriteGongJiArrows.gameObject.SetActive(false);
				_spriteSheChengArrows.gameObject.SetActive(false);
            break;
        case TankPartType.TankAttack:
				_spriteGongJiArrows.gameObject.SetActive(true);
				_spriteGongJiArrows.color = Color.green;
				_spriteSuDuArrows.gameObject.SetActive(false);
				_spriteSheSuArrows.gameObject.SetActive(false);
				_spriteCriteArrows.gameObject.SetActive(false);
				_spriteHealthArrows.gameObject.SetActive(false);
				_spriteSheChengArrows.gameObject.SetActive(false);
            break;
        default:
            break;
        }


        var currentTank = getCurrentTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
        var nextPartLevel = getPartNextLevel(tankPart);                                                //获取下一等级的部件      

        // The Hp scale is the tank's base value alone, with no part bonus added to it.
        var fullHp = currentTank.p_hp;
		// Each full value is the base stat plus the largest bonus any part template of this tank
		// gives for that stat. The sliders are filled as ratios against these values.
		var fullAttack = currentTank.p_attack + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_attack.CompareTo (x.aa_attack)).FirstOrDefault().aa_attack;
		var fullDistance = currentTank.p_distance3 + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_distance.CompareTo (x.aa_distance)).FirstOrDefault().aa_distance;
		var fullCrit = currentTank.p_crit_value + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_crit_rate.CompareTo (x.aa_crit_rate)).FirstOrDefault().aa_crit_rate;
		var fullMoveSpeed = currentTank.p_movement + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_movement.CompareTo (x.aa_movement)).FirstOrDefault().aa_movement;
		var fullRPM = currentTank.p_rpm + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_rpm.CompareTo (x.aa_rpm)).FirstOrDefault().aa_rpm;
		var fullHealth = currentTank.p_armor + GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Where( p => p.tank_template_id == currentTank.id).OrderByCustom( (x, y) => y.aa_armor.CompareTo (x.aa_armor)).FirstOrDefault().aa_armor;
        
        // Current totals come from PlayerInfo.TankAttributeDict for this tank, so they already
        // include the installed parts.
        var curHp = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].MaxHp;
        var curAttack = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].Attack;
        var curDistance = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].AttackDistance;
        var curCrit = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].Crit;
        var curMoveSpeed = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].MoveSpeed;
        var curRPM = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].RPM;
        var curHealth = GameSystem.Instance.PlayerInfo.TankAttributeDict[currentTank.id].Ammor;
        var skillTolTime = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p=>p.id == currentTank.tank_common_skill).skill_CD;
        if (nextPartLevel != null)
        {
            // The Hp next value equals the current one, so both Hp sliders show the same fill.
            float nextHp = curHp;                                                                                 //生命值
            float nextAttack = nextPartLevel.aa_attack - tankPart.aa_attack + curAttack;                         //攻击力
            float nextdistance = nextPartLevel.aa_distance - tankPart.aa_distance + curDistance;                 //射程
            float nextCrit = nextPartLevel.aa_crit_rate - tankPart.aa_crit_rate + curCrit;                       //暴击力
            float nextMoveSpeed = nextPartLevel.aa_movement - tankPart.aa_movement + curMoveSpeed;               //移动速度
            float nextRPM = nextPartLevel.aa_rpm - tankPart.aa_rpm + curRPM;                                     //射速
            float nextHealth = nextPartLevel.aa_armor - tankPart.aa_armor + curHealth;                            //护甲


			SliHpUp.value = curHp / fullHp;
			SliHpDown.value = nextHp / fullHp;
			HpValue.text = curHp.ToString();
			// A gain puts the current value on Up and the next value on Down in green. For
			// example, current 80, next 95 and full 200 give Up 0.4 and Down 0.475, with change
			// text 15.
			if (curAttack < nextAttack)
			{
				SliGJUp.value = curAttack / fullAttack;
				SliGJDown.value = nextAttack / fullAttack;
				var valuePlus = nextAttack - curAttack;
				// The change text uses the [1aff70] tag here and in the loss case below; in a loss
				// only the slider fill and the arrow turn red.
				GJChangeValue.text = "[1aff70]" +  Math.Round(valuePlus , 2).ToString() + "[-]";
				GJValue.text = curAttack.ToString();
				_spriteGongJiArrows.gameObject.SetActive(true);
				_spriteGongJiArrows.flip = UIBasicSprite.Flip.Nothing;
				_spriteGongJiArrows.color = Color.green;
				SliGJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;              
				changePregressColor(SliGJDown);
			}
			else if(curAttack == nextAttack)
			{
				SliGJUp.value = curAttack / fullAttack;
				SliGJDown.value = 0f;
				GJChangeValue.text = string.Empty;
				GJValue.text = curAttack.ToString();
				_spriteGongJiArrows.gameObject.SetActive(false);
			}
			else
			{
				SliGJUp.value = nextAttack / fullAttack;
				SliGJDown.value = curAttack / fullAttack;
				var valueMinus = curAttack - nextAttack;
				GJChangeValue.text = "[1aff70]" +  Math.Round(valueMinus , 2).ToString() + "[-]";
				GJValue.text = curAttack.ToString();
				SliGJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
				_spriteGongJiArrows.gameObject.SetActive(true);
				_spriteGongJiArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteGongJiArrows.color = Color.red;
				changePregressColor(SliGJDown);
			}

			if (curDistance < nextdistance)
			{
				SliSCUp.value = curDistance / fullDistance;
				SliSCDown.value = nextdistance / fullDistance;
				var valuePlus = nextdistance - curDistance;
				SCChangeValue.text = "[1aff70]" +  Math.Round(valuePlus , 2).ToString() + "[-]";
				SCUpValue.text = curDistance.ToString();
				SliSCDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;   
				_spriteSheChengArrows.gameObject.SetActive(true);
				_spriteSheChengArrows.flip = UIBasicSprite.Flip.Nothing;
				_spriteSheChengArrows.color = Color.green;
				changePregressColor(SliSCDown);
			}
			else if(curDistance == nextdistance)
			{
				SliSCUp.value = curDistance / fullDistance;
				SliSCDown.value = 0f;
				SCChangeValue.text = string.Empty;
				SCUpValue.text = curDistance.ToString();
				_spriteSheChengArrows.gameObject.SetActive(false);
			}
			else
			{
				SliSCUp.value = nextdistance / fullDistance;
				SliSCDown.value = curDistance / fullDistance;
				var valueMinus = curDistance - nextdistance;
				// The range row tags a loss with [FF0000], unlike the attack row above.
				SCChangeValue.text = "[FF0000]" +  Math.Round(valueMinus , 2).ToString() + "[-]";
				SCUpValue.text = curDistance.ToString();
				SliSCDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
				_spriteSheChengArrows.gameObject.SetActive(true);
				_spriteSheChengArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteSheChengArrows.color = Color.red;
				changePregressColor(SliSCDown);
			}

			if (curCrit < nextCrit)
			{
				SliBJUp.value = curCrit / fullCrit;
				SliBJDown.value = nextCrit / fullCrit;
				var valuePlus = nextCrit - curCrit;
				BJChangeValue.text = "[1aff70]" +  Math.Round(valuePlus , 2).ToString() + "[-]";
				BJUpValue.text = curCrit.ToString();
				SliBJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;   
				_spriteCriteArrows.gameObject.SetActive(true);
				_spriteCriteArrows.flip = UIBasicSprite.Flip.Nothing;
				_spriteCriteArrows.color = Color.green;
				changePregressColor(SliBJDown);
			}
			else if(curCrit == nextCrit)
			{
				SliBJUp.value = curCrit / fullCrit;
				SliBJDown.value = 0f;
				BJChangeValue.text = string.Empty;
				BJUpValue.text = curCrit.ToString();
				_spriteCriteArrows.gameObject.SetActive(false);
			}
			else
			{
				SliBJUp.value = nextCrit / fullCrit;
				SliBJDown.value = curCrit / fullCrit;
				var valueMinus = curCrit - nextCrit;
				// A crit loss is rounded to one decimal, while a crit gain is rounded to two.
				BJChangeValue.text = "[FF0000]" +  Math.Round(valueMinus , 1).ToString() + "[-]";
				BJUpValue.text = curCrit.ToString();
				SliBJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
				_spriteCriteArrows.gameObject.SetActive(true);
				_spriteCriteArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteCriteArrows.color = Color.red;
				changePregressColor(SliBJDown);
			}

			if (curMoveSpeed < nextMoveSpeed)
			{
				SliYDUp.value = curMoveSpeed / fullMoveSpeed;
				SliYDDown.value = nextMoveSpeed / fullMoveSpeed;
				var valuePlus = nextMoveSpeed - curMoveSpeed;
				// Both the change and the current speed use the same 3.6 / 100 * 3 scale with one
				// decimal, as in setAttributeContrast.
				YDChangeValue.text =  "[1aff70]" + Math.Round(valuePlus * 3.6f/100f * 3f , 1).ToString("#0.0") + "[-]";
                YDUpValue.text = string.Format("{0}",Math.Round(curMoveSpeed * 3.6f/100f * 3f ,1).ToString("#0.0"));
				SliYDDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;   
				_spriteSuDuArrows.gameObject.SetActive(true);
				_spriteSuDuArrows.flip = UIBasicSprite.Flip.Nothing;
				_spriteSuDuArrows.color = Color.green;
				changePregressColor(SliYDDown);
			}
			else if(curMoveSpeed == nextMoveSpeed)
			{
				SliYDUp.value = curMoveSpeed / fullMoveSpeed;
				SliYDDown.value = 0f;
				YDChangeValue.text = string.Empty;
				YDUpValue.text = string.Format("{0}",Math.Round(curMoveSpeed * 3.6f/100f * 3f , 1).ToString("#0.0"));
				_spriteSuDuArrows.gameObject.SetActive(false);
			}
			else
			{
				SliYDUp.value = nextMoveSpeed / fullMoveSpeed;
				SliYDDown.value = curMoveSpeed / fullMoveSpeed;
				var valueMinus = curMoveSpeed - nextMoveSpeed;
                YDChangeValue.text = "[FF0000]" + Math.Round(valueMinus * 3.6f/100f * 3f , 1).ToString("#0.0") + "[-]";
                YDUpValue.text = string.Format("{0}",Math.Round(curMoveSpeed * 3.6f/100f * 3f , 1).ToString("#0.0"));
				SliYDDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
				_spriteSuDuArrows.gameObject.SetActive(true);
				_spriteSuDuArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteSuDuArrows.color = Color.red;
				changePregressColor(SliYDDown);
			}
			   
			if (curRPM < nextRPM)
			{
				SliSSUp.value = curRPM / fullRPM;
                SliSSDown.value = nextRPM / fullRPM;

                // Despite its name, this interval is computed from the next reload stat. value is
                // the next per-minute rate, value2 the current one, and the change shown is their
                // absolute difference.
                var curTankReloading = GameSystem.Instance.CommonService.GetSkillCDMillise(nextRPM, skillTolTime);
                var value = Math.Round(60f / (curTankReloading / 1000f), 2);
                var curTankReloading2 = GameSystem.Instance.CommonService.GetSkillCDMillise(curRPM, skillTolTime);
				var value2 = Math.Round(60f / (curTankReloading2 / 1000f), 2);
                var valuePlus = Math.Abs(value - value2);
				
				SliSSDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;   
                SSChangeValue.text = "[1aff70]" + valuePlus.ToString("#0.00") + "[-]";
                SSUpValue.text = string.Format("{0}",Math.Round(60f / (curTankReloading2/1000f) , 2).ToString("#0.00"));
				_spriteSheSuArrows.gameObject.SetActive(true);
				_spriteSheSuArrows.flip = UIBasicSprite.Flip.Nothing;
				_spriteSheSuArrows.color = Color.green;
				changePregressColor(SliSSDown);
			}
			else if(curRPM == nextRPM)
			{
				SliSSUp.value = curRPM / fullRPM;
				SliSSDown.value = 0f;
				SSChangeValue.text = string.Empty;
                var curTankReloading = GameSystem.Instance.CommonService.GetSkillCDMillise(curRPM, skillTolTime);
                SSUpValue.text = string.Format("{0}",Math.Round(60f / (curTankReloading/1000f) , 2).ToString("#0.00"));
				_spriteSheSuArrows.gameObject.SetActive(false);;
			}
			else
			{
				SliSSUp.value = nextRPM / fullRPM;
				SliSSDown.value = curRPM / fullRPM;
				
				var curTankReloading = GameSystem.Instance.CommonService.GetSkillCDMillise(nextRPM, skillTolTime);
				var value = Math.Round(60f / (curTankReloading / 1000f), 2);
				var curTankReloading2 = GameSystem.Instance.CommonService.GetSkillCDMillise(curRPM, skillTolTime);
				var value2 = Math.Round(60f / (curTankReloading2 / 1000f), 2);
				var valuePlus = Math.Abs(value - value2);
				
				SliSSDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
                SSChangeValue.text =  "[FF0000]" + valuePlus.ToString("#0.00") + "[-]";
                SSUpValue.text = string.Format("{0}",Math.Round(60f / (curTankReloading2/1000f), 2).ToString("#0.00"));
				_spriteSheSuArrows.gameObject.SetActive(true);
				_spriteSheSuArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteSheSuArrows.color = Color.red;
				changePregressColor(SliSSDown);
			}
			
			if (curHealth < nextHealth)
			{
				SliHJUp.value = curHealth / fullHealth;
				SliHJDown.value = nextHealth / fullHealth;
				var valuePlus = nextHealth - curHealth;
				HJChangeValue.text = "[1aff70]" +  Math.Round(valuePlus , 2).ToString() + "[-]";
				HJUpValue.text = curHealth.ToString();
				SliHJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.green;   
				_spriteHealthArrows.gameObject.SetActive(true);
				_spriteHealthArrows.flip =  UIBasicSprite.Flip.Nothing;
				_spriteHealthArrows.color = Color.green;
				changePregressColor(SliHJDown);
			}
			else if(curHealth == nextHealth)
			{
				SliHJUp.value = curHealth / fullHealth;
				SliHJDown.value = 0f;
				HJChangeValue.text = string.Empty;
				HJUpValue.text = curHealth.ToString();
				_spriteHealthArrows.gameObject.SetActive(false);
			}
			else
			{
				// In the loss case the sliders are filled from a quadratic of each value itself,
				// not from a ratio to fullHealth.
				SliHJUp.value = (-0.0000000044444444f) * curHealth * curHealth + 0.00013333333f * curHealth;
				SliHJDown.value = (-0.0000000044444444f) * nextHealth * nextHealth + 0.00013333333f * nextHealth; 
				var valueMinus = curHealth - nextHealth;
				HJChangeValue.text = "[FF0000]" +  Math.Round(valueMinus , 2).ToString() + "[-]";
				HJUpValue.text = curHealth.ToString();
				SliHJDown.transform.GetChild(0).GetComponent<UISprite>().color = Color.red;   
				_spriteHealthArrows.gameObject.SetActive(true);
				_spriteHealthArrows.flip = UIBasicSprite.Flip.Vertically;
				_spriteHealthArrows.color = Color.red;
				changePregressColor(SliHJDown);
			}
        }
        else
        {
            // Without a next level, six rows show their current value with empty change text and
            // zeroed Down sliders. The Hp row keeps whatever values it had before.
            SliGJUp.value = curAttack / fullAttack;
            GJValue.text = curAttack.ToString();
			GJChangeValue.text = string.Empty;
            SliGJDown.value = 0f;
			
            SliSCUp.value = curDistance / fullDistance;
            SCUpValue.text = curDistance.ToString();
            SCChangeValue.text = string.Empty;
            SliSCDown.value = 0f;

            SliBJUp.value = curCrit / fullCrit;
            BJUpValue.text = curCrit.ToString();
            BJChangeValue.text = string.Empty;
            SliBJDown.value = 0f;

            SliYDUp.value = curMoveSpeed / fullMoveSpeed;
            YDUpValue.text = string.Format("{0}", Math.Round(curMoveSpeed * 3.6f/100f * 3f , 1).ToString("#0.0"));
            YDChangeValue.text = string.Empty;
            SliYDDown.value = 0f;

            SliSSUp.value = curRPM / fullRPM;
            var curTankReloading = GameSystem.Instance.CommonService.GetSkillCDMillise(curRPM, skillTolTime);
            SSUpValue.text = string.Format("{0}", Math.Round( 60f / ( curTankReloading / 1000f ) , 2).ToString("#0.00"));
            SSChangeValue.text = string.Empty;
            SliSSDown.value = 0f;

            SliHJUp.value = curHealth / fullHealth;
            HJUpValue.text = curHealth.ToString();
            HJChangeValue.text = string.Empty;
            SliHJDown.value = 0f;

			// All six arrows are hidden, overriding whatever the part-type switch above showed.
			_spriteCriteArrows.gameObject.SetActive(false);
			_spriteSheChengArrows.gameObject.SetActive(false);
			_spriteHealthArrows.gameObject.SetActive(false);
			_spriteGongJiArrows.gameObject.SetActive(false);
			_spriteSheSuArrows.gameObject.SetActive(false);
			_spriteSuDuArrows.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// 获取下级部件.
	/// </summary>
	/// <returns>The part next level.</returns>
	/// <param name="currentLevelPart">Current level part.</param>
	t_tank_part_details_templete getPartNextLevel(t_tank_part_details_templete currentLevelPart)
	{
		// Returns null at or above the maximum level. Otherwise it returns the template with the
		// same tank and part type at level + 1, for example level 5 when the part is at level 4,
		// or null if the table has no such row.
		int partMaxLevel = getPartMaxLevel(currentLevelPart);
		
		if (currentLevelPart.level >= partMaxLevel) return null;
		var nextLevelPart = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(p=>p.tank_template_id == currentLevelPart.tank_template_id 
		                                                                                                        	&& p.tank_part_type_id == currentLevelPart.tank_part_type_id
		                                                                                                        	&& p.level == currentLevelPart.level + 1);
		return nextLevelPart;
	}

	/// <summary>
	/// Gets the current tank template.
	/// </summary>
	/// <returns>The current tank template.</returns>
	/// <param name="tankId">Tank identifier.</param>
	t_player_tank_templete getCurrentTankTemplate(int tankId)
	{
		// Null when no template has this id; callers read fields from the result directly.
		var currentTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == tankId);
		return currentTank;
	}

	/// <summary>
	/// 下一等级坦克需要的部件的登记.
	/// </summary>
	/// <returns>The parts require dict.</returns>
	Dictionary<int, int>  getPartsRequireDict()
	{
		var dict = new Dictionary<int, int>();
		var currentTank = getCurrentTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId);
		// Parses the tank's starlevel_up_condition as key,value pairs separated by '|'. For
		// example, "101,5|102,3" gives {101: 5, 102: 3}. Dictionary.Add throws if a key appears
		// twice.
		var parts = currentTank.starlevel_up_condition.Split('|');

		foreach (var part in parts) 
		{
			var partItem = part.Split(',');
			dict.Add(int.Parse(partItem[0]) , int.Parse(partItem[1]));
		}
		return dict;
	}

	/// <summary>
	/// 判断当前坦克的Upgrade按钮是否可用.
	/// </summary>
	void isNeedBtnUpgrade()
	{
		// A next_star_id above zero means the tank has a further star, so the upgrade button is
		// shown.
		if (getCurrentTankTemplate(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).next_star_id > 0)
		{
			BtnUpgrade.gameObject.SetActive(true);
		}
		else
		{
			BtnUpgrade.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 获取部件最大等级.
	/// </summary>
	/// <returns>The part max level.</returns>
	/// <param name="partTemplate">Part itemplate.</param>
	int getPartMaxLevel(t_tank_part_details_templete partTemplate)
	{
		// tank_id_maxlevel holds tankId,maxLevel pairs separated by '|'. For example, "3,10|5,12"
		// gives 12 when the equipped tank is 5. The final Find assumes there is an entry for the
		// equipped tank.
		var partTypeTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == partTemplate.tank_part_type_id);
		var maxLevelList = new List<TankPartLevelModel>();
		var curTankLevels = partTypeTemplate.tank_id_maxlevel.Split('|');
		foreach (var tankLevel in curTankLevels)
		{
			var temp = tankLevel.Split(',');
			var model = new TankPartLevelModel();
			model.TankID = int.Parse(temp[0]);
			model.MaxLevel = int.Parse(temp[1]);
			maxLevelList.Add(model);
		}
		return maxLevelList.Find(p=>p.TankID == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).MaxLevel;
	}


	void Update()
	{
		// Runs every frame for every item. Upgrading items show their remaining time from
		// PlayerTankPartInfo, and all other items hide their timer.
		for (var i = 0; i < TankPartInfoList.Count; i++)
		{
			if (TankPartInfoList[i].PartModel.PartState == TankPartStateType.Updating)
			{
				TankPartInfoList[i].SetTankPartUpgradeTimeVisable(true);
				// The remaining time comes from PlayerTankPartInfo by tank and part id, not from
				// EndTime as in the countdown coroutine.
				var timeSpan = GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.GetTankPartUpgradeRemainTime(TankPartInfoList[i].PartModel.PartTemplate.tank_template_id, TankPartInfoList[i].PartModel.PartTemplate.id);
				string remainTimeString = GameSystem.Instance.CommonService.GetRemainTimeString(timeSpan);
				TankPartInfoList[i].SetTankPartUpgradeTime(remainTimeString);
			}
			else
			{
				TankPartInfoList[i].SetTankPartUpgradeTimeVisable(false);
			}
		}
	}

	void SendZuJianUpgradeLog(int upgradeOperation ,int partid)
	{
		// Starts from the normal-upgrade events with the attack type as the default value, then
		// overrides them from the arguments.
		TalkingDataEvent name = TalkingDataEvent.ZujianUpgrade;
		TalkingDataEvent type = TalkingDataEvent.ZujianUpgradeByType;
		TalkDataEventOperation operationType = TalkDataEventOperation.ZujianUpgrade_ZujianType;
		string operationValue = TalkDataEventOperation.ZujianType_Attack.ToString();
		TalkDataEventOperation costNum = TalkDataEventOperation.ZujianUpgrade_CostNum;
		// Operation 1 is the normal upgrade; any other value selects the quick-upgrade events.
		if(upgradeOperation == 1)
		{
			name = TalkingDataEvent.ZujianUpgrade;
			type = TalkingDataEvent.ZujianUpgradeByType;
		}
		else
		{
			name = TalkingDataEvent.ZujianQuickUpgrade;
			type = TalkingDataEvent.ZujianQuickUpgradeByType;
		}

		var tankParts = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find( p => p.id == partid );
		var parts = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find( p => p.detail_type_id == tankParts.tank_part_type_id );
		// Nothing is sent when the part's type record is not found. A position that matches no
		// case keeps the attack value.
		if(parts != null)
		{
			switch((TankPartType)parts.detail_position)
			{
			case TankPartType.TankAttack :
				operationValue = TalkDataEventOperation.ZujianType_Attack.ToString();
				break;
			case TankPartType.TankArmor :
				operationValue = TalkDataEventOperation.ZujianType_Defense.ToString();
				break;
			case TankPartType.TankAim :
				operationValue = TalkDataEventOperation.ZujianType_Target.ToString();
				break;
			case TankPartType.TankReloading :
				operationValue = TalkDataEventOperation.ZujianType_Loading.ToString();
				break;
			case TankPartType.TankEngine :
				operationValue = TalkDataEventOperation.ZujianType_Engine.ToString();
				break;
			}
			// Both events report the part's cost_cy_coin, including for a quick upgrade paid in
			// diamonds.
			GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(name ,operationType ,operationValue ,costNum , tankParts.cost_cy_coin);
			GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(type ,operationValue ,tankParts.cost_cy_coin);
		}
	}

	#endregion
	/// <summary>
	/// 按键类型：购买，倒计时，领取.
	/// </summary>
	private enum ButtonType
	{
		/// <summary>
		/// Each value matches one case in updateButtonState and setButtonActive, which decide which
		/// action widget is visible.
		/// </summary>
		BtnBuy,
		BtnCountDown,
		BtnGet,
		BtnUnlock,
		BtnMax
		
	}
}
