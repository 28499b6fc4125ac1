// Stand-in for UnityEngine.Physics (Unity engine): queries test rays and spheres against the enabled colliders'
// world bounds in the active scene. Stand-in only: TapTarget, a collider that a ray through it hits first when
// the layer mask takes it (the start sets it for "click <name>" on a world object); trigger messages between
// colliders whose bounds meet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;
        public static Collider TapTarget { get; set; }

        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        // Trigger messages, after FixedUpdate as in Unity: a trigger collider and another collider whose bounds meet,
        // one of them on a Rigidbody or a CharacterController, both get OnTriggerEnter, then OnTriggerStay while they
        // meet and OnTriggerExit when they part.
        internal static void SimulateTriggers()
        {
            var now = new HashSet<(Collider, Collider)>();
            // Pairs come from world bounds alone, and the layer collision matrix is never
            // consulted, whereas Unity sends no trigger messages between layers that the matrix
            // keeps apart.
            Collider[] all = Collider.Active.Where(c => c.enabled && !c._destroyed && c.gameObject.activeInHierarchy).ToArray();
            foreach (Collider t in all.Where(c => c.isTrigger))
            {
                Bounds b = t.bounds;
                foreach (Collider c in all)
                {
                    if (c.gameObject == t.gameObject || now.Contains((c, t)) || !b.Intersects(c.bounds) || !(Moves(t) || Moves(c))) continue;
                    now.Add((t, c));
                }
            }

            foreach (var pair in now) Send(pair, _touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            _touching = now;
        }

        private static bool Moves(Collider c) => c is CharacterController || c.GetComponentInParent<Rigidbody>() != null;

        private static void Send((Collider, Collider) pair, string message)
        {
            if (pair.Item1._destroyed || pair.Item2._destroyed) return;
            pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
            pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
        }

        private static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q, bool tap = false)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Collider.Active.ToArray()
                .Where(c => c.enabled && !c._destroyed && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & mask) != 0 && ((tap && c == TapTarget) || triggers || !c.isTrigger));
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float d)
        {
            Vector3 p = ray.GetPoint(d);
            Bounds b = c.bounds;
            Vector3 local = p - b.center, e = b.extents, n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                // The normal points out of the box face nearest the hit point, not along the
                // collider's true surface as in Unity. With extents (1, 1, 1) and the point at
                // (0.9, 0.2, -0.5) from the centre, the gaps are 0.1, 0.8 and 0.5, so the normal
                // is (1, 0, 0).
                float gap = e[i] - Math.Abs(local[i]);
                if (gap < best)
                {
                    best = gap;
                    n = Vector3.zero;
                    n[i] = local[i] >= 0f ? 1f : -1f;
                }
            }

            return new RaycastHit { point = p, normal = n, distance = d, collider = c };
        }

        private static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(mask, q, true))
            {
                Bounds b = c.bounds;
                if (radius > 0f) b.Expand(radius * 2f);
                // Only each collider's world bounding box is tested, so a sphere, capsule or mesh
                // collider is hit where its box is, unlike Unity, which tests the true shape. For
                // a sphere cast the box grows by the radius on every side, so hits near its
                // corners count where a swept sphere would miss.
                if (b.IntersectRay(ray, out float d) && d <= maxDistance) hits.Add(MakeHit(c, ray, d));
            }

            return hits.OrderBy(h => h.collider == TapTarget ? 0 : 1).ThenBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(new Ray(origin, direction), radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }
    }
}
