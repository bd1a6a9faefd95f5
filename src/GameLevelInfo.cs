/*
 * Holds the state of one battle level: map, room and battle IDs, match and play mode, the roster
 * of fighter statuses, and a set of per-battle helpers. Most helper properties create their object
 * on first read and keep it, so callers do not get null from them. BattleController,
 * GameBattleHubController and OccupyFlagController are instead assigned from outside and can be
 * null. Exit notices go through OnUserExitGame, which either tears down the local player's battle
 * and loads the lobby, or removes one other player and refreshes the spectator and minimap views.
 * In-battle skill purchases update the skill UI, then send analytics events with a price parsed
 * from the skill template table.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;
using LitJson;

public class GameLevelBaseInfo
{
    private int _mapID;
    private int _roomID;
    private int _battleID;
    private List<int> _sceneItem = null;
    private TankSyncProxy _tankSyncProxy = null;
    private SpectatorManager _spectatorManager = null;

    private MatchMode _matchMode = MatchMode.GetFlagMatch;
    private PlayModeType _playModeType;

    public PVEDifficultyLevel PVEDifficultyLevel = PVEDifficultyLevel.None;

    private BattleController _battleController = null;

    public Action EndGuideOnQuickStartComplete;

    private List<TeamMatchedUserItem> _teamMatchedUserItemList;
    private List<TeamUserItem> _teamUserItemList;

    //界面listener
    private GameBattleHubController _gameBattleHubController = null;

    public int MapID
    {
        get { return _mapID; }
        set { _mapID = value; }
    }

    public int RoomID
    {
        get { return _roomID; }
        set { _roomID = value; }
    }

    public int BattleID
    {
        get { return _battleID; }
        set { _battleID = value; }
    }

    public List<int> SceneItem
    {
        get { return _sceneItem; }
        set { _sceneItem = value; }
    }

    public TankSyncProxy TankSyncProxy
    {
        get
        {
            if (_tankSyncProxy == null)
            {
                _tankSyncProxy = new TankSyncProxy(); ;
            }
            return _tankSyncProxy;
        }
    }

    public SpectatorManager SpectatorManager
    {
        get
        {
            if (_spectatorManager == null)
            {
                _spectatorManager = new SpectatorManager();
            }
            return _spectatorManager;
        }
    }

    public MatchMode MatchMode
    {
        get { return _matchMode; }
        set { _matchMode = value; }
    }

    public PlayModeType PlayModeType
    {
        get { return _playModeType; }
        set { _playModeType = value; }
    }

    public BattleController BattleController
    {
        get { return _battleController; }
        set { _battleController = value; }
    }

    public List<TeamMatchedUserItem> TeamMatchedUserItemList
    {
        get
        {
            if (_teamMatchedUserItemList == null)
            {
                _teamMatchedUserItemList = new List<TeamMatchedUserItem>();
            }
            return _teamMatchedUserItemList;
        }
        set { _teamMatchedUserItemList = value; }
    }

    public List<TeamUserItem> TeamUserItemList
    {
        get
        {
            if (_teamUserItemList == null)
            {
                _teamUserItemList = new List<TeamUserItem>();
            }
            return _teamUserItemList;
        }
        set { _teamUserItemList = value; }
    }

    public GameBattleHubController GameBattleHubController
    {
        get { return _gameBattleHubController; }
        set { _gameBattleHubController = value; }
    }

    /// <summary>
    /// Both time fields are set when this object is constructed, not when a battle starts: the
    /// time-up moment is 30 minutes after construction unless a caller assigns it.
    /// </summary>
    private DateTime _timeTimeUp = DateTime.Now.AddMinutes(30);
    
    public DateTime TimeTimeUp
    {
        get { return _timeTimeUp; }
        set { _timeTimeUp = value; }
    }

    private DateTime _gameStartTime = DateTime.Now;
    public DateTime GameStartTime
    {
        get { return _gameStartTime; }
        set { _gameStartTime = value; }
    }

    //对战是否结束
    private bool _isBattleEnd = false;

    public bool IsBattleEnd
    {
        get { return _isBattleEnd; }
        set { _isBattleEnd = value; }
    }

    //能否控制当前坦克
    public bool IsControllable
    {
        get
        {

            // False when the game is not in the Battle state, when there is no battle controller
            // or current player controller, or when the current player's status is missing or not
            // alive. The status check runs even after an earlier check has failed, so reading this
            // outside battle still looks up and caches CurrentPlayerStatus.
            bool result = true;
            if (result)
            {
                if (GameSystem.Instance.CurrentGameState != GameState.Battle)
                {
                    result = false;
                }
            }

            if (result)
            {
                if (BattleController == null || BattleController.CurrentPlayerBattleController == null)
                {
                    result = false;
                }
            }

            if (CurrentPlayerStatus == null)
            {
                result = false;
            }
            else if (!CurrentPlayerStatus.IsLive)
            {
                result = false;
            }

            return result;
        }
    }

    FighterStatus _currentPlayerStatus = null;

    /// <summary>
    /// Only a successful lookup is cached; while no fighter matches the local UID, every read
    /// searches AllFighters again. Once found, the status is kept for the life of this object,
    /// because nothing in this class clears the field when AllFighters is cleared or replaced.
    /// </summary>
    public FighterStatus CurrentPlayerStatus
    {
        get
        {
            if (_currentPlayerStatus == null)
            {
                _currentPlayerStatus = AllFighters.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
            }
            return _currentPlayerStatus;
        }
    }

    /// <summary>
    /// Compares against the player status of GameSystem.Instance.CurGameLevelInfo rather than this
    /// instance, and reading TeamID throws if that status is null.
    /// </summary>
    public bool IsSameTeam(int teamID)
    {
        return teamID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.TeamID;
    }

    private List<FighterStatus> _AllFighters = null;

    public List<FighterStatus> AllFighters
    {
        get
        {
            if (_AllFighters == null)
            {
                _AllFighters = new List<FighterStatus>();
            }
            return _AllFighters;
        }
        set { _AllFighters = value; }
    }

    /// <summary>
    /// Returns null when no fighter has that UserID, and the first match when several do.
    /// </summary>
    public FighterStatus GetFighter(long actorID)
    {
        FighterStatus fighter = AllFighters.Find(p => p.UserID == actorID);

        return fighter;
    }

    private SceneItemsController _sceneItemsController = null;

    public SceneItemsController SceneItemsController
    {
        get
        {
            if (_sceneItemsController == null)
            {
                _sceneItemsController = new SceneItemsController();
            }
            return _sceneItemsController;
        }
    }

    /// <summary>
    /// The field is public, so outside code can replace or clear it; the property then builds a new
    /// controller on its next read.
    /// </summary>
    public DropController _dropController = null;

    public DropController DropController
    {
        get
        {
            if (_dropController == null)
            {
                _dropController = new DropController();
            }
            return _dropController;
        }
    }

    private TechnologySystemManager _technologyManager = null;

    public TechnologySystemManager TechnologyManager
    {
        get
        {
            if (_technologyManager == null)
            {
                _technologyManager = new TechnologySystemManager();
            }
            return _technologyManager;
        }
    }

    private MapItemManager _mapItemManager = null;
    public MapItemManager MapItemManager
    {
        get
        {
            if (_mapItemManager == null)
            {
                _mapItemManager = new MapItemManager();
            }
            return _mapItemManager;
        }
    }

    /// <summary>
    /// Stays None unless the local player force-quits, in which case OnUserExitGame records the
    /// exit mode here before the lobby load begins.
    /// </summary>
    public ScApplyExitGame.GameExitMode BattleOverMode = ScApplyExitGame.GameExitMode.None;

    private OccupyFlagController _occupyFlagController = null;
    public OccupyFlagController OccupyFlagController
    {
        get { return _occupyFlagController; }
        set { _occupyFlagController = value; }
    }

    // 防守模式下敌人刷新的管理
    private DefenseWaveManager _defenseWaveManager = null;
    public DefenseWaveManager DefenseWaveManager
    {
        get {
            if (_defenseWaveManager == null)
            {
                _defenseWaveManager = new DefenseWaveManager();
            }
            return _defenseWaveManager; }
    }

    public void DestroyBattleAndGotoLobby()
    {
        GameSystem.Instance.GameLoadingManager.BeginLoadGameLobbyFromBattle(true, 0f);
    }

    /// <summary>
    /// Needs a non-null BattleController. Unity's bool conversion skips controllers and objects
    /// that are already destroyed. Clearing the list, clearing the roster and dropping the wave
    /// manager makes the next DefenseWaveManager read build a fresh one.
    /// </summary>
    public void DestroyCurGameLevel()
    {
        foreach (OtherPlayerBattleController other in BattleController.OtherPlayerBattleControllerList)
        {
            if (other)
            {
                if (other.gameObject)
                {
                    UnityEngine.Object.Destroy(other.gameObject);
                }
            }
		}

        if (BattleController.CurrentPlayerBattleController)
        {
            if (BattleController.CurrentPlayerBattleController.gameObject)
            {
                UnityEngine.Object.Destroy(BattleController.CurrentPlayerBattleController.gameObject);
            }
        }

        BattleController.OtherPlayerBattleControllerList.Clear();
        GameSystem.Instance.CurGameLevelInfo.AllFighters.Clear();
        _defenseWaveManager = null;
    }

    public void OnUserExitGame(long userID, ScApplyExitGame.GameExitMode exitMode)
    {
        // A force quit by the local player leaves the battle, and a force quit by anyone else
        // removes only that player. A finished-battle quit acts only for the local player; the
        // same notice for other users is only logged.
        if (exitMode == ScApplyExitGame.GameExitMode.BattleForceQuit)
        {
            Logger.Log("OnUserExitGame:" + userID);
            //第一玩家
            if (userID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            {
                
                // Closes every open dialog and clears the hub's applying-exit flag, then stores
                // the exit mode before starting the lobby load.
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.BackAllDialog();
                GameBattleHubController.IsApplyingExitBattle = false;

                BattleOverMode = exitMode;
                DestroyBattleAndGotoLobby();
            }
            else
            {
                // The quit message is shown only if a controller exists for that user; removal
                // then runs the same teardown as RemoveOtherPlayerFromBattle.
                OtherPlayerBattleController other = BattleController.GetOtherPlayerBattleController(userID);
                if (other != null)
                {
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage1(string.Format(Extensions.Translate("HasQuitGame"), other.FighterStatus.GetUserNickName()), 2);
                    //离开游戏
                    RemoveOtherPlayerFromBattle(userID);
                }
            }
        }
        else if (exitMode == ScApplyExitGame.GameExitMode.BattleFinishedQuit)
        {
            Logger.Log("battle finished:" + userID);
            //第一玩家
            if (userID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            {
                // The record window is closed before the awards window opens, and the battle
                // controller is told the battle has finished only after both windows are set.
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.BackAllDialog();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.CloseWindow();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.AwardsWindowController.OpenWindow();

                GameSystem.Instance.CurGameLevelInfo.BattleController.OnBattleFinished();

                
            }   
        }
    }

    /// <summary>
    /// Starts at 1 and is overwritten by each completed purchase.
    /// </summary>
    public int BuyCount = 1;

    //将玩家从游戏中去掉
    public void RemoveOtherPlayerFromBattle(long userID)
    {
        // Does nothing when no controller exists for the user. The controller is disabled first,
        // and its blood-state object is destroyed separately from the player object. In
        // TianTiMatch the fighter's status stays in AllFighters after the player is removed; in
        // other modes it is dropped. The spectator manager and the minimap are updated last, after
        // the lists have changed.
        OtherPlayerBattleController other = BattleController.GetOtherPlayerBattleController(userID);
        if (other != null)
        {
            other.enabled = false;
            UnityEngine.GameObject BloodStateGameObject = other.BloodState.gameObject;
            UnityEngine.Object.Destroy(BloodStateGameObject);

            UnityEngine.Object.Destroy(other.gameObject);
            BattleController.OtherPlayerBattleControllerList.Remove(other);

            if (GameSystem.Instance.CurGameLevelInfo.MatchMode != MatchMode.TianTiMatch)
            {
                GameSystem.Instance.CurGameLevelInfo.AllFighters.Remove(other.FighterStatus);
            }
            
            GameSystem.Instance.CurGameLevelInfo.SpectatorManager.OnUserForceExitGame(other);
            GameBattleHubController.MinimapController.OnPlayerChanged();
        }
    }

    //玩家拥有的花里坦克技能数量刷新
    public void OnUserBuySkillCountComplate(int skillID, byte buyUseCount, int buyCount)
    {
        // The skill UI is updated before the analytics events are sent.
        BuyCount = buyCount; //记录购买价格
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankSkillController.OnUserBuySkillCountComplate(skillID, buyUseCount);
        SendBattleBuyDaojvLog(skillID, buyUseCount, buyCount);
    }

    public void SendBattleBuyDaojvLog(int skillID, byte buyUseCount, int buyCount)
    {
        // If no template has this skill ID, no events are sent. Both events report the template's
        // skill_group and a price from GetBuySkillPrice, which re-parses the price string for each
        // event.
        t_tank_skill_templete basetanktemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);
        if (basetanktemplete != null)
        {
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.BuySkillInBattle, new object[] { TalkDataEventOperation.ItemID, basetanktemplete.skill_group.ToString(), 
                                                                                                                                           TalkDataEventOperation.CostDiamondsNum, GetBuySkillPrice(skillID, buyCount),
                                                                                                                                           TalkDataEventOperation.Num, buyCount
                                                                                                                                        });

            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.BuySkillInBattleByType, new object[] { basetanktemplete.skill_group.ToString(),GetBuySkillPrice(skillID, buyCount)});
        }
    }

    /// <summary>
    /// skill_battle_price is read as "count,price" pairs separated by '|'. For example, with
    /// "1,10|2,20|5,40", a buyCount of 2 returns 20, and a buyCount of 3 has no exact pair, so the
    /// lowest price, 10, is returned. A pair with no comma or with non-numeric text makes the parse
    /// throw.
    /// </summary>
    private int GetBuySkillPrice(int skillID, int buyCount)
    {
        List<SkillBuyInfo> skillBuyInfoList = new List<SkillBuyInfo>();
        t_tank_skill_templete basetanktemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);
        if (basetanktemplete != null)
        {
            string[] buyStrs = basetanktemplete.skill_battle_price.Split(new char[] { '|' });
            for (int i = 0; i < buyStrs.Length; i++)
            {
                string[] priceStrs = buyStrs[i].Split(new char[] { ',' });
                SkillBuyInfo skillBuyInfo = new SkillBuyInfo();
                skillBuyInfo.buyCount = int.Parse(priceStrs[0]);
                skillBuyInfo.buyPrice = int.Parse(priceStrs[1]);
                skillBuyInfoList.Add(skillBuyInfo);
            }
        }

        var curSkillBuyInfo = skillBuyInfoList.Find(p => p.buyCount == buyCount);
        if (curSkillBuyInfo != null)
        {
            return curSkillBuyInfo.buyPrice;
        }
        else
        {
            // The fallback sorts the pairs by buyPrice using this comparison and takes the first,
            // so it depends on the list holding at least one pair.
            return skillBuyInfoList.OrderByCustom((x, y) => x.buyPrice.CompareTo(y.buyPrice)).First().buyPrice;
        }

    }

    public Camera GetBattleSceneCam()
    {
        Camera cam = null;
        // Returns null when there is no current player controller. It reads through
        // GameSystem.Instance.CurGameLevelInfo, so that level's BattleController must be set.
        CurrentPlayerBattleController currentPlayerBattleController = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController;

        if (currentPlayerBattleController)
        {
            cam = currentPlayerBattleController.GetCurrentBattleCam();
        }

        return cam;
    }
}


/// <summary>
/// Concrete level-info type with no members of its own; all of its state and behaviour comes from
/// GameLevelBaseInfo.
/// </summary>
public class GameLevelInfo : GameLevelBaseInfo
{
 
}
