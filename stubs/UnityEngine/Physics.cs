// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// No physics simulation. RaycastAll and OverlapSphere test the enabled colliders of active scene objects by
    /// their bounds (boxes); the other casts never hit.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public const int kIgnoreRaycastLayer = 4, kDefaultRaycastLayers = -5, kAllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold { get; set; } = 2f;
        public static float sleepVelocity { get; set; } = 0.15f;
        public static int solverIterationCount { get; set; } = 6;

        /// <summary>
        /// These return false with a default hitInfo even where RaycastAll reports hits for the
        /// same ray; Unity's Raycast returns the nearest of those hits.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => false;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(ray.origin, ray.direction, distance, layerMask);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (var c in sceneColliders(layermask))
            {
                // Slab test of the ray against the collider's bounds; as in Unity, a collider the ray
                // starts inside is not hit.
                Bounds b = c.bounds;
                if (b.Contains(origin)) continue;
                float near = 0f, far = distance;
                bool missed = false;
                for (int axis = 0; axis < 3 && !missed; axis++)
                {
                    float o = origin[axis], d = dir[axis], min = b.min[axis], max = b.max[axis];
                    if (Mathf.Abs(d) < 1e-6f) { missed = o < min || o > max; continue; }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    near = Mathf.Max(near, t1);
                    far = Mathf.Min(far, t2);
                    missed = near > far;
                }
                // The point lies on the collider's bounding box, not on its shape, and the normal
                // is the reversed ray direction, where Unity gives the surface normal at the real
                // contact.
                if (!missed) hits.Add(new RaycastHit { collider = c, distance = near, point = origin + dir * near, normal = -dir });
            }
            return hits.ToArray();
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => false;
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => false;
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => new RaycastHit[0];
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => new RaycastHit[0];
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => false;
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers) => new RaycastHit[0];
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (var c in sceneColliders(layerMask))
            {
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// After each fixed step: a trigger collider whose bounds come to meet another collider's gets
        /// OnTriggerEnter(other) and the other OnTriggerEnter(trigger); OnTriggerStay both ways each step after
        /// while they still meet; OnTriggerExit both ways when they part.
        /// </summary>
        internal static void RunTriggers()
        {
            var colliders = new List<Collider>(sceneColliders(AllLayers));
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders)
            {
                if (!trigger.isTrigger) continue;
                foreach (var other in colliders)
                {
                    // Rigidbodies are never checked and pairs of two triggers are skipped, whereas
                    // Unity sends trigger messages only when one of the two colliders has a
                    // Rigidbody, and two triggers can meet.
                    if (other.isTrigger || other.gameObject == trigger.gameObject) continue;
                    if (trigger.bounds.Intersects(other.bounds)) now.Add((trigger, other));
                }
            }
            foreach (var pair in now)
            {
                if (touching.Contains(pair)) continue;
                pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2, SendMessageOptions.DontRequireReceiver);
                if (pair.Item2) pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair) || !pair.Item1 || !pair.Item2) continue;
                pair.Item1.gameObject.SendMessage("OnTriggerStay", pair.Item2, SendMessageOptions.DontRequireReceiver);
                pair.Item2.gameObject.SendMessage("OnTriggerStay", pair.Item1, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var pair in touching)
            {
                if (now.Contains(pair) || !pair.trigger || !pair.other) continue;
                pair.trigger.gameObject.SendMessage("OnTriggerExit", pair.other, SendMessageOptions.DontRequireReceiver);
                pair.other.gameObject.SendMessage("OnTriggerExit", pair.trigger, SendMessageOptions.DontRequireReceiver);
            }
            touching = now;
        }

        static IEnumerable<Collider> sceneColliders(int layerMask)
        {
            foreach (var g in Runtime.LiveObjects())
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (var c in g.GetComponents<Collider>()) if (c.enabled) yield return c;
            }
        }
        /// <summary>
        /// Always false even where OverlapSphere finds colliders, while Unity returns true when any
        /// collider overlaps the sphere.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => false;
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers) => false;
        /// <summary>
        /// Has no effect, unlike Unity, which stops collisions between the two colliders.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
        /// <summary>
        /// Always false, even after IgnoreLayerCollision(…, true), since that call records nothing;
        /// Unity returns the setting last made for the pair.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;
    }

    /// <summary>
    /// Every 2D query here finds nothing: casts return a default hit, which converts to false, and
    /// overlaps return null or empty arrays.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool raycastsHitTriggers { get; set; } = true;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => default;
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => null;
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => new Collider2D[0];
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => null;
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => new Collider2D[0];
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) => null;
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public int triangleIndex { get; set; }
        public Vector2 textureCoord { get; set; }
        public Vector2 textureCoord2 { get; set; }
        public Vector2 lightmapCoord { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 impulse { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector2 relativeVelocity { get; set; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get => material; set => material = value; }
        public Rigidbody attachedRigidbody => go != null ? go.GetComponentInParent<Rigidbody>() : null;
        /// <summary>
        /// A unit box that turns and scales with the transform; SphereCollider, CapsuleCollider and
        /// CharacterController keep it, so their center, radius and height never affect queries or
        /// triggers, while Unity uses the real shape.
        /// </summary>
        public virtual Bounds bounds => go != null ? WorldBox(Vector3.zero, Vector3.one) : new Bounds();

        /// <summary>The world bounds of a local box (center, size) turned, scaled and moved with the object.</summary>
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            var box = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                box.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return box;
        }
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        /// <summary>
        /// Always false, unlike Unity, which tests the ray against this collider alone.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default; return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => go != null ? WorldBox(center, size) : new Bounds(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>The mesh's bounds where it has them (a primitive's), else a unit box.</summary>
        public override Bounds bounds => go != null && sharedMesh != null && sharedMesh.bounds.size != Vector3.zero ? WorldBox(sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds;
        public bool convex { get; set; }
        public bool smoothSphereCollisions { get; set; }
    }
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags => CollisionFlags.None;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public bool detectCollisions { get; set; } = true;
        /// <summary>
        /// Moves the transform by the whole motion with no collision checks, and isGrounded is
        /// never set, so it stays false; Unity stops the motion at colliders and reports
        /// collisionFlags.
        /// </summary>
        public CollisionFlags Move(Vector3 motion) { if (go != null) transform.position += motion; velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero; return CollisionFlags.None; }
        /// <summary>
        /// Uses all of speed including y, adds no gravity and always returns false; Unity ignores
        /// the y part, applies gravity and returns whether the controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return false; }
    }

    /// <summary>Rigid body without simulation; MovePosition/MoveRotation set the transform.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 position { get => go != null ? transform.position : Vector3.zero; set { if (go != null) transform.position = value; } }
        public Quaternion rotation { get => go != null ? transform.rotation : Quaternion.identity; set { if (go != null) transform.rotation = value; } }
        public void MovePosition(Vector3 position) => this.position = position;
        public void MoveRotation(Quaternion rot) => rotation = rot;
        /// <summary>
        /// This and the other force and torque methods do nothing, so velocity and angularVelocity
        /// change only when set directly.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddForce(float x, float y, float z) { }
        public void AddForce(float x, float y, float z, ForceMode mode) { }
        public void AddRelativeForce(Vector3 force) { }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { }
        public void AddTorque(Vector3 torque) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
        public void AddRelativeTorque(Vector3 torque) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity;
        public void Sleep() { }
        public void WakeUp() { }
        public bool IsSleeping() => false;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Vector2 center { get => offset; set => offset = value; }
        public Rigidbody2D attachedRigidbody => go != null ? go.GetComponentInParent<Rigidbody2D>() : null;
        /// <summary>
        /// A box of the transform's position and lossyScale that ignores offset; CircleCollider2D
        /// and PolygonCollider2D keep it, so radius and points have no effect, unlike Unity's shape
        /// bounds.
        /// </summary>
        public virtual Bounds bounds => go != null ? new Bounds(transform.position, transform.lossyScale) : new Bounds();
        public bool OverlapPoint(Vector2 point) => false;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds => go != null ? new Bounds(transform.TransformPoint(offset), Vector3.Scale(size, transform.lossyScale)) : new Bounds(offset, size);
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public int pathCount { get; set; } = 1;
    }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool fixedAngle { get; set; }
        public Vector2 position { get => go != null ? (Vector2)transform.position : Vector2.zero; set { if (go != null) transform.position = value; } }
        public void MovePosition(Vector2 position) => this.position = position;
        public void AddForce(Vector2 force) { }
        public void AddForce(Vector2 force, ForceMode2D mode) { }
        public void AddTorque(float torque) { }
        public void Sleep() { }
        public void WakeUp() { }
        public bool IsSleeping() => false;
    }
}
