/*
 * Provides lobby match-mode handlers for several PVP modes. Each CreateTeam override first asks
 * the base class whether a team may be created. When allowed, most overrides show the loading
 * overlay and ask the server to create a PVP room for their mode. The ladder mode also builds
 * today's list of open time windows from the activity and time templates in InitData.
 * CheckIsEnableCreateRoom uses that list, together with the display string of the windows, to
 * refuse room creation outside those hours.
 */
using System;
using Net.Model;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;


public class UIPVPGetFlagMatchMode : MatchModeBase
{
    public UIPVPGetFlagMatchMode()
    {

    }
    public override void CreateTeam(out bool isEnable)
    {
        base.CreateTeam(out isEnable);
        if (isEnable)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.GetFlagMatch, PlayModeType.PVPPlayMode,PVEDifficultyLevel.None);
        }
    }
}

public class UIPVPZaoYuMatchMode : MatchModeBase
{
    public UIPVPZaoYuMatchMode()
    {

    }
    public override void CreateTeam(out bool isEnable)
    {
        base.CreateTeam(out isEnable);
        if (isEnable)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
            GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.ZaoYuMatch, PlayModeType.PVPPlayMode,PVEDifficultyLevel.None);
        }
    }
}



 public class UIShanDianMatchMode : MatchModeBase
{
    public UIShanDianMatchMode()
    {

    }
    public override void CreateTeam(out bool isEnableCreate)
    {
        base.CreateTeam(out isEnableCreate);
        if (isEnableCreate)
        {
        }
    }
}

public class UITianTiMatchMode : MatchModeBase
{
    public UITianTiMatchMode()
    {

    }

    /// <summary>
    /// Holds one "HH:mm-HH:mm" line per ladder window, separated by newlines, for the not-open
    /// dialog.
    /// </summary>
    StringBuilder tiantiOpenTimeSb = new StringBuilder();
    /// <summary>
    /// Holds today's ladder windows, filled by InitData and re-dated in CheckIsEnableCreateRoom.
    /// </summary>
    List<TianTiActity> tiantiActityList = new List<TianTiActity>();
    public override void InitUI()
    {
        base.InitUI();
    }

    public override void InitData()
    {
        base.InitData();
        CheckIsUnLockForCurMatchMode((isUnLock) =>
       {
           if (isUnLock)
           {
               // Takes the activity templates in the TiTan group, ordered by activity_index.
               // Templates whose time id matches no time template are skipped.
               List<t_activity_templete> activityTemplete = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Where(p => p.activity_group == (int)ActivityType.TiTan).OrderByCustom((x, y) => x.activity_index.CompareTo(y.activity_index)).ToList();
               if (activityTemplete != null)
               {
                   TianTiActity tiantiActity = null;
                   var tody = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                   for (int i = 0; i < activityTemplete.Count; i++)
                   {
                       t_time_templete timetemplete = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find(p => p.id == activityTemplete[i].activity_time);
                       if (timetemplete != null)
                       {
                           tiantiActity = new TianTiActity();
                           // Each window is built on the server's current date, using the
                           // template's start and end hour and minute, with seconds set to zero.
                           tiantiActity.BegionTime = new DateTime(tody.Year, tody.Month, tody.Day, (int)timetemplete.from_hour, (int)timetemplete.from_minuter, 0);
                           tiantiActity.EndTime = new DateTime(tody.Year, tody.Month, tody.Day, (int)timetemplete.to_hour, (int)timetemplete.to_minuter, 0);
                           tiantiActityList.Add(tiantiActity);
                           tiantiOpenTimeSb.Append(tiantiActity.BegionTime.ToString("HH:mm"));
                           tiantiOpenTimeSb.Append("-");
                           tiantiOpenTimeSb.Append(tiantiActity.EndTime.ToString("HH:mm"));
                           if (i < (activityTemplete.Count - 1))
                           {
                               tiantiOpenTimeSb.Append("\n");
                           }
                       }
                   }
               }
           }
           else
           {

           }
       });
    }
    public override void CreateTeam(out bool isEnableCreate)
    {
        base.CreateTeam(out isEnableCreate);
        if (isEnableCreate)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
			GameSystem.Instance.NetworkProxy.CreateRoom(MatchMode.TianTiMatch, PlayModeType.PVPPlayMode,PVEDifficultyLevel.None);
        }
    }

	/// <summary>
	/// Before testing, each window is moved onto the current server date, so a list built on an
	/// earlier day still compares correctly. The bounds are inclusive: with a 20:00–22:00 window,
	/// 21:30 counts as open and stops the loop. When no window matches, the dialog lists the open
	/// times and the callback receives false. An empty list leaves the flag true and shows nothing.
	/// </summary>
	public override void CheckIsEnableCreateRoom (System.Action<bool> checkComplete)
	{
        base.CheckIsEnableCreateRoom(checkComplete);
        bool notInActivityTime = true;
        DateTime tody = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        for (int i = 0; i < tiantiActityList.Count; i++)
        {
            tiantiActityList[i].BegionTime = new DateTime(tody.Year, tody.Month, tody.Day, tiantiActityList[i].BegionTime.Hour, tiantiActityList[i].BegionTime.Minute, 0);
            tiantiActityList[i].EndTime = new DateTime(tody.Year, tody.Month, tody.Day, tiantiActityList[i].EndTime.Hour, tiantiActityList[i].EndTime.Minute, 0);
            if (GameSystem.Instance.SyncTimeManager.ServerTimeNow >= tiantiActityList[i].BegionTime &&
                GameSystem.Instance.SyncTimeManager.ServerTimeNow <= tiantiActityList[i].EndTime)
            {
                notInActivityTime = true;
                break;
            }
            else
            {
                notInActivityTime = false;
            }
        }
        if (!notInActivityTime)
        {
            string contentDes = string.Format(Extensions.Translate("LadderTimeTips"), tiantiOpenTimeSb.ToString());
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(contentDes, Extensions.Translate("LadderNotOpen"), DialogButtons.OK, null, true);
            checkComplete(notInActivityTime);
        }
	}
}

/// <summary>
/// Holds one ladder opening window. Only the hour and minute of each time are relied on, since the
/// date is reset to the current day before use.
/// </summary>
public class TianTiActity
{
    public TianTiActity() { }
    public DateTime BegionTime { get; set; }
    public DateTime EndTime { get; set; }
}
