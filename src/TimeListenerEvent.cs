/*
 * Countdown timer measured in Time.realtimeSinceStartup seconds, configured fluently and driven by
 * repeated Execute calls. Init fixes the start and end times, and the callback setters attach
 * update and complete handlers. Execute fires the update callbacks on each due trigger and the
 * complete callbacks once the end is reached. Reset then clears the timer so a pool can reuse it.
 */
using System;
using UnityEngine;

public class TimeListenerEvent
{
    private Action<TimeListenerEvent> mOnCompleteCallback;
    private Action<TimeListenerEvent> mOnUpdateCallback;
    private Action mOnEmptyCompleteCallback;
    private Action mOnEmptyUpdateCallback;

    private bool mHasEventCallback;
    private float mStartTime;
    private float mEndTime;
    private float mNextTriggerTime;
    private float mUpdateIntervalTime;

    private float _currentTime;
    public float ElapsedTime;    // 运行了多少时间
    public float SurplusTime;        // 结束舍余的时间

    public float CurrentTime { get { return Time.realtimeSinceStartup; } }

    public void Init(float _callTime)
    {
        mStartTime = CurrentTime;
        mEndTime = mStartTime + _callTime;
        mNextTriggerTime = mEndTime;
    }

    public TimeListenerEvent SetIntervalTime(float _intervalTime, Action<TimeListenerEvent> onUpdate = null)
    {
        mUpdateIntervalTime = _intervalTime;
        mOnUpdateCallback = onUpdate;
        // For example, Init(10) at time 100 ends at 110, and an interval of 3 puts the first
        // trigger at 103. Without this call the only trigger is the end time.
        mNextTriggerTime = mStartTime + mUpdateIntervalTime;
        mNextTriggerTime = Mathf.Min(mNextTriggerTime, mEndTime);
        mHasEventCallback = true;
        return this;
    }

    public TimeListenerEvent OnUpdate(Action<TimeListenerEvent> onUpdate)
    {
        mHasEventCallback = true;
        mOnUpdateCallback = onUpdate;
        return this;
    }

    public TimeListenerEvent OnUpdate(Action onUpdate)
    {
        mHasEventCallback = true;
        mOnEmptyUpdateCallback = onUpdate;
        return this;
    }

    public TimeListenerEvent OnComplete(Action<TimeListenerEvent> onComplete)
    {
        mHasEventCallback = true;
        mOnCompleteCallback = onComplete;
        return this;
    }
    public TimeListenerEvent OnComplete(Action onComplete)
    {
        mHasEventCallback = true;
        mOnEmptyCompleteCallback = onComplete;
        return this;
    }

    public TimeListenerEvent Start()
    {
        // Moves the first trigger back to the start time, so the update callbacks fire during this
        // very call.
        mNextTriggerTime = mStartTime;
        mNextTriggerTime = Mathf.Min(mNextTriggerTime, mEndTime);
        Execute();
        return this;
    }

    public bool Execute()
    {
        // With no callbacks attached, the listener counts as finished at once.
        if (!mHasEventCallback) return true;
        bool result = false;
        if (mNextTriggerTime <= CurrentTime)
        {
            ElapsedTime = CurrentTime - mStartTime;
            SurplusTime = mEndTime - CurrentTime;

            if (mOnUpdateCallback != null) mOnUpdateCallback(this);
            if (mOnEmptyUpdateCallback != null) mOnEmptyUpdateCallback();
            if (mNextTriggerTime >= mEndTime)
            {
                result = true;
                if (mOnCompleteCallback != null) mOnCompleteCallback(this);
                if (mOnEmptyCompleteCallback != null) mOnEmptyCompleteCallback();
            }
            else
            {
                // The next trigger is the actual fire time plus the interval, so a late tick at
                // 103.02 schedules 106.02. Clamping to the end makes the last tick land exactly
                // there and complete.
                mNextTriggerTime = mStartTime + ElapsedTime + mUpdateIntervalTime;
                mNextTriggerTime = Mathf.Min(mNextTriggerTime, mEndTime);
            }

        }

        return result;
    }

    public void Reset()
    {
        mStartTime = 0f;
        mEndTime = 0f;
        mUpdateIntervalTime = 0f;
        mHasEventCallback = false;
        mOnEmptyCompleteCallback = null;
        mOnCompleteCallback = null;
        mOnEmptyUpdateCallback = null;
        mOnUpdateCallback = null;
    }
}
