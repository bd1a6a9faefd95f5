/*
 * Skill button for skills with limited uses; common skills are passed to the base class, while the
 * others get a paid-use count and a cooldown mask. Init finds the mask, an optional count label
 * and the equipped skill prop, caps the paid count by the per-battle maximum and hooks the skill's
 * cooldown callbacks. Server count updates and purchases change the free and paid counts.
 * updateSkillUsedCount then turns those counts into label visibility and IsSkillEnabled.
 */
using UnityEngine;






public class UISkillBaseController : UITankSkillItemController
{

 

    /// <summary>
    /// Cooldown overlay: fillAmount is set to the remaining cooldown fraction and reset to 0 at the
    /// start and end of cooldown.
    /// </summary>
    private UISprite _spriteSkillMask;


    private UILabel _lblSkillRemainFreeCount;
    /// <summary>
    /// Stays null when the button has no "LableCount" child, so every use checks for null.
    /// </summary>
    private UILabel _lblSkillPropBuyCount;

    private IProp equippedSkilPropInfo = null;
    /// <summary>
    /// Paid uses available in this battle. It starts at min(owned count, per-battle maximum), is
    /// replaced by server updates and grows with purchases.
    /// </summary>
    private int remainSkillPayNum = 0;//根据出战技能道具的多少改变这个数字


    public override void Init()
    {
        base.Init();
        _spriteSkillMask = transform.Find("SpriteMask").GetComponent<UISprite>();
        _spriteSkillMask.fillAmount = 0.0f;

        _lblSkillPropBuyCount = transform.FindChild("LableCount") == null ? null : transform.FindChild("LableCount").GetComponent<UILabel>();
        // Picks the first owned prop that is a skill item for the current tank and is equipped.
        equippedSkilPropInfo = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p is PropSkillItem && (p as PropSkillItem).isCurTankSkillProp() && p.IsEquipped);//当前激活的技能道具
        if (equippedSkilPropInfo != null)
        {
            int maxnumequip = GameSystem.Instance.ResourseManager.GetGameParamIntValue("skill_max_num_equip");//战斗中每个技能的道具最多携带数量
            int propcount = equippedSkilPropInfo.PropCount;
            // Caps the count: owning 7 with a maximum of 5 gives 5, and owning 3 gives 3.
            remainSkillPayNum = propcount >= maxnumequip ? maxnumequip : propcount;
            if (_lblSkillPropBuyCount != null)
            {
                _lblSkillPropBuyCount.text = remainSkillPayNum.ToString();
            }
        }
        else
        {
            if (_lblSkillPropBuyCount != null)
            {
                // With no equipped prop the label is hidden; updateSkillUsedCount shows it again
                // once the paid count is above 0.
                _lblSkillPropBuyCount.gameObject.SetActive(false);
            }
        }


        if (Skill != null && !Skill.IsCommonSkill)
        {
            // The free-use label is looked up only for non-common skills; updateSkillUsedCount
            // uses it only for those skills.
            _lblSkillRemainFreeCount = transform.Find("LableUpCount").GetComponent<UILabel>();
            _lblSkillRemainFreeCount.gameObject.SetActive(true);
            updateSkillUsedCount();
        }
        Skill.OnCDFinished = OnCDFinished;
        Skill.OnCDPercentChanged = OnCDPercentChanged;
        Skill.OnBeginCD = OnBeginCD;
        updateSkillUsedCount();
    }



    public override void OnUpdateSkillUsedCount(int _remainSkillFreeNum, int _remainSkillPayNum)
    {


        if (Skill != null)
        {
            if (Skill.IsCommonSkill)
            {
                base.OnUpdateSkillUsedCount(_remainSkillFreeNum, _remainSkillPayNum);
            }
            else if (!Skill.IsCommonSkill && Skill.IsCurrentUser)
            {
                // Only the current user's non-common skill takes these counts; updates for other
                // players' skills are ignored.
                remainSkillFreeNum = _remainSkillFreeNum;
                remainSkillPayNum = _remainSkillPayNum;

                // Matches the owned prop whose template skill equals this skill's group and stores
                // the paid count on it as CurEquipCount.
                IProp curEquippedPropItem = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.GetPropTemplete().skill == Skill.GetSkillTemplate().skill_group);
                if(curEquippedPropItem!=null)
                {
                    curEquippedPropItem.CurEquipCount = remainSkillPayNum;
                }
                updateSkillUsedCount();
            }

        }
    }


    public override void OnUserBuySkillCountComplate(byte buyCount)
    {
        if(Skill.IsCommonSkill)
            base.OnUserBuySkillCountComplate(buyCount);
        else
        {
            // buyCount is a byte, so a single purchase adds at most 255.
            remainSkillPayNum += buyCount;
            IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.GetPropTemplete().skill == Skill.GetSkillTemplate().skill_group);
            if (prop == null)
            {
                // If no prop of this skill group is owned, one is created from the first matching
                // item template, using the running total as its count, and added to the owned
                // list.
                Net.Model.t_item_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.skill == Skill.GetSkillTemplate().skill_group);
                prop = PropBase.CreateProp(temp.id, remainSkillPayNum, false);
                GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Add(prop);
            }
            prop.CurEquipCount = remainSkillPayNum;
            updateSkillUsedCount();
        }
    }
    
    //更新Skill可用的的24小时技能次数显示(玩家技能)
    private void updateSkillUsedCount()
    {
        if (Skill != null && !Skill.IsCommonSkill && Skill.IsCurrentUser)
        {
            _lblSkillRemainFreeCount.text = remainSkillFreeNum.ToString();

            bool isDisplayRemainNum = remainSkillFreeNum > 0;

            _lblSkillRemainFreeCount.gameObject.SetActive(isDisplayRemainNum);

            if (_lblSkillPropBuyCount != null)
            {
                _lblSkillPropBuyCount.text = remainSkillPayNum.ToString();
                _lblSkillPropBuyCount.gameObject.SetActive(remainSkillPayNum > 0);
            }



            if (remainSkillFreeNum > 0)
            {
                this.IsSkillEnabled = (remainSkillFreeNum > 0);
            }
            else
            {
                this.IsSkillEnabled = (remainSkillPayNum > 0);
            }

        }
    }

    public override void OnCDFinished()
    {
        // If the cooldown ends with no uses left, the mask stays visible with fill 0 before the
        // base handler runs.
        if (!Skill.IsCommonSkill && !IsSkillEnabled)
        {
            _spriteSkillMask.gameObject.SetActive(true);
            _spriteSkillMask.fillAmount = 0.0f;
        }
        base.OnCDFinished();
    }

    public override void UpdateUISkillButton(bool isCDing)
    {
        if (Skill.IsCommonSkill)
        {

            base.UpdateUISkillButton(isCDing);
        }
        else
        {
            // For non-common skills the mask is shown during cooldown and hidden otherwise. Its
            // fill is reset to 0 either way, and progress comes from OnCDPercentChanged.
            if (isCDing)
            {

                _spriteSkillMask.gameObject.SetActive(true);
                _spriteSkillMask.fillAmount = 0.0f;
            }
            else
            {
                _spriteSkillMask.gameObject.SetActive(false);
                _spriteSkillMask.fillAmount = 0.0f;
            }
        }
    }

    public override void OnCDPercentChanged(float remainPercent)
    {
        if (!Skill.IsCommonSkill)
        {
            // The remaining fraction drives the fill directly; for example, 0.25 fills a quarter
            // of the mask.
            _spriteSkillMask.fillAmount = remainPercent;
        }

        base.OnCDPercentChanged(remainPercent);
    }
}
