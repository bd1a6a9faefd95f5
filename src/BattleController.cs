/*
 * Runs one battle scene. Init finds the child containers and starts the map music. Join messages
 * then create the local tank and the other tanks. Later battle events (fire, hit, death, buffs,
 * property updates, robot commands) go to the UserBattleBaseInfo that GetPlayer finds for each
 * user ID. Join handling depends on order: other fighters whose join arrives before the local
 * player's are queued in _joinOtherPlayerList and replayed once the local player joins. Each
 * tank's build progress is recorded on the current level's TeamMatchedUserItem entries. The class
 * also runs raycast queries for aiming: the best visible target ahead of a turret, enemies inside
 * a cone, and the first thing the local turret would hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using Net.Model;
/// <summary>
/// Battle控制器
/// </summary>
public class BattleController : MonoBehaviour
{
    /// <summary>
    /// Set by Init from the child named "CurrentPlayerContainer" and null before that.
    /// createCurrentPlayer parents the local tank under it, and CloseMainCameraOnBattleEnd searches
    /// beneath it for the camera.
    /// </summary>
    private Transform _currentPlayerContainer;
    /// <summary>
    /// Parent for every tank built by createOtherPlayer through TankBuilder.BuildOtherPlayer.
    /// Defense bases built by the wave manager are not placed here.
    /// </summary>
    private Transform _otherPlayerContainer;
    /// <summary>
    /// Exposed read-only through BulletContainer. It is null until Init has found the
    /// "BulletContainer" child.
    /// </summary>
    private Transform _bulletContainer;
    /// <summary>
    /// Found by Init under the name "DaoJuContainer" and exposed through DaoJuContainer. This class
    /// never places anything in it.
    /// </summary>
    private Transform _daoJuContainer;
    /// <summary>
    /// Looked up under the child name "Map", not "MapContainer". It stays null if no child has
    /// exactly that name.
    /// </summary>
    private Transform _mapContainer;
    
    #region 基本属性

    /// <summary>
    /// Returns the field cached by Init, so callers that read it before Init get null.
    /// </summary>
    public Transform BulletContainer
    {
        get
        {
            return _bulletContainer;
        }
    }

    public Transform DaoJuContainer
    {
        get
        {
            return _daoJuContainer;
        }
    }

    public Transform MapContainer
    {
        get
        {
            return _mapContainer;
        }
    }
    #endregion

    /// <summary>
    /// Only stored and returned here. No method in this class reads it.
    /// </summary>
    private int _battleTemplateID;
    /// <summary>
    /// Battle模板ID
    /// </summary>
    public int BattleTemplateID
    {
        get { return _battleTemplateID; }
        set { _battleTemplateID = value; }
    }
    #region 玩家变量
    /// <summary>
    /// Assigned in the first build callback of createCurrentPlayer and set back to null by
    /// initBattle. OnUserDeath, OnBattleFinished and the aiming queries use it without a null
    /// check, so they need the local tank to exist.
    /// </summary>
    private CurrentPlayerBattleController _currentPlayerBattleController;
    public CurrentPlayerBattleController CurrentPlayerBattleController
    {
        get { return _currentPlayerBattleController; }
        set { _currentPlayerBattleController = value; }
    }

    /// <summary>
    /// Set only when createOtherPlayer meets a DefenseBase player. It is never added to
    /// OtherPlayerBattleControllerList, so death notices, GetAllPlayer and OnBattleFinished do not
    /// reach it. GetPlayer returns it only in GuardGlory mode.
    /// </summary>
    private DefenseBaseBattleController _defenseBaseBattleController;
    public DefenseBaseBattleController DefenseBaseBattleController
    {
        get { return _defenseBaseBattleController; }
        set { _defenseBaseBattleController = value; }
    }

    /// <summary>
    /// 其他玩家的战斗控制器列表
    /// </summary>
    private List<OtherPlayerBattleController> _otherPlayerBattleControllerList;
    /// <summary>
    /// The getter creates the list whenever the field is null, so reads never return null, even
    /// after null is assigned through the setter.
    /// </summary>
    public List<OtherPlayerBattleController> OtherPlayerBattleControllerList
    {
        get
        {
            if (_otherPlayerBattleControllerList == null)
            {
                _otherPlayerBattleControllerList = new List<OtherPlayerBattleController>();
            }
            return _otherPlayerBattleControllerList;
        }
        set { _otherPlayerBattleControllerList = value; }
    }

    /// <summary>
    /// Yields the other players in list order, then the local player last. Enumeration is lazy, so
    /// it reflects the list at iteration time, and the last item is whatever the current-player
    /// field holds, null included.
    /// </summary>
    public IEnumerable<UserBattleBaseInfo> GetAllPlayer()
    {
        foreach (OtherPlayerBattleController otherPlayer in OtherPlayerBattleControllerList)
        {
            yield return otherPlayer;
        }
        yield return CurrentPlayerBattleController;
    }
    #endregion

    /// <summary>
    /// 子弹列表
    /// </summary>
    private List<BulletBase> _battleBulletList;
    /// <summary>
    /// Created on first access and has no setter. OnUserDeath calls OnUserDeath on each bullet in
    /// it.
    /// </summary>
    public List<BulletBase> BattleBulletList
    {
        get
        {
            if (_battleBulletList == null)
            {
                _battleBulletList = new List<BulletBase>();
            }
            return _battleBulletList;
        }
    }

    // 是否超时
    bool _isTimeUp;
    /// <summary>
    /// Only stored and returned here. No method in this class reads or sets it.
    /// </summary>
    public bool IsTimeUp
    {
        get
        {
            return _isTimeUp;
        }
        set
        {
            _isTimeUp = value;
        }
    }

    /// <summary>
    /// Must run before any tank is created, because the build callbacks parent tanks to the
    /// containers assigned here. Sounds are cleared before the music starts, so earlier clips do
    /// not keep playing under the battle music.
    /// </summary>
    public void Init()
    {
        // FindChild matches a direct child by exact name. A renamed child leaves the field null,
        // and that only shows up later when the field is used.
        _bulletContainer = transform.FindChild("BulletContainer");
        _currentPlayerContainer = transform.FindChild("CurrentPlayerContainer");
        _otherPlayerContainer = transform.FindChild("OtherPlayerContainer");
        _daoJuContainer = transform.FindChild("DaoJuContainer");
        _mapContainer = transform.FindChild("Map");

        GameSystem.Instance.SoundManager.ClearSound();
        playBattleBGM();
    }

    /// <summary>
    /// Advances defense waves only after the local tank reports IsPlayerBuildAllComplated and only
    /// in GuardGlory mode, so no waves run during loading. The first check uses Unity's
    /// object-to-bool conversion, so a destroyed controller counts as missing.
    /// </summary>
    void Update()
    {
        if (CurrentPlayerBattleController && CurrentPlayerBattleController.IsPlayerBuildAllComplated
            && GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
        {
            GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.OnUpdate();
        }
    }

    /// <summary>
    /// 播放战斗背景音乐
    /// </summary>
    void playBattleBGM()
    {
        // Music plays only when MusicValue is exactly 1. Any other value skips the map lookup and
        // loading entirely.
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.MusicValue == 1)
        {
            // Finds the map template whose id equals the current level's MapID. If there is none,
            // no music is played and nothing is logged.
            t_map_templete mapTemplete = GameSystem.Instance.ResourseManager.BaseData
                                            .t_map_templete_List
                                            .Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.MapID);
            if (mapTemplete != null)
            {
                // Loading is asynchronous through the WWW resource manager with no progress
                // callback. The clip is played only if loading succeeds. The as-cast yields null
                // when the loaded object is not an AudioClip.
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(mapTemplete.BGSound, (Action<float>)null, (isSuc, obj) =>
                {
                    if (isSuc)
                    {
                        AudioClip clip = obj as AudioClip;
                        GameSystem.Instance.SoundManager.PlayBattleBGM(clip, null, Vector3.zero, true);
                    }
                }, true);
            }
        }
    }

    /// <summary>
    /// 根据actorID取得OtherPlayerBattleController
    /// </summary>
    /// <param name="actorID"></param>
    /// <returns></returns>
    public OtherPlayerBattleController GetOtherPlayerBattleController(long actorID)
    {
        // Linear scan over the other-player list that returns the first controller with a matching
        // UserID, or null. It never returns the local player or the defense base, which GetPlayer
        // adds.
        OtherPlayerBattleController otherPlayerBattleController = null;
        for (int i = 0; i < OtherPlayerBattleControllerList.Count; i++)
        {
            if (OtherPlayerBattleControllerList[i].UserID == actorID)
            {
                otherPlayerBattleController = OtherPlayerBattleControllerList[i];
                break;
            }
        }
        return otherPlayerBattleController;
    }

    // 取得与目标最近的角色的方向点积
    public float GetPlayerForwardClosestDotValue(long actorID, out float closestDis)
    {
        // Both outputs stay 0 when no source is found or no other tank is visible in front. A 0
        // return therefore also means "nothing found".
        closestDis = 0;
        float playerForwardClosestDotValue = 0;
        UserBattleBaseInfo source = GetPlayer(actorID);
        UserBattleBaseInfo target = null;
        if (source != null)
        {
            // Normalized so that the dot product with the normalized direction below equals the
            // cosine of the angle between them.
            Vector3 forward = source.TankTurretContainer.forward.normalized;
            // Runs Count + 1 times. The extra last index stands for the local player, so every
            // tank except the source itself is tested as a possible target.
            for (int i = 0; i < OtherPlayerBattleControllerList.Count + 1; i++)
            {
                if (i == OtherPlayerBattleControllerList.Count)
                {
                    target = CurrentPlayerBattleController;
                }
                else
                {
                    target = OtherPlayerBattleControllerList[i];
                }

                // Skips the source's own entry and any tank whose IsAimAble returns false.
                if (target.UserID != actorID && target.IsAimAble())
                {
                    // Direction from source to target centre. It is normalized, so the later dot
                    // product measures angle only, not distance.
                    Vector3 targetDir = (target.PlayerContainer.position - source.PlayerContainer.position).normalized;
                    // The ray starts one unit above the source position, so low ground geometry
                    // near the tank does not immediately block it.
                    Vector3 selfPos = source.PlayerContainer.position + Vector3.up;

                    float distance = Vector3.Distance(target.PlayerContainer.position, source.PlayerContainer.position);

                    // 配合以后物件可穿透子弹的处理
                    RaycastHit[] hits = Physics.RaycastAll(selfPos, targetDir, distance);
                    // The comparison orders hits by ascending distance, so the loop below can
                    // treat the first solid collider as the one that blocks the view.
                    hits.SortByCustom(
                            (x, y) => x.distance.CompareTo(y.distance)
                    );
                    // Triggers, the EnemyTankMove layer and the source's own parts are passed
                    // over. Any other collider ends the scan at the break below. The dot value
                    // counts only if that first solid collider belongs to the target.
                    foreach (var hit in hits)
                    {
                        bool isTargetForward = false;
                        float curdis = hit.distance;

                        if (hit.collider.isTrigger ||
                            hit.collider.gameObject.layer == (int)LayerMaskType.EnemyTankMove)
                        {
                            continue;
                        }

                        // Attack parts identify their owner through their UserBattleBaseInfo. A
                        // part owned by a third tank ends the scan without a match, so it blocks
                        // the view of the target.
                        AttackPartInfo attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
                        if (attackPartInfo != null)
                        {
                            if (attackPartInfo.UserBattleBaseInfo.UserID == source.UserID)
                            {
                                continue;
                            }
                            else if (attackPartInfo.UserBattleBaseInfo.UserID == target.UserID)
                            {
                                isTargetForward = true;
                            }
                        }
                        else
                        {
                            // Only colliders that have a parent are checked for a tank body, and
                            // the lookup is on the collider's own transform. Other colliders fall
                            // through to the break and act as obstacles.
                            if (hit.collider && hit.collider.transform.parent)
                            {
                                UserBattleBaseInfo userBattleBaseInfo = hit.collider.transform.GetComponent<UserBattleBaseInfo>();
                                if (userBattleBaseInfo)
                                {
                                    if (userBattleBaseInfo.UserID == source.UserID)
                                    {
                                        continue;
                                    }
                                    else if (userBattleBaseInfo.UserID == target.UserID)
                                    {
                                        isTargetForward = true;
                                    }
                                }
                            }
                        }

                        if (isTargetForward)
                        {
                            // Cosine of the angle between turret forward and the target. For
                            // example, 0° gives 1, 60° gives 0.5, and anything at 90° or beyond
                            // gives 0 or less and is rejected.
                            float dotValue = Vector3.Dot(forward, targetDir);
                            // Keeps the largest positive dot, which is the target closest to
                            // straight ahead. closestDis records that hit's distance from the
                            // raised ray origin, not the centre-to-centre distance.
                            if (dotValue>0 && playerForwardClosestDotValue < dotValue)
                            {
                                playerForwardClosestDotValue = dotValue;
                                closestDis = curdis;
                            }
                        }

                        break;
                    }
                }
            }
        }
        return playerForwardClosestDotValue;
    }


    // 获取玩家可瞄准的目标
    public List<UserBattleBaseInfo> GetCurPlayerForwardUserList(float angle,float maxDistance)
    {
        // Collects enemies that are visible, within range and inside the cone. Only other players
        // are tested, never the local tank.
        List<UserBattleBaseInfo> list = new List<UserBattleBaseInfo>();

        // Not normalized. Vector3.Angle below does not depend on vector length.
        Vector3 forward = CurrentPlayerBattleController.TankTurretContainer.forward;
        Vector3 selfPos = CurrentPlayerBattleController.TransformMediumAimPostion.position;
        selfPos.y = 1;
        foreach (var other in OtherPlayerBattleControllerList)
        {
            // A candidate must be alive, on another team and aimable before any raycast is spent
            // on it.
            if (other.FighterStatus.IsLive && !other.FighterStatus.IsSameTeam() && other.IsAimAble())
            {
                Vector3 targetPos = other.PlayerContainer.position;
                targetPos.y = 1;
                float distance = Vector3.Distance(selfPos, targetPos);
                // The range test is inclusive, so a target at exactly maxDistance is still tested.
                if (distance <= maxDistance)
                {
                    Vector3 targetDir = (targetPos - selfPos);

                    RaycastHit hitInfo;
                    // The ray length equals the flattened distance, so nothing beyond the target
                    // is considered.
                    RaycastHit[] hits = Physics.RaycastAll(selfPos, targetDir, Vector3.Distance(targetPos, selfPos));
                    hits = hits.SortByCustom(
                            (x, y) => x.distance.CompareTo(y.distance)
                    );

                    bool targetFlg = false;

                    // The scan rules are these. The local player's own attack parts, tank-move
                    // colliders, air walls and triggers are passed over. The candidate's attack
                    // part marks it visible. Attack parts of other tanks and tank bodies are also
                    // passed over. Any other collider blocks the view and stops the scan.
                    for (int i = 0; i < hits.Length; i++)
                    {
                        hitInfo = hits[i];

                        // On the SelfAttackPart layer, only parts owned by the local UID are
                        // passed over here. Other parts on that layer go on to the general checks.
                        if (hitInfo.collider.gameObject.layer == (int)LayerMaskType.SelfAttackPart)
                        {
                            AttackPartInfo attackPartInOther = hitInfo.collider.GetComponent<AttackPartInfo>();
                            //屏蔽自己的攻击部件
                            if (attackPartInOther && attackPartInOther.UserBattleBaseInfo.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                            {
                                continue;
                            }
                        }
                        int layer = hitInfo.collider.gameObject.layer;
                        if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(layer) ||
                            GameSystem.Instance.CommonService.IsAirWallLayer(layer) ||
                            hitInfo.collider.isTrigger)
                        {
                            continue;
                        }

                        AttackPartInfo attackPart = hitInfo.collider.GetComponent<AttackPartInfo>();
                        // An attack part of some third tank matches neither branch, so the loop
                        // moves on to the next hit instead of treating it as blocking.
                        if (attackPart != null)
                        {
                            if (attackPart.UserBattleBaseInfo.UserID == other.UserID)
                            {
                                targetFlg = true;
                                break;
                            }
                        }
                        else
                        {
                            // A collider with a parent that carries UserBattleBaseInfo is a tank
                            // body and is passed over. Any other parented collider, or one without
                            // a parent, stops the scan with the target unseen.
                            if (hitInfo.collider && hitInfo.collider.transform.parent)
                            {
                                UserBattleBaseInfo userBattleBaseInfo = hitInfo.collider.transform.GetComponent<UserBattleBaseInfo>();
                                if (userBattleBaseInfo)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Only targets that were reached before any blocking collider get the angle
                    // test.
                    if (targetFlg)
                    {
                        //判断坦克和目标夹角
                        float angleFwd = Vector3.Angle(forward, targetDir);
                        // The angle parameter is the full cone width, so each side gets half. With
                        // angle 60, targets up to 30° off the turret direction are accepted.
                        if (angleFwd<=angle/2)
                        {
                            list.Add(other);
                        }
                    }
                }
            }
        }


        // Perpendicular offset of a target from the turret line, equal to sin(angle) × distance. A
        // target 10 units away at 30° gives 5. Unlike the filter above, it uses the unflattened
        // container positions.
        Func<UserBattleBaseInfo, float> getDistance = (u) =>
        {
            Vector3 turretForward = CurrentPlayerBattleController.TankTurretContainer.forward;
            Vector3 pos = u.PlayerContainer.position - CurrentPlayerBattleController.PlayerContainer.position;
            float targetAngle = Vector3.Angle(turretForward,pos);
            float distance = Vector3.Distance(u.PlayerContainer.position, CurrentPlayerBattleController.PlayerContainer.position);
            return Mathf.Abs(Mathf.Sin(targetAngle * Mathf.Deg2Rad) * distance);
        };

        // Returns 1 for the user the aim controller is currently aimed at while it can attack, and
        // 0 for everyone else. This lets the sort place the locked target first.
        Func<UserBattleBaseInfo, float> isCurPlayerAimed = (user) =>
         {
             if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController
                .TankAimController.IsCanAttack)
             {
                 BattleItem battleItem = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController
                    .TankAimController.CurrentAimedBattleItem;
                 if (battleItem is UserBattleBaseInfo && battleItem == user)
                 {
                     //全瞄准
                     return 1;
                 }
             }
             return 0;
         };

        // The first comparison compares y with x, so higher aimed flags come first. The second
        // orders by ascending offset from the turret line. ToList takes the sorted result as the
        // returned list.
        list = list.SortByCustom(
                (x, y) => isCurPlayerAimed(y).CompareTo(isCurPlayerAimed(x)),
                 (x, y) => getDistance(x).CompareTo(getDistance(y))
                ).ToList();

        return list;
    }

    /// <summary>
    /// 取得角色跟前方可攻击的目标(用于自动瞄准)
    /// </summary>
    /// <param name="maxDistance"></param>
    /// <returns></returns>
    public bool TryGetCurPlayerForwardHitableUser(float maxDistance, Action<UserBattleBaseInfo, Vector3> onComplate)
    {
        // When the aim controller can attack and already holds a user as its target, that user is
        // reported with a zero point and no raycast is made.
        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController
            .TankAimController.IsCanAttack)
        {
            BattleItem battleItem = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController
                .TankAimController.CurrentAimedBattleItem;
            if (battleItem is UserBattleBaseInfo)
            {
                onComplate(battleItem as UserBattleBaseInfo, Vector3.zero);
                return true;
            }
        }

        RaycastHit hitInfo;
        // The ray starts one unit above the local tank and follows the turret direction up to
        // maxDistance, unlike the flattened rays of the cone search.
        RaycastHit[] hits = Physics.RaycastAll(CurrentPlayerBattleController.PlayerContainer.position + Vector3.up,
                                CurrentPlayerBattleController.TankTurretContainer.forward,
                                maxDistance);
        // Hits are visited in ascending distance, so the nearest qualifying collider decides the
        // result.
        foreach (var hit in hits.SortByCustom(
            (x, y) => x.distance.CompareTo(y.distance)
            ))
        {
            hitInfo = hit;

            // Only the local player's own parts on this layer are passed over. Parts of other
            // owners on the same layer can still be returned as targets below.
            if (hitInfo.collider.gameObject.layer == (int)LayerMaskType.SelfAttackPart)
            {
                AttackPartInfo attackPartInOther = hitInfo.collider.GetComponent<AttackPartInfo>();

                //屏蔽自己的攻击部件
                if (attackPartInOther && attackPartInOther.UserBattleBaseInfo.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                {
                    continue;
                }
            }

            // Tank-move colliders, air walls and triggers never count as hits.
            int layer = hitInfo.collider.gameObject.layer;
            if (GameSystem.Instance.CommonService.IsTankMoveColliderLayer(layer) ||
                GameSystem.Instance.CommonService.IsAirWallLayer(layer) ||
                hitInfo.collider.isTrigger)
            {
                continue;
            }

            // The first remaining attack part decides the result, and its owner is reported with a
            // zero point.
            AttackPartInfo attackPart = hitInfo.collider.GetComponent<AttackPartInfo>();
            if (attackPart != null)
            {
                onComplate(attackPart.UserBattleBaseInfo, Vector3.zero);
                return true;
            }
            else
            {
                // Tank bodies without an attack part are passed over. Any other solid collider is
                // reported as a null user with the world hit point, so the callback receives
                // either a user or a point, never both.
                if (hitInfo.collider && hitInfo.collider.transform.parent)
                {
                    UserBattleBaseInfo userBattleBaseInfo = hitInfo.collider.transform.GetComponent<UserBattleBaseInfo>();
                    if (userBattleBaseInfo)
                    {
                        continue;
                    }
                    else
                    {
                        onComplate(null, hitInfo.point);
                        return true;
                    }
                }
                else
                {
                    onComplate(null, hitInfo.point);
                    return true;
                }
            }
        }
        // False means the ray met nothing that qualifies within maxDistance, and onComplate is not
        // called.
        return false;
        
    }

    /// <summary>
    /// 根据ActorID取得角色
    /// </summary>
    /// <param name="actorID"></param>
    /// <returns></returns>
    public UserBattleBaseInfo GetPlayer(long actorID)
    {
        // Lookup order is the local player, then the other-player list, then the defense base,
        // which is returned only in GuardGlory mode. If the local controller is null, every lookup
        // returns null, even for other players already created.
        UserBattleBaseInfo userBattleBaseInfo = null;
        if (CurrentPlayerBattleController != null)
        {
            // The truthiness checks use Unity's object-to-bool conversion, so a destroyed
            // component counts as not found and the next source is tried.
            if (!userBattleBaseInfo && CurrentPlayerBattleController.UserID == actorID)
            {
                userBattleBaseInfo = CurrentPlayerBattleController;
            }
            if (!userBattleBaseInfo)
            {
                userBattleBaseInfo = GetOtherPlayerBattleController(actorID);
            }
            if(!userBattleBaseInfo)
            {
                if(GameSystem.Instance.CurGameLevelInfo.MatchMode== MatchMode.GuardGlory && DefenseBaseBattleController != null)
                {
                    if (DefenseBaseBattleController.UserID==actorID)
                    {
                        return DefenseBaseBattleController;
                    }
                }
            }
        }
        return userBattleBaseInfo;
    }

    /// <summary>
    /// 插入Ai角色的战斗控制器
    /// </summary>
    /// <param name="mapID"></param>
    /// <param name="battleID"></param>
    /// <param name="teamMatchedUserItem"></param>
    public void OnInsertAIPlayer(int mapID, int battleID, TeamMatchedUserItem teamMatchedUserItem)
    {
        // Insertions for another battle or map are ignored. A user ID already in the list keeps
        // its first item, so repeated inserts add nothing.
        if (GameSystem.Instance.CurGameLevelInfo.BattleID == battleID && GameSystem.Instance.CurGameLevelInfo.MapID == mapID)
        {
            TeamMatchedUserItem teamMatchedUserItemTemp = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == teamMatchedUserItem.UserID);
            if (teamMatchedUserItemTemp == null)
            {
                GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Add(teamMatchedUserItem);
            }
        }
    }

    /// <summary>
    /// 当有用户加入战斗时（坦克生成）
    /// </summary>
    /// <param name="battleEndTime"></param>
    /// <param name="userFighterInfoList"></param>
    public void OnJoinBattle(DateTime battleEndTime, List<UserFighterInfo> userFighterInfoList)
    {
        // Each fighter in the message is handled on its own. Users that GetPlayer already knows
        // are handled as revivals, and only unknown users go through the join path.
        for (int i = 0; i < userFighterInfoList.Count;i++ )
        {
            UserFighterInfo userFighterInfo = userFighterInfoList[i];
            //如果是复活，则不处理
            if (!checkIsRelive(userFighterInfo))
            {
                onPlayerJoin(battleEndTime, userFighterInfo);
            }
        }
    }

    /// <summary>
    /// 当所有玩家创建完成(包含没有数据的玩家)
    /// </summary>
    public void OnAllPlayerJoinBattleComplate()
    {
        // The flag is set before the check, because checkAllPlayerBuildComplate does nothing while
        // it is false. Builds that finished earlier were therefore only recorded, and are
        // evaluated here.
        _isAllPlayerJoinBattleComplate = true;
        checkAllPlayerBuildComplate();
        GameSystem.Instance.CurGameLevelInfo.IsBattleEnd = false;
    }

    /// <summary>
    /// Set once by OnAllPlayerJoinBattleComplate. Until then, finished builds are recorded but do
    /// not trigger the completion check.
    /// </summary>
    bool _isAllPlayerJoinBattleComplate;

    /// <summary>
    /// Becomes true when the local player's join arrives. Before that, other fighters are queued
    /// instead of created.
    /// </summary>
    bool _isCurPlayerJoin;

    /// <summary>
    /// 单个玩家创建完成
    /// </summary>
    /// <param name="playerBuildComplate"></param>
    void onPlayerBuildComplate(UserBattleBaseInfo playerBuildComplate)
    {
        // Marks this fighter's matched item as built, then re-runs the overall check so that the
        // last build to finish can trigger the unload.
        TeamMatchedUserItem teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == playerBuildComplate.UserID);
        teamMatchedUserItem.IsBattleBuildComplate = true;
        checkAllPlayerBuildComplate();
    }

    /// <summary>
    /// 检查是否所有玩家创建完成
    /// </summary>
    void checkAllPlayerBuildComplate()
    {
        // The asset bundle is unloaded only when every item marked IsJoinBattle is also built.
        // Items that never joined do not hold it back.
        if (_isAllPlayerJoinBattleComplate)
        {
            TeamMatchedUserItem teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.IsJoinBattle && p.IsBattleBuildComplate == false);
            if (teamMatchedUserItem == null)
            {
                GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadCurAssetBundleFalse();
            }
            // The frame-rate quality tip check runs on every call once the join flag is set,
            // whether or not all builds have finished. When it says to show the tip, the tip
            // counter is updated and the message is shown.
            GameSystem.Instance.GameBaseController.FrameRateController.CheckIsShowTipsToReduceGameQuality(isTip =>
            {
                if (isTip)
                {
                    GameSystem.Instance.UserSettingManager.UpdateTipsCountsToReduceGameQuality();
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowTipsToReduceGameQuality();
                }
            });
        }
    }

    void onPlayerJoin(DateTime battleEndTime, UserFighterInfo fighterInfo)
    {
        // Marks the matched item as joined, so checkAllPlayerBuildComplate waits for this
        // fighter's build. A fighter without a matched item is not marked.
        TeamMatchedUserItem teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == fighterInfo.UserID);
        if (teamMatchedUserItem != null)
        {
            teamMatchedUserItem.IsJoinBattle = true;
        }
        // Order matters for the local player. initBattle clears the other-player list and builds
        // the local tank, and only then does checkOtherPlayerJoin create the queued fighters, so
        // the clear does not remove them.
        if (fighterInfo.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
        {
            _isCurPlayerJoin = true;
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.InitMap();
            initFighterStatus(fighterInfo);
            initBattle(fighterInfo);
            initBattleCountdown(battleEndTime);
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.gameObject.SetActive(true);
            checkOtherPlayerJoin();
        }
        else 
        {
            // After the local join, the queue has already been flushed and set to null, so
            // checkOtherPlayerJoin returns at once and this fighter is created directly.
            if (_isCurPlayerJoin)
            {
                checkOtherPlayerJoin();
                onOtherPlayerJoin(fighterInfo);
            }
            else
            {
                // Held until the local player joins. Their fighter status is not created yet
                // either; onOtherPlayerJoin does both later.
                _joinOtherPlayerList.Add(fighterInfo);
            }
        }
    }

    /// <summary>
    /// Used only while _isCurPlayerJoin is false. It is set to null after the single flush, and Add
    /// is only reached before that flush.
    /// </summary>
    List<UserFighterInfo> _joinOtherPlayerList=new List<UserFighterInfo>();

    /// <summary>
    /// 检查缓存中的玩家
    /// </summary>
    void checkOtherPlayerJoin()
    {
        // The null check makes the flush happen once. Later calls return immediately.
        if (_joinOtherPlayerList != null)
        {
            for (int i = 0; i < _joinOtherPlayerList.Count; i++)
            {
                UserFighterInfo fighterInfo = _joinOtherPlayerList[i];
                onOtherPlayerJoin(fighterInfo);
            }
            _joinOtherPlayerList = null;
        }
    }

    /// <summary>
    /// Adds the fighter status first, then starts the asynchronous tank build.
    /// </summary>
    void onOtherPlayerJoin(UserFighterInfo fighterInfo)
    {
        initFighterStatus(fighterInfo);
        createOtherPlayer(fighterInfo);
    }

    /// <summary>
    /// 初始化战斗倒计时
    /// </summary>
    /// <param name="battleEndTime"></param>
    void initBattleCountdown(DateTime battleEndTime)
    {
        // The end time comes from the server message. The start time is the synchronized server
        // time at the moment the local player joins, not when the battle began.
        GameSystem.Instance.CurGameLevelInfo.TimeTimeUp = battleEndTime;
        GameSystem.Instance.CurGameLevelInfo.GameStartTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
    }

    /// <summary>
    /// 是否是复活
    /// </summary>
    /// <param name="userFighterInfo"></param>
    bool checkIsRelive(UserFighterInfo userFighterInfo)
    {
        // Any user GetPlayer already finds is reported as a revival, so OnJoinBattle skips it even
        // if it is alive. Only dead users are actually revived and announced to the spectator
        // manager and the HUD.
        bool isRelive = false;
        UserBattleBaseInfo player = GetPlayer(userFighterInfo.UserID);
        if (player != null)
        {
            isRelive = true;
            if (!player.FighterStatus.IsLive)
            {
                player.OnRelive(userFighterInfo);
                GameSystem.Instance.CurGameLevelInfo.SpectatorManager.OnUserRelive(player);
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OnUserRelive(player);
            }
        }
        return isRelive;
    }

    /// <summary>
    /// 初始化Battle
    /// </summary>
    /// <param name="userBattleInfo">当前角色的战斗信息</param>
    void initBattle(UserFighterInfo userBattleInfo)
    {
        //如果有快速开始，等快速开始表现完再执行
        if (GameSystem.Instance.CurGameLevelInfo.EndGuideOnQuickStartComplete != null)
        {
            // Run once and then cleared, so a second local join does not repeat it.
            GameSystem.Instance.CurGameLevelInfo.EndGuideOnQuickStartComplete.Execute();
            GameSystem.Instance.CurGameLevelInfo.EndGuideOnQuickStartComplete = null;
        }

        //如果不是入门体验，则加入一次战斗
        if (!GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            // The join count increases for every local join except in battle teaching mode.
            GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.UpdateJoinBattleNum();
        }

        // OnUserGetBuff ignores buff messages until this state is set.
        GameSystem.Instance.CurrentGameState = GameState.Battle;

        //清空其他玩家战斗控制器列表
        OtherPlayerBattleControllerList.Clear();
        // Until the first build callback of createCurrentPlayer assigns it again, GetPlayer
        // returns null for everyone and Update does not tick waves.
        _currentPlayerBattleController = null;

        //创建当前角色
        createCurrentPlayer(userBattleInfo);
    }

    void initFighterStatus(UserFighterInfo fighterInfo)
    {
        // A status is created only for users in the matched list. Others are logged and get no
        // FighterStatus in AllFighters.
        TeamMatchedUserItem teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == fighterInfo.UserID);
        if (teamMatchedUserItem != null)
        {
            FighterStatus fighterStatus = new FighterStatus();
            fighterStatus.TankTemplateID = fighterInfo.TankTemplateID;
            fighterStatus.TankResTemplateID = fighterInfo.TankResTemplateID;
            fighterStatus.LiveMode = LiveMode.Live;
            fighterStatus.UserID = teamMatchedUserItem.UserID;
            fighterStatus.MilitrayTemplateID = teamMatchedUserItem.MilitrayTemplateID;
            fighterStatus.CurrentTankStatusInfo = new TankStatusInfo();
            fighterStatus.TeamID = teamMatchedUserItem.UserTeam;
            fighterStatus.LegionName = teamMatchedUserItem.LegionName;
            // The matched item stores this as a number, and only the value 1 turns platform names
            // on.
            fighterStatus.IsShowPlatformName = teamMatchedUserItem.IsShowPlatformName == 1;
            fighterStatus.PlatformName = teamMatchedUserItem.StrPlatformName;
            //战斗开始时取满HP MP
            fighterStatus.UserPropsInfo = new UserPropsInfo() { HPMax = 100, CurrentHP=100, MovementSpeedMax = 5 };
            GameSystem.Instance.CurGameLevelInfo.AllFighters.Add(fighterStatus);
        }
        else
        {
            Logger.LogError("没找到匹配信息：" + fighterInfo.UserID);
        }

    }

    /// <summary>
    /// Overwrites TankResTemplateID in the message with the res_id of the tank template that has
    /// the same TankTemplateID, so the model comes from local data.
    /// </summary>
    void createCurrentPlayer(UserFighterInfo userFighterInfo)
    {
        //取得当前装备的模板
        userFighterInfo.TankResTemplateID = GameSystem.Instance.ResourseManager.BaseData
                                            .t_player_tank_templete_List
                                            .Find(p => p.id == userFighterInfo.TankTemplateID).res_id;
        // TankBuilder calls back twice: first when base data is ready (position, stats, controller
        // assignment), then when the whole build is done (HUD, loading screen, control mode).
        TankBuilder.BuildCurrentPlayer(userFighterInfo.TankResTemplateID,
            userFighterInfo.UserID,
             curPlayer =>
            {
                curPlayer.transform.parent = _currentPlayerContainer;
                curPlayer.transform.localScale = Vector3.one;
                curPlayer.transform.eulerAngles = Vector3.zero;
                curPlayer.transform.position = Vector3.zero;

                curPlayer.PlayerContainer.localScale = Vector3.one;
                curPlayer.PlayerContainer.rotation = Quaternion.identity;


                // Facing comes from two ground points at y 0. For example, pos (0,0,0) and forward
                // point (10,0,0) give a yaw of 90°, and forward point (0,0,10) gives 0°.
                Vector3 pos = new Vector3(userFighterInfo.PosX, 0, userFighterInfo.PosZ);
                Vector3 forwardPos = new Vector3(userFighterInfo.BottomForwardPosX, 0, userFighterInfo.BottomForwardPosZ);
                Vector3 angle = Quaternion.LookRotation(forwardPos - pos).eulerAngles;
                curPlayer.PlayerContainer.eulerAngles = angle;
                curPlayer.PlayerContainer.position = pos;

                curPlayer.UserID = userFighterInfo.UserID;

                curPlayer.FighterStatus.UserPropsInfo.CurrentHP = userFighterInfo.CurrentHP;
                curPlayer.FighterStatus.UserPropsInfo.HPMax = userFighterInfo.UserMaxHP;
                curPlayer.FighterStatus.UserPropsInfo.MovementSpeedMax = userFighterInfo.MoveSpeed;
                curPlayer.FighterStatus.UserPropsInfo.AttackDistance = userFighterInfo.AttackDistance;
                // FireRPM comes from the locally stored tank attributes, not from the server
                // message.
                curPlayer.FighterStatus.UserPropsInfo.FireRPM = GameSystem.Instance.PlayerInfo.GetCurTankAttributeInfo().RPM;
                curPlayer.enabled = true;
                _currentPlayerBattleController = curPlayer;
                TankAttributeInfo temp = GameSystem.Instance.PlayerInfo.GetCurTankAttributeInfo();
                // Replaces the MoveSpeed set a few lines earlier from the message with the local
                // tank attribute, so the local value is the one that stays.
                _currentPlayerBattleController.FighterStatus.UserPropsInfo.MovementSpeedMax = temp.MoveSpeed; 

                // The flag is set before the callback, so code in OnPlayerBuildBaseDataComplate
                // already sees the base data as complete.
                curPlayer.IsPlayerBuildBaseDataComplated = true;
                _currentPlayerBattleController.OnPlayerBuildBaseDataComplate();
            }, curPlayer =>
            {
                // From here on, Update can tick defense waves, because IsPlayerBuildAllComplated
                // becomes true below.
                curPlayer.TankTurretContainer.localEulerAngles = Vector3.zero;
                //技能
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankSkillController.InitSkillsHUD();
                //道具
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UIDaojvController.InitDaojvHUD();
                // The loading screen is removed only after the skill and DaoJu HUDs are
                // initialized.
                GameSystem.Instance.UIController.UILoadingController.DestroyLoadingUI();
                curPlayer.IsPlayerBuildAllComplated = true;
                _currentPlayerBattleController.OnPlayerBuildAllComplate();
                // Records the local build on its matched item, which may trigger the bundle unload
                // if all joins are already in.
                onPlayerBuildComplate(curPlayer);

                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.InitControlMode();
            });
    }

    void createOtherPlayer(UserFighterInfo userFighterInfo)
    {
        // The DefenseBase branch builds the base synchronously through the wave manager and marks
        // both build stages at once. The base is kept in DefenseBaseBattleController, not in the
        // other-player list.
        TeamMatchedUserItem teamMatchedUserItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p=>p.UserID==userFighterInfo.UserID);
        if (teamMatchedUserItem.PlayerType == PlayerType.DefenseBase)
        {
            DefenseBaseBattleController = GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.BuildDefenseBase(userFighterInfo);
            DefenseBaseBattleController.IsPlayerBuildBaseDataComplated = true;
            DefenseBaseBattleController.IsPlayerBuildAllComplated = true;
            DefenseBaseBattleController.OnPlayerBuildBaseDataComplate();
            DefenseBaseBattleController.OnPlayerBuildAllComplate();

            onPlayerBuildComplate(DefenseBaseBattleController);
        }
        else
        {
            // Ordinary fighters are built asynchronously. Each is added to the list in the first
            // callback, so GetPlayer finds it before its build finishes; OnUserFire still ignores
            // it until IsPlayerBuildAllComplated is set.
            TankBuilder.BuildOtherPlayer(userFighterInfo.TankResTemplateID, userFighterInfo.UserID, teamMatchedUserItem.PlayerType, otherPlayerBattleController =>
            {
                otherPlayerBattleController.transform.parent = _otherPlayerContainer;
                otherPlayerBattleController.transform.localScale = Vector3.one;
                otherPlayerBattleController.transform.eulerAngles = Vector3.zero;
                otherPlayerBattleController.transform.position = Vector3.zero;

                otherPlayerBattleController.PlayerContainer.localScale = Vector3.one;


                // Same facing calculation as the local tank: yaw from the position towards the
                // bottom-forward point, both at height 0.
                Vector3 pos1 = new Vector3(userFighterInfo.BottomForwardPosX, 0, userFighterInfo.BottomForwardPosZ);
                Vector3 pos = new Vector3(userFighterInfo.PosX, 0, userFighterInfo.PosZ);
                Vector3 angle = Quaternion.LookRotation(pos1 - pos).eulerAngles;
                otherPlayerBattleController.PlayerContainer.eulerAngles = angle;
                otherPlayerBattleController.PlayerContainer.position = pos;
               
             
                otherPlayerBattleController.UserID = userFighterInfo.UserID;

                otherPlayerBattleController.FighterStatus.UserPropsInfo.CurrentHP = userFighterInfo.CurrentHP;
                otherPlayerBattleController.FighterStatus.UserPropsInfo.HPMax = userFighterInfo.UserMaxHP;
                otherPlayerBattleController.FighterStatus.UserPropsInfo.MovementSpeedMax = userFighterInfo.MoveSpeed;
                // Other fighters get a FireRPM of 0, unlike the local tank, which takes it from
                // its attributes.
                otherPlayerBattleController.FighterStatus.UserPropsInfo.FireRPM = 0;
                otherPlayerBattleController.FighterStatus.UserPropsInfo.AttackDistance = userFighterInfo.AttackDistance;
                OtherPlayerBattleControllerList.Add(otherPlayerBattleController);
               
               
                otherPlayerBattleController.IsPlayerBuildBaseDataComplated = true;
                otherPlayerBattleController.OnPlayerBuildBaseDataComplate();
            }, otherPlayerBattleController =>
            {
                // The controller is enabled only in this second callback, after its blood bar and
                // spectator entry exist.
                otherPlayerBattleController.TankTurretContainer.localEulerAngles = Vector3.zero;
                //创建血条
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BloodController.CreateBloodBar(otherPlayerBattleController);
                //有用户加入战斗
                GameSystem.Instance.CurGameLevelInfo.SpectatorManager.OnAIJoinBattle(otherPlayerBattleController);
                otherPlayerBattleController.enabled = true;
                otherPlayerBattleController.IsPlayerBuildAllComplated = true;
                // The minimap is refreshed before OnPlayerBuildAllComplate and the build-complete
                // bookkeeping run.
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.OnPlayerChanged();

                otherPlayerBattleController.OnPlayerBuildAllComplate();
                onPlayerBuildComplate(otherPlayerBattleController);
            });
        }

    }

    /// <summary>
    /// 收到其他用户的同步动作
    /// </summary>
    public void OnOtherUserSyncAction(UserActionInfo userActionInfo)
    {
        // Sync actions for unknown or dead fighters are ignored, so positions arriving after a
        // death do not move the tank.
        FighterStatus fighterStatus = GameSystem.Instance.CurGameLevelInfo.GetFighter(userActionInfo.UserID);
        if (fighterStatus != null && fighterStatus.IsLive)
        {
            // Ground positions are rebuilt with y 0 from the X/Z values in the message, together
            // with the fighter's current move speed.
            UserSyncPosItemInfo UserSyncPosItemInfo = new UserSyncPosItemInfo();
            UserSyncPosItemInfo.ActorID = userActionInfo.UserID;
            UserSyncPosItemInfo.BottomPos = new Vector3(userActionInfo.PosX, 0, userActionInfo.PosZ);
            UserSyncPosItemInfo.BottomForward1000 = new Vector3(userActionInfo.BottomForwardPosX, 0, userActionInfo.BottomForwardPosZ);
            UserSyncPosItemInfo.TurretWorldForward1000 = new Vector3(userActionInfo.TurretForwardPosX, 0, userActionInfo.TurretForwardPosZ);
            fighterStatus.CurrentTankStatusInfo.SyncPosEuler(UserSyncPosItemInfo, fighterStatus.TankCurrentMoveSpeed,true);
            // The action mode and speed targets are set after the position sync, each as its own
            // assignment.
            fighterStatus.CurrentTankStatusInfo.TankActionMode = userActionInfo.TankActionMode;
            fighterStatus.CurrentTankStatusInfo.MoveSpeedTo = userActionInfo.MoveSpeed;
            fighterStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo = userActionInfo.TurretYRotateSpeedTo;
            fighterStatus.CurrentTankStatusInfo.BottomRotateSpeed = userActionInfo.BottomRotateSpeed;
        }
    }

    /// <summary>
    /// 当角色开枪
    /// </summary>
    public void OnUserFire(FireParamInfo fireParamInfo, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
        UserBattleBaseInfo userBattleBaseInfo = GetPlayer(fireParamInfo.FireUserID);
        // A fire message is dropped if the shooter is unknown or not fully built, so early shots
        // do not reach a half-built tank.
        if (userBattleBaseInfo != null&&userBattleBaseInfo.IsPlayerBuildAllComplated)
        {
            userBattleBaseInfo.OnUserFire(fireParamInfo, _remainSkillFreeNum, _remainSkillPayNum);
        }
    }

    /// <summary>
    /// 玩家死亡
    /// </summary>
    /// <param name="killerUserID"></param>
    /// <param name="deathUserID"></param>
    public void OnUserDeath(long killerUserID, long deathUserID)
    {
        // Both lookups may return null. The kill message is still shown and the broadcasts still
        // run when the dead player is unknown.
        UserBattleBaseInfo killerPlayer = GetPlayer(killerUserID);
        UserBattleBaseInfo deathPlayer = GetPlayer(deathUserID);

        if (deathPlayer != null)
        {
            deathPlayer.OnDead();
            GameSystem.Instance.CurGameLevelInfo.SpectatorManager.OnUserDeath(deathPlayer);
            // When the local player dies, the previous killer's skull is refreshed and the new
            // killer becomes LastKiller; that killer's skull is refreshed and it is marked on the
            // minimap.
            if (deathPlayer.FighterStatus.IsCurrentPlayer)
            {
                //自己死时
                UserBattleBaseInfo itemPlayer = deathPlayer.FighterStatus.LastKiller;
                deathPlayer.FighterStatus.LastKiller = killerPlayer;

                // Uses the previous LastKiller, saved before the overwrite above, so its skull
                // marker is updated after it stops being the last killer.
                if (itemPlayer)
                {
                    OtherPlayerBattleController otherPlayerBattleController = GameSystem.Instance.CurGameLevelInfo.BattleController.GetOtherPlayerBattleController(itemPlayer.UserID);
                    otherPlayerBattleController.BloodState.UpdateSpriteSkull();
                }


                OtherPlayerBattleController otherPlayerBattleController2 = GameSystem.Instance.CurGameLevelInfo.BattleController.GetOtherPlayerBattleController(killerUserID);
                if (otherPlayerBattleController2 != null)
                    otherPlayerBattleController2.BloodState.UpdateSpriteSkull();

                //小地图仇人
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetChouRen(killerUserID);
            }
            {
                //自己杀别人死
                if (killerPlayer != null && killerPlayer.FighterStatus.IsCurrentPlayer && killerPlayer.FighterStatus.LastKiller == deathPlayer)
                {
                    killerPlayer.FighterStatus.LastKiller = null;
                    OtherPlayerBattleController otherPlayerBattleController = GameSystem.Instance.CurGameLevelInfo.BattleController.GetOtherPlayerBattleController(deathPlayer.FighterStatus.UserID);
                    otherPlayerBattleController.BloodState.UpdateSpriteSkull();
                }
            }
        }
        //打印杀死消息
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.KillController.ShowKillInfo(killerUserID, deathUserID);

        // Every tank except the dead one is told about the death, starting with the local player.
        // The defense base is not included because it is not in the list.
        if (CurrentPlayerBattleController.UserID != deathUserID)
        {
            CurrentPlayerBattleController.OnOtherUserDead(deathUserID);
        }

        for (int i = 0; i < OtherPlayerBattleControllerList.Count; i++)
        {
            OtherPlayerBattleController otherPlayerBattleController = OtherPlayerBattleControllerList[i];
            if (otherPlayerBattleController.UserID != deathUserID)
            {
                otherPlayerBattleController.OnOtherUserDead(deathUserID);
            }
        }

        // Every bullet in the list is told the dead user's ID.
        for (int i = 0; i < BattleBulletList.Count; i++)
        {
            BattleBulletList[i].OnUserDeath(deathUserID);
        }

        // In GuardGlory mode the wave manager also receives the death.
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
        {
            GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.OnPlayerDead(deathUserID);
        }
    }

    /// <summary>
    /// 当用户被击中时
    /// </summary>
    /// <param name="ShotUserID"></param>
    public void OnUserHit(long ShotUserID, List<UserHitResultItemInfo> userHitResultItemList)
    {
        // Each hit entry is resolved on its own. Entries for unknown users are skipped, so one bad
        // ID does not stop the rest.
        for (int i = 0; i < userHitResultItemList.Count; i++)
        {
            UserHitResultItemInfo userHitResultItemInfo = userHitResultItemList[i];
            UserBattleBaseInfo userBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(userHitResultItemInfo.UserID);
            if (userBattleBaseInfo != null)
            {
                userBattleBaseInfo.OnHit(ShotUserID, userHitResultItemInfo);
            }
        }

    }

    public void OnUserGetBuff(ScUserGetBuff scUserGetBuff)
    {
        // Buff messages are ignored until initBattle has set the game state to Battle.
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            //角色得到被动BUFF
            for (int i= 0; i < scUserGetBuff.UserGetBuffList.Count; i++)
            {
                ScUserGetBuff.UserGetBuffItem userGetBuffItem = scUserGetBuff.UserGetBuffList[i];
                UserBattleBaseInfo userBattleBaseInfo = GetPlayer(userGetBuffItem.UserID);
                if (userBattleBaseInfo != null)
                {
                    userBattleBaseInfo.OnUserGetBuff(userGetBuffItem.BuffSourceUID, userGetBuffItem.BuffTemplateID, userGetBuffItem.BuffEndTime);
                }
            }
        }
    }

    public void OnPlayerUseEffect(PlayerUseEffectInfo playerUseEffectInfo)
    {
        UserBattleBaseInfo userBattleBaseInfo = GetPlayer(playerUseEffectInfo.UserID);
        // Unity truthiness is used here, so a destroyed controller also skips the effect.
        if (userBattleBaseInfo)
        {
            userBattleBaseInfo.OnPlayerUseEffect(playerUseEffectInfo.SkillID);
        }
    }

    /// <summary>
    /// 当用户得到Buff新手指引
    /// </summary>
    /// <param name="UserGetBuffList"></param>
    public void OnUserGetBuffNewbieGuide(List<ScUserGetBuff.UserGetBuffItem> UserGetBuffList)
    {
        //角色得到被动BUFF
        foreach (ScUserGetBuff.UserGetBuffItem userGetBuffItem in UserGetBuffList)
        {
            UserBattleBaseInfo userBattleBaseInfo = GetPlayer(userGetBuffItem.UserID);
            if (userBattleBaseInfo != null)
            {
                userBattleBaseInfo.OnUserGetBuff(userGetBuffItem.BuffSourceUID, userGetBuffItem.BuffTemplateID, userGetBuffItem.BuffEndTime);
            }
        }
    }

    /// <summary>
    /// 当玩家失去Buff
    /// </summary>
    /// <param name="scRemoveBuff"></param>
    public void OnUserRemoveBuff(ScRemoveBuff scRemoveBuff)
    {
        // Each dictionary key is a user ID, and its list of IDs is passed to that user for
        // removal.
        foreach (KeyValuePair<long, List<int>> userBuffs in scRemoveBuff.UserBuffDic)
        {
            UserBattleBaseInfo userBattleBaseInfo = GetPlayer(userBuffs.Key);
            if (userBattleBaseInfo != null)
            {
                userBattleBaseInfo.OnUserRemoveBuff(userBuffs.Value);
            }
        }
    }

    /// <summary>
    /// 当角色属性修改
    /// </summary>
    /// <param name="scUpdateFighterInfo"></param>
    public void OnUpdateFighterInfo(ScUpdateFighterInfo scUpdateFighterInfo)
    {
        // Property changes are applied per user. Unknown user IDs are logged and skipped.
        foreach (KeyValuePair<long, Dictionary<FighterPropsType, FighterInfoModel>> userProps in scUpdateFighterInfo.FighterPropsDic)
        {
            UserBattleBaseInfo userBattleBaseInfo = GetPlayer(userProps.Key);
            if (userBattleBaseInfo!=null)
            {
                userBattleBaseInfo.OnUpdateFighterInfo(userProps.Value);
            }
            else
            {
                Logger.LogError("更新属性失败，找不到角色,userID：" + userProps.Key);
            }
        }
    }

    /// <summary>
    /// 当角色属性修改 新手指引
    /// </summary>
    /// <param name="FighterPropsDic"></param>
    public void OnUpdateFighterInfoNewbieGuide(Dictionary<long, Dictionary<FighterPropsType, FighterInfoModel>> FighterPropsDic)
    {
        // Same as OnUpdateFighterInfo, except unknown users are skipped silently.
        foreach (KeyValuePair<long, Dictionary<FighterPropsType, FighterInfoModel>> userProps in FighterPropsDic)
        {
            UserBattleBaseInfo userBattleBaseInfo = GetPlayer(userProps.Key);
            if (userBattleBaseInfo != null)
            {
                userBattleBaseInfo.OnUpdateFighterInfo(userProps.Value);
            }
        }
    }

    /// <summary>
    /// 当杀人成功
    /// </summary>
    /// <param name="scUserKill"></param>
    public void OnUserKill(ScUserKill scUserKill)
    {
        // Failed kills are ignored. On success, the killer receives the property dictionary and
        // the dead user's ID.
        if (scUserKill.IsSuccess )
            {
                
             UserBattleBaseInfo killerUserBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(scUserKill.KillerUserID);
             if (killerUserBattleBaseInfo != null)
             {
                 killerUserBattleBaseInfo.OnUserKill(scUserKill.FighterPropsDic,scUserKill.DeathUserID);
                 UserBattleBaseInfo deathUserBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(scUserKill.DeathUserID);
                 if(deathUserBattleBaseInfo.FighterStatus.IsCurrentPlayer)
                 {
                     Logger.LogError("仇人：" + killerUserBattleBaseInfo.FighterStatus.GetUserNickName());
                 }
             }  
           }
    }

    /// <summary>
    /// 击杀怪物战绩奖励
    /// </summary>
    /// <param name="scBattleKillMonsterRank"></param>
    public void OnUserKillMonsterInGuardGlory(ScBattleKillMonsterRank scBattleKillMonsterRank)
    {
        // IsSuccess is numeric here, and only the value 1 counts as success.
        if (scBattleKillMonsterRank.IsSuccess == 1)
        {
            UserBattleBaseInfo killerUserBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(scBattleKillMonsterRank.LKillerId);
            if (killerUserBattleBaseInfo != null)
            {
                killerUserBattleBaseInfo.OnUserKillInGuardGlory(scBattleKillMonsterRank.AwardList, scBattleKillMonsterRank.LDeadId);
            }
        }
    }

    /// <summary>
    /// 当前用户使用道具
    /// </summary>
    /// <param name="daojvTemplateID"></param>
    /// <param name="daojvRemainCount"></param>
    public void OnCurrentUserUseDaojv(bool isSuc, int ResultCode, int daojvTemplateID, int daojvRemainCount)
    {
        // On success the remaining count is written to the matching owned entry, a use event is
        // sent, and the DaoJu HUD is told. On failure only the template ID is logged.
        if (isSuc)
        {
            //更新背包数量
            List<IProp> ownedPropList=null;
            // In newbie guide or battle teaching, the update goes to a temporary list built here,
            // so the player's stored inventory is not changed.
            if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
            {
                ownedPropList = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList;
            }
            else
            {
                ownedPropList = new List<IProp>();
                PropBase prop = PropBase.CreateProp(1001, daojvRemainCount, true, 2);
                if (prop != null)
                {
                    ownedPropList.Add(PropBase.CreateProp(1001, daojvRemainCount, true, 2));
                }
            }
            // Matched by PropID. If no entry has that ID, the count is not written, but the event
            // and the HUD update still happen.
            IProp propItem = ownedPropList.Find(p => p.PropID == daojvTemplateID);
            if (propItem != null)
            {
                propItem.CurEquipCount = daojvRemainCount;
            }
           
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Use_Daojv_Count, daojvTemplateID, 1, TalkDataEventOperation.IsSucceed, "True");
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UIDaojvController.OnCurrentUserUseDaojvSuccess(daojvTemplateID);
        }
        else
        {
            Logger.LogError("使用道具失败,daojvTemplate：" + daojvTemplateID);
        }
    }

    public void OnRobotMove(long userID, float moveSpeed, List<Vector3> moveTargetList)
    {
        // Sets the speed target on the tank status, then hands the target points to the robot AI.
        UserBattleBaseInfo robotPlayer = GetPlayer(userID);
        if (robotPlayer)
        {
            robotPlayer.FighterStatus.CurrentTankStatusInfo.MoveSpeedTo = moveSpeed;
            // The as-cast returns null when the user is not a RobotPlayerBattleController.
            RobotPlayerBattleController aIPlayerBattleController = robotPlayer as RobotPlayerBattleController;
            aIPlayerBattleController.RobotAIManager.BeginMove(moveTargetList);
        }
        else
        {
            Logger.LogError("OnRobotMove,没有找到机器人：" + userID);
        }
    }

    public void OnShowRobotPos(List<UserPosItemInfo> userPosItemList)
    {
        // The RobotPosTest component is added on the first call only and cached in _robotPosTest
        // for later calls.
        if (!_robotPosTest)
        {
            _robotPosTest = gameObject.AddComponent<RobotPosTest>();
        }
        for (int i = 0; i < userPosItemList.Count; i++)
        {
            UserPosItemInfo userPosItemInfo = userPosItemList[i];
            // Each listed position goes to the matching known player's debug display. Unknown IDs
            // are skipped.
            UserBattleBaseInfo robotPlayer = GetPlayer(userPosItemInfo.UserID);
            if (robotPlayer != null)
            {
                robotPlayer.ShowPlayerPos_Debug(userPosItemInfo);
            }
        }
    }

    RobotPosTest _robotPosTest;

    /// <summary>
    /// 机器人瞄准用户
    /// </summary>
    /// <param name="robotUid"></param>
    /// <param name="aimUid"></param>
    public void OnRobotAimUser(long robotUid, long aimUid)
    {
        // Uses the same lookup-and-cast pattern as OnRobotMove, and logs the robot ID when no
        // player is found.
        UserBattleBaseInfo robotPlayer = GetPlayer(robotUid);
        if (robotPlayer)
        {
            RobotPlayerBattleController robotPlayerBattleController = robotPlayer as RobotPlayerBattleController;
            robotPlayerBattleController.RobotAIManager.BeginAim(aimUid);
        }
        else
        {
            Logger.LogError("OnRobotAimUser,没有找到机器人：" + robotUid);
        }
    }

    /// <summary>
    /// 机器人停止瞄准用户
    /// </summary>
    /// <param name="robotUid"></param>
    public void OnRobotStopAimUser(long robotUid)
    {
        // Asks the robot AI to stop aiming. A missing robot is logged, not thrown.
        UserBattleBaseInfo robotPlayer = GetPlayer(robotUid);
        if (robotPlayer)
        {
            RobotPlayerBattleController robotPlayerBattleController = robotPlayer as RobotPlayerBattleController;
            robotPlayerBattleController.RobotAIManager.StopAimUser();
        }
        else
        {
            Logger.LogError("OnRobotStopAimUser,没有找到机器人：" + robotUid);
        }
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    /// <param name="scRobotStopMove"></param>
    public void OnRobotStopMove(ScRobotStopMove scRobotStopMove)
    {
        // The stop message carries the final position, the bottom facing and the turret facing
        // that the robot AI settles on.
        UserBattleBaseInfo robotPlayer = GetPlayer(scRobotStopMove.UID);
        if (robotPlayer)
        {
            RobotPlayerBattleController robotPlayerBattleController = robotPlayer as RobotPlayerBattleController;
            robotPlayerBattleController.RobotAIManager.Stop(scRobotStopMove.TankPos, scRobotStopMove.TankBottomForwardPos, scRobotStopMove.TankTurretForwardPos);
        }
        else
        {
            Logger.LogError("OnRobotStopMove,没有找到机器人：" + scRobotStopMove.UID);
        }
    }

    /// <summary>
    /// 战绩
    /// </summary>
    /// <param name="dic"></param>
    public void ShowScore(Dictionary<long, int> dic)
    {
        // Builds one line per known user in the form nickname, full-width colon, value. Unknown
        // IDs are left out, and an empty dictionary gives an empty dialog.
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var pair in dic)
        {
            UserBattleBaseInfo userBattleBaseInfo = GetPlayer(pair.Key);
            if (userBattleBaseInfo)
            {
                stringBuilder.AppendLine(userBattleBaseInfo.FighterStatus.GetUserNickName() + "：" + pair.Value);
            }
        }
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(stringBuilder.ToString());
    }

    /// <summary>
    /// 显示或隐藏本体
    /// </summary>
    /// <param name="uid"></param>
    public void HideOrShowOtherPlayerTank(long uid)
    {
        // Hides every other tank and its minimap marker first, then re-shows only the one whose
        // UserID equals uid. If no tank matches, all stay hidden.
        for (int i = 0; i < OtherPlayerBattleControllerList.Count; i++)
        {
            OtherPlayerBattleController otherPlayerBattleController = OtherPlayerBattleControllerList[i];
            otherPlayerBattleController.gameObject.SetActive(false);
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetPlayerVisible(otherPlayerBattleController.UserID, false);
        }
        Transform hpTransform = null;
        // Every blood bar under OtherBloodUI is hidden. The one whose BloodState belongs to uid is
        // remembered so it can be shown again after the loop.
        for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OtherBloodUI.childCount; i++)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OtherBloodUI.GetChild(i).gameObject.SetActive(false);
            BloodState bs = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OtherBloodUI.GetChild(i).GetComponent<BloodState>();
            if (bs != null)
            {
                if (bs.Player.UserID == uid)
                {
                    hpTransform = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OtherBloodUI.GetChild(i);
                }
            }
        }
        if (hpTransform != null)
        {
            hpTransform.gameObject.SetActive(true);
        }

        OtherPlayerBattleController opc = OtherPlayerBattleControllerList.Find(p => p.UserID == uid);
        if (opc != null)
        {
            opc.gameObject.SetActive(true);
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.SetPlayerVisible(opc.UserID, true);
        }

    }

    /// <summary>
    /// 战斗结束
    /// </summary>
    public void OnBattleFinished()
    {
        // Other players are finished first and the local player last. The local call needs
        // CurrentPlayerBattleController to be set.
        for (int i = 0; i < OtherPlayerBattleControllerList.Count; i++)
        {
            {
                OtherPlayerBattleController otherPlayerBattleController = OtherPlayerBattleControllerList[i];
                otherPlayerBattleController.OnBattleFinished();
            }
        }
        this.CurrentPlayerBattleController.OnBattleFinished();

        // In GetFlagMatch mode the stats controller is cast to ZhanQiStatsUIController so its
        // occupy audio can be stopped.
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GetFlagMatch)
        {
            (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController as ZhanQiStatsUIController).StopOccupyAudio();
        }
    }

    /// <summary>
    /// 结算时，关闭摄像机
    /// </summary>
    public void CloseMainCameraOnBattleEnd()
    {
        {
            // Transform.Find follows the slash path below the current-player container. If no
            // child has that exact name, the camera is left enabled and nothing is logged.
            var _mainCamera = _currentPlayerContainer.transform.Find("PlayerTank(Clone)/Camera");
            if (_mainCamera)
            {
                _mainCamera.gameObject.GetComponent<Camera>().enabled = false;
            }
        }
    }
}
