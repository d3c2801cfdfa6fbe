// Stand-in for the Unity engine: plain physics. Bodies move by their velocity; every collider is a sphere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
        Vector3 force;

        /// <summary>A continuous force, applied over the next physics step.</summary>
        public void AddForce(Vector3 newForce) { force += newForce; }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                // Gravity is never applied here, whatever useGravity says, while Unity pulls a
                // non-kinematic body with useGravity set down by Physics.gravity.
                velocity += force / mass * dt;
                velocity *= Mathf.Clamp01(1 - drag * dt);
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class SphereCollider : Collider { }

    /// <summary>
    /// It is tested as a sphere of the given radius, with no height or axis, unlike Unity's
    /// capsule.
    /// </summary>
    public class CapsuleCollider : Collider { }

    /// <summary>Its ground contact and slip are as set on it.</summary>
    public class WheelCollider : Collider
    {
        public bool isGrounded = true;
        public float forwardSlip, sidewaysSlip;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { point = transform.position - transform.up * radius, normal = transform.up, forwardSlip = forwardSlip, sidewaysSlip = sidewaysSlip };
            return isGrounded;
        }
    }

    public struct WheelHit
    {
        public Vector3 point, normal;
        public float forwardSlip, sidewaysSlip;
    }

    public class Collision
    {
        public Collider collider;
        /// <summary>As Unity's: the object of the body hit, or of the collider where it has none.</summary>
        public GameObject gameObject { get { var body = collider.attachedRigidbody; return body != null ? body.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Builtin layers as Unity's; any other name gets the next free user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>Moves the bodies, then sends trigger and collision messages for pairs that start or stop overlapping.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null).ToList())
            {
                body.Step(dt);
            }
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var body = a.attachedRigidbody;
                    if (a.gameObject == b.gameObject || body != null && body == b.attachedRigidbody) continue;
                    // Overlap only raises messages here: bodies pass through each other, whereas
                    // Unity pushes colliding non-trigger bodies apart.
                    if (Vector3.Distance(a.worldCenter, b.worldCenter) < a.radius + b.radius) now.Add((a, b));
                }
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    Message(pair.Item1, "OnTriggerEnter", pair.Item2);
                    Message(pair.Item2, "OnTriggerEnter", pair.Item1);
                }
                else
                {
                    Message(pair.Item1, "OnCollisionEnter", new Collision { collider = pair.Item2 });
                    Message(pair.Item2, "OnCollisionEnter", new Collision { collider = pair.Item1 });
                }
            }
            // Only trigger pairs get an exit message here; unlike Unity, no OnCollisionExit and no
            // Stay message is ever sent.
            foreach (var pair in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
            {
                if (pair.Item1 && pair.Item2)
                {
                    Message(pair.Item1, "OnTriggerExit", pair.Item2);
                    Message(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            }
            touching = now;
        }

        // The collider's object hears it, and so does its body's object when that is another one.
        static void Message(Collider c, string method, object arg)
        {
            if (!c.gameObject.activeInHierarchy) return;
            Engine.Send(c.gameObject, method, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) Engine.Send(body.gameObject, method, arg);
        }

        /// <summary>The nearest collider the ray enters within maxDistance; one that holds the ray's origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Colliders())
            {
                Vector3 toCenter = c.worldCenter - ray.origin;
                if (toCenter.magnitude <= c.radius) continue;
                float along = Vector3.Dot(toCenter, ray.direction);
                float offSq = toCenter.sqrMagnitude - along * along;
                if (along < 0 || offSq > c.radius * c.radius) continue;
                float distance = along - Mathf.Sqrt(c.radius * c.radius - offSq);
                if (distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0
                && Vector3.Distance(c.worldCenter, position) <= radius + c.radius).ToArray();
        }
    }
}
