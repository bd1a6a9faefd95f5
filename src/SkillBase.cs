/*
 * Holds the shared state and rules of one tank skill. A factory picks a subclass by the template's
 * expression type, records the user and skill IDs, and preloads the skill's bullet and effect
 * assets one after another before handing the skill back. Fire stores the latest FireParamInfo,
 * and IsCanFire later compares against it so that subclasses can drop stale shots or shots made
 * after death. Cooldown lives in two millisecond fields that CheckSelfCD and CheckPublicCD only
 * ever raise and that FixedUpdate counts down, reporting progress through three assignable
 * callbacks.
 */
using Net.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 技能基类
/// </summary>
public class SkillBase : ISkill, ITechSkill
{
    /// <summary>
    /// 当前射击参数信息
    /// </summary>
    private FireParamInfo _curFireParamInfo;


    /// <summary>
    /// 当前剩余cd，单位毫秒
    /// </summary>
    private float _curRemainCDMillisecconds;

    /// <summary>
    /// 需要cd时间，单位毫秒
    /// </summary>
    private float _curNeedCDTimeMillisecconds;

    /// <summary>
    /// 重新装好子弹时回调
    /// </summary>
    private System.Action _onReloadFinished;

    /// <summary>
    /// 重新装子弹的时候cd变化百分比回调
    /// </summary>
    private System.Action<float> _onReloadPercentChanged;

    /// <summary>
    /// 开始进入cd时候
    /// </summary>
    private System.Action _onBeginReload;

    /// <summary>
    /// 是否是当前用户
    /// </summary>
    private bool _isCurrentUser = false;

    /// <summary>
    /// ID
    /// </summary>
    private int _skillID;

    /// <summary>
    /// 用户ID
    /// </summary>
    private long _userID;

    /// <summary>
    /// 模板数据
    /// </summary>
    private t_tank_skill_templete _skillTemplate;

    /// <summary>
    /// 是否是科技技能
    /// </summary>
    private bool _isTechSkill = false;

    /// <summary>
    /// 用户是否存活
    /// </summary>
    private bool _isUserLive = true;

    /// <summary>
    /// 创建技能
    /// </summary>
    /// <param name="skillID"></param>
    public static void CreateSkill(int skillID, long userID, System.Action<ISkill> onComplete)
    {
        // Stays null when the expression type has no matching case, which makes the factory report
        // failure through onComplete(null).
        SkillBase skill = null;

        // Looks up the template by id in the loaded base data; a missing id leaves it null, and
        // the switch then uses type 0.
        t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);

