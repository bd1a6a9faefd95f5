using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A guard against double taps. Objects carrying a filter of the same Group share one clock: once a
/// tap on one of them gets through, taps on any of them are dropped until the group's minimum
/// interval has passed (for example two purchase buttons, or a row of tabs that each send a
/// request). The events of the tap that got through (press, release, click) all pass.
/// The filter works through NGUI's event filter (UICamera.OnNotifyEvent), which it hands to
/// UIEventValidator whenever nothing else holds it; while the newbie guide locks the input with its own filter, the guide's
/// filter decides alone.
/// </summary>
public class UIEventFilterGroup : MonoBehaviour
{
    /// <summary>
    /// Seconds a group stays closed after a tap when no interval is set.
    /// </summary>
    private const float DefaultEventMinIntervalSecconds = 0.5f;

    private static readonly List<UIEventFilterGroup> _activeFilterList = new List<UIEventFilterGroup>();

    /// <summary>
    /// Filters with the same group number share their interval; 0 is the common group.
    /// </summary>
    public int Group;

    private float _eventMinIntervalSecconds = DefaultEventMinIntervalSecconds;

    public float EventMinIntervalSecconds
    {
        get { return _eventMinIntervalSecconds; }
    }

    /// <summary>
    /// Sets how long the group stays closed after a tap on this object.
    /// </summary>
    public void SetEventMinIntervalSecconds(float seconds)
    {
        _eventMinIntervalSecconds = seconds;
    }

    private void OnEnable()
    {
        if (!_activeFilterList.Contains(this))
        {
            _activeFilterList.Add(this);
        }
        takeNotifyEventFilter();
    }

    private void Update()
    {
        // The guide clears NGUI's filter when it lets go of the input; the filter is taken back
        // then.
        takeNotifyEventFilter();
    }

    private void OnDisable()
    {
        _activeFilterList.Remove(this);
    }

    private static void takeNotifyEventFilter()
    {
        if (UICamera.OnNotifyEvent == null)
        {
            UICamera.OnNotifyEvent = UIEventValidator.IsEventAllowed;
        }
    }

    /// <summary>
    /// The active filter on the object, if any.
    /// </summary>
    public static UIEventFilterGroup FindFilter(GameObject target)
    {
        return _activeFilterList.Find(p => p != null && p.gameObject == target);
    }
}
