/*
 * Drives a detail panel for the single tech item whose template id is TechID, showing its level,
 * its current and next attribute value, its unlock condition, or an upgrade button with a price.
 * InitUI must run first: it resolves every child widget by fixed hierarchy paths into the private
 * fields and wires the upgrade button. UpdateTechItemInfo then reads the item's template and the
 * player's tech state on each call and toggles which sections are visible. The upgrade button
 * sends an upgrade request for TechID.
 */
using UnityEngine;
using Net.Model;

public class TechItemDetailAttributeInfo : MonoBehaviour
{
    /// <summary>
    /// Template id matched against t_skin_templete.id; it must be set before UpdateTechItemInfo
    /// runs or the button is clicked.
    /// </summary>
    public int TechID;

    private UILabel _lblTechItemName;
    private UILabel _techItemLevel;
    private UIProgressBar _pgBarLevel;
    private UILabel _lblLevel;
    private UILabel _lblWarning;

    private Transform _transTechAttribute;
    private UILabel _lblAttributeName;
    private UILabel _lblValueFrom;
    private UILabel _lblValueTo;
    private UISprite _spriteArrow;
    private UILabel _lblChangedValue;

    private Transform _transUnlockCondition;
    private UILabel _lblUnlockCondition;
    private UILabel _lblUnlockConditionContent;

    private Transform _transTechStateMaxLevel;
    private UILabel _lblTechStateMaxLevel;

    private Transform _transQiangHua;
    private UIButton _btnQiangHua;
    private UILabel _lblQianghuaPrice;

    private Transform _transQianHuaTips;

    private UISprite _spriteCostType;
        

    /// <summary>
    /// Child names must match the prefab exactly, including spellings such as "LableName". A
    /// missing path makes Find return null, so the chained GetComponent call throws.
    /// </summary>
    public void InitUI()
    {
        _lblTechItemName = transform.Find("LabelName").GetComponent<UILabel>();

        _lblWarning = transform.Find("WarningLabel").GetComponent<UILabel>();

        _pgBarLevel = transform.Find("Level/ProgressBar").GetComponent<UIProgressBar>();
        // The level label is looked up under the progress bar rather than under this panel's root.
        _lblLevel = _pgBarLevel.transform.Find("LabelLevel").GetComponent<UILabel>();

        _transTechAttribute = transform.Find("Attribute");
        _lblAttributeName = _transTechAttribute.Find("LableName").GetComponent<UILabel>();
        _lblValueFrom = _transTechAttribute.Find("LabelChangeValue").GetComponent<UILabel>();
        _lblValueTo = _transTechAttribute.Find("LabelValue").GetComponent<UILabel>();
        _spriteArrow = _transTechAttribute.Find("SpriteArrow").GetComponent<UISprite>();
        _lblChangedValue = _transTechAttribute.Find("Labeltext").GetComponent<UILabel>();

        _transUnlockCondition = transform.Find("UnlockCondition");
        _lblUnlockCondition = _transUnlockCondition.Find("openclock").GetComponent<UILabel>();
        _lblUnlockConditionContent = _transUnlockCondition.Find("openclocktext").GetComponent<UILabel>();

        // The max-level section starts empty and hidden; only UpdateTechItemInfo shows it.
        _transTechStateMaxLevel = transform.Find("Max");
        _lblTechStateMaxLevel = _transTechStateMaxLevel.Find("LabelMax").GetComponent<UILabel>();
        _lblTechStateMaxLevel.text = string.Empty;
        _transTechStateMaxLevel.gameObject.SetActive(false);

        _transQiangHua = transform.Find("BTNQiangHua");
        _btnQiangHua = _transQiangHua.Find("Fg").GetComponent<UIButton>();
        _lblQianghuaPrice = _transQiangHua.Find("LabelPrice").GetComponent<UILabel>();
        _btnQiangHua.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnQiangHua.gameObject.AddComponent<UIEventFilterGroup>();

        _transQianHuaTips = transform.Find("QianHuaTips");

        _spriteCostType = _transQiangHua.Find("zuan").GetComponent<UISprite>();

        // Clicking the button's "Fg" child runs upgradeTechItem.
        EventDelegate.Add(_btnQiangHua.onClick, new EventDelegate.Callback(upgradeTechItem));
    }

    /// <summary>
    /// Only sends the request and starts the tech window's loading indicator; this panel is not
    /// redrawn here.
    /// </summary>
    private void upgradeTechItem()
    {
        GameSystem.Instance.NetworkProxy.UpgradeTechItem(TechID);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.WaitLoadingTask.BeginLoading(true);
    }

    public void UpdateTechItemInfo()
    {
        // If no template has this id, Find returns null and the next line throws.
        t_skin_templete info = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == TechID);
        bool _bTechLock = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemLock((TechItemType)info.skin_type, info.skin_period);
        bool _bTechMaxLevel = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemMaxLevel(TechID);
        TechItemType _type = (TechItemType)info.skin_type;

        // Hides these three sections first so nothing from an earlier call stays visible; each
        // branch below turns back on only what it needs.
        _transUnlockCondition.gameObject.SetActive(false);
        _transTechStateMaxLevel.gameObject.SetActive(false);
        _transQiangHua.gameObject.SetActive(false);

