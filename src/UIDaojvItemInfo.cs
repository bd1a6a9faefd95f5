/*
 * Drives one battle-item button: InitMenus reads the item's owned count, clamps it to the
 * per-battle limit and sets up the icon, count label and cooldown mask. A press runs useDaojv,
 * then OnUseDaojv, which hands the button to the battle hub's item controller. The remaining count
 * drops only when OnCurrentUserUseDaojvSuccess is called. CheckSelfCD and CheckPublicCD start or
 * extend a cooldown in milliseconds, and UpdateDaojvUIInfo must be called every frame to count it
 * down and redraw the mask. The two subclasses change what OnUseDaojv sends: the healing aura
 * collects nearby teammates, and the medical kit refuses when health is full.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

/// <summary>
/// 道具图标信息
/// </summary>
public class UIDaojvItemInfo : MonoBehaviour
{
    #region 私有
    private UISprite _spriteDaojvMask;

    private GameObject _daojvRemainCountContainer;
    private UILabel _lblDaojvRemainCount;

    private UISprite _spriteDaojv;

	/// <summary>
	/// Starts true and is set false once the remaining count reaches zero; OnCDFinished then hides
	/// the whole button instead of only the mask.
	/// </summary>
	private bool _isDaojvEnabled = true;
    /// <summary>
    /// true-可用，false-不可用
    /// </summary>
	public bool IsDaojvEnabled
	{
		get {
			return _isDaojvEnabled;
		}
		set {
			_isDaojvEnabled = value;
		}
	}

	/// <summary>
	/// 当前装备的道具
	/// </summary>
	public IProp EquippedPropInfo;

	/// <summary>
	/// 剩余可用的道具个数
	/// </summary>
	private int _remainCanUsedDaojvCount;

    /// <summary>
    /// 当前剩余冷却任务
    /// </summary>
    private float _curRemainCDMillisecconds;

	/// <summary>
	/// 当前剩余冷却任务
	/// </summary>
	public float CurRemainCDMillisecconds
	{
		get { return _curRemainCDMillisecconds; }
	}

    /// <summary>
    /// 当前CD时间
    /// </summary>
    private float _curNeedCDTimeMillisecconds;

    /// <summary>
    /// 当前CD时间
    /// </summary>
    public float CurNeedCDTimeMillisecconds
    {
        get { return _curNeedCDTimeMillisecconds; }
    }
    #endregion

    #region 初始化
    /// <summary>
    /// Does nothing while the remaining time is zero. Otherwise it subtracts frame time in
    /// milliseconds: with 1500 remaining of 3000, a 0.016 s frame leaves 1484 and a mask fill of
    /// about 0.495. When the time falls to zero or below, it is clamped to zero and the cooldown
    /// ends.
    /// </summary>
    public void UpdateDaojvUIInfo()
    {
        if (CurRemainCDMillisecconds > 0)
        {
            _curRemainCDMillisecconds -= Time.deltaTime * 1000;
            if (CurRemainCDMillisecconds <= 0)
            {
                _curRemainCDMillisecconds = 0;
                OnCDFinished();
            }
            else
            {
                // The divisor is never zero here, because both CD methods set the total to the
                // same positive value as the remaining time.
                float remainPercent = CurRemainCDMillisecconds / CurNeedCDTimeMillisecconds;
                OnCDPercentChanged(remainPercent);
            }
        }
    }

    /// <summary>
    /// Initializes the menus.
    /// </summary>
    public void InitMenus()
    {
        // Must run before any press or cooldown call, since the label and sprites are looked up
        // here by child name and used by those methods.
        _lblDaojvRemainCount = transform.Find("LableCount").GetComponent<UILabel>();
        int limit = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle;
        // This clamps the owned PropCount to the per-battle upper limit.
        EquippedPropInfo.CurEquipCount = Mathf.Clamp(EquippedPropInfo.PropCount, 0, limit);

        // Uses the same clamp as CurEquipCount: owning 7 with a limit of 5 gives 5, and a negative
        // count gives 0.
        _remainCanUsedDaojvCount = EquippedPropInfo.PropCount;
        _remainCanUsedDaojvCount = Mathf.Clamp(_remainCanUsedDaojvCount, 0, limit);

        _lblDaojvRemainCount.text = _remainCanUsedDaojvCount.ToString();
        _lblDaojvRemainCount.gameObject.SetActive(true);

        _spriteDaojv = transform.Find("SpriteIcon").GetComponent<UISprite>();
        _spriteDaojv.spriteName = EquippedPropInfo.GetPropTemplete().res_id;

        _spriteDaojvMask = transform.Find("SpriteMask").GetComponent<UISprite>();
        // The mask stays hidden and empty until OnBeginCD shows it.
        _spriteDaojvMask.gameObject.SetActive(false);
        _spriteDaojvMask.fillAmount = 0;
    }
    #endregion
	
	#region 使用道具
	/// <summary>
	/// Acts only on press-down, and presses made during a cooldown are ignored.
	/// </summary>
	private void OnPress(bool isPressed)
	{
        if (isPressed)
        {
            if (!_isCDing)//cd就不处理点击
            {
                useDaojv();
            }
        }
    }

    private void useDaojv()
    {
        if (!GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            return;
        }
        if (!GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.IsLive)
        {
            return;
        }
		if (IsDaojvEnabled)
		{
			// Passes no target list; the healing-aura override builds its own, and the medical kit
			// passes this null on.
			OnUseDaojv(null);
		}
	}

    /// <summary>
    /// 用道具
    /// </summary>
    public virtual void OnUseDaojv(List<long> userIDList)
    {
        // The check is repeated because this public virtual method is also reached through
        // subclass overrides.
        if (!GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            return;
        }
		Logger.Log("OnUseDaojv");
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UIDaojvController.OnAfterCurrentUserUseDaojv(this, userIDList);
    }
    #endregion

	#region 道具cd
    /// <summary>
    /// 获取技能模版
    /// </summary>
    /// <returns></returns>
    public t_tank_skill_templete GetSkillTemplate()
    {
        t_item_templete itemTemplate = EquippedPropInfo.GetPropTemplete();
        // List.Find returns null when no skill id matches the item template's skill.
        t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == itemTemplate.skill);
        return skillTemplate;
    }

    /// <summary>
    /// 检查自己cd
    /// </summary>
    public virtual void CheckSelfCD()
    {
        // Only skills with a positive skill_CD start a cooldown. OnBeginCD runs before the
        // comparison, so the mask shows even when a longer cooldown is kept.
        if (GetSkillTemplate().skill_CD > 0)
        {
            OnBeginCD();
            float cdFinalMillisecconds = GetFinalCDMillise();
            // Keeps the longer of the two: with 4000 ms left and a new 3000 ms cooldown, both
            // values stay unchanged.
            if (CurRemainCDMillisecconds < cdFinalMillisecconds)
            {
                _curRemainCDMillisecconds = cdFinalMillisecconds;
                _curNeedCDTimeMillisecconds = cdFinalMillisecconds;
            }
        }
    }

    /// <summary>
    /// 获取最终技能的CD
    /// </summary>
    /// <returns></returns>
    public float GetFinalCDMillise()
    {
        // The template value is returned as it is, and callers treat it as milliseconds.
        float finalSkillCDMillise = 0;
        t_tank_skill_templete skillTemplate = GetSkillTemplate();
        finalSkillCDMillise = skillTemplate.skill_CD;
        Logger.Log("GetFinalSkillCD:" + finalSkillCDMillise);
        return finalSkillCDMillise;
    }

    /// <summary>
    /// 检查该按钮的公共cd
    /// </summary>
    /// <param name="_daojvItemInfo"></param>
    public virtual void CheckPublicCD(UIDaojvItemInfo _daojvItemInfo)
    {
        // The argument is the button whose item was just used. This button joins the cooldown only
        // when that item's skill has skill_public_CD equal to 1 and shares this button's
        // public_CD_group.
        t_item_templete itemTemplate = _daojvItemInfo.EquippedPropInfo.GetPropTemplete();
        t_tank_skill_templete daoJvSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.
                                                    t_tank_skill_templete_List.Find(p => p.id == itemTemplate.skill);
        if (daoJvSkillTemplate.skill_public_CD == 1 &&
            daoJvSkillTemplate.public_CD_group == GetSkillTemplate().public_CD_group)
        {
            OnBeginCD();
            int cdPublicMills = GetPublicCDMills();
            if (CurRemainCDMillisecconds < cdPublicMills)
            {
                _curRemainCDMillisecconds = cdPublicMills;
                _curNeedCDTimeMillisecconds = cdPublicMills;
            }
        }
    }

    public int GetPublicCDMills()
    {
        // The shared cooldown length comes from a game parameter, read under this exact key.
        int pcd = GameSystem.Instance.ResourseManager.GetGameParamIntValue("pubulic_cd");
        return pcd;
    }

    /// <summary>
    /// Set by OnBeginCD and cleared only by OnCDFinished. OnPress checks it, and
    /// OnCurrentUserUseDaojvSuccess checks it to decide whether to hide the button now.
    /// </summary>
    private bool _isCDing = false;
	/// <summary>
	/// cd开始操作
	/// </summary>
	public virtual void OnBeginCD()
	{
        _isCDing = true;
        _spriteDaojvMask.gameObject.SetActive(true);
    }

	/// <summary>
	/// cd进度改变
	/// </summary>
	public virtual void OnCDPercentChanged(float remainPercent)
	{
		_spriteDaojvMask.fillAmount = remainPercent;
    }

	/// <summary>
	/// cd结束操作
	/// </summary>
	public virtual void OnCDFinished()
	{
        _isCDing = false;
		if (!IsDaojvEnabled)
		{
			// An item that ran out during its cooldown is hidden only now, once the cooldown has
			// ended.
			gameObject.SetActive(false);
        }
		else
		{
            _spriteDaojvMask.gameObject.SetActive(false);
            _spriteDaojvMask.fillAmount = 0;
        }
	}
	#endregion

	#region 使用道具成功
    /// <summary>
    /// 当前玩家使用道具成功
    /// </summary>
    public void OnCurrentUserUseDaojvSuccess()
    {
        //更新显示
        _remainCanUsedDaojvCount--;
        _lblDaojvRemainCount.gameObject.SetActive(true);
        // At zero the button is disabled. If a cooldown is running, hiding is left to OnCDFinished
        // so the mask can finish.
        if (_remainCanUsedDaojvCount <= 0)
        {
			_remainCanUsedDaojvCount = 0;
			IsDaojvEnabled = false;
            _lblDaojvRemainCount.gameObject.SetActive(false);
			if (!this._isCDing)
			{
                gameObject.SetActive(false);
            }
			// Refreshes the player's equipped item list once this item is used up.
			GameSystem.Instance.PlayerInfo.PlayerPropInfo.UpdateEquipmentedDaoJvList();
        }
        _lblDaojvRemainCount.text = _remainCanUsedDaojvCount.ToString();
    }
	#endregion
}

/// <summary>
/// 医疗光环道具
/// </summary>
public class UIDaojvYiLiaoGuangZhenItemInfo : UIDaojvItemInfo
{
	public override void OnUseDaojv(List<long> userIDList)
	{
		//使用医疗光环道具
        if (!GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            return;
        }
        // Replaces any list passed in with one built from scratch.
        userIDList = new List<long>();
        //获取半径
        t_tank_skill_templete skillTemplate = GetSkillTemplate();
        var otherPlayerList = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList;
        for (int i = 0; i < otherPlayerList.Count; i++)
        {
            OtherPlayerBattleController otherPlayer = otherPlayerList[i];
            // Only live teammates whose container is within skill_radius of the current player's
            // container are added: with a radius of 10, a teammate 8 units away is included.
            if (otherPlayer.FighterStatus.IsLive && otherPlayer.FighterStatus.IsSameTeam())
            {
                float distance = Vector3.Distance(otherPlayer.PlayerContainer.position, GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position);
                if (distance <= skillTemplate.skill_radius)
                {
                    userIDList.Add(otherPlayer.UserID);
                }
            }
        }
        base.OnUseDaojv(userIDList);
    }
}


/// <summary>
/// 医疗箱道具
/// </summary>
public class UIDaojvYiLiaoXiangItemInfo : UIDaojvItemInfo
{
    public override void OnUseDaojv(List<long> userIDList)
    {
        // Uses an exact comparison with 1.0. At full health a message shows for 2 seconds and the
        // item is not used.
        if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.HPCurrentPercent == 1.0f)
        {
            //如果坦克血量是满的
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.
                ShowMessage1("BATTLE_BLOOD_FULL".Translate(), 2f);
        }
        else
        {
            base.OnUseDaojv(userIDList);
        }
    }
}
