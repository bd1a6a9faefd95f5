using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decides whether a UI event may pass, for objects carrying a UIEventFilterGroup: each group keeps
/// the last tap that got through and closes for the filter's interval after it. Reset forgets
/// the groups, as when the lobby is left for a battle.
/// </summary>
public static class UIEventValidator
{
    /// <summary>
    /// The last tap that got through in a group.
    /// </summary>
    private class GroupEventInfo
    {
        public float EventTime;
        public GameObject Target;
        public UICamera.MouseOrTouch Touch;
        public float TouchPressTime;
    }

    private static readonly Dictionary<int, GroupEventInfo> _groupEventDict = new Dictionary<int, GroupEventInfo>();

    public static void Reset()
    {
        _groupEventDict.Clear();
    }

    /// <summary>
    /// NGUI asks this before each event on an object. Objects without an active filter always
    /// pass; the press, release and click of a tap that got through all pass.
    /// </summary>
    public static bool IsEventAllowed(GameObject target)
    {
        UIEventFilterGroup filter = UIEventFilterGroup.FindFilter(target);
        if (filter == null)
        {
            return true;
        }

        float now = Time.realtimeSinceStartup;
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        GroupEventInfo lastEvent;
        if (_groupEventDict.TryGetValue(filter.Group, out lastEvent))
        {
            bool isSameTap = touch != null
                && lastEvent.Touch == touch
                && lastEvent.TouchPressTime == touch.pressTime
                && lastEvent.Target == target;
            if (isSameTap)
            {
                return true;
            }
            if (now - lastEvent.EventTime < filter.EventMinIntervalSecconds)
            {
                return false;
            }
        }
        else
        {
            lastEvent = new GroupEventInfo();
            _groupEventDict[filter.Group] = lastEvent;
        }

        lastEvent.EventTime = now;
        lastEvent.Target = target;
        lastEvent.Touch = touch;
        lastEvent.TouchPressTime = touch != null ? touch.pressTime : 0f;
        return true;
    }
}
