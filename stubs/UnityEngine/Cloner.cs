// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object.Instantiate: copies a GameObject hierarchy (names, active flags, layer, tag, local TRS,
    /// placeholder flag) and every component. Component fields are copied through the whole class chain:
    /// references to objects/components inside the copied hierarchy are remapped to the copy; arrays and
    /// List&lt;T&gt; get new containers (elements remapped); other collections, readonly and [NonSerialized]
    /// fields keep the value the copy's own constructor gave them (Unity never serialises those);
    /// everything else is shallow-copied.
    /// </summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var created = new List<GameObject>();
            GameObject root = CopyTree(src, map, pairs, created);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);

            Transform rt = root.transform, st = src.transform;
            if (parent != null && !parent.destroyed && !parent.go.isAsset)
            {
                rt.parentT = parent;
                parent.children.Add(rt);
            }
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation ?? Quaternion.identity; rt.ls = st.ls; }
            else if (rt.parentT != null && !worldSpace) { rt.lp = st.lp; rt.lr = st.lr; rt.ls = st.ls; }
            else { rt.position = st.position; rt.rotation = st.rotation; rt.ls = st.ls; }

            // Register in creation order, then run Awake/OnEnable top-down as for new objects.
            foreach (var g in created) Runtime.Register(g);
            foreach (var g in created)
                foreach (var c in g.components)
                    if (!(c is Transform)) { if (c is MonoBehaviour b) Runtime.behaviours.Add(b); c.Attached(); }
            Runtime.RefreshActive(root);
            return map.TryGetValue(original, out var result) ? result : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> created)
        {
            var dst = new GameObject(src.name, true)
            {
                layer = src.layer, tag = src.tag, IsPlaceholder = src.IsPlaceholder, hideFlags = src.hideFlags, isStatic = src.isStatic
            };
            dst.isAsset = false;
            dst.activeSelfFlag = src.activeSelfFlag;
            created.Add(dst);
            map[src] = dst;
            Transform s = src.transform, d = dst.transform;
            map[s] = d;
            d.lp = s.lp; d.lr = s.lr; d.ls = s.ls;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy;
                var previous = Component.constructingFor;
                Component.constructingFor = dst;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); continue; }
                finally { Component.constructingFor = previous; }
                copy.go = dst;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in s.children)
            {
                if (child.destroyed) continue;
                var cc = CopyTree(child.go, map, pairs, created);
                cc.transform.parentT = d;
                d.children.Add(cc.transform);
            }
            return dst;
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    if (t == typeof(MonoBehaviour)) continue; // runtime state only
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
#pragma warning disable SYSLIB0050 // [NonSerialized] marks runtime-only state, as in Unity
                        if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0) list.Add(f);
#pragma warning restore SYSLIB0050
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
                return fields;
            }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                object v = f.GetValue(from);
                // A field holding an instance of a plain class (not an Object, array, List or
                // other collection) is shared by reference between original and copy. Unity
                // serialises [Serializable] class fields by value, so each copy there gets its own
                // instance.
                if (Remap(v, map, out var nv)) f.SetValue(to, nv);
            }
        }

        /// <summary>Returns false when the target should keep its own (constructor) value.</summary>
        static bool Remap(object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            switch (v)
            {
                case null: return true;
                case string _: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var me)) na.SetValue(me, i);
                    result = na;
                    return true;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(type, src.Count);
                foreach (var e in src) nl.Add(e is Object o && map.TryGetValue(o, out var me) ? me : e);
                result = nl;
                return true;
            }
            return !(v is IEnumerable); // other collections: keep the copy's own
        }
    }
}
