// Stand-in for the Unity engine's 2D physics: Collider2D boxes and circles, trigger entry between them, point raycasts; also Ray, Ray2D and the 3D BoxCollider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        // Point shape unless a subclass says otherwise.
        internal virtual bool Contains(float x, float y) { Vector3 p = transform.position; return p.x == x && p.y == y; }
        internal virtual void Bounds(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 p = transform.position; minX = maxX = p.x; minY = maxY = p.y;
        }
    }

    /// <summary>
    /// Size is used as given: transform scale and rotation are ignored, while Unity scales and
    /// rotates the box with its transform.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override bool Contains(float x, float y)
        {
            Bounds(out float a, out float b, out float c, out float d);
            return x >= a && x <= c && y >= b && y <= d;
        }

        internal override void Bounds(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 p = transform.position;
            minX = p.x - size.x / 2f; maxX = p.x + size.x / 2f;
            minY = p.y - size.y / 2f; maxY = p.y + size.y / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Contains(float x, float y)
        {
            Vector3 p = transform.position;
            return (x - p.x) * (x - p.x) + (y - p.y) * (y - p.y) <= radius * radius;
        }

        /// <summary>
        /// The radius is not multiplied by the transform's scale as Unity does.
        /// </summary>
        internal override void Bounds(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 p = transform.position;
            minX = p.x - radius; maxX = p.x + radius; minY = p.y - radius; maxY = p.y + radius;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 center { get; set; }
    }

    /// <summary>
    /// Only collider is filled in, and unlike Unity there is no implicit bool conversion, so a miss
    /// shows as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct Ray
    {
        /// <summary>
        /// Direction is stored as given, while Unity's Ray normalizes it; Ray2D below is the same.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct Ray2D
    {
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction; }
        public Vector2 origin { get; set; }
        public Vector2 direction { get; set; }
    }

    public static class Physics2D
    {
        // A hit is any active collider containing the ray's origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// Direction is ignored, and hits come in collider order rather than sorted by distance
        /// along the ray as in Unity.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
                if (c.Contains(origin.x, origin.y)) hits.Add(new RaycastHit2D { collider = c });
            return hits.ToArray();
        }

        internal static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Engine.LiveComponents())
                if (c is Collider2D col && col.enabled) list.Add(col);
            return list;
        }

        static readonly HashSet<(int, int)> sTouching = new HashSet<(int, int)>();

        internal static void Reset() { sTouching.Clear(); }

        // Sends OnTriggerEnter2D to both objects for every pair of colliders that started to overlap.
        internal static void Step()
        {
            List<Collider2D> cols = ActiveColliders();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            // Sweep along x: only colliders whose x ranges meet are tested.
            int n = cols.Count;
            float[] minX = new float[n], maxX = new float[n], minY = new float[n], maxY = new float[n];
            for (int i = 0; i < n; i++) cols[i].Bounds(out minX[i], out minY[i], out maxX[i], out maxY[i]);
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (p, q) => minX[p] != minX[q] ? minX[p].CompareTo(minX[q]) : p.CompareTo(q));
            for (int oi = 0; oi < n; oi++)
                for (int oj = oi + 1; oj < n && minX[order[oj]] <= maxX[order[oi]]; oj++)
                {
                    int i = order[oi], j = order[oj];
                    if (minY[i] > maxY[j] || minY[j] > maxY[i]) continue;
                    Collider2D a = cols[Math.Min(i, j)], b = cols[Math.Max(i, j)];
                    if (a.gameObject == b.gameObject) continue;
                    if ((a is CircleCollider2D || b is CircleCollider2D) && !Overlap(a, b)) continue;
                    var key = a.mId < b.mId ? (a.mId, b.mId) : (b.mId, a.mId);
                    now.Add(key);
                    if (!sTouching.Contains(key)) entered.Add((a, b));
                }
            sTouching.Clear();
            sTouching.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                if (a == null || b == null) continue;
                Engine.SendToAll(a.gameObject, "OnTriggerEnter2D", b);
                if (a == null || b == null) continue;
                Engine.SendToAll(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        // Boxes (and points) have already passed the bounds test; this settles the cases with a circle.
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector3 p = a.transform.position, q = b.transform.position;
                float r = ca.radius + cb.radius;
                return (p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y) <= r * r;
            }
            return a is CircleCollider2D ? CircleBox((CircleCollider2D)a, b) : CircleBox((CircleCollider2D)b, a);
        }

        static bool CircleBox(CircleCollider2D c, Collider2D box)
        {
            box.Bounds(out float x0, out float y0, out float x1, out float y1);
            Vector3 p = c.transform.position;
            float nx = Math.Clamp(p.x, x0, x1), ny = Math.Clamp(p.y, y0, y1);
            return (p.x - nx) * (p.x - nx) + (p.y - ny) * (p.y - ny) <= c.radius * c.radius;
        }
    }
}