        if (_bTechLock)
        {
            _transTechAttribute.gameObject.SetActive(false);
            _lblWarning.gameObject.SetActive(false);
            _transQianHuaTips.gameObject.SetActive(false);

            _pgBarLevel.value = 0;
            _lblLevel.text = string.Empty;

            _transUnlockCondition.gameObject.SetActive(true);

            _lblUnlockConditionContent.text = string.Empty;
            bool _bTechCellLock = GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechCellLock(_type);
            // A locked cell on the first period shows the cell's unlock price in the localized
            // field string. Otherwise the text names the previous period's item. If there is no
            // previous template, the text stays empty.
            if (_bTechCellLock && info.skin_period == 1)
            {
                string _unlockField = GameSystem.Instance.CommonService.GetTechCellUnlockFieldString(_type);
                _lblUnlockConditionContent.text = string.Format(_unlockField.Translate(), GameSystem.Instance.PlayerInfo.TechDataInfo.GetUnlockTechCellPrice(_type));
            }
            else
            {
                t_skin_templete _prevPeriodTemplate = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechItemPrePeriodTemplate(TechID);
                if (_prevPeriodTemplate != null)
                {
                    string _lockFieldStr = string.Format("UnlockTechCondition".Translate(), _prevPeriodTemplate.name.Translate());
                    _lblUnlockConditionContent.text = _lockFieldStr;
                }
            }
        }
        else
        {
            _transTechAttribute.gameObject.SetActive(true);
            _lblWarning.gameObject.SetActive(true);

            int _maxLevel = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechPeriodMaxLevel(_type, info.skin_period);
            // The float cast avoids integer division. For example, level 3 of max 10 gives a bar
            // value of 0.3 and the label "3/10".
            _pgBarLevel.value = (float)info.skin_level / _maxLevel;
            _lblLevel.text = string.Format("{0}/{1}", info.skin_level, _maxLevel);

            _lblAttributeName.text = info.description_b.Translate();

            string _curAttrDesc = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechAttributeString( TechID);
            _lblValueFrom.text = _curAttrDesc.ToString();

            // description_a is a localized format string, and the current attribute text fills its
            // {0}.
            string _changedValueStr = string.Format(info.description_a.Translate(), _curAttrDesc);
            _lblChangedValue.text = _changedValueStr;

            // At max level there is no next value to show, so the arrow, target value and tips are
            // hidden. The max section says "Label_MaxGrade", or "Label_MaxLevel" when the item is
            // also at its last period.
            if (_bTechMaxLevel)
            {
                _spriteArrow.gameObject.SetActive(false);
                _lblValueTo.gameObject.SetActive(false);
                _transQianHuaTips.gameObject.SetActive(false);

                _transTechStateMaxLevel.gameObject.SetActive(true);
                _lblTechStateMaxLevel.text = "Label_MaxGrade".Translate();
                if (GameSystem.Instance.PlayerInfo.TechDataInfo.IsTechItemMaxPeriod(TechID))
                {
                    _lblTechStateMaxLevel.text = "Label_MaxLevel".Translate();
                }
            }
            else
            {
                _spriteArrow.gameObject.SetActive(true);
                _lblValueTo.gameObject.SetActive(true);

                _lblTechStateMaxLevel.text = "Label_MaxGrade".Translate();
                t_skin_templete _nextLevelTemplate = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechItemNextLevelTemplate(TechID);
                // This branch assumes a next-level template exists; a null result would throw
                // here.
                string _nextAttrDesc = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechAttributeString(_nextLevelTemplate.id);
                _lblValueTo.color = Color.white;
                // NGUI colour markup tints the value green. The label colour is set to white so
                // the tint is not changed.
                _lblValueTo.text = "[00FF33]" + _nextAttrDesc + "[-]";

                // Upgrading is offered only for equipped items; unequipped ones show the tip
                // instead of the button.
                if (GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechIDList().Exists(p => p == TechID))
                {
                    _transQiangHua.gameObject.SetActive(true);
                    _transQianHuaTips.gameObject.SetActive(false);
                }
                else
                {
                    _transQiangHua.gameObject.SetActive(false);
                    _transQianHuaTips.gameObject.SetActive(true);                    
                }

                // The price is written even when the button is hidden, so it is correct if the
                // item later becomes equipped.
                _lblQianghuaPrice.text = _nextLevelTemplate.skin_price.ToString();
            }           
        }

        // The name is set the same way in every branch.
        _lblTechItemName.text = info.name.Translate();


        // The cost icon comes from the next level's cost_type: Coin gives "IconGold" and Diamond
        // gives "IconDrill". Any other type, or a null next level, leaves the sprite as it was.
        // This step also runs for locked items.
        t_skin_templete _nextItemInfo = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTechItemNextLevelTemplate(TechID);
        if (_nextItemInfo != null)
        {
            switch ((PlayerAttributeType)_nextItemInfo.cost_type)
            {
                case PlayerAttributeType.Coin:
                    _spriteCostType.spriteName = "IconGold";
                    break;
                case PlayerAttributeType.Diamond:
                    _spriteCostType.spriteName = "IconDrill";
                    break;
            }
        }
    }
}
