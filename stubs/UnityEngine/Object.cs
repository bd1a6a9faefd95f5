// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null (== / implicit bool),
    /// exactly like Unity's "fake null"; `is null`, `??` and `?.` see the plain .NET reference.
    /// </summary>
    public class Object
    {
        static int lastId;
        internal int id = Interlocked.Increment(ref lastId);
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            // Two distinct destroyed objects compare equal here, because both count as null. In
            // Unity, two objects that are both still non-null references compare by instance ID,
            // so two different destroyed objects are unequal.
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ----- destruction -----
        /// <summary>Destroys at the end of the current frame (or once t seconds of game time have passed).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Runtime.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, so an asset is destroyed
        /// like a scene object. Unity instead refuses to destroy an asset unless this is true, and
        /// logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj is null || obj.destroyed) return;
            Runtime.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ----- instantiation (see Cloner.cs) -----
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);

        // ----- lookup -----
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Runtime.FindObjects(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => Runtime.FindObjects(type, false).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => Runtime.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray();
        public static Object[] FindSceneObjectsOfType(Type type) => FindObjectsOfType(type);
        public static Object[] FindObjectsOfTypeAll(Type type) => Runtime.FindObjects(type, true).ToArray();

        /// <summary>Shallow copy used by Instantiate for non-scene objects (assets); subclasses deepen it.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = Interlocked.Increment(ref lastId);
            copy.destroyed = false;
            return copy;
        }
        /// <summary>Called when the object is destroyed (after it is marked destroyed).</summary>
        internal virtual void OnDestroyed() { }
    }
}
