/*
 * Assembles a battle tank in the scene for the local player or for another actor or monster, then
 * fills in its skills and tech attachments. Each build instantiates a base prefab, adds a
 * controller, loads the tank model asynchronously, and then sets up collider parts and a wheel or
 * track controller. Skills are then created one at a time, followed by tech attachments one at a
 * time, each step starting only inside the callback of the step before it. After the tech is
 * attached, flow-light textures are cleared and a shader LOD is set from the quality level. The
 * static helpers below locate tank materials and manage the AdditionalContainer child that holds
 * the tech objects.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Every method is static and there are no fields, so all per-build state lives in locals captured
/// by the nested callbacks.
/// </summary>
public class TankBuilder
{
    /// <summary>
    /// Returns at once, and results arrive only through callbacks. onPlayerCreate fires once the
    /// model is parented and its colliders and movement controller are set up, but before any skill
    /// exists. onBuildComplate fires after the skills and the tech. The controller added here is
    /// left disabled by this method.
    /// </summary>
    public static void BuildCurrentPlayer(int tankResTemplateID, long actorID, Action<CurrentPlayerBattleController> onPlayerCreate, Action<CurrentPlayerBattleController> onBuildComplate)
    {
        // The template's res_id selects the tank model that is loaded asynchronously below.
        t_tank_base_templete theTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == tankResTemplateID);
        List<int> skillIDList = new List<int>();
        List<int> techSkillIDList = new List<int>();
        // When this actor has no match entry, the skill list stays empty and BuildTankTech
        // receives an empty tech list, so the tank gets no skills and no tech.
        TeamMatchedUserItem userMatchInfo = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == actorID);
        if (userMatchInfo != null)
        {
            foreach (MatchedUserSkillInfo item in userMatchInfo.MatchedUserSkillInfoList)
            {
                skillIDList.Add(item.SkillID);
            }
            // Only Rocket-type tech contributes a skill ID, taken from skin_skill. Every other
            // tech type adds nothing here and is handled later as an attachment by BuildTankTech.
            foreach (int techID in userMatchInfo.TechIDList)
            {
                t_skin_templete techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
                if (techTemplate != null)
                {
                    TechItemType techType = (TechItemType)techTemplate.skin_type;
                    switch (techType)
                    {
                        case TechItemType.None:
                            break;
                        case TechItemType.Shield:
                            break;
                        case TechItemType.Accelerate:
                            break;
                        case TechItemType.Rocket:
                            techSkillIDList.Add(techTemplate.skin_skill);
                            break;
                        case TechItemType.Fix:
                            break;
                        default:
                            break;
                    }
                }
            }
            // Tech skills go after the matched skills. Distinct then keeps the first occurrence of
            // each ID in order. For example, skills [101, 102] plus a rocket skill 102 become
            // [101, 102, 102] and then [101, 102]. Because techSkillIDList still holds 102, that
            // skill is still flagged IsTechSkill below.
            skillIDList.AddRange(techSkillIDList);
        }
        skillIDList = skillIDList.Distinct().ToList();
        // Filled only by initSkills' per-skill callback, in list order. Null skills never reach
        // it.
        List<ISkill> skillList = new List<ISkill>();
        // These three prefabs load synchronously from Resources, unlike the tank model, which goes
        // through WWWResourceManager.
        UnityEngine.Object originTank = Resources.Load("Player/PlayerTank");
        UnityEngine.Object originCamera = Resources.Load("Player/Cam/BattleSceneCamera");
        UnityEngine.Object originCamMediumAim = Resources.Load("Player/Cam/BattleSceneMediumAimCamera");
        GameObject playerTankGO = (GameObject)GameObject.Instantiate(originTank);
        GameObject cameraGO = (GameObject)GameObject.Instantiate(originCamera);
        GameObject cameraMediumAimGO = (GameObject)GameObject.Instantiate(originCamMediumAim);
        
        cameraGO.name = "Camera";
        // The main camera is parented to the tank root. The medium-aim camera sits under the main
        // camera and starts inactive.
        cameraGO.transform.parent = playerTankGO.transform;
        cameraGO.SetActive(true);

        cameraMediumAimGO.name = "MediumAimCamera";
        cameraMediumAimGO.transform.parent = cameraGO.transform;
        cameraMediumAimGO.SetActive(false);

        // The controller is disabled straight away so it does not run before its model, skills and
        // tech are attached.
        CurrentPlayerBattleController playerInfo = playerTankGO.AddComponent<CurrentPlayerBattleController>();
        playerInfo.enabled = false;
        playerInfo.PlayerType = PlayerType.Actor;
        // The local player's container gets layer 15, the same value BuildOtherPlayer gives other
        // actors. Monsters get 12.
        playerInfo.PlayerContainer.gameObject.layer = 15;
        playerInfo.PlayerContainer.gameObject.AddComponent<FreezeTankRigidbodyController>();

        //加载坦克资源
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(theTemplate.res_id, null, (bool isSuccess, UnityEngine.Object tankAsset) =>
        {
            // Runs when the tank model finishes loading. The instance is placed under
            // PlayerTankContainer with an identity local pose, so it sits exactly at the
            // container's origin.
            GameObject tankGO = (GameObject)UnityEngine.Object.Instantiate(tankAsset);
            tankGO.transform.parent = playerInfo.PlayerTankContainer;
            tankGO.transform.localRotation = Quaternion.identity;
            tankGO.transform.localPosition = Vector3.zero;
            tankGO.transform.localScale = Vector3.one;

            // Stopping the legacy Animation and turning off auto-play keeps the model from playing
            // its default clip on spawn. The component itself stays enabled.
            if (tankGO.animation)
            {
                tankGO.animation.Stop();
                tankGO.animation.playAutomatically = false;
                tankGO.animation.enabled = true;
            }

            //初始化碰撞体
            Transform collidersTrans = tankGO.transform.Find("Colliders");
            // The Colliders child is activated here, which makes it usable even if the model ships
            // with it inactive.
            if (collidersTrans.gameObject)
            {
                collidersTrans.gameObject.SetActive(true);
            }
            
            // The model must have children with exactly these names under Colliders, because each
            // one is used below without a null check.
            Transform backCollider = collidersTrans.Find("BackCollider");
            Transform frontCollider = collidersTrans.Find("FrontCollider");
            Transform sideCollider = collidersTrans.Find("SideCollider");

            //隐藏碰撞盒模型
            if (backCollider.GetComponent<MeshRenderer>())
                backCollider.GetComponent<MeshRenderer>().enabled = false;
            if (frontCollider.GetComponent<MeshRenderer>())
                frontCollider.GetComponent<MeshRenderer>().enabled = false;
            if (sideCollider.GetComponent<MeshRenderer>())
                sideCollider.GetComponent<MeshRenderer>().enabled = false;

            //添加Mesh碰撞组件
            if (!backCollider.GetComponent<MeshCollider>())
                backCollider.gameObject.AddComponent<MeshCollider>();
            // A MeshCollider is added only where one is missing, so a collider already on the
            // model keeps its settings.
            if (!frontCollider.GetComponent<MeshCollider>())
                frontCollider.gameObject.AddComponent<MeshCollider>();
            if (!sideCollider.GetComponent<MeshCollider>())
                sideCollider.gameObject.AddComponent<MeshCollider>();
            
            //添加受击类型
            AttackPartInfo backAttackInfo = backCollider.gameObject.AddComponent<AttackPartInfo>();
            // Each hit zone gets an AttackPartInfo that records which part it is and points to the
            // owning controller.
            backAttackInfo.AttackPartMode = AttackPartMode.Back;
            backAttackInfo.UserBattleBaseInfo = playerInfo;

            AttackPartInfo frontAttackInfo = frontCollider.gameObject.AddComponent<AttackPartInfo>();
            frontAttackInfo.AttackPartMode = AttackPartMode.Front;
            frontAttackInfo.UserBattleBaseInfo = playerInfo;

            AttackPartInfo sideAttackInfo = sideCollider.gameObject.AddComponent<AttackPartInfo>();
            sideAttackInfo.AttackPartMode = AttackPartMode.Side;
            sideAttackInfo.UserBattleBaseInfo = playerInfo;

            // All three hit zones share layer 13.
            backCollider.gameObject.layer = 13;
            frontCollider.gameObject.layer = 13;
            sideCollider.gameObject.layer = 13;

            //履带控制器
            Transform TransformTankWheels = tankGO.transform.Find("TankBody/TankWheels");
            // A TankWheels child picks the wheel controller, placed on that child. Without one, a
            // track controller goes on TransformTankMeshRender. Exactly one of the two is assigned
            // to the controller.
            if (TransformTankWheels)
            {
                TankWheelsController tankWheelsController = TransformTankWheels.gameObject.AddComponent<TankWheelsController>();
                playerInfo.TankWheelsController = tankWheelsController;
                tankWheelsController.Init(playerInfo);
            }
            else
            {
                TankTrackController tankTrackController = playerInfo.TransformTankMeshRender.gameObject.AddComponent<TankTrackController>();
                playerInfo.TankTrackController = tankTrackController;
                tankTrackController.Init(playerInfo);
            }

            //初始化玩家
            onPlayerCreate.Execute<CurrentPlayerBattleController>(playerInfo);
            // Skill creation starts at index 0 and walks skillIDList strictly in order.
            int currentSkillIndex = 0;
            initSkills(currentSkillIndex, skillIDList, actorID, (ISkill skill) =>
            {
                // A skill is flagged as a tech skill when its ID came from Rocket tech, even if
                // the same ID also appeared in the matched skills.
                if (techSkillIDList.Contains(skill.SkillID))
                {
                    skill.IsTechSkill = true;
                }
                // Marks every skill of this build as belonging to the local player.
                // BuildOtherPlayer sets false instead.
                skill.IsCurrentUser = true;
                skillList.Add(skill);
            }, () =>
            {
                // Skills are ordered by their template's skill_sequence rather than by creation
                // order.
                playerInfo.UserSkillList = skillList.SortByCustom((x, y) => x.GetSkillTemplate().skill_sequence.CompareTo(y.GetSkillTemplate().skill_sequence)).ToList();
                // userMatchInfo may be null here, as the guard above allows, and then no tech is
                // built.
                BuildTankTech(userMatchInfo != null ? userMatchInfo.TechIDList : new List<int>(), tankGO, (List<TechnologyBaseInfo> techList) =>
                {
                    // A new black texture is written into the flow-light slots before any tech is
                    // initialised. Anything a tech's InitTech later writes to those slots is
                    // therefore not overwritten here.
                    Texture2D texturetexture2d = CreateBlackTexture();
                    ClearTankFlowTech(tankGO.transform, texturetexture2d);
                    foreach (TechnologyBaseInfo item in techList)
                    {
                        // The controller reference is set before InitTech, and each tech is added
                        // to TechnologyList only after it has been initialised.
                        item.UserBattleBaseInfo = playerInfo;
                        item.InitTech();
                        playerInfo.TechnologyList.Add(item);
                    }
                    List<Material> tankMatList = GetTankMatList(tankGO.transform);
                    // Quality levels _Fastest, Fast, _Simple and Good cap the shader LOD at 200,
                    // while _Beautiful and Fantastic allow 500. Any other value leaves it
                    // unchanged. maximumLOD is a per-shader setting, so it affects every material
                    // that uses that shader.
                    GameQualityLevel gameQualityLevel = (GameQualityLevel)QualitySettings.GetQualityLevel();
                    foreach (Material mat in tankMatList)
                    {
                        switch (gameQualityLevel)
                        {
                            case GameQualityLevel._Fastest:
                            case GameQualityLevel.Fast:
                            case GameQualityLevel._Simple:
                            case GameQualityLevel.Good:
                                mat.shader.maximumLOD = 200;
                                break;
                            case GameQualityLevel._Beautiful:
                            case GameQualityLevel.Fantastic:
                                mat.shader.maximumLOD = 500;
                                break;
                            default:
                                break;
                        }
                    }
                    // Reached only if every load callback fires and the tech chain is not
                    // cancelled. The CancelAbleInfo returned by BuildTankTech is discarded above,
                    // so this build cannot be cancelled from here.
                    onBuildComplate.Execute<CurrentPlayerBattleController>(playerInfo);
                });
            });
        }, true);
    }

    /// <summary>
    /// Differs from BuildCurrentPlayer in four ways: it creates no cameras, it picks the controller
    /// type from playerType, it sets IsCurrentUser to false, and it fires onPlayerCreate
    /// synchronously before the model starts loading.
    /// </summary>
    public static void BuildOtherPlayer(int tankTemplateID, long actorID, PlayerType playerType, Action<OtherPlayerBattleController> onPlayerCreate, Action<OtherPlayerBattleController> onBuildComplate)
    {
        t_tank_base_templete theTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == tankTemplateID);
        List<int> skillIDList = new List<int>();
        List<int> techSkillIDList = new List<int>();
        TeamMatchedUserItem userMatchInfo = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == actorID);
        if (userMatchInfo != null)
        {
            foreach (MatchedUserSkillInfo item in userMatchInfo.MatchedUserSkillInfoList)
            {
                skillIDList.Add(item.SkillID);
            }
            foreach (int techID in userMatchInfo.TechIDList)
            {
                t_skin_templete techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
                if (techTemplate != null)
                {
                    TechItemType techType = (TechItemType)techTemplate.skin_type;
                    switch (techType)
                    {
                        case TechItemType.None:
                            break;
                        case TechItemType.Shield:
                            break;
                        case TechItemType.Accelerate:
                            break;
                        case TechItemType.Rocket:
                            techSkillIDList.Add(techTemplate.skin_skill);
                            break;
                        case TechItemType.Fix:
                            break;
                        default:
                            break;
                    }
                }
            }
            skillIDList.AddRange(techSkillIDList);
        }
        skillIDList = skillIDList.Distinct().ToList();
        List<ISkill> skillList = new List<ISkill>();
        UnityEngine.Object originTank = Resources.Load("Player/PlayerTank");
        GameObject playerTankGO = (GameObject)GameObject.Instantiate(originTank);
        OtherPlayerBattleController playerInfo = null;
        // Actor gets an OtherPlayerBattleController on layer 15. Monster and MonsterBoss get a
        // RobotPlayerBattleController on layer 12, and its RobotAIManager is linked back to that
        // controller.
        switch (playerType)
        {
            case PlayerType.None:
                break;
            case PlayerType.Actor:
                playerInfo = playerTankGO.AddComponent<OtherPlayerBattleController>();
                playerInfo.PlayerContainer.gameObject.layer = 15;
                break;
            case PlayerType.Monster:
            case PlayerType.MonsterBoss:
                RobotPlayerBattleController monsterPlayer = playerTankGO.AddComponent<RobotPlayerBattleController>();
                monsterPlayer.RobotAIManager.RobotPlayerBattleController = monsterPlayer;
                playerInfo = monsterPlayer;
                playerInfo.PlayerContainer.gameObject.layer = 12;
                break;
            default:
                break;
        }
        // PlayerType and the disabled state are set after the switch, so they apply to the robot
        // subclass too.
        playerInfo.PlayerType = playerType;
        playerInfo.enabled = false;
        playerInfo.PlayerContainer.gameObject.AddComponent<FreezeTankRigidbodyController>();
        //初始化玩家
        onPlayerCreate.Execute<OtherPlayerBattleController>(playerInfo);
        //加载坦克资源
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(theTemplate.res_id, null, (bool isSuccess, UnityEngine.Object tankAsset) =>
        {
            // Same model placement as the local player: the instance goes under
            // PlayerTankContainer with an identity local pose.
            GameObject tankGO = (GameObject)GameObject.Instantiate(tankAsset);
            tankGO.transform.parent = playerInfo.PlayerTankContainer;
            tankGO.transform.localRotation = Quaternion.identity;
            tankGO.transform.localPosition = Vector3.zero;
            tankGO.transform.localScale = Vector3.one;

            if (tankGO.animation)
            {
                tankGO.animation.Stop();
                tankGO.animation.playAutomatically = false;
                tankGO.animation.enabled = true;
            }

            //初始化碰撞体
            Transform collidersTrans = tankGO.transform.Find("Colliders");
            if (collidersTrans.gameObject)
            {
                collidersTrans.gameObject.SetActive(true);
            }

            Transform backCollider = collidersTrans.Find("BackCollider");
            Transform frontCollider = collidersTrans.Find("FrontCollider");
            Transform sideCollider = collidersTrans.Find("SideCollider");

            //隐藏碰撞盒模型
            if (backCollider.GetComponent<MeshRenderer>())
                backCollider.GetComponent<MeshRenderer>().enabled = false;
            if (frontCollider.GetComponent<MeshRenderer>())
                frontCollider.GetComponent<MeshRenderer>().enabled = false;
            if (sideCollider.GetComponent<MeshRenderer>())
                sideCollider.GetComponent<MeshRenderer>().enabled = false;

            //添加Mesh碰撞组件
            if (!backCollider.GetComponent<MeshCollider>())
                backCollider.gameObject.AddComponent<MeshCollider>();
            if (!frontCollider.GetComponent<MeshCollider>())
                frontCollider.gameObject.AddComponent<MeshCollider>();
            if (!sideCollider.GetComponent<MeshCollider>())
                sideCollider.gameObject.AddComponent<MeshCollider>();
            
            // Here the layers are set before the AttackPartInfo components are added. The order
            // does not change the end result.
            backCollider.gameObject.layer = 13;
            frontCollider.gameObject.layer = 13;
            sideCollider.gameObject.layer = 13;

            //添加受击类型
            AttackPartInfo backattackInfo = backCollider.gameObject.AddComponent<AttackPartInfo>();
            backattackInfo.AttackPartMode = AttackPartMode.Back;
            backattackInfo.UserBattleBaseInfo = playerInfo;

            AttackPartInfo frontAttackInfo = frontCollider.gameObject.AddComponent<AttackPartInfo>();
            frontAttackInfo.AttackPartMode = AttackPartMode.Front;
            frontAttackInfo.UserBattleBaseInfo = playerInfo;

            AttackPartInfo sideAttackInfo = sideCollider.gameObject.AddComponent<AttackPartInfo>();
            sideAttackInfo.AttackPartMode = AttackPartMode.Side;
            sideAttackInfo.UserBattleBaseInfo = playerInfo;

            //履带控制器
            Transform TransformTankWheels = tankGO.transform.Find("TankBody/TankWheels");
            if (TransformTankWheels)
            {
                TankWheelsController tankWheelsController = TransformTankWheels.gameObject.AddComponent<TankWheelsController>();
                playerInfo.TankWheelsController = tankWheelsController;
                tankWheelsController.Init(playerInfo);
            }
            else
            {
                TankTrackController tankTrackController = playerInfo.TransformTankMeshRender.gameObject.AddComponent<TankTrackController>();
                playerInfo.TankTrackController = tankTrackController;
                tankTrackController.Init(playerInfo);
            }
            // Skills are created in order from index 0, exactly as in BuildCurrentPlayer.
            int currentSkillIndex = 0;
            initSkills(currentSkillIndex, skillIDList, actorID, (ISkill skill) =>
            {
                if (techSkillIDList.Contains(skill.SkillID))
                {
                    skill.IsTechSkill = true;
                }
                // Other actors' and monsters' skills are marked as not belonging to the local
                // player.
                skill.IsCurrentUser = false;
                skillList.Add(skill);
            }, () =>
            {
                // Sorted by skill_sequence like the local player's list. The result is assigned
                // here without a ToList call.
                playerInfo.UserSkillList = skillList.SortByCustom((x, y) => x.GetSkillTemplate().skill_sequence.CompareTo(y.GetSkillTemplate().skill_sequence));
                BuildTankTech(userMatchInfo != null ? userMatchInfo.TechIDList : new List<int>(), tankGO, (List<TechnologyBaseInfo> techList) =>
                {
                    Texture2D texturetexture2d=CreateBlackTexture();
                    ClearTankFlowTech(tankGO.transform, texturetexture2d);

                    foreach (TechnologyBaseInfo item in techList)
                    {
                        item.UserBattleBaseInfo = playerInfo;
                        item.InitTech();
                        playerInfo.TechnologyList.Add(item);
                    }
                    List<Material> tankMatList = GetTankMatList(tankGO.transform);
                    GameQualityLevel gameQualityLevel = (GameQualityLevel)QualitySettings.GetQualityLevel();
                    foreach (Material mat in tankMatList)
                    {
                        switch (gameQualityLevel)
                        {
                            case GameQualityLevel._Fastest:
                            case GameQualityLevel.Fast:
                            case GameQualityLevel._Simple:
                            case GameQualityLevel.Good:
                                mat.shader.maximumLOD = 200;
                                break;
                            case GameQualityLevel._Beautiful:
                            case GameQualityLevel.Fantastic:
                                mat.shader.maximumLOD = 500;
                                break;
                            default:
                                break;
                        }
                    }

                    onBuildComplate.Execute<OtherPlayerBattleController>(playerInfo);
                });
            });
        }, true);
    }


    /// <summary>
    /// A shared flag that the load callbacks in loadTankSkin and loadFlowTech read. If it is true
    /// when a load finishes, the chain stops and onComplate never fires.
    /// </summary>
    public class CancelAbleInfo
    {
        /// <summary>
        /// Callers set this through the object that BuildTankTech returns.
        /// </summary>
        public bool IsCancel = false;
    }

    /// <summary>
    /// Creates skills one after another. Each CreateSkill callback recurses with index + 1, so the
    /// next skill starts only after the previous one has finished. For example, with [5, 7], index
    /// 0 creates 5, index 1 creates 7, and at index 2 the check 2 &gt; 2 fails, so completion fires
    /// once. A null skill is logged and skipped, and the chain goes on. If CreateSkill calls back
    /// synchronously, the call stack grows with the length of the list.
    /// </summary>
    static void initSkills(int index, List<int> skillIDList, long actorID, Action<ISkill> onInitSkillItemComplete, Action onInitAllSkillComplete)
    {
        // An empty list completes immediately without calling CreateSkill.
        if (skillIDList.Count == 0)
        {
            onInitAllSkillComplete.Invoke();
            return;
        }
        if (skillIDList.Count > index)
        {
            SkillBase.CreateSkill(skillIDList[index], actorID, (ISkill skill) =>
            {
                if (skill != null)
                {
                    onInitSkillItemComplete.Invoke(skill);
                }
                else
                {
                    Logger.LogError("创建技能失败:" + skillIDList[index]);
                }
                initSkills(index + 1, skillIDList, actorID, onInitSkillItemComplete, onInitAllSkillComplete);
            });
        }
        else
        {
            onInitAllSkillComplete.Invoke();
        }
    }
    /// <summary>
    /// Looks up the template for each tech ID and loads them in order. The returned CancelAbleInfo
    /// lets a caller stop the chain before onComplate. An ID with no matching template adds null to
    /// the list, and loadTankSkin skips it.
    /// </summary>
    public static CancelAbleInfo BuildTankTech(List<int> techIDList, GameObject tankGO, Action<List<TechnologyBaseInfo>> onComplate)
    {
        //装载科技资源
        CancelAbleInfo cancelInfo = new CancelAbleInfo();
        // The template list keeps one entry per ID in the same order, so the chain below loads the
        // tech in the order the IDs were given.
        List<t_skin_templete> techTemplateList = new List<t_skin_templete>();
        foreach (int item in techIDList)
        {
            techTemplateList.Add(GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == item));
 
        }
        // The chain starts at index 0 with a null list, which loadTankSkin replaces with a new
        // one. cancelInfo is returned before any load has finished.
        loadTankSkin(tankGO.transform, techTemplateList, 0, null, onComplate, cancelInfo);
        return cancelInfo;
    }

    /// <summary>
    /// 获取坦克科技res
    /// </summary>
    public static string GetTechRes(t_skin_templete techTemplate, GameState gameState)
    {
        string resID = string.Empty;
        // During battle the low-detail resource ID is used. Every other game state uses the full
        // res_id.
        if (gameState == GameState.Battle)
        {
            resID = techTemplate.res_id_low;
        }
        else
        {
            resID = techTemplate.res_id;
        }
        return resID;
    }

    /// <summary>
    /// Walks skinList one entry at a time. Each asynchronous load calls back into this method with
    /// index + 1, and onComplate fires once index passes the end of the list. An entry of type
    /// None, of a type with no case below, or with a null template is skipped and the chain goes
    /// on.
    /// </summary>
    static void loadTankSkin(Transform tankTransform, List<t_skin_templete> skinList, int index, List<TechnologyBaseInfo> techList, Action<List<TechnologyBaseInfo>> onComplate, CancelAbleInfo cancelInfo = null)
    {
        // Only the first call of a chain creates the list. Every later call passes the same
        // instance, so results accumulate across the asynchronous steps.
        if (techList == null)
        {
            techList = new List<TechnologyBaseInfo>();
        }
        // This is the same as index < Count. For an empty skinList, Count - 1 is -1, so index 0
        // falls through to the else-if and onComplate fires at once.
        if (index <= skinList.Count - 1)
        {
            t_skin_templete techTemplate = skinList[index];
            if (techTemplate == null)
            {
                loadTankSkin(tankTransform, skinList, index + 1, techList, onComplate, cancelInfo);
                return;
            }
            TechItemType techType = (TechItemType)techTemplate.skin_type;
            switch (techType)
            {
                case TechItemType.None:
                    loadTankSkin(tankTransform, skinList, index + 1, techList, onComplate, cancelInfo);
                    break;
                case TechItemType.Accelerate:
                    // Accelerate entries are handed to loadFlowTech, which continues the chain
                    // itself. This branch therefore does not recurse.
                    loadFlowTech(tankTransform, skinList, index, techList, onComplate, cancelInfo);
                    break;
                case TechItemType.Shield:
                case TechItemType.Rocket:
                case TechItemType.Fix:
                    // Shield, Rocket and Fix each load one prefab, whose resource ID depends on
                    // the current game state via GetTechRes.
                    string resPath = GetTechRes(techTemplate, GameSystem.Instance.CurrentGameState);
                    GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(resPath, null, (bool suc, UnityEngine.Object o) =>
                    {
                        // When the chain has been cancelled, the loaded asset is ignored and the
                        // chain neither advances nor completes.
                        if (cancelInfo == null || !cancelInfo.IsCancel)
                        {
                            // A failed load adds nothing, but the chain still moves on to the next
                            // entry.
                            if (suc)
                            {
                                GameObject techsObj = UnityEngine.Object.Instantiate(o) as GameObject;
                                // setTechnologyPosition parents the instance under a fresh
                                // container for its type and adds the matching component. Only a
                                // non-null result is kept.
                                TechnologyBaseInfo techBaseInfo = setTechnologyPosition(tankTransform, techsObj.transform, techTemplate);

                                if (techBaseInfo != null)
                                {
                                    techList.Add(techBaseInfo);
                                }
                            }
                            loadTankSkin(tankTransform, skinList, index + 1, techList, onComplate, cancelInfo);
                        }
                    }, true);
                    break;
                default:
                    loadTankSkin(tankTransform, skinList, index + 1, techList, onComplate, cancelInfo);
                    break;
            }
        }
        else if (index > skinList.Count - 1)
        {
            onComplate.Execute<List<TechnologyBaseInfo>>(techList);
        }
    }
    /// <summary>
    /// Loads the flow-light resource and its mask together. When both are present in the resource
    /// manager afterwards, an empty FlowTech object becomes the Accelerate tech holder. The
    /// textures are only checked for presence here and are not applied. A missing resource is
    /// logged, and the chain continues in both cases unless it has been cancelled.
    /// </summary>
    static void loadFlowTech(Transform tankTransform, List<t_skin_templete> skinList, int index, List<TechnologyBaseInfo> techList, Action<List<TechnologyBaseInfo>> onComplate, CancelAbleInfo cancelInfo = null)
    {
        t_skin_templete techTemplate = skinList[index];
        WWWResourceManager wwwResourceManager = GameSystem.Instance.ResourseManager.WWWResourceManager;
        List<string> resIdList = new List<string>();
        resIdList.Add(techTemplate.GetFlowLightResID());
        resIdList.Add(techTemplate.GetFlowLightMaskID());

        wwwResourceManager.LoadResource(resIdList, () =>
        {
            if (cancelInfo == null || !cancelInfo.IsCancel)
            {
                ResourseItemInfo loadRes = GameSystem.Instance.ResourseManager.WWWResourceManager.GetResourseItemByName(techTemplate.GetFlowLightResID());
                ResourseItemInfo loadMask = GameSystem.Instance.ResourseManager.WWWResourceManager.GetResourseItemByName(techTemplate.GetFlowLightMaskID());
                if (loadRes != null && loadMask != null)
                {
                    GameObject flowTechContainerTemp = new GameObject("FlowTech");
                    TechnologyBaseInfo techBaseInfo = setTechnologyPosition(tankTransform, flowTechContainerTemp.transform, techTemplate);

                    if (techBaseInfo != null)
                    {
                        techList.Add(techBaseInfo);
                    }
                }
                else
                {
                    Logger.LogError("读取坦克流光资源失败: techID:" + techTemplate.id);
                }    
                loadTankSkin(tankTransform, skinList, index + 1, techList, onComplate, cancelInfo);
            }
        }, true);
    }

    /// <summary>
    /// Clears the flow-light textures and then destroys AdditionalContainer along with every tech
    /// container under it. GetTankAdditionalContainer creates the container if it is absent, so
    /// calling this on a tank without one creates it and then destroys it. DestroyImmediate removes
    /// it at once rather than at the end of the frame.
    /// </summary>
    public static void ClearTankTech(Transform tankTrans)
    {
        Texture2D texturetexture2d=CreateBlackTexture();
        ClearTankFlowTech(tankTrans,texturetexture2d);

        Transform techContainerTrans = GetTankAdditionalContainer(tankTrans);
        if (techContainerTrans)
        {
            GameObject.DestroyImmediate(techContainerTrans.gameObject);
        }
    }
    /// <summary>
    /// Writes blackTexture into _FlowLightting and _LightMask on every matching tank material. The
    /// same texture object is shared by all of them.
    /// </summary>
    public static void ClearTankFlowTech(Transform tankTrans, Texture2D blackTexture)
    {
        List<Material> tankMats = GetTankMatList(tankTrans);
        foreach (Material mat in tankMats)
        {
            mat.SetTexture("_FlowLightting", blackTexture);
            mat.SetTexture("_LightMask", blackTexture);
        }
    }
    /// <summary>
    /// Looks only at a child named Mesh directly under tankTrans. It returns an empty list when
    /// tankTrans is null or has no such child. Renderer.materials gives this renderer its own
    /// material instances, so edits to the returned materials affect only this tank.
    /// </summary>
    public static List<Material> GetTankMatList(Transform tankTrans)
    {
        List<Material> returnList = new List<Material>();
        if (tankTrans != null)
        {
            Transform meshTrans = tankTrans.FindChild("Mesh");
            if (meshTrans)
            {
                SkinnedMeshRenderer skinMesh = meshTrans.GetComponent<SkinnedMeshRenderer>();
                foreach (Material mat in skinMesh.materials)
                {
                    // Only materials using this exact shader name are returned, so materials on
                    // other shaders are never touched by the clear or LOD code.
                    if (mat.shader.name == "Tank/TankShader SA")
                    {
                        returnList.Add(mat);
                    }
                }
            }
        }
        return returnList;
    }
    /// <summary>
    /// Each call allocates a new 16×16 RGB24 texture without mipmaps. Apply uploads the black
    /// pixels so the texture is ready to bind.
    /// </summary>
    public static Texture2D CreateBlackTexture()
    {
        int width = 16;
        int height = 16;
        Texture2D texture2d = new Texture2D(width, height, TextureFormat.RGB24, false);
        for (int j = 0; j < width; j++)
        {
            for (int k = 0; k < height; k++)
            {
                texture2d.SetPixel(j, k, Color.black);
            }
        }
        texture2d.Apply();
        return texture2d;
    }

    /// <summary>
    /// Returns a new empty container for one tech type under AdditionalContainer. Rocket sits at
    /// (3.3, 5.3, -1.5), and Fix is the mirror image at x = -3.3. Shield and Accelerate sit at the
    /// origin. None and unlisted types return null. The callers in this class only pass Shield,
    /// Accelerate, Rocket or Fix.
    /// </summary>
    public static GameObject CreateTeckItemContainer(Transform tankTrans, TechItemType techItemType)
    {
        string techName = string.Empty;
        Vector3 localPosition = Vector3.zero;

        switch (techItemType)
        {
            case TechItemType.None:
                break;
            case TechItemType.Shield:
                techName = "ShieldContainer";
                break;
            case TechItemType.Accelerate:
                techName = "AccelerateContainer";
                break;
            case TechItemType.Rocket:
                techName = "RocketContainer";
                localPosition = new Vector3(3.3f, 5.3f, -1.5f);
                break;
            case TechItemType.Fix:
                techName = "FixContainer";
                localPosition = new Vector3(-3.3f, 5.3f, -1.5f);
                break;
            default:
                break;
        }
        Transform techsTransform = GetTankAdditionalContainer(tankTrans);
        Transform techContainerTrans = techsTransform.Find(techName);
        // Destroying an existing container with the same name first keeps at most one container
        // per tech type. Rebuilding the tech therefore replaces the old attachment instead of
        // stacking a second one.
        if (techContainerTrans)
        {
            GameObject.DestroyImmediate(techContainerTrans.gameObject);
        }

        if (!string.IsNullOrEmpty(techName))
        {
            // The object initializer assigns parent first, so the rotation, scale and position
            // that follow are relative to AdditionalContainer.
            return new GameObject(techName) { transform = { parent = techsTransform, localRotation = Quaternion.identity, localScale = Vector3.one, localPosition = localPosition } };
        }
        return null;
    }
    /// <summary>
    /// Creates a fresh container for the template's type, moves trans under it and adds the
    /// matching tech component. It then records the TechID, type and owning tank. Rocket and Fix
    /// also get the battle LOD cap on their container.
    /// </summary>
    static TechnologyBaseInfo setTechnologyPosition(Transform tankTrans, Transform trans, t_skin_templete techTemplate)
    {
        TechnologyBaseInfo techBaseInfo = null;
        TechItemType techType = (TechItemType)techTemplate.skin_type;
        GameObject techContainerTemp = CreateTeckItemContainer(tankTrans, techType);
        trans.parent = techContainerTemp.transform;
        switch (techType)
        {
            case TechItemType.None:
                break;
            case TechItemType.Shield:
                techBaseInfo = trans.gameObject.AddComponent<ShieldTechnical>();
                techBaseInfo.TechID = techTemplate.id;
                techBaseInfo.TechnologyType = TechItemType.Shield;
                break;
            case TechItemType.Accelerate:
                techBaseInfo = trans.gameObject.AddComponent<AccelerateTechnical>();
                techBaseInfo.TechID = techTemplate.id;
                techBaseInfo.TechnologyType = TechItemType.Accelerate;
                break;
            case TechItemType.Rocket:
                techBaseInfo = trans.gameObject.AddComponent<RocketTechnical>();
                techBaseInfo.TechID = techTemplate.id;
                techBaseInfo.TechnologyType = TechItemType.Rocket;
                initBattleItemQualitySetting(techContainerTemp.transform);
                break;
            case TechItemType.Fix:
                techBaseInfo = trans.gameObject.AddComponent<FixTechnical>();
                techBaseInfo.TechID = techTemplate.id;
                techBaseInfo.TechnologyType = TechItemType.Fix;
                initBattleItemQualitySetting(techContainerTemp.transform);
                break;
            default:
                break;
        }
        if (techBaseInfo != null)
        {
            techBaseInfo.PlayerTank = tankTrans;
        }
        // Setting parent keeps the world position, so the local pose is reset afterwards to put
        // the object exactly at its container's origin.
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        return techBaseInfo;
    }

    /// <summary>
    /// Acts only in Battle state. It caps the LOD at 200 on the matching materials found under
    /// trans, at every quality level.
    /// </summary>
    static void initBattleItemQualitySetting(Transform trans)
    {
        if (GameSystem.Instance.CurrentGameState==GameState.Battle)
        {
            List<Material> tankMatList = GetTankMatList(trans.transform);
            GameQualityLevel gameQualityLevel = (GameQualityLevel)QualitySettings.GetQualityLevel();
            foreach (Material mat in tankMatList)
            {
                mat.shader.maximumLOD = 200;
            }
        }
    }

    /// <summary>
    /// Finds or lazily creates the shared AdditionalContainer child with an identity local pose. A
    /// null or destroyed tankTrans returns null.
    /// </summary>
    public static Transform GetTankAdditionalContainer(Transform tankTrans)
    {
        Transform techsTransform = null;
        if (tankTrans)
        {
            techsTransform = tankTrans.FindChild("AdditionalContainer");
            if (!techsTransform)
            {
                techsTransform = new GameObject("AdditionalContainer").transform;
                techsTransform.parent = tankTrans;
                techsTransform.transform.localPosition = Vector3.zero;
                techsTransform.transform.localRotation = Quaternion.identity;
                techsTransform.transform.localScale = Vector3.one;
            }
        }

        return techsTransform;
    }
}
