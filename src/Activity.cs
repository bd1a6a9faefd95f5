/*
 * Parses three server messages about activities and hands each result to PlayerActivityInfo on
 * GameSystem.Instance.PlayerInfo. ReadData consumes the payload in a fixed field order into fields
 * or lists, and Execut then forwards those values. Execut only forwards what ReadData stored, so
 * it must run after ReadData on the same instance. The reward and state messages call
 * base.ReadData before their own fields, while ScUpdateActivityData reads its two template lists
 * first and calls the base last.
 */
using System.Collections.Generic;
using Net.Model;

/// <summary>
/// 请求领取活动奖励返回
/// </summary>
public class ScReceiveActivityReward : NetMessageCommand
{
    //是否领取成功
    private bool isReceiveSuccess;
    //活动ID
    private int activityTempleteID;

    /// <summary>
    /// The activity ID follows the flag only on success; after a failed claim just the flag is
    /// consumed and activityTempleteID keeps its default 0.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        isReceiveSuccess = ReadBool();
        if (isReceiveSuccess)
        {
            activityTempleteID = this.ReadInt();
        }
    }

    public override bool Execut()
    {
        // Forwards even on failure, so on a fresh instance the handler receives false and 0 for a
        // failed claim.
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnReceiveActivityReward(isReceiveSuccess, activityTempleteID);
        return true;
    }
}

/// <summary>
/// 同步活动状态
/// </summary>
public class ScSyncActivityState : NetMessageCommand
{
    /// <summary>
    /// 活动数量
    /// </summary>
    public int Length;
    /// <summary>
    /// 活动状态信息链表
    /// </summary>
    public List<ActivityStateInfo> ActivityStateInfoList;

    public override void ReadData()
    {
        base.ReadData();

        // A Length above 0 builds the list; 0 or a negative count leaves ActivityStateInfoList
        // null.
        this.Length = ReadInt();

        if (this.Length > 0)
        {
            this.ActivityStateInfoList = new List<ActivityStateInfo>();

            ActivityStateInfo info = null;

            // Each entry is read in this order: template ID, group, state byte, content string,
            // match mode, time template ID, notice template ID.
            for (var i = 0; i < this.Length; i++)
            {
                info = new ActivityStateInfo();
                info.ActivityTempleteID = this.ReadInt();
                info.ActivityGroup = (AvtivityGroupType)this.ReadInt();
                info.State = (ActivityState)ReadByte();//后台移动端是4开始的
                info.ActivityContent = this.ReadString();
                info.ActivityMathchMode = (MatchMode)this.ReadInt();
                info.ActivityTimeTemplateID = this.ReadInt();
                info.ActivityNoticeTemplateID = this.ReadInt();
                this.ActivityStateInfoList.Add(info);
            }
        }
    }
    public override bool Execut()
    {
        // Guards the null list: with Length 0 or below, OnSyncActivityState is never called.
        if (this.Length > 0)
        {
            GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityState(this.ActivityStateInfoList);
        }
        return true;
    }
}
/// <summary>
/// 处理更新活动时间模板
/// </summary>
public class ScUpdateActivityData : NetMessageCommand
{
    List<t_activity_notice_templete> _t_activity_noticeList;

    List<t_time_templete> _t_time_templeteList;

    /// <summary>
    /// Reads both template lists before calling base.ReadData, whereas the two classes above call
    /// it first.
    /// </summary>
    public override void ReadData()
    {
        this._t_time_templeteList = new List<t_time_templete>();
        // A count of 0 or less leaves an empty list that is not null, unlike ScSyncActivityState.
        var timeLength = this.ReadInt();
        for (var i = 0; i < timeLength; i++)
        {
            t_time_templete item = new t_time_templete();
            item.id = this.ReadInt();
            item.time_type = (sbyte)this.ReadByte();
            // From here the fields arrive as ints and are narrowed to sbyte, so they must fit
            // -128..127; in the default unchecked context 200 would become -56.
            item.from_month = (sbyte)this.ReadInt();
            item.from_day = (sbyte)this.ReadInt();
            item.from_hour = (sbyte)this.ReadInt();
            item.from_minuter = (sbyte)this.ReadInt();
            item.to_month = (sbyte)this.ReadInt();
            item.to_day = (sbyte)this.ReadInt();
            item.to_hour = (sbyte)this.ReadInt();
            item.to_minuter = (sbyte)this.ReadInt();
            item.note = this.ReadString();
            this._t_time_templeteList.Add(item);
        }

        this._t_activity_noticeList = new List<t_activity_notice_templete>();
        var noticeLength = this.ReadInt();
        // Each notice carries nine before_min and notice_content pairs, read strictly from 1 to 9.
        for (var i = 0; i < noticeLength; i++)
        {
            t_activity_notice_templete item = new t_activity_notice_templete();
            item.id = this.ReadInt();
            item.before_min_1 = this.ReadInt();
            item.notice_content_1 = this.ReadString();
            item.before_min_2 = this.ReadInt();
            item.notice_content_2 = this.ReadString();
            item.before_min_3 = this.ReadInt();
            item.notice_content_3 = this.ReadString();
            item.before_min_4 = this.ReadInt();
            item.notice_content_4 = this.ReadString();
            item.before_min_5 = this.ReadInt();
            item.notice_content_5 = this.ReadString();
            item.before_min_6 = this.ReadInt();
            item.notice_content_6 = this.ReadString();
            item.before_min_7 = this.ReadInt();
            item.notice_content_7 = this.ReadString();
            item.before_min_8 = this.ReadInt();
            item.notice_content_8 = this.ReadString();
            item.before_min_9 = this.ReadInt();
            item.notice_content_9 = this.ReadString();
            this._t_activity_noticeList.Add(item);
        }
        base.ReadData();
    }
    public override bool Execut()
    {
        // Passes the notice list before the time list, the reverse of the order they were read in.
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnUpdateActivityTimeData(_t_activity_noticeList, _t_time_templeteList);
        return true;
    }
}
