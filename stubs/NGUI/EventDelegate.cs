// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A callback kept in NGUI's event lists (<c>UIButton.onClick</c>, <c>UIToggle.onChange</c>, ...):
/// either a C# delegate or a target MonoBehaviour plus a method name called by reflection.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>A value passed to a method called by name (set <c>value</c>, or <c>obj</c> + <c>field</c>).</summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        object mValue;
        public Type expectedType = typeof(void);

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { mValue = val; }

        public object value
        {
            get
            {
                if (mValue != null || obj == null) return mValue;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo fi = obj.GetType().GetField(this.field, flags);
                if (fi != null) return fi.GetValue(obj);
                PropertyInfo pi = obj.GetType().GetProperty(this.field, flags);
                return pi != null ? pi.GetValue(obj, null) : null;
            }
            set { mValue = value; }
        }

        public Type type { get { return mValue != null ? mValue.GetType() : expectedType; } }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCachedCallback;
    MethodInfo mMethod;

    /// <summary>When set, the delegate is removed from its list after it runs once via <see cref="Execute(List{EventDelegate})"/>.</summary>
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCachedCallback = null; mMethod = null; mParameters = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCachedCallback = null; mMethod = null; mParameters = null; }
    }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null && mCachedCallback == null) Resolve();
            return mParameters;
        }
    }

    public bool isValid
    {
        get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public bool isEnabled
    {
        get
        {
            if (mCachedCallback != null)
            {
                var mb = mCachedCallback.Target as MonoBehaviour;
                return mb == null || mb.enabled;
            }
            return mTarget != null && mTarget.enabled;
        }
    }

    public void Set(Callback call)
    {
        Clear();
        if (call == null) return;
        mCachedCallback = call;
        var mb = call.Target as MonoBehaviour;
        if (mb != null) { mTarget = mb; mMethodName = call.Method.Name; }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null; mMethodName = null; mCachedCallback = null; mMethod = null; mParameters = null;
    }

    void Resolve()
    {
        if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo mi in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                if (mi.Name == mMethodName) { mMethod = mi; break; }
        }
        if (mMethod == null) return;
        ParameterInfo[] info = mMethod.GetParameters();
        if (mParameters == null || mParameters.Length != info.Length)
        {
            mParameters = new Parameter[info.Length];
            for (int i = 0; i < info.Length; ++i) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
        }
    }

    /// <summary>Runs the callback; returns false when there is nothing to call.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null) { mCachedCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        Resolve();
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        object[] args = new object[mParameters.Length];
        for (int i = 0; i < args.Length; ++i)
        {
            object v = mParameters[i].value;
            Type pt = mParameters[i].expectedType;
            args[i] = v ?? (pt != null && pt.IsValueType && pt != typeof(void) ? Activator.CreateInstance(pt) : null);
        }
        try { mMethod.Invoke(mMethod.IsStatic ? null : mTarget, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback cb)
        {
            if (cb.Equals(mCachedCallback)) return true;
            var mb = cb.Target as MonoBehaviour;
            return mb != null && mTarget == mb && mMethodName == cb.Method.Name && mCachedCallback == null;
        }
        if (obj is EventDelegate del)
        {
            if (ReferenceEquals(del, this)) return true;
            if (mCachedCallback != null || del.mCachedCallback != null) return Equals(mCachedCallback, del.mCachedCallback);
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode() { return 0; }

    public override string ToString()
    {
        if (mTarget != null) return mTarget.GetType() + "/" + mMethodName;
        if (mCachedCallback != null) return mCachedCallback.Method.Name;
        return null;
    }

    // ---- list helpers ----

    /// <summary>Runs every delegate of the list in order, removing one-shot ones after they ran.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // An exception from a delegate leaves the loop here, so the later delegates don't
                // run and a one-shot delegate that threw stays in the list. NGUI catches and logs
                // the exception, then goes on with the rest.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
        return false;
    }

    /// <summary>Replaces the list's content with this callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    /// <summary>Appends the callback unless an equal one is already there (then that one is returned).</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
        var copy = ev.mCachedCallback != null ? new EventDelegate(ev.mCachedCallback) : new EventDelegate(ev.mTarget, ev.mMethodName);
        copy.mParameters = ev.mParameters;
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        return false;
    }
}
