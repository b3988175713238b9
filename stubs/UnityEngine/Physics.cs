// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders and scene queries. Queries test the axis-aligned bounds of the active colliders; bodies move by their velocities, with no contacts; gravity pulls only the bodies that turn useGravity on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity physics with axis-aligned boxes. Each query collects the enabled colliders on
    /// active objects whose layer passes the mask, then tests only their world bounds. Physics.Step
    /// moves each body by its velocity, with gravity and drag, but it never resolves or reports
    /// contacts. Unity, by contrast, tests the colliders' real shapes and makes bodies collide.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct Ray
    {
        Vector3 m_Direction;
        public Vector3 origin;
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    /// <summary>What OnCollision* receives; the stand-in finds no contacts itself, so callers build these.</summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity, m_AngularVelocity;
        public float mass = 1f;
        public float drag = 0f, angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool isKinematic;
        /// <summary>Off unless set: with no contacts to hold them up, the scenes' bodies would fall forever.</summary>
        public bool useGravity;
        /// <summary>Centre of mass in local space.</summary>
        public Vector3 centerOfMass;
        /// <summary>Diagonal inertia (local axes); taken as mass on each axis unless set.</summary>
        Vector3? m_Inertia;
        /// <summary>
        /// Unity works out the inertia tensor from the attached colliders and the mass. Here it is
        /// just the mass on every axis until it is set, so a 2 kg body turns with inertia (2, 2, 2)
        /// whatever its size.
        /// </summary>
        public Vector3 inertiaTensor { get => m_Inertia ?? Vector3.one * mass; set => m_Inertia = value; }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>World-space angular velocity in radians per second, capped at maxAngularVelocity.</summary>
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = Vector3.ClampMagnitude(value, maxAngularVelocity); }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>
        /// This stub sets the transform at once, while Unity moves the body to this position during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        /// <summary>Velocity change from a force: Force/Impulse divide by mass, Force/Acceleration act over one fixed step.</summary>
        Vector3 Delta(Vector3 f, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The velocity changes at once, so reading velocity right after AddForce already shows
            // the change. Unity applies added forces during the next simulation step instead.
            if (!isKinematic) velocity += Delta(force, mode, mass);
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                // Divide by the inertia about the body's own axes.
                Vector3 local = Quaternion.Inverse(transform.rotation) * torque, I = inertiaTensor;
                local = new Vector3(I.x > 0f ? local.x / I.x : 0f, I.y > 0f ? local.y / I.y : 0f, I.z > 0f ? local.z / I.z : 0f);
                torque = transform.rotation * local;
                angularVelocity += mode == ForceMode.Force ? torque * Time.fixedDeltaTime : torque;
            }
            else angularVelocity += Delta(torque, mode, 1f);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>Unity's explosion: force falls off linearly to 0 at radius, pushing from the centre lowered by upwardsModifier.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 c = worldCenterOfMass;
            float dist = Vector3.Distance(c, explosionPosition);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = (c - from).normalized;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir * explosionForce * scale, mode);
        }

        /// <summary>Moves every active non-kinematic body by its velocity over dt, after gravity and drag.</summary>
        internal static void StepAll(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.m_Velocity += Physics.gravity * dt;
                rb.m_Velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.m_AngularVelocity *= Mathf.Clamp01(1f - rb.angularDrag * dt);
                rb.transform.position += rb.m_Velocity * dt;
                float w = rb.m_AngularVelocity.magnitude;
                if (w > 0f) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.m_AngularVelocity / w) * rb.transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        /// <summary>World-space axis-aligned bounds.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => Physics.TransformBounds(transform.localToWorldMatrix, new Bounds(center, size));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                float s = Math.Max(m.MultiplyVector(Vector3.right).magnitude, Math.Max(m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude));
                return new Bounds(m.MultiplyPoint3x4(center), Vector3.one * (2f * radius * s));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * (2f * radius);
                size[direction] = Math.Max(height, 2f * radius);
                return Physics.TransformBounds(transform.localToWorldMatrix, new Bounds(center, size));
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public override Bounds bounds => sharedMesh != null
            ? Physics.TransformBounds(transform.localToWorldMatrix, sharedMesh.bounds)
            : new Bounds(transform.position, Vector3.zero);
    }

    public class Collider2D : Behaviour
    {
        /// <summary>World bounds of a unit box around the transform.</summary>
        public Bounds bounds => Physics.TransformBounds(transform.localToWorldMatrix, new Bounds(Vector3.zero, Vector3.one));
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public Vector3 externalAcceleration;
    }

    public class Terrain : Behaviour
    {
        /// <summary>The stand-in terrain is flat at the height of its transform.</summary>
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Advances the rigidbodies by dt; the engine loop calls it each FixedUpdate.</summary>
        public static void Step(float dt) => Rigidbody.StepAll(dt);

        /// <summary>The axis-aligned box around a transformed box.</summary>
        internal static Bounds TransformBounds(Matrix4x4 m, Bounds b)
        {
            Vector3 c = m.MultiplyPoint3x4(b.center), e = b.extents;
            Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f)), ay = m.MultiplyVector(new Vector3(0f, e.y, 0f)), az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
            var ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, ext * 2f);
        }

        static IEnumerable<Collider> Active(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
        }

        /// <summary>All hits along the ray within maxDistance, nearest first. A collider holding the origin is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            var ray = new Ray(origin, direction);
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (var c in Active(layerMask))
            {
                Bounds b = c.bounds;
                // Only the box is tested, so a ray through the corner region of a sphere's box
                // hits it here, unlike in Unity, which tests the collider's real shape. The
                // reported point and normal also lie on the box, not on the shape.
                if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                Vector3 p = ray.GetPoint(d);
                hits.Add(new RaycastHit { point = p, distance = d, collider = c, normal = FaceNormal(b, p) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 n = Vector3.zero, min = b.min, max = b.max;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float dl = Math.Abs(p[i] - min[i]), dh = Math.Abs(p[i] - max[i]);
                if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1f; }
                if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1f; }
            }
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        /// <summary>Colliders whose bounds come within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            foreach (var c in Active(layerMask))
                if (c.bounds.SqrDistance(position) <= radius * radius) list.Add(c);
            return list.ToArray();
        }
    }
}
