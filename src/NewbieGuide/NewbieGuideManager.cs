/*
 * Drives the new-player tutorial and its scripted first battle. When ReceiveNewbieGuideCurrentStep
 * reports success, the class stores the progress it was given and rebuilds one guide object per
 * GuideStatus value, sorted by Order. CheckAllIsEnableGuideAndBegin then starts the first guide
 * not yet passed. For the battle, GetUserTeamList fills OtherList with four bot IDs and their tank
 * template IDs and returns the roster, GetUserFightInfoList reads OtherList to build the fighters'
 * start states, and LoadNewbieGuideBattle starts the battle load with the lazily built
 * UserTeamList.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace NewbieGuide
{
    public class NewbieGuideManager
    {
        /// <summary>
        /// One-shot callback: ReceiveNewbieGuideCurrentStep invokes it after a successful status
        /// load and then sets it to null, so it must be assigned again to run again.
        /// </summary>
        public Action BeginGuideOnCreateRoleComplete;
        #region GameData

        /// <summary>
        /// UI辅助
        /// </summary>
        private UIGuideManager _uiGuideManager;
        public UIGuideManager UIGuideManager
        {
            get { return _uiGuideManager; }
            set { _uiGuideManager = value; }
        }

        private NewbieGuideBattleController _newbieGuideBattleController;
        public NewbieGuideBattleController NewbieGuideBattleController
        {
            get { return _newbieGuideBattleController; }
            set { _newbieGuideBattleController = value; }
        }

        private NewbieGuideBattleMapController _newbieGuideBattleMapController;
        public NewbieGuideBattleMapController NewbieGuideBattleMapController
        {
            get { return _newbieGuideBattleMapController; }
            set { _newbieGuideBattleMapController = value; }
        }

        private NewbieGuideLogController _logController;
        public NewbieGuideLogController LogController
        {
            // Created on first read and reused after that; with no setter, the instance stays
            // fixed for the manager's lifetime.
            get
            {
                if (_logController == null)
                    _logController = new NewbieGuideLogController();
                return _logController;
            }
           
        }
        private GuideBaseMar _curGuidingController;
        public GuideBaseMar CurGuidingController
        {
            get { return _curGuidingController; }
            set { _curGuidingController = value; }
        }

        private List<GuideBaseMar> _allGuideList;
        public List<GuideBaseMar> AllGuideList
        {
            // Created empty on first read; InitAllGuideManagerList clears and refills this same
            // list object, so references handed out earlier see the rebuilt contents.
            get
            {
                // Init
                if (_allGuideList == null)
                    _allGuideList = new List<GuideBaseMar>();

                return _allGuideList;
            }
        }

        /// <summary>
        /// 已经激活的指引状态
        /// </summary>
        private int _hasCompletedStatus;
        /// <summary>
        /// Overwritten on success by both ReceiveNewbieGuideCurrentStep and
        /// ReceiveNembieGuideSyncStep; nothing in this class reads it.
        /// </summary>
        public int HasCompletedStatus
        {
            get { return _hasCompletedStatus; }
            set { _hasCompletedStatus = value; }
        }

        private bool _isAllGuidesComplete;
        public bool IsAllGuidesComplete
        {
            // Recomputed on every read: true only when GuidedIndexList is non-null and contains
            // the value 130, otherwise false, so the field only mirrors the last answer.
            get
            {
                if (GuidedIndexList != null && GuidedIndexList.Contains(130))
                {
                    // 全部指引完成
                    _isAllGuidesComplete = true;
                }
                else
                {
                    _isAllGuidesComplete = false;
                }

                return _isAllGuidesComplete;
            }
        }

        private bool _isGuiding;
        public bool IsGuiding
        {
            get { return _isGuiding; }
            set { _isGuiding = value; }
        }

        private int _newbieGuideTankID;
        public int NewbieGuideTankID
        {
            // Reads the game parameter "new_tank_id" on every access rather than caching it, so
            // the tutorial tank follows the current parameter table.
            get
            {
                return GameSystem.Instance.ResourseManager.GetGameParamIntValue("new_tank_id");
            }
        }

        private bool _isOpenBattleTeaching;
        public bool IsOpenBattleTeaching
        {
            get { return _isOpenBattleTeaching; }
            set { _isOpenBattleTeaching = value; }
        }

        private bool _isNewbieGuide;
        public bool IsNewbieGuide
        {
            get { return _isNewbieGuide; }
            set { _isNewbieGuide = value; }
        }

        private bool _isNewbieGuideInLobby;
        public bool IsNewbieGuideInLobby
        {
            get { return _isNewbieGuideInLobby; }
            set { _isNewbieGuideInLobby = value; }
        }

        private bool _isReacordOperator;
        public bool IsReacordOperator
        {
            get { return _isReacordOperator; }
            set { _isReacordOperator = value; }
        }

        /// <summary>
        /// Replaced wholesale by ReceiveNewbieGuideCurrentStep; until then it is null, which
        /// IsAllGuidesComplete treats as not complete.
        /// </summary>
        public List<int> GuidedIndexList { get; set; }

        #endregion

        /**
         * GameProcess
         */
        #region GameProcess

        /// <summary>
        /// 收到当前指引的状态监听器
        /// </summary>
        public void ReceiveNewbieGuideCurrentStep(bool isSuccess, int completeStatus, List<int> tiggerList)
        {
            // On failure nothing changes: the guide list is not rebuilt and
            // BeginGuideOnCreateRoleComplete stays pending for a later successful call.
            if (isSuccess)
            {
                
                GuidedIndexList=tiggerList;
                HasCompletedStatus = completeStatus;

                // The guides are rebuilt before the callback runs, so code run by the callback
                // sees the fresh, sorted guide list.
                InitAllGuideManagerList();
                if (BeginGuideOnCreateRoleComplete!=null)
                {
                    BeginGuideOnCreateRoleComplete.Execute();
                    BeginGuideOnCreateRoleComplete = null;
                }
            }
            else
            {
                Logger.LogError("Reveive newbie guide status failure!");
            }
        }

        /// <summary>
        /// 根据GuideStatus创建全部指引，并按指引顺序排序
        /// </summary>
        private void InitAllGuideManagerList()
        {
            // Creates one guide per enum value, in enum order; the sort by Order below then
            // decides the sequence that CheckAllIsEnableGuideAndBegin walks.
            var values = Enum.GetValues(typeof (GuideStatus));
            // A later login (the game restarted) builds the guides anew, for the new lobby's UI.
            AllGuideList.Clear();
            foreach (GuideStatus item in values)
            {
                AllGuideList.Add(beginInitGuideManagerItem(item));
                
            }
            // Only Order is compared, so how guides with equal Order end up relative to each other
            // depends on SortByCustom.
            AllGuideList.SortByCustom(
                new Func<GuideBaseMar, GuideBaseMar, int>(
                    (x, y) => x.Order.CompareTo(y.Order)));
        }

        /// <summary>
        /// Maps each listed GuideStatus to a new guide instance; a value without a case falls to
        /// default and yields null, which InitAllGuideManagerList still adds to the list.
        /// </summary>
        private GuideBaseMar beginInitGuideManagerItem(GuideStatus gudeStatus)
        {
            GuideBaseMar guide = null;

            switch (gudeStatus)
            {
                case GuideStatus.Guide_EnterNickName:
                    guide = new GuideCreateRoleMar();
                    break;
                case GuideStatus.Guide_BattleTeaching:
                    guide = new GuideBattleTeaching();
                    break;
                case GuideStatus.Guide_TankPart:
                    guide = new GuideTankPart();
                    break;
                case GuideStatus.Guide_Skill:
                    guide = new GuideSkill();
                    break;
                case GuideStatus.Guide_Prop:
                    guide = new GuideProp();
                    break;
                case GuideStatus.Guide_ChipBuy:
                    guide = new GuideChipBuy();
                    break;
                case GuideStatus.Guide_ChipSystem:
                    guide = new GuideChipSystem();
                    break;
                case GuideStatus.Guide_MatchMode:
                    guide = new GuideMatchMode();
                    break;
                case GuideStatus.Guide_Team:
                    guide = new GuideTeam();
                    break;
                case GuideStatus.Guide_Tech:
                    guide = new GuideTechnology();
                    break;
                default:
                    break;
            };

            return guide;
        }

        /// <summary>
        /// 开始指引
        /// </summary>
        public void CheckAllIsEnableGuideAndBegin()
        {
            // Nothing starts once GuidedIndexList holds 130, even if some guide's IsPassGuide
            // would report false.
            if (IsAllGuidesComplete)
            {
                return;
            }

            // Starts at most one guide per call: the first one in Order sequence whose IsPassGuide
            // is false becomes CurGuidingController. If the list is still empty because no status
            // has been received, nothing starts and CurGuidingController keeps its old value.
            for (int i = 0; i < AllGuideList.Count; i++)
            {
                GuideBaseMar item = AllGuideList[i];
                if (!item.IsPassGuide())
                {
                    CurGuidingController = item;
                    item.BeginGuide();
                    break;
                }
            }
        }

        /// <summary>
        /// 收到某个指引的同步信息
        /// </summary>
        public void ReceiveNembieGuideSyncStep(bool isSuccess, bool isAward, int completeStatus)
        {
            // Only the completion status changes here; GuidedIndexList and the guide list stay as
            // they were.
            if (isSuccess)
            {
                HasCompletedStatus = completeStatus;
            }
        }

        /// <summary>
        /// 收到指引
        /// </summary>
        public void OnReceiveNewbieTiggerStep(bool isSuccess, ushort step)
        {
            if (isSuccess)
            {
            }
        }

        #endregion

        #region Battle
        private List<UserFighterInfo> _userFightInfoList;
        public List<UserFighterInfo> UserFightInfoList
        {
            get
            {
                // GetUserFightInfoList reads OtherList, so UserTeamList or GetUserTeamList must
                // have run first; otherwise the bot lookups throw KeyNotFoundException.
                if (_userFightInfoList == null)
                {
                    _userFightInfoList = GetUserFightInfoList();
                }
                return _userFightInfoList;
            }
            set { _userFightInfoList = value; }
        }

        private List<TeamMatchedUserItem> _userTeamList;
        public List<TeamMatchedUserItem> UserTeamList
        {
            get
            {
                // Built on first read; assigning null through the setter makes the next read call
                // GetUserTeamList again.
                if (_userTeamList == null)
                {
                    _userTeamList = GetUserTeamList();
                }
                return _userTeamList;
            }
            set { _userTeamList = value; }
        }
        /// <summary>
        /// Negative IDs for the four scripted bots; they serve both as UserID in the battle rosters
        /// and as keys into OtherList.
        /// </summary>
        public long OneOtherID = -223;
        public long TwoOtherID = -224;
        public long ThreeOtherID = -225;
        public long FourOtherID = -226;

        /// <summary>
        /// Maps each bot ID to its tank template ID; GetUserTeamList fills it and
        /// GetUserFightInfoList reads it.
        /// </summary>
        public Dictionary<long,int> OtherList = new Dictionary<long,int>();
        #endregion

        public string[] AwardInfo
        {
            get
            {
                // Read once from the "userguide_reward" game parameter and split on '|', so
                // "a|b|c" gives three entries; assigning null through the setter forces a fresh
                // read.
                if (_awardInfo==null)
                {
                    string content = GameSystem.Instance.ResourseManager.GetGameParamStringValue("userguide_reward");
                    _awardInfo = content.Split('|');
                }  
                return _awardInfo;
            }
            set { _awardInfo = value; }
        }

        private string[] _awardInfo;

        /// <summary>
        /// 获取不同Tank在新手教学期间的主动技能加载
        /// </summary>
        private List<MatchedUserSkillInfo> GetTankZhuDongSkillIDByTankID(List<MatchedUserSkillInfo> userSkillInfo,int tankid)
        {
            // If no tank template matches tankid, the list comes back unchanged.
            var tank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankid);
            if (tank != null)
            {

                // Both added skills get CanUsedCount 3. The list passed in is appended to and
                // returned, not copied.
                userSkillInfo.Add(new MatchedUserSkillInfo()
                {
                    CanUsedCount = 3,
                    SkillID = tank.tank_common_skill
                });
              
                // Only the first comma-separated group is used: "12,15" selects group 12, and
                // within that group the level-1 skill whose zhudong_beidong is 1.
                string[] skillGroup = tank.skill_group_id.Split(',');

                userSkillInfo.Add(new MatchedUserSkillInfo()
                              {
                                  CanUsedCount = 3,
                                  SkillID = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(
                                      p => p.skill_group == Convert.ToInt32(skillGroup[0]) && p.skill_level == 1 && p.zhudong_beidong == 1).id
                              });

            }
            return userSkillInfo;
        }

        /// <summary>
        /// 获取device1的用户车的信息
        /// </summary>
        public List<TeamMatchedUserItem> GetUserTeamList()
        {
            // Dictionary.Add throws on a key already present, so this method can run only once
            // while OtherList holds these entries; the UserTeamList cache keeps repeat reads from
            // calling it again. Bots A, C and D share one template ID and bot B uses another.
            OtherList.Add(OneOtherID, 8001);
            OtherList.Add(TwoOtherID, 5001);
            OtherList.Add(ThreeOtherID, 8001);
            OtherList.Add(FourOtherID, 8001);

            // 我方坦克
            List<TeamMatchedUserItem> teamItemList = new List<TeamMatchedUserItem>();

            List<MatchedUserSkillInfo> selfUserSkillInfo =new List<MatchedUserSkillInfo>();

            // Bot B gets its own skill list. Bots A, C and D below all reference
            // enemyForwardskillinfo, one shared list object, so a change to it affects all three.
            selfUserSkillInfo=GetTankZhuDongSkillIDByTankID(selfUserSkillInfo, NewbieGuideTankID);

            List<MatchedUserSkillInfo> enemyForwardskillinfo = new List<MatchedUserSkillInfo>();
            enemyForwardskillinfo = GetTankZhuDongSkillIDByTankID(enemyForwardskillinfo, OtherList[OneOtherID]);

            List<MatchedUserSkillInfo> enemyAlongSkillinfo = new List<MatchedUserSkillInfo>();
            enemyAlongSkillinfo = GetTankZhuDongSkillIDByTankID(enemyAlongSkillinfo, OtherList[TwoOtherID]);

            // 玩家车
            teamItemList.Add(new TeamMatchedUserItem() { UserID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID, UserNickName = 
                "Newbie_Name".Translate(),
                                                       UserLevel = 1, 
                                                       UserTeam = 2, 
                                                       UserPartTotal = 0,
                                                       LoadingState = PlayerLoadingState.Loading,
                                                       PlayerType = PlayerType.Actor,
                                                       TankTemplateID = NewbieGuideTankID,
                                                       MatchedUserSkillInfoList =selfUserSkillInfo
                });

            // 机器人A
            teamItemList.Add(new TeamMatchedUserItem() { UserID = OneOtherID, TankTemplateID = OtherList[OneOtherID], UserNickName = "Newbie_EnemyTank".Translate(), UserLevel = 3, UserPartTotal = 0, UserTeam = 1, LoadingState = PlayerLoadingState.LoadComplate,
                                                         PlayerType = PlayerType.Monster, MatchedUserSkillInfoList = enemyForwardskillinfo
            });

            // 机器人B
            teamItemList.Add(new TeamMatchedUserItem() { UserID =TwoOtherID, TankTemplateID = OtherList[TwoOtherID], UserNickName = "Newbie_EnemyTank".Translate(), UserLevel = 3, UserPartTotal = 0, UserTeam = 1, LoadingState = PlayerLoadingState.LoadComplate,
                                                         PlayerType = PlayerType.Monster, MatchedUserSkillInfoList = enemyAlongSkillinfo
            });

            // 机器人C
            teamItemList.Add(new TeamMatchedUserItem() { UserID = ThreeOtherID, TankTemplateID = OtherList[ThreeOtherID], UserNickName = "Newbie_EnemyTank".Translate(), UserLevel =
                1, UserPartTotal = 0, UserTeam = 1, LoadingState = PlayerLoadingState.LoadComplate,
                                                         PlayerType = PlayerType.Monster, MatchedUserSkillInfoList = enemyForwardskillinfo
            });

            // 机器人D
            teamItemList.Add(new TeamMatchedUserItem() {UserID = FourOtherID,TankTemplateID = OtherList[FourOtherID], UserNickName = "Newbie_EnemyTank".Translate(),
                UserLevel =  1, UserPartTotal = 0, UserTeam = 1, LoadingState = PlayerLoadingState.LoadComplate,
                PlayerType = PlayerType.Monster, MatchedUserSkillInfoList = enemyForwardskillinfo
            });

            // The player is on team 2 as an Actor still Loading, while the bots are team-1
            // Monsters already LoadComplate. Each entry's TankResTemplateID is copied from its
            // template's res_id, so every TankTemplateID used above needs a template row.
            for (int i = 0; i < teamItemList.Count; i++)
            {
                TeamMatchedUserItem item = teamItemList[i];
                var tank =
                    GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(
                        p => p.id == item.TankTemplateID);
                item.TankResTemplateID = tank.res_id;
            }
            

            return teamItemList;
        }

        /// <summary>
        /// 获取在Device1上获取己方坦克的模型信息
        /// </summary>
        public List<UserFighterInfo> GetUserFightInfoList()
        {
            // Builds four fighters: the player, bot A, and the small bots C and D. Bot B gets no
            // entry here, and all four start in Mode1_Stop.
            List<UserFighterInfo> fightInfolist = new List<UserFighterInfo>();

            // The player starts at 500 of 500 HP, bot A at 1000 of 1000, and bots C and D at 100
            // of 1000.
            int playerMaxHp = 500;

            int bigmaxHp = 1000;
            int smallhpMaxHp = 1000;
            int smallcurHP = 100;

            UserFighterInfo item = new UserFighterInfo();
            item.UserID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
            item.TankActionMode = TankActionMode.Mode1_Stop;
            item.TankTemplateID = NewbieGuideTankID;

            item.MoveSpeed = 15f;
            item.PosX = -20f;
            item.PosZ = 100f;
            item.BottomForwardPosX = 0f;
            item.BottomForwardPosZ = 0f;
            item.BottomRotateSpeed = 0f;
            item.TurretForwardPosX = 0f;
            item.TurretForwardPosZ = 0f;
            item.TurretYRotateSpeedTo = 0f;
            item.CurrentHP = playerMaxHp;
            item.UserMaxHP = playerMaxHp;
            // Only the player's attack range is set, taken from its template's p_distance3; the
            // bots get none here.
            item.AttackDistance = Extensions.Find<Net.Model.t_player_tank_templete>(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List, new System.Predicate<Net.Model.t_player_tank_templete>((Net.Model.t_player_tank_templete p) => {
                                                                                                                return p.id == NewbieGuideTankID;
                                                                                                            })).p_distance3;
           
            fightInfolist.Add(item);


            //机器人
            item = new UserFighterInfo() { UserID = OneOtherID,
                                           TankTemplateID = OtherList[OneOtherID],
                                           TankResTemplateID = Extensions.Find<Net.Model.t_player_tank_templete>(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List, new System.Predicate<Net.Model.t_player_tank_templete>((Net.Model.t_player_tank_templete p) => {
                                               return p.id == OtherList[OneOtherID];
                                           })).res_id,  TankActionMode = TankActionMode.Mode1_Stop, CurrentHP = bigmaxHp, UserMaxHP = bigmaxHp,
                                           MoveSpeed = 15f, 
                                           BottomForwardPosX = 48f, 
                                           BottomForwardPosZ = 15f, 
                                           TurretForwardPosX = 48f, 
                                           TurretForwardPosZ = 15f, 
                                           TurretYRotateSpeedTo = 15f, 
                                           BottomRotateSpeed = 15f,
                                           PosX = 48f, 
                                           PosZ = -100f
            };

            // Bot A can move and turn (speeds of 15) from (48, -100). Bots C and D below have zero
            // speeds, and bot D starts at the same (48, -100) spot as bot A.
            fightInfolist.Add(item);

            //小车机器人
            item = new UserFighterInfo()
            {
                UserID = ThreeOtherID,
                TankTemplateID = OtherList[ThreeOtherID],
                TankResTemplateID = Extensions.Find<Net.Model.t_player_tank_templete>(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List, new System.Predicate<Net.Model.t_player_tank_templete>((Net.Model.t_player_tank_templete p) => {
                                               return p.id == OtherList[ThreeOtherID];
                                           })).res_id,
                TankActionMode = TankActionMode.Mode1_Stop,
                CurrentHP = smallcurHP,
                UserMaxHP = smallhpMaxHp,
                MoveSpeed = 0f,
                BottomForwardPosX = 48f,
                BottomForwardPosZ = 0f,
                TurretForwardPosX = 48f,
                TurretForwardPosZ = 0f,
                TurretYRotateSpeedTo = 0f,
                BottomRotateSpeed = 0f,
                PosX = 50f,
                PosZ = -60f
            };


            fightInfolist.Add(item);

            //小车机器人2
            item = new UserFighterInfo()
            {
                UserID = FourOtherID,
                TankTemplateID = OtherList[FourOtherID],
                TankResTemplateID = Extensions.Find<Net.Model.t_player_tank_templete>(GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List, new System.Predicate<Net.Model.t_player_tank_templete>((Net.Model.t_player_tank_templete p) => {
                                               return p.id == OtherList[FourOtherID];
                                           })).res_id,
                TankActionMode = TankActionMode.Mode1_Stop,
                CurrentHP = smallcurHP,
                UserMaxHP = smallhpMaxHp,
                MoveSpeed = 0f,
                BottomForwardPosX = 48f,
                BottomForwardPosZ = 0f,
                TurretForwardPosX = 48f,
                TurretForwardPosZ = 0f,
                TurretYRotateSpeedTo = 0f,
                BottomRotateSpeed = 0f,
                PosX = 48f,
                PosZ = -100f
            };
            fightInfolist.Add(item);

            return fightInfolist;
        }

        /// <summary>
        /// 加载新手模式
        /// </summary>
        public void LoadNewbieGuideBattle()
        {
            GameSystem.Instance.UserSettingManager.SaveUserTankControlMode(TankControlMode.JiaShiMode);
            // The battle setup runs inside this callback, once the "UIBattleLoading" resource load
            // reports back.
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UIBattleLoading", null,
            (isSuccess, obj) =>
            {
                GameSystem.Instance.PlayerInfo.PlayerChatInfo.MainSmallChatCallBack = null;
                // The team's match mode becomes VirtualNewMatch. The battle deadline is then set
                // ten minutes after the current server time from SyncTimeManager.
                GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = MatchMode.VirtualNewMatch;

                // 设置战斗倒计时 
                GameSystem.Instance.CurGameLevelInfo.TimeTimeUp = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddMinutes(10); // 目前战斗 10分钟的 模糊时间 

                // Takes the first map template whose battle_mode is 100.
                int MapTempId = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.battle_mode == 100).id;

                // Reading UserTeamList here builds the roster and fills OtherList on first use,
                // which UserFightInfoList needs before its first read.
                GameSystem.Instance.GameLoadingManager.BeginLoadGameBattle(MapTempId, 1, UserTeamList, new List<TeamUserItem>(), new List<int>());
             },true);
        }
    }
}