        switch ((SkillType)(skillTemplate != null ? skillTemplate.skill_expression_type : 0))
        {
            case SkillType.MultipleMissleAttack:
                skill = new SkillMultipleMissleAttack();
                break;
            case SkillType.SingleMissleAttack:
                skill = new SkillSingleMissleAttack();
                break;
            case SkillType.MultipleLaserAttack:
                skill = new SkillMultipleLaserAttack();
                break;
            case SkillType.SingleLaserAttack:
                skill = new SkillSingleLaserAttack();
                break;
            case SkillType.MultipleBulletAttack:
                skill = new SkillMultipleBulletAttack();
                break;
            case SkillType.SingleBulletAttack:
                skill = new SkillSingleBulletAttack();
                break;
            case SkillType.MultipleMagneticAttack:
                skill = new SkillMultipleMagneticAttack();
                break;
            case SkillType.SingleMagneticAttack:
                skill = new SkillSingleMagneticAttack();
                break;
            case SkillType.ReleaseBuff:
                skill = new SkillReleaseBuff();
                break;
            case SkillType.Tech_Rocket:
                skill = new SkillTechSingleMissleAttack();
                break;
            case SkillType.Tech_Laser:
                skill = new SkillTechLaserAttack();
                break;
            case SkillType.Tech_SelfBullet:
                skill = new SkillTechSelfBulletAttack();
                break;
            default:
                break;
        }
        if (skill != null)
        {
            // The IDs are assigned before InitSkill because the asset preload reads the template
            // through SkillID; onComplete fires only after every asset request has answered.
            if (skillTemplate != null)
            {
                skill._userID = userID;
                skill._skillID = skillTemplate.id;
                skill.InitSkill(() =>
                {
                    onComplete(skill);
                });
            }
            else
            {
                // Without a template the skill is handed back uninitialised, with no user ID or
                // skill ID set.
                Logger.LogError("MainDataLibrary.SkillTemplatesList 中没找到技能：" + skillID);
                onComplete(skill);
            }
        }
        else
        {
            // onComplete is invoked even on failure, with null, so the caller must check for it.
            Logger.LogError("初始化技能失败,技能ID:" + skillID);
            onComplete(null);
        }
    }

    /// <summary>
    /// 检查是否可以播放射击特效
    /// </summary>
    /// <returns></returns>
    public virtual bool IsCanPlayFireEffect()
    {
        bool isCan = true;
        // Fire effects are allowed only when the user's quality setting passes the check for the
        // Fast level; this result always replaces the initial true.
        isCan = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
        return isCan;
    }

    /// <summary>
    /// 获得射击目标点
    /// </summary>
    /// <param name="firePos"></param>
    /// <param name="fireDir"></param>
    /// <returns></returns>
    public virtual Vector3 GetFireTargetPostion(Vector3 firePos,Vector3 fireDir)
    {
        //存放射击目标点（最远距离）      
        Vector3 toPos = firePos + fireDir.normalized * 1000;
        //假设射线射到地面以下将搜索不到碰撞体
        //射线起始位于坦克高度
        Vector3 firstFirePos = firePos;
        // Only the origin height changes; the direction keeps any vertical component, and
        // RaycastAll is given no length limit here.
        firstFirePos.y = 1;

        //射线信息：相对于射线起始点的信息
        RaycastHit[] selfFireHits = Physics.RaycastAll(firstFirePos, fireDir);

        // Hits are ordered nearest first, so the loop below meets the closest tank before any
        // farther one.
        List<RaycastHit> fireHitList = selfFireHits.SortByCustom(
            (RaycastHit x, RaycastHit y) =>
            {
                return x.distance.CompareTo(y.distance);
            }).ToList();

        //遍历所以可能打中的碰撞体
        Vector3 firstHitPos = Vector3.zero;

        // Only a non-trigger hit whose parent carries UserBattleBaseInfo ends the search; other
        // solid hits, such as walls, are passed over, so the result is either the nearest tank or
        // the point 1000 units out.
        for (int i = 0; i < fireHitList.Count; i++)
        {
            RaycastHit hit = fireHitList[i];

            //子弹会和触发器碰撞，需要过滤掉碰撞体
            if (hit.collider && !hit.collider.isTrigger)
            {
                firstHitPos = hit.point;

                //如果击中坦克零件，则将瞄准点调为坦克Y中心线，防止斜手炮火
                if (hit.transform.parent)
                {
                    UserBattleBaseInfo hitTankInfo = hit.transform.parent.GetComponent<UserBattleBaseInfo>();
                    if (hitTankInfo)
                    {
                        // Example: a hit on a tank part at y 0.4, whose container collider centre
                        // is at y 1.2, yields an aim point at y 1.2.
                        firstHitPos.y = hitTankInfo.PlayerContainer.collider.bounds.center.y;
                        toPos = firstHitPos;
                        break;
                    }
                }
            }
        }
        return toPos;
    }

    /// <summary>
    /// 初始化技能
    /// </summary>
    /// <param name="onComplate"></param>
    public virtual void InitSkill(System.Action onComplate)
    {
        // Overrides must still end by calling onComplate, or the factory's callback never runs.
        InitAssetsData(onComplate);
    }

    private void loadAssetsData(string assetID, System.Action<bool, Object> onComplete)
    {
        // A failed load is only logged; the callback still receives the outcome, so the loading
        // chain keeps going.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(assetID, null, (bool success, Object unityObj) =>
            {
                if (!success)
                {
                    Logger.Log("加载资源失败,assetID:" + assetID);
                }
                if (onComplete != null)
                {
                    onComplete(success, unityObj);
                }
            }, true);
    }

    /// <summary>
    /// 初始化资源数据
    /// </summary>
    public void InitAssetsData(System.Action onComplete)
    {
        // Reads through GetSkillTemplate, so _skillID must already be set.
        t_resource_skill_templete skillResTemplate = GetSkillResourceTemplate();

        //子弹，射击特效、打中特效、击中坦克特效
        List<string> assetIDList = new List<string>();

        if (skillResTemplate != null)
        {
            assetIDList.Add(skillResTemplate.bullet_ID);
            assetIDList.Add(skillResTemplate.gunpoint_effect);
            assetIDList.Add(skillResTemplate.hit_tank_effect);
            assetIDList.Add(skillResTemplate.hit_wall_effect);
        }
        // Empty or null IDs are dropped, so a skill with no resource template or no assets calls
        // onComplete at once.
        assetIDList = assetIDList.Where((p) => !string.IsNullOrEmpty(p)).ToList();
        beginInitAssetData(0, assetIDList.ToArray(), onComplete);

    }

    /// <summary>
    /// 开始初始化数据
    /// </summary>
    /// <param name="index"></param>
    /// <param name="assetIDList"></param>
    /// <param name="onComplete"></param>
    private void beginInitAssetData(int index, string[] assetIDList, System.Action onComplete)
    {
        // Loads the IDs strictly one at a time: each completion starts the next index, and
        // onComplete runs once index reaches the array length, whether or not the loads succeeded.
        if (assetIDList.Length > index)
        {
            loadAssetsData(assetIDList[index], (bool success, Object unityObj) =>
            {
                beginInitAssetData(index + 1, assetIDList, onComplete);
            });
        }
        else
        {
            onComplete();
        }
    }

    /// <summary>
    /// 射击
    /// </summary>
    /// <param name="fireParamInfo"></param>
    public virtual void Fire(FireParamInfo fireParamInfo)
    {
        //当前射击参数信息保存起来，服务器带来的射击消息可能和客户端预测的有差别
        _curFireParamInfo = fireParamInfo;

        // Only the local player's skill notifies the skill UI, which receives both the skill and
        // the shot parameters.
        if (IsCurrentUser)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankSkillController.OnAfterCurrentUserFire(this, fireParamInfo);
        }
    }

    /// <summary>
    /// 影响技能
    /// </summary>
    public virtual void FixedUpdate()
    {
        //如果在cd中
        if (CurRemainCDMillisecconds > 0)
        {
            // Counts down by the physics step in milliseconds. For example, a 0.02 s fixed step
            // removes 20 ms per call, so a 1000 ms CD ends after 50 steps.
            _curRemainCDMillisecconds -= Time.fixedDeltaTime * 1000;
            //完成cd
            if (CurRemainCDMillisecconds <= 0)
            {
                // Clamped to zero so that the in-CD test above turns false and OnCDFinished is
                // raised once.
                _curRemainCDMillisecconds = 0;

                if (OnCDFinished != null)
                {
                    OnCDFinished();
                }
            }
            else
            {
                //范围在0到1之间
                if (OnCDPercentChanged != null)
                {
                    // Remaining time over total time, so the value starts near 1 and falls toward
                    // 0; for example, 300 of 1000 ms left gives 0.3. Both fields are always set
                    // together to the same positive value, so the divisor is nonzero whenever this
                    // runs.
                    float changeValue = CurRemainCDMillisecconds / CurNeedCDTimeMillisecconds;
                    OnCDPercentChanged(changeValue);
                }

            }
        }
    }

    /// <summary>
    /// 检查自身的cd
    /// </summary>
    public virtual void CheckSelfCD()
    {

        // Skills whose template CD is zero never enter their own cooldown; the template must exist
        // here.
        if (GetSkillTemplate().skill_CD > 0)
        {
            //开始进入cd
            if (OnBeginCD != null)
            {
                // OnBeginCD fires on every qualifying call, even when the longer remaining CD
                // below is kept.
                OnBeginCD.Invoke();
            }

            float skillCD = GetFinalSkillCDMillise();

            //新手战斗引导
            if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && IsCommonSkill)
            {
                // During battle teaching, common skills use the CD read from this game parameter
                // instead of the computed one.
                skillCD = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("NewbieGuide_CommonSkill_CD");
            }

            //只设置大的CD
            if (this.CurRemainCDMillisecconds < skillCD)
            {
                // A shorter new CD never cuts an existing longer one; both fields are set
                // together, so the progress ratio restarts at 1.
                _curRemainCDMillisecconds = skillCD;
                _curNeedCDTimeMillisecconds = skillCD;
            }
        }
    }

    /// <summary>
    /// 获得实际技能cd
    /// </summary>
    /// <returns></returns>
    public float GetFinalSkillCDMillise()
    {
        float finalSkillCD = 0;
        t_tank_skill_templete skillTemplate = GetSkillTemplate();

        //普通技能少数值影响CD时间
        if (IsCommonSkill)
        {
            float parameter = 0;//射速参数

            // The fire-rate value comes from the user's props; if the player is not found, it
            // stays 0 before being passed on.
            UserBattleBaseInfo ubi = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
            if (ubi != null)
            {
                parameter = ubi.FighterStatus.UserPropsInfo.FireRPM;
            }

            // The fire-rate value and the template CD both go to CommonService, which returns the
            // milliseconds used.
            finalSkillCD = GameSystem.Instance.CommonService.GetSkillCDMillise(parameter, skillTemplate.skill_CD);
        }
        else//非普通技能
        {
            // Other skills use the template CD unchanged.
            finalSkillCD = skillTemplate.skill_CD;
        }
        return finalSkillCD;
    }

    /// <summary>
    /// 检查公共cd
    /// </summary>
    /// <param name="skill"></param>
    public virtual void CheckPublicCD(ISkill skill)
    {
        //发射出去的技能自身影响公共CD，并且同公共CD组时
        if (skill.IsTrigPublicCD && skill.GetSkillTemplate().public_CD_group == this.GetSkillTemplate().public_CD_group)
        {
            // Reached only when the fired skill triggers public CD and shares this skill's public
            // CD group.
            if (OnBeginCD != null)
            {
                OnBeginCD.Invoke();
            }

            // The length comes from one global game parameter, not from either skill's template,
            // so every group waits the same time.
            int publicCDMills = skill.GetPublicCDMills();
            //开始进入cd
            if (this.CurRemainCDMillisecconds < publicCDMills)
            {
                // As in CheckSelfCD, only a longer CD replaces the current one.
                _curRemainCDMillisecconds = publicCDMills;
                _curNeedCDTimeMillisecconds = publicCDMills;
            }
        }
    }

    /// <summary>
    /// 当前剩余cd，单位毫秒
    /// </summary>
    public float CurRemainCDMillisecconds { get { return _curRemainCDMillisecconds; } }

    /// <summary>
    /// 需要cd时间，单位毫秒
    /// </summary>
    public float CurNeedCDTimeMillisecconds { get { return _curNeedCDTimeMillisecconds; } }

    /// <summary>
    /// 重新装好子弹时回调
    /// </summary>
    public System.Action OnCDFinished
    {
        get
        {
            return _onReloadFinished;

        }
        set
        {
            _onReloadFinished = value;
        }
    }

    /// <summary>
    /// 重新装子弹的时候cd变化百分比回调
    /// </summary>
    public System.Action<float> OnCDPercentChanged
    {
        get
        {
            return _onReloadPercentChanged;

        }
        set
        {
            _onReloadPercentChanged = value;
        }
    }

    /// <summary>
    /// 开始进入cd时候
    /// </summary>
    public System.Action OnBeginCD
    {
        get
        {
            return _onBeginReload;

        }
        set
        {
            _onBeginReload = value;
        }
    }

    /// <summary>
    /// 是否是当前用户
    /// </summary>
    public bool IsCurrentUser
    {
        get { return _isCurrentUser; }
        set
        {
            _isCurrentUser = value;

        }
    }

    /// <summary>
    /// 技能ID
    /// </summary>
    public int SkillID { get { return _skillID; } }

    /// <summary>
    /// 技能表现类型
    /// </summary>
    public SkillType SkillType { get { return (SkillType)GetSkillTemplate().skill_expression_type; } }

    /// <summary>
    /// 是否触发公共cd
    /// </summary>
    public bool IsTrigPublicCD { get { return GetSkillTemplate().skill_public_CD == 1; } }

    /// <summary>
    /// 使用者ID
    /// </summary>
    public long UserID { get { return _userID; } }

    /// <summary>
    /// 获得技能模板
    /// </summary>
    /// <returns></returns>
    public t_tank_skill_templete GetSkillTemplate()
    {
        // Cached on the first successful lookup; if the id is missing, null is not cached and the
        // search repeats on every call.
        if (_skillTemplate == null)
        {
            _skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == SkillID);
        }
        return _skillTemplate;
    }


    /// <summary>
    /// 获得技能模板
    /// </summary>
    /// <returns></returns>
    public virtual t_resource_skill_templete GetSkillResourceTemplate()
    {
        t_tank_skill_templete skillTemplate = GetSkillTemplate();

        // A template with an empty skill_res has no resource template, and null is returned.
        if (!string.IsNullOrEmpty(skillTemplate.skill_res))
        {
            return GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemplate.skill_res);
        }
        return null;
    }

    /// <summary>
    /// 获得公共cd所需时间,单位毫秒
    /// </summary>
    /// <returns></returns>
    public int GetPublicCDMills()
    {
        // Every skill returns the same global value, whatever its template says.
        return GameSystem.Instance.ResourseManager.GetGameParamIntValue("pubulic_cd");
    }

    /// <summary>
    /// 检查自己是否能够攻击任意目标
    /// </summary>
    public bool CheckIsAttackValid()
    {
        bool isAttackValid = false;
        // Skills of other users always report false.
        if (IsCurrentUser)
        {
            //科技技能，这类技能打的是自己或全屏所以默认为有效
            if (IsTechSkill)
            {
                isAttackValid = true;
            }
            else
            {
                isAttackValid = true;

                CurrentPlayerBattleController currentPlayerBC = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController;
                Vector3 aimedPosition = currentPlayerBC.TransformMediumAimPostion.position;
                Vector3 userEmporsition = currentPlayerBC.PlayerContainer.position;
                // The ray starts at the player's position lifted to the aim point's height and
                // runs exactly as far as the aim point, so only obstacles between the two count.
                userEmporsition.y = aimedPosition.y;

                RaycastHit[] raycassHitList = Physics.RaycastAll(userEmporsition, aimedPosition - userEmporsition, Vector3.Distance(aimedPosition, userEmporsition));
                foreach (var hitItem in raycassHitList)
                {
                    // Any hit collider other than an AttackPartInfo or a
                    // FreezeTankRigidbodyController makes the attack invalid; one blocker is
                    // enough, so hit order does not matter.
                    if (hitItem.collider)
                    {
                        BattleItem battleItem = hitItem.collider.GetComponent<BattleItem>();
                        if (battleItem && battleItem is AttackPartInfo)//攻击区域
                        {
                            continue;
                        }

                        FreezeTankRigidbodyController frt = hitItem.collider.GetComponent<FreezeTankRigidbodyController>();
                        if (frt)//虚拟坦克
                        {
                            continue;
                        }
                        isAttackValid = false;
                        break;
                    }
                }
            }
        }
        return isAttackValid;
    }

    /// <summary>
    /// 是否是普通技能
    /// </summary>
    public bool IsCommonSkill
    {
        get
        {
            return GetSkillTemplate().skill_type == 2;
        }
    }

    /// <summary>
    /// 获得开炮口索引
    /// </summary>
    /// <param name="curFirePosIndex">同枪口索引</param>
    /// <returns></returns>
    public byte GetFireBarrelIndex(byte curFirePosIndex)
    {
        byte filPostionIndex = 0;

        UserBattleBaseInfo ubi = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (ubi)
        {
            // Wraps the running index over the muzzle count and makes it 1-based. For example,
            // index 5 with 4 muzzles gives 5 % 4 = 1, then 2; without the player the result is 1.
            filPostionIndex = (byte)(curFirePosIndex % ubi.TransformFirePositionList.Count);
        }
        filPostionIndex += 1;

        return filPostionIndex;
    }

    /// <summary>
    /// 发射技能
    /// </summary>
    /// <param name="aimedUser"></param>
    public virtual void Fire(long aimedUser)
    {
    }

    /// <summary>
    /// 播放技能音效
    /// </summary>
    /// <param name="firePos"></param>
    public virtual void PlaySkillSound(Vector3 firePos)
    {
        // Distance is measured from the local player, so sounds farther away than the
        // SoundEffMonitorDisance parameter are skipped.
        float distance = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, firePos);
        int maxDistance = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");

        if (distance <= maxDistance)
        {
            Net.Model.t_tank_skill_templete skillTemplete = GetSkillTemplate();

            //播放炮弹飞行音效
            SoundManager.SoundMode skillSound = (SoundManager.SoundMode)skillTemplete.sound_skill;
            // The template's sound_skill number is cast straight to a SoundMode value and played
            // at the fire position.
            GameSystem.Instance.SoundManager.Play(skillSound, null, firePos);
        }
    }

    /// <summary>
    /// 是否是科技技能
    /// </summary>
    public bool IsTechSkill { get { return _isTechSkill; } set { _isTechSkill = value; } }

    /// <summary>
    /// 设置坦克炮座转动
    /// </summary>
    /// <param name="missileParamInfo"></param>
    public void SetTankTurretRotation(MissileFireParamInfo missileParamInfo)
    {
        UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        UserBattleBaseInfo targetUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);

        if (fireUser == null)
        {
            Logger.LogError("没找到开炮者:" + UserID);
            return;
        }

        if (targetUser == null)
        {
            Logger.Log("没找到要瞄准的robot:" + missileParamInfo.TrackedUserID);
            return;
        }

        //基本偏移方向
        Vector3 relativeDir = targetUser.PlayerContainer.position - fireUser.PlayerContainer.position;
        // Height is dropped so that LookRotation in the zero case below turns the turret only
        // around the vertical axis.
        relativeDir.y = 0;

        //要打中目标需要多偏的角度
        float neddOffsetAngle = targetUser.CurTankMeshBoundsZ / 2 + 3;//最大可能的tank的宽度
        float distance = Vector3.Distance(targetUser.PlayerContainer.position, fireUser.PlayerContainer.position);
        // needAngle is the angle that half the target's Z size plus 3 units spans at that
        // distance. For example, a Z size of 4 at distance 5 gives atan(5/5) = 45 degrees.
        float needAngle = Mathf.Atan(neddOffsetAngle / distance) * Mathf.Rad2Deg;

        //最大允许偏移角度
        float allowMaxAngle = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("AIMaxOffsetAngle");

        //炮塔旋转角度
        byte randonNum = missileParamInfo.RotateRandomNum;
        //值越大，往左偏移
        if (randonNum <= 100 && randonNum > 50)
        {
            // For values 51 to 100 the extra angle is (n-50)*max/50, from just above 0 up to max.
            // For example, max 10 and n 75 add 5, so the turret turns by needAngle + 5 on top of
            // its current rotation.
            float minusMyltiple = ((randonNum - 50) * allowMaxAngle / 50);
            fireUser.TankTurretContainer.Rotate(new Vector3(0, needAngle + minusMyltiple, 0));
        }
        //小于50，往右偏移
        else if (randonNum <= 50 && randonNum > 0)
        {
            // For values 1 to 50 the same formula gives a value from about -max up to 0, and the
            // sum is negated; for example, n 25 with max 10 turns by -(needAngle - 5). Values
            // above 100 leave the turret untouched.
            float minusMyltiple = ((randonNum - 50) * allowMaxAngle / 50);
            fireUser.TankTurretContainer.Rotate(new Vector3(0, -1 * (needAngle + minusMyltiple), 0));
        }
        //等于零的靠真实坐标瞄准
        else if (randonNum == 0)
        {
            // Only 0 faces the turret exactly at the target, replacing its rotation instead of
            // adding to it.
            fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(relativeDir);
        }
    }

    /// <summary>
    /// 用户已经被击中(死亡，等待复活阶段)
    /// </summary>
    public virtual void OnDead()
    {
        // Clearing the stored shot makes IsCanFire false for any shot still being played out;
        // OnUserRelive does not restore it, so only a new Fire does.
        _curFireParamInfo = null;
        _isUserLive = false;
    }

    /// <summary>
    /// 用户复活
    /// </summary>
    public void OnUserRelive()
    {
        _isUserLive = true;
    }

    /// <summary>
    /// 当前是否能够开炮
    /// 主要过滤掉一个模式的子弹因为有两个模式，只能有一个会开始
    /// 该方法通过_curFireParamInfo参数
    /// </summary>
    /// <param name="fireParamInfo"></param>
    /// <returns></returns>
    public bool IsCanFire(FireParamInfo fireParamInfo)
    {
        bool isCan = false;
        // A shot may continue only while the user lives, the game is in battle and it is still the
        // FireParamInfo most recently passed to Fire, so a later Fire stops the remaining steps of
        // an earlier one.
        if (_isUserLive && GameSystem.Instance.CurrentGameState == GameState.Battle && _curFireParamInfo != null && _curFireParamInfo == fireParamInfo)
        {
            isCan = true;
        }
        return isCan;
    }

    /// <summary>
    /// 重置火箭科技的射击数量
    /// </summary>
    public void ResetRocketTechShootNum()
    {
        UserBattleBaseInfo user = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(this.UserID);
        // Only the user's first Rocket technology is reset, and only when it is a RocketTechnical.
        TechnologyBaseInfo tbf = user.TechnologyList.Find(p => p.TechnologyType == TechItemType.Rocket);
        if (tbf is RocketTechnical)
        {
            var rt2 = (tbf as RocketTechnical);
            rt2.ClearShootRocketNum();
        }
    }
}
