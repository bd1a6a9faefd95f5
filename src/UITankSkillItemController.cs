/*
 * Base controller for one skill button. It reacts to presses, shows the cooldown mask, and opens
 * the purchase window when a disabled non-common skill is pressed. A press outside cooldown builds
 * a FireParamInfo with a fresh shot ID and passes it to the virtual OnFire; subclasses override it
 * to fill positions and missile entries, then call this base version to fire the skill and log it.
 * The Skill setter must run before Init, because Init hooks the skill's cooldown callbacks, which
 * then drive _isCDing. GetFireTargetPostion and GetNextFirePosIndex are shared helpers for the
 * subclasses' targeting and barrel rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 战车技能布局单项的界面控制器
/// </summary>
public class UITankSkillItemController : MonoBehaviour
{
    private UILabel _lblSkillRemainCount; //技能剩余攻击次数
    /// <summary>
    /// True between OnBeginCD and OnCDFinished; presses are ignored while it is set.
    /// </summary>
    private Boolean _isCDing;
    /// <summary>
    /// Free uses left for a non-common skill, read from the matched user's skill info when Skill is
    /// assigned.
    /// </summary>
    protected int remainSkillFreeNum = 0;
    private bool _isSkillEnabled = true;
    private UISprite _spriteCommonSkill;
    private UISprite _spMask;
    private float _lastPressTime;
    private float _clickMaxInterval = 0.2f; //点击间隔时间设置
    private float _clickMaxMoveDis = 5f; //点击结束时鼠标移动的最大距离
    private ISkill _skill;
    Dictionary<int, string> _skillPriceDict = new Dictionary<int, string>();

    /// <summary>
    /// 技能是否可用
    /// </summary>
    public bool IsSkillEnabled
    {
        set { _isSkillEnabled = value; }
        get { return _isSkillEnabled; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Init()
    {
        _spriteCommonSkill = GetComponent<UISprite>();

        // Requires a child named SpriteMask, whose fill amount shows the remaining cooldown.
        _spMask = transform.Find("SpriteMask").GetComponent<UISprite>();
        _spMask.fillAmount = 0;
        _spMask.gameObject.SetActive(false);

        //订阅CD事件
        Skill.OnCDFinished = OnCDFinished;
        // These are assignments, not additions, so they replace any handlers the skill already had
        // and only this item receives its cooldown callbacks.
        Skill.OnCDPercentChanged = OnCDPercentChanged;
        Skill.OnBeginCD = OnBeginCD;
    }

    /// <summary>
    /// 开火
    /// </summary>
    /// <param name="isPressed"></param>
    private void OnPress(bool isPressed)
    {
        // Releases (isPressed false) and presses during cooldown do nothing.
        if (isPressed && !_isCDing)
        {
            fire();
        }
    }

    /// <summary>
    /// 当CD结束时
    /// </summary>
    public virtual void OnCDFinished()
    {
        _isCDing = false;
        UpdateUISkillButton(_isCDing);
        if (Skill.IsCommonSkill)
        {
            // The reload sound plays only when the common attack's cooldown ends.
            GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.TankReload, null, Vector3.zero, null);
        }
    }

    /// <summary>
    /// 当CD进度更新时
    /// </summary>
    public virtual void OnCDPercentChanged(float remainPercent)
    {
        _spMask.fillAmount = remainPercent;
    }

    /// <summary>
    /// 当CD开始时
    /// </summary>
    public virtual void OnBeginCD()
    {
        _isCDing = true;
        UpdateUISkillButton(_isCDing);
    }

    /// <summary>
    /// 更新战车面板
    /// </summary>
    /// <param name="isCDing"></param>
    public virtual void UpdateUISkillButton(Boolean isCDing)
    {
        if (isCDing)
        {
            _spMask.gameObject.SetActive(true);
            // The mask fill is reset to 0 on both transitions; during cooldown OnCDPercentChanged
            // sets it.
            _spMask.fillAmount = 0;
        }
        else
        {
            _spMask.gameObject.SetActive(false);
            _spMask.fillAmount = 0;
        }
    }

    /// <summary>
    /// 技能价格字典
    /// </summary>
    public Dictionary<int, string> SkillPriceDict
    {
        get
        {
            // Built lazily on first read and rebuilt whenever empty, from the skill_price game
            // parameter. The format is id,price pairs separated by '|', so "3,20|4,50" yields {3:
            // "20", 4: "50"}. A repeated id makes Add throw.
            if (_skillPriceDict == null || _skillPriceDict.Count == 0)
            {
                if (_skillPriceDict == null)
                {
                    _skillPriceDict = new Dictionary<int, string>();
                }

                var _text = GameSystem.Instance.ResourseManager.GetGameParamStringValue("skill_price");

                var text = _text.Split('|');
                for (int i = 0; i < text.Length; i++)
                {
                    var skill = text[i].Split(',');
                    _skillPriceDict.Add(int.Parse(skill[0]), skill[1]);
                }
            }
            return _skillPriceDict;
        }
        set { _skillPriceDict = value; }
    }

    /// <summary>
    /// 技能开火
    /// </summary>
    private void fire()
    {
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            // A disabled non-common skill opens the purchase window instead of firing, unless that
            // window is already open. The common attack fires even when disabled.
            if (!IsSkillEnabled && !Skill.IsCommonSkill)
            {
                var skillTemplet = Skill.GetSkillTemplate();
                var data = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == skillTemplet.id);
                if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleBuyWindowController.gameObject.IsActive() == false)
                {
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowBuySkillsCount(skillTemplet);
                }
            }
            else
            {
                var fireParamInfo = new FireParamInfo();
                // Each shot gets a new GUID string as its ShotID.
                fireParamInfo.ShotID = Guid.NewGuid().ToString();
                fireParamInfo.FireSkill = Skill.SkillID;

                // Virtual dispatch: the attached subclass fills targets and missile entries, then
                // calls back into the base OnFire below.
                OnFire(fireParamInfo);
            }
        }
    }

    /// <summary>
    /// 开火
    /// </summary>
    public virtual void OnFire(FireParamInfo fireParamInfo)
    {
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            // Fires and logs only while the level is controllable.
            Skill.Fire(fireParamInfo);
            SendUseSkillLog();
        }
    }

    /// <summary>
    /// 发送使用技能日志
    /// </summary>
    void SendUseSkillLog()
    {
        // The common attack is never logged; only non-common skills send a use event, counted by
        // skill_group.
        if (Skill.IsCommonSkill)
        {
            return;
        }
        Net.Model.t_tank_skill_templete tankSkill = Skill.GetSkillTemplate();
        if (tankSkill != null)
        {
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Use_Skill_Count, Skill.GetSkillTemplate().skill_group, 1,
                TalkDataEventOperation.IsSucceed, "True");
        }
    }

    /// <summary>
    /// 获取技能攻击目标的世界坐标
    /// </summary>
    public virtual Vector3 GetFireTargetPostion(Vector3 firePos, Vector3 fireDir)
    {
        //如果指定最大远距离处前方没有障碍物，则此处为最大远距离处的世界坐标
        Vector3 worldPos = firePos + fireDir.normalized * 1000f;
        //发射点
        Vector3 safeFirePos = firePos;
        // The ray starts 1 unit above ground, whatever the barrel's height.
        safeFirePos.y = 1f;
        //发射射线命中的对象
        var list = Physics.RaycastAll(safeFirePos, fireDir).SortByCustom((x,y)=>x.distance.CompareTo(y.distance)).ToList();
        Vector3 hitablePos = Vector3.zero;
        // Walks hits from nearest to farthest. Trigger colliders are skipped, and a solid hit that
        // is not under an OtherPlayerBattleController leaves the result unchanged while the search
        // continues.
        for (int i = 0; i < list.Count; i++)
        {
            var raycastHit = list[i];
            if (raycastHit.collider && !raycastHit.collider.isTrigger)//忽略显示对象
            {
                hitablePos = raycastHit.point;

                if (raycastHit.transform.parent)
                {
                    var tempPlayerBattleController = raycastHit.transform.parent.GetComponent<OtherPlayerBattleController>();
                    //命中玩家位置，则返回玩家坐标位置
                    if (tempPlayerBattleController)
                    {
                        // Aims at the vertical center of the player's collider bounds rather than
                        // the surface hit height, and stops at this first player hit. If no player
                        // is hit, the point 1000 units along fireDir is returned.
                        hitablePos.y = tempPlayerBattleController.PlayerContainer.collider.bounds.center.y;
                        worldPos = hitablePos;
                        break;
                    }
                }
            }
        }
        return worldPos;
    }

    /// <summary>
    /// 更新技能剩余使用数量
    /// </summary>
    /// <param name="_remainSkillFreeNum"></param>
    /// <param name="_remainSkillPayNum"></param>
    public virtual void OnUpdateSkillUsedCount(int _remainSkillFreeNum, int _remainSkillPayNum)
    {
    }

    /// <summary>
    /// 更新技能购买数量
    /// </summary>
    public virtual void OnUserBuySkillCountComplate(byte buyCount)
    {
    }

    /// <summary>
    /// 相应战车技能对象
    /// </summary>
    public ISkill Skill
    {
        set
        {
            _skill = value;
            // For a non-common skill, loads the free-use count from the current player's entry in
            // TeamMatchedUserItemList, matched by UID.
            if (value != null && value.IsCommonSkill == false)
            {
                var skillTemplet = value.GetSkillTemplate();

                if (skillTemplet != null)
                {
                    var curUserInfo =
                        GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(
                            p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
                    // Uses the Skill getter, which already returns the new value because _skill
                    // was assigned first.
                    remainSkillFreeNum =
                        curUserInfo.MatchedUserSkillInfoList.Find(p => p.SkillID == Skill.SkillID).CanUsedCount;
                }
            }
        }
        get
        {
            return _skill;
        }
    }

    /// <summary>
    /// 获取下一个开火口的索引
    /// </summary>
    /// <returns></returns>
    public byte GetNextFirePosIndex(byte curFirePosIndex)
    {
        var tempIndex = curFirePosIndex;
        tempIndex++;
        // Wraps past the last barrel: with 3 barrels the sequence is 0, 1, 2, 0.
        if (tempIndex >= GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformFirePositionList.Count)
        {
            tempIndex = 0;
        }
        return tempIndex;
    }
}
