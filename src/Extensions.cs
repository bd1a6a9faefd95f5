using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's extension methods: translation, null-safe callbacks, array lookups on the data
/// tables, custom sorting, NGUI layout helpers and time conversions.
/// </summary>
public static partial class Extensions
{
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    #region 文字

    /// <summary>
    /// The text of a language key in the current language.
    /// </summary>
    public static string Translate(this string key)
    {
        return GameSystem.Instance.ResourseManager.GetGameWordValue(key);
    }

    #endregion

    #region 回调

    public static void Execute(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Execute<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void Execute<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }

    /// <summary>
    /// Runs body, logging an exception instead of passing it on; onError then gets it.
    /// </summary>
    public static void Try(this object self, Action body, Action<Exception> onError = null)
    {
        try
        {
            body();
        }
        catch (Exception ex)
        {
            Logger.LogError(self + ": " + ex.GetExceptionTraceText());
            onError.Execute(ex);
        }
    }

    public static string GetExceptionTraceText(this Exception ex)
    {
        return StackTraceUtility.ExtractStringFromException(ex);
    }

    #endregion

    #region 数组

    public static T Find<T>(this T[] array, Predicate<T> match)
    {
        return Array.Find(array, match);
    }

    public static T[] FindAll<T>(this T[] array, Predicate<T> match)
    {
        return Array.FindAll(array, match);
    }

    public static bool Exists<T>(this T[] array, Predicate<T> match)
    {
        return Array.Exists(array, match);
    }

    public static int IndexOf<T>(this T[] array, T item)
    {
        return Array.IndexOf(array, item);
    }

    /// <summary>
    /// A new array holding the items of both, first then second.
    /// </summary>
    public static T[] Combine<T>(this T[] first, T[] second)
    {
        T[] result = new T[first.Length + second.Length];
        first.CopyTo(result, 0);
        second.CopyTo(result, first.Length);
        return result;
    }

    public static int CountEx<T>(this IEnumerable<T> source, Func<T, bool> match)
    {
        return source.Count(match);
    }

    #endregion

    #region 排序

    /// <summary>
    /// Sorts the list in place by the comparers in turn (the second breaks ties of the first, ...),
    /// keeping the order of equal items, and returns it.
    /// </summary>
    public static List<T> SortByCustom<T>(this List<T> list, params Func<T, T, int>[] comparers)
    {
        List<T> sorted = list.OrderByCustom(comparers);
        list.Clear();
        list.AddRange(sorted);
        return list;
    }

