/*
 * Holds one tank's battle-side state and behaviour as a component on the player object. It finds
 * the tank hierarchy lazily under "PlayerContainer" and caches each transform, renderer list and
 * controller on first use. Its FighterStatus is looked up in the level's AllFighters by UserID, so
 * UserID must be set first. Each FixedUpdate moves the tank in one of two control modes driven by
 * CurrentTankStatusInfo, and each Update refreshes view range, wheels, tracks, engine sound,
 * technologies and buffs. Server-driven callbacks (hit, death, relive, prop changes, buffs, kills)
 * update FighterStatus and the visuals. OnPlayerBuildBaseDataComplate must run before battle
 * updates start, because that is where the buff manager used by Update is created.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 游戏玩家的基础信息
/// </summary>
public class UserBattleBaseInfo : BattleItem
{
    /// <summary>
    /// 可视范围半径
    /// </summary>
    private float? _gameViewMaxDistance = 150;

    /// <summary>
    /// 触发地表凸起显示的最小移动差距
    /// </summary>
    private float _minMarksDistance = 0.5f;

    /// <summary>
    /// 玩家可视状态
    /// </summary>
    private PlayerVisibleState _playerVisibleState = PlayerVisibleState.Visible;

    /// <summary>
    /// 玩家是否在可视范围内
    /// </summary>
    private bool _isInGameView = true;

    /// <summary>
    /// 玩家类型
    /// </summary>
    private PlayerType _playerType;

    /// <summary>
    /// 标记玩家的主要数据是否构造完成
    /// </summary>
    private bool _isPlayerBuildBaseDataComplated;

    /// <summary>
    /// 标记玩家所有数据构造是否构造完成
    /// </summary>
    private bool _isPlayerBuildAllComplated;

    /// <summary>
    /// 玩家坦克模型包围盒的Z向大小
    /// </summary>
    private float _curTankMeshBoundsZ;

    /// <summary>
    /// 玩家所有Buff的管理
    /// </summary>
    private UserBuffManager _userBuffManager;

    /// <summary>
    /// 包含的技术资源
    /// </summary>
    private List<string> _tankTechResIDList;

    /// <summary>
    /// 包含的技术资源
    /// </summary>
    private List<string> _tankSkillResIDList;

    /// <summary>
    /// 用户的技术列表
    /// </summary>
    private List<TechnologyBaseInfo> _technologyList;

    /// <summary>
    /// 控制坦克轮子等
    /// </summary>
    private TankWheelsController _tankWheelsController;

    /// <summary>
    /// 控制坦克履带等
    /// </summary>
    private TankTrackController _tankTrackController;

    /// <summary>
    /// 玩家技能列表
    /// </summary>
    private List<ISkill> _userSkillList;

    /// <summary>
    /// 玩家ID
    /// </summary>
    private long _userID;

    /// <summary>
    /// 玩家整体坦克的信息
    /// </summary>
    private FighterStatus _fighterStatus;

    /// <summary>
    /// 坦克车身底部Mesh
    /// </summary>
    private Transform _transformPlayerTankBottom;

    /// <summary>
    /// 坦克炮台的容器
    /// </summary>
    private Transform _tankTurretContainer;

    /// <summary>
    /// 坦克炮台Mesh
    /// </summary>
    private Transform _transformPlayerTankTurret;

    /// <summary>
    /// 锁定目标的Vector
    /// </summary>
    private Transform _transformMediumAimPostion;

    /// <summary>
    /// 所有开火点的组
    /// </summary>
    private List<Transform> _transformFirePositionList;

    /// <summary>
    /// 坦克对象
    /// </summary>
    private Transform _playerTank;

    /// <summary>
    /// 坦克车身 和 炮塔 Mesh 的材质
    /// </summary>
    private List<Material> _tankMatList;

    /// <summary>
    /// 坦克车身Mesh模型
    /// </summary>
    private Transform _transformTankMeshRender;

    /// <summary>
    /// 玩家的刚体
    /// </summary>
    private Rigidbody _userRigidbody;

    /// <summary>
    /// 玩家坦克容器
    /// </summary>
    private Transform _playerTankContainer;

    /// <summary>
    /// 玩家容器
    /// </summary>
    private Transform _playerContainer;

    /// <summary>
    /// 显示Buff的容器
    /// </summary>
    private Transform _buffContainer;

    /// <summary>
    /// 加载在炮塔上的附属对象的容器
    /// </summary>
    private Transform _turretAdditionalContainer;

    /// <summary>
    /// 选中使用道具时玩家身上的特效容器
    /// </summary>
    private Transform _transformUseEffectContainer;
    /// <summary>
    /// 用户技术加载容器
    /// </summary>
    private Transform _techContainer;
    /// <summary>
    /// 玩家发射的子弹容器
    /// </summary>
    private Transform _bulletContainer;

    /// <summary>
    /// 冻结坦克刚体（无法移动）控制器
    /// </summary>
    private FreezeTankRigidbodyController _freezeTankRigidbodyController;

    /// <summary>
    /// 移动音效是否正在播放
    /// </summary>
    private bool _isTankMoveAudioPlaying;

    /// <summary>
    /// 上一次生成写痕迹的距离
    /// </summary>
    private float _lastTrackMarksDistance;

    /// <summary>
    /// 玩家服务器位置的辅助标记
    /// </summary>
    private GameObject _playerServerPosFlag;

    /// <summary>
    /// 玩家客户端位置的辅助标记
    /// </summary>
    private GameObject _playerClientPosFlag;

    /// <summary>
    /// 设置需要显示玩家位置的辅助标记
    /// </summary>
    private bool _isShowPlayerPos_Debug;

    /// <summary>
    /// 机器人寻路的Render
    /// </summary>
    private LineRenderer _robotPathRender;

    /// <summary>
    /// 机器人的移动目标列表
    /// </summary>
    private List<Vector3> _moveTargetList;

    /// <summary>
    /// 玩家音效数据
    /// </summary>
    private AudioSource _tankMoveAudioSource;

    /// <summary>
    /// 地图扰乱情况（野外或机场）
    /// </summary>
    private bool _isMapDistubed;

    /// <summary>
    /// 构造方法
    /// </summary>
    public UserBattleBaseInfo()
    {

    }

    /// <summary>
    /// 获取、设置玩家类型
    /// </summary>
    public PlayerType PlayerType
    {
        get { return _playerType; }
        set { _playerType = value; }
    }

    /// <summary>
    /// 玩家的主要数据是否构造完成
    /// </summary>
    public bool IsPlayerBuildBaseDataComplated
    {
        get { return _isPlayerBuildBaseDataComplated; }
        set { _isPlayerBuildBaseDataComplated = value; }
    }

    /// <summary>
    /// 玩家所有数据构造是否构造完成
    /// </summary>
    public bool IsPlayerBuildAllComplated
    {
        get { return _isPlayerBuildAllComplated; }
        set { _isPlayerBuildAllComplated = value; }
    }

    /// <summary>
    /// 玩家是否可以被瞄准
    /// </summary>
    /// <returns>玩家是否可以被瞄准</returns>
    public override bool IsAimAble()
    {
        // The flag starts true and is cleared by the first failing check: same-team fighters,
        // players outside the current game view, players whose stored visible state is Hidden, and
        // dead fighters. Each later check is guarded by isAimable, so once it is false the rest
        // are skipped. For example, a live enemy with IsInGameView false returns false at the
        // second check.
        bool isAimable = true;
        if (FighterStatus.IsSameTeam())
        {
            isAimable = false;
        }

        if (isAimable && !IsInGameView)
        {
            isAimable = false;
        }

        if (isAimable && PlayerVisibleState == PlayerVisibleState.Hidden)
        {
            isAimable = false;
        }

        if (isAimable && !FighterStatus.IsLive)
        {
            isAimable = false;
        }

        return isAimable;
    }

    /// <summary>
    /// 获取玩家坦克的模型包围盒的大小
    /// </summary>
    public float CurTankMeshBoundsZ
    {
        get
        {
            // The value stays 0 until OnPlayerBuildAllComplate stores the half-extent along z of
            // the Mesh object's SkinnedMeshRenderer bounds.
            return _curTankMeshBoundsZ;
        }
    }

    /// <summary>
    /// 获取、设置玩家的Buff管理
    /// </summary>
    public UserBuffManager UserBuffManager
    {
        get
        {
            return _userBuffManager;
        }

        set
        {
            _userBuffManager = value;
        }
    }

    /// <summary>
    /// 获取玩家的坦克的资源ID
    /// </summary>
    /// <returns>玩家的坦克的资源ID</returns>
    public string GetTankResID()
    {
        // Goes through the lazily found FighterStatus, so a UserID with no match in AllFighters
        // leaves nothing to delegate to.
        return FighterStatus.GetTankResID();
    }

    /// <summary>
    /// 获取坦克的所有技术资源ID
    /// </summary>
    /// <returns>坦克的所有技术的资源ID</returns>
    public List<string> GetTankTechResIDList()
    {
        // The list is built only once and then cached, so technologies added to TechnologyList
        // afterwards are not reflected. Accelerate adds two IDs: the flow-light and flow-light
        // mask resource IDs, each resolved by name through ResourseManager. Shield, Rocket and Fix
        // add one prefab name from TankBuilder for the Battle state. None and any other type add
        // nothing. Example: one Accelerate and one Shield technology give three entries. Unlike
        // the skill list, duplicates are kept.
        if (_tankTechResIDList == null)
        {
            _tankTechResIDList = new List<string>();
            for (int i = 0; i < TechnologyList.Count; i++)
            {
                TechnologyBaseInfo techBaseInfo = TechnologyList[i];
                t_skin_templete skintTempldate = techBaseInfo.GetTechTemplate();
                // skin_type is a raw number from the template and is cast straight to
                // TechItemType, so values with no enum member fall into the default branch and add
                // nothing.
                TechItemType techItemType = (TechItemType)skintTempldate.skin_type;
                switch (techItemType)
                {
                    case TechItemType.None:
                        break;
                    case TechItemType.Accelerate:  // 喷焰
                        ResourseItemInfo flowLightItemInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(skintTempldate.GetFlowLightResID());
                        ResourseItemInfo flowLightMaskItemInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(skintTempldate.GetFlowLightMaskID());
                        this._tankTechResIDList.Add(flowLightItemInfo.ResourceID);
                        this._tankTechResIDList.Add(flowLightMaskItemInfo.ResourceID);
                        break;
                    case TechItemType.Shield:
                    case TechItemType.Rocket:
                    case TechItemType.Fix:
                        string dynamicPartPrefabName = TankBuilder.GetTechRes(skintTempldate, GameState.Battle);
                        this._tankTechResIDList.Add(dynamicPartPrefabName);
                        break;
                    default:
                        break;
                }
            }
        }

        return _tankTechResIDList;
    }

    /// <summary>
    /// 获取用户的技能的所有资源ID
    /// </summary>
    /// <returns>技能涉及的所有资源的ID</returns>
    public List<string> GetTankSkillResIDList()
    {
        // Like the technology list, this is built once and cached. Each skill adds up to four IDs
        // from its resource template: bullet, gunpoint effect, wall-hit effect and tank-hit
        // effect. Null or empty fields are skipped. Example: two skills sharing the same bullet_ID
        // and each having one hit effect yield the bullet once, after the Distinct below.
        if (_tankSkillResIDList == null)
        {
            _tankSkillResIDList = new List<string>();
            for (int i = 0; i < UserSkillList.Count; i++)
            {
                ISkill skill = UserSkillList[i];
                t_resource_skill_templete t_resource_skill_templete = skill.GetSkillResourceTemplate();
                if (!string.IsNullOrEmpty(t_resource_skill_templete.bullet_ID))
                {
                    _tankSkillResIDList.Add(t_resource_skill_templete.bullet_ID);
                }

                if (!string.IsNullOrEmpty(t_resource_skill_templete.gunpoint_effect))
                {
                    _tankSkillResIDList.Add(t_resource_skill_templete.gunpoint_effect);
                }

                if (!string.IsNullOrEmpty(t_resource_skill_templete.hit_wall_effect))
                {
                    _tankSkillResIDList.Add(t_resource_skill_templete.hit_wall_effect);
                }

                if (!string.IsNullOrEmpty(t_resource_skill_templete.hit_tank_effect))
                {
                    _tankSkillResIDList.Add(t_resource_skill_templete.hit_tank_effect);
                }
            }

            // 去掉重复数据
            _tankSkillResIDList = _tankSkillResIDList.Distinct().ToList();
        }

        return _tankSkillResIDList;
    }

    /// <summary>
    /// 玩家的数据基础成功后，调用此方法
    /// </summary>
    public virtual void OnPlayerBuildBaseDataComplate()
    {
        // Physics may no longer rotate the body. Hull and turret rotation are written directly by
        // the movement code and by server sync, so collisions must not spin the tank.
        UserRigidbody.freezeRotation = true;

        // 建立Buff管理
        UserBuffManager = new UserBuffManager();
        // Init receives this instance. UpdateBuff, OnDead, OnUserGetBuff and OnUserRemoveBuff all
        // call the manager without a null check, so this method has to run before any of them.
        UserBuffManager.Init(this);
    }

    /// <summary>
    /// 玩家所有数据构造成功后，调用此方法
    /// </summary>
    public virtual void OnPlayerBuildAllComplate()
    {
        // 设置坦克模型的阴影
        Renderer[] childRenderList = this.GetComponentsInChildren<Renderer>();
        // Every child renderer, including turret and attachments, casts shadows but does not
        // receive them.
        foreach (Renderer r in childRenderList)
        {
            r.castShadows = true;
            r.receiveShadows = false;
        }

        // Requires the "Mesh" child to carry a SkinnedMeshRenderer; extents.z is half the bounds'
        // depth, e.g. a 6‑unit long hull stores 3.
        this._curTankMeshBoundsZ = TransformTankMeshRender.GetComponent<SkinnedMeshRenderer>().bounds.extents.z;

        // Evaluates view range once as soon as the model is complete, so visibility is correct
        // before the first battle Update.
        this.UpdateGameView();
    }

    #region Public properties

    /// <summary>
    /// 玩家选择的技术列表
    /// </summary>
    public List<TechnologyBaseInfo> TechnologyList
    {
        get
        {
            // The getter never returns null: a null field, including one set to null through the
            // setter, is replaced by a new empty list that is then cached.
            if (this._technologyList == null)
            {
                this._technologyList = new List<TechnologyBaseInfo>();
            }

            return this._technologyList;
        }

        set
        {
            this._technologyList = value;
        }
    }

    /// <summary>
    /// 获取、设置控制坦克轮子等的控制器
    /// </summary>
    public TankWheelsController TankWheelsController
    {
        get
        {
            return _tankWheelsController;
        }
        
        set
        {
            _tankWheelsController = value;
        }
    }

    /// <summary>
    /// 获取、设置控制坦克履带等的控制器
    /// </summary>
    public TankTrackController TankTrackController
    {
        get
        {
            return _tankTrackController;
        }

        set
        {
            _tankTrackController = value;
        }
    }

    /// <summary>
    /// 玩家技能列表
    /// </summary>
    public List<ISkill> UserSkillList
    {
        get
        {
            // Same lazy rule as TechnologyList: a null field becomes a fresh empty list, so
            // callers can loop without null checks.
            if (this._userSkillList == null)
            {
                this._userSkillList = new List<ISkill>();
            }

            return this._userSkillList;
        }

        set
        {
            this._userSkillList = value;
        }
    }

    /// <summary>
    /// 当前玩家Id
    /// </summary>
    public long UserID
    {
        get
        {
            return this._userID;
        }

        set
        {
            this._userID = value;
        }
    }

    /// <summary>
    /// 玩家整体坦克的信息
    /// </summary>
    public FighterStatus FighterStatus
    {
        get
        {
            // Searches AllFighters for the entry whose UserID matches this one. A found entry is
            // cached for good. A null result is not cached, so every access searches again until a
            // matching fighter exists, and setting UserID later does not re-point an already
            // cached entry.
            if (_fighterStatus == null)
            {
                _fighterStatus = GameSystem.Instance.CurGameLevelInfo.AllFighters.Find(p =>
                        {
                            return p.UserID == this.UserID;
                        });
            }

            return _fighterStatus;
        }
    }

    /// <summary>
    /// 坦克车身底部Mesh
    /// </summary>
    public Transform TransformPlayerTankBottom
    {
        get
        {
            if (_transformPlayerTankBottom == null)
            {
                // Transform.Find with a plain name matches direct children only, so "TankBody"
                // must sit directly under PlayerTank; the same holds for the other single-name
                // lookups below.
                _transformPlayerTankBottom = this.PlayerTank.Find("TankBody");
            }

            return _transformPlayerTankBottom;
        }
    }

    /// <summary>
    /// 坦克炮台的容器
    /// </summary>
    public Transform TankTurretContainer
    {
        get
        {
            if (_tankTurretContainer == null)
            {
                _tankTurretContainer = PlayerTank.Find("TankTurretContainer");
            }

            return this._tankTurretContainer;
        }
    }

    /// <summary>
    /// 坦克炮台Mesh
    /// </summary>
    public Transform TransformPlayerTankTurret
    {
        get
        {
            if (_transformPlayerTankTurret == null)
            {
                _transformPlayerTankTurret = TankTurretContainer.Find("TankTurret");
            }

            return _transformPlayerTankTurret;
        }
    }
    
    /// <summary>
    /// 锁定目标的Vector
    /// </summary>
    public Transform TransformMediumAimPostion
    {
        get
        {
            if (_transformMediumAimPostion == null)
            {
                // Averages the local positions of all fire points and then moves 3 units along the
                // FirePositions object's local forward axis. Example: fire points at (-0.5,0,2)
                // and (0.5,0,2) average to (0,0,2) and end at (0,0,5). At least one fire point is
                // needed for the average. The result is created once as a new child, so it then
                // follows turret rotation automatically.
                var list = TransformFirePositionList.Select(p => p.localPosition);
                Vector3 total = Vector3.zero;
                foreach (var item in list)
                {
                    total += item;
                }
                Vector3 pos = total / list.Count();
                pos += Vector3.forward * 3;
                _transformMediumAimPostion = new GameObject("MediumAimCamContainer").transform;
                _transformMediumAimPostion.parent = TankTurretContainer.Find("TankTurret/FirePositions");
                _transformMediumAimPostion.localPosition = pos;
                _transformMediumAimPostion.localRotation = Quaternion.identity;
                _transformMediumAimPostion.localScale = Vector3.one;
            }

            return _transformMediumAimPostion;
        }
    }

    /// <summary>
    /// 所有发射点的位置信息
    /// </summary>
    public List<Transform> TransformFirePositionList
    {
        get
        {
            if (_transformFirePositionList == null)
            {
                _transformFirePositionList = new List<Transform>();
                // Only direct children of TankTurret/FirePositions whose names begin with
                // "FirePosition" count; other children under that node, such as the aim object
                // created above, are ignored.
                Transform transformFirePositions = TankTurretContainer.Find("TankTurret/FirePositions");
                foreach (Transform transEntity in transformFirePositions)
                {
                    if (transEntity.name.StartsWith("FirePosition"))
                    {
                        _transformFirePositionList.Add(transEntity);
                    }
                }

                // 按照名称进行排序
                _transformFirePositionList = _transformFirePositionList.SortByCustom(
                    (x, y) =>
                    {
                        // Names are compared as strings, not numbers, so "FirePosition10" orders
                        // before "FirePosition2". List indexes therefore follow this text order,
                        // which matters when callers pick a barrel by index.
                        return x.name.CompareTo(y.name);
                    }).ToList();
            }

            return _transformFirePositionList;
        }
    }

    /// <summary>
    /// 玩家坦克的容器
    /// </summary>
    public Transform PlayerTank
    {
        get
        {
            if (_playerTank == null)
            {
                // The tank model is taken to be the first child of TankContainer; anything
                // inserted before it at index 0 would be used as the tank instead.
                _playerTank = PlayerTankContainer.GetChild(0);
            }

            return _playerTank;
        }
    }   

    /// <summary>
    /// 坦克车身 和 炮塔 Mesh 的材质
    /// </summary>
    public List<Material> TankMatList
    {
        get
        {
            if (_tankMatList == null)
            {
                _tankMatList = new List<Material>();
                // Unity's bool conversion treats a missing Mesh child as false, leaving the list
                // empty. Because the list is built once and cached, renderers that appear under
                // Mesh later are not included.
                if (TransformTankMeshRender)
                {
                    // 坦克车身Mesh的材质
                    List<SkinnedMeshRenderer> skinnedMeshRendererList = new List<SkinnedMeshRenderer>();
                    SkinnedMeshRenderer skinnedMeshRenderer = TransformTankMeshRender.GetComponent<SkinnedMeshRenderer>();
                    if (skinnedMeshRenderer)
                    {
                        skinnedMeshRendererList.Add(skinnedMeshRenderer);
                    }
                    // The true argument also collects renderers on inactive children, so hidden
                    // parts still get their alpha changed.
                    var subSkinnedMeshRenderers = TransformTankMeshRender.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    skinnedMeshRendererList.AddRange(subSkinnedMeshRenderers);
                    for (int i = 0; i < skinnedMeshRendererList.Count; i++)
                    {
                        SkinnedMeshRenderer smr = skinnedMeshRendererList[i];
                        // Renderer.materials returns per-renderer material instances. The _Alpha
                        // changes made in UpdateUserVisibleState therefore affect only this tank,
                        // not every tank that shares the asset.
                        foreach (Material m in smr.materials)
                        {
                            _tankMatList.Add(m);
                        }
                    }
                }
            }

            return _tankMatList;
        }
    }

    /// <summary>
    /// 坦克车身模型的Mesh
    /// </summary>
    public Transform TransformTankMeshRender
    {
        get
        {
            if (_transformTankMeshRender == null)
            {
                _transformTankMeshRender = PlayerTank.Find("Mesh");
            }

            return _transformTankMeshRender;
        }
    }

    /// <summary>
    /// 玩家的刚体
    /// </summary>
    public Rigidbody UserRigidbody
    {
        get
        {
            if (_userRigidbody == null)
            {
                // The Rigidbody lives on PlayerContainer itself, so deactivating its GameObject,
                // as OnDead does, hides the whole tank hierarchy as well.
                _userRigidbody = PlayerContainer.GetComponent<Rigidbody>();
            }

            return this._userRigidbody;
        }
    }

    /// <summary>
    /// 玩家坦克容器
    /// </summary>
    public virtual Transform PlayerTankContainer
    {
        get
        {
            if (_playerTankContainer == null)
            {
                // Virtual, like PlayerContainer, so subclasses can supply a different hierarchy;
                // every lookup below goes through these two properties.
                _playerTankContainer = PlayerContainer.Find("TankContainer");
            }

            return this._playerTankContainer;
        }
    }

    /// <summary>
    /// 玩家容器
    /// </summary>
    public virtual Transform PlayerContainer
    {
        get
        {
            if (_playerContainer == null)
            {
                _playerContainer = this.transform.Find("PlayerContainer");
            }

            return _playerContainer;
        }
    }
    
    /// <summary>
    /// 显示Buff的容器
    /// </summary>
    public Transform BuffContainer
    {
        get
        {
            if (_buffContainer == null)
            {
                // Unlike the tech and bullet containers, no existing child is looked up first. A
                // fresh "BuffContainer" is created under PlayerContainer with identity local
                // transform the first time it is needed and then cached.
                GameObject containerGo = new GameObject("BuffContainer");
                this._buffContainer = containerGo.transform;
                this._buffContainer.parent = PlayerContainer;
                this._buffContainer.localPosition = Vector3.zero;
                this._buffContainer.localScale = Vector3.one;
                this._buffContainer.localRotation = Quaternion.identity;
            }

            return this._buffContainer;
        }
    }

    /// <summary>
    /// 炮塔附属对象的容器
    /// </summary>
    public Transform TurretAdditionalContainer
    {
        get
        {
            if (_turretAdditionalContainer == null)
            {
                _turretAdditionalContainer = TankTurretContainer.Find("TurretAdditionalContainer");
            }

            return _turretAdditionalContainer;
        }
    }

    /// <summary>
    /// 选中使用道具时玩家身上的特效容器
    /// </summary>
    public Transform TransformUseEffectContainer
    {
        get
        {
            if (_transformUseEffectContainer == null)
            {
                GameObject containerGo = new GameObject("UseEffectContainer");
                // TankBody's parent is PlayerTank, so the effect container becomes a sibling of
                // the hull and moves and rotates with the tank.
                containerGo.transform.parent = this.TransformPlayerTankBottom.parent;
                containerGo.transform.localPosition = Vector3.zero;
                containerGo.transform.localScale = Vector3.one;
                containerGo.transform.localRotation = Quaternion.identity;

                _transformUseEffectContainer = containerGo.transform;
            }

            return _transformUseEffectContainer;
        }
    }

    /// <summary>
    /// 用户技术的容器
    /// </summary>
    public Transform TechContainer
    {
        get 
        {
            if (_techContainer == null)
            {
                // Reuses an "AdditionalContainer" child already present in the tank prefab and
                // creates one with identity local transform only when none exists.
                _techContainer = PlayerTank.FindChild("AdditionalContainer");
                if (_techContainer == null)
                {
                    _techContainer = new GameObject("AdditionalContainer").transform;
                    _techContainer.parent = PlayerTank;
                    _techContainer.transform.localPosition = Vector3.zero;
                    _techContainer.transform.localRotation = Quaternion.identity;
                    _techContainer.transform.localScale = Vector3.one;
                }
            }

            return _techContainer; 
        }
    }

    /// <summary>
    /// 玩家发射的子弹容器
    /// </summary>
    public Transform BulletContainer
    {
        get
        {
            if (_bulletContainer == null)
            {
                // Same reuse-or-create rule as TechContainer, but the container sits under
                // PlayerContainer rather than under the tank model.
                _bulletContainer = PlayerContainer.FindChild("BulletContainer");
                if (_bulletContainer == null)
                {
                    _bulletContainer = new GameObject("BulletContainer").transform;
                    _bulletContainer.parent = PlayerContainer;
                    _bulletContainer.transform.localPosition = Vector3.zero;
                    _bulletContainer.transform.localRotation = Quaternion.identity;
                    _bulletContainer.transform.localScale = Vector3.one;
                }
            }

            return _bulletContainer;
        }
    }

    /// <summary>
    /// 冻结刚体的控制器
    /// </summary>
    public FreezeTankRigidbodyController FreezeTankRigidbodyController
    {
        get
        {
            if (_freezeTankRigidbodyController == null)
            {
                // The freeze controller is expected on the same GameObject as the Rigidbody;
                // OnDead and the movement modes call it without null checks.
                _freezeTankRigidbodyController = UserRigidbody.GetComponent<FreezeTankRigidbodyController>();
            }

            return _freezeTankRigidbodyController;
        }
    }
    #endregion

    #region Unity life method

    /// <summary>
    /// 玩家更新频率
    /// </summary>
    public virtual void FixedUpdate()
    {
        // Movement runs only in the Battle state and only while the fighter is alive. A dead tank
        // is therefore never moved, even though its action mode was reset in OnDead.
        if (GameSystem.Instance.CurrentGameState == GameState.Battle && this.FighterStatus.IsLive)
        {
            FixedUpdateUserMoving();
            // Set by ShowPlayerPos_Debug; the client-position capsule then tracks PlayerContainer
            // every physics step, while the server cube moves only when new server positions
            // arrive.
            if (_isShowPlayerPos_Debug)
            {
                if (_playerClientPosFlag)
                {
                    this._playerClientPosFlag.transform.position = this.PlayerContainer.position;
                }
            }
        }
    }

    /// <summary>
    /// 每帧更新战斗中的玩家状态
    /// </summary>
    protected virtual void Update()
    {
        // Unlike FixedUpdate, this has no IsLive check, so wheels, tracks, technologies and buffs
        // keep updating while the player is dead. UpdateGameView does its own live check. View is
        // refreshed first so that visibility changes land before the per-frame effects run.
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            this.UpdateGameView();
            this.updateTankWheels();
            this.updateTankTracks();
            this.updateMoveSoundEffect();

            for (int i = 0; i < TechnologyList.Count; i++)
            {
                this.TechnologyList[i].UpdateTech();
            }

            UpdateBuff();
        }
    }

    /// <summary>
    /// 玩家BUFF更新
    /// </summary>
    protected virtual void UpdateBuff()
    {
        // Depends on OnPlayerBuildBaseDataComplate having created the manager before the game
        // enters the Battle state.
        UserBuffManager.OnUpdate();
    }
    #endregion

    #region 游戏可视相关

    /// <summary>
    /// 获取游戏可视最大距离
    /// </summary>
    public float GameViewMaxDistance
    {
        get
        {
            // The field is initialised to 150, so HasValue is already true and 150 is returned.
            // The "GameViewMaxDis" game parameter is read only when the field holds no value.
            if (_gameViewMaxDistance.HasValue == false)
            {
                _gameViewMaxDistance = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("GameViewMaxDis");
            }

            return _gameViewMaxDistance.Value;
        }
    }

    /// <summary>
    /// 更新可视
    /// </summary>
    protected void UpdateGameView()
    {
        // Runs only when the level is controllable and this fighter is alive, so a dead player
        // keeps its last in-view value. The current player and same-team fighters always count as
        // in view. Any other fighter is in view when it is strictly closer than
        // GameViewMaxDistance to the current player or to any live same-team player in
        // OtherPlayerBattleControllerList. Example with limit 150: an enemy 160 from the player
        // but 100 from a live ally is in view.
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable && this.FighterStatus.IsLive)
        {
            bool isInCurrentUserGameView = false;
            if (this.FighterStatus.IsCurrentPlayer)
            {
                isInCurrentUserGameView = true;
            }
            else
            {
                if (this.FighterStatus.IsSameTeam())
                {
                    isInCurrentUserGameView = true;
                }
            }

            if (!isInCurrentUserGameView)
            {
                Vector3 currentPlayerPosition = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position;
                float distance = Vector3.Distance(currentPlayerPosition, this.PlayerContainer.position);
                isInCurrentUserGameView = distance < this.GameViewMaxDistance;

                if (!isInCurrentUserGameView)
                {
                    for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Count; i++)
                    {
                        OtherPlayerBattleController otherPlayerBattleController = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList[i];
                        if (otherPlayerBattleController.FighterStatus.IsLive && otherPlayerBattleController.FighterStatus.IsSameTeam())
                        {
                            distance = Vector3.Distance(otherPlayerBattleController.PlayerContainer.position, this.PlayerContainer.position);
                            isInCurrentUserGameView = distance < this.GameViewMaxDistance;
                            if (isInCurrentUserGameView)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // UpdateUserVisibleState is called only on an actual change, so materials and the
            // minimap are not rewritten every frame.
            if (isInCurrentUserGameView != this._isInGameView)
            {
                this._isInGameView = isInCurrentUserGameView;
                this.UpdateUserVisibleState();
            }
        }
    }


    #endregion

    /// <summary>
    /// 玩家的移动方式
    /// </summary>
    /// <returns>玩家的移动方式</returns>
    public TankControlMode GetTankControlMode()
    {
        // Robots always report JiaShiMode. Other players map the Mode1_* action modes to
        // JiaShiMode and the Mode2_* ones to CaoKongMode. None, and any value outside both groups,
        // keeps the JiaShiMode default.
        TankControlMode tankControlMode = TankControlMode.JiaShiMode;
        if (this is RobotPlayerBattleController)
        {
            tankControlMode = TankControlMode.JiaShiMode;
        }
        else
        {
            switch (this.FighterStatus.CurrentTankStatusInfo.TankActionMode)
            {
                case TankActionMode.None:
                    break;
                case TankActionMode.Mode1_Forward:
                case TankActionMode.Mode1_ForwardAndRightRotate:
                case TankActionMode.Mode1_RightRatate:
                case TankActionMode.Mode1_BackAndRightRatate:
                case TankActionMode.Mode1_Back:
                case TankActionMode.Mode1_BackAndLeftRotate:
                case TankActionMode.Mode1_LeftRotate:
                case TankActionMode.Mode1_ForwardAndLeftRotate:
                case TankActionMode.Mode1_Stop:
                    tankControlMode = TankControlMode.JiaShiMode;
                    break;
                case TankActionMode.Mode2_Forward:
                case TankActionMode.Mode2_ForwardAndRight:
                case TankActionMode.Mode2_Right:
                case TankActionMode.Mode2_BackAndRight:
                case TankActionMode.Mode2_Back:
                case TankActionMode.Mode2_BackAndLeft:
                case TankActionMode.Mode2_Left:
                case TankActionMode.Mode2_ForwardAndLeft:
                case TankActionMode.Mode2_Stop:
                    tankControlMode = TankControlMode.CaoKongMode;
                    break;
                default:
                    break;
            }
        }

        return tankControlMode;
    }

    /// <summary>
    /// 更新轮子组件的状态
    /// </summary>
    private void updateTankWheels()
    {
        if (this.TankWheelsController)
        {
            this.TankWheelsController.UpdateTankWheels();
        }
    }

    /// <summary>
    /// 更新履带组件的状态
    /// </summary>
    private void updateTankTracks()
    {
        if (this.TankTrackController)
        {
            this.TankTrackController.UpdateTankTracks();
        }
    }

    /// <summary>
    /// 更新移动音效状态
    /// </summary>
    private void updateMoveSoundEffect()
    {
        // Engine sound is handled only when the sound setting is exactly 1. For any other value
        // the method returns early: no source is started and the pitch of an already playing
        // source stops being updated.
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue != 1)
        {
            return;
        }

        if (this.FighterStatus.IsCurrentPlayer)
        {
            if (_isTankMoveAudioPlaying == false)
            {
                // The playing flag and the audio source are stored only inside the callback. Until
                // it runs, each frame passes the flag check again; once set, the source loops and
                // is reused.
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.TankEngine, this.PlayerContainer, Vector3.zero, true, (audioSrc) =>
                    {
                        audioSrc.volume = 0.3f;
                        _isTankMoveAudioPlaying = true;
                        this._tankMoveAudioSource = audioSrc;
                    });
            }

            if (this._tankMoveAudioSource)
            {
                // Pitch follows speed: (speed × 100 / max) × 1.5, made absolute and clamped to
                // 0.7–1.5. Example: max 5 and current speed 0.03 give 3 / 5 × 1.5 = 0.9. A stopped
                // tank clamps to 0.7, so the idle engine still sounds, and reversing uses the same
                // pitch as driving forward. A max of 0 sets pitch to 0 instead of dividing by
                // zero.
                float maxSpeed = this.FighterStatus.UserPropsInfo.MovementSpeedMax;
                float cpt = this.FighterStatus.TankCurrentMoveSpeed * 100;
                if (maxSpeed == 0)
                {
                    _tankMoveAudioSource.pitch = 0;
                }
                else
                {
                    float realPitch = (cpt / maxSpeed) * 1.5f;
                    realPitch = Mathf.Abs(realPitch);
                    realPitch = Mathf.Clamp(realPitch, 0.7f, 1.5f);
                    _tankMoveAudioSource.pitch = Math.Abs(realPitch);
                }
            }
        }
    }

    /// <summary>
    /// 更新用户内存的血条信息
    /// </summary>
    public virtual void UpdateHPInfo()
    {
        // HP bar refresh is routed through the spectator manager, which receives this player; all
        // HP changes in this class call this after writing CurrentHP.
        GameSystem.Instance.CurGameLevelInfo.SpectatorManager.OnUserHPChanged(this);
    }

    /// <summary>
    /// 在收到攻击时，显示的文本
    /// </summary>
    /// <param name="result">伤害值</param>
    /// <param name="type">伤害类型</param>
    public virtual void ShowHPMessage(int result, byte type)
    {
        // The popup is also routed through the spectator manager; OnHit and OnUpdateFighterInfo
        // decide when it is called.
        GameSystem.Instance.CurGameLevelInfo.SpectatorManager.ShowHPMessage(this, result, type);
    }

    /// <summary>
    /// 接受的攻击处理
    /// </summary>
    /// <param name="shotUserID">发射者的ID</param>
    /// <param name="hitResult">坦克hit结果</param>
    public virtual void OnHit(long shotUserID, UserHitResultItemInfo hitResult)
    {
        // 显示伤血
        this.FighterStatus.UserPropsInfo.CurrentHP = hitResult.HP;
        // CurrentHP is overwritten with the absolute HP from the hit result rather than reduced by
        // Hurt, so repeated or out-of-order hits cannot drift the value.
        this.UpdateHPInfo();
        this.PlayHitEffect();
        // The damage number is shown only when the current player fired at someone other than
        // themselves, or when this player is the one being spectated.
        if ((shotUserID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID && (this.FighterStatus.UserID != shotUserID)) ||
            GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectateUser(this))
        {
            this.ShowHPMessage(hitResult.Hurt, hitResult.HurtType);
        }
    }

    /// <summary>
    /// 中弹时、血量减少时的受击特效
    /// </summary>
    public virtual void PlayHitEffect()
    {
        // The animation plays only after the full build completes and only when the tank has a
        // legacy Animation component with an "injured" clip. Stop before Play restarts the clip
        // from its start on rapid repeated hits.
        if (this.IsPlayerBuildAllComplated && PlayerTank.animation)
        {
            AnimationState animationClip = PlayerTank.animation["injured"];
            if (animationClip != null)
            {
                PlayerTank.animation.Stop("injured");
                PlayerTank.animation.Play("injured");
            }
        }
    }

    /// <summary>
    /// 发射时，此方法会被调用（无论发射成功还是失败）
    /// </summary>
    /// <param name="fireParamInfo">开火参数集合</param>
    /// <param name="_remainSkillFreeNum">技能免费剩余数量</param>
    /// <param name="_remainSkillPayNum">技能付费剩余数量</param>
    public virtual void OnUserFire(FireParamInfo fireParamInfo, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
    }

    /// <summary>
    /// 其他玩家死亡的处理
    /// </summary>
    /// <param name="userID">死亡玩家的ID</param>
    public virtual void OnOtherUserDead(long userID)
    {
        // Forwards the kill notice to every technology so that each one can react to another
        // player's death.
        foreach (TechnologyBaseInfo technologyBaseInfo in TechnologyList)
        {
            technologyBaseInfo.OnOtherUserDead(userID);
        }
    }

    /// <summary>
    /// 玩家死亡的处理
    /// </summary>
    public virtual void OnDead()
    {
        // LiveMode is set to Dead first, so FixedUpdate and UpdateGameView stop treating this
        // player as alive from this point on. The sync flags and the action mode are then cleared
        // so that a later relive does not replay the old input.
        this.FighterStatus.LiveMode = LiveMode.Dead;

        // 重置玩家的坦克状态
        this.FighterStatus.CurrentTankStatusInfo.ResetTankSync();
        this.FighterStatus.CurrentTankStatusInfo.TankActionMode = TankActionMode.None;

        // 重置玩家刚体的状态
        this.FreezeTankRigidbodyController.ResetFreezeRigidbodyState();

        // The explosion is heard only when this tank is within the "SoundEffMonitorDisance" game
        // parameter of the current player's tank; the comparison is inclusive, and the parameter
        // is read as an int.
        float distance = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, this.PlayerContainer.position);
        int minDistance = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");
        if (distance <= minDistance)
        {
            GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.TankBurst, null, this.PlayerContainer.position, null);
        }

        //关闭所有的buff信息
        this.UserBuffManager.OnDead();

        // 更新血条状态
        this.UpdateHPInfo();

        // 播放死亡特效
        this.PlayDeadEffect();

        // 创建坦克残骸
        createCorpse();

        // Skills are notified after the death effect is started but before the rigidbody object,
        // which also holds the whole tank model, is deactivated.
        for (int i = 0; i < UserSkillList.Count; i++)
        {
            ISkill skill = UserSkillList[i];
            skill.OnDead();
        }


        // 冻结坦克物理刚体
        this.FreezeTankRigidbodyController.SetMoveState(false);

        // 关闭玩家的刚体 玩家不再参与物理世界
        this.UserRigidbody.gameObject.SetActive(false);

        // 将小地图上面的玩家取下去
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetPlayerVisible(this.UserID, false);

        // Technologies are notified last, after the tank is hidden and removed from the minimap.
        for (int i = 0; i < TechnologyList.Count; i++)
        {
            TechnologyBaseInfo tech1 = TechnologyList[i];
            tech1.OnDead();
        }
    }

    /// <summary>
    /// 玩家摧毁特效
    /// </summary>
    public virtual void PlayDeadEffect()
    {
        // The effect name comes from the "TankDeadEffect" game parameter. Its resource ID is
        // resolved asynchronously and an instance is borrowed from the object pool. The instance
        // is parented under the battle controller's BulletContainer rather than this player's
        // hierarchy, because OnDead deactivates PlayerContainer and the effect must stay visible.
        // If the resource ID cannot be resolved, an error is logged and nothing plays.
        string deadEffectName = GameSystem.Instance.ResourseManager.GetGameParamStringValue("TankDeadEffect");

        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceID(deadEffectName, (bool isSuc, string deadEffectID) =>
                {
                    if (isSuc)
                    {
                        GameSystem.Instance.ObjectPoolManager.BorrowObj(deadEffectID, (go) =>
                            {
                                if(go)
                                {
                                    go.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
                                    go.transform.position = PlayerContainer.position;
                                    EffectController effectController = go.GetComponent<EffectController>();
                                    go.gameObject.SetActive(true);
                                    // Auto-destroy is turned off and AutoGiveBackPool is used
                                    // instead, so the borrowed object goes back to the pool rather
                                    // than being destroyed.
                                    effectController.IsAutoDestroy = false;
                                    effectController.AutoGiveBackPool();
                                    effectController.Play();
                                }
                            });
                    }
                    else
                    {
                        Logger.LogError("没找到死亡特效：" + deadEffectName);
                    }
                });
    }

    /// <summary>
    /// 创建坦克残骸
    /// </summary>
    private void createCorpse()
    {
    }

    /// <summary>
    /// 玩家复活处理
    /// </summary>
    /// <param name="userFighterInfo">坦克信息</param>
    public virtual void OnRelive(UserFighterInfo userFighterInfo)
    {
        // 更新玩家坐标的朝向
        Vector3 playerPos = new Vector3(userFighterInfo.PosX, 0, userFighterInfo.PosZ);
        // The server sends positions on the x/z plane only; y is forced to 0 on both points.
        // Facing is the look rotation from the spawn point to the forward point. Example: spawn
        // (10,0,10) and forward point (10,0,20) give direction (0,0,10), which is yaw 0. The two
        // points must differ, or the look direction is a zero vector.
        Vector3 bottomForwardPos = new Vector3(userFighterInfo.BottomForwardPosX, 0, userFighterInfo.BottomForwardPosZ);
        Vector3 bottomRot = Quaternion.LookRotation(bottomForwardPos - playerPos).eulerAngles;
        // Hull rotation and position are written before the turret. The turret is a descendant of
        // PlayerContainer, so rotating the container afterwards would turn the turret away from
        // the orientation set below.
        this.PlayerContainer.eulerAngles = bottomRot;

        // 更新玩家坐标
        this.PlayerContainer.position = playerPos;

        // 更新炮台的朝向
        Vector3 turretForwardPos = new Vector3(userFighterInfo.TurretForwardPosX, 0, userFighterInfo.TurretForwardPosZ);
        Vector3 turretRot = Quaternion.LookRotation(turretForwardPos - playerPos).eulerAngles;
        // Turret direction is measured from the spawn point, not from the turret's own position,
        // so the server's turret forward point is in the same frame as the hull's.
        this.TankTurretContainer.eulerAngles = turretRot;      

        // 更新玩家角色状态
        this.FighterStatus.UserPropsInfo.CurrentHP = userFighterInfo.CurrentHP;
        this.FighterStatus.UserPropsInfo.HPMax = userFighterInfo.UserMaxHP;
        this.FighterStatus.UserPropsInfo.MovementSpeedMax = userFighterInfo.MoveSpeed;

        // The rigidbody object is reactivated before LiveMode becomes Live and before
        // UpdateGameView, which needs a live fighter to recompute view range.
        this.UserRigidbody.gameObject.SetActive(true);
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetPlayerVisible(this.UserID, true);
        this.FighterStatus.LiveMode = LiveMode.Live;
        this.UpdateHPInfo();

        // 更新玩家科技的战场状态信息 重新隐形
        for (int i = 0; i < this.TechnologyList.Count; i++)
        {
            TechnologyBaseInfo technologyBaseInfo = this.TechnologyList[i];
            technologyBaseInfo.OnRelive();
        }

        // 更新玩家技能的状态
        for (int i = 0; i < UserSkillList.Count; i++)
        {
            ISkill skillAction = UserSkillList[i];
            skillAction.OnUserRelive();
        }

        // View range is recomputed before visibility is forced back to Visible, so
        // SetVisibleState's material update already sees the new in-view value.
        this.UpdateGameView();

        // 更新可视状态 为可视
        this.SetVisibleState(PlayerVisibleState.Visible);
    }

    /// <summary>
    /// 刷新坦克身体状态
    /// </summary>
    public virtual bool UpdateTankStatusInfo()
    {
        // Applies any pending server correction for position, hull rotation and turret direction,
        // then clears all sync flags, so each correction is applied once. Returns true if any of
        // the three was applied; the turret case counts too, despite the variable's name.
        bool tankBottomSyed = false;
        if (this.FighterStatus.CurrentTankStatusInfo.IsNeedSyncPos)
        {
            tankBottomSyed = true;
            this.PlayerContainer.position = this.FighterStatus.CurrentTankStatusInfo.Postion;
        }

        if (this.FighterStatus.CurrentTankStatusInfo.IsNeedSyncEuler)
        {
            tankBottomSyed = true;
            this.PlayerContainer.eulerAngles = this.FighterStatus.CurrentTankStatusInfo.BottomEuler;
        }

        if (this.FighterStatus.CurrentTankStatusInfo.IsNeedSyncTurretEuler)
        {
            tankBottomSyed = true;
            // The turret is set in world space from a stored world forward direction, so the
            // result does not depend on the hull rotation applied just above.
            this.TankTurretContainer.rotation =
                Quaternion.LookRotation(this.FighterStatus.CurrentTankStatusInfo.TurretWorldForwardDirection);
        }

        this.FighterStatus.CurrentTankStatusInfo.ResetTankSync();
        return tankBottomSyed;
    }

    /// <summary>
    /// 辅助绘制
    /// </summary>
    private void OnDrawGizmos()
    {
        // Gizmos are drawn only in the editor, and only for Actor, Monster and MonsterBoss types.
        // The red ray starts at the medium aim point and points along the turret's forward
        // direction. Reading TransformMediumAimPostion here creates that object if it does not
        // exist yet. Robot move targets from ShowMoveTargetList are drawn as spheres joined by
        // yellow lines.
        if (this.IsPlayerBuildAllComplated)
        {
            if (this.PlayerType == PlayerType.Actor || this.PlayerType == PlayerType.Monster || this.PlayerType == PlayerType.MonsterBoss)
            {
                // 画瞄准线
                Gizmos.color = Color.red;
                Gizmos.DrawRay(this.TransformMediumAimPostion.position, this.TankTurretContainer.TransformPoint(0, 0, 1000) - this.TankTurretContainer.position);

                //机器人测试 - 敌人自主移动点
                if (this._moveTargetList != null)
                {
                    foreach (var item in _moveTargetList)
                    {
                        Gizmos.DrawSphere(item, 0.5f);
                    }

                    Gizmos.color = Color.yellow;
                    for (int i = 0; i < _moveTargetList.Count - 1; i++)
                    {
                        Gizmos.DrawLine(_moveTargetList[i], _moveTargetList[i + 1]);
                    }
                }
            }
        }

    }

    /// <summary>
    /// 每帧的更新操作
    /// </summary>
    public virtual void FixedUpdateUserMoving()
    {
        // None, and any mode outside the two groups, does nothing this step, so no server sync is
        // applied either until a Mode1 or Mode2 action arrives.
        switch (this.FighterStatus.CurrentTankStatusInfo.TankActionMode)
        {
            case TankActionMode.None:
                break;
            case TankActionMode.Mode1_Forward:
            case TankActionMode.Mode1_ForwardAndRightRotate:
            case TankActionMode.Mode1_RightRatate:
            case TankActionMode.Mode1_BackAndRightRatate:
            case TankActionMode.Mode1_Back:
            case TankActionMode.Mode1_BackAndLeftRotate:
            case TankActionMode.Mode1_LeftRotate:
            case TankActionMode.Mode1_ForwardAndLeftRotate:
            case TankActionMode.Mode1_Stop:
                fixedUpdateUserMovingMode1();
                break;
            case TankActionMode.Mode2_Forward:
            case TankActionMode.Mode2_ForwardAndRight:
            case TankActionMode.Mode2_Right:
            case TankActionMode.Mode2_BackAndRight:
            case TankActionMode.Mode2_Back:
            case TankActionMode.Mode2_BackAndLeft:
            case TankActionMode.Mode2_Left:
            case TankActionMode.Mode2_ForwardAndLeft:
            case TankActionMode.Mode2_Stop:
                fixedUpdateUserMovingMode2();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 玩家在加速模式1下的移动处理
    /// </summary>
    private void fixedUpdateUserMovingMode1()
    {
        // 更新坦克车身角度
        bool isbottomSynced = this.UpdateTankStatusInfo();

        // Step = hull forward × speed × fixedDeltaTime. The TransformPoint(0,0,1000) difference
        // divided by 1000 gives the forward vector, scaled by the container's scale. Example at
        // scale 1: speed 10 and step 0.02 move 0.2 units. If the hull faces away from the turret
        // (dot < 0), the step is reversed, so positive speed still drives toward where the turret
        // points.
        bool isNeedChangeBottomRot = false;
        float speed = this.FighterStatus.GetNextMoveSpeed();
        float dotMove = Vector3.Dot(this.PlayerContainer.forward.normalized, this.TankTurretContainer.forward.normalized);
        Vector3 moveDis = (this.PlayerContainer.TransformPoint(0, 0, 1000) - this.PlayerContainer.position) * speed * Time.fixedDeltaTime / 1000;
        if (dotMove < 0)
        {
            moveDis *= -1;
        }

        this.MovePostion(this.PlayerContainer.position + moveDis, moveDis);
        switch (this.FighterStatus.CurrentTankStatusInfo.TankActionMode)
        {
            case TankActionMode.Mode1_Forward:
            case TankActionMode.Mode1_ForwardAndRightRotate:
            case TankActionMode.Mode1_BackAndRightRatate:
            case TankActionMode.Mode1_Back:
            case TankActionMode.Mode1_BackAndLeftRotate:
            case TankActionMode.Mode1_ForwardAndLeftRotate:
                // Only modes that drive forward or back swing the hull toward the turret. Pure
                // left or right rotation and Stop fall through with the flag false.
                isNeedChangeBottomRot = true;
                break;
            case TankActionMode.Mode1_Stop:
                break;
            default:
                break;
        }

        // 玩家的按键是否被激活
        if (isNeedChangeBottomRot == false)
        {
            // Without drive input the tank is stopped and its rigidbody frozen once the speed is
            // at most 0.01 in absolute value. Above that, it keeps coasting on the speed from
            // GetNextMoveSpeed.
            if (Mathf.Abs(speed) <= 0.01f)  // 如果以0.01的速度运动，那么会有直观的感觉是坦克没有动
            {
                // 停止坦克速度
                this.FighterStatus.StopMove();
                this.FreezeTankRigidbodyController.SetMoveState(false);
            }
        }
        else
        {
            // 尝试将炮塔的角度与车身角度进行一次同步
            this.SyncTankBottomEulerToTurret();
            // With drive input the hull is first turned toward the turret (or toward its
            // opposite), and the rigidbody is then unfrozen so that movement can proceed.
            this.FreezeTankRigidbodyController.SetMoveState(true);
        }

        // 更新炮塔角度
        float turretSpeed = this.FighterStatus.GetNextTurretRotateSpeed();
        this.TankTurretContainer.Rotate(0, turretSpeed * Time.fixedDeltaTime, 0);
        this.FighterStatus.CurrentTankStatusInfo.TurretWorldForwardDirection = this.TankTurretContainer.forward;
    }

    /// <summary>
    /// 玩家在加速模式2下的移动处理
    /// </summary>
    private void fixedUpdateUserMovingMode2()
    {
        // 更新坦克车身角度
        bool isbottomSynced = this.UpdateTankStatusInfo();

        bool isNeedChangeBottomRot = false;
        // Mode 2 gets its speed from both the turret and the hull transforms and applies no
        // dot-product flip. The step is along the hull forward, with the same /1000 scaling as
        // mode 1.
        float speed = this.FighterStatus.GetNextMoveSpeed2(this.TankTurretContainer, this.PlayerContainer);
        Vector3 moveDis = (this.PlayerContainer.TransformPoint(0, 0, 1000) - this.PlayerContainer.position) * speed * Time.fixedDeltaTime / 1000;
        MovePostion(this.PlayerContainer.position + moveDis, moveDis);
        switch (this.FighterStatus.CurrentTankStatusInfo.TankActionMode)
        {
            case TankActionMode.Mode2_Forward:
            case TankActionMode.Mode2_ForwardAndRight:
            case TankActionMode.Mode2_Right:
            case TankActionMode.Mode2_BackAndRight:
            case TankActionMode.Mode2_Back:
            case TankActionMode.Mode2_BackAndLeft:
            case TankActionMode.Mode2_Left:
            case TankActionMode.Mode2_ForwardAndLeft:
                // Every directional Mode2 action turns the hull; only Mode2_Stop leaves the hull
                // as it is and allows the low-speed stop below.
                isNeedChangeBottomRot = true;
                break;
            case TankActionMode.Mode2_Stop:
                isNeedChangeBottomRot = false;
                break;
            default:
                break;
        }

        // 玩家的按键是否被激活
        if (isNeedChangeBottomRot == false)
        {
            if (Mathf.Abs(speed) <= 0.01f)  // 如果以0.01的速度运动，那么会有直观的感觉是坦克没有动
            {
                // 停止坦克速度
                this.FighterStatus.StopMove();
                this.FreezeTankRigidbodyController.SetMoveState(false);
            }
        }
        else
        {
            // The hull turns toward the turret-relative heading for the current action before the
            // rigidbody is unfrozen.
            this.fixedUpdateTankBottomEulerMode2();
            this.FreezeTankRigidbodyController.SetMoveState(true);
        }

        // 更新炮塔角度
        Quaternion turretRotateSpeed = this.FighterStatus.GetNextTurretRotateSpeed2(this.TankTurretContainer.rotation);
        this.TankTurretContainer.rotation = turretRotateSpeed;
        // The turret rotation comes from FighterStatus as an absolute quaternion rather than a
        // per-step yaw, and is then recorded as the world forward direction for sync.
        this.FighterStatus.CurrentTankStatusInfo.TurretWorldForwardDirection = this.TankTurretContainer.forward;
    }

    /// <summary>
    /// 更新玩家的车身角度(2)
    /// </summary>
    private void fixedUpdateTankBottomEulerMode2()
    {
        // 玩家朝向转向
        Quaternion targetForward = this.PlayerContainer.rotation;
        // The target is the turret rotation plus a yaw offset in 45° steps: Forward 0,
        // ForwardAndRight 45, Right 90, BackAndRight 135, Back 180, and the mirrored negative
        // values on the left. None and Stop keep the current hull rotation.
        switch (this.FighterStatus.CurrentTankStatusInfo.TankActionMode)
        {
            case TankActionMode.None:
                break;
            case TankActionMode.Mode2_Forward:
                targetForward = this.TankTurretContainer.rotation;
                break;
            case TankActionMode.Mode2_ForwardAndRight:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, 45, 0);
                break;
            case TankActionMode.Mode2_Right:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, 90, 0);
                break;
            case TankActionMode.Mode2_BackAndRight:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, 135, 0);
                break;
            case TankActionMode.Mode2_Back:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, 180, 0);
                break;
            case TankActionMode.Mode2_BackAndLeft:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, -135, 0);
                break;
            case TankActionMode.Mode2_Left:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, -90, 0);
                break;
            case TankActionMode.Mode2_ForwardAndLeft:
                targetForward = this.TankTurretContainer.rotation * Quaternion.Euler(0, -45, 0);
                break;
            case TankActionMode.Mode2_Stop:
                break;
            default:
                break;
        }

        // If the target heading points behind the hull, it is turned 180°, because
        // LookRotation(Vector3.back) is a half turn. The hull therefore never swings more than 90°
        // and can drive in reverse instead. Example: hull along the turret with Mode2_Back gives
        // target turret+180, which is behind the hull, so it flips back to the turret heading and
        // the hull does not turn.
        if (Vector3.Dot(this.PlayerContainer.forward, targetForward * Vector3.forward) < 0)
        {
            targetForward = targetForward * Quaternion.LookRotation(Vector3.back);
        }

        if (this.FighterStatus.CurrentTankStatusInfo.TankActionMode != TankActionMode.Mode2_Stop)
        {
            // 保存之前的炮塔位置，计算结束后，复原
            var temp = this.TankTurretContainer.rotation;

            // The hull turns by at most BottomRotateSpeed × fixedDeltaTime degrees per step toward
            // the target.
            this.PlayerContainer.rotation = Quaternion.RotateTowards(this.PlayerContainer.rotation, targetForward, this.FighterStatus.CurrentTankStatusInfo.BottomRotateSpeed * Time.fixedDeltaTime);

            // 复原炮塔
            this.TankTurretContainer.rotation = temp;
        }
    }

    /// <summary>
    /// 将车身的角度与炮塔进行同步
    /// </summary>
    public virtual bool SyncTankBottomEulerToTurret()
    {
        // The target is the turret rotation, or that rotation plus 180° when the hull currently
        // faces away from it. The hull thus aligns with whichever end of the turret axis is
        // nearer.
        float moveDot = Vector3.Dot(this.PlayerContainer.forward.normalized, this.TankTurretContainer.forward.normalized);
        Quaternion turretTargetRotation = this.TankTurretContainer.rotation;
        if (moveDot < 0)
        {
            turretTargetRotation = turretTargetRotation * Quaternion.Euler(0, 180, 0);
        }

        float dis = Quaternion.Angle(PlayerContainer.rotation, turretTargetRotation);
        // The turn per step is capped by TankMoveController.TurretRotateSpeed. Example: 90°/s with
        // a 0.02 s step allows 1.8°, so a hull 10° off moves 1.8° this step. When the remaining
        // angle is within one step, the hull snaps straight to the target.
        float step = TankMoveController.TurretRotateSpeed * Time.fixedDeltaTime;
        if (dis > step)
        {
            turretTargetRotation = Quaternion.RotateTowards(this.PlayerContainer.rotation, turretTargetRotation, step);
        }

        // 保存修改前，炮塔的状态
        Quaternion turretCurrRotation = this.TankTurretContainer.rotation;

        // Turning PlayerContainer also turns its descendant turret; the saved world rotation is
        // restored right after so that aiming is unaffected.
        this.PlayerContainer.rotation = turretTargetRotation;

        // 恢复炮塔的状态
        this.TankTurretContainer.rotation = turretCurrRotation;

        // The result is always false.
        return false;
    }

    /// <summary>
    /// 移动玩家的位置
    /// </summary>
    /// <param name="pos">玩家的位置</param>
    /// <param name="moveStepDis">玩家一小步移动的步长</param>
    /// <returns>位置是否发生改变</returns>
    public virtual bool MovePostion(Vector3 pos, Vector3 moveStepDis)
    {
        // The move is accepted only if the target is at most 0.2 units higher than the current
        // position, so a single step cannot climb more than that; downward and level targets are
        // always accepted. Rigidbody.MovePosition applies the move on the physics step and
        // respects collisions with other bodies. Returns whether the move was issued.
        bool isMoved = false;
        float judgeHeight = 0.2f;
        if (pos.y - PlayerContainer.position.y <= judgeHeight)
        {
            isMoved = true;
            this.UserRigidbody.MovePosition(pos);
        }

        return isMoved;
    }

    

    #region Rpc Call
    /// <summary>
    /// 更新用户状态信息
    /// </summary>
    /// <param name="propsDic">用户属性</param>
    public virtual void OnUpdateFighterInfo(Dictionary<FighterPropsType, FighterInfoModel> propsDic)
    {
        // Each server-sent property overwrites the matching field in UserPropsInfo. HPMax and
        // HPCurrent also refresh the HP bar. Restore is only logged. Types without a case are
        // ignored.
        foreach (KeyValuePair<FighterPropsType, FighterInfoModel> fighterInfoKeyValuePair in propsDic)
        {
            switch (fighterInfoKeyValuePair.Key)
            {
                case FighterPropsType.HPMax:
                    this.FighterStatus.UserPropsInfo.HPMax = fighterInfoKeyValuePair.Value.Value;
                    this.UpdateHPInfo();
                    break;
                case FighterPropsType.HPCurrent:
                    // The old HP must be compared before it is overwritten below. A drop shows a
                    // damage popup of type 1 and a rise shows a heal popup of type 3, but only
                    // when the change came from the current player acting on someone else.
                    // Example: HP 100 → 70 from the current player's shot shows ShowHPMessage(30,
                    // 1).
                    if (this.FighterStatus.UserPropsInfo.CurrentHP > fighterInfoKeyValuePair.Value.Value)
                    {
                        if ((fighterInfoKeyValuePair.Value.SourceUID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID && (this.FighterStatus.UserID != fighterInfoKeyValuePair.Value.SourceUID)))
                        {
                            //hate-hp
                            this.ShowHPMessage(this.FighterStatus.UserPropsInfo.CurrentHP - fighterInfoKeyValuePair.Value.Value, 1);
                        }
                    }
                    else if (this.FighterStatus.UserPropsInfo.CurrentHP < fighterInfoKeyValuePair.Value.Value)
                    {
                        if (fighterInfoKeyValuePair.Value.SourceUID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID && (this.FighterStatus.UserID != fighterInfoKeyValuePair.Value.SourceUID))
                        {
                            //green-hp
                            this.ShowHPMessage(fighterInfoKeyValuePair.Value.Value - this.FighterStatus.UserPropsInfo.CurrentHP, 3);
                        }
                    }

                    this.FighterStatus.UserPropsInfo.CurrentHP = fighterInfoKeyValuePair.Value.Value;
                    this.UpdateHPInfo();
                    break;
                case FighterPropsType.Attack:
                    this.FighterStatus.UserPropsInfo.Attack = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.FireRPM:
                    this.FighterStatus.UserPropsInfo.FireRPM = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.MoveSpeed:
                    this.FighterStatus.UserPropsInfo.MovementSpeedMax = fighterInfoKeyValuePair.Value.Value;

                    // 如果是玩家的属性，那么玩家相关属性也要相应 注意
                    if (this.FighterStatus.IsCurrentPlayer)
                    {
                        // A change to the current player's maximum speed makes the move controller
                        // re-read input, so the new limit takes effect without waiting for new
                        // input.
                        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.AnalyzUserInput();
                    }

                    break;
                case FighterPropsType.Armor:
                    this.FighterStatus.UserPropsInfo.Armor = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.CritRate:
                    this.FighterStatus.UserPropsInfo.CritRate = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.AttackDistance:
                    this.FighterStatus.UserPropsInfo.AttackDistance = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.Restore:
                    Logger.Log("Restore:" + fighterInfoKeyValuePair.Value.Value);
                    break;
                case FighterPropsType.OilCount:
                    this.FighterStatus.UserPropsInfo.OilCount = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.Coin:
                    this.FighterStatus.UserPropsInfo.Coin = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.Diamond:
                    this.FighterStatus.UserPropsInfo.Diamond = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.Score:
                    this.FighterStatus.UserPropsInfo.Score = fighterInfoKeyValuePair.Value.Value;
                    break;
                case FighterPropsType.Experience:
                    this.FighterStatus.UserPropsInfo.Experience = fighterInfoKeyValuePair.Value.Value;
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// 玩家获得BUFF
    /// </summary>
    /// <param name="buffSourceUID">BUFF来源ID</param>
    /// <param name="buffTemplateID">BUFF名称ID</param>
    /// <param name="buffEndTime">buff结束时间</param>
    public virtual void OnUserGetBuff(long buffSourceUID, int buffTemplateID, DateTime buffEndTime)
    {
        // The buff manager stores the source, the template and the absolute end time; this class
        // only forwards them.
        this.UserBuffManager.OnUserGetBuff(buffSourceUID, buffTemplateID, buffEndTime);
    }

    /// <summary>
    /// 播放使用道具效果
    /// </summary>
    /// <param name="skillID">使用的道具ID</param>
    public virtual void OnPlayerUseEffect(int skillID)
    {
        this.beginPlayUseEffect(skillID);
    }

    /// <summary>
    /// 开始播放使用效果
    /// </summary>
    /// <param name="skillID">使用的道具ID</param>
    private void beginPlayUseEffect(int skillID)
    {
        // An unknown skill ID matches no template, and nothing is loaded or played.
        t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p =>
            {
                return p.id == skillID;
            });

        if (skillTemplate != null)
        {
            // The use-effect prefab is loaded by ID asynchronously. On success it is instantiated
            // under TransformUseEffectContainer with identity local transform, set to destroy
            // itself after playing, and the matching sounds are played at the container's world
            // position. On failure nothing happens.
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillTemplate.useEffect, null, (isSucceed, useEffectObj) =>
                {
                    if (isSucceed)
                    {
                        GameObject useEffectGo = GameObject.Instantiate(useEffectObj) as GameObject;
                        useEffectGo.transform.parent = this.TransformUseEffectContainer;
                        useEffectGo.transform.localPosition = Vector3.zero;
                        useEffectGo.transform.localScale = Vector3.one;
                        useEffectGo.transform.localRotation = Quaternion.identity;
                        EffectController effect = useEffectGo.GetComponent<EffectController>();
                        if (effect)
                        {
                            effect.IsAutoDestroy = true;
                            effect.Play();
                        }

                        this.PlayCurUsedDaoJvSkillEffectAudio(skillID, this.TransformUseEffectContainer.position);
                    }
                }, true);
        }
    }

    /// <summary>
    /// 播放当前使用道具的特效的音频
    /// </summary>
    /// <param name="itemSkillID">使用道具的ID</param>
    /// <param name="emmiter">音频发射者的位置</param>
    private void PlayCurUsedDaoJvSkillEffectAudio(int itemSkillID, Vector3 emmiter)
    {
        // The template is looked up again here. This method is reached only from the success
        // callback above, after the same ID was already found there.
        t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p =>
        {
            return p.id == itemSkillID;
        });

        SoundManager.SoundMode soundMode = (SoundManager.SoundMode)skillTemplate.sound_skill;
        if (soundMode != SoundManager.SoundMode.None)
        {
            GameSystem.Instance.SoundManager.Play(soundMode, null, emmiter, null);
        }

        // 将buffID携带的道具特效与Buff效果播放
        if (!string.IsNullOrEmpty(skillTemplate.buff_id))
        {
            // buff_id is a comma-separated list of integer buff IDs, each parsed with int.Parse.
            // Example: "3,7" plays the sounds of buffs 3 and 7. Every listed ID must exist in
            // t_buff_templete_List and parse as an integer.
            string[] mutilBuff = skillTemplate.buff_id.Split(',');
            for (int i = 0; i < mutilBuff.Length; i++)
            {
                // 播放道具Buff特效的音频
                t_buff_templete buff = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p =>
                {
                    return p.id == int.Parse(mutilBuff[i]);
                });

                SoundManager.SoundMode buffSoundMode = (SoundManager.SoundMode)buff.sound;
                if (buffSoundMode != SoundManager.SoundMode.None)
                {
                    GameSystem.Instance.SoundManager.Play(buffSoundMode, null, emmiter, null);
                }
            }
        }
    }

    /// <summary>
    /// 用户移除BUFF
    /// </summary>
    /// <param name="buffIDList">移除的BUFFID列表</param>
    public virtual void OnUserRemoveBuff(List<int> buffIDList)
    {
        // Each ID is passed to the buff manager separately, in list order.
        foreach (int buffID in buffIDList)
        {
            this.UserBuffManager.OnUserRemoveBuff(buffID);
        }
    }
    #endregion

    /// <summary>
    /// 播放开火的动画
    /// </summary>
    /// <param name="fireBarrelIndex">第几发炮弹</param>
    public void PlayFireAnimation(int fireBarrelIndex)
    {
        // Animation needs the tank's legacy Animation component. With more than one fire point,
        // "attack" plus the barrel index is tried first (index 2 gives "attack2"), falling back to
        // "attack". A single fire point always uses "attack". Stop before Play restarts a clip
        // already running.
        if (this.PlayerTank.animation)
        {
            if (this.TransformFirePositionList.Count > 1)
            {
                string animationName = "attack" + fireBarrelIndex;
                AnimationState animationClip = this.PlayerTank.animation[animationName];
                if (animationClip != null)
                {
                    this.PlayerTank.animation.Stop(animationName);
                    this.PlayerTank.animation.Play(animationName);
                }
                else
                {
                    animationName = "attack";
                    animationClip = this.PlayerTank.animation[animationName];
                    if (animationClip != null)
                    {
                        this.PlayerTank.animation.Stop(animationName);
                        this.PlayerTank.animation.Play(animationName);
                    }
                }
            }
            else
            {
                AnimationState animationClip = this.PlayerTank.animation["attack"];
                if (animationClip != null)
                {
                    this.PlayerTank.animation.Stop("attack");
                    this.PlayerTank.animation.Play("attack");
                }
            }
        }
    }

    /// <summary>
    /// 显示玩家的位置（辅助调试）
    /// </summary>
    /// <param name="userPosItemInfo">玩家位置信息</param>
    public virtual void ShowPlayerPos_Debug(UserPosItemInfo userPosItemInfo)
    {
        // The first call creates two markers: a tall cube for the server position, tinted a random
        // color with half alpha, and a capsule for the client position that uses the first tank
        // material with _Alpha 0.5. Their colliders are disabled so that they do not touch
        // physics. The call also enables the debug flag that makes FixedUpdate move the capsule.
        // Every call moves the cube to the latest server position.
        if (!this._playerServerPosFlag)
        {
            _playerServerPosFlag = GameObject.CreatePrimitive(PrimitiveType.Cube);
            _playerServerPosFlag.collider.enabled = false;
            _playerServerPosFlag.transform.rotation = Quaternion.identity;
            _playerServerPosFlag.transform.localScale = new Vector3(0.5f, 100, 0.5f);
            Color temlateColor = Color.blue;
            temlateColor.r = UnityEngine.Random.Range(0, 255) / 255f;
            temlateColor.g = UnityEngine.Random.Range(0, 255) / 255f;
            temlateColor.b = UnityEngine.Random.Range(0, 255) / 255f;
            temlateColor.a = 0.5f;
            this._playerServerPosFlag.renderer.material.color = temlateColor;


            _playerClientPosFlag = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            _playerClientPosFlag.collider.enabled = false;
            _playerClientPosFlag.transform.rotation = Quaternion.identity;
            _playerClientPosFlag.transform.localScale = new Vector3(3, 60, 3);
            _playerClientPosFlag.transform.renderer.material = this.TankMatList.FirstOrDefault();
            this._playerClientPosFlag.renderer.material.SetFloat("_Alpha", 0.5f);
            _isShowPlayerPos_Debug = true;
        }

        this._playerServerPosFlag.transform.position = userPosItemInfo.Pos;
    }

    /// <summary>
    /// 获取坦克的当前移动速度
    /// </summary>
    /// <returns>坦克的当前移动速度</returns>
    public virtual float GetTankCurrentMoveSpeed()
    {
        // Reads the speed stored on FighterStatus; virtual so subclasses can report speed from
        // another source.
        return FighterStatus.TankCurrentMoveSpeed;
    }

    /// <summary>
    /// 坦克的当前旋转炮塔速度
    /// </summary>
    /// <returns>坦克的当前旋转炮塔速度</returns>
    public virtual float GetTankCurrentTurretRotateSpeed()
    {
        // Reads the turret rotation speed stored on FighterStatus; virtual like the move-speed
        // getter.
        return FighterStatus.TankCurrentTurretRotateSpeed;
    }

    /// <summary>
    /// 经过FightingSpace 服务发送的路线信息进行显示
    /// </summary>
    /// <param name="moveTargetList"></param>
    public void ShowMoveTargetList(List<Vector3> moveTargetList)
    {
        // The targets are copied, so later changes to the caller's list are not seen. The copy is
        // kept for OnDrawGizmos even when debug display is off. The LineRenderer is added once,
        // only after ShowPlayerPos_Debug has enabled the flag, and every point is raised one unit
        // so the line sits above the ground.
        this._moveTargetList = new List<Vector3>();
        this._moveTargetList.AddRange(moveTargetList);
        if (this._isShowPlayerPos_Debug)
        {
            if (!this._robotPathRender)
            {
                this._robotPathRender = base.gameObject.AddComponent<LineRenderer>();
                this._robotPathRender.SetColors(Color.yellow, Color.yellow);
            }

            this._robotPathRender.SetVertexCount(_moveTargetList.Count);

            for (int i = 0; i < _moveTargetList.Count; i++)
            {
                Vector3 pos = _moveTargetList[i];
                this._robotPathRender.SetPosition(i, pos + Vector3.up);
            }
        }
    }

    /// <summary>
    /// 玩家杀人后，给予奖励
    /// </summary>
    /// <param name="fighterPropsDic">兑奖信息列表</param>
    /// <param name="deathUserID">被击杀的用户ID</param>
    public void OnUserKill(Dictionary<FighterPropsType, FighterPropInfo> fighterPropsDic,  long deathUserID)
    {
        // A first pass checks for FirstBlood so that the ContinuousKilling tip can be suppressed
        // whatever the dictionary's enumeration order. In the second pass, resource rewards are
        // batched for one honor-reward display lasting 4 seconds each. Stat-type entries show a
        // text line with the nickname, the property name and the value. Revenge, FirstBlood and
        // ContinuousKilling show tips through SettingBattleHateTips.
        List<ShowMessageController.MessageItem> messageItemList = new List<ShowMessageController.MessageItem>();
        bool firstBlood = false;
        foreach (var item in fighterPropsDic)
        {
            if (item.Key == FighterPropsType.FirstBlood)
            {
                firstBlood = true;
                break;
            }
        }
        foreach (var fighterProps in fighterPropsDic)
        {
            switch (fighterProps.Key)
            {
                case FighterPropsType.OilCount:
                case FighterPropsType.Coin:
                case FighterPropsType.Diamond:
                case FighterPropsType.Experience:
                case FighterPropsType.Honor:
                    messageItemList.Add(new ShowMessageController.MessageItem() { MessageGetType = ShowMessageController.MessageGetType.Kill, AwardType = FighterAwardType.Props, 
                        FighterPropInfo = fighterProps.Value, MessageType = 4, PropsType = fighterProps.Key, ShowSecconds = 4});
                    break;
                case FighterPropsType.HPMax:
                case FighterPropsType.HPCurrent:
                case FighterPropsType.Attack:
                case FighterPropsType.FireRPM:
                case FighterPropsType.MoveSpeed:
                case FighterPropsType.Armor:
                case FighterPropsType.CritRate:
                case FighterPropsType.AttackDistance:
                case FighterPropsType.Restore:
                case FighterPropsType.Score:
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(string.Format(Extensions.Translate("Mess2_Get"), FighterStatus.GetUserNickName(), fighterProps.Key.ToString(), fighterProps.Value.FighterPropValue), 2);
                    break;
                case FighterPropsType.Revenge:
                    // The -1 argument selects the string used for a revenge kill. After the tip is
                    // shown, SetChouRen(0) is called on the minimap controller.
                    SettingBattleHateTips(fighterPropsDic, fighterProps, string.Format(Extensions.Translate("Mess4_Kill"), GameSystem.Instance.CommonService.GetContinuousKillingString(-1)));
                    //删掉仇人标识
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetChouRen(0);
                    break;
                case FighterPropsType.FirstBlood:
                    SettingBattleHateTips(fighterPropsDic, fighterProps, GameSystem.Instance.CommonService.GetFirstBloodString());
                    break;
                case FighterPropsType.ContinuousKilling:
                    //如果第一滴血就不显示连杀了
                    if (firstBlood)
                    {
                        break;
                    }
                    SettingBattleHateTips(fighterPropsDic, fighterProps, GameSystem.Instance.CommonService.GetContinuousKillingString(fighterProps.Value.FighterPropValue));
                    break;
                default:
                    break;
            }
        }

        // The batch is shown only when at least one resource reward was collected.
        if (messageItemList.Count > 0)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowHonorRewardValue(messageItemList);
        }
    }

    /// <summary>
    /// 设置战斗中指向性提示
    /// </summary>
    /// <param name="fighterPropsDic">服务器发过来的击杀信息</param>
    /// <param name="fighterProps">击杀信息某一个键值对</param>
    /// <param name="message">要显示的指向性提示</param>
    private void SettingBattleHateTips(Dictionary<FighterPropsType, FighterPropInfo> fighterPropsDic, KeyValuePair<FighterPropsType, FighterPropInfo> fighterProps,string message)
    {
        // The tip needs the mode's reward entry: Honor in PVP, Score in PVE. If that entry is
        // missing, the method returns without showing anything. In other play modes the new empty
        // FighterPropInfo stays in place. The tip, lasting 2 seconds, is shown only when the
        // chosen reward value is non-zero. Example: a PVE kill with Score 50 shows the message
        // together with 50.
        FighterPropInfo fighterPropInfo = new FighterPropInfo();
        if (!fighterPropsDic.ContainsKey(FighterPropsType.Honor) && GameSystem.Instance.CurGameLevelInfo.PlayModeType == PlayModeType.PVPPlayMode)
        {
            return;
        }
        if (!fighterPropsDic.ContainsKey(FighterPropsType.Score) && GameSystem.Instance.CurGameLevelInfo.PlayModeType == PlayModeType.PVEPlayMode)
        {
            return;
        }
        switch (GameSystem.Instance.CurGameLevelInfo.PlayModeType)
        {
            case PlayModeType.PVEPlayMode:
                fighterPropInfo = fighterPropsDic[FighterPropsType.Score];
                break;
            case PlayModeType.PVPPlayMode:
                fighterPropInfo = fighterPropsDic[FighterPropsType.Honor];
                break;
            default:
                break;
        }
        if (fighterPropInfo.FighterPropValue != 0)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage4(new ShowMessageController.MessageItem()
            {
                Message = message, AwardType = FighterAwardType.Props, ShowSecconds = 2, MessageType = 4, MessageGetType = ShowMessageController.MessageGetType.Kill, FighterPropInfo = fighterPropInfo, PropsType = fighterProps.Key
            });
        }
    }

    /// <summary>
    /// 用户在守护荣耀中击杀
    /// </summary>
    /// <param name="GuardAwardItermList">守护荣耀信息列表</param>
    /// <param name="deathUserID">被击杀的用户ID</param>
    public void OnUserKillInGuardGlory(List<GuardAwardItem> GuardAwardItermList, long deathUserID)
    {
        // Each award is routed by its AwardType. Props and Item awards are added to one shared
        // list, which is shown once at the end if it is not empty; other types are ignored.
        List<ShowMessageController.MessageItem> messageItemList = new List<ShowMessageController.MessageItem>();
        for (int i = 0; i < GuardAwardItermList.Count; i++)
        {
            FighterAwardType fighterAwardType = (FighterAwardType)GuardAwardItermList[i].AwardType;
            switch (fighterAwardType)
            {
                case FighterAwardType.Props:
                    SetGuardGloryKillPropsAward(GuardAwardItermList[i], messageItemList);
                    break;
                case FighterAwardType.Item:
                    SetGuardGloryKillItemAward(GuardAwardItermList[i], messageItemList);
                    break;
                default:
                    break;
            }            
        }
        if (messageItemList.Count > 0)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowHonorRewardValue(messageItemList);
        }
    }


    /// <summary>
    /// 给守护荣耀击杀的奖励中属性奖赏赋值
    /// </summary>
    /// <param name="guardAwardPropsItem">守护荣耀的道具奖赏信息</param>
    /// <param name="messageItemList">奖赏信息的list</param>
    private void SetGuardGloryKillPropsAward(GuardAwardItem guardAwardPropsItem,List<ShowMessageController.MessageItem> messageItemList)
    {
        // Count becomes the prop value with a multiple of 1. AwardId is narrowed to a byte before
        // the cast to FighterPropsType, so only its low eight bits select the property type.
        FighterPropInfo fighterPropInfo = new FighterPropInfo() { FighterPropValue = guardAwardPropsItem.Count, FighterPropMultiple = 1 };
        FighterPropsType fighterPropsType = (FighterPropsType)(byte)guardAwardPropsItem.AwardId;
        switch (fighterPropsType)
        {
            case FighterPropsType.OilCount:
            case FighterPropsType.Coin:
            case FighterPropsType.Diamond:
            case FighterPropsType.Experience:
            case FighterPropsType.Honor:
                messageItemList.Add(new ShowMessageController.MessageItem()
                {
                    MessageGetType = ShowMessageController.MessageGetType.Kill,
                    AwardType = FighterAwardType.Props,
                    FighterPropInfo = fighterPropInfo,
                    MessageType = 4,
                    PropsType = fighterPropsType,
                    ShowSecconds = 4
                });
                break;
            case FighterPropsType.HPMax:
            case FighterPropsType.HPCurrent:
            case FighterPropsType.Attack:
            case FighterPropsType.FireRPM:
            case FighterPropsType.MoveSpeed:
            case FighterPropsType.Armor:
            case FighterPropsType.CritRate:
            case FighterPropsType.AttackDistance:
            case FighterPropsType.Restore:
            case FighterPropsType.Score:
                // Unlike OnUserKill, the text uses the numeric AwardId rather than the enum name.
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(string.Format(Extensions.Translate("Mess2_Get"), FighterStatus.GetUserNickName(), guardAwardPropsItem.AwardId.ToString(), fighterPropInfo.FighterPropValue), 2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 给守护荣耀击杀的奖励中道具奖赏赋值
    /// </summary>
    /// <param name="guardAwardPropsItem">守护荣耀的道具奖赏信息</param>
    /// <param name="messageItemList">奖赏信息的list</param>
    private void SetGuardGloryKillItemAward(GuardAwardItem guardAwardPropsItem,List<ShowMessageController.MessageItem> messageItemList)
    {
        // The item template must exist for AwardId. Any res_id containing "GoldBox" becomes a gold
        // box and every other item a silver box. The message carries only the count.
        t_item_templete playerItemTemplate = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p =>
        {
            return p.id == guardAwardPropsItem.AwardId;
        });
        FighterItemInfo fighterItemInfo;
        if (playerItemTemplate.res_id.Contains("GoldBox"))
        {
            fighterItemInfo = new FighterItemInfo() { itemType = FighterItemType.GoldBox, itemCount = guardAwardPropsItem.Count, 
                fighterItemMultiple = 1, itemTemplateId = guardAwardPropsItem.AwardId };
        }
        else
        {
            fighterItemInfo = new FighterItemInfo() { itemType = FighterItemType.SliverBox, itemCount = guardAwardPropsItem.Count, 
                fighterItemMultiple = 1, itemTemplateId = guardAwardPropsItem.AwardId };
        }
        
        switch (fighterItemInfo.itemType)
        {
            case FighterItemType.SliverBox:
                messageItemList.Add(new ShowMessageController.MessageItem()
                {
                    MessageGetType = ShowMessageController.MessageGetType.Kill,
                    AwardType = FighterAwardType.Item,
                    ItemType = FighterItemType.SliverBox,
                    ItemInfo = new FighterItemInfo() { itemCount = guardAwardPropsItem.Count },
                    MessageType = 4
                });
                break;
            case FighterItemType.GoldBox:
                messageItemList.Add(new ShowMessageController.MessageItem()
                {
                    MessageGetType = ShowMessageController.MessageGetType.Kill,
                    AwardType = FighterAwardType.Item,
                    ItemType = FighterItemType.GoldBox,
                    ItemInfo = new FighterItemInfo() { itemCount = guardAwardPropsItem.Count },
                    MessageType = 4
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 播放杀人音效
    /// </summary>
    /// <param name="killType">杀人的奖励状态</param>
    private void playKillSound(int killType)
    {
        SoundManager.SoundMode soundMode = SoundManager.SoundMode.None;

        if (soundMode != SoundManager.SoundMode.None)
        {
            GameSystem.Instance.SoundManager.Play(soundMode, null, this.PlayerContainer.position, null);
        }
    }

    /// <summary>
    /// 获取玩家的可视状态
    /// </summary>
    public PlayerVisibleState PlayerVisibleState
    {
        get
        {
            return this._playerVisibleState;
        }
    }

    /// <summary>
    /// 设置玩家的可视性
    /// </summary>
    /// <param name="playerVisibleState">玩家可视类型</param>
    public void SetVisibleState(PlayerVisibleState playerVisibleState)
    {
        // The requested state is stored even when the player is out of view.
        // UpdateUserVisibleState then hides the tank for that pass without changing the stored
        // value, so the state comes back once the player is in view again.
        this._playerVisibleState = playerVisibleState;
        this.UpdateUserVisibleState();
    }

    /// <summary>
    /// Called at the end of every UpdateUserVisibleState; it is empty here so that subclasses can
    /// show or hide their HP bar to match.
    /// </summary>
    public virtual void UpdateBloodVisibleState()
    {
    }

    /// <summary>
    /// 获取玩家是否在视野内
    /// </summary>
    public bool IsInGameView
    {
        get
        {
            return this._isInGameView;
        }
    }

    /// <summary>
    /// 获取、设置地图扰乱情况（野外或机场）
    /// </summary>
    public bool IsMapDistubed
    {
        // Stores the flag. For the current player it also disables the minimap while disturbed and
        // enables it again when cleared.
        set
        {
            this._isMapDistubed = value;
            if (this.FighterStatus.IsCurrentPlayer)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetMapEnable(!value);
            }
        }

        get
        {
            return this._isMapDistubed;
        }
    }

    /// <summary>
    /// 更新用户的可视状态
    /// </summary>
    public virtual void UpdateUserVisibleState()
    {
        // Being out of view forces Hidden for this pass only, and _playerVisibleState keeps the
        // requested state. Hidden deactivates the Mesh object. Otherwise the mesh is enabled and
        // every tank material gets _Alpha 1 for Visible or 0.4 for Translucent. None enables the
        // mesh but changes no alpha and leaves the containers as they are.
        PlayerVisibleState playerVisibleState = this.PlayerVisibleState;
        var visible = true;
        if (this.IsInGameView == false)
        {
            playerVisibleState = PlayerVisibleState.Hidden;
            visible = false;
        }

        if (playerVisibleState == PlayerVisibleState.Hidden)
        {
            TransformTankMeshRender.gameObject.SetActive(false);
            visible = false;
        }
        else
        {
            TransformTankMeshRender.gameObject.SetActive(true);
            for (int i = 0; i < this.TankMatList.Count; i++)
            {
                switch (playerVisibleState)
                {
                    case PlayerVisibleState.None:
                        break;
                    case PlayerVisibleState.Visible:
                        this.TankMatList[i].SetFloat("_Alpha", 1);
                        break;
                    case PlayerVisibleState.Hidden:
                        break;
                    case PlayerVisibleState.Translucent:
                        this.TankMatList[i].SetFloat("_Alpha", 0.4f);
                        break;
                    default:
                        break;
                }
            }
        }

        // The minimap shows the player unless it is hidden or out of view; Translucent still
        // counts as visible there.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetPlayerVisible(this.UserID, visible);

        switch (playerVisibleState)
        {
            case PlayerVisibleState.None:
                break;
            case PlayerVisibleState.Visible:
                this.BuffContainer.gameObject.SetActive(true);
                this.TechContainer.gameObject.SetActive(true);
                if (this.TurretAdditionalContainer) { this.TurretAdditionalContainer.gameObject.SetActive(true); }
                break;
            case PlayerVisibleState.Hidden:
                this.BuffContainer.gameObject.SetActive(false);
                this.TechContainer.gameObject.SetActive(false);
                if (this.TurretAdditionalContainer) { this.TurretAdditionalContainer.gameObject.SetActive(false); }
                break;
            case PlayerVisibleState.Translucent:
                this.BuffContainer.gameObject.SetActive(true);
                this.TechContainer.gameObject.SetActive(true);
                if (this.TurretAdditionalContainer) { this.TurretAdditionalContainer.gameObject.SetActive(true); }
                break;
            default:
                break;
        }
        this.UpdateBloodVisibleState();
    }

    /// <summary>
    /// 当战斗结束时，关闭某些对象
    /// </summary>
    public void OnBattleFinished()
    {
        // The engine loop is muted rather than stopped. The playing flag stays true, so
        // updateMoveSoundEffect does not start a second loop.
        if (this._isTankMoveAudioPlaying)
        {
            if (this._tankMoveAudioSource)
            {
                this._tankMoveAudioSource.mute = true;
            }
        }
    }
}
