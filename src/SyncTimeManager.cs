/*
 * Keeps a local estimate of server time and runs pooled countdown listeners. SetServerTime seeds
 * the clock, and FixedUpdate advances it by Time.fixedDeltaTime on each call. FixedUpdate also
 * polls every active TimeListenerEvent and recycles those whose Execute returns true.
 */
using UnityEngine;
using System;

public class SyncTimeManager
{
    private DateTime _serverTimeNow;
    public DateTime ServerTimeNow
    {
        get { return _serverTimeNow; }
    }

    private bool _isServerTimeSynced;
    public bool IsServerTimeSynced
    {
        get { return _isServerTimeSynced; }
    }

    private ObjectPoolUtility<TimeListenerEvent> mTimeMonitors = new ObjectPoolUtility<TimeListenerEvent>();

    /// <summary>
    /// 增加时间监听器
    /// </summary>
    /// <param name="_callTime">剩余时间（使用时间戳模式：时间点。否则就是剩余秒数）</param>
    /// <param name="_isUseTimeStamp">是否使用时间戳模式, 但仍需要服务器时间被同步。避免读取TimeSpan并且影响性能</param>
    public TimeListenerEvent AddTimeListener(long _callTime, bool _isUseTimeStamp)
    {
        // With a synced clock, an absolute timestamp becomes remaining time: a call time of 1000
        // with a current timestamp of 940 leaves 60. When unsynced, the value is used as given. A
        // listener with no callbacks reports done on its first Execute, so callbacks must be
        // attached before the next FixedUpdate.
        if (_isUseTimeStamp && _isServerTimeSynced)
        {
            _callTime -= ServerTimeNow.GetTimestamp(); //将其时间点转成剩余时间
        }
        TimeListenerEvent mMonitor = mTimeMonitors.Spawn();
        mMonitor.Init(_callTime);
        return mMonitor;
    }

    public void RemoveTimeListener(TimeListenerEvent _listenerEvent)
    {
        for (int i = 0; i < mTimeMonitors.usingObjects.Count; i++)
        {
            TimeListenerEvent mMonitor = mTimeMonitors.usingObjects[i];
            if (mMonitor == _listenerEvent)
            {
                mMonitor.Reset();
                mTimeMonitors.Recycle(mMonitor);
            }
        }
    }

    public void FixedUpdate()
    {
        _serverTimeNow = _serverTimeNow.AddSeconds(Time.fixedDeltaTime);
        if (mTimeMonitors.usingObjects.Count > 0)
        {
            for (int i = 0; i < mTimeMonitors.usingObjects.Count; i++)
            {
                TimeListenerEvent mMonitor = mTimeMonitors.usingObjects[i];
                if (mMonitor.Execute())
                {
                    mMonitor.Reset();
                    mTimeMonitors.Recycle(mMonitor);
                    // Stepping back revisits this index, since the recycled listener may have left
                    // usingObjects and shifted the next one down.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// 获取相差时间（秒），已过期则返回0
    /// </summary>
    public double GetRemainTimeSecconds(DateTime toDateTime)
    {
        if (toDateTime <= _serverTimeNow) return 0;
        return (toDateTime - _serverTimeNow).TotalSeconds;
    }


    /// <summary>
    /// 整点时间 
    /// </summary>
    public DateTime GetNextHour()
    {
        // For example, 10:15:20 plus 44 minutes and 40 seconds gives 11:00:00; sub-second parts
        // are kept.
        return _serverTimeNow.AddMinutes(59 - _serverTimeNow.Minute).AddSeconds(60-_serverTimeNow.Second);
    }
    /// <summary>
    /// 获取上个整点时间
    /// </summary>
    public DateTime GetLastHour()
    {
        return _serverTimeNow.AddMinutes(-1*_serverTimeNow.Minute).AddSeconds(-1*_serverTimeNow.Second);
    }

    public void SetServerTime(DateTime time, double pingMS)
    {
        // The full ping is added, so 12:00:00 with 80 ms becomes 12:00:00.080.
        _serverTimeNow = time.AddMilliseconds(pingMS);
        _isServerTimeSynced = true;
    }
}
