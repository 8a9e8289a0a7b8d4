// Stand-in for the Unity engine: box colliders, bodies, joints and the physics step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }
    public enum RigidbodyConstraints { None, FreezeRotation }

    // A box of size around its transform's position plus center.
    public class Collider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        /// <summary>
        /// useGravity is never read here: bodies move only by their velocity, unlike Unity, which
        /// pulls them down.
        /// </summary>
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        /// <summary>
        /// Position and mode are ignored, so no spin is added, unlike Unity.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => velocity += force / mass;
    }

    /// <summary>
    /// Holds nothing and never breaks, unlike Unity's FixedJoint.
    /// </summary>
    public class FixedJoint : Component { }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() => Engine.Live<Collider>().Where(c => c.enabled);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest box the ray enters; one with the origin inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            float nearest = maxDistance;
            foreach (var c in Colliders())
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (dir[i] == 0)
                    {
                        exit = origin[i] < c.min[i] || origin[i] > c.max[i] ? -1 : exit;
                        continue;
                    }
                    float a = (c.min[i] - origin[i]) / dir[i], b = (c.max[i] - origin[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter >= 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.point = origin + dir * enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c => Vector3.Distance(position, new Vector3(
                Math.Clamp(position.x, c.min.x, c.max.x),
                Math.Clamp(position.y, c.min.y, c.max.y),
                Math.Clamp(position.z, c.min.z, c.max.z))) <= radius).ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (var body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic).ToList())
            {
                body.transform.position += body.velocity * dt;
            }
            var colliders = Colliders().ToList();
            // Overlapping boxes are only reported, never pushed apart, so bodies pass through one
            // another, unlike Unity.
            var now = new HashSet<(Collider, Collider)>(colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b)))
                .Where(p => Overlap(p.a, p.b) && (p.a.transform.root.GetComponent<Rigidbody>() || p.b.transform.root.GetComponent<Rigidbody>())));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Enter(a, b);
                Enter(b, a);
            }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b) => Enumerable.Range(0, 3).All(i => a.min[i] < b.max[i] && b.min[i] < a.max[i]);

        static void Enter(Collider c, Collider other)
        {
            var collision = new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } };
            foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(b, "OnCollisionEnter", collision);
            }
        }
    }
}
