// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation, scale and hierarchy, with real TRS math through the parents.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public bool hasChanged { get; set; }

        // ----- hierarchy -----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set the parent of '" + name + "' to one of its own children"); return; }
            if (p != null && p.go.isAsset != go.isAsset)
            {
                Debug.LogError("Setting the parent of a transform across a prefab asset and the scene is not supported ('" + name + "')");
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p is null ? null : p;
            parentT?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = parentT != null ? parentT.lossyScale : Vector3.one;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            Runtime.RefreshActive(go);
        }
        static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? a : a / b;

        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        [Obsolete("use childCount")] public int GetChildCount() => children.Count;
        /// <summary>Child by index; on a placeholder, missing children up to the index are created.</summary>
        public Transform GetChild(int index)
        {
            // Unity never creates children here and throws for any index outside 0 to childCount -
            // 1. This stub only does that for objects whose go.AutoCreates is false, and for
            // negative indexes.
            if (index >= children.Count && index >= 0 && go.AutoCreates)
                while (children.Count <= index) CreatePlaceholderChild("Child" + children.Count);
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentT) if (t == parent) return true;
            return false;
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public int GetSiblingIndex()
        {
            if (parentT != null) return parentT.children.IndexOf(this);
            int i = 0;
            // A root's index is its position among the live root objects of all loaded scenes, in
            // creation order. Unity instead gives a root's place in its own scene's hierarchy
            // order.
            foreach (var g in Runtime.LiveObjects()) { if (g == go) return i; if (g.transform.parentT == null) i++; }
            return 0;
        }
        public void SetSiblingIndex(int index)
        {
            // Root objects are left where they are, so SetAsFirstSibling and SetAsLastSibling do
            // nothing on them. Unity reorders roots within their scene.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Finds a child by name or path ("a/b/c"); on a placeholder, missing children along the path are created.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 0 ? this : FindPath(parts, 0, true);
        }
        public Transform FindChild(string name) => Find(name);
        internal Transform FindPath(string[] parts, int start, bool createOnPlaceholder)
        {
            var t = this;
            for (int i = start; i < parts.Length && t != null; i++)
            {
                Transform next = null;
                foreach (var c in t.children) if (!c.destroyed && c.go.name == parts[i]) { next = c; break; }
                // Unity's Find returns null as soon as one path part has no matching child. Here
                // that only happens when the object does not auto-create; otherwise a blank child
                // with that name is made and the search goes on through it.
                if (next == null && createOnPlaceholder && t.go.AutoCreates) next = t.CreatePlaceholderChild(parts[i]);
                t = next;
            }
            return t;
        }
        Transform CreatePlaceholderChild(string childName)
        {
            var g = new GameObject(childName, go.isAsset) { IsPlaceholder = true, layer = go.layer };
            g.transform.SetParent(this, false);
            return g.transform;
        }
        internal IEnumerable<Transform> SelfAndDescendants(Func<Transform, bool> filter = null)
        {
            var stack = new Stack<Transform>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (filter != null && !filter(t)) continue;
                yield return t;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ----- local and world TRS -----
        public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
        public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.localToWorldMatrix.MultiplyPoint3x4(lp);
            set => localPosition = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(lp, lr, ls);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 position) => localToWorldMatrix.MultiplyPoint3x4(position);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 position) => worldToLocalMatrix.MultiplyPoint3x4(position);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));
        public Vector3 TransformVector(Vector3 vector) => localToWorldMatrix.MultiplyVector(vector);
        public Vector3 InverseTransformVector(Vector3 vector) => worldToLocalMatrix.MultiplyVector(vector);

        // ----- movement -----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
            => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Transform relativeTo)
            => position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles, Space.Self);
        public void Rotate(Vector3 eulerAngles, Space relativeTo) => ApplyRotation(Quaternion.Euler(eulerAngles), relativeTo);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);
        void ApplyRotation(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
