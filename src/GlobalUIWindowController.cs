/*
 * Sets up the global UI and runs timed activity reminders that scroll across the top of the
 * screen. On Start, GlobalUIWindowController looks up its camera and attaches the notice, window
 * and loading controllers to fixed child paths, then initializes the marquee manager. That Init
 * registers OnUpdateActivityTimeData as the callback for new activity time data. OnUpdate
 * periodically asks the network layer for fresh data, and each callback rebuilds the task list
 * from the time and notice templates. Once a second, tasks that are due are handed one at a time
 * to the SystemNoticeController that GlobalUIWindowController created.
 */
using System;
using UnityEngine;
using Net.Model;
using System.Collections.Generic;

/// <summary>
/// Owns the global UI camera and the controllers attached under it; other code reaches them through
/// the read-only properties below.
/// </summary>
public class GlobalUIWindowController : MonoBehaviour {

    private SystemNoticeController _systemNoticeController;
    private WindowController _windowController ;
    private UIWaitLoadingController _UIWaitLoadingController;
    private Camera _globalUICamera;

    #region 屬性

    /// <summary>
    /// These properties stay null until Start has run, because the backing fields are assigned only
    /// there.
    /// </summary>
    public SystemNoticeController SystemNoticeController
    {
        get { return _systemNoticeController; }
    }

    public WindowController WindowController
    {
        get { return _windowController; }
    }

    public UIWaitLoadingController UIWaitLoadingController
    {
        get { return _UIWaitLoadingController; }
    }

    public Camera GlobalUICamera
    {
        get { return _globalUICamera; }
    }

    #endregion

    #region 初始化

    /// <summary>
    /// Each child path must exist; Transform.Find returns null for a missing child, and the chained
    /// call then throws, leaving the later controllers unassigned.
    /// </summary>
    private void Start()
    {
        _globalUICamera = transform.Find("Camera").GetComponent<Camera>();
        // AddComponent attaches a new controller at runtime, and Init is called before anything
        // else can queue a notice on it.
        _systemNoticeController = transform.Find("Camera/AnchorTop/SystemNoticeWindowController").gameObject.AddComponent<SystemNoticeController>();
        _systemNoticeController.Init();
        // The marquee manager is initialized right after the notice controller exists, because its
        // tasks are later played through this controller.
        GameSystem.Instance.GameBaseController.SystemActivityMarqueeManager.Init();
        _windowController = transform.Find("Camera/AnchorCenter/Panel/WindowController").gameObject.AddComponent<WindowController>();

        // The loading window lives under the WindowController object, so it is found with the
        // longer path.
        _UIWaitLoadingController = transform.Find("Camera/AnchorCenter/Panel/WindowController/LoadingWindow").gameObject.AddComponent<UIWaitLoadingController>();

        // The loading window is hidden before its Init runs.
        _UIWaitLoadingController.gameObject.SetActive(false);
        _UIWaitLoadingController.Init();
    }

    #endregion
}

/// <summary>
/// 系統活動通知相關的邏輯控制器
/// </summary>
public class SystemActivityMarqueeManager
{
    /// <summary>
    /// Scheduled reminders for the current data; each recompute clears it, and fired tasks stay
    /// here, marked Finished, until then.
    /// </summary>
    private List<ActivityMarqueeSchedueTaskItem> _activityMarqueeSchedueTaskItemList = new List<ActivityMarqueeSchedueTaskItem>();
    /// <summary>
    /// Seconds between passes over the task list; fixed and not read from game parameters.
    /// </summary>
    private int _updateActivityMarqueeTaskIntervalSec = 1;
    /// <summary>
    /// Time.time of the last task pass; starting at 0 lets the first pass run once Time.time
    /// reaches one second.
    /// </summary>
    private float _lastUpdateActivityMarqueeTime;
    /// <summary>
    /// Loaded once from game parameters on first use; neither Init nor Reset clears the cached
    /// value.
    /// </summary>
    private int? _updateActivityTimeDataIntervalSec;
    private int? _clientAutoNoticePriority;
    private float _lastUpdateActivityTimeDataTime;

    /// <summary>
    /// The callback is assigned rather than added, so it replaces any handler already set on
    /// PlayerActivityInfo.
    /// </summary>
    public void Init()
    {
        _activityMarqueeSchedueTaskItemList = new List<ActivityMarqueeSchedueTaskItem>();
        _lastUpdateActivityMarqueeTime = 0;
        _lastUpdateActivityTimeDataTime = 0;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnUpdateActivityTimeDataCallBack = OnUpdateActivityTimeData;

    }

