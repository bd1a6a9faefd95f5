// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Script base class. Lifecycle methods (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable,
    /// OnDestroy, OnApplicationPause/Focus/Quit, OnLevelWasLoaded) are found by reflection in any visibility.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        // Runtime state (never copied by Instantiate).
        internal bool awoken, started, live;
        internal List<Coroutine> routines;
        ScriptInfo script;
        internal ScriptInfo Script => script ??= ScriptInfo.Get(GetType());

        internal override void EnabledChanged() => Runtime.EnabledChanged(this);
        public bool useGUILayout { get; set; } = true;

        // ----- coroutines -----
        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = ScriptInfo.FindByName(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
            return Scheduler.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Scheduler.StopWhere(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Scheduler.Stop(routine); }
        public void StopCoroutine(string methodName) => Scheduler.StopWhere(this, c => c.method == methodName);
        public void StopAllCoroutines() => Scheduler.StopAll(this);

        // ----- invoke -----
        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invokes.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
        public bool IsInvoking() => Invokes.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Per-type cache of the lifecycle methods of a MonoBehaviour class.</summary>
    internal sealed class ScriptInfo
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
                          OnApplicationQuit, OnApplicationPause, OnApplicationFocus, OnLevelWasLoaded, OnGUI;
        static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static ScriptInfo Get(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out var info)) return info;
                info = new ScriptInfo
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                    LateUpdate = Find(t, "LateUpdate"), FixedUpdate = Find(t, "FixedUpdate"), OnDisable = Find(t, "OnDisable"),
                    OnDestroy = Find(t, "OnDestroy"), OnApplicationQuit = Find(t, "OnApplicationQuit"),
                    OnApplicationPause = Find(t, "OnApplicationPause", typeof(bool)), OnApplicationFocus = Find(t, "OnApplicationFocus", typeof(bool)),
                    OnLevelWasLoaded = Find(t, "OnLevelWasLoaded", typeof(int)),
                    OnGUI = Find(t, "OnGUI"),
                };
                cache[t] = info;
                return info;
            }
        }

        /// <summary>Most derived method with that exact signature, searched up to (not including) MonoBehaviour.</summary>
        internal static MethodInfo Find(Type t, string name, params Type[] args)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(name, Flags, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>All instance methods of that name with 0 or 1 parameter (most derived per signature first).</summary>
        internal static MethodInfo[] Candidates(Type type, string name)
        {
            lock (byName)
            {
                if (byName.TryGetValue((type, name), out var list)) return list;
                var found = new List<MethodInfo>();
                var seen = new HashSet<string>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length > 1) continue;
                        if (seen.Add(ps.Length == 0 ? "" : ps[0].ParameterType.FullName)) found.Add(m);
                    }
                list = found.ToArray();
                byName[(type, name)] = list;
                return list;
            }
        }

        /// <summary>Picks the overload to call for a message with the given value (null: prefer the parameterless one).</summary>
        internal static MethodInfo FindByName(Type type, string name, object value)
        {
            var list = Candidates(type, name);
            if (value != null)
                foreach (var m in list) { var ps = m.GetParameters(); if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m; }
            foreach (var m in list) if (m.GetParameters().Length == 0) return m;
            return list.Length > 0 ? list[0] : null;
        }
    }

    /// <summary>SendMessage delivery.</summary>
    internal static class Messages
    {
        internal static bool Send(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var m = ScriptInfo.FindByName(b.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (value == null || pt.IsInstanceOfType(value)) args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                    else
                    {
                        try { args = new[] { Convert.ChangeType(value, pt, System.Globalization.CultureInfo.InvariantCulture) }; }
                        catch
                        {
                            Debug.LogError("Failed to call function " + methodName + " of class " + b.GetType().Name + ": argument of type " + value.GetType().Name + " does not match " + pt.Name);
                            continue;
                        }
                    }
                }
                Runtime.Call(b, m, args);
            }
            return received;
        }
    }

    /// <summary>Invoke / InvokeRepeating bookkeeping.</summary>
    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour owner; public string name; public float due, rate; public bool done; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float rate)
            => entries.Add(new Entry { owner = owner, name = name, due = Time.time + Math.Max(0f, time), rate = rate });
        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (var e in entries) if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.done = true;
        }
        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (var e in entries) if (!e.done && ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) return true;
            return false;
        }
        /// <summary>Runs invokes that are due (only those registered before this phase started).</summary>
        internal static void Run()
        {
            for (int i = 0, n = entries.Count; i < n; i++)
            {
                var e = entries[i];
                if (e.done) continue;
                if (e.owner.destroyed) { e.done = true; continue; }
                if (Time.time < e.due) continue;
                if (e.rate < 0f) e.done = true; else e.due += Math.Max(e.rate, 1e-4f);
                var m = ScriptInfo.Find(e.owner.GetType(), e.name);
                if (m == null) { e.done = true; Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called."); continue; }
                Runtime.Call(e.owner, m, null);
            }
            entries.RemoveAll(e => e.done);
        }
        internal static void Reset() => entries.Clear();
    }
}
