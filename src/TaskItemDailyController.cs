/*
 * Fills one daily-task row from the DailyTaskInfo in the public info field, using the matching
 * daily quest template for the title, description, progress and award icons. The row has two
 * layouts: a progress panel for ordinary and challenge tasks, and a panel without progress for
 * month-card and VIP tasks. Each panel has its own button, and every button state is applied to
 * both buttons so whichever one is visible behaves the same. A claimable task sends a reward
 * request. An unfinished task with a jump target gets a Goto button that either opens the related
 * window or shows a dialog explaining why its mode cannot be entered. info must be set before
 * Init, which caches widgets and then runs initData.
 */
using UnityEngine;
using System;
using Net.Model;


    /// <summary>
    /// 任务显示控制器
    /// </summary>
    public class TaskItemDailyController : MonoBehaviour
    {
        /// <summary>
        /// Task data for this row: DailyTaskID selects the template, and for VIP tasks CurrentValue
        /// is also matched against the VIP template type. When null, Init only caches widgets and
        /// sets the panel visibility.
        /// </summary>
        public DailyTaskInfo                    info;
        private UILabel                         _lblTaskName;
        private UILabel                         _lblTaskDercription;
        private UIProgressBar                   _progress;
        private UILabel                         _lblProgress;
        private UITable                         _awardsTable;
        private UIButton                        _btnReceive;
        /// <summary>
        /// The progress panel's own button. It mirrors _btnReceive in every state, so both panels
        /// behave alike.
        /// </summary>
        private UIButton                        _btnProgressReceive;
        private UILabel                         _lblTaskOpenTime;
        private UILabel                         _lblProgressTaskOpenTime;
        /// <summary>
        /// Label of _btnReceive. The state handling later in initData writes the same label again
        /// through Find, so text set through this field can be overwritten.
        /// </summary>
        private UILabel                         _lblReceiveButton;
        private Transform                       _transProgress;
        private Transform                       _transNoProgress;
        private Transform                       _transNoProgressBg;

        
        /// <summary>
        /// The prefab has two BtnReceive and two LblTaskNoOpen children, one per panel, found by
        /// path. The progress panel is shown by default, and initData swaps panels for month-card
        /// and VIP tasks. Only _btnReceive gets the click sound.
        /// </summary>
        public void Init()
        {
            _lblTaskName = transform.Find("LabelTaskName").GetComponent<UILabel>();
            _lblTaskDercription = transform.Find("Description/LabelTaskDes").GetComponent<UILabel>();
            _transProgress = this.transform.Find("Progresss");
            _transNoProgress = this.transform.Find("NoProgress");
            _transNoProgressBg = this.transform.Find("NoProgress/BgNoProgress");
            _progress = transform.Find("Progresss/ProgressBar").GetComponent<UIProgressBar>();
            _lblProgress = _progress.transform.Find("LabelCount").GetComponent<UILabel>();
            _awardsTable = transform.Find("Awards/Table").GetComponent<UITable>();
            _btnReceive = transform.Find("NoProgress/BtnReceive").GetComponent<UIButton>();
            _lblTaskOpenTime = transform.Find("Progresss/LblTaskNoOpen").GetComponent<UILabel>();
            _btnProgressReceive = transform.Find("Progresss/BtnReceive").GetComponent<UIButton>();
            _lblProgressTaskOpenTime = transform.Find("NoProgress/LblTaskNoOpen").GetComponent<UILabel>();
            _lblReceiveButton = _btnReceive.transform.Find("Label").GetComponent<UILabel>();

            _transNoProgress.gameObject.SetActive(false);
            _transProgress.gameObject.SetActive(true);

            _btnReceive.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

            initData();
        }

        /// <summary>
        /// 初始化控件数据
        /// </summary>
        private void initData()
        {
            if (null != info)
            {
                // If the task ID matches no template, nothing below runs and the row keeps its
                // prefab text.
                t_daily_quest_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Find(p => p.id == info.DailyTaskID);

                t_vip_templete curTypeDaysTemp = null;
                if(null != temp)
                {
                    // For VIP tasks the VIP template is found by matching its type against
                    // CurrentValue. It is used only in the VIP description branch below.
                    if (temp.task_type == (int)TaskType.VipTask)
                    {
                        curTypeDaysTemp = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == info.CurrentValue);

                    }

                    _lblProgress.text = info.CurrentValue + "/" + temp.threshold;
                    // Floating-point division: a current value of 2 against a threshold of 4 gives
                    // 0.5.
                    _progress.value = (float)info.CurrentValue / temp.threshold;
                    // 默认的是 领取
                    _lblReceiveButton.text = "LingQu".Translate();

                    // Chooses the title and the layout. Month-card and VIP tasks switch to the
                    // panel without a progress bar, while the other types keep the progress panel.
                    // Unlisted task types leave the title as the prefab has it.
                    switch ((TaskType)temp.task_type)
                    {
                        case TaskType.Daily:
                            _lblTaskName.text = "DailyTask".Translate();
                            break;
                        case TaskType.Dekaron:
                            // Non-accumulating challenge tasks use a fixed title. Accumulating
                            // ones put CurrentValue and the threshold into placeholders 0 and 1 of
                            // the translated text.
                            switch ((TaskAccumulationType)temp.accumulation)
                            {
                                case TaskAccumulationType.None:
                                    _lblTaskName.text = "TiaoZhanTask".Translate();
                                    break;
                                case TaskAccumulationType.Accumulation:
                                    _lblTaskName.text = string.Format("TiaoZhanTask1".Translate(), info.CurrentValue, temp.threshold);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case TaskType.MouthCard:
                            _lblTaskName.text = "DiamondMouthCard".Translate();
                            _lblReceiveButton.text = "Goto".Translate();
                            this._transProgress.gameObject.SetActive(false);
                            this._transNoProgress.gameObject.SetActive(true);
                            break;
                        case TaskType.VipTask:
                            _lblTaskName.text = "LightningTaskTitle".Translate();
                            this._transProgress.gameObject.SetActive(false);
                            this._transNoProgress.gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }

                    // A second pass over the task type sets the description, and for VIP tasks it
                    // also creates the reward icon.
                    switch ((TaskType)temp.task_type)
                    {
                        case TaskType.None:
                        case TaskType.Daily:
                        case TaskType.Dekaron:
                            // The '#threshold#' token is replaced with the threshold, so a
                            // threshold of 3 puts '3' in its place.
                            _lblTaskDercription.text = temp.description.Translate().Replace("#threshold#", temp.threshold + "");
                            break;
                        case TaskType.MouthCard:
                            // An unfinished month card shows only the diamond count. Otherwise the
                            // template description is formatted with the diamond count as
                            // placeholder 0 and CurrentValue as placeholder 1.
                            if (info.DailyTaskState == DailyTaskState.Unfinished)
                            {
                                _lblTaskDercription.text = string.Format("ReceivedDiamondDay".Translate(),
                                        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.GetMonthCardDiamondNum()
                                );
                            }
                            else
                            {
                                _lblTaskDercription.text = string.Format(temp.description.Translate(),
                                        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.GetMonthCardDiamondNum(),
                                        info.CurrentValue
                                );
                            }
                            break;
                        case TaskType.VipTask:

	                        // reward_per_day holds 'itemId,amount'. For '8,50', the item template
	                        // with ID 8 supplies the sprite, and 50 appears both in the
	                        // description and on the icon. This icon is created before the
	                        // property reward icons, so it comes first in the table.
	                        string[] awardAry = curTypeDaysTemp.reward_per_day.Split(',');

                            _lblTaskDercription.text = string.Format("LightningTaskDescription".Translate(),info.CurrentValue,awardAry[1]);

                            GameObject goItem3 = CreateTableItemPrefab(_awardsTable);
                            goItem3.GetComponent<UISprite>().spriteName = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == int.Parse(awardAry[0])).res_id;
                            goItem3.transform.Find("LabelMoney").GetComponent<UILabel>().text = awardAry[1];
                            
                            break;
                        
                        
                        
                        default:
                            break;
                    }

                    

                    // Button handling by state, applied to both buttons. Unfinished tasks go to
                    // SetUnFinshedTaskButtonState, received tasks show a disabled AlreadyGet
                    // button, and claimable tasks show get_reward, join event filter group 3 and
                    // call receiveTaskItem on click. EventDelegate.Set replaces earlier click
                    // handlers.
                    switch (info.DailyTaskState)
                    {
                        case DailyTaskState.Unfinished:
                            SetUnFinshedTaskButtonState(temp);
                            break;
                        case DailyTaskState.Receive:
                            _btnReceive.gameObject.SetActive(true);
                            _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "AlreadyGet".Translate();
                            _btnReceive.isEnabled = false;

                            _btnProgressReceive.gameObject.SetActive(true);
                            _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "AlreadyGet".Translate();
                            _btnProgressReceive.isEnabled = false;
                            break;
                        case DailyTaskState.NoReceive:
                            _btnReceive.gameObject.SetActive(true);
                            _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "get_reward".Translate();
                            _btnReceive.gameObject.AddComponent<UIEventFilterGroup>().Group = 3;
                            _btnProgressReceive.gameObject.SetActive(true);
                            _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "get_reward".Translate();
                            _btnProgressReceive.gameObject.AddComponent<UIEventFilterGroup>().Group = 3;
                            EventDelegate.Set(_btnReceive.onClick, () => receiveTaskItem());
                            EventDelegate.Set(_btnProgressReceive.onClick, () => receiveTaskItem());
                            
                            break;
                        default:
                            break;
                    }

                    // prop_rewards holds pipe-separated 'type,amount' pairs. Only the coin,
                    // diamond, experience and honor types get an icon, and others are skipped. The
                    // amount is shown as the raw text after the comma, without being parsed.
                    if (!string.IsNullOrEmpty(temp.prop_rewards))
                    {
                        string[] awards = temp.prop_rewards.Split('|');
                        GameObject item = null;
                        foreach(var award in awards)
                        {
                            var arrStr = award.Split(',');
                            switch ((FighterPropsType)Convert.ToInt32(arrStr[0]))
                            {
                                case FighterPropsType.Coin:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconGold";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = arrStr[1];
                                    break;
                                case FighterPropsType.Diamond:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconDrill";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = arrStr[1];
                                    break;
                                case FighterPropsType.Experience:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconExp";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = arrStr[1];
                                    break;
                                case FighterPropsType.Honor:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconRongyu";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = arrStr[1];
                                    break;                               
                                default:
                                    break;
                            }
                        }
                    }
                    // Lays out every icon created above, including a VIP reward icon, in one pass.
                    _awardsTable.BeginReposition();
                }
            }
        }

        /// <summary>
        /// 领取物品
        /// </summary>
        private void receiveTaskItem ()
        {
            // The loading indicator comes first, then the analytics event is logged as a success
            // before any reply, and then the reward request is sent keyed by DailyTaskID.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            
            //增加Talking_Data数据统计埋点
            SendTalkingDataLog();
                       

            GameSystem.Instance.NetworkProxy.CsDailyTasksReward(info.DailyTaskID);
        }


        /// <summary>
        /// 发送收集奖励的统计日志
        /// </summary>
        private void SendTalkingDataLog()
        {
            // The template is looked up again here so that its task_id can be logged. If the
            // lookup fails, no event is sent.
            t_daily_quest_templete tempTaskItem = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Find(p => p.id == info.DailyTaskID);

            if (null != tempTaskItem)
            {
                // Buckets by DailyTaskID, not task_id. IDs 0 to 9 log DaliyTask_One, IDs 10 to 19
                // log DaliyTask_Two (14 / 10 is 1), and higher IDs log nothing.
                switch (info.DailyTaskID / 10)
                {
                    case 0://0 - 9：1#任务                               
                        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(
                            TalkingDataEvent.DaliyTask_One,
                            TalkDataEventOperation.DaliyTaskID, tempTaskItem.task_id.ToString(),
                            TalkDataEventOperation.IsSucceed, "True"
                            );

                        break;
                    case 1://10 - 19：2#任务
                        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(
                            TalkingDataEvent.DaliyTask_Two,
                            TalkDataEventOperation.DaliyTaskID, tempTaskItem.task_id.ToString(),
                            TalkDataEventOperation.IsSucceed, "True"
                            );
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 创建奖励
        /// </summary>
        /// <param name="_taskAwardTable"></param>
        /// <returns></returns>
        private GameObject CreateTableItemPrefab(UITable _taskAwardTable)
        {
            // Loads the award-item prefab registered under DailyTaskAwardsItem on the table's
            // transform, clones it and parents the clone to the table passed in. Its local scale
            // is reset to one so it takes on the table's scale.
            UnityEngine.Object obj = _awardsTable.transform.GetGameParam("DailyTaskAwardsItem");
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;

            go.transform.parent = _taskAwardTable.transform;
            go.transform.localPosition = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            return go;
        }

        /// <summary>
        /// 未完成任务的按钮状态
        /// </summary>
        private void SetUnFinshedTaskButtonState(t_daily_quest_templete taskTemp)
        {
            // The window mode is fetched before the jump target is checked, so it is requested
            // even for a target of -1. A target of -1 falls to the final else, which hides both
            // buttons.
            ModeInfo curTaskRelateWindowMode = GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.GetWindowModeType(taskTemp.jump_to_window);//主界面窗口跳转的组织者
            if (taskTemp.jump_to_window != -1)
            {
                //如果找不到该有战斗模式的窗口关系的时候，直接跳转不显示时间锁定
                if (
                    curTaskRelateWindowMode.matchMode == MatchMode.None
                    || curTaskRelateWindowMode.playMode == PlayModeType.None
                    || curTaskRelateWindowMode.modeTemp == null
                    )
                {
                    // The mode info is incomplete, so the target window is not tied to a battle
                    // mode. Both buttons read Goto and open the related window directly, with no
                    // lock or time check. Every branch here hides both LblTaskNoOpen labels.
                    _btnReceive.gameObject.SetActive(true);
                    _lblTaskOpenTime.gameObject.SetActive(false);
                    _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                    EventDelegate.Set(_btnReceive.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(taskTemp.jump_to_window));

                    _btnProgressReceive.gameObject.SetActive(true);
                    _lblProgressTaskOpenTime.gameObject.SetActive(false);
                    _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                    EventDelegate.Set(_btnProgressReceive.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(taskTemp.jump_to_window));

                }
                //如果找到关系并且新手保护期开启，是可以跳转的模式那么就判断是否解锁和是否开启时间
                else if (GameSystem.Instance.PlayerInfo.PlayerModeInfo.IsSelectModeOpen())
                {
                    // The checks run in order: the mode must first be unlocked and then open. Each
                    // failure keeps the Goto label but binds a dialog instead of the jump.
                    if (GameSystem.Instance.PlayerInfo.PlayerModeInfo.CheckModeIsUnlock(curTaskRelateWindowMode.modeTemp))
                    {
                        if (GameSystem.Instance.PlayerInfo.PlayerModeInfo.CheckModeIsOpen(curTaskRelateWindowMode.modeTemp))
                        {
                            _btnReceive.gameObject.SetActive(true);
                            _lblTaskOpenTime.gameObject.SetActive(false);
                            _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                            EventDelegate.Set(_btnReceive.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(taskTemp.jump_to_window));

                            _btnProgressReceive.gameObject.SetActive(true);
                            _lblProgressTaskOpenTime.gameObject.SetActive(false);
                            _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                            EventDelegate.Set(_btnProgressReceive.onClick, () => GameSystem.Instance.UIController.LobbyController.MainMenuController.WindowRelationShipController.RelateWindow(taskTemp.jump_to_window));
                        }
                        else
                        {
                            _btnReceive.gameObject.SetActive(true);
                            _lblTaskOpenTime.gameObject.SetActive(false);
                            _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                            // GetModeOpenTime is called inside the handler, so the open-time text
                            // is read at click time.
                            EventDelegate.Set(_btnReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(GameSystem.Instance.PlayerInfo.PlayerModeInfo.GetModeOpenTime(curTaskRelateWindowMode.modeTemp), DialogButtons.OK, null));

                            _btnProgressReceive.gameObject.SetActive(true);
                            _lblProgressTaskOpenTime.gameObject.SetActive(false);
                            _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                            EventDelegate.Set(_btnProgressReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(GameSystem.Instance.PlayerInfo.PlayerModeInfo.GetModeOpenTime(curTaskRelateWindowMode.modeTemp), DialogButtons.OK, null));
                        }
                    }
                    else
                    {
                        _btnReceive.gameObject.SetActive(true);
                        _lblTaskOpenTime.gameObject.SetActive(false);
                        _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                        // Unlike the open-time text, the unlock-level message is formatted once
                        // here and captured by both handlers, so it shows the level read when the
                        // row was built.
                        string text_template = "LblMathModeOpen".Translate();
                        int level_unlock = GameSystem.Instance.PlayerInfo.PlayerModeInfo.GetModeUnlockLevel(curTaskRelateWindowMode.modeTemp);
                        string levelNeed = string.Format(text_template, level_unlock.ToString());
                        EventDelegate.Set(_btnReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(levelNeed, DialogButtons.OK, null));

                        _btnProgressReceive.gameObject.SetActive(true);
                        _lblProgressTaskOpenTime.gameObject.SetActive(false);
                        _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                        EventDelegate.Set(_btnProgressReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(levelNeed, DialogButtons.OK, null));
                    }
                }
                //如果找到关系并且新手保护期关闭，是可以跳转的模式那么不允许跳转
                else
                {
                    _btnReceive.gameObject.SetActive(true);
                    _lblTaskOpenTime.gameObject.SetActive(false);
                    _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                    // When mode selection is not open, both buttons show a dialog with this fixed
                    // message instead of jumping.
                    string tips = "新手保护期间不能加入该模式战斗";
                    EventDelegate.Set(_btnReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK, null));

                    _btnProgressReceive.gameObject.SetActive(true);
                    _lblProgressTaskOpenTime.gameObject.SetActive(false);
                    _btnProgressReceive.transform.Find("Label").GetComponent<UILabel>().text = "Goto".Translate();
                    EventDelegate.Set(_btnProgressReceive.onClick, () => GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK, null));
                }
            }
            else
            {
                // With no jump target, an unfinished task shows neither button.
                _btnReceive.gameObject.SetActive(false);
                _btnProgressReceive.gameObject.SetActive(false);
            }

        }

    }
