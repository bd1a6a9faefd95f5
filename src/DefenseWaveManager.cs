/*
 * Runs the timed monster waves of a base-defense match: it turns a wave schedule into warning
 * messages and wave advances, preloads the resources the next wave's monsters need, and releases
 * resources of dead opposing players once nothing else uses them. OnUpdate compares synchronized
 * server time against the schedule given to SetDefenseWaveTimeInfo. Each wave advance calls
 * checkPreloadNextWave, which collects tank, tech and skill resources for the monsters of the next
 * wave index and loads them one at a time. The collected list is kept on
 * _curWaveInfo.NextWaveMonsterItemList, and the death cleanup reads it so that resources the
 * coming wave needs are not unloaded.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;

public class DefenseWaveManager
{
    /// <summary>
    /// Scene transform whose GameObject receives the defense base controller; it must be assigned
    /// before BuildDefenseBase is called.
    /// </summary>
    public Transform TransDefenseBase
    {
        get { return _transDefenseBase; }
        set { _transDefenseBase = value; }
    }

    private Transform _transDefenseBase;
    /// <summary>
    /// Monsters of every wave, appended by BeginPreloading and filtered by Wave number in
    /// getWaveMonsters; nothing in this class clears it.
    /// </summary>
    private List<DefenseWaveMonsterItem> _defenseWaveItemList = new List<DefenseWaveMonsterItem>();

    /// <summary>
    /// Adds a new DefenseBaseBattleController component on every call. All stats come from
    /// userFighterInfo except fire RPM, which is read from the local player's current tank
    /// attributes.
    /// </summary>
    public DefenseBaseBattleController BuildDefenseBase(UserFighterInfo userFighterInfo)
    {
        DefenseBaseBattleController defenseBaseBattleController = TransDefenseBase.gameObject.AddComponent<DefenseBaseBattleController>();
        defenseBaseBattleController.UserID = userFighterInfo.UserID;
        defenseBaseBattleController.FighterStatus.UserPropsInfo.CurrentHP = userFighterInfo.CurrentHP;
        defenseBaseBattleController.FighterStatus.UserPropsInfo.HPMax = userFighterInfo.UserMaxHP;
        defenseBaseBattleController.FighterStatus.UserPropsInfo.MovementSpeedMax = userFighterInfo.MoveSpeed;
        defenseBaseBattleController.FighterStatus.UserPropsInfo.AttackDistance = userFighterInfo.AttackDistance;
        defenseBaseBattleController.FighterStatus.UserPropsInfo.FireRPM = GameSystem.Instance.PlayerInfo.GetCurTankAttributeInfo().RPM;
        return defenseBaseBattleController;
    }

    public void BeginPreloading(List<DefenseWaveMonsterItem> waveMonsters)
    {
        _defenseWaveItemList.AddRange(waveMonsters);

        // Only the wave after the current one is preloaded, even though monsters of all waves were
        // just stored.
        checkPreloadNextWave();
    }

    /// <summary>
    /// Loads the list strictly one entry at a time: each load's callback waits 0.2 seconds and then
    /// recurses with index + 1, so loads never overlap. The success flag is ignored, so a failed
    /// load still moves on. An empty list, or an index past the end, runs onComplateAll at once.
    /// </summary>
    private void preloading(List<ResourseItemInfo> resItemPreloadingList, int index, Action onComplateAll)
    {
        if (index < resItemPreloadingList.Count)
        {
            var resItem = resItemPreloadingList[index];
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(resItem.ResourceID,
             null, (isSuc, obj) =>
             {
                 Logger.Log("preload res finished:" + obj);
                 GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () => { preloading(resItemPreloadingList, index + 1, onComplateAll); });
             }, true);

        }
        else
            onComplateAll.Execute();
    }

    /// <summary>
    /// Waits for the local resource list to load, then builds the entries the given monsters need
    /// and passes them to onComplate.
    /// </summary>
    private void getWaveResItemList(List<DefenseWaveMonsterItem> userList, Action<List<ResourseItemInfo>> onComplate)
    {
        //TankResTemplateID
        GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, localResourseItemInfoList) =>
        {
            List<ResourseItemInfo> resItemPreloadingList = new List<ResourseItemInfo>();
            // Tank IDs are mapped to base tank templates, then to their res_id values, then to
            // matching local resource entries.
            var tankIDList = userList.Select(p => p.TankResTemplateID).ToList();
            var matchTankTemplateList = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Where(tankResTemplate => tankIDList.Contains(tankResTemplate.id)).ToList();
            var tankResIDList = matchTankTemplateList.Select(p => p.res_id).ToList();
            // CountEx(...) > 0 serves as a membership test against tankResIDList.
            var tankResItemList = localResourseItemInfoList.Where(p => tankResIDList.CountEx(t => t == p.ResourceID) > 0);
            resItemPreloadingList.AddRange(tankResItemList);

            // Skill IDs are turned into effect resources later. Tech resources are matched by ID
            // in techResIDList and by ResourceName in techResNameList.
            List<int> matchedSkillIDList = new List<int>();
            List<string> techResIDList = new List<string>();
            List<string> techResNameList = new List<string>();
            List<string> skillResIDList = new List<string>();




            foreach (var user in userList)
            {
                foreach (var userSkillInfo in user.MatchedUserSkillInfoList)
                {
                    matchedSkillIDList.Add(userSkillInfo.SkillID);
                }
                foreach (var techID in user.TechIDList)
                {
                    var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
                    if (techTemplate != null)
                    {
                        // skin_type decides which resources this tech contributes; None and
                        // unknown types contribute nothing.
                        switch ((TechItemType)techTemplate.skin_type)
                        {
                            case TechItemType.None:
                                break;
                            case TechItemType.Shield:
                                techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                break;
                            case TechItemType.Accelerate:
                                techResNameList.Add(techTemplate.GetFlowLightResID());
                                techResNameList.Add(techTemplate.GetFlowLightMaskID());
                                break;
                            // A rocket tech brings its own skill, whose effects are then gathered
                            // with the monsters' skills. When that skill is of type
                            // Tech_SelfBullet, the tech resource also goes into the skill list, so
                            // it is pooled like other skill resources.
                            case TechItemType.Rocket:
                                {
                                    matchedSkillIDList.Add(techTemplate.skin_skill);
                                    techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                    var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == techTemplate.skin_skill);
                                    if (skillTemplate != null)
                                        if ((SkillType)skillTemplate.skill_expression_type == SkillType.Tech_SelfBullet)
                                        {
                                            skillResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                        }

                                }
                                break;
                            case TechItemType.Fix:
                                techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                techResNameList.Add(techTemplate.res_dongzuotexiao);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }



            // Removing duplicates means each skill's resource row is looked up only once.
            matchedSkillIDList = matchedSkillIDList.Distinct().ToList();

            // Each skill found adds up to four resources: bullet, muzzle effect, tank-hit effect
            // and wall-hit effect. Missing template rows are skipped.
            for (int i = 0; i < matchedSkillIDList.Count; i++)
            {
                var item = matchedSkillIDList[i];
                var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == item);
                if (skillTemplate != null)
                {
                    var skillRes = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemplate.skill_res);
                    if (skillRes != null)
                    {
                        skillResIDList.Add(skillRes.bullet_ID);
                        skillResIDList.Add(skillRes.gunpoint_effect);
                        skillResIDList.Add(skillRes.hit_tank_effect);
                        skillResIDList.Add(skillRes.hit_wall_effect);
                    }
                }
            }

            // Drops the null or empty effect IDs a skill row may hold, and repeats shared between
            // skills.
            skillResIDList = skillResIDList.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();

            var needObjectPoolppList = localResourseItemInfoList.Where(p => skillResIDList.CountEx(t => t == p.ResourceID) > 0);

            // Every matched skill resource is flagged for the object pool with at least 2 and at
            // most 4 instances.
            foreach (var p in needObjectPoolppList)
            {
                p.IsInObjectPool = true;
                p.ObjectPoolMinSize = 2;
                p.ObjectPoolMaxSize = 4;
            }
            resItemPreloadingList.AddRange(needObjectPoolppList);


            var techResourseNameItemList = localResourseItemInfoList.Where(p => techResNameList.Contains(p.ResourceName)).ToList();
            var techResourseIDItemList = localResourseItemInfoList.Where(p => techResIDList.Contains(p.ResourceID)).ToList();
            resItemPreloadingList.AddRange(techResourseNameItemList);
            resItemPreloadingList.AddRange(techResourseIDItemList);

            // Removes entries reached by more than one route, such as a resource that is both a
            // tank model and a tech resource.
            resItemPreloadingList = resItemPreloadingList.Distinct().ToList();

            onComplate.Execute(resItemPreloadingList);

        });
    }

    /// <summary>
    /// Acts only in GuardGlory mode and only for players for whom IsSameTeam is false. Resources
    /// are released before RemoveOtherPlayerFromBattle is called, so the cleanup methods skip the
    /// dead player explicitly when scanning all players.
    /// </summary>
    public void OnPlayerDead(long deathUserID)
    {
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
        {
            var deathPlayer = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(deathUserID);

            if (!deathPlayer.FighterStatus.IsSameTeam())
            {
                checkDestroyPlayer(deathPlayer);

                GameSystem.Instance.CurGameLevelInfo.RemoveOtherPlayerFromBattle(deathUserID);
            }
        }
    }



    /// <summary>
    /// Releases skill resources, then tech resources, then the tank model, and then forces a full
    /// garbage collection.
    /// </summary>
    private void checkDestroyPlayer(UserBattleBaseInfo deathPlayer)
    {
        checkDestroyPlayerSkillResource(deathPlayer);
        checkDestroyPlayerTechResourse(deathPlayer);
        checkDestroyPlayerTankModelResourse(deathPlayer);
        GC.Collect();
    }

    /// <summary>
    /// The model is unloaded only if no other player uses the same tank resource ID and the next
    /// wave's preload list has no entry with that ID.
    /// </summary>
    private void checkDestroyPlayerTankModelResourse(UserBattleBaseInfo deathPlayer)
    {

        bool isUsed = false;
        var deathTankResID = deathPlayer.GetTankResID();
        var allPlayer = GameSystem.Instance.CurGameLevelInfo.BattleController.GetAllPlayer();
        foreach (var p in allPlayer)
        {
            if (p != deathPlayer)
            {
                var pTankResID = p.GetTankResID();
                if (pTankResID == deathTankResID)
                {
                    isUsed = true;
                    break;
                }

            }
        }



        if (!isUsed)
        {
            var waveResItem = _curWaveInfo.NextWaveMonsterItemList.Find(p => p.ResourceID == deathTankResID);
            if (waveResItem != null)
                isUsed = true;
        }

        if (!isUsed)
        {
            var resItem = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(deathTankResID);
            GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(resItem.ResoursePath, false);
            Logger.Log("unload:" + resItem.ResoursePath);
        }

        Logger.Log("checkDestroyPlayerTankModelResourse,isUsed:" + isUsed);


    }

    /// <summary>
    /// Starts from the dead player's tech resource IDs, removes every ID that another player or the
    /// next wave still uses, and unloads whatever is left.
    /// </summary>
    private void checkDestroyPlayerTechResourse(UserBattleBaseInfo deathPlayer)
    {
        var deathTankTechResIDList = deathPlayer.GetTankTechResIDList();
        var allPlayer = GameSystem.Instance.CurGameLevelInfo.BattleController.GetAllPlayer();
        foreach (var p in allPlayer)
        {
            if (p != deathPlayer)
            {
                var techResIDList = p.GetTankTechResIDList();
                for (int i = 0; i < techResIDList.Count; i++)
                {
                    var skillResID = techResIDList[i];
                    if (deathTankTechResIDList.Contains(skillResID))
                    {
                        deathTankTechResIDList.Remove(skillResID);
                    }
                }
            }
        }

        for (int i = 0; i < _curWaveInfo.NextWaveMonsterItemList.Count; i++)
        {
            var resItem = _curWaveInfo.NextWaveMonsterItemList[i];
            if (deathTankTechResIDList.Contains(resItem.ResourceID))
            {
                deathTankTechResIDList.Remove(resItem.ResourceID);
            }
        }

        for (int i = 0; i < deathTankTechResIDList.Count; i++)
        {
            var resItem = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(deathTankTechResIDList[i]);
            GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(resItem.ResoursePath, false);
        }
    }

    /// <summary>
    /// Same filtering as the tech cleanup, but each remaining ID also has its object pool entry
    /// removed before the resource is unloaded, since preloading may have pooled it.
    /// </summary>
    private void checkDestroyPlayerSkillResource(UserBattleBaseInfo deathPlayer)
    {
        var deathTankSkillResIDList = deathPlayer.GetTankSkillResIDList();
        var allPlayer = GameSystem.Instance.CurGameLevelInfo.BattleController.GetAllPlayer();
        foreach (var p in allPlayer)
        {
            if (p != deathPlayer)
            {
                var skillResIDList = p.GetTankSkillResIDList();
                for (int i = 0; i < skillResIDList.Count; i++)
                {
                    var skillResID = skillResIDList[i];
                    if (deathTankSkillResIDList.Contains(skillResID))
                    {
                        deathTankSkillResIDList.Remove(skillResID);
                    }
                }
            }
        }

        for (int i = 0; i < _curWaveInfo.NextWaveMonsterItemList.Count; i++)
        {
            var resItem = _curWaveInfo.NextWaveMonsterItemList[i];
            if (deathTankSkillResIDList.Contains(resItem.ResourceID))
            {
                deathTankSkillResIDList.Remove(resItem.ResourceID);
            }
        }

        for (int i = 0; i < deathTankSkillResIDList.Count; i++)
        {
            var resItem = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(deathTankSkillResIDList[i]);
            GameSystem.Instance.ObjectPoolManager.RemovePoolItem(deathTankSkillResIDList[i]);
            GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(resItem.ResoursePath, false);
        }
    }



    /// <summary>
    /// Wave schedule; while it is null, updateDefenseWaveTimeInfo does nothing.
    /// </summary>
    private List<DefenseWaveTimeInfo> _defenseWaveTimeInfoList;
    /// <summary>
    /// Current wave state. Its WaveIndex + 1 selects the next scheduled wave, and its
    /// NextWaveMonsterItemList keeps preloaded resources safe from death cleanup.
    /// </summary>
    private DefenseWaveItem _curWaveInfo = new DefenseWaveItem();

    /// <summary>
    /// Stores the schedule and shows wave 1 of the schedule's total count on the defense stats UI.
    /// </summary>
    public void SetDefenseWaveTimeInfo(List<DefenseWaveTimeInfo> defenseWaveTimeInfoList)
    {
        _defenseWaveTimeInfoList = defenseWaveTimeInfoList;
        var statsUIController = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController as
            DefendGloryStatsUIController;
        statsUIController.SetMonsterCurIndex(1, _defenseWaveTimeInfoList.Count);

    }

    public void OnUpdate()
    {
        updateDefenseWaveTimeInfo();
    }

    /// <summary>
    /// Looks up the schedule entry whose WaveIndex is one past the current wave. Begin times are
    /// offsets in seconds from GameStartTime and are compared with synchronized server time.
    /// </summary>
    private void updateDefenseWaveTimeInfo()
    {
        if (_defenseWaveTimeInfoList != null)
        {
            var waveInfo = _defenseWaveTimeInfoList.Find(p => p.WaveIndex == (_curWaveInfo.WaveIndex + 1));
            if (waveInfo != null)
            {
                // The warning appears 5 seconds before the wave, and only once because of
                // IsNotifyed. For example, with WaveBeginTimeSeccond 60 the warning shows after
                // start + 55 s and the wave begins after start + 60 s. A begin time under 5 s puts
                // the warning time before game start, so it shows on the first poll.
                if (!waveInfo.IsNotifyed)
                {
                    var tX = GameSystem.Instance.CurGameLevelInfo.GameStartTime.AddSeconds(waveInfo.WaveBeginTimeSeccond - 5);
                    if (GameSystem.Instance.SyncTimeManager.ServerTimeNow > tX)
                    {
                        waveInfo.IsNotifyed = true;
                        //wave{0} mon come
                        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage5(
                            Extensions.Translate("MonsterBeginAttack"),
                            waveInfo.WaveIndex, 5);
                    }
                }



                // Once the begin time passes, the current wave is replaced by CreateNextWave, the
                // UI shows this wave's index, and preloading starts for the wave after it.
                if (GameSystem.Instance.SyncTimeManager.ServerTimeNow > GameSystem.Instance.CurGameLevelInfo.GameStartTime.AddSeconds(waveInfo.WaveBeginTimeSeccond))
                {
                    _curWaveInfo = _curWaveInfo.CreateNextWave();
                    var statsUIController = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController as
                        DefendGloryStatsUIController;
                    statsUIController.SetMonsterCurIndex(waveInfo.WaveIndex, _defenseWaveTimeInfoList.Count);
                    checkPreloadNextWave();
                }
            }
        }
    }

    /// <summary>
    /// FindAll returns a new list, which is empty when no monster has that wave number.
    /// </summary>
    private List<DefenseWaveMonsterItem> getWaveMonsters(int waveIndex)
    {
        var tX = _defenseWaveItemList.FindAll(p => p.Wave == waveIndex);
        return tX;
    }

    /// <summary>
    /// First frees unreferenced Unity assets. It then gathers and loads the next wave's resources,
    /// but only while the current wave's PreloadState is NotPreload.
    /// </summary>
    private void checkPreloadNextWave()
    {
        Resources.UnloadUnusedAssets();
        if (_curWaveInfo.PreloadState == PreloadState.NotPreload)
        {

            var nextWaveIndex = _curWaveInfo.WaveIndex + 1;
            var userList = getWaveMonsters(nextWaveIndex);
            getWaveResItemList(userList, (waveResItemList) =>
            {
                for (int i = 0; i < waveResItemList.Count; i++)
                {
                    waveResItemList[i].IsAutoUnloadAssetbundleFalse = false;
                }
                // The list is stored before loading begins, so a death during preloading already
                // treats these resources as in use.
                _curWaveInfo.NextWaveMonsterItemList = waveResItemList;
                // Completion only logs; nothing waits on it.
                preloading(waveResItemList, 0, () =>
                {
                    Logger.Log("preloading onComplateAll");
                });
            });
        }





    }
}


/// <summary>
/// One schedule entry: the wave number, the begin time in seconds after game start, and whether its
/// warning has been shown. IsNotifyed is changed in place on the list passed to
/// SetDefenseWaveTimeInfo.
/// </summary>
public class DefenseWaveTimeInfo
{
    public int WaveIndex;
    public int WaveBeginTimeSeccond;
    public bool IsNotifyed;
}