    /// <summary>
    /// Sorts the array in place like the list form and returns it.
    /// </summary>
    public static T[] SortByCustom<T>(this T[] array, params Func<T, T, int>[] comparers)
    {
        List<T> sorted = array.OrderByCustom(comparers);
        sorted.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// A sorted copy: by the comparers in turn, equal items in their original order.
    /// </summary>
    public static List<T> OrderByCustom<T>(this IEnumerable<T> source, params Func<T, T, int>[] comparers)
    {
        List<T> items = source.ToList();
        List<int> order = Enumerable.Range(0, items.Count).ToList();
        order.Sort((a, b) =>
        {
            foreach (Func<T, T, int> comparer in comparers)
            {
                int result = comparer(items[a], items[b]);
                if (result != 0)
                {
                    return result;
                }
            }
            return a.CompareTo(b);
        });
        return order.Select(i => items[i]).ToList();
    }

    #endregion

    #region NGUI

    /// <summary>
    /// Gives the widget's object the button sound of the game, played on the trigger.
    /// </summary>
    public static void AddTankUIPlaySound(this Component component, TankUIPlaySound.PlayTrigger trigger = TankUIPlaySound.PlayTrigger.OnClick)
    {
        TankUIPlaySound sound = component.gameObject.GetComponent<TankUIPlaySound>();
        if (sound == null)
        {
            sound = component.gameObject.AddComponent<TankUIPlaySound>();
        }
        sound.Trigger = trigger;
    }

    /// <summary>
    /// The object a window keeps for building its items: the GameParamItemInfo on the child of
    /// that name, or on the component's own object when it has no such child.
    /// </summary>
    public static UnityEngine.Object GetGameParam(this Component component, string paramName)
    {
        // The child of that name, else the component's own object; looked up without making a
        // child, so the first child of a grid stays its first item.
        Transform paramTransform = component.transform;
        foreach (Transform child in component.transform)
        {
            if (child.name == paramName)
            {
                paramTransform = child;
                break;
            }
        }
        if (paramTransform == null)
        {
            Logger.LogError("GetGameParam: " + component.name + " has no param " + paramName);
            return null;
        }
        GameParamItemInfo paramItem = paramTransform.GetComponent<GameParamItemInfo>();
        return paramItem != null ? paramItem.Param : null;
    }

    /// <summary>
    /// Removes every item of the grid; they are destroyed at the end of the frame.
    /// </summary>
    public static void ClearChilddren(this UIGrid grid)
    {
        clearChildren(grid.transform);
    }

    public static void ClearChilddren(this UITable table)
    {
        clearChildren(table.transform);
    }

    static void clearChildren(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
        {
            children.Add(child);
        }
        foreach (Transform child in children)
        {
            child.parent = null;
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Lays the grid out at the end of the frame, once items added or removed this frame have
    /// settled, then calls onDone.
    /// </summary>
    public static void BeginReposition(this UIGrid grid, Action onDone = null)
    {
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            if (grid != null)
            {
                grid.Reposition();
            }
            onDone.Execute();
        });
    }

    public static void BeginReposition(this UITable table)
    {
        table.BeginReposition2(null);
    }

    public static void BeginReposition2(this UITable table, Action onDone)
    {
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            if (table != null)
            {
                table.Reposition();
            }
            onDone.Execute();
        });
    }

    public static void BeginResetUIScrollViewPosition(this UIScrollView scrollView)
    {
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        });
    }

    public static void Set(this List<EventDelegate> list, EventDelegate.Callback callback)
    {
        EventDelegate.Set(list, callback);
    }

    public static bool IsActive(this GameObject gameObject)
    {
        return gameObject != null && gameObject.activeInHierarchy;
    }

    #endregion

    #region 时间

    /// <summary>
    /// Server times are milliseconds since 1970-01-01 UTC; the result is local time.
    /// </summary>
    public static DateTime MillisecondsToDateTime(this long milliseconds)
    {
        return UnixEpoch.AddMilliseconds(milliseconds).ToLocalTime();
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static long GetTimestamp(this DateTime time)
    {
        return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    public static long GetTimestampMilliseconds(this DateTime time)
    {
        return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
    }

    #endregion

    #region 其他

    /// <summary>
    /// A byte count for people: B, KB or MB with two decimals.
    /// </summary>
    public static string GetFileSizeString(this float bytes)
    {
        if (bytes >= 1024f * 1024f)
        {
            return (bytes / (1024f * 1024f)).ToString("0.00") + "MB";
        }
        if (bytes >= 1024f)
        {
            return (bytes / 1024f).ToString("0.00") + "KB";
        }
        return bytes.ToString("0") + "B";
    }

    /// <summary>
    /// Angle of the vector from the right (+x) axis, counter-clockwise, 0 to 360 degrees.
    /// </summary>
    public static float GetAngleWithRight(this Vector2 direction)
    {
        float degree = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        return degree < 0 ? degree + 360f : degree;
    }

    /// <summary>
    /// Driving-mode action of a joystick angle: eight 45-degree sectors centred on the directions,
    /// up being forward.
    /// </summary>
    public static TankActionMode GetTankActionMode1(this float degree)
    {
        int sector = (int)(((degree % 360f) + 360f + 22.5f) % 360f / 45f);
        switch (sector)
        {
            case 0:
                return TankActionMode.Mode1_RightRatate;
            case 1:
                return TankActionMode.Mode1_ForwardAndRightRotate;
            case 2:
                return TankActionMode.Mode1_Forward;
            case 3:
                return TankActionMode.Mode1_ForwardAndLeftRotate;
            case 4:
                return TankActionMode.Mode1_LeftRotate;
            case 5:
                return TankActionMode.Mode1_BackAndLeftRotate;
            case 6:
                return TankActionMode.Mode1_Back;
            default:
                return TankActionMode.Mode1_BackAndRightRatate;
        }
    }

    /// <summary>
    /// Operating-mode action: the Mode2 direction of the same sector (Mode1 + 99).
    /// </summary>
    public static TankActionMode GetTankActionMode2(this float degree)
    {
        return (TankActionMode)((byte)degree.GetTankActionMode1() + 99);
    }

    #endregion
}
