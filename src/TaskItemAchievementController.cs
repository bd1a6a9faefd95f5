/*
 * Fills one achievement row in the task list from the achievement data in the public info field.
 * It looks up the matching achievement template and writes the translated name, description and
 * progress. A claim button is shown only while the reward is waiting to be claimed, and one award
 * icon is built for each reward parsed from the template's reward strings. The caller must assign
 * info before calling Init, because Init caches the child widgets and then runs initData, which
 * reads both. Clicking the claim button starts the loading indicator, logs an analytics event and
 * sends the claim request with the template ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;
using System;

public class TaskItemAchievementController : MonoBehaviour {

    /// <summary>
    /// Achievement data for this row: AchievementTemplateID selects the template, and CurrentValue
    /// and State drive the progress bar and the button. When null, Init still caches the widgets
    /// but leaves every label and the award table as the prefab built them.
    /// </summary>
    public AchievementInfo                  info;
    private UILabel                         _lblTaskName;
    private UILabel                         _lblTaskDercription;
    private UIProgressBar                   _progress;
    private UILabel                         _lblProgress;
    private UITable                         _awardsTable;
    private UIButton                        _btnReceive;
	
	public TaskItemAchievementController()
	{
	}

    /// <summary>
    /// Each widget is found by its hierarchy path, so renaming or moving a child in the prefab
    /// makes Find return null and the chained GetComponent throw. The widgets must be cached before
    /// initData runs, because it writes to all of them.
    /// </summary>
    public void Init()
    {
        _lblTaskName = transform.Find("LabelTaskName").GetComponent<UILabel>();
        _lblTaskDercription = transform.Find("Description/LabelTaskDes").GetComponent<UILabel>();
        _progress = transform.Find("Progresss/ProgressBar").GetComponent<UIProgressBar>();
        // The count label sits under the progress bar rather than the row root, so it is found
        // relative to _progress.
        _lblProgress = _progress.transform.Find("LabelCount").GetComponent<UILabel>();
        _awardsTable = transform.Find("Awards/Table").GetComponent<UITable>();
        _btnReceive = transform.Find("BtnReceive").GetComponent<UIButton>();
        _btnReceive.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        initData();
    }

    /// <summary>
    /// 初始化控件数据
    /// </summary>
    private void initData()
    {
        if(null != info)
        {
            // Template lookup by ID. If no template matches, nothing further is filled in and the
            // row keeps its prefab defaults.
            t_achievement_templete temp = GameSystem.Instance.ResourseManager.BaseData.t_achievement_templete_List.Find(p => p.id == info.AchievementTemplateID);
            if(null != temp)
            {
                // The '##' token in the translated text is replaced with the threshold, so a
                // threshold of 10 turns 'Win ## games' into 'Win 10 games'.
                _lblTaskName.text = temp.achievement_name.Translate().Replace("##", temp.threshold + "");
                _lblTaskDercription.text = temp.description.Translate().Replace("##", temp.threshold + "");
                _lblProgress.text = info.CurrentValue + "/" + temp.threshold;
                // The cast makes this a floating-point division, so 3 against a threshold of 5
                // sets the bar to 0.6 rather than the integer result 0.
                _progress.value = (float)info.CurrentValue / temp.threshold;

                // Unfinished and already received achievements hide the claim button. Only
                // NoReceive shows it, puts it in event filter group 3 and binds the click to
                // receiveItem. EventDelegate.Set replaces any earlier handlers on onClick rather
                // than adding another.
                switch (info.State)
                {
                    case AchievementState.Unfinished:
                    case AchievementState.Receive:
                        transform.Find("BtnReceive").gameObject.SetActive(false);
                        _btnReceive.gameObject.SetActive(false);
                        break;
                    case AchievementState.NoReceive:
                        transform.Find("BtnReceive").gameObject.SetActive(true);
                        _btnReceive.gameObject.SetActive(true);
                        _btnReceive.gameObject.AddComponent<UIEventFilterGroup>().Group = 3;
                        EventDelegate.Set(_btnReceive.onClick, () => receiveItem());
                        break;
                    default:
                        break;
                }

                // Property rewards are added before item rewards, so their icons come first in the
                // table.
                List<AwardsInfo> achievementAwardsList = new List<AwardsInfo>();

                if(!string.IsNullOrEmpty(temp.prop_rewards))
                {
                    List<AwardsInfo> tempAwardsList = GetAwardInfoList(temp.prop_rewards, AwardType.Property);
                    if(null != tempAwardsList)
                    {
                        achievementAwardsList.AddRange(tempAwardsList);
                    }
                }

                if(!string.IsNullOrEmpty(temp.item_rewards))
                {
                    List<AwardsInfo> tempAwardsList = GetAwardInfoList(temp.item_rewards, AwardType.DaoJv);
                    if(null != tempAwardsList)
                    {
                        achievementAwardsList.AddRange(tempAwardsList);
                    }
                }

                // Property rewards get an icon only for diamond, coin, experience and honor, and
                // any other attribute type is skipped. Item rewards use the item template's res_id
                // as the sprite name. In both cases the label shows the reward amount.
                GameObject item = null;
                for (int j = 0; j < achievementAwardsList.Count; j++)
                {
                    switch (achievementAwardsList[j].AwardType)
                    {
                        case AwardType.Property:
                            switch ((PlayerAttributeType)achievementAwardsList[j].TypeID)
                            {
                                case PlayerAttributeType.Diamond:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconDrill";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = achievementAwardsList[j].Number.ToString();
                                    break;
                                case PlayerAttributeType.Coin:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconGold";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = achievementAwardsList[j].Number.ToString();
                                    break;
                                case PlayerAttributeType.Exp:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconExp";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = achievementAwardsList[j].Number.ToString();
                                    break;
                                case PlayerAttributeType.Honor:
                                    item = CreateTableItemPrefab(_awardsTable);
                                    item.GetComponent<UISprite>().spriteName = "IconRongyu";
                                    item.transform.Find("LabelMoney").GetComponent<UILabel>().text = achievementAwardsList[j].Number.ToString();
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case AwardType.DaoJv:
                            t_item_templete itemTemp = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == achievementAwardsList[j].TypeID);
                            item = CreateTableItemPrefab(_awardsTable);
                            item.GetComponent<UISprite>().spriteName = itemTemp.res_id;
                            item.transform.Find("LabelMoney").GetComponent<UILabel>().text = achievementAwardsList[j].Number.ToString();
                            break;
                        default:
                            break;
                    }
                }
                // Repositioning after all icons are created lets the table lay them out in one
                // pass.
                _awardsTable.BeginReposition();
            }
        }
    }

    /// <summary>
    /// The loading indicator starts before the claim request is sent. The analytics event is logged
    /// at click time, before any server reply, with IsSucceed set to True.
    /// </summary>
    private void receiveItem ()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);

        //增加Talking_Data数据统计埋点
        SendTalkingDataLog();


        GameSystem.Instance.NetworkProxy.CsReceiveAchievementReward(info.AchievementTemplateID);
    }

    /// <summary>
    /// 发送收集奖励的统计日志
    /// </summary>
    private void SendTalkingDataLog()
    {
        // Integer division buckets the template ID by tens. 7 / 10 gives 0 and logs
        // AchievementTask_One, 15 / 10 gives 1 and logs AchievementTask_Two, and IDs of 20 or more
        // log nothing.
        switch (info.AchievementTemplateID / 10)
        {
            case 0://0 - 9：1#任务                               
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(
                    TalkingDataEvent.AchievementTask_One,
                    TalkDataEventOperation.DaliyTaskID, info.AchievementTemplateID.ToString(),
                    TalkDataEventOperation.IsSucceed, "True"
                    );

                break;
            case 1://10 - 19：2#任务
                GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(
                    TalkingDataEvent.AchievementTask_Two,
                    TalkDataEventOperation.DaliyTaskID, info.AchievementTemplateID.ToString(),
                    TalkDataEventOperation.IsSucceed, "True"
                    );
                break;
            default:
                break;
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
        // transform and clones it. The clone is parented to the table passed in, and its local
        // scale is reset to one so it takes on the table's scale.
        UnityEngine.Object obj = _awardsTable.transform.GetGameParam("DailyTaskAwardsItem");
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;

        go.transform.parent = _taskAwardTable.transform;
        go.transform.localPosition = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        return go;
    }

    /// <summary>
    /// 通过字符串构建奖励信息列表
    /// </summary>
    /// <param name="rewardsStr"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private List<AwardsInfo> GetAwardInfoList(string rewardsStr, AwardType type)
    {
        // Parses pipe-separated 'id,amount' pairs. For example, '5,100|6,20' gives two entries,
        // TypeID 5 with Number 100 and TypeID 6 with Number 20, all tagged with the given type. A
        // null or empty string returns null instead of an empty list, which initData checks for. A
        // pair without a comma throws IndexOutOfRangeException, and a non-numeric part throws
        // FormatException from Convert.ToInt32.
        List<AwardsInfo> awardList = new List<AwardsInfo>();
        if(string.IsNullOrEmpty(rewardsStr))
        {
            return null;
        }
        string[] awardsStr = rewardsStr.Split('|');
        if(null != awardsStr)
        {
            for (int i = 0; i < awardsStr.Length; i++)
            {
                string[] awardStr = awardsStr[i].Split(',');
                if(null != awardStr)
                {
                    AwardsInfo info = new AwardsInfo()
                    {
                        AwardType = type,
                        Number = Convert.ToInt32(awardStr[1]),
                        TypeID = Convert.ToInt32(awardStr[0]),
                    };
                    awardList.Add(info);
                }
            }
        }
        return awardList;
    }
}
