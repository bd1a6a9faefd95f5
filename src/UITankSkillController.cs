/*
 * Sets up and drives the battle skill buttons for the current player. InitSkillsHUD must run
 * first. It attaches one item controller per shown button and records them in _skillItemList: the
 * first active, non-common, non-tech skill by skill_sequence goes on BtnSkill, and the common
 * attack goes on BtnCommonAttack. Later calls route through that list: fire results update self
 * and public cooldowns and are synced, use and purchase counts go to the item with the matching
 * skill ID, and FixedUpdate ticks every listed skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 战车技能控制器
/// </summary>
public class UITankSkillController : MonoBehaviour
{
    /// <summary>
    /// 界面子项的列表
    /// </summary>
    private readonly List<UITankSkillItemController> _skillItemList = new List<UITankSkillItemController>();

    private Transform _transformSkill1; //红色主动技能

    private UISprite _skill1Sprite;

    private Transform _skillCommonAttackTransform; //普通技能

    /// <summary>
    /// When set, a completed skill purchase immediately presses the red skill button once and then
    /// clears this flag.
    /// </summary>
    public bool isAutoUseSkill = false;//是否自动使用红色技能

    /// <summary>
    /// 初始化技能面板
    /// </summary>
    public void InitSkillsHUD()
    {
        _transformSkill1 = transform.Find("BtnSkill");
        _skill1Sprite = transform.Find("BtnSkill").GetComponent<UISprite>();
        _skillCommonAttackTransform = transform.Find("BtnCommonAttack");

        // Both buttons start hidden; the red button is shown again only if an active skill
        // qualifies.
        _transformSkill1.gameObject.SetActive(false);
        _skillCommonAttackTransform.gameObject.SetActive(false);

        // Emptied before refilling, so items from an earlier setup are no longer ticked or routed
        // to.
        _skillItemList.Clear();

        //按技能顺序排列主动技能，取第一个技能
        var usedSkillExceptCommonSkill =
            GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UserSkillList.Where(p => p.IsCommonSkill == false && p.GetSkillTemplate().zhudong_beidong == 1  && !p.IsTechSkill).
                OrderByCustom(
                    (x, y) => x.GetSkillTemplate().skill_sequence.CompareTo(y.GetSkillTemplate().skill_sequence)
                ).ToList();

        // Only the first sorted skill gets a button; later ones are iterated but skipped. A tank
        // with two active skills therefore shows only the one with the lowest skill_sequence.
        for (var i = 0; i < usedSkillExceptCommonSkill.Count(); i++)
        {
            var index = i;
            if (index == 0)
            {
                UITankSkillItemController uiTankSkill =  null;
                var skillUIItemTransform = _transformSkill1;
                uiTankSkill = addUITankSkillItemController(skillUIItemTransform, usedSkillExceptCommonSkill[i]);
                // Skill is assigned before Init because Init subscribes to that skill's cooldown
                // callbacks.
                uiTankSkill.Skill = usedSkillExceptCommonSkill[i];
                _skillItemList.Add(uiTankSkill);
                uiTankSkill.Init();
                skillUIItemTransform.gameObject.SetActive(true);
                _skill1Sprite.spriteName = usedSkillExceptCommonSkill[i].GetSkillResourceTemplate().button_icon;
            }
        }

        // The common attack is added after the red skill, so it is always the last entry in
        // _skillItemList.
        var commonSkill = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UserSkillList.Find(p => p.IsCommonSkill);

        _skillCommonAttackTransform.gameObject.SetActive(true);
        var uiCommonTankSkill = addUITankSkillItemController(_skillCommonAttackTransform, commonSkill);
        uiCommonTankSkill.Skill = commonSkill;
        uiCommonTankSkill.Init();
        _skillItemList.Add(uiCommonTankSkill);
    }

    /// <summary>
    /// 为战车技能UI对象添加界面控制器
    /// </summary>
    /// <returns></returns>
    private UITankSkillItemController addUITankSkillItemController(Transform skillUITransform, ISkill skill)
    {
        UITankSkillItemController tempUITankSkillController = null;

        // Picks the item controller subclass that builds fire parameters for this skill type.
        // SkillType.None and unlisted types add nothing and return null.
        switch (skill.SkillType)
        {
            case SkillType.None:
                break;
            case SkillType.MultipleMissleAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillMultipleMissileController>();
                break;
            case SkillType.SingleMissleAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillSingleMissileController>();
                break;
            case SkillType.MultipleLaserAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillMultipleLaserController>();
                break;
            case SkillType.SingleLaserAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillSingleLaserController>();
                break;
            case SkillType.MultipleBulletAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillMultipleBulletController>();
                break;
            case SkillType.SingleBulletAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillSingleBulletController>();
                break;
            case SkillType.MultipleMagneticAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillMultipleMagneticController>();
                break;
            case SkillType.SingleMagneticAttack:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillSingleMagneticController>();
                break;
            case SkillType.ReleaseBuff:
                tempUITankSkillController = skillUITransform.gameObject.AddComponent<UISkillReleaseBuffController>();
                break;
            default:
                break;
        }
        return tempUITankSkillController;
    }

    /// <summary>
    /// 当前用户开火完成后
    /// </summary>
    public void OnAfterCurrentUserFire(ISkill skill, FireParamInfo fireParamInfo)
    {
        foreach (var item in _skillItemList)
        {
            // Only the fired skill restarts its own cooldown, but every listed skill checks the
            // public cooldown against the fired one.
            if (item.Skill == skill)
            {
                item.Skill.CheckSelfCD();
            }
            item.Skill.CheckPublicCD(skill);
        }

        //同步用户技能开火信息
        if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            // Guide and teaching battles fire locally only; every other battle sends the shot
            // through TankSyncProxy.
            GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.Fire(fireParamInfo);
        }
    }

    /// <summary>
    /// 更新技能使用界面
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="_remainSkillFreeNum"></param>
    /// <param name="_remainSkillPayNum"></param>
    public void UpdateSkillUsedCount(ISkill skill, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
        var skillItem = _skillItemList.Find(p => p.Skill.SkillID == skill.SkillID);
        // Unity's component bool test is false when no item matches the skill ID, so counts for
        // unknown skills are dropped.
        if (skillItem)
        {
            skillItem.OnUpdateSkillUsedCount(_remainSkillFreeNum, _remainSkillPayNum);
        }
    }

    /// <summary>
    /// 更新技能购买界面
    /// </summary>
    public void OnUserBuySkillCountComplate(int skillID, byte buyUseCount)
    {
        var skillItem = _skillItemList.Find(p => p.Skill.SkillID == skillID);
        if (skillItem)
        {
            skillItem.OnUserBuySkillCountComplate(buyUseCount);

            if (isAutoUseSkill)
            {
                // Sends OnPress(true) to the red button, which runs the item's normal fire path,
                // including its cooldown and enabled checks.
                _transformSkill1.SendMessage("OnPress",true);
                isAutoUseSkill = false;
            }
        }
    }

    void FixedUpdate()
    {
        // Every physics step, each listed skill runs its own FixedUpdate.
        for (int i = 0; i < _skillItemList.Count; i++)
        {
            _skillItemList[i].Skill.FixedUpdate();
        }
    }
}
