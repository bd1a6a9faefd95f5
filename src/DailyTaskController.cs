/*
 * Runs a lobby menu with two tabs, daily tasks and achievements, and rebuilds each tab's rows from
 * the shared player task data in GameSystem. OnInitMenu looks up every child widget by fixed path
 * and binds the buttons, so it has to run before OnNavigatedTo or any rebuild reads these fields.
 * OnNavigatedTo shows the current TabType and registers initDailyTaskData and initAchievementData
 * as PlayerTaskInfo callbacks, so new task data redraws the lists; the close button clears both
 * callbacks. A daily rebuild refreshes the red dots, sorts templates into claimable, unfinished
 * and claimed groups, spawns one row per template, then fills the progress bar and the side reward
 * list through LeftTaskItemController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Net.Model;
using UnityEngine;

/// <summary>
/// 每日任务
/// </summary>
public class DailyTaskController : LobbyMenuBase
{
    public enum DialyRewardType
    {
        /// <summary>
        /// 无奖励
        /// </summary>
        None = 0,

        /// <summary>
        /// 财产
        /// </summary>
        Property = 1,

        /// <summary>
        /// 道具
        /// </summary>
        DaoJv = 2
    }

    /// <summary>
    /// Transform组件
    /// </summary>
    private Transform _myTransform;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton _btnClose;

    /// <summary>
    /// 每日任务按钮
    /// </summary>
    private UIButton _btnDailyTask;

    /// <summary>
    /// 成就按钮
    /// </summary>
    private UIButton _btnAchievement;

    /// <summary>
    /// 每日任务红点显示
    /// </summary>
    private Transform _dailyTaskNewMessage;

    /// <summary>
    /// 成就红点显示
    /// </summary>
    private Transform _achievementNewMessage;

    /// <summary>
    /// 每日任务-列表窗口Grid容器
    /// </summary>
    private UITable _taskItemGrid;

    /// <summary>
    /// 每日任务-成就列表窗口
    /// </summary>
    private UIScrollView _chengJiuScrollView;

    /// <summary>
    /// 每日任务-成就列表窗口的Table组件
    /// </summary>
    private UITable _chengJiuTable;

    /// <summary>
    /// 每日任务统计窗口
    /// </summary>
    private Transform _tfDailyTaskStats;

    /// <summary>
    /// 每日任务ScrollView
    /// </summary>
    private UIScrollView _dailyTaskScrollView;

    /// <summary>
    /// 每日任务完成进度
    /// </summary>
    private UILabel _lblFinishAmount;

    /// <summary>
    /// 每日任务奖励展示Grid
    /// </summary>
    private UIGrid _gridShowReward;

    /// <summary>
    /// 每日任务完成进度条
    /// </summary>
    private UIProgressBar _progressbarFinishSpeed;

    /// <summary>
    /// 每日任务列表Grid
    /// </summary>
    private UIGrid _gridRewardItemList;

    /// <summary>
    /// 任务预设
    /// </summary>
    private UnityEngine.Object _taskItem;

    /// <summary>
    /// 每日任务标签标志
    /// </summary>
    public TaskTabType TabType = TaskTabType.DailyTaskTab;

    /// <summary>
    /// Daily task templates in display order; fillListDailyTaskItemInfo replaces it, and it stays
    /// null until the first fill with a non-null ListDailyTaskInfo.
    /// </summary>
    public List<t_daily_quest_templete> ListDailyTaskItemInfo { get; set; }

    /// <summary>
    /// TabType keeps the last tab chosen through initData, so navigating back reopens that tab; it
    /// starts as the daily tab.
    /// </summary>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        this.initData(TabType);

        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);
        // Neither callback checks TabType, so new data rebuilds its own list even while the other
        // tab is hidden.
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveDailyTaskInfoCallBack = this.initDailyTaskData;
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveAchievementInfoCallBack = initAchievementData;
    }

    public override void OnInitMenu()
    {
        base.OnInitMenu();

        _myTransform = transform;

        // These paths must match the prefab hierarchy; if Find returns null, the GetComponent call
        // on it throws NullReferenceException.
        this._btnClose = this._myTransform.Find("Window/BtnClose").GetComponent<UIButton>();
        this._btnDailyTask = this._myTransform.Find("Window/Tabs/BtnTab1").GetComponent<UIButton>();
        this._btnAchievement = this._myTransform.Find("Window/Tabs/BtnTab2").GetComponent<UIButton>();

        //红点显示
        this._dailyTaskNewMessage = this._btnDailyTask.transform.Find("SpriteNew");
        // The SpriteNew children are the red dots that reachMessage switches on and off.
        this._achievementNewMessage = this._btnAchievement.transform.Find("SpriteNew");

        //每日任务容器
        this._taskItemGrid = this._myTransform.Find("Window/ScrollView/Table").GetComponent<UITable>();
        //每日任务预设
        this._taskItem = _taskItemGrid.GetGameParam("DailyTaskItem");

        //成就容器
        this._chengJiuScrollView = this._myTransform.Find("Window/ScrollViewChengju").GetComponent<UIScrollView>();
        // Achievement rows go under this table, while the scroll view is what gets shown, hidden
        // and reset.
        this._chengJiuTable = this._chengJiuScrollView.transform.Find("Grid").GetComponent<UITable>();

        //每日任务统计
        this._tfDailyTaskStats = this.transform.Find("Window/TaskStats");
        //每日任务-ScrollView
        this._dailyTaskScrollView = this.transform.Find("Window/ScrollView").GetComponent<UIScrollView>();
        //每日任务完成进度
        this._lblFinishAmount = _tfDailyTaskStats.Find("LabelFinishedNum").GetComponent<UILabel>();
        // Children of this grid are addressed by index in dailyGuideAmount, so it needs at least
        // as many children as LeftDailyTaskInfoList has entries.
        this._gridShowReward = _tfDailyTaskStats.Find("AwardInfo").GetComponent<UIGrid>();
        //每日任务完成进度条
        this._progressbarFinishSpeed = _tfDailyTaskStats.Find("ProgressBar").GetComponent<UIProgressBar>();
        //每日任务列表
        this._gridRewardItemList = _tfDailyTaskStats.Find("TaskList/Grid").GetComponent<UIGrid>();

        //绑定事件
        EventDelegate.Set(_btnClose.onClick,delegate
        {
            // The callbacks are cleared before leaving, so later task data does not rebuild this
            // menu while it is closed.
            GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveDailyTaskInfoCallBack = null;
            GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ReceiveAchievementInfoCallBack = null;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        });

        EventDelegate.Set(_btnDailyTask.onClick, delegate 
        {
            // initData rebuilds the list on every click, including a click on the tab that is
            // already open.
            initData(TaskTabType.DailyTaskTab);
        });
        EventDelegate.Set(_btnAchievement.onClick, delegate
        {
            initData(TaskTabType.AchievementTab);
        });

        //添加按钮声音
        _btnDailyTask.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnAchievement.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }

    /// <summary>
    /// 有新的信息
    /// </summary>
    private void reachMessage()
    {
        //每日任务
        var queryDt = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(p => p.DailyTaskState == DailyTaskState.NoReceive);
        // The red dot shows when at least one daily task is completed but not yet claimed
        // (NoReceive).
        if (queryDt != null && queryDt.Count() > 0)
        {
            this._dailyTaskNewMessage.gameObject.SetActive(true);
        }
        else
        {
            this._dailyTaskNewMessage.gameObject.SetActive(false);
        }

        //成就任务
        var queryAc = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListAchievementInfo.Where(p => p.State == AchievementState.NoReceive);
        if (queryAc != null && queryAc.Count() > 0)
        {
            this._achievementNewMessage.gameObject.SetActive(true);
        }
        else
        {
            this._achievementNewMessage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置UI显示
    /// </summary>
    private void setUIByTaskTabType()
    {
        // The daily tab needs both its stats panel and its scroll view, while the achievement tab
        // needs only its scroll view; any other value leaves visibility unchanged.
        switch (this.TabType)
        {
            case TaskTabType.DailyTaskTab:
            {
                this._chengJiuScrollView.gameObject.SetActive(false); 
                this._tfDailyTaskStats.gameObject.SetActive(true);
                this._dailyTaskScrollView.gameObject.SetActive(true);
            }
                break;
            case TaskTabType.AchievementTab:
            {
                this._chengJiuScrollView.gameObject.SetActive(true); 
                this._tfDailyTaskStats.gameObject.SetActive(false);
                this._dailyTaskScrollView.gameObject.SetActive(false);
            }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="type">任务类型</param>
    private void initData(TaskTabType type)
    {
        // TabType is set first because setUIByTaskTabType reads the field, not the argument.
        TabType = type;
        this.setUIByTaskTabType();
        switch (type)
        {
            case TaskTabType.DailyTaskTab:
                {
                    // The Select child marks the active tab, so only one of the two is left on.
                    this._btnAchievement.transform.Find("Select").gameObject.SetActive(false);
                    this._btnDailyTask.transform.Find("Select").gameObject.SetActive(true);
                    this.initDailyTaskData();
                }
                break;
            case TaskTabType.AchievementTab:
                {
                    this._btnDailyTask.transform.Find("Select").gameObject.SetActive(false);
                    this._btnAchievement.transform.Find("Select").gameObject.SetActive(true);
                    this.initAchievementData();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化每日任务数据
    /// </summary>
    private void initDailyTaskData()
    {
        this.reachMessage();
        //数据的排列按照优先级顺序 已完成未领取->未完成->已领取，见fillListDailyTaskItemInfo方法

        //1.获取排序好的列表
        this.fillListDailyTaskItemInfo();

        //2 清空Grid下的节点
        this._taskItemGrid.ClearChilddren();

        //3显示列表
        if (GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo != null)
        {
            for (int i = 0, iMax = this.ListDailyTaskItemInfo.Count; i < iMax; i++)
            {
                //投递第N个任务
                var dailyTaskItem = this.ListDailyTaskItemInfo[i];
                var taskItem = this.createGridItemPrefab(this._taskItem, this._taskItemGrid.transform);
                taskItem.name = "taskItem" + i;


                //初始化投递任务
                var controller = taskItem.AddComponent<TaskItemDailyController>();
                {
                    // Each template was picked because its id appears in ListDailyTaskInfo, so
                    // this Find returns that player's live record for the row.
                    controller.info = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Find(p => p.DailyTaskID == dailyTaskItem.id);
                }
                controller.Init();
            }

            // The scroll view is reset only after the table has placed the new rows, so it works
            // from the new content size.
            this._taskItemGrid.BeginReposition2(delegate 
            {
                this._dailyTaskScrollView.ResetPosition();    
            });
        }

        //引导功能
        this.dailyGuideAmount();
    }

    /// <summary>
    /// 每日引导
    /// </summary>
    private void dailyGuideAmount()
    {
        // Controllers from the previous refresh are removed; Destroy takes effect at the end of
        // the frame, so for the rest of this call a row can still carry the old controller next to
        // the new one.
        foreach (var item in _gridRewardItemList.transform)
        {
            LeftTaskItemController itemController =((Transform)item).GetComponent<LeftTaskItemController>();
            if (itemController != null)
            {
                UnityEngine.Object.Destroy(itemController);
            }
        }

        //获取进度
        var remplete = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Where(p => p.task_id == 3001).OrderByCustom((x, y) => y.seq_index.CompareTo(x.seq_index)).First();
        this._lblFinishAmount.text = string.Format(Extensions.Translate("Daily_FinishAmount"), GameSystem.Instance.PlayerInfo.PlayerTaskInfo.CompleteNumber,remplete.threshold);

        // The 1f makes this float division, e.g. CompleteNumber 3 and threshold 10 give 0.3 rather
        // than the integer result 0.
        this._progressbarFinishSpeed.value = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.CompleteNumber * 1f / remplete.threshold;
       
        // Entry i fills reward slot i and side row i; GetChild throws if either grid has fewer
        // children than the list.
        for (int i = 0; i < GameSystem.Instance.PlayerInfo.PlayerTaskInfo.LeftDailyTaskInfoList.Count; i++)
        {
            DailyTaskInfo taskInfo = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.LeftDailyTaskInfoList[i];
            t_daily_quest_templete dateTemplete = GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Find(p => (p.id == taskInfo.DailyTaskID));
            //更换图标
            Transform item = this._gridShowReward.transform.GetChild(i);
            // A non-empty item_rewards makes this an item reward; otherwise the icon and amount
            // come from prop_rewards.
            AwardType dialyRewardType = AwardType.Property;
            if (!string.IsNullOrEmpty(dateTemplete.item_rewards))
            {
                dialyRewardType = AwardType.DaoJv;
            }

            string[] rewardArr = null;
            switch (dialyRewardType)
            {
                case AwardType.Property:
                    {
                        // prop_rewards is read as "type,amount": field 0 is parsed as a
                        // PlayerAttributeType, and a type with no case here keeps the slot's
                        // current sprite.
                        rewardArr = dateTemplete.prop_rewards.Split(',');
                        switch ((PlayerAttributeType)((int.Parse(rewardArr[0]))))
                        {
                            case PlayerAttributeType.Oil:
                                item.GetComponent<UISprite>().spriteName = "IconYouIcon";
                                break;
                            case PlayerAttributeType.Coin:
                                item.GetComponent<UISprite>().spriteName = "IconGoldBig";
                                break;
                            case PlayerAttributeType.Diamond:
                                item.GetComponent<UISprite>().spriteName = "IconDrillBig";
                                break;
                            case PlayerAttributeType.Honor:
                                item.GetComponent<UISprite>().spriteName = "IconRongyuBig";
                                break;
                            case PlayerAttributeType.Exp:
                                item.GetComponent<UISprite>().spriteName = "IconExp";
                                break;
                        }
                    }
                    break;
                case AwardType.DaoJv:
                    {
                        rewardArr = dateTemplete.item_rewards.Split(',');
                        // For item rewards, field 0 is an item id whose res_id is used as the
                        // sprite name; if no item template matches, the sprite is left unchanged.
                        t_item_templete itemSample =GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == int.Parse(rewardArr[0]));
                        if (itemSample != null)
                            item.GetComponent<UISprite>().spriteName = itemSample.res_id;
                    }
                    break;
            }
            // Field 1 is shown as it stands, so whichever reward string was split needs at least
            // two comma-separated fields.
            item.Find("LabelNum").GetComponent<UILabel>().text = rewardArr[1];//数量

            item.Find("LabeDes").GetComponent<UILabel>().text = string.Format(Extensions.Translate("Daily_Guide_Title"), dateTemplete.threshold);

            // The row gets its template and live task record before Init, which reads both.
            LeftTaskItemController leftItemController = this._gridRewardItemList.transform.GetChild(i).gameObject.AddComponent<LeftTaskItemController>();
            leftItemController.DateTemplete = dateTemplete;
            leftItemController.TaskInfo = taskInfo;

            leftItemController.Init();
        }
    }

    /// <summary>
    /// 获取有效的符合类型的数据
    /// </summary>
    private void fillListDailyTaskItemInfo()
    {
        // Three groups are appended in turn: claimable (NoReceive), then Unfinished, then claimed
        // (Receive). Within each group, task_type runs descending, then sequence_id ascending.
        // Records with ID -1, states outside these three, and ids with no template are left out.
        // E.g. A Unfinished, B NoReceive, C Receive gives B, A, C.
        if (GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo != null)
        {
            this.ListDailyTaskItemInfo = new List<t_daily_quest_templete>();

            //已完成未领取
            List<int> taskIds = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(p => p.DailyTaskID != -1 && p.DailyTaskState == DailyTaskState.NoReceive).Select(p => p.DailyTaskID).ToList();
            // Templates are drawn from the template list, so the order comes from the sort and not
            // from the order of ListDailyTaskInfo.
            this.ListDailyTaskItemInfo.AddRange(GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Where(p => taskIds.Contains(p.id)).OrderByCustom(
                (x, y) => y.task_type.CompareTo(x.task_type), 
                (x, y) => x.sequence_id.CompareTo(y.sequence_id)).ToList());

            //未完成
            taskIds = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(p => p.DailyTaskState == DailyTaskState.Unfinished && p.DailyTaskID != -1).Select(p => p.DailyTaskID).ToList();
            this.ListDailyTaskItemInfo.AddRange(GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Where(p => taskIds.Contains(p.id)).OrderByCustom(
            (x, y) => y.task_type.CompareTo(x.task_type),
            (x, y) => x.sequence_id.CompareTo(y.sequence_id)).ToList());

            //已领取
            taskIds = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(p => p.DailyTaskState == DailyTaskState.Receive && p.DailyTaskID != -1).Select(p => p.DailyTaskID).ToList();
            this.ListDailyTaskItemInfo.AddRange(GameSystem.Instance.ResourseManager.BaseData.t_daily_quest_templete_List.Where(p => taskIds.Contains(p.id)).OrderByCustom(
            (x, y) => y.task_type.CompareTo(x.task_type),
            (x, y) => x.sequence_id.CompareTo(y.sequence_id)).ToList());
        }

    }

    /// <summary>
    /// 获取信息
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    private String getMessageStr(int taskId)
    {
        // Builds a reward sentence from prop_rewards, read here as "|"-separated "type,amount"
        // entries, e.g. two matched entries give the Get text, then name and amount for each, with
        // commas between them.
        StringBuilder builder = new StringBuilder();

        // This needs ListDailyTaskItemInfo to be filled and to contain taskId; a missing template
        // leaves dateTemplete null and the Split throws.
        t_daily_quest_templete dateTemplete = this.ListDailyTaskItemInfo.Find(p => p.id == taskId);
        string[] propRewardArr = dateTemplete.prop_rewards.Split('|');

        builder.Append(Extensions.Translate("Get"));
        foreach (string item in propRewardArr)
        {
            String[] propInfoArr = item.Split(',');
            // The cast through byte keeps only the low 8 bits of the parsed number before it is
            // read as FighterPropsType.
            FighterPropsType propType = (FighterPropsType)(byte)Convert.ToInt32(propInfoArr[0]);
            switch (propType)
            {
                case FighterPropsType.Coin:
                    builder.Append(Extensions.Translate("Coin") + propInfoArr[1] + ",");
                    break;
                case FighterPropsType.Diamond:
                    builder.Append(Extensions.Translate("Diamond") + propInfoArr[1] + ",");
                    break;
                case FighterPropsType.Experience:
                    builder.Append(Extensions.Translate("Experience") + propInfoArr[1] + ",");
                    break;
                case FighterPropsType.Honor:
                    builder.Append(Extensions.Translate("Honour") + propInfoArr[1] + ",");
                    break;
                // Types with no case add nothing, so a string with no matching entries ends with
                // just the Get text.
                default:
                    break;
            }
        }

        // This drops the trailing comma; if no entry matched, it removes the last character of the
        // Get text instead.
        return builder.ToString().Remove(builder.ToString().Length-1);
    }

    /// <summary>
    /// 初始化成就数据
    /// </summary>
    private void initAchievementData()
    {
        this.reachMessage();
        //清空Table容器中的元素
        this._chengJiuTable.ClearChilddren();

        //1.排序
        GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListAchievementInfo.SortByCustom((x, y) => Convert.ToInt32(y.State).CompareTo(Convert.ToInt32(x.State)), (x, y) => x.SequenceId.CompareTo(y.SequenceId));

        //2.创建
        int count = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListAchievementInfo.Count;
        // Unlike the daily prefab, this one is fetched again on every rebuild.
        var prefab = this._chengJiuTable.GetGameParam("DailyTaskChengjiuItem");
        for (int i = 0; i < count; i++)
        {
            AchievementInfo info = GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListAchievementInfo[i];
            GameObject taskItem = this.createGridItemPrefab(prefab, _chengJiuTable.transform);
            taskItem.name = "taskItem" + i;

            //初始化投递成就
            TaskItemAchievementController controller = taskItem.AddComponent<TaskItemAchievementController>();
            controller.info = info;
            controller.Init();
        }

        this._chengJiuTable.BeginReposition2(delegate
        {
            // This runs after the table finishes placing rows, so the reset uses the new layout.
            this._chengJiuScrollView.BeginResetUIScrollViewPosition();  
        });
    }

    /// <summary>
    /// 创建每日任务预设
    /// </summary>
    /// <returns></returns>
    public GameObject CreateGridItemPrefab()
    {
        // Always builds a daily-task row under the daily grid, reading the prefab again rather
        // than using _taskItem, and hides the row's BtnReceive child.
        UnityEngine.Object prefab = this._taskItemGrid.transform.GetGameParam("DailyTaskItem");
        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        obj.transform.parent = this._taskItemGrid.transform;
        obj.transform.localPosition = Vector3.one;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.Find("BtnReceive").gameObject.SetActive(false);

        return obj;
    }
    
    /// <summary>
    /// 创建预设
    /// </summary>
    /// <returns></returns>
    private GameObject createGridItemPrefab(UnityEngine.Object objPrefab, Transform targetParent)
    {
        // The "as" cast gives null when the object is not a GameObject, and the next line would
        // then throw.
        GameObject obj = UnityEngine.Object.Instantiate(objPrefab) as GameObject;

        // Assigning transform.parent keeps the world transform, so the local values are reset
        // afterwards to put the row at the parent's origin with unit scale and no rotation.
        obj.transform.parent = targetParent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;

        return obj;
    }
}
