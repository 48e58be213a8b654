// Stand-in for the game engine's physics triggers (Collider, BoxCollider). Not the engine itself: boxes are
// axis-aligned (position + center, size); only trigger enter/exit is reported.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Overlap is tested each frame on axis-aligned boxes; unlike Unity, no Rigidbody is needed for
    /// trigger messages, and the transform's rotation and scale are ignored, so a BoxCollider's
    /// size is used exactly as given.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 Size => new Vector3(0f, 0f, 0f);

        internal bool Live => enabled && !destroyed && gameObject.IsLive && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override Vector3 Center
        {
            get
            {
                var p = transform.position;
                return new Vector3(p.x + center.x, p.y + center.y, p.z + center.z);
            }
        }

        internal override Vector3 Size => size;
    }
}

namespace StandIn
{
    using UnityEngine;

    /// <summary>Each frame: OnTriggerEnter/Exit(Collider) when two boxes, one of them a trigger, begin or stop overlapping.
    /// Both objects' scripts get the message, with the other collider.</summary>
    internal static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => touching.Clear();

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca = a.Center, cb = b.Center, sa = a.Size, sb = b.Size;
            return System.Math.Abs(ca.x - cb.x) * 2f < sa.x + sb.x
                && System.Math.Abs(ca.y - cb.y) * 2f < sa.y + sb.y
                && System.Math.Abs(ca.z - cb.z) * 2f < sa.z + sb.z;
        }

        internal static void Tick()
        {
            var colliders = new List<Collider>();
            foreach (var c in World.comps.ToArray())
                if (c is Collider col && col.Live) colliders.Add(col);

            // pairs that no longer exist (destroyed, disabled) are dropped without a message
            touching.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live);

            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    var pair = (a, b);
                    bool overlapping = Overlap(a, b);
                    bool was = touching.Contains(pair);
                    if (overlapping && !was) { touching.Add(pair); Send(a, b, "OnTriggerEnter"); }
                    else if (!overlapping && was) { touching.Remove(pair); Send(a, b, "OnTriggerExit"); }
                }
        }

        static void Send(Collider a, Collider b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        static void Deliver(Collider to, Collider other, string message)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    foreach (var m in Magic.Find(mb.GetType(), message))
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider)))
                        {
                            Magic.CallWithArgument(mb, message, other);
                            break;
                        }
                    }
                }
        }
    }
}
