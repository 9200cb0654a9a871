// Stand-in for Unity's engine (UnityEngine): a small real 2D physics (edge and circle colliders, linecasts, trigger contacts), LayerMask, Collider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal bool Live { get { return !destroyed && enabled && go.activeInHierarchy; } }
        /// <summary>
        /// Scale and offset are applied but rotation is not, unlike Unity, where a collider's shape
        /// turns with its transform.
        /// </summary>
        internal Vector2 World(Vector2 local)
        {
            Vector3 s = transform.lossyScale;
            return (Vector2)transform.position + new Vector2((local.x + offset.x) * s.x, (local.y + offset.y) * s.y);
        }
    }

    // points are local to the GameObject: world = transform.position + (point + offset) * lossyScale.
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal Vector2[] WorldPoints() { return points == null ? new Vector2[0] : points.Select(World).ToArray(); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal Vector2 Centre { get { return World(Vector2.zero); } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float fraction, distance;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<(CircleCollider2D, EdgeCollider2D)> contacts = new HashSet<(CircleCollider2D, EdgeCollider2D)>();

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(start, end, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(start, end, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        // One hit per collider (where the segment first meets it), nearest first; a segment starting inside a circle hits at its start.
        static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int mask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = b - a;
            foreach (var col in Engine.colliders)
            {
                if (!col.Live || (mask & (1 << col.go.layer)) == 0) continue;
                float best = float.PositiveInfinity;
                if (col is EdgeCollider2D edge)
                {
                    var p = edge.WorldPoints();
                    for (int i = 0; i + 1 < p.Length; i++)
                    {
                        Vector2 s = p[i + 1] - p[i], ap = p[i] - a;
                        float den = Cross(d, s);
                        if (Math.Abs(den) < 1e-12f) continue;
                        float t = Cross(ap, s) / den, u = Cross(ap, d) / den;
                        if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && t < best) best = t;
                    }
                }
                else if (col is CircleCollider2D circle)
                {
                    Vector2 f = a - circle.Centre;
                    float r = circle.WorldRadius, qa = Vector2.Dot(d, d), qb = 2 * Vector2.Dot(f, d), qc = Vector2.Dot(f, f) - r * r;
                    if (qc <= 0) best = 0;
                    else if (qa > 0)
                    {
                        float disc = qb * qb - 4 * qa * qc;
                        float t = disc >= 0 ? (-qb - (float)Math.Sqrt(disc)) / (2 * qa) : -1;
                        if (t >= 0 && t <= 1) best = t;
                    }
                }
                if (best <= 1)
                    hits.Add(new RaycastHit2D { point = a + d * best, fraction = best, distance = d.magnitude * best, collider = col });
            }
            hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
            return hits;
        }

        static float Cross(Vector2 p, Vector2 q) { return p.x * q.y - p.y * q.x; }

        // Once a frame: a circle and an edge (one of them a trigger, on different objects) that start or stop touching
        // send OnTriggerEnter2D / OnTriggerExit2D to the behaviours of both objects.
        internal static void StepTriggers()
        {
            var live = Engine.colliders.Where(c => c.Live).ToList();
            var now = new HashSet<(CircleCollider2D, EdgeCollider2D)>();
            foreach (var circle in live.OfType<CircleCollider2D>())
                foreach (var edge in live.OfType<EdgeCollider2D>())
                    if ((circle.isTrigger || edge.isTrigger) && !ReferenceEquals(circle.go, edge.go) && Touching(circle, edge))
                        now.Add((circle, edge));
            var exits = contacts.Where(p => !now.Contains(p)).ToList();
            var enters = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (circle, edge) in exits) { Notify(circle, "OnTriggerExit2D", edge); Notify(edge, "OnTriggerExit2D", circle); }
            foreach (var (circle, edge) in enters) { Notify(circle, "OnTriggerEnter2D", edge); Notify(edge, "OnTriggerEnter2D", circle); }
        }

        static void Notify(Collider2D self, string message, Collider2D other)
        {
            var g = self.go;
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, message, other);
        }

        static bool Touching(CircleCollider2D circle, EdgeCollider2D edge)
        {
            Vector2 c = circle.Centre;
            float r = circle.WorldRadius;
            var p = edge.WorldPoints();
            for (int i = 0; i + 1 < p.Length; i++)
            {
                Vector2 s = p[i + 1] - p[i];
                float len = s.sqrMagnitude, t = len > 0 ? Mathf.Clamp01(Vector2.Dot(c - p[i], s) / len) : 0;
                if ((p[i] + s * t - c).sqrMagnitude <= r * r) return true;
            }
            return false;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }

        // Unknown names get the next free layer from 8 on (-1 once all 32 are taken).
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0 || layerName == null) return i;
            // Unity instead returns -1 for any name that is not set up in the project's layers.
            for (i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    // 3D collider: only its own enabled flag is used.
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
