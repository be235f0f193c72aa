// Stand-in for Unity's physics: rigidbodies moved by the frame loop (velocity, gravity, forces),
// colliders with world boxes, and ray and line casts against enabled colliders. No contact solver:
// the host raises OnTriggerEnter / OnCollisionEnter itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            // Unity moves the body here during the next physics step; this stub sets the transform
            // at once.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                // Unity adds up forces and applies them at the next physics step; here velocity
                // changes at the moment of the call.
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
        }

        /// <summary>
        /// Does nothing here, since this stub has no sleep state; in Unity it wakes a sleeping body
        /// so the simulation moves it again.
        /// </summary>
        public void WakeUp()
        {
        }

        internal void Integrate(float fDelta)
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * fDelta;
            }
            if (drag > 0f)
            {
                velocity *= Mathf.Clamp01(1f - drag * fDelta);
            }
            Vector3 vStep = velocity * fDelta;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) { vStep.x = 0f; velocity.x = 0f; }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) { vStep.y = 0f; velocity.y = 0f; }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) { vStep.z = 0f; velocity.z = 0f; }
            // angularVelocity and the rotation constraints are never applied, while Unity's
            // simulation turns a body by its angularVelocity.
            transform.position += vStep;
        }
    }

    public partial class Collider : Component
    {
        private bool m_bEnabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// Colliders that don't override this, MeshCollider among them, get a unit cube around the
        /// origin, where Unity uses their mesh.
        /// </summary>
        protected virtual Bounds LocalBox()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        /// <summary>The collider's world box (its local box through the transform's position and scale).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds pLocal = LocalBox();
                Vector3 vScale = transform.lossyScale;
                // Rotation is left out, so the box keeps the local axes' extents; Unity's bounds
                // encloses the rotated shape.
                Vector3 vSize = Vector3.Scale(pLocal.size, new Vector3(Math.Abs(vScale.x), Math.Abs(vScale.y), Math.Abs(vScale.z)));
                return new Bounds(transform.TransformPoint(pLocal.center), vSize);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        protected override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        protected override Bounds LocalBox()
        {
            return new Bounds(center, Vector3.one * radius * 2f);
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        protected override Bounds LocalBox()
        {
            Vector3 vSize = Vector3.one * radius * 2f;
            vSize[direction] = Math.Max(height, radius * 2f);
            return new Bounds(center, vSize);
        }
    }

    public partial class MeshCollider : Collider
    {
    }

    public partial class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;

        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public GameObject gameObject
        {
            get { return collider == null ? null : collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public partial struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Vector3 normal;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public partial struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        public static int NameToLayer(string layerName)
        {
            // Every entry of LayerNames stays null until the host fills it, so even Default gives
            // -1, unlike Unity, where layer 0 is Default.
            int iIndex = Array.IndexOf(Physics.LayerNames, layerName);
            return iIndex;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < Physics.LayerNames.Length ? Physics.LayerNames[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int iMask = 0;
            foreach (string s in layerNames)
            {
                int i = NameToLayer(s);
                if (i >= 0)
                {
                    iMask |= 1 << i;
                }
            }
            return iMask;
        }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Layer names by index, as the project's settings would name them; the host may fill it.</summary>
        public static string[] LayerNames = new string[32];

        internal static void Simulate(float fDelta)
        {
            foreach (Rigidbody r in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
            {
                r.Integrate(fDelta);
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest enabled collider on the mask whose world box the ray enters within maxDistance;
        /// as in Unity, a collider that holds the ray's origin is not seen.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 vDir = direction.normalized;
            float fBest = float.PositiveInfinity;
            foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c.bounds.Contains(origin))
                {
                    continue;
                }
                float fDist;
                if (IntersectBox(c.bounds, origin, vDir, out fDist) && fDist <= maxDistance && fDist < fBest)
                {
                    fBest = fDist;
                    // The normal is left zero, where Unity gives the surface normal at the hit
                    // point.
                    hitInfo = new RaycastHit { collider = c, distance = fDist, point = origin + vDir * fDist };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return UnityEngine.Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (c.ClosestPointOnBounds(position) - position).magnitude <= radius).ToArray();
        }

        /// <summary>
        /// No effect here; in Unity it keeps the physics engine from making contacts between the
        /// two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
        }

        private static bool IntersectBox(Bounds b, Vector3 vOrigin, Vector3 vDir, out float fDist)
        {
            float fMin = 0f;
            float fMax = float.PositiveInfinity;
            Vector3 vLow = b.min;
            Vector3 vHigh = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(vDir[i]) < 1e-8f)
                {
                    if (vOrigin[i] < vLow[i] || vOrigin[i] > vHigh[i])
                    {
                        fDist = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (vLow[i] - vOrigin[i]) / vDir[i];
                float t2 = (vHigh[i] - vOrigin[i]) / vDir[i];
                fMin = Math.Max(fMin, Math.Min(t1, t2));
                fMax = Math.Min(fMax, Math.Max(t1, t2));
            }
            fDist = fMin;
            return fMin <= fMax;
        }
    }
}
