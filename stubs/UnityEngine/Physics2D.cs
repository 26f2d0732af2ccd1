// Stand-in for the Unity engine's 2D physics: box colliders that meet when their boxes begin to
// overlap (OnTriggerEnter2D / OnCollisionEnter2D sent by name), and a ray cast against the boxes.
// No forces; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Reports box overlaps and ray hits for the game's scripts. Unlike Unity, Step sends only the
    /// Enter messages and never the Stay or Exit ones, Rigidbody2D is empty (no velocity, mass or
    /// body type), and RaycastHit2D carries only the collider, with no point, normal or distance.
    /// </summary>
    public class Rigidbody2D : Component { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2 halfSize { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The box is centred on the transform's position with no offset, unlike Unity's
        /// BoxCollider2D, whose offset can move it.
        /// </summary>
        internal override Vector2 halfSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D[] Active()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            Vector2 ha = a.halfSize, hb = b.halfSize;
            return Math.Abs(pa.x - pb.x) < ha.x + hb.x && Math.Abs(pa.y - pb.y) < ha.y + hb.y;
        }

        /// <summary>The object whose Rigidbody2D the collider belongs to, else null.</summary>
        static GameObject Body(Collider2D c)
        {
            var rb = c.GetComponentInParent<Rigidbody2D>();
            return rb ? rb.gameObject : null;
        }

        internal static void Step()
        {
            var colliders = Active();
            var bodies = colliders.Select(Body).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    GameObject ba = bodies[i], bb = bodies[j];
                    if (ReferenceEquals(ba, bb) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.enabled || !b.enabled) continue;
                    GameObject sa = ba ?? a.gameObject, sb = bb ?? b.gameObject;
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendAll(sa, "OnTriggerEnter2D", b);
                        SendAll(sb, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        SendAll(sa, "OnCollisionEnter2D", new Collision2D { gameObject = sb });
                        SendAll(sb, "OnCollisionEnter2D", new Collision2D { gameObject = sa });
                    }
                }
            touching = now;
        }

        static void SendAll(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (mb && go.activeInHierarchy) Engine.Send(mb, message, arg);
        }

        /// <summary>The boxes the ray crosses within distance, nearest first. Layers are not kept, so the mask is unused.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<KeyValuePair<float, Collider2D>>();
            Vector2 d = direction * (1 / Math.Max(direction.magnitude, 1e-6f));
            foreach (var c in Active())
            {
                Vector3 p = c.transform.position;
                Vector2 h = c.halfSize;
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, p.x - h.x, p.x + h.x, ref near, ref far) && Slab(origin.y, d.y, p.y - h.y, p.y + h.y, ref near, ref far))
                    hits.Add(new KeyValuePair<float, Collider2D>(near, c));
            }
            return hits.OrderBy(k => k.Key).Select(k => new RaycastHit2D { collider = k.Value }).ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
