// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene: registries of live objects, component lifecycle (activation, enable, destroy),
    /// frame phases and level loading. Everything here runs on the main thread.
    /// </summary>
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();          // scene objects, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // scene scripts, creation order
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<(string name, int index, bool additive, AsyncOperation op)> loads = new List<(string, int, bool, AsyncOperation)>();

        internal static void Register(GameObject g) => objects.Add(g);
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++) { var g = objects[i]; if (!g.destroyed) yield return g; }
        }

        // ----- calling script methods -----
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // ----- components -----
        internal static bool CanAutoAdd(Type t)
            => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
               && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);

        internal static Component AddComponent(GameObject go, Type type, bool isAutoAdded = false)
        {
            if (go.destroyed) { Debug.LogError("AddComponent on a destroyed GameObject"); return null; }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && go.FindComponent(r) == null && CanAutoAdd(r)) AddComponent(go, r);
            Component c;
            var previous = Component.constructingFor;
            Component.constructingFor = go;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (Exception e) { Debug.LogException(e); return null; }
            finally { Component.constructingFor = previous; }
            Attach(go, c);
            if (isAutoAdded) FillSerializedReferences(c);
            if (!go.isAsset && go.activeCache) Activate(c);
            return c;
        }

        /// <summary>
        /// A component auto-added to a placeholder stands for one set up in the missing prefab, whose
        /// inspector references to other assets would be set: each null serialized field typed
        /// GameObject or Object gets a blank asset placeholder named after the field (before Awake,
        /// as Unity deserializes before Awake).
        /// </summary>
        static void FillSerializedReferences(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.FieldType != typeof(GameObject) && f.FieldType != typeof(Object)) continue;
                    if (f.GetValue(c) == null) f.SetValue(c, Resources.AssetPlaceholder(f.Name));
                }
        }

        /// <summary>Puts a constructed component on its object and registers it (no lifecycle call).</summary>
        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (go.isAsset) return;
            if (c is MonoBehaviour b) behaviours.Add(b);
            c.Attached();
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, b.Script.Awake, null);
                if (b.destroyed || !b.go.activeCache) return;
            }
            if (b.enabledFlag && !b.live)
            {
                b.live = true;
                Call(b, b.Script.OnEnable, null);
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (b.live) { b.live = false; Call(b, b.Script.OnDisable, null); }
            Scheduler.StopAll(b);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.destroyed || b.go == null || b.go.isAsset || !b.go.activeCache || !b.awoken) return;
            if (b.enabledFlag && !b.live) { b.live = true; Call(b, b.Script.OnEnable, null); }
            else if (!b.enabledFlag && b.live) { b.live = false; Call(b, b.Script.OnDisable, null); }
        }

        /// <summary>Recomputes activeInHierarchy after SetActive/reparenting and runs Awake/OnEnable/OnDisable as needed.</summary>
        /// <summary>
        /// Brings the hierarchy below go up to date after an active flag changed: first every object's
        /// activeInHierarchy (so an Awake sees its children active, as in Unity), then the components'
        /// Awake/OnEnable or OnDisable, parents first.
        /// </summary>
        internal static void RefreshActive(GameObject go)
        {
            var changed = new List<GameObject>();
            CollectActiveChanges(go, changed);
            foreach (var g in changed)
            {
                bool now = g.activeCache;
                foreach (var c in g.components.ToArray())
                {
                    if (g.activeCache != now || g.destroyed) break;
                    if (c.destroyed || c.go != g) continue;
                    if (now) Activate(c); else Deactivate(c);
                }
            }
        }

        static void CollectActiveChanges(GameObject go, List<GameObject> changed)
        {
            if (go.isAsset || go.destroyed) return;
            var p = go.transform.parentT;
            bool now = go.activeSelfFlag && (p == null || p.go.activeCache);
            if (now == go.activeCache) return;
            go.activeCache = now;
            changed.Add(go);
            foreach (var child in go.transform.children.ToArray())
                if (child.parentT == go.transform) CollectActiveChanges(child.go, changed);
        }

        // ----- destruction -----
        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));

        internal static void DestroyNow(Object o)
        {
            switch (o)
            {
                case GameObject g: DestroyGameObject(g); break;
                case Transform t:
                    if (t.go != null && !t.go.destroyed)
                        Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c: DestroyComponent(c); break;
                default: o.destroyed = true; o.OnDestroyed(); break;
            }
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed || g.destroying) return;
            var all = g.transform.SelfAndDescendants().Select(t => t.go).Where(x => !x.destroyed).ToList();
            foreach (var x in all) x.destroying = true;
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, b.Script.OnDisable, null); }
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, b.Script.OnDestroy, null);
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            foreach (var x in all)
            {
                foreach (var c in x.components) MarkDestroyed(c);
                x.destroyed = true;
                x.activeCache = false;
                x.OnDestroyed();
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Call(b, b.Script.OnDisable, null); }
                if (b.awoken) Call(b, b.Script.OnDestroy, null);
            }
            c.go?.components.Remove(c);
            MarkDestroyed(c);
        }

        static void MarkDestroyed(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            if (c is MonoBehaviour b) { b.live = false; Scheduler.StopAll(b); Invokes.Cancel(b, null); }
            if (c.go != null && !c.go.isAsset) c.Detached();
            c.OnDestroyed();
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 16; round++)
            {
                float now = Time.time;
                var due = destroyQueue.Where(e => e.due <= now).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(e => e.due <= now);
                foreach (var e in due) if (!e.obj.destroyed) DestroyNow(e.obj);
            }
        }

        // ----- queries -----
        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            foreach (var g in LiveObjects())
            {
                if (!includeInactive && !g.activeCache) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
                    if (t != null) break;
                }
                if (t != null) typeCache[name] = t;
                return t;
            }
        }

        // ----- frame phases -----
        internal static void RunStarts()
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                var b = behaviours[i];
                if (b.destroyed || !b.live || b.started) continue;
                b.started = true;
                var m = b.Script.Start;
                if (m == null) continue;
                if (Call(b, m, null) is IEnumerator routine && !b.destroyed) Scheduler.Start(b, routine, "Start");
            }
        }

        internal static void RunUpdates(Func<ScriptInfo, MethodInfo> pick)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                var b = behaviours[i];
                if (b.destroyed || !b.live || !b.started) continue;
                var m = pick(b.Script);
                if (m != null) Call(b, m, null);
            }
        }

        /// <summary>Calls a lifecycle message on every live script (enabled, on an active object).</summary>
        internal static void Broadcast(Func<ScriptInfo, MethodInfo> pick, object arg)
        {
            var args = arg == null ? null : new[] { arg };
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.live) continue;
                var m = pick(b.Script);
                if (m != null) Call(b, m, args);
            }
        }

        internal static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Scheduler.Compact();
        }

        // ----- level loading -----
        internal static bool LoadPending => loads.Count > 0;
        internal static AsyncOperation QueueLoad(string name, int index, bool additive)
        {
            // The operation reports a progress of 0.9 from the moment it is queued, while Unity's
            // value starts low and rises as the scene loads. Nothing here moves it in between;
            // ProcessLoads finishes the whole load at once.
            var op = new AsyncOperation { progress = 0.9f };
            loads.Add((name ?? "", index, additive, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            if (loads.Count == 0) return;
            var batch = loads.ToList();
            loads.Clear();
            foreach (var (name, index, additive, op) in batch)
            {
                if (!additive)
                {
                    foreach (var g in LiveObjects().Where(x => x.transform.parentT == null && !x.dontDestroyOnLoad).ToList())
                        DestroyGameObject(g);
                    Application.loadedLevelNameValue = name;
                    Application.loadedLevelValue = index;
                    Time.levelLoadTime = Time.time;
                }
                try { PlayerHost.SceneLoader?.Invoke(name); }
                catch (Exception e) { Debug.LogException(e); }
                Broadcast(s => s.OnLevelWasLoaded, index);
                // Unity spreads an asynchronous load over several frames. Here the old roots are
                // destroyed, the loader runs, OnLevelWasLoaded is broadcast and the operation
                // completes, all inside one ProcessLoads call.
                op.Complete();
            }
        }

        /// <summary>Destroys every scene object immediately and forgets all runtime state.</summary>
        internal static void Reset()
        {
            for (int round = 0; round < 4; round++)
            {
                var roots = LiveObjects().Where(g => g.transform.parentT == null).ToList();
                if (roots.Count == 0) break;
                foreach (var g in roots) DestroyGameObject(g);
            }
            foreach (var g in objects) { g.destroyed = true; g.activeCache = false; }
            foreach (var b in behaviours) b.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            loads.Clear();
            Scheduler.Reset();
            Invokes.Reset();
            Camera.allCamerasList.Clear();
        }
    }
}