    /// <summary>
    /// Besides the polling period, this is the look-ahead window in createMarqueeTaskItem: only
    /// reminders due within this many seconds are scheduled, and later ones are picked up by a
    /// later refresh.
    /// </summary>
    public int UpdateActivityTimeDataIntervalSec
    {
        get
        {
            if (!_updateActivityTimeDataIntervalSec.HasValue)
            {
                _updateActivityTimeDataIntervalSec= GameSystem.Instance.ResourseManager.GetGameParamIntValue("UpdateActivityTimeDataIntervalSec");
            }
            return _updateActivityTimeDataIntervalSec.Value;
        }
    }

    /// <summary>
    /// Priority given to every reminder that this class generates, which SystemNoticeController
    /// uses when ordering and evicting notices.
    /// </summary>
    public int ClientAutoNoticePriority
    {
        get
        {
            if (!_clientAutoNoticePriority.HasValue)
            {
                _clientAutoNoticePriority = GameSystem.Instance.ResourseManager.GetGameParamIntValue("ClientAutoNoticePriority");
            }
            return _clientAutoNoticePriority.Value;
        }
    }

    /// <summary>
    /// Both timers compare Time.time with the last run. While the state is Login, nothing runs and
    /// the timers do not advance. For example, with an interval of 60 and a last run at 0, the
    /// first call at Time.time 61 after leaving Login sends a data request at once.
    /// </summary>
    public void OnUpdate()
    {
        if (GameSystem.Instance.CurrentGameState != GameState.Login)
        {
            if (Time.time - _lastUpdateActivityTimeDataTime >= UpdateActivityTimeDataIntervalSec)
            {
                // Only sends the request; the task list is rebuilt when the data arrives through
                // OnUpdateActivityTimeData.
                beginUpdateActivityTime();
                _lastUpdateActivityTimeDataTime = Time.time;
            }

            if (Time.time - _lastUpdateActivityMarqueeTime >= _updateActivityMarqueeTaskIntervalSec)
            {
                updateActivityMarqueeTask();
                _lastUpdateActivityMarqueeTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Registered in Init as the PlayerActivityInfo callback; runs whenever new activity time data
    /// is delivered.
    /// </summary>
    public void OnUpdateActivityTimeData()
    {
        calcActivityMarqueeTask();
    }

    /// <summary>
    /// 計算活動跑馬燈任務
    /// </summary>
    private void calcActivityMarqueeTask()
    {
        // Without synced server time, the old task list is kept untouched, since reminder times
        // are computed from server time.
        if (GameSystem.Instance.SyncTimeManager.IsServerTimeSynced)
        {
            // Clearing drops Finished tasks as well, but a reminder already shown is not rebuilt,
            // because createMarqueeTaskItem keeps only times still in the future.
            _activityMarqueeSchedueTaskItemList.Clear();
            List<ActivityStateInfo> activityStateInfoList = GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ActivityStateInfoList;
            for (int i = 0; i < activityStateInfoList.Count; i++)
            {
                ActivityStateInfo activityStateInfo = activityStateInfoList[i];

                // List.Find returns null when no template id matches, and such an activity is
                // skipped by the check below.
                t_time_templete activityTimeTemplate = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find(p => p.id == activityStateInfo.ActivityTimeTemplateID);
                
                t_activity_notice_templete activityNoticeTemplate = GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List.Find(p => p.id == activityStateInfo.ActivityNoticeTemplateID);
                if (activityTimeTemplate != null && activityNoticeTemplate != null)
                {
                    List<ActivityMarqueeSchedueTaskItem> list = createMarqueeTaskItems(activityTimeTemplate, activityNoticeTemplate);
                    _activityMarqueeSchedueTaskItemList.AddRange(list);
                }
            }
        }
    }

    /// <summary>
    /// 取得活動時間內容
    /// </summary>
    /// <param name="activityTimeTemplate"></param>
    /// <param name="activityNoticeTemplate"></param>
    /// <returns></returns>
    private List<ActivityMarqueeSchedueTaskItem> createMarqueeTaskItems(t_time_templete activityTimeTemplate, t_activity_notice_templete activityNoticeTemplate)
    {
        // Computes two anchor times, activityTimeBegin and activityTimeEnd, from the time
        // template, then builds reminders relative to both. Type 1 and unknown types leave both
        // anchors at DateTime.MinValue.
        List<ActivityMarqueeSchedueTaskItem> list = new List<ActivityMarqueeSchedueTaskItem>();
        DateTime now = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        // Drops seconds so that comparisons with template times, which have whole minutes, work.
        // For example, 10:15:42 becomes 10:15:00.
        now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, 0);
        DateTime activityTimeBegin = DateTime.MinValue;
        DateTime activityTimeEnd = DateTime.MinValue;

        switch (activityTimeTemplate.time_type)
        {
            case 1:
                break;
            case 2:
                // Maps DayOfWeek, where Sunday is 0, onto 1–7 with Monday as 1 and Sunday as 7, to
                // match from_day.
                int currentSysDayOfWeek = now.DayOfWeek == 0 ? 7 : (int)now.DayOfWeek;
                // Today's weekday minus the template weekday. For example, Thursday (4) with
                // from_day 2 gives 2, so begin is two days back, on Tuesday, and end is 7 - 4 + 2
                // = 5 days ahead, on next Tuesday, both at the template hour and minute.
                int dayDec = (currentSysDayOfWeek - activityTimeTemplate.from_day);
                if (dayDec > 0)
                {
                    activityTimeBegin = now.AddDays(dayDec * -1);
                    activityTimeBegin = new DateTime(activityTimeBegin.Year, activityTimeBegin.Month, activityTimeBegin.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                    activityTimeEnd = now.AddDays(7 - currentSysDayOfWeek + activityTimeTemplate.from_day);
                    activityTimeEnd = new DateTime(activityTimeEnd.Year, activityTimeEnd.Month, activityTimeEnd.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                }
                else if (dayDec < 0)
                {
                    // End lies -dayDec days ahead. For example, Monday (1) with from_day 3 puts
                    // end two days later, on Wednesday. Begin is moved 7 - from_day + weekday days
                    // from now.
                    activityTimeBegin = now.AddDays(7 - activityTimeTemplate.from_day + currentSysDayOfWeek);
                    activityTimeBegin = new DateTime(activityTimeBegin.Year, activityTimeBegin.Month, activityTimeBegin.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                    activityTimeEnd = now.AddDays(dayDec * -1);
                    activityTimeEnd = new DateTime(activityTimeEnd.Year, activityTimeEnd.Month, activityTimeEnd.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                }
                else if (dayDec == 0)
                {
                    // On the template weekday itself, today's start time decides it. If the start
                    // time is still ahead, begin is a week ago and end is today. Otherwise begin
                    // is today and end is a week later.
                    DateTime currentdayActivityTimeBegin = new DateTime(now.Year, now.Month, now.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0);
                    if (currentdayActivityTimeBegin > now)
                    {
                        activityTimeBegin = now.AddDays(-7);
                        activityTimeBegin = new DateTime(activityTimeBegin.Year, activityTimeBegin.Month, activityTimeBegin.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                        activityTimeEnd = now.AddDays(0);
                        activityTimeEnd = new DateTime(activityTimeEnd.Year, activityTimeEnd.Month, activityTimeEnd.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                    }
                    else
                    {
                        activityTimeBegin = now.AddDays(0);
                        activityTimeBegin = new DateTime(activityTimeBegin.Year, activityTimeBegin.Month, activityTimeBegin.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                        activityTimeEnd = now.AddDays(7);
                        activityTimeEnd = new DateTime(activityTimeEnd.Year, activityTimeEnd.Month, activityTimeEnd.Day, activityTimeTemplate.from_hour, activityTimeTemplate.from_minuter, 0, 0);
                    }
                }
                break;
            case 3:
                // Fixed date parts, where a zero field means "not specified". Specified fields
                // replace the current month, day, hour and minute, and the year is always the
                // current one.
                int nowYear = now.Year;
                int nowMonth = now.Month;
                int nowDay = now.Day;
                int nowHour = now.Hour;
                int nowMiunter = now.Minute;
				
				bool overwriteTemplateTime = false;
				if(activityTimeTemplate.from_month != 0)
				{
				    overwriteTemplateTime = true;
				    nowMonth = activityTimeTemplate.from_month;
				}
				if(activityTimeTemplate.from_day != 0)
				{
				    overwriteTemplateTime = true;
				    nowDay = activityTimeTemplate.from_day;
				}
				else if(overwriteTemplateTime)
				{
				    // A month without a day keeps today's day of the month.
				    nowDay = now.Day;
				}
				if(activityTimeTemplate.from_hour != 0)
				{
				    overwriteTemplateTime = true;
				    nowHour = activityTimeTemplate.from_hour;
				}
				else if(overwriteTemplateTime)
				{
				    nowHour = 0; //不能歸目前時間，因為如果指定日，後面是（日時分）全為空，如果不歸0的話會有bug
				}
				
				if(activityTimeTemplate.from_minuter != 0)
				{
				    overwriteTemplateTime = true;
				    nowMiunter = activityTimeTemplate.from_minuter;
				}
				else if(overwriteTemplateTime)
				{
				    nowMiunter = 0;//不能歸目前時間，因為如果指定日，後面是（日時分）全為空，如果不歸0的話會有bug
				}
				
				
                // If from_day does not exist in the month, for example day 31 in a 30-day month,
                // no reminders are produced for this activity.
                if (nowDay > DateTime.DaysInMonth(nowYear, nowMonth))
                {
                    return list;
                }
                // If no field is set, this is simply now, so the else branch below makes begin and
                // end both equal to now.
                DateTime currentActivityDateTime = new DateTime(nowYear, nowMonth, nowDay, nowHour, nowMiunter, 0);
                // A past occurrence becomes begin, and end steps forward by the highest set field.
                // For example, from_hour 20 at 21:05 gives begin today 20:00 and end tomorrow
                // 20:00.
                if (currentActivityDateTime < now)
                {
                    activityTimeBegin = currentActivityDateTime;
                    activityTimeEnd = currentActivityDateTime;

                    if (activityTimeTemplate.from_month != 0)
                    {
                        activityTimeEnd = activityTimeEnd.AddYears(1);
                    }
                    else if (activityTimeTemplate.from_day != 0)
                    {
                        // DateTime.AddMonths clamps to the last valid day, so the 31st moves to
                        // the 30th in a 30-day month.
                        activityTimeEnd = activityTimeEnd.AddMonths(1);
                    }
                    else if (activityTimeTemplate.from_hour != 0)
                    {
                        activityTimeEnd = activityTimeEnd.AddDays(1);
                    }
                    else if (activityTimeTemplate.from_minuter != 0)
                    {
                        activityTimeEnd = activityTimeEnd.AddHours(1);
                    }
                }
                else
                {
                    // A future occurrence becomes end, and begin steps back by the same unit. For
                    // example, from_hour 20 at 19:00 gives end today 20:00 and begin yesterday
                    // 20:00.
                    activityTimeBegin = currentActivityDateTime;
                    if (activityTimeTemplate.from_month != 0)
                    {
                        activityTimeBegin = activityTimeBegin.AddYears(-1);
                    }
                    else if (activityTimeTemplate.from_day != 0)
                    {
                        activityTimeBegin = activityTimeBegin.AddMonths(-1);
                    }
                    else if (activityTimeTemplate.from_hour != 0)
                    {
                        activityTimeBegin = activityTimeBegin.AddDays(-1);
                    }
                    else if (activityTimeTemplate.from_minuter != 0)
                    {
                        activityTimeBegin = activityTimeBegin.AddHours(-1);
                    }
                    activityTimeEnd = currentActivityDateTime;
                }
                break;
            case 4:
                // Range type: from_* and to_* bound a window, and the current date parts are the
                // starting point for the reminder time.
                int currentYear = now.Year;
                int currentMonth = now.Month;
                int currentDay = now.Day;
                int currentHour = now.Hour;
                int currentMiunter = now.Minute;

                // When set, these become to_month and to_day, the upper bounds of the month and
                // day window.
                int nowMonth4 = now.Month;
                int nowDay4 = now.Day;

                
                bool overwriteTemplateTime4 = false;
                // Start and end of the window in the current year, used below to decide whether
                // now falls inside it.
                DateTime activityDateTimeBegin = buildActivityDateTime(activityTimeTemplate, true, now);
                DateTime activityDateTimeEnd = buildActivityDateTime(activityTimeTemplate, false, now);
                DateTime currentSysDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);

                if (activityTimeTemplate.to_month != 0)
                {
                    nowMonth4 = activityTimeTemplate.to_month;
                }

                if (activityTimeTemplate.to_day != 0)
                {
                    nowDay4 = activityTimeTemplate.to_day;
                }

                // If the current month is inside from_month..to_month, processing continues.
                // Otherwise an absolute gap of more than one month from from_month ends with no
                // items, with no wrap at year end. For example, from 3 to 5 in month 7 gives |3 -
                // 7| = 4, so the list is empty. In month 2 the gap is 1, so processing continues.
                if (activityTimeTemplate.from_month != 0)
                {
                    if (currentMonth <= nowMonth4 && currentMonth >= activityTimeTemplate.from_month)
                    {

                    }
                    else if (Math.Abs(activityTimeTemplate.from_month - currentMonth) > 1)
                    {
                        return list;
                    }
                    overwriteTemplateTime4 = true;
                }


                // Same check for days, except that a day far from from_day ends with no items only
                // when now also lies outside the window built above.
                if (activityTimeTemplate.from_day != 0)
                {
                    if (currentDay <= nowDay4 && currentDay >= activityTimeTemplate.from_day)
                    {

                    }
                    else if (Math.Abs(activityTimeTemplate.from_day - currentDay) > 1)
                    {
                        if (currentSysDateTime < activityDateTimeBegin || currentSysDateTime > activityDateTimeEnd)
                        {
                            return list;
                        }
                    }
                    overwriteTemplateTime4 = true;
                }

                // With a start hour set, any time outside the built window ends with no items. For
                // example, for a window of 20:00–22:00 on today's date, 23:00 returns an empty
                // list.
                if (activityTimeTemplate.from_hour != 0)
                {
                    overwriteTemplateTime4 = true;
                    currentHour = activityTimeTemplate.from_hour;

                    if (currentSysDateTime < activityDateTimeBegin || currentSysDateTime > activityDateTimeEnd)
                    {
                        return list;
                    }
                }
                else if (overwriteTemplateTime4)
                {
                    currentHour = 0;
                }


                if (activityTimeTemplate.from_minuter != 0)
                {
                    overwriteTemplateTime4 = true;
                    currentMiunter = activityTimeTemplate.from_minuter;

                }
                else if (overwriteTemplateTime4)
                {
                    currentMiunter = 0;
                }

                // The candidate time uses today's year, month and day; only the hour and minute
                // come from the template, unlike type 3.
                DateTime currentActivityDateTime4 = new DateTime(currentYear, currentMonth, currentDay, currentHour, currentMiunter, 0);
                // A candidate already past becomes begin. End is pushed forward by a year or a
                // month when the current month or day is past the to_ bound, and then by a day or
                // an hour below.
                if (currentActivityDateTime4 < now)
                {
                    activityTimeBegin = currentActivityDateTime4;
                    activityTimeEnd = currentActivityDateTime4;

                    if (activityTimeTemplate.from_month != 0)
                    {
                        if (currentMonth > nowMonth4)
                        {
                            activityTimeEnd = activityTimeEnd.AddYears(1);
                        }
                    }
                    else if (activityTimeTemplate.from_day != 0)
                    {
                        if (currentDay > nowDay4)
                        {
                            activityTimeEnd = activityTimeEnd.AddMonths(1);
                        }
                    }

                    // The day step is added on top of any year or month step made just above.
                    if (currentHour >= activityTimeTemplate.from_hour)
                    {
                        if (currentDay + 1 <= nowDay4 || currentSysDateTime >= activityDateTimeBegin || currentSysDateTime <= activityDateTimeEnd)
                        {
                            activityTimeEnd = activityTimeEnd.AddDays(1);
                        }
                        else
                        {
                            return list;
                        }
                    }
                    else if (currentMiunter >= activityTimeTemplate.from_minuter)
                    {
                         activityTimeEnd = activityTimeEnd.AddHours(1);
                    }

                }
                else
                {
                    // A future candidate becomes end. Begin steps back a year when the current
                    // month is outside from_month..to_month, or a month when the day is outside
                    // from_day..to_day, then a day or an hour below.
                    activityTimeBegin = currentActivityDateTime4;
                    if (activityTimeTemplate.from_month != 0)
                    {
                        if (currentMonth > activityTimeTemplate.to_month || currentMonth < activityTimeTemplate.from_month)
                        {
                            activityTimeBegin = activityTimeBegin.AddYears(-1);
                        }
                    }
                    else if (activityTimeTemplate.from_day != 0)
                    {
                        if (currentDay > activityTimeTemplate.to_day || currentDay < activityTimeTemplate.from_day)
                        {
                            activityTimeBegin = activityTimeBegin.AddMonths(-1);
                        }
                        
                        
                    }
                    if (activityTimeTemplate.from_hour != 0)
                    {
                        // When from_day is 0, the test is currentDay >= -1, so begin always moves
                        // back one day when an hour is set.
                        if (currentDay >= activityTimeTemplate.from_day - 1)
                            activityTimeBegin = activityTimeBegin.AddDays(-1);
                            
                    }
                    else if (activityTimeTemplate.from_minuter != 0)
                    {
                    activityTimeBegin = activityTimeBegin.AddHours(-1);
                    }
                    activityTimeEnd = currentActivityDateTime4;
  
                }
                break;
            default:
                break;
        }

        // Reminders for both anchors go into one list; an anchor whose offsets all land in the
        // past or too far ahead adds nothing.
        list.AddRange(createMarqueeTaskItems(activityTimeBegin, activityNoticeTemplate));
        list.AddRange(createMarqueeTaskItems(activityTimeEnd, activityNoticeTemplate));
        return list;
    }

    /// <summary>
    /// Builds the window's start (isBegin true) or end date in now's year. An unset month or day
    /// falls back to today's, and the hour and minute come from the template as given, so an unset
    /// hour means 00. The day is clamped to the month length, so to_day 31 in April gives the 30th.
    /// </summary>
    private DateTime buildActivityDateTime(t_time_templete activityTimeTemplate, bool isBegin, DateTime now)
    {
        int currentSysYear = now.Year;
        int currentSysMonth = now.Month;
        int currentSysDay = now.Day;
        int currentSysSecond = now.Second;
        int currentSysMinute = now.Minute;
        if (isBegin)
        {
            currentSysMonth = activityTimeTemplate.from_month != 0 ? activityTimeTemplate.from_month : now.Month;
            currentSysDay = activityTimeTemplate.from_day != 0 ? activityTimeTemplate.from_day : now.Day;
            currentSysSecond = activityTimeTemplate.from_hour;
            currentSysMinute = activityTimeTemplate.from_minuter;
        }
        else
        {
            currentSysMonth = activityTimeTemplate.to_month != 0 ? activityTimeTemplate.to_month : now.Month;
            currentSysDay = activityTimeTemplate.to_day != 0 ? activityTimeTemplate.to_day : now.Day;
            currentSysSecond = activityTimeTemplate.to_hour;
            currentSysMinute = activityTimeTemplate.to_minuter;
        }
        currentSysDay = Math.Min(currentSysDay, DateTime.DaysInMonth(currentSysYear, currentSysMonth));
        DateTime result = new DateTime(currentSysYear, currentSysMonth, currentSysDay, currentSysSecond, currentSysMinute, 0);
        return result;
    }

    /// <summary>
    /// 根據系統活動開始時間，和活動廣播模版，建立實際的活動跑馬燈時間內容
    /// </summary>
    /// <param name="activityStartTime"></param>
    /// <param name="activityNoticeTemplate"></param>
    /// <returns></returns>
    private List<ActivityMarqueeSchedueTaskItem> createMarqueeTaskItems(DateTime activityStartTime, t_activity_notice_templete activityNoticeTemplate)
    {
        // Checks nine slots, each pairing an offset with a text. A slot is kept only when
        // createMarqueeTaskItem returns an item, so the list holds zero to nine entries in slot
        // order.
        List<ActivityMarqueeSchedueTaskItem> list = new List<ActivityMarqueeSchedueTaskItem>();
        ActivityMarqueeSchedueTaskItem item = null;
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_1, activityNoticeTemplate.notice_content_1);
        if (item != null) {  list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_2, activityNoticeTemplate.notice_content_2);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_3, activityNoticeTemplate.notice_content_3);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_4, activityNoticeTemplate.notice_content_4);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_5, activityNoticeTemplate.notice_content_5);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_6, activityNoticeTemplate.notice_content_6);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_7, activityNoticeTemplate.notice_content_7);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_8, activityNoticeTemplate.notice_content_8);
        if (item != null) { list.Add(item); }
        item = createMarqueeTaskItem(activityStartTime, activityNoticeTemplate.before_min_9, activityNoticeTemplate.notice_content_9);
        if (item != null) { list.Add(item); }

        return list;
    }

    /// <summary>
    /// The reminder time is the anchor plus beforeMinites, so a negative value falls before the
    /// anchor. An item is created only when the text is non-empty and the time is in the future but
    /// less than UpdateActivityTimeDataIntervalSec seconds ahead. For example, with an interval of
    /// 60, an anchor of 20:00 and an offset of -5, the time is 19:55. At 19:54:30 the gap is 30 s,
    /// so an item is made; at 19:50 the gap is 300 s, so it is left for a later refresh.
    /// </summary>
    private ActivityMarqueeSchedueTaskItem createMarqueeTaskItem(DateTime activityStartTime, int beforeMinites, string content)
    {
        ActivityMarqueeSchedueTaskItem noticeTimeItem = null;
        DateTime noticeTime = activityStartTime.AddMinutes(beforeMinites);
        if (!string.IsNullOrEmpty(content) && noticeTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
        {
            if ((noticeTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalSeconds < UpdateActivityTimeDataIntervalSec)
            {
                noticeTimeItem = new ActivityMarqueeSchedueTaskItem();
                noticeTimeItem.ActivityMarqueeTaskState = ActivityMarqueeTaskState.Wait;
                noticeTimeItem.MarqueeExecTime = noticeTime;
                SystemNoticeInfo sysMarqueeNoticeInfo = new SystemNoticeInfo();
                sysMarqueeNoticeInfo.NoticeContent = content;
                // receivedTime is set to the scheduled time, and SystemNoticeController orders
                // queued notices by it after priority.
                sysMarqueeNoticeInfo.receivedTime = noticeTime;
                sysMarqueeNoticeInfo.NoticePriority = ClientAutoNoticePriority;
                noticeTimeItem.SystemNoticeInfo = sysMarqueeNoticeInfo;
            }
            
        }
        return noticeTimeItem;
    }

    /// <summary>
    /// Only triggers the network request; results return through the callback registered in Init.
    /// </summary>
    private void beginUpdateActivityTime()
    {
        GameSystem.Instance.NetworkProxy.UpdateActivityMarqueueData();
    }

    /// <summary>
    /// 跑活動跑馬燈任務
    /// </summary>
    private void updateActivityMarqueeTask()
    {
        for (int i = 0; i < _activityMarqueeSchedueTaskItemList.Count; i++)
        {
            ActivityMarqueeSchedueTaskItem sysActivityMarqueeSchedueTaskItem = _activityMarqueeSchedueTaskItemList[i];
            if (sysActivityMarqueeSchedueTaskItem.ActivityMarqueeTaskState == ActivityMarqueeTaskState.Wait &&
                sysActivityMarqueeSchedueTaskItem.MarqueeExecTime <= GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                sysActivityMarqueeSchedueTaskItem.ActivityMarqueeTaskState = ActivityMarqueeTaskState.Finished;

                // Reached through the global UI chain, so GlobalUIWindowController must have run
                // Start before any task fires.
                SystemNoticeController sysSystemNoticeController = GameSystem.Instance.UIController.GlobalUIWindowController.SystemNoticeController;
                List<SystemNoticeInfo> list = new List<SystemNoticeInfo>();
                list.Add(sysActivityMarqueeSchedueTaskItem.SystemNoticeInfo);
                sysSystemNoticeController.PlaySystemNotice(list);
            }
        }
    }

    /// <summary>
    /// 測試用
    /// </summary>
    public void Reset()
    {
        // Unlike Init, this does not register the data callback, and the cached game parameters
        // are kept.
        _activityMarqueeSchedueTaskItemList = new List<ActivityMarqueeSchedueTaskItem>();
        _lastUpdateActivityMarqueeTime = 0;
        _lastUpdateActivityTimeDataTime = 0;
    }
}

/// <summary>
/// One scheduled reminder: when to show it, the notice to show, and a state that goes from Wait to
/// Finished once it is played.
/// </summary>
public class ActivityMarqueeSchedueTaskItem
{
    public DateTime MarqueeExecTime;
    public SystemNoticeInfo SystemNoticeInfo;
    public ActivityMarqueeTaskState ActivityMarqueeTaskState;
}
