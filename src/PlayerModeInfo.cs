/*
 * Answers questions about game modes using the static config tables. It covers which modes appear
 * in the list, a mode's match and play type, whether the player's level unlocks it, and whether
 * its timed activity is running now. Only certain PVP match types map to an activity group.
 * CheckModeIsOpen and GetModeOpenTime read that group's activities, sorted by activity_index, and
 * look up each one's daily hour range in the time table, placed on the current server date.
 * IsSelectModeOpen compares the player's battle win count with a game parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

public class PlayerModeInfo
{
    /// <summary>
    /// Backing list for MatchModeList, replaced on every read, so it only holds the result of the
    /// latest read.
    /// </summary>
    private List<t_playmodel_templete> _matchModeList;

    public List<t_playmodel_templete> MatchModeList
    {
        get
        {
            // Rebuilt from the table on each get: keeps rows with isShow == 1 and sorts them
            // ascending by orderByNum, so orderByNum values 3, 1, 2 come out as 1, 2, 3.
            _matchModeList = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Where<t_playmodel_templete>((Func<t_playmodel_templete, bool>)(p => p.isShow == 1)).OrderByCustom((Func<t_playmodel_templete, t_playmodel_templete, int>[])new Func<t_playmodel_templete, t_playmodel_templete, int>[1]
      {
        (Func<t_playmodel_templete, t_playmodel_templete, int>) ((x, y) => x.orderByNum.CompareTo(y.orderByNum))
      }).ToList<t_playmodel_templete>();
            return this._matchModeList;
        }
    }

    public ModeInfo GetModeInfoByID(int targetModeID)
    {
        // Find returns the first row whose id matches; the row's modelType and pvType are cast
        // straight into the MatchMode and PlayModeType enums.
        t_playmodel_templete t = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find((Predicate<t_playmodel_templete>)(p => p.id == targetModeID));
        return new ModeInfo()
        {
            matchMode = (MatchMode)t.modelType,
            playMode = (PlayModeType)t.pvType,
            modeTemp = t
        };
    }

    /// <summary>
    /// Only PVP modes of type TianTi, GetFlag and HunZhan get an activity group; PVE modes, PVP
    /// ZaoYu and any other match type return None, which callers treat as having no time limit.
    /// </summary>
    public AvtivityGroupType GetModeActivityGroupType(ModeInfo modeInfo)
    {
        AvtivityGroupType avtivityGroupType = AvtivityGroupType.None;
        switch (modeInfo.playMode)
        {
            case PlayModeType.PVEPlayMode:
                switch (modeInfo.matchMode)
                {
                }
                break;
            case PlayModeType.PVPPlayMode:
                switch (modeInfo.matchMode)
                {
                    case MatchMode.ZaoYuMatch:
                        break;
                    case MatchMode.TianTiMatch:
                        avtivityGroupType = AvtivityGroupType.TianTiActity;
                        break;
                    case MatchMode.GetFlagMatch:
                        avtivityGroupType = AvtivityGroupType.GetFlagActity;
                        break;
                    case MatchMode.HunZhanMatch:
                        avtivityGroupType = AvtivityGroupType.ShaLuActity;
                        break;
                }
                break;
        }
        return avtivityGroupType;
    }

    public bool CheckModeIsUnlock(t_playmodel_templete modelTemplete)
    {
        // The check is inclusive: level_need 10 with player level 10 counts as unlocked.
        return modelTemplete.level_need <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
    }

    public int GetModeUnlockLevel(t_playmodel_templete modelTemplete)
    {
        return modelTemplete.level_need;
    }

    public bool CheckModeIsOpen(t_playmodel_templete modelTemplete)
    {
        // Starts as open, so a group with no activities, or with no matching time rows, leaves the
        // mode open.
        bool flag = true;
        ModeInfo modeInfoById = this.GetModeInfoByID(modelTemplete.id);
        if (modeInfoById == null)
            return true;
        AvtivityGroupType modeActivityGroupType = this.GetModeActivityGroupType(modeInfoById);
        // Modes with no activity group are open at all times.
        if (modeActivityGroupType == AvtivityGroupType.None)
            return true;
        DateTime serverTimeNow = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        List<t_activity_templete> list = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Where<t_activity_templete>((Func<t_activity_templete, bool>)(p => p.activity_group == (int)modeActivityGroupType)).OrderByCustom((Func<t_activity_templete, t_activity_templete, int>[])new Func<t_activity_templete, t_activity_templete, int>[1]
    {
      (Func<t_activity_templete, t_activity_templete, int>) ((x, y) => x.activity_index.CompareTo(y.activity_index))
    }).ToList<t_activity_templete>();
        if (list != null)
        {
            DateTime now = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            // Each activity with a time row either returns open when now falls inside its window
            // or sets closed and moves on; so the mode is open if any window holds now. Example:
            // windows 12:00-13:00 and 20:00-21:00 at 20:30 give false, then true; at 15:00 they
            // give false.
            for (int i = 0; i < list.Count; ++i)
            {
                t_time_templete tTimeTemplete = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find((Predicate<t_time_templete>)(p => p.id == list[i].activity_time));
                if (tTimeTemplete != null)
                {
                    // Both ends are built on today's server date with zero seconds, and the
                    // comparison is inclusive at both ends, so 13:00:00 still counts inside
                    // 12:00-13:00.
                    DateTime dateTime1 = new DateTime(now.Year, now.Month, now.Day, (int)tTimeTemplete.from_hour, (int)tTimeTemplete.from_minuter, 0);
                    DateTime dateTime2 = new DateTime(now.Year, now.Month, now.Day, (int)tTimeTemplete.to_hour, (int)tTimeTemplete.to_minuter, 0);
                    if (GameSystem.Instance.SyncTimeManager.ServerTimeNow >= dateTime1 && GameSystem.Instance.SyncTimeManager.ServerTimeNow <= dateTime2)
                    {
                        flag = true;
                        break;
                    }
                    flag = false;
                }
            }
        }
        return flag;
    }

    public string GetModeOpenTime(t_playmodel_templete modelTemplete)
    {
        // Stays empty for modes with no activity group, so callers can show nothing.
        string str1 = string.Empty;
        AvtivityGroupType modeActivityGroupType = this.GetModeActivityGroupType(this.GetModeInfoByID(modelTemplete.id));
        if (modeActivityGroupType == AvtivityGroupType.None)
            return str1;
        DateTime serverTimeNow = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        List<t_activity_templete> list = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Where<t_activity_templete>((Func<t_activity_templete, bool>)(p => p.activity_group == (int)modeActivityGroupType)).OrderByCustom((Func<t_activity_templete, t_activity_templete, int>[])new Func<t_activity_templete, t_activity_templete, int>[1]
    {
      (Func<t_activity_templete, t_activity_templete, int>) ((x, y) => x.activity_index.CompareTo(y.activity_index))
    }).ToList<t_activity_templete>();
        if (list != null)
        {
            DateTime now = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            // Every window is appended after this label as " HH:mm-HH:mm", whether or not it is
            // open right now.
            str1 = "开放时间：";
            for (int i = 0; i < list.Count; ++i)
            {
                t_time_templete tTimeTemplete = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find((Predicate<t_time_templete>)(p => p.id == list[i].activity_time));
                if (tTimeTemplete != null)
                {
                    DateTime dateTime1 = new DateTime(now.Year, now.Month, now.Day, (int)tTimeTemplete.from_hour, (int)tTimeTemplete.from_minuter, 0);
                    DateTime dateTime2 = new DateTime(now.Year, now.Month, now.Day, (int)tTimeTemplete.to_hour, (int)tTimeTemplete.to_minuter, 0);
                    string str2 = str1 + " " + dateTime1.ToString("HH:mm") + "-" + dateTime2.ToString("HH:mm");
                    // With more than one activity a newline follows every window, including the
                    // last: two windows give the label, " 12:00-13:00\n 20:00-21:00\n".
                    if (list.Count > 1)
                        str2 = str2 + "\n";
                    str1 = str2;
                }
            }
        }
        return str1;
    }

    public bool IsSelectModeOpen()
    {
        // Opens once WinCount reaches the battle_protect_times parameter; for example, with the
        // parameter at 5, the fifth win opens it.
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.WinCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("battle_protect_times");
    }
}
